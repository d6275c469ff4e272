/*
 * Drives one floating text. SetValue stores the owning controller and handle and sets the label.
 * When duration is positive, it tweens the target 80 units up and, after duration seconds, asks
 * the controller to remove it by handle.
 */
using UnityEngine;
using System.Collections;

public class TextFieldHeader : MonoBehaviour
{
	private const float Infinite = -1f;

	private TextFieldController controller;

	public UILabel label;
	public Transform tweenTarget;

	private int index = 0;
	private Vector3 damaged = new Vector3(0f, 80f);
	
	void Start()
	{
		if(tweenTarget == null) tweenTarget = transform;
	}

	public void SetValue(TextFieldController _controller, int _index, float value, float duration)
	{
		SetValue(_controller, _index, Mathf.Round(value).ToString(), duration);
	}
	
	public void SetValue(TextFieldController _controller, int _index, string value, float duration)
	{
		if(label == null) return;

		controller = _controller;
		index = _index;
		label.text = value;

		// A duration of zero or less shows the text with no movement and no automatic removal.
		if(duration > 0f)
		{
			// Repeats Start's fallback because SetValue can run before Start on a freshly pooled
			// object.
			if(tweenTarget == null) tweenTarget = transform;
			Vector3 pos = tweenTarget.localPosition;

			TweenPosition.Begin(tweenTarget.gameObject, duration, pos + damaged).method = UITweener.Method.EaseInOut;
			StartCoroutine(DestroyObj(duration));
		}
	}

	private IEnumerator DestroyObj(float duration)
	{
		yield return new WaitForSeconds(duration);
		controller.Remove(index);
	}
}
