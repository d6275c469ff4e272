/*
 * Clicking shows the tooltip object; HideToolTip hides it again.
 */
using UnityEngine;

public class SpecialTypePetIconController : MonoBehaviour
{
	public GameObject toolTip;

	private void OnClick()
	{
		if (!toolTip.activeSelf)
		{
			toolTip.SetActive(true);
		}
	}

	public void HideToolTip()
	{
		toolTip.SetActive(false);
	}
}
