/*
 * Plays a short pop-up effect for a UI sprite and label and then removes it. StartDirect parents
 * and places the object, sets draw depths and runs Step0. Each step starts NGUI tweens and
 * schedules the next step through NextStep after a fixed delay, ending in Step4 destroying the
 * object about 0.95 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SmallLevelupDirect : MonoBehaviour {
	public UISprite image;
	public UILabel label;

	private bool started;

	private float posX;
	private float posY;

	public void StartDirect(Transform parentTr, float _posX, float _posY, int depth, string labelText)
	{
		posX = _posX;
		posY = _posY;

		transform.parent = parentTr;
		transform.localScale = Vector3.one;
		transform.localPosition = new Vector3(posX, posY, 0);

		image.depth = depth;
		// The label is one depth above the image so the text draws on top.
		label.depth = depth + 1;

		// A null text keeps the label's current text.
		if (labelText != null) {
			label.text = labelText;
		}

		started = true;

		Step0();
	}
	
	private delegate void Func();

	private void Step0()
	{
		GetComponent<UIWidget>().alpha = 0;
		TweenAlpha.Begin(gameObject, 0.2f, 1).method = UITweener.Method.EaseIn;
		TweenPosition.Begin(gameObject, 0.2f, new Vector3(posX, posY + 30, 0)).method = UITweener.Method.Linear;
		
		// Firing at 0.15s overlaps the 0.2s fade-in, so the scale bump begins before the rise
		// ends.
		StartCoroutine(NextStep(0.15f, new Func(this.Step1)));
	}
	
	private void Step1()
	{
		TweenScale.Begin(gameObject, 0.1f, new Vector3(1.2f, 1.2f, 1)).method = UITweener.Method.EaseOut;
		
		StartCoroutine(NextStep(0.1f, new Func(this.Step2)));
	}
	
	private void Step2()
	{
		TweenScale.Begin(gameObject, 0.1f, new Vector3(1, 1, 1)).method = UITweener.Method.EaseIn;
		
		StartCoroutine(NextStep(0.3f, new Func(this.Step3)));
	}
	
	private void Step3()
	{
		TweenAlpha.Begin(gameObject, 0.4f, 0).method = UITweener.Method.EaseOut;
		// Continues the rise from posY+30 to posY+60 while fading out.
		TweenPosition.Begin(gameObject, 0.4f, new Vector3(posX, posY + 60, 0)).method = UITweener.Method.Linear;
		
		StartCoroutine(NextStep(0.4f, new Func(this.Step4)));
	}
	
	private void Step4()
	{
		Destroy(gameObject);
	}
	
	private IEnumerator NextStep(float duration, Func func)
	{
		yield return new WaitForSeconds(duration);
		
		func();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable()
	{
		// Unity stops coroutines when the object is deactivated, so a started chain can't reach
		// Step4. Re-enabling destroys it instead.
		if (started) {
			Destroy(gameObject);
		}
	}
}
