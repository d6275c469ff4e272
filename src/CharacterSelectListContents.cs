/*
 * Fills one row of the character select list, either from a CharInfo through OnSetData or as an
 * empty create or slots-full row through OnSetCreateData. CharacterSelectListController
 * instantiates the rows, fills them and later flips IsSelected on each one. IsSelected moves and
 * scales the row and toggles its highlight line. OnClick branches on whether the row's select
 * content is active. A filled row either asks UICharacterManager to update support order or asks
 * the parent controller to select it. An empty row either starts character creation or shows an
 * error popup. The selection flag also gates the delete button.
 */
#region

using System.Text;
using Lobby;
using UnityEngine;

#endregion

public class CharacterSelectListContents : MonoBehaviour
{
    public UILabel Label_Name;
    public UILabel Label_State;
    public UISprite classImg;
    public UILabel Label_Create;
    public GameObject selectLine;
    public GameObject selectContent;
    public GameObject createContent;
    public GameObject contentMax;
    public GameObject supportMark;
    public GameObject addedExp;
    public UILabel labelAddedExp;
    public UISprite iconSeasonClassSkill;
    public GameObject gameObjAwakeningEffect;
    public GameObject gameObjSuperAwakeningEffect;
    public UILabel Label_Stamina;
    public UILabel Label_MonsterWaveTicket;
    /// <summary>
    /// The parent controller compares this id when choosing which row to select; OnSetCreateData
    /// never sets it, so create rows keep the default.
    /// </summary>
    [HideInInspector] public string characterId;
    [HideInInspector] public string characterName;
    [SerializeField] private UILabel guildLabel;
    [SerializeField] private GameObject guildIcon;
    /// <summary>
    /// Reused for every label build; OnSetData clears it first by setting Length to 0.
    /// </summary>
    private readonly StringBuilder builder = new StringBuilder();
    /// <summary>
    /// Changed only through the IsSelected setter, so the row offset is applied exactly once per
    /// change of state.
    /// </summary>
    private bool selectFlag;
    /// <summary>
    /// Set by OnSetCreateData; while true, OnClick returns before playing any sound.
    /// </summary>
    private bool slotFull;

    /// <summary>
    /// mainInfo is the list's character with order 1, or null; an order of 1 marks the main
    /// character and a higher order marks a sub character.
    /// </summary>
    public void OnSetData(CharInfo _data, CharInfo mainInfo)
    {
        characterId = _data.id;
        characterName = _data.name;
        var class_Type = _data.classType.ToString();
        Label_Name.text = _data.name;
        Label_Stamina.text = _data.getStaminaUpdatedTime().ToString();
        Label_MonsterWaveTicket.text = _data.monsterWaveCount.ToString();
        builder.Length = 0;
        builder.Append(" ");
        builder.Append(Locale.Locale.Localize("UI.Class." + _data.classTypeString));
        // Produces the localized level text followed by a space and the localized class name,
        // which is built from classTypeString.
        Label_State.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _data.level) + builder;
        classImg.spriteName = _data.classData.spriteName;
        // Order 0 means the character holds no support slot; order 1 gets the main sprite, and
        // every other nonzero order gets the sub sprite.
        if (supportMark != null && _data.order != 0)
        {
            var isMain = _data.order;
            var spriteName = isMain == 1 ? "bg_maincharacter" : "bg_subcharacter";
            supportMark.SetActive(true);
            supportMark.GetComponent<UISprite>().spriteName = spriteName;
            var label = supportMark.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                // The key ends in the order number, so order 2 reads
                // "UI.Hall.CharacterSupportContents.Type.2".
                label.text = Locale.Locale.Localize("UI.Hall.CharacterSupportContents.Type." + _data.order);
            }
        }
        else if (supportMark != null)
        {
            // A row with order 0 hides the support mark when one is assigned.
            supportMark.SetActive(false);
        }

        // 痢惭 冈历捞绢 惑困矫 胶腮捞某 拌魂肺 刘姊封 珐
        if (_data.order > 1 && mainInfo != null && mainInfo.level > _data.level)
        {
            // The added-exp badge is shown only for a sub character (order above 1) whose level is
            // below the main character's level.
            var addText = SingletonMonoBehaviour<AccountManager>.Instance.GetSubCharacterAddedExp().ToString();
            // Keeps one digit after the first '.', so "1.25" becomes "1.2". "3" has no point and
            // stays as it is. "1." fails the length test and stays as it is.
            if (addText.IndexOf(".") != -1 && addText.IndexOf(".") + 2 <= addText.Length)
            {
                addText = addText.Substring(0, addText.IndexOf(".") + 2);
            }
            labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), addText);
            addedExp.SetActive(true);
        }

        // 矫利 冈仿
        if (iconSeasonClassSkill == null)
        {
            // With no season icon assigned, the method returns here, so the awakening effects and
            // guild label below are left as they were.
            return;
        }
        iconSeasonClassSkill.gameObject.SetActive(false);
        // A null result leaves the season skill icon hidden from the step above.
        var scInfo = StaticFunctions.GetSeasonClassInfoByLevel(_data);
        if (scInfo != null)
        {
            iconSeasonClassSkill.gameObject.SetActive(true);
            // The skill is looked up in the "SeasonClass" table by the season info's skillId, and
            // its subType names the sprite, such as "skill_" plus the subType.
            var skill = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill["SeasonClass"][scInfo.skillId];
            iconSeasonClassSkill.spriteName = "skill_" + skill.subType;
        }

        gameObjAwakeningEffect.SetActive(_data.isAwakened);
        gameObjSuperAwakeningEffect.SetActive(_data.isSuperAwakened);

        if (_data.guildMember != null && !string.IsNullOrEmpty(_data.guildMember.guildName))
        {
            guildLabel.gameObject.SetActive(true);
            guildLabel.text = _data.guildMember.guildName;
            // Puts the guild icon at minus the label's printed width, so a label 80 units wide
            // places the icon at (-80, 0).
            guildIcon.transform.localPosition = new Vector2(-guildLabel.printedSize.x, 0);
        }
        else
        {
            guildLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// isFull shows contentMax instead of createContent; the select content and support mark are
    /// hidden either way, which makes OnClick treat the row as a create row.
    /// </summary>
    public void OnSetCreateData(bool isFull)
    {
        slotFull = isFull;
        if (selectContent != null)
        {
            selectContent.SetActive(false);
        }
        if (createContent != null)
        {
            createContent.SetActive(!isFull);
        }
        if (contentMax != null)
        {
            contentMax.SetActive(isFull);
        }
        if (supportMark != null)
        {
            supportMark.SetActive(false);
        }
    }

    /// <summary>
    /// The setter returns early on an unchanged value, so the (-50, 10, 0) offset is added once on
    /// select and removed once on deselect. Without the guard, repeated calls would drift the row.
    /// The row moves only when selectLine is assigned.
    /// </summary>
    public bool IsSelected
    {
        set
        {
            if (selectFlag == value)
            {
                return;
            }
            selectFlag = value;
            if (selectLine != null)
            {
                var moveValue = new Vector3(-50, 10, 0);
                if (selectFlag)
                {
                    transform.localPosition += moveValue;
                    transform.localScale = new Vector3(1.1f, 1.1f, 1);
                }
                else
                {
                    // Scale is reset and then the offset is subtracted, undoing in reverse the two
                    // steps taken on select.
                    transform.localScale = Vector3.one;
                    transform.localPosition -= moveValue;
                }
                selectLine.SetActive(selectFlag);
            }
        }
        get { return selectFlag; }
    }

    private void OnClick()
    {
        if (slotFull)
        {
            return;
        }

        // The sound controller is added on the first click only; its prefab path is set again and
        // played on every click.
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        // An active selectContent marks a filled character row; OnSetCreateData turns it off for
        // create rows.
        if (selectContent.activeSelf)
        {
            // 捞固 急琐等 某腐磐搁 拿绢哦
            if (IsSelected)
            {
                return;
            }

            // An active toggle in group 2 means support-order editing is open; that toggle's
            // CharacterSupportContents index names the slot being assigned.
            var uiToggle = UIToggle.GetActiveToggle(2);

            // 皑纠 付蛮
            if (uiToggle)
            {
                SingletonMonoBehaviour<UICharacterManager>.Instance.OnSelectedMyCharacter(this);
                SingletonMonoBehaviour<UICharacterManager>.Instance.UI_RequestUpdateOrder(uiToggle.GetComponent<CharacterSupportContents>().index);
            }
            else
            {
                // Requires the parent object to carry a CharacterSelectListController, which
                // stores the id and deselects the other rows.
                gameObject.transform.parent.GetComponent<CharacterSelectListController>().OnSelectCharacterListContents(characterId);
            }
        }
        else
        {
            // Creating a character is refused with a one-button popup while the support toggle
            // group is active; otherwise create mode opens with Lolita preselected.
            var uiToggle = UIToggle.GetActiveToggle(2);
            if (uiToggle)
            {
                // 皑纠 海咙卿 某腐磐 积己矫档
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Hall.MainAndSub.CreateCharacterError"), 200);
            }
            else
            {
                // 盔贰档 海咙卿 某腐磐 积己矫档
                SingletonMonoBehaviour<UICharacterManager>.Instance.OnChangeMode(UICharacterManager.Mode.create);
                SingletonMonoBehaviour<UICharacterManager>.Instance.UI_OnClickCreateCharacter(StaticData.ClassData.ClassType.Lolita.ToString());
            }
        }
    }

    /// <summary>
    /// Deletion acts only on the currently selected row and passes its characterId to the manager.
    /// </summary>
    private void OnButtonClickDelete()
    {
        if (selectFlag)
        {
            // 昏力 棺 扼捞菩 眠啊 且巴
            SingletonMonoBehaviour<UICharacterManager>.Instance.OnDeleteButtonClick(characterId);
        }
    }
}
