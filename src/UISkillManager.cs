/*
 * Drives a skill screen with two tabs: the current character's skills, and master skills read from
 * the account's skill container. Init wires the tab toggles and looks up labels, then SetSkillList
 * loads the active tab's SkillInfo list into skillInfos and selects slot 0. UI_SelectSkillSlot
 * fills the current, next, awakening and skill-tree panels for one entry and remembers it in
 * selectedSkillInfo, which later level-up, awakening and reset requests act on. Confirmation
 * popups record their purpose in popupType so SendPopupOk can carry out the matching action and
 * then clear it. Result callbacks such as UI_ResultLearnSkill write server answers back into
 * skillInfos and redraw the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

public class UISkillManager : SingletonMonoBehaviour<UISkillManager>, IBackKeyResponse
{
    /// <summary>
    /// Values are matched against button GameObject names by Enum.Parse in OnClickButtonEvent, so
    /// each member must equal a button's name exactly.
    /// </summary>
    public enum ButtonType{
        Button_GoLobby, 
        Button_GameStart,
        Button_SetSlot,
        Button_Skill_0,
        Button_Skill_1,
        Button_Skill_2,
        Button_Skill_3,
        Button_Skill_SuperAwaken,
        Button_MasterSkillReset,
        Button_Help
    };
    /// <summary>
    /// Member names are written into each tab's TabButtonController.Type in Init and parsed back in
    /// OnSelectTab, so renaming a member changes both the stored string and the locale key built
    /// from it.
    /// </summary>
    public enum TabMenuType{
        CharacterSkill, 
        MasterSkill, 
    };
    /// <summary>
    /// Records why a popup is open; SendPopupOk switches on it and both SendPopupOk and SendPopupNo
    /// reset it to None afterwards.
    /// </summary>
    public enum PopupType
    {
        None, 
        Error, 
        SkillLevelUpToCash, 
        NotEnoughGold, 
        NotEnoughCash, 
        NotEnoughPoint,
        MasterSkillReset, 
    };
    /// <summary>
    /// Reasons passed into UI_SkillLevelUpError; OnErrorUISkill maps each one to a popup message
    /// and, for gold and cash, to a popup type whose OK opens a shop list.
    /// </summary>
    public enum ErrorType
    {
        NotEnoughGold, 
        LowLevel, 
        NotEnoughCash, 
        NotEnoughPoint,
        NotEnoughAwakeningPoint
    };
    public List<UIToggle> tabs = new List<UIToggle>();

    public SkillListController skillListController;
    public GameObject helpPopup;
    public GameObject masterSkillLevelUpButtonGroup;
    public GameObject masterSkillLevelUpButtonLock;
    public GameObject selectSetTooltip;
    public UILabel labelSelectSetTooltip;
    public GameObject characterSkillModule;
    public GameObject masterSkillModule;

    public GameObject skillInfoNext;
    public GameObject skillInfoAwakening;
    public GameObject skillInfoSelectTree;

    [SerializeField]
    private UIPanel currentLabelPanel;
    [SerializeField]
    private UIPanel normalNextLabelPanel;
    [SerializeField]
    private UIPanel awakeningNextLabelPanel;

    /// <summary>
    /// Index 0 is the first skill-tree node and index 1 the second, which UI_SelectSkillSlot shows
    /// only when there are two awakened versions.
    /// </summary>
    public List<GameObject> objSkillTreeNode;
    /// <summary>
    /// Index 0 names the next level, index 1 the awakened version, and indexes 2 and 3 the two
    /// skill-tree choices; the spec list below uses only indexes 0 and 1.
    /// </summary>
    public List<UILabel> labelNextSkillNameList;
    public List<UILabel> labelNextSkillSpecList;
    [SerializeField]
    private UILabel labelNextTitle;

    private UILabel labelskillname;
    private UILabel labelskilldesc;
    private UILabel labelcurrentskillName;
    private UILabel labelcurrentskillSpec;

    private SkillStateButtonController buttonSkillLevelup;
    public SkillStateButtonController buttonMasterLevelup;
    public GameObject buttonMasterSkillReset;
    private GameObject buttonSetSlot;

    private GameObject skillPoint;

    public PopupSkillAwakening popupSkillAwakening;
    public PopupSkillAwakeningSelectTree popupSkillAwakeningSelectTree;
    public PopupSkillAwakeningReset popupSkillAwakeningReset;
    public GameObject buttonAwakeningSkillReset;
    public GameObject buttonSuperAwakeningSkillReset;

    /// <summary>
    /// Entry last shown by UI_SelectSkillSlot; the awakening popups, the cash level-up message and
    /// the cash level-up confirmed in SendPopupOk all read it.
    /// </summary>
    SkillContainer.SkillInfo selectedSkillInfo;

    /// <summary>
    /// Defaults to CharacterSkill, the first enum member, until a tab toggle fires OnSelectTab.
    /// </summary>
    private TabMenuType selectedTabType;

    [HideInInspector]
    public string classType;

    /// <summary>
    /// Id stored by UI_AccountSkillGroupShow and used by the four UI_AccountSkillLevelUp methods.
    /// </summary>
    string selectedAccountSkillId;

    public StaticData.ClassData.Status playerStatus;

    [HideInInspector]
    public PopupType popupType = PopupType.None;
	
	public List<CaratSaleEventController> SaleEventList = new List<CaratSaleEventController>();

    public SkillSlotController skillSlotController;
    public SkillSetButtonController skillSetButtonController;

    /// <summary>
    /// Keyed by skill id; each value's skillModInfo.additionalLevel is the bonus added to displayed
    /// levels and to the level used to look up skill specs.
    /// </summary>
    private Dictionary<string, StaticData.SkillInfoPerLevel> modSkillDic = new Dictionary<string, StaticData.SkillInfoPerLevel>();
	/// <summary>
	/// Rebuilt in UpdateSaleEvent from SaleEventList, keyed by each controller's type name.
	/// </summary>
	private Dictionary<string, IUIGameEvent> SaleEventDictionary = new Dictionary<string, IUIGameEvent>();
    /// <summary>
    /// Shared scratch buffer; each use sets Length to 0 first so text from an earlier label is not
    /// carried over.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder();

	public override void Init()
    {
		// Uses assignment, so any earlier onUpdated handler is replaced and sale events refresh
		// through UpdateSaleEvent after UpdateAccount.
		SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.onUpdated = UpdateSaleEvent;
        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();

        foreach (UIToggle tab in tabs)
        {
            if (tab != null)
            {
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }

        // Tab 0 must be the character tab and tab 1 the master tab; the Type strings set here are
        // what OnSelectTab parses back into TabMenuType.
        if (tabs.Count >= 2)
        {
            TabButtonController cs = tabs[0].gameObject.GetComponent<TabButtonController>();
            TabButtonController cm = tabs[1].gameObject.GetComponent<TabButtonController>();

            if (cs != null && cm != null)
            {
                cs.Type = TabMenuType.CharacterSkill.ToString();
                cm.Type = TabMenuType.MasterSkill.ToString();

                cs.Title = Locale.Locale.Localize("UI.Skill." + TabMenuType.CharacterSkill.ToString());
                cm.Title = Locale.Locale.Localize("UI.Skill." + TabMenuType.MasterSkill.ToString());
            }
        }

        // The labels, button and point display found here must exist before SetSkillList runs,
        // because it activates skillPoint and buttonSetSlot.
        labelskillname = GameObject.Find("Label_Name").GetComponent<UILabel>();
        labelskilldesc = GameObject.Find("Label_Desc").GetComponent<UILabel>();
        labelcurrentskillName = GameObject.Find("Label_Current_Name").GetComponent<UILabel>();
        labelcurrentskillSpec = GameObject.Find("Label_Current_SkillInfo").GetComponent<UILabel>();

        buttonSkillLevelup = GameObject.Find("SkillLevelup").GetComponent<SkillStateButtonController>();

        skillPoint = GameObject.Find("InfoSkillPoint");
        buttonSetSlot = GameObject.Find("Button_SetSlot");

        // Only the character tab has slot numbers to mark, taken from the current character's
        // skill slot list.
        switch (selectedTabType)
        {
            case TabMenuType.CharacterSkill:
                skillListController.OnSetCurrnetSlotNum(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotList);
                break;
        }
            
        skillPoint.SetActive(false);

        classType = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType.ToString();

        // Built before SetSkillList so the list and the first selection already include
        // item-granted bonus levels.
        modSkillDic = StaticFunctions.SetModSkillList(SingletonMonoBehaviour<PlayerManager>.Instance.GetItemSkillList());

        playerStatus = SingletonMonoBehaviour<PlayerManager>.Instance.PlayerStatus;

        SetSkillList();
    }

    private void OnSelectTab()
    {
        // A toggle group raises onChange for the toggle that turns off as well as the one that
        // turns on; only the one turning on reloads the list.
        if (UIToggle.current.value)
        {
            selectedTabType = (TabMenuType)Enum.Parse(typeof(TabMenuType), UIToggle.current.GetComponent<TabButtonController>().Type);

            SetSkillList();
        }
    }

    public void OnClickButtonEvent(GameObject _go)
    {
        // Adds the sound component on the first click only, then reuses it for every later click.
        if (!gameObject.GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        // Enum.Parse throws ArgumentException for a button whose name is not a ButtonType member;
        // Button_GameStart has no case and does nothing beyond the click sound.
        switch ( (ButtonType)Enum.Parse(typeof(ButtonType), _go.name) )
        {
            case ButtonType.Button_GoLobby: 
                SceneLoader.LoadBack();
                break;
            case ButtonType.Button_SetSlot:
                skillSlotController.Show();
                break;
            case ButtonType.Button_Skill_0:
            case ButtonType.Button_Skill_1:
            case ButtonType.Button_Skill_2:
            case ButtonType.Button_Skill_3:
                // The slot number is the third part of the name, for example "Button_Skill_2"
                // splits into "Button", "Skill", "2" and slot "2" is used.
                string[] slotIndex = _go.name.Split('_');

                SetChangedCurrentSkillSlot(slotIndex[2]);
                break;
            case ButtonType.Button_Skill_SuperAwaken:
                // The super-awakening slot is passed as "4", which SetChangedCurrentSkillSlot
                // checks for its extra rules.
                SetChangedCurrentSkillSlot("4");
                break;
            case ButtonType.Button_Help:
                helpPopup.GetComponent<PopupWindow>().Show();
                break;
            case ButtonType.Button_MasterSkillReset:
                string _str = string.Empty;
                // With too little gold an error popup is shown and no confirmation is offered;
                // otherwise the TwoButton popup defers the reset to SendPopupOk.
                if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < StaticData.Constants.MASTERSKILL_RESET_GOLD)
                {
                    popupType = PopupType.Error;
                    _str = string.Format(Locale.Locale.Localize("UI.Skill.MasterSkillReset.Error.NotEnoughGold"), StaticData.Constants.MASTERSKILL_RESET_GOLD.ToString());
                    UI_OnShowPopup(Popup.PopupSetType.OneButton, _str);
                    return;
                }

                popupType = PopupType.MasterSkillReset;
                _str = string.Format(Locale.Locale.Localize("UI.Skill.MasterSkillReset.Popup"), StaticData.Constants.MASTERSKILL_RESET_GOLD.ToString());
                UI_OnShowPopup(Popup.PopupSetType.TwoButton, _str);
                break;
        }
    }

    public void UI_OnResetAwakeningSkill()
    {
        SetSkillList();

        skillListController.UpdateSkillTooltip();
    }

    public void UI_OnResetAccountSkill()
    {
        // Refreshes the point label and reloads the master list from the account container; the
        // true argument selects the account form of OnSetListData, as in SetSkillList's master
        // branch.
        skillPoint.GetComponentInChildren<UILabel>().text = SingletonMonoBehaviour<AccountManager>.Instance.point.ToString();

        skillInfos = SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.GetSkillInfoList();
        skillListController.OnSetListData(skillInfos, true, modSkillDic);

    }

    public void SetSkillList()
    {
        // Each branch replaces skillInfos, switches the visible module, and toggles the point
        // display and slot button so only the active tab's controls show.
        switch (selectedTabType)
        {
            case TabMenuType.CharacterSkill:
                classType = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType.ToString();

                characterSkillModule.SetActive(true);
                masterSkillModule.SetActive(false);

                skillInfos = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetSkillInfoList();
                skillListController.OnSetListData(skillInfos, modSkillDic);

                skillPoint.SetActive(false);
                buttonSetSlot.SetActive(true);
                break;
            case TabMenuType.MasterSkill:
                classType = "Master";

                characterSkillModule.SetActive(false);
                masterSkillModule.SetActive(true);

                skillInfos = SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.GetSkillInfoList();
                skillListController.OnSetListData(skillInfos, true, modSkillDic);

                skillPoint.SetActive(true);
                buttonSetSlot.SetActive(false);

                // Evaluated after skillInfos is replaced, since isMasterSkillResetAvailable reads
                // that list.
                buttonMasterSkillReset.GetComponent<UIButton>().isEnabled = isMasterSkillResetAvailable();

                skillPoint.GetComponentInChildren<UILabel>().text = SingletonMonoBehaviour<AccountManager>.Instance.point.ToString();
                break;
        }

        // Every reload ends by selecting the first slot, so the detail panels always show entry 0
        // of the new list.
        SkillSlot _skillSlot = skillListController.GetSkillSlot(0);
        _skillSlot.OnSelectSkillSlot();
    }

    private bool isMasterSkillResetAvailable()
    {
        // True when at least one entry has level above 0; an empty list or a list of all level 0
        // entries gives false, for example levels {0, 2, 0} give true.
        bool result = false;

        foreach(var iter in skillInfos){
            if (iter.level > 0)
                result = true;
        }

        return result;
    }

    private void initScrollPanelPos()
    {
        // Puts the current, next and awakening text panels back at their starting offsets and
        // positions, then scrolls each by 0.001 so every new selection starts at the top.
        currentLabelPanel.clipOffset = new Vector2(0f, 0f);
        currentLabelPanel.transform.localPosition = new Vector3(130f, -345f);
        currentLabelPanel.GetComponent<UIScrollView>().Scroll(0.001f);

        normalNextLabelPanel.clipOffset = new Vector2(0f, 0f);
        normalNextLabelPanel.transform.localPosition = new Vector3(130f, -144f);
        normalNextLabelPanel.GetComponent<UIScrollView>().Scroll(0.001f);

        awakeningNextLabelPanel.clipOffset = new Vector2(0f, 0f);
        awakeningNextLabelPanel.transform.localPosition = new Vector3(130f, -144f);
        awakeningNextLabelPanel.GetComponent<UIScrollView>().Scroll(0.001f);
    }

    /// <summary>
    /// Holds the list for the active tab; indices here match the indices passed to
    /// UI_SelectSkillSlot and skillListController's slot methods.
    /// </summary>
    List<SkillContainer.SkillInfo> skillInfos = new List<SkillContainer.SkillInfo>();
    public void UI_SelectSkillSlot(int _index)
    {
        // _index must be within skillInfos, otherwise the indexer throws
        // ArgumentOutOfRangeException.
        SkillContainer.SkillInfo _skillInfo = skillInfos[_index];
        initScrollPanelPos();

        // Reset buttons appear only for awakened or super-awakened skills that have been learned,
        // so a level 0 awakened skill shows no reset.
        buttonAwakeningSkillReset.SetActive(_skillInfo.isAwakening && _skillInfo.level > 0);
        buttonSuperAwakeningSkillReset.SetActive(_skillInfo.isSuperAwakening && _skillInfo.level > 0);
        if (!_skillInfo.isAccount)
        {
            strBuilder.Length = 0;
            // Character skills get an NGUI color tag and a locale suffix when they carry a
            // physical or magic attack rate; papr is tested first, so a skill with both shows only
            // the first style.
            if (_skillInfo.papr > 0f)
            {
                strBuilder.Append("[FF0000]");
                strBuilder.Append(_skillInfo.nameId);
                strBuilder.Append("(");
                strBuilder.Append(Locale.Locale.Localize("UI.Skill.PTAttackPowerRate"));
                strBuilder.Append(")");
                strBuilder.Append("[-]");
            }
            else if (_skillInfo.mapr > 0f)
            {
                strBuilder.Append("[276FFF]");
                strBuilder.Append(_skillInfo.nameId);
                strBuilder.Append("(");
                strBuilder.Append(Locale.Locale.Localize("UI.Skill.MTAttackPowerRate"));
                strBuilder.Append(")");
                strBuilder.Append("[-]");
            }
            else
            {
                strBuilder.Append(_skillInfo.nameId);
            }

            labelskillname.text = strBuilder.ToString();
        }
        else
        {
            labelskillname.text = _skillInfo.nameId;
        }
        labelskilldesc.gameObject.GetComponent<UIDragScrollView>().scrollView.ResetPosition();
        labelskilldesc.text = _skillInfo.descId;

        string strlevel;

        // An awakened skill at level 1 that cannot go further shows "--" in place of its level
        // number.
        if (_skillInfo.isAwakening && _skillInfo.level == 1 && !_skillInfo.nextLevelAvailable)
        {
            strlevel = " " + string.Format(Locale.Locale.Localize("UI.Common.Level"),
                                           "--");
        }
        else
        {
            strlevel = " " + string.Format(Locale.Locale.Localize("UI.Common.Level"),
                                           _skillInfo.level.ToString());
        }

        strBuilder.Length = 0;
        strBuilder.Append(_skillInfo.nameId);
        strBuilder.Append(strlevel);
        // The bonus is appended only to learned skills; for level 3 and additionalLevel 2 the
        // label reads the name, the level text for 3, then " + 2".
        if (_skillInfo.level > 0 && modSkillDic.ContainsKey(_skillInfo.id))
        {
            strBuilder.Append(" + ");
            strBuilder.Append(modSkillDic[_skillInfo.id].skillModInfo.additionalLevel);
        }

        labelcurrentskillName.text = strBuilder.ToString();
        // Current and next spec labels are cleared here because later steps add to them with +=.
        labelcurrentskillSpec.text = string.Empty;

        labelNextSkillSpecList[0].text = string.Empty;

        bool canLevelup = true;

        skillInfoNext.SetActive(false);
        skillInfoAwakening.SetActive(false);
        skillInfoSelectTree.SetActive(false);

        // A next-level cost of -1 in gold or cash marks the skill as not upgradable, which hides
        // the master level-up group further down.
        bool cannotLevelup = (_skillInfo.nextLevelGold == -1
                              || _skillInfo.nextLevelCash == -1);

        SkillContainer.SkillInfo.SkillLearnType _learnType = SkillContainer.SkillInfo.GetSkillLearnType(_skillInfo);
        // The red minimum-level warning is written first, and the branches below add the
        // next-level description after it in the same label.
        if ( _skillInfo.nextSkillSpec.minLevelToLearn > SingletonMonoBehaviour<PlayerManager>.Instance.level)
        {
            strBuilder.Length = 0;
            strBuilder.Append("[FF0000]");
            strBuilder.Append(Locale.Locale.Localize("UI.Skill.MinLevelToLearn"));
            strBuilder.Append(" : ");
            strBuilder.Append(_skillInfo.nextSkillSpec.minLevelToLearn);
            strBuilder.Append("[-]");
            strBuilder.Append("\n");
            labelNextSkillSpecList[0].text += strBuilder.ToString();
        }

        // Master skills are limited by the account level, not the character level; a shortfall
        // only clears canLevelup, which hides the level-up group at the end.
        if (_learnType == SkillContainer.SkillInfo.SkillLearnType.Account) {
            if (_skillInfo.nextSkillSpec.minLevelToLearn > SingletonMonoBehaviour<AccountManager>.Instance.level) {
                canLevelup = false;
            }
            skillInfoNext.SetActive(true);

            strBuilder.Length = 0;
            strBuilder.Append(_skillInfo.nameId);
            strBuilder.Append(" ");
            strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                (_skillInfo.level + 1).ToString()));
            if (modSkillDic.ContainsKey(_skillInfo.id))
            {
                strBuilder.Append(" + ");
                strBuilder.Append(modSkillDic[_skillInfo.id].skillModInfo.additionalLevel);
            }

            labelNextSkillNameList[0].text = strBuilder.ToString();
            labelNextSkillSpecList[0].text += StaticFunctions.GetSkillDesc(_skillInfo.nextSkillSpec, _skillInfo.type);
        }
        else if (_learnType == SkillContainer.SkillInfo.SkillLearnType.Gold
                 || _learnType == SkillContainer.SkillInfo.SkillLearnType.Cash) 
        {
            skillInfoNext.SetActive(true);

            strBuilder.Length = 0;
            strBuilder.Append(_skillInfo.nameId);
            strBuilder.Append(" ");
            strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"),
                                            (_skillInfo.level + 1).ToString()));
            if (modSkillDic.ContainsKey(_skillInfo.id))
            {
                strBuilder.Append(" + ");
                strBuilder.Append(modSkillDic[_skillInfo.id].skillModInfo.additionalLevel);
            }

            labelNextSkillNameList[0].text = strBuilder.ToString();
            // The spec level counts the bonus plus one; for level 3 and additionalLevel 2 the spec
            // for level 6 is shown, without a bonus level 4.
            labelNextSkillSpecList[0].text += StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(classType, _skillInfo.id, (_skillInfo.level + (modSkillDic.ContainsKey(_skillInfo.id) ? modSkillDic[_skillInfo.id].skillModInfo.additionalLevel + 1 : 1))),
                                                                           _skillInfo.type);
        }
        else if (_learnType == SkillContainer.SkillInfo.SkillLearnType.SuperAwakenPoint)
        {
            // The warning is only added text; the super-awakening preview below is still drawn.
            if (!SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
            {
                strBuilder.Length = 0;
                strBuilder.Append("[FF0000]");
                strBuilder.Append(Locale.Locale.Localize("UI.Skill.SuperAwakeningRequired"));
                strBuilder.Append("[-]");
                strBuilder.Append("\n");

                labelNextSkillSpecList[0].text += strBuilder.ToString();
            }

            labelNextTitle.text = Locale.Locale.Localize("UI.Common.SuperAwaken");

            List<SkillContainer.SkillInfo> awakenVersions = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(_skillInfo.id);
            // An empty or null version list falls through to the ordinary next-level preview.
            if (!awakenVersions.IsNullOrEmpty())
            {
                // When the skill is already super awakened the tree shows up to two versions at
                // level 1; with one version the single node moves to y -55 and the second is
                // hidden, with two the first sits at y -13.
                if (_skillInfo.isSuperAwakening)
                {
                    skillInfoSelectTree.SetActive(true);

                    strBuilder.Length = 0;
                    strBuilder.Append(awakenVersions[0].nameId);
                    strBuilder.Append(" ");
                    strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                        "1"));

                    labelNextSkillNameList[2].text = strBuilder.ToString();

                    if(awakenVersions.Count > 1)
                    {
                        objSkillTreeNode[0].transform.localPosition = new Vector3(0f, -13f, 0f);
                        objSkillTreeNode[1].SetActive(true);

                        strBuilder.Length = 0;
                        strBuilder.Append(awakenVersions[1].nameId);
                        strBuilder.Append(" ");
                        strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                            "1"));
                        labelNextSkillNameList[3].text = strBuilder.ToString();
                    }
                    else
                    {
                        objSkillTreeNode[0].transform.localPosition = new Vector3(0f, -55f, 0f);
                        objSkillTreeNode[1].SetActive(false);
                    }
                }
                else
                {
                    skillInfoAwakening.SetActive(true);

                    strBuilder.Length = 0;
                    strBuilder.Append(awakenVersions[0].nameId);
                    strBuilder.Append(" ");
                    strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                        "1"));
                    // The name line looks up the bonus under the awakened version's id, while the
                    // spec level below looks it up under the base skill's id and adds 1.
                    if (modSkillDic.ContainsKey(awakenVersions[0].id))
                    {
                        strBuilder.Append(" + ");
                        strBuilder.Append(modSkillDic[awakenVersions[0].id].skillModInfo.additionalLevel);
                    }

                    labelNextSkillNameList[1].text = strBuilder.ToString();
                    labelNextSkillSpecList[1].text = string.Empty;
                    labelNextSkillSpecList[1].text += StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(classType, awakenVersions[0].id, (modSkillDic.ContainsKey(_skillInfo.id) ? modSkillDic[_skillInfo.id].skillModInfo.additionalLevel + 1 : 1)),
                                                                                   _skillInfo.type);
                }
            }
            else
            {
                skillInfoNext.SetActive(true);
                strBuilder.Length = 0;
                strBuilder.Append(_skillInfo.nameId);
                strBuilder.Append(" ");
                strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                    (_skillInfo.level + 1).ToString()));
                if (modSkillDic.ContainsKey(_skillInfo.id))
                {
                    strBuilder.Append(" + ");
                    strBuilder.Append(modSkillDic[_skillInfo.id].skillModInfo.additionalLevel);
                }
                labelNextSkillNameList[0].text = strBuilder.ToString();
                labelNextSkillSpecList[0].text += StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(classType, _skillInfo.id, (_skillInfo.level + (modSkillDic.ContainsKey(_skillInfo.id) ? modSkillDic[_skillInfo.id].skillModInfo.additionalLevel + 1 : 1))),
                                                                               _skillInfo.type);
            }
        }
        else if (_learnType == SkillContainer.SkillInfo.SkillLearnType.AwakenPoint)
        {
            // The warning is shown only when the character is neither awakened nor super awakened.
            if (!SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened && !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
            {
                strBuilder.Length = 0;
                strBuilder.Append("[FF0000]");
                strBuilder.Append(Locale.Locale.Localize("UI.Skill.AwakeningRequired"));
                strBuilder.Append("[-]");
                strBuilder.Append("\n");

                labelNextSkillSpecList[0].text += strBuilder.ToString();
            }

            labelNextTitle.text = Locale.Locale.Localize("UI.Common.Awaken");

            List<SkillContainer.SkillInfo> awakenVersions = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(_skillInfo.id);
            // Drops versions whose id contains the super-awaken marker, so this branch offers only
            // ordinary awakened versions.
            List<SkillContainer.SkillInfo> awakenVersionsOnly = awakenVersions.FindAll(obj => { return !obj.id.Contains(StaticData.Constants.SUPER_AWAKEN); });

            if (!awakenVersionsOnly.IsNullOrEmpty())
            {
                if (_skillInfo.isAwakening)
                {
                    skillInfoSelectTree.SetActive(true);

                    strBuilder.Length = 0;
                    strBuilder.Append(awakenVersionsOnly[0].nameId);
                    strBuilder.Append(" ");
                    strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                        "1"));

                    labelNextSkillNameList[2].text = strBuilder.ToString();

                    if (awakenVersionsOnly.Count > 1)
                    {
                        objSkillTreeNode[0].transform.localPosition = new Vector3(0f, -13f, 0f);
                        objSkillTreeNode[1].SetActive(true);

                        strBuilder.Length = 0;
                        strBuilder.Append(awakenVersionsOnly[1].nameId);
                        strBuilder.Append(" ");
                        strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                            "1"));
                        labelNextSkillNameList[3].text = strBuilder.ToString();
                    }
                    else
                    {
                        objSkillTreeNode[0].transform.localPosition = new Vector3(0f, -55f, 0f);
                        objSkillTreeNode[1].SetActive(false);
                    }
                    
                }
                else
                {
                    skillInfoAwakening.SetActive(true);
                    strBuilder.Length = 0;
                    strBuilder.Append(awakenVersionsOnly[0].nameId);
                    strBuilder.Append(" ");
                    // The awakening preview shows "--" for its level, unlike the super-awakening
                    // preview, which shows 1.
                    strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                        "--"));
                    if (modSkillDic.ContainsKey(awakenVersionsOnly[0].id))
                    {
                        strBuilder.Append(" + ");
                        strBuilder.Append(modSkillDic[awakenVersionsOnly[0].id].skillModInfo.additionalLevel);
                    }
                    labelNextSkillNameList[1].text = strBuilder.ToString();
                    labelNextSkillSpecList[1].text = string.Empty;
                    labelNextSkillSpecList[1].text += StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(classType, awakenVersionsOnly[0].id, (modSkillDic.ContainsKey(_skillInfo.id) ? modSkillDic[_skillInfo.id].skillModInfo.additionalLevel + 1 : 1)),
                                                                                   _skillInfo.type);
                }
            }
            else
            {
                skillInfoNext.SetActive(true);
                strBuilder.Length = 0;
                strBuilder.Append(_skillInfo.nameId);
                strBuilder.Append(" ");
                strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                    (_skillInfo.level + 1).ToString()));
                if (modSkillDic.ContainsKey(_skillInfo.id))
                {
                    strBuilder.Append(" + ");
                    strBuilder.Append(modSkillDic[_skillInfo.id].skillModInfo.additionalLevel);
                }
                labelNextSkillNameList[0].text = strBuilder.ToString();
                labelNextSkillSpecList[0].text += StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(classType, _skillInfo.id, (_skillInfo.level + (modSkillDic.ContainsKey(_skillInfo.id) ? modSkillDic[_skillInfo.id].skillModInfo.additionalLevel + 1 : 1))),
                                                                               _skillInfo.type);
            }
        }
        else if (_learnType == SkillContainer.SkillInfo.SkillLearnType.Max && _skillInfo.isAwakening)
        {
            skillInfoAwakening.SetActive(true);
            labelNextSkillNameList[1].text = string.Empty;
            labelNextSkillSpecList[1].text = Locale.Locale.Localize("UI.Skill.SuperAwakening.ComingSoon");

            labelNextTitle.text = Locale.Locale.Localize("UI.Common.SuperAwaken");
        }

        // Character skills show the current spec only when learned, at level plus bonus without
        // the extra 1, for example level 3 with additionalLevel 2 shows level 5; master skills use
        // the spec carried in the SkillInfo.
        if (!_skillInfo.isAccount) {
            if (_skillInfo.level > 0) {
                labelcurrentskillSpec.text += StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(classType, _skillInfo.id, (_skillInfo.level + (modSkillDic.ContainsKey(_skillInfo.id) ? modSkillDic[_skillInfo.id].skillModInfo.additionalLevel : 0))), _skillInfo.type);
            }
        } else {
            labelcurrentskillSpec.text += StaticFunctions.GetSkillDesc(_skillInfo.currentSkillSpec, _skillInfo.type);
        }

        // Stored before the level-up buttons are set so later popups act on this entry.
        selectedSkillInfo = _skillInfo;

        if (!_skillInfo.isAccount)
        {
            buttonSkillLevelup.OnSetSkillStateButton(_skillInfo);
        }
        else
        {
            buttonMasterLevelup.OnSetSkillStateButton(_skillInfo);
        }

        switch (selectedTabType)
        {
            case TabMenuType.CharacterSkill:
                skillListController.OnSetCurrnetSlotNum(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotList);
                break;
        }

        if (_skillInfo.isAccount)
        {
            // The master level-up group is hidden with no points or when either level check
            // failed; at exactly 1 point the lock overlay is shown and the buttons are re-enabled.
            if (SingletonMonoBehaviour<AccountManager>.Instance.point == 0 || !canLevelup || cannotLevelup)
            {
                masterSkillLevelUpButtonGroup.gameObject.SetActive(false);
            }
            else
            {
                if (SingletonMonoBehaviour<AccountManager>.Instance.point == 1)
                {
                    masterSkillLevelUpButtonLock.gameObject.SetActive(true);
                }

                UIButton[] uiButtons = masterSkillLevelUpButtonGroup.GetComponentsInChildren<UIButton>();
                foreach (UIButton button in uiButtons)
                {
                    button.isEnabled = true;
                }
            }
        }
    }

    public void SetCurrentSkillSlot()
    {
    }

    private void SetChangedCurrentSkillSlot(string _index)
    {
        // Replaced by the Find result below, which is null when no skill matches the selected id,
        // and that case returns silently.
        CharInfo.Skill skill = new CharInfo.Skill();

        switch (selectedTabType)
        {
            case TabMenuType.CharacterSkill:
                skill = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillList.Find(obj =>
                                                                                                                          {
                        return obj.skillId == skillListController.selectSkillId;
                    });
                break;
            case TabMenuType.MasterSkill:
                skill = SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.skillList.Find(obj =>
                                                                                                  {
                        return obj.skillId == skillListController.selectSkillId;
                    });
                break;
        }

        if (skill == null)
            return;

        if (!skill.IsSkillSlotAvailable())
        {
            popupType = PopupType.Error;
            UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Skill.CantSkillSlotAvailable");
            return;
        }

        // Slot "4" is the super-awakening slot: the buff check runs first and shows the buff's
        // localized name, then any id without the super-awaken marker is refused.
        if(_index == "4") {
            if(skill.skillId.Contains("Buff_SuperAwaken")) {
                StaticData.Skill buffSkill = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[classType][skill.skillId];
                UI_OnShowPopup(Popup.PopupSetType.OneButton, string.Format(Locale.Locale.Localize("UI.Skill.SuperAwakening.Slot.Buff"), buffSkill.nameId.Localize()));
                return;
            }

            if(!skill.skillId.Contains(StaticData.Constants.SUPER_AWAKEN)) {
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Skill.SuperAwakening.Slot.SuperAwakenSkill");
                return;
            }
        }

        // Other slot numbers reach this call with only the availability check applied.
        skillSlotController.ChangeSlotSkill(_index, skillListController.selectSkillId);
    }

    public void UI_SetCurrentSkillSlot(List<List<string>> currentSlots,
                                       int index)
    {
        // Updates the marked slot numbers on screen from the chosen set before storing the sets
        // and index in the character's container.
        skillListController.OnSetCurrnetSlotNum(currentSlots[index]);
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.SetSkillSlot(currentSlots, index);
    }

    public void UI_ResultSetCurrentSkillSlot(List<List<string>> skillSlotLists, int lastSkillSlot)
    {
        // The set buttons read lastSkillSlot from the character's container, while the slot
        // numbers use the lastSkillSlot argument to pick from skillSlotLists.
        skillSetButtonController.UpdateSlotState(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.lastSkillSlot);
        skillListController.OnSetCurrnetSlotNum(skillSlotLists[lastSkillSlot]);
    }

    public void UI_ResultLearnSkill(SkillContainer.SkillInfo _skillInfo)
    {
        // FindIndex returns -1 when the learned skill is not in the current list; the list is then
        // left as shown and only the player status is marked for update.
        int _index = skillInfos.FindIndex(obj => { return obj.id == _skillInfo.id; });
        if (_index >= 0)
        {
            // The entry is replaced before UI_SelectSkillSlot runs, since that method reads
            // skillInfos by the same index.
            skillInfos[_index] = _skillInfo;
        }
        else
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.updatePlayerStatus = true;
            return;
        }

        skillListController.OnUpdateSkillInfo(_index, _skillInfo);

        UI_SelectSkillSlot(_index);

        SingletonMonoBehaviour<PlayerManager>.Instance.updatePlayerStatus = true;

        // Reset availability is rechecked only while the master module is visible, because
        // skillInfos then holds master skills.
        if (masterSkillModule.activeSelf)
        {
            buttonMasterSkillReset.GetComponent<UIButton>().isEnabled = isMasterSkillResetAvailable();
        }

        skillListController.OnChangeSelectSkillSlot(_index, _skillInfo.id);

        if (_skillInfo.isAccount)
        {
            skillPoint.GetComponentInChildren<UILabel>().text = SingletonMonoBehaviour<AccountManager>.Instance.point.ToString();
        }

        skillListController.UpdateSkillTooltip();
    }

    public void UI_SkillAwakeningReset()
    {
        // The popup is activated before being given the selected skill.
        popupSkillAwakeningReset.gameObject.SetActive(true);
        popupSkillAwakeningReset.SetAwakeningReset(selectedSkillInfo);
    }

    public void UI_SkillSuperAwakeningReset()
    {
        popupSkillAwakeningReset.gameObject.SetActive(true);
        popupSkillAwakeningReset.SetSuperAwakeningReset(selectedSkillInfo);
    }

    public void UI_SkillAwakeningSelectTree(string _id)
    {
        popupSkillAwakeningSelectTree.gameObject.SetActive(true);
        popupSkillAwakeningSelectTree.Set(selectedSkillInfo);
    }

    public void UI_SkillAwakening(string _id)
    {
        popupSkillAwakening.gameObject.SetActive(true);
        int additionalLv = 0;
        List<SkillContainer.SkillInfo> awakenVersions = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(selectedSkillInfo.id);
        // additionalLv stays 0 without a bonus entry; awakenVersions must hold at least one entry,
        // since index 0 is read for the popup.
        if (modSkillDic.ContainsKey(_id))
        {
            additionalLv = modSkillDic[awakenVersions[0].id].skillModInfo.additionalLevel;
        }
        popupSkillAwakening.Set(selectedSkillInfo,
                                awakenVersions[0],
                                additionalLv);
    }

    public void UI_SkillLevelUp(string _id, string _payType)
    {
        if (_payType == StaticData.StaticdataConstants.GOLD)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.LevelUpSkill(_id, StaticData.StaticdataConstants.GOLD);
        }
        else if (_payType == StaticData.StaticdataConstants.CASH)
        {
            // Cash level-ups ask for confirmation first; SendPopupOk later spends cash on
            // selectedSkillInfo.id, not on the _id passed here.
            popupType = PopupType.SkillLevelUpToCash;

            string _str = string.Format(Locale.Locale.Localize("UI.Common.Level"), 
                (selectedSkillInfo.level + 1).ToString());

            strBuilder.Length = 0;
            strBuilder.Append("[FF0000][ ");
            strBuilder.Append(selectedSkillInfo.nameId);
            strBuilder.Append(_str);
            strBuilder.Append(" ][-]");

            string _msg = string.Format(Locale.Locale.Localize("UI.Skill.SkillLearnCashInfo").ToString(), 
                                        selectedSkillInfo.nextLevelCash.ToString(), 
                                        strBuilder.ToString());
            UI_OnShowPopup(Popup.PopupSetType.TwoButton, _msg);
        }
        else
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.LevelUpSkill(_id, StaticData.StaticdataConstants.KEY_ITEM);
        }
    }

    public void UI_AccountSkillGroupHide()
    {
        masterSkillLevelUpButtonGroup.SetActive(false);
    }

    public void UI_AccountSkillGroupShow(string _id)
    {
        // Remembers which master skill the level-up buttons act on, then enables every button in
        // the group.
        selectedAccountSkillId = _id;

        masterSkillLevelUpButtonGroup.SetActive(true);

        if (SingletonMonoBehaviour<AccountManager>.Instance.point == 1)
        {
            masterSkillLevelUpButtonLock.gameObject.SetActive(true);
        }
        else
        {
            masterSkillLevelUpButtonLock.SetActive(false);
        }

        UIButton[] uiButtons = masterSkillLevelUpButtonGroup.GetComponentsInChildren<UIButton>();
        foreach (UIButton button in uiButtons)
        {
            button.isEnabled = true;
        }
    }

    /// <summary>
    /// Buttons stay disabled until UI_AccountSkillGroupShow or the master path of
    /// UI_SelectSkillSlot enables them again.
    /// </summary>
    private void LockAccountSkillLevelUpButtons()
    {
        UIButton[] uiButtons = masterSkillLevelUpButtonGroup.GetComponentsInChildren<UIButton>();
        foreach (UIButton button in uiButtons)
        {
            button.isEnabled = false;
        }
    }

    public void UI_AccountSkillLevelUp1()
    {
        LockAccountSkillLevelUpButtons();
        SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.LevelUpSkill(selectedAccountSkillId, 1);
    }

    public void UI_AccountSkillLevelUp10()
    {
        LockAccountSkillLevelUpButtons();
        SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.LevelUpSkill(selectedAccountSkillId, 10);
    }

    public void UI_AccountSkillLevelUp100()
    {
        LockAccountSkillLevelUpButtons();
        SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.LevelUpSkill(selectedAccountSkillId, 100);
    }

    /// <summary>
    /// -1 is the count passed for the maximum option, next to the fixed counts 1, 10 and 100.
    /// </summary>
    public void UI_AccountSkillLevelUpMax()
    {
        LockAccountSkillLevelUpButtons();
        SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.LevelUpSkill(selectedAccountSkillId, -1);
    }

    public void UI_SkillLevelUpError(ErrorType _error)
    {
        OnErrorUISkill(_error);
    }

    private void OnErrorUISkill(ErrorType _error)
    {
        // Error is the default so OK does nothing extra; the gold and cash cases overwrite it so
        // OK opens the matching shop list.
        popupType = PopupType.Error;

        switch (_error)
        {
            case ErrorType.NotEnoughGold:
                popupType = PopupType.NotEnoughGold;
                UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
                break;
            case ErrorType.LowLevel:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Skill.ErrorMessage.LowLevel");
                break;
            case ErrorType.NotEnoughCash:
                popupType = PopupType.NotEnoughCash;
                UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash");
                break;
            case ErrorType.NotEnoughPoint:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Skill.ErrorMessage.NotEnoughPoint");
                break;
            case ErrorType.NotEnoughAwakeningPoint:
                UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Skill.Awakening.Error.UnableToAcquire.NotEnoughSkillPoint.PopupMessage");
                break;
            default:
                break;
        }
    }

    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        // Every popup on this screen uses the same parent panel name and the same size and depth
        // arguments; only the button layout and text change.
        Popup.ShowPopup(_type, "Root Panel", 450, 300, _str, 20);
    }

    void SendPopupOk()
    {
        // Error and None do nothing here; the master reset also disables the reset button at once.
        switch (popupType)
        {
            case PopupType.Error:
                break;
            case PopupType.NotEnoughGold:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
                break;
            case PopupType.NotEnoughCash:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
                break;
            case PopupType.SkillLevelUpToCash:
                SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.LevelUpSkill(selectedSkillInfo.id, StaticData.StaticdataConstants.CASH);
                break;
            case PopupType.MasterSkillReset:
                SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.ResetSkill();
                buttonMasterSkillReset.GetComponent<UIButton>().isEnabled = false;
                break;
        }

        // Clearing the type means a second OK with no new popup performs no action.
        popupType = PopupType.None;
    }

    void SendPopupNo()
    {
        popupType = PopupType.None;
    }

    public void SelectSkillSet(int selNum)
    {
        // While the slot editor is open the set change goes to it; otherwise only lastSkillSlot on
        // the character's container changes.
        if (skillSlotController.opened)
        {
             skillSlotController.ChangeSkillSet(selNum);
        }
        else
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.lastSkillSlot = selNum;
        }
    }

    public void ShowSelectSetVipTooltip(GameObject go)
    {
        selectSetTooltip.SetActive(true);

        // Only "ButtonSlot1Disable" gets the second-set tooltip; any other button name gets the
        // third-set tooltip.
        if (go.name == "ButtonSlot1Disable")
        {
            labelSelectSetTooltip.text = Locale.Locale.Localize("UI.Skill.Set.Set2Tooltip");
        }
        else
        {
            labelSelectSetTooltip.text = Locale.Locale.Localize("UI.Skill.Set.Set3Tooltip");
        }
    }

    public void HideSelectSetVipTooltip()
    {
        selectSetTooltip.SetActive(false);
    }
	public void UpdateSaleEvent()
    {
		// The dictionary is rebuilt on each call; Dictionary.Add throws ArgumentException if two
		// controllers in SaleEventList share a type.
		SaleEventDictionary.Clear();

		foreach( CaratSaleEventController ctrl in SaleEventList)
		{
			SaleEventDictionary.Add(ctrl.type.ToString(), ctrl as IUIGameEvent);
		}

		List<GameEvent> eventList = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;

		foreach(GameEvent _event in eventList)
		{
			// Only awakening-reset cash discount events are forwarded; the indexer throws
			// KeyNotFoundException if no controller of that type is listed.
			if(_event.type == GameEvent.GameEventType.AWAKENING_SKILL_RESET_CASH_DISCOUNT_RATE)
			{
				SaleEventDictionary[_event.type.ToString()].SetGameEvent(_event);
			}
		}
    }

    void OnEnable()
    {
        // Enabling registers this screen with the back-key stack and disabling removes it, so the
        // back key reaches it only while active.
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        BackKeyManager.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Removal is skipped when BackKeyManager reports it is not initialised.
        if(BackKeyManager.IsInit){
            BackKeyManager.Instance.RemovePopup(this);
        }
    }

    public void BackKeyResponse(){
        // Reuses the lobby button path, including the click sound and SceneLoader.LoadBack; if no
        // object named "Button_GoLobby" exists, Find returns null and reading its name throws.
        GameObject go = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(go);
    }
}
