/*
 * Shows a button for one knowhow type, names its object after the type, and fills in its localized
 * label and icon.
 */
using UnityEngine;

public class KnowhowButton : MonoBehaviour {
  public UISprite iconButton;
  public UILabel labelButton;

  public void Init(PopupKnowhow.KnowhowType type) {
    gameObject.SetActive(true);
    gameObject.name = type.ToString();
    labelButton.text = Locale.Locale.Localize("UI.Die.KnowhowPopup.Button." + type.ToString());
    // The icon is looked up by the enum's integer value, so IconName must follow the enum's
    // declaration order.
    iconButton.spriteName = PopupKnowhow.IconName[(int)type];
    iconButton.MakePixelPerfect();
  }
}
