using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Moves a highlight through posList while pulsing its scale; both loops run only while isOn is
/// true.
/// </summary>
public class AutoButtonLightController : MonoBehaviour {

	public int currentIndex;
	public bool activateWhenStart;

	// delay to next position
	float delay = 0.5f;

	// next position of light list
	public List<Vector3> posList = new List<Vector3> ();

	// check if is turn on
	bool isOn;

	void OnEnable() {

		if (activateWhenStart) {
			AutoStartAnimation ();
		}

	}

	void AutoStartAnimation() {

		if(!gameObject.activeSelf)
			gameObject.SetActive(true);

		isOn = true;
		// start moving
		StartCoroutine (moveNextPostion ());
		// start scale animation
		StartCoroutine (scaleAnimation ());
	}

	// use for ui button
	public void StartAnimation() {

		// reset position
		transform.localPosition = posList [currentIndex];

		// UIToggle.current is set only during an NGUI toggle's change callback, so this must be
		// called from one.
		if (UIToggle.current.value) { // is turn on

			// make sure is active game object
			gameObject.SetActive(true);
			isOn = true;
			// start moving
			StartCoroutine(moveNextPostion());
			// scale 1 to 1.5, 1.5 to 1
			StartCoroutine(scaleAnimation());
		} else {
			gameObject.SetActive(false);
			// Clearing isOn makes both coroutine loops exit at their next check.
			isOn = false;
		}
	
	}

	// moving each light
	IEnumerator moveNextPostion() {
		while (isOn) {
			// Tween time equals the wait, so each move ends as the next begins. The index wraps
			// after use, e.g. 3 points visit 0,1,2,0. An empty posList throws here.
			TweenPosition.Begin (gameObject, delay, posList[currentIndex++]);

			if(currentIndex >= posList.Count) currentIndex=0;

			yield return new WaitForSeconds(delay);
		}
	}

	// scale 1 to 1.5, 1.5 to 1
	IEnumerator scaleAnimation () {
		while (isOn) {
			// At x >= 1 this shrinks to 0.5, otherwise it grows to 1.5, so the scale alternates
			// between the two.
			Vector3 scale = transform.localScale.x >= 1 ? Vector3.one * 0.5f : Vector3.one * 1.5f;

			TweenScale.Begin (gameObject, delay, scale);

			yield return new WaitForSeconds(delay);
		}
	}

}
