/*
 * Plays a timed quest-complete badge: Init makes the icon invisible at the origin and starts a
 * chain of delayed coroutines, each calling OnStepLevelUp to advance one Step.
 */
using UnityEngine;
using System.Collections;

public class PopupQuestComplete : PopupWindow
{
	enum Step
	{
		Start,
		Up,
		Show,
		Disappear,
		Last,
	}

	public UISprite iconQuestComplete;

	private GameObject thisObj;
	private Step currentStep;

	private Vector3 posUp = new Vector3(0f, 120f, 0f);

	public void Init()
	{
		thisObj = gameObject;
		currentStep = Step.Start;
        iconQuestComplete.alpha = 0f;
		iconQuestComplete.transform.localPosition = Vector3.zero;
		StartCoroutine(NextStepLevelUp(0.2f));
	}

	public void OnStepLevelUp()
	{
		// Adding one to the step makes the enum order the sequence. Timeline: wait 0.2 s, fade in
		// over 0.6 s while bouncing to y 120 over 1 s, hold 0.8 s, fade out over 0.4 s, hide 0.6 s
		// later; 2.6 s in all.
		currentStep = (Step)(currentStep + 1);
		switch (currentStep)
		{
			case Step.Up:
				{
					TweenAlpha tAlpha = TweenAlpha.Begin(iconQuestComplete.gameObject, 0.6f, 1f);
					tAlpha.method = UITweener.Method.Linear;
					TweenPosition tPos = TweenPosition.Begin(iconQuestComplete.gameObject, 1f, posUp);
					tPos.method = UITweener.Method.BounceIn;
                    StartCoroutine(NextStepLevelUp(1f));
					break;
				}
			case Step.Show:
				{
					StartCoroutine(NextStepLevelUp(0.8f));
					break;
				}
			case Step.Disappear:
				{
					TweenAlpha tAlpha = TweenAlpha.Begin(iconQuestComplete.gameObject, 0.4f, 0f);
					tAlpha.method = UITweener.Method.Linear;
					StartCoroutine(NextStepLevelUp(0.6f));
					break;
				}
			case Step.Last:
				{
					thisObj.GetComponent<PopupWindow>().Hide();
					break;
				}
		}
	}

	private IEnumerator NextStepLevelUp(float delay)
	{
		yield return new WaitForSeconds(delay);
		OnStepLevelUp();
	}
}
