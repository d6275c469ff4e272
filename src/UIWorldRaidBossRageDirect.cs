/*
 * Plays a boss-rage banner each time the object is enabled. The background stretches horizontally
 * over one second while the counted label pops in, then both fade out and the object switches
 * itself off. Steps are chained through coroutines, so every timing depends on the one before it.
 */
using UnityEngine;
using System.Collections;

public class UIWorldRaidBossRageDirect : MonoBehaviour
{
	public GameObject bg;
	public UILabel label;

	/// <summary>
	/// Starts at 1 and goes up after each display, so the third activation shows 3.
	/// </summary>
	int count = 1;

	void OnEnable()
	{
		// Alpha and scale are reset because the previous run left them faded to zero and
		// stretched.
		bg.GetComponent<UIWidget>().alpha = 1.0f;
		label.alpha = 1.0f;

		label.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		bg.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		TweenScale tweenScale = TweenScale.Begin(bg, 1f, new Vector3(1.8f, 1.0f, 1.0f));
		tweenScale.method = UITweener.Method.EaseIn;

		DirectText();

		StartCoroutine(Fadeout());
	}

	IEnumerator Restart()
	{
		// Replays the banner two seconds after it is started.
		yield return new WaitForSeconds(2f);
		OnEnable();
	}

	void DirectText()
	{
		label.text = string.Format(Locale.Locale.Localize("UI.Raid.InGame.Play.BossRage"), count++);
		// The label pops to 2x in 0.15s, shrinks to 0.4x in 0.08s, then settles at 1.25x in 0.08s,
		// 0.31s in total.
		TweenScale tweenScale = TweenScale.Begin(label.gameObject, 0.15f, new Vector3(2.0f, 2.0f, 1.0f));
		tweenScale.method = UITweener.Method.EaseIn;

		StartCoroutine(DirectTextNext());
	}

	IEnumerator DirectTextNext()
	{
		yield return new WaitForSeconds(0.15f);
		TweenScale tweenScale = TweenScale.Begin(label.gameObject, 0.08f, new Vector3(0.4f, 0.4f, 1.0f));
		tweenScale.method = UITweener.Method.EaseOut;

		StartCoroutine(DirectTextFinish());
	}

	IEnumerator DirectTextFinish()
	{
		yield return new WaitForSeconds(0.08f);
		TweenScale tweenScale = TweenScale.Begin(label.gameObject, 0.08f, new Vector3(1.25f, 1.25f, 1.0f));
		tweenScale.method = UITweener.Method.EaseIn;
	}

	IEnumerator Fadeout()
	{
		yield return new WaitForSeconds(1.0f);

		TweenAlpha tweenBg = TweenAlpha.Begin(bg, 0.6f, 0.0f);
		tweenBg.method = UITweener.Method.EaseOut;

		TweenAlpha tweenLabel = TweenAlpha.Begin(label.gameObject, 0.6f, 0.0f);
		tweenLabel.method = UITweener.Method.EaseOut;
		// Waits 0.7s so the 0.6s fades finish before deactivation, 1.7s after enabling.
		yield return new WaitForSeconds(0.7f);

		gameObject.SetActive(false);
	}
}
