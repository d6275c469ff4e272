/*
 * Popup for gamble boxes. Button names are parsed into ButtonType, and each button routes to the
 * box controller: open a bronze, silver or gold box, acquire experience, or upgrade. A separate
 * close handler hides the popup.
 */
using System;
using UnityEngine;

public class PopupGambleBoxWindow : PopupWindow
{
    public UIButton btnBronzeBox;
    public UIButton btnSilverBox;
    public UIButton btnGoldBox;
    public UIButton btnAcquireExp;
    public UIButton btnUpgrade;

    private GambleBoxController boxController;

    public enum ButtonType
    {
        Button_BronzeBox,
        Button_SilverBox,
        Button_GoldenBox,
        Button_AcquireExp,
        Button_Upgrade
    }

    public PopupGambleBoxWindow()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Init()
    {
    }

    /// <summary>
    /// The name must match a ButtonType member, or Enum.Parse throws. Each box button opens its
    /// named box with a count of 1 and false as the third argument.
    /// </summary>
    protected override void OnClickButtonEvent(GameObject _go)
    {
        switch ((PopupGambleBoxWindow.ButtonType)(int)Enum.Parse(typeof(PopupGambleBoxWindow.ButtonType), _go.name))
        {
            case PopupGambleBoxWindow.ButtonType.Button_BronzeBox:
                boxController.Open("BronzeBox", 1, false);
                break;
            case PopupGambleBoxWindow.ButtonType.Button_SilverBox:
                boxController.Open("SilverBox", 1, false);
                break;
            case PopupGambleBoxWindow.ButtonType.Button_GoldenBox:
                boxController.Open("GoldenBox", 1, false);
                break;
            case PopupGambleBoxWindow.ButtonType.Button_AcquireExp:
                boxController.AcquireExp();
                break;
            case PopupGambleBoxWindow.ButtonType.Button_Upgrade:
                boxController.Upgrade();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Closes the popup through the base Hide.
    /// </summary>
    public void OnPressedButtonClosed()
    {
        Hide();
    }
}
