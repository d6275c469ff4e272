/*
 * Displays one candidate team member with a select/release button. IsSelected keeps the button
 * label, sprite and selected icon in step with the flag. A click plays a sound and, for the
 * Button_Select object, passes this row's Index to the parent TeamMemberListContoller, which
 * decides whether the row toggles. OnSetData fills the class icon, name, level and a power figure.
 */
using StaticData;
using UnityEngine;
using Locale;

public class TeamMemberListContents : MonoBehaviour
{
    public UIButton buttonSelect;
    [HideInInspector]
    public CharInfo info;
    public GameObject iconSelected;
    public UISprite iconClass;
    public UISprite iconButtonBg;
    public UILabel labelName;
    public UILabel labelPower;
    public UILabel labelLevel;
    public UILabel labelButton;
    public GameObject AwakenEffect;
    private int index;
    private bool selectFlag;

    public int Index
    {
        get
        {
            return this.index;
        }
        set
        {
            this.index = value;
        }
    }

    /// <summary>
    /// Setting the flag updates label, sprite and icon together; reading it returns only the flag.
    /// </summary>
    public bool IsSelected
    {
        get
        {
            return this.selectFlag;
        }
        set
        {
            this.selectFlag = value;
            this.labelButton.text = this.selectFlag ? Locale.Locale.Localize("UI.SelectStage.Release") : Locale.Locale.Localize("UI.SelectStage.Select");
            this.iconButtonBg.spriteName = this.selectFlag ? "button_blue" : "button_red";
            this.buttonSelect.normalSprite = this.iconButtonBg.spriteName;
            this.iconSelected.SetActive(this.selectFlag);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnClickButtonEvent(GameObject _go)
    {
        // The sound component is added on the first click if it is absent and reused after that.
        if (!(bool)((Object)this.gameObject.GetComponent<UISoundController>()))
            this.gameObject.AddComponent<UISoundController>();
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();
        // The clicked object's name must equal an enum member name, or Enum.Parse throws.
        TeamMemberListContents.ButtonType buttonType = (TeamMemberListContents.ButtonType)System.Enum.Parse(typeof(TeamMemberListContents.ButtonType), _go.name);
        // Only Button_Select is handled, and the parent object must carry a
        // TeamMemberListContoller.
        if (buttonType == TeamMemberListContents.ButtonType.Button_Select)
            this.gameObject.transform.parent.gameObject.GetComponent<TeamMemberListContoller>().OnSelectTeamMemberListContents(this.index);
    }

    public void OnSetData(CharInfo _info)
    {
        this.info = _info;
        this.iconClass.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[this.info.classType.ToString()].friendSpriteName;
        this.labelName.text = this.info.name;
        this.labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), ((SecureTypeForUnity.SecureTypeBase)this.info.level).ToString());
        System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        buffer.Length = 0;
        buffer.Append(Locale.Locale.Localize("UI.Status.Power"));
        buffer.Append(" : ");
        // A member whose level and power both reach the current character's shows 80% of its
        // power, truncated, so 12345 becomes 9876; otherwise the full power shows.
        buffer.Append((int)this.info.level >= (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level && (int)this.info.power >= (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.power ? ((int)(StaticFunctions.GetPower(_info) * 0.8f)).ToString() : StaticFunctions.GetPower(_info).ToString());
        this.labelPower.text = buffer.ToString();
        // Only the label is refreshed from the flag here; the button sprite and icon keep whatever
        // the last IsSelected assignment set.
        this.labelButton.text = this.selectFlag ? Locale.Locale.Localize("UI.SelectStage.Release") : Locale.Locale.Localize("UI.SelectStage.Select");
    }

    public enum ButtonType
    {
        Button_Select,
    }
}
