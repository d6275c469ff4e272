/*
 * Plays the level-up presentation once, on Start. The black backdrop fades in over 0.2 seconds and
 * a sound plays; the effect starts 0.1 seconds later. After another 1.2 seconds the backdrop fades
 * out over 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupLevelUp : PopupWindow
{
	public UISprite blackBG;

	public UI3DEffectController levelupEffect;

	private void Start()
	{
		this.blackBG.alpha = 0f;
		TweenAlpha.Begin(this.blackBG.gameObject, 0.2f, 1f);
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/System_PlayerLevelUp";
		base.gameObject.GetComponent<UISoundController>().Play();
		base.StartCoroutine(this.startEffect());
	}

	private IEnumerator startEffect()
	{
		yield return new WaitForSeconds(0.1f);
		this.levelupEffect.StartEffect();
		yield return new WaitForSeconds(1.2f);
		TweenAlpha.Begin(this.blackBG.gameObject, 0.3f, 0f);
		yield break;
	}
}
