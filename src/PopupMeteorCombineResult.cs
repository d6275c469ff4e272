/*
 * Plays the result sequence of a meteor combine. It shows the consumed item and runs an effect for
 * three seconds, then swaps in the acquired item with a success label, sound, detail info, effect
 * and tweens. currentState steps from StartDirecting through ShowResult to EndDirecting, and
 * CheckInput reads it. A touch during StartDirecting shows the result early, and a touch during
 * EndDirecting closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lobby;

public class PopupMeteorCombineResult : PopupWindow, IBackKeyResponse
{
	/// <summary>
	/// None is the state after the popup closes on touch, and it makes CheckInput ignore input.
	/// </summary>
	public enum CurrentState
	{
		None,
		StartDirecting,
		ShowResult,
		EndDirecting,
	}
	public ItemSlot itemSlot;
	public GameObject resultInfo;
	public GameObject scaleUp;
	public GameObject ing;
	public GameObject success;
	public GameObject successTxt;
	public UILabel labelResult;
	public MeteorDetailInfo detailInfo;

	public PopupMeteorCombineResult.CurrentState currentState { get; set; }
	public Inventory.SlotData acquired { get; set; }

	int RemainNumber = 0;
	int RemainMaxNumber = 0;
	public GameObject slotLight;

	public UI3DEffectController EnhanceEffect = null;
	public UI3DEffectController EnhanceEffectSuccess = null;

	public void Init(Inventory.SlotData target, Inventory.SlotData data)
	{
		if (EnhanceEffectSuccess != null)
			EnhanceEffectSuccess.gameObject.SetActive(false);

		// target is displayed now, while data is stored and displayed only when the result
		// appears.
		acquired = data;
		// 흡수될 대상 아이템
		itemSlot.SetItemSlotInfo(target);
		itemSlot.SetEquip(false);
		itemSlot.SetIsEquip(false);

		ing.SetActive(true);
		resultInfo.SetActive(false);
		success.SetActive(false);
		slotLight.SetActive(false);

		// Sets the in-progress placement; OnSetCombineResult later moves scaleUp to (0, 60) at
		// scale 1.2.
		scaleUp.transform.localPosition = new Vector3(0f, 18f, 0f);
		scaleUp.transform.localScale = new Vector3(1.5f, 1.5f, 0f);
		StartCoroutine(HideScaleUP(2f));

		StartCoroutine(ShowCombineDirecting());
	}

	private IEnumerator ShowCombineDirecting()
	{
		EnhanceEffect.StartEffect();

		currentState = CurrentState.StartDirecting;

		yield return new WaitForSeconds(3f);

		// If a touch already showed the result, the state is no longer StartDirecting and this
		// second start does nothing.
		StartCoroutine(ShowCombineResult());
	}

	private IEnumerator ShowCombineResult()
	{
		// The state check applies the result only once, whether the timer or a touch reaches it
		// first. The activeSelf check skips it once the popup is inactive.
		if(gameObject.activeSelf && currentState == CurrentState.StartDirecting)
		{
			OnSetCombineResult();

			currentState = CurrentState.ShowResult;

			// Touches are ignored for these 1.5 seconds because CheckInput has no ShowResult case.
			yield return new WaitForSeconds(1.5f);

			currentState = CurrentState.EndDirecting;
		}
	}

	private IEnumerator HideScaleUP(float _delay)
	{
		yield return new WaitForSeconds(_delay);
	}

	private UISoundController GetSoundController()
	{
		// Reuses the sound component on resultInfo, adding one the first time.
		UISoundController uiSound = resultInfo.GetComponent<UISoundController>();
		if(uiSound == null)
		{
			uiSound = resultInfo.AddComponent<UISoundController>();
		}
		return uiSound;
	}

	public void OnSetCombineResult()
	{
		if (EnhanceEffect != null)
			EnhanceEffect.FinishEffect();
		itemSlot.SetItemSlotInfo(acquired);
		itemSlot.SetEquip(false);
		itemSlot.SetIsEquip(false);
		scaleUp.transform.localPosition = new Vector3(0f, 60f, 0f);
		scaleUp.transform.localScale = new Vector3(1.2f, 1.2f, 0f);

		slotLight.SetActive(true);

		labelResult.text = Locale.Locale.Localize("UI.Enhance.Success");

		ing.SetActive(false);
		resultInfo.SetActive(true);

		UISoundController uiSound = GetSoundController();
		uiSound.prefabName = "Sound/Prefab/UI/Menu_Enhance_Success";
		uiSound.Play();

		detailInfo.SetData(acquired, false, true);

		success.SetActive(true);
		// successTxt fades from 0 to 1 over 0.5 s while shrinking from 5x to 1.2x over 0.6 s with
		// a bounce.
		successTxt.GetComponent<UIWidget>().alpha = 0f;
		TweenAlpha.Begin(successTxt, 0.5f, 1f).method = UITweener.Method.EaseIn;
		successTxt.transform.localScale = new Vector3(5f, 5f, 1f);
		TweenScale.Begin(successTxt, 0.6f, new Vector3(1.2f, 1.2f, 1f)).method = UITweener.Method.BounceIn;

		if (EnhanceEffectSuccess != null)
		{
			EnhanceEffectSuccess.gameObject.SetActive(true);
			EnhanceEffectSuccess.StartEffect();
		}
	}

	public void CheckInput()
	{
		switch(currentState)
		{
			case CurrentState.StartDirecting:
			{
				if (Input.touchCount > 0)
				{
					StartCoroutine(ShowCombineResult());
				}
			}
			break;

			case CurrentState.EndDirecting:
			{
				if (Input.touchCount > 0)
				{
					// The state is set to None before Hide so further touches do nothing.
					currentState = CurrentState.None;

					Hide();
				}
			}
			break;
		}
	}

	#region IBackKeyResponse
	public void PushStack()
	{
	}

	public void RemoveStack()
	{
	}

	public void BackKeyResponse()
	{
	}
	#endregion
}
