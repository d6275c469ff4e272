/*
 * One row of the character picker used by the shop's transferItemController. OnSetData shows a
 * character's class icon, name, level, power and awakening effect, and stores its id. The select
 * button passes this row to OnSelectCharacter, and a click on the row opens detail info for the
 * displayed name.
 */
using UnityEngine;
using System.Text;

public class MyCharacterContents : MonoBehaviour
{
    public UIButton buttonSelect;
    public GameObject iconSelected;
    public UISprite iconClass;
    public UILabel labelName;
    public UILabel labelPower;
    public UILabel labelLevel;
    public UILabel labelButton;
    public GameObject awakeningEffect;

    private bool selectFlag;

    public string CharacterId
    {
        get;
        set;
    }

    /// <summary>
    /// The setter keeps the button label, button sprite and selected icon in step with the flag;
    /// writing selectFlag directly would skip these updates.
    /// </summary>
    public bool IsSelected
    {
        get { return selectFlag; }
        set
        {
            selectFlag = value;
            labelButton.text = (selectFlag == true) ? Locale.Locale.Localize("UI.SelectStage.Release") : Locale.Locale.Localize("UI.SelectStage.Select");
            buttonSelect.normalSprite = (selectFlag == true) ? "button_blue" : "button_red";
            iconSelected.SetActive(selectFlag);
        }
    }

    public void OnClickButtonEvent() {
        if (!this.gameObject.GetComponent<UISoundController>()) {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        SingletonMonoBehaviour<UIShopManager>.Instance.transferItemController.OnSelectCharacter(this);
    }

    public void OnSetData(CharInfo data)
    {
        CharacterId = data.id;

        // Class info is looked up by the name of the class enum value.
        iconClass.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[data.classType.ToString()].friendSpriteName;

        labelName.text = data.name;
        labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), data.level.ToString());
        StringBuilder builder = new StringBuilder();
        builder.Append(Locale.Locale.Localize("UI.Status.Power"));
        builder.Append(" : ");
        // The cast to int drops the fraction, so a power of 1234.9 shows as "… : 1234".
        builder.Append((int)data.power);
        labelPower.text = builder.ToString();
        // Only the button label is refreshed from the current flag here; the sprite and selected
        // icon change only through IsSelected.
        labelButton.text = (selectFlag == true) ? Locale.Locale.Localize("UI.SelectStage.Release") : Locale.Locale.Localize("UI.SelectStage.Select");

        awakeningEffect.SetActive(data.isAwakened);
    }

    void OnClick()
    {
        // Passes the shown name (data.name), not CharacterId.
        SingletonMonoBehaviour<UIShopManager>.Instance.CharacterDetailInfo(labelName.text);
    }
}
