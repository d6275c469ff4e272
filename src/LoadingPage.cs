/*
 * Drives a loading screen. TurnOn shows it and starts a tip cycle that, every five seconds, picks
 * a random localized tip and refreshes the picture through Image. OnProgress writes the
 * percentage, the label and the slider value. TurnOff stops the cycle, clears Image.isArena and
 * hides the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingPage : MonoBehaviour
{
	private void Start()
	{
		// 1. Save original text
		//
		string original = countLabel.text;

		// 2. Set to digits and %
		//
		countLabel.text = "0123456789%";

		// 3. Prepare font for these characters
		//
		Font font = countLabel.trueTypeFont;
		StaticFunctions.PrepareFont(font, countLabel.fontSize, countLabel.fontStyle, "0123456789%");

		// 4. Restore original text
		countLabel.text = original;
	}

	public void TurnOn()
	{
		this.gameObject.SetActive(true);
		// Started by name because TurnOff stops it with StopCoroutine(string), which only reaches
		// coroutines started by name; calling TurnOn while a cycle runs starts a second one.
		StartCoroutine("OnSetTip");
	}

	private IEnumerator OnSetTip()
	{
		System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		buffer.Append("UI.LoadingTip.Text_");
		// Integer Range excludes its upper bound, so keys run from Text_0 to Text_(textMax-1).
		buffer.Append(UnityEngine.Random.Range(0, this.textMax));
		if(this.Tip != null)
		{
			this.Tip.text = Locale.Locale.Localize(buffer.ToString());
		}
		if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
		{
			this.Image.OnSetTeamArena();
		}
		else
		{
			this.Image.OnSetImage();
		}
		yield return new WaitForSeconds(5f);
		// Restarting itself by name after the wait keeps the tips cycling until TurnOff stops it.
		StartCoroutine("OnSetTip");
		yield break;
	}

	public void OnProgress(float progress, string label)
	{
		if(this.loadingLabel)
		{
			this.loadingLabel.text = label;
		}
		// P0 multiplies by 100 and rounds to no decimals, so 0.456 shows as 46 with the culture's
		// percent sign.
		this.countLabel.text = string.Format("{0:P0}", progress);
		if(this.slider != null)
		{
			this.slider.value = progress;
		}
	}

	public void TurnOff()
	{
	    StopCoroutine("OnSetTip");
		this.Image.isArena = false;
		this.gameObject.SetActive(false);
	}

	private IEnumerator updateLoadingLabel()
	{
		while(this.loadingLabel != null)
		{
			UILabel uilabel = this.loadingLabel;
			uilabel.text += ".";
			yield return new WaitForSeconds(0.3f);
			if(this.loadingLabel.text.Length > 5)
			{
				this.loadingLabel.text = string.Empty;
			}
		}
		yield break;
	}

	public UILabel countLabel;

	public UILabel Tip;

	public UILabel loadingLabel;

	public int textMax;

	public LoadingPageImageLoad Image;

	public UISlider slider;
}
