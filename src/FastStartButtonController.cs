/*
 * Sets the fast-start tooltip's localized text at Start and shows or hides the tooltip object on
 * request, without touching the button sprites.
 */
using UnityEngine;

public class FastStartButtonController : MonoBehaviour
{
    public UISprite FastStartButtonBG;
    public UISprite FastStartButtonLock;

    public GameObject ToolTip;
    public UILabel ToolTipLabel;

	// Use this for initialization
	void Start ()
    {
        ToolTipLabel.text = Locale.Locale.Localize("UI.Result.Reward.FastStart.ToolTip2");
	}

    public void OnOpenFastStartToolTip()
    {
        ToolTip.SetActive(true);
    }

    public void OnCloseFastStartToolTip()
    {
        if (ToolTip.activeSelf)
            ToolTip.SetActive(false);
    }
}
