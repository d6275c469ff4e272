/*
 * Slides the tween target between its starting local position and a spot 556 units to the right. A
 * nonzero combo slides it out, sets the label text and resets the label's position, then shakes
 * the label on arrival; zero slides it back.
 */
using UnityEngine;

public class ComboController : MonoBehaviour {

	public Transform tweenTarget;
	public UILabel labelCurrentCombo;

	Vector3 mpos;
	Vector3 addpos;
	Vector3 originalLabelPos;

	float duration = 0.4f;
	
	void Awake()
	{

		if(tweenTarget == null){
			tweenTarget = transform;
		}

		mpos = transform.localPosition;
		addpos = new Vector3(556, 0, 0);

		originalLabelPos = labelCurrentCombo.transform.localPosition;


	}

	public void OnShowCombo(int _value){
		if(_value == 0){
			TweenPosition tween = TweenPosition.Begin(tweenTarget.gameObject, duration, mpos);
			tween.method = UITweener.Method.EaseInOut;
		}else{
			TweenPosition tween = TweenPosition.Begin(tweenTarget.gameObject, 0.2f, mpos+ addpos);
			tween.method = UITweener.Method.EaseInOut;
			// The true flag registers onShake as one-shot, so repeated combos don't stack shake
			// handlers.
			EventDelegate.Add(tween.onFinished, onShake, true);
			labelCurrentCombo.text = _value.ToString();
			labelCurrentCombo.transform.localPosition = originalLabelPos;
		}
	}

	void onShake(){
		iTween.ShakePosition (labelCurrentCombo.gameObject, new Vector3 (0.1f, 0f), 0.2f);
	}


}
