using UnityEngine;

/// <summary>
/// The red screen-edge warning shown while the player's HP is low. HpWarning switches it on and
/// off; the warning object blinks through its TweenAlpha while on.
/// </summary>
public class LowHpWarningController : MonoBehaviour
{
	public GameObject warningObject;

	private bool isWarning;

	void Awake()
	{
		if (warningObject == null)
			warningObject = gameObject;
	}

	public void HpWarning(bool isOn)
	{
		if (warningObject == null)
			warningObject = gameObject;

		if (isWarning == isOn && warningObject.activeSelf == isOn)
			return;

		isWarning = isOn;
		warningObject.SetActive(isOn);

		TweenAlpha tween = warningObject.GetComponent<TweenAlpha>();
		if (tween != null)
		{
			if (isOn)
			{
				tween.ResetToBeginning();
				tween.PlayForward();
			}
			else
			{
				tween.enabled = false;
			}
		}
	}
}
