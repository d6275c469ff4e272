/*
 * Runs a popup for choosing a stage's difficulty and starting it. Init loads the stage's static
 * data and the player's license for it, sets lock icons from that license, builds the difficulty
 * toggles and picks a first difficulty. Every selection, from a toggle change or from code, ends
 * in OnSetDifficultyButton(type), which records selectedDifficulty, sets the start button from the
 * matching lock icon, relabels the reward and asks UISelectStageModeManager for that difficulty's
 * rewards. Button clicks are routed by GameObject name; the start path checks stamina, level,
 * inventory and license before handing the stage and difficulty to the manager. One StringBuilder
 * is shared and cleared before each use.
 */
using Lobby.Inventory;
using StaticData;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PopupSelectStage : PopupWindow
{
    public StageBuffListController StageBuffListController;
    public UIToggle buttonEasy;
    public UIToggle buttonNormal;
    public UIToggle buttonHard;
    public UIToggle buttonHell;
    /// <summary>
    /// Every toggle in this list is switched on and given the selection callback in
    /// OnSetDifficultyButton(); the four named buttons are then shown or hidden by which
    /// difficulties the stage defines.
    /// </summary>
    public List<UIToggle> diffButtons = new List<UIToggle>();
    public UseStaminaController UseStaminaController;
    public UILabel labelAddedExp;
    public GameObject StartButton;
    public GameObject StartButtonDisabled;
    public GameObject iconBoss;
    public GameObject iconClear;
    public GameObject iconStarEasy;
    public GameObject iconStarNormal;
    public GameObject iconStarHard;
    public GameObject iconStarHell;
    public GameObject iconLockEasy;
    public GameObject iconLockNormal;
    public GameObject iconLockHard;
    public GameObject iconLockHell;
    public GameObject addedExp;
    public UILabel lableIndex;
    public UILabel labelStageName;
    public UILabel labelStageDesc;
    public UILabel labelRewardName;
    public UILabel labelRewardExp;
    public UILabel labelRewardGold;
    public UILabel labelStaminaCnt;
    public UILabel labelPowerRecoomend;
    public UILabel labelPowerMine;
    public StageRewardItemListController StageRewardItemListController;
    public GameObject maoSupport;
    /// <summary>
    /// Static data for the stage passed to Init; its Fatigue is the stamina cost per use count.
    /// </summary>
    private StageStaticData stageInfo;
    private string stageId;
    private string stageName;
    /// <summary>
    /// The player's license for this stage, set in Init; apart from the star loop, the code reads
    /// it with no null check, so Init must have set it.
    /// </summary>
    private StageLicense stageLicense;
    /// <summary>
    /// Set only in OnSetDifficultyButton(type); the license check, the start handoff and the drop
    /// table lookup all read it.
    /// </summary>
    private StageData.StageDifficultyType selectedDifficulty;
    private FriendModel friendInfo;
    public List<SlotData> rewardItemDataList;
    /// <summary>
    /// Shared by several methods; each use sets Length to 0 before appending, so no text carries
    /// over between them.
    /// </summary>
    private StringBuilder builder = new StringBuilder();
    public UISprite buffBG;
    /// <summary>
    /// Only Start sets this to true; Init clears it so toggle changes made while Init runs play no
    /// click sound.
    /// </summary>
    private bool isSetData;
    /// <summary>
    /// Local y given to a toggle when it becomes selected.
    /// </summary>
    private float sely = 4f;
    /// <summary>
    /// Local y given to a toggle when it is deselected; it is never assigned, so it stays 0.
    /// </summary>
    private float posy;

    private void Start()
    {
        this.isSetData = true;
    }

    /// <summary>
    /// Handles the popup's buttons by parsing the clicked object's name into ButtonType; Enum.Parse
    /// throws ArgumentException for a name that is not a member, so object names must match the
    /// enum exactly.
    /// </summary>
    private void OnClickEvent(GameObject _go)
    {
        // Adds the sound component on first click so the three GetComponent calls below always
        // find one.
        if (!_go.GetComponent<UISoundController>())
        {
            _go.AddComponent<UISoundController>();
        }
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();
        switch ((ButtonType) Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_Close:
                // Closing clears the buff-control flag and both pending scene values, and resets
                // the buff gold and cash before hiding.
                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isOnCotrolStageBuff = false;
                SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("BuffTab");
                SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("NextStage");
                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnResetBuffGoldCash();
                this.Hide();
                break;

            case ButtonType.Button_GameStart_Disabled:
                // The disabled start button gives the reason it is disabled: the Hell level gate
                // is tested first and wins over the license message.
                if ((this.selectedDifficulty == StageData.StageDifficultyType.HELL) && (SingletonMonoBehaviour<PlayerManager>.Instance.level < StageManager.HELl_NECESSARY_LEVEL))
                {
                    SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.NotHaveStageLicense;
                    string localize = Locale.Locale.Localize("UI.SelectStage.HELL.RG01_St06.NotNecessaryLv");
                    localize = string.Format(localize, StageManager.HELl_NECESSARY_LEVEL);
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, localize, 100);
                    break;
                }
                // With the license already covering the selected difficulty there is nothing to
                // report, so the click does nothing.
                if (!this.IsNotHaveStageLicense())
                {
                    break;
                }
                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.NotHaveStageLicense;
                // Easy is gated by clearing the previous stage, so the message names that stage,
                // found through GetPrevStageId; harder difficulties name this stage instead.
                if (this.selectedDifficulty == StageData.StageDifficultyType.EASY)
                {
                    string prevName = (string) SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[StaticFunctions.GetPrevStageId(this.stageId)].Name;
                    string message = string.Format(Locale.Locale.Localize("UI.SelectStage.NotHaveStageLicense.AfterClearEasy"), prevName);
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 100);
                    break;
                }
                string licenseMessage = string.Format(Locale.Locale.Localize("UI.SelectStage.NotHaveStageLicense.AfterClearEasy"), this.stageName);
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, licenseMessage, 100);
                break;

            case ButtonType.Button_GameStart:
            {
                StageStaticData data = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[this.stageId];
                // Stamina needed is Fatigue times the chosen use count: with Fatigue 5 and
                // selectedUseStaminaIndex 3 the player needs at least 15. Missing stage data or
                // too little stamina skips to the stamina popup after this if.
                if ((data != null) && (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina >= (data.Fatigue * SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedUseStaminaIndex)))
                {
                    // A player below the stage's license level gets a level popup and the start
                    // goes no further.
                    if (data.MinimumLevelToGetLicense > SingletonMonoBehaviour<PlayerManager>.Instance.level)
                    {
                        SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.MinimumLevelToGetLicense;
                        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.SelectStage.MinimumLevelToGetLicense"), data.MinimumLevelToGetLicense), 0x10);
                    }
                    else
                    {
                        // Reads as: AutoStart is off and the inventory is full. With AutoStart on,
                        // this and the socket and meteor checks are all skipped.
                        if (!(SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart || !SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isInvenFull))
                        {
                            Popup.ShowPopupInventoryFull("Root Panel");
                            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.None;
                        }
                        else
                        {
                            if (!SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart)
                            {
                                // A full socket inventory stops the start with a two-button
                                // prompt; the popupType set here lets the manager know which
                                // prompt was answered.
                                if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isSocketInvenFull)
                                {
                                    SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.RequestOpenSocketSlot;
                                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 0x10);
                                    break;
                                }
                                if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isMeteorInvenFull)
                                {
                                    // On Yes this prompt loads the meteor scene; the start is
                                    // dropped either way.
                                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Meteor.RequestOpenSlot", 0x10, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), new Popup.CallbackFunc(() => SceneLoader.Load(StaticdataConstants.SCENE_METEOR, null, true, false, null)), null);
                                    break;
                                }
                            }
                            // The same Hell level and license gates as the disabled button are
                            // repeated here, since this branch is reached from the enabled start
                            // button.
                            if ((this.selectedDifficulty == StageData.StageDifficultyType.HELL) && (SingletonMonoBehaviour<PlayerManager>.Instance.level < StageManager.HELl_NECESSARY_LEVEL))
                            {
                                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.NotHaveStageLicense;
                                string levelMessage = string.Format(Locale.Locale.Localize("UI.SelectStage.HELL.RG01_St06.NotNecessaryLv"), StageManager.HELl_NECESSARY_LEVEL);
                                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, levelMessage, 100);
                            }
                            else if (this.IsNotHaveStageLicense())
                            {
                                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.NotHaveStageLicense;
                                if (this.selectedDifficulty == StageData.StageDifficultyType.EASY)
                                {
                                    string prevName = (string) SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[StaticFunctions.GetPrevStageId(this.stageId)].Name;
                                    // This path formats a fixed message in place of the localized
                                    // key used by the disabled button; only the stage name in
                                    // brackets changes.
                                    string message = string.Format("[{0}] 쉬움 스테이지를 클리어 한 후 진입할 수 있습니다.", prevName);
                                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 100);
                                }
                                else
                                {
                                    string clearEasyMessage = string.Format("[{0}] 쉬움 스테이지를 클리어 한 후 진입할 수 있습니다.", this.stageName);
                                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, clearEasyMessage, 100);
                                }
                            }
                            else
                            {
                                // All gates passed: the manager receives the difficulty and stage,
                                // day dungeon mode is cleared, and the next popup is opened.
                                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedDiffType = this.selectedDifficulty;
                                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stageId = this.stageId;
                                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isDayDungeon = false;
                                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnShowPopupSelectStricker();
                                int stageIndex = SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnGetSelectedStageIndex();
                                // A stage index of -1 means no stage is selected, and no BuffTab
                                // value is stored.
                                if (stageIndex != -1)
                                {
                                    string selectedStageName = (string) SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[this.stageId].Name;
                                    // Removing the key first leaves exactly one BuffTab entry
                                    // before Add.
                                    SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("BuffTab");
                                    this.builder.Length = 0;
                                    this.builder.Append(stageIndex);
                                    this.builder.Append(",");
                                    this.builder.Append(this.stageId);
                                    this.builder.Append(",");
                                    this.builder.Append(selectedStageName);
                                    this.builder.Append(",");
                                    this.builder.Append(this.selectedDifficulty);
                                    // Stored as index, id, name and difficulty joined by commas,
                                    // for example "3,<id>,<name>,NORMAL" for index 3 on Normal.
                                    SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("BuffTab", this.builder.ToString());
                                }
                            }
                        }
                        break;
                    }
                    break;
                }
                // Reached only when stamina is short or the stage data is missing; auto start and
                // fast start are both turned off so the start does not repeat by itself.
                SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = false;
                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.FastStartFSM = false;
                SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.NotEnoughStamina;
                this.builder.Length = 0;
                // Wraps the localized stamina word in brackets with colour markup; the closing [-]
                // ends the colour, and the result is the second argument to the request text.
                this.builder.Append("[7c0000][");
                this.builder.Append(Locale.Locale.Localize("UI.Common.STAMINA"));
                this.builder.Append("][-]");
                string staminaMessage = string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), Locale.Locale.Localize("UI.Common.STAMINA"), this.builder.ToString());
                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, staminaMessage, 0x10);
                break;
            }
        }
    }

    /// <summary>
    /// Shows the stamina cost for a use count: Fatigue 5 with _index 2 shows "10". The disabled
    /// start button's child label is given the same text so both buttons agree.
    /// </summary>
    public void OnSetStaminaCnt(int _index)
    {
        this.labelStaminaCnt.text = (this.stageInfo.Fatigue * _index).ToString();
        this.StartButtonDisabled.transform.FindChild("Label_StaminaCnt").GetComponent<UILabel>().text = this.labelStaminaCnt.text;
    }

    /// <summary>
    /// Builds the difficulty toggles for the current stage, shows clear stars from the license,
    /// picks a first difficulty and then shows only the buttons the stage defines. Quest stages
    /// skip the pick here, since Init picks from saved preferences.
    /// </summary>
    private void OnSetDifficultyButton()
    {
        List<UIToggle>.Enumerator enumerator = this.diffButtons.GetEnumerator();
        while (enumerator.MoveNext())
        {
            UIToggle toggle = enumerator.Current;
            toggle.gameObject.SetActive(true);
            // Ties each toggle's change event to OnSelectDiffToggle, which moves the toggle and
            // applies the selection.
            EventDelegate.Add(toggle.onChange, new EventDelegate.Callback(this.OnSelectDiffToggle));
        }
        // All stars start hidden; only difficulties listed for the stage can turn theirs back on.
        this.iconStarEasy.gameObject.SetActive(false);
        this.iconStarNormal.gameObject.SetActive(false);
        this.iconStarHard.gameObject.SetActive(false);
        this.iconStarHell.gameObject.SetActive(false);
        bool hasEasy = false;
        bool hasNormal = false;
        bool hasHard = false;
        bool hasHell = false;
        StageStaticData data = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[this.stageId];
        // Each difficulty in the stage's list sets its has flag, and with a license present its
        // star shows whether that difficulty was cleared.
        List<StageData.StageDifficultyType>.Enumerator difficultyEnumerator = data.stageDifficultyList.GetEnumerator();
        while (difficultyEnumerator.MoveNext())
        {
            StageData.StageDifficultyType diff = difficultyEnumerator.Current;
            if (diff == StageData.StageDifficultyType.EASY)
            {
                hasEasy = true;
                if (this.stageLicense != null)
                {
                    this.iconStarEasy.SetActive(this.stageLicense.clearEasy);
                }
                continue;
            }
            if (diff == StageData.StageDifficultyType.NORMAL)
            {
                hasNormal = true;
                if (this.stageLicense != null)
                {
                    this.iconStarNormal.SetActive(this.stageLicense.clearNormal);
                }
                continue;
            }
            if (diff == StageData.StageDifficultyType.HARD)
            {
                hasHard = true;
                if (this.stageLicense != null)
                {
                    this.iconStarHard.SetActive(this.stageLicense.clearHard);
                }
                continue;
            }
            if (diff == StageData.StageDifficultyType.HELL)
            {
                hasHell = true;
                if (this.stageLicense != null)
                {
                    this.iconStarHell.SetActive(this.stageLicense.clearHell);
                }
            }
        }
        if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestStage)
        {
            // LastPlayDifficulty holds "difficulty,stageId"; the stored difficulty is reused only
            // when the id matches this stage.
            if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("LastPlayDifficulty"))
            {
                string[] strArray = SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["LastPlayDifficulty"].Split(new char[] { ',' });
                StageData.StageDifficultyType diff = (StageData.StageDifficultyType) Enum.Parse(typeof(StageData.StageDifficultyType), strArray[0].ToUpper());
                if (strArray[1] == this.stageId)
                {
                    // If Easy is not cleared, Easy is chosen whatever was last played, so a stored
                    // harder choice is not reselected before Easy is cleared.
                    if ((diff == StageData.StageDifficultyType.EASY) || !this.stageLicense.clearEasy)
                    {
                        this.OnCheckDifficultyButton(this.buttonEasy);
                    }
                    else if (diff == StageData.StageDifficultyType.NORMAL)
                    {
                        this.OnCheckDifficultyButton(this.buttonNormal);
                    }
                    else if (diff == StageData.StageDifficultyType.HARD)
                    {
                        this.OnCheckDifficultyButton(this.buttonHard);
                    }
                    else if (diff == StageData.StageDifficultyType.HELL)
                    {
                        this.OnCheckDifficultyButton(this.buttonHell);
                    }
                    else
                    {
                        this.OnCheckDifficultyButton(this.buttonEasy);
                    }
                }
                else
                {
                    // Last play was on another stage, so the default pick applies.
                    this.OnSetDifficultyButton(hasNormal, hasHard, hasHell);
                }
            }
            else
            {
                this.OnSetDifficultyButton(hasNormal, hasHard, hasHell);
            }
        }
        // Visibility is set after the selection above, so OnSetDifficulty later falls back from
        // buttons hidden here.
        this.buttonEasy.gameObject.SetActive(hasEasy);
        this.buttonNormal.gameObject.SetActive(hasNormal);
        this.buttonHard.gameObject.SetActive(hasHard);
        this.buttonHell.gameObject.SetActive(hasHell);
    }

    /// <summary>
    /// Picks the lowest difficulty not yet cleared, or the highest one the stage has once all are
    /// cleared. Easy is assumed to exist. For example, with Easy and Normal cleared and no Hard,
    /// the flow reaches !isHard and selects Normal.
    /// </summary>
    private void OnSetDifficultyButton(bool isNormal, bool isHard, bool isHell)
    {
        if (!this.stageLicense.clearEasy)
        {
            this.OnCheckDifficultyButton(this.buttonEasy);
        }
        else if (!isNormal)
        {
            this.OnCheckDifficultyButton(this.buttonEasy);
        }
        else if (isNormal && !this.stageLicense.clearNormal)
        {
            this.OnCheckDifficultyButton(this.buttonNormal);
        }
        else if (!isHard)
        {
            this.OnCheckDifficultyButton(this.buttonNormal);
        }
        else if (isHard && !this.stageLicense.clearHard)
        {
            this.OnCheckDifficultyButton(this.buttonHard);
        }
        else if (!isHell)
        {
            this.OnCheckDifficultyButton(this.buttonHard);
        }
        else if (isHell && !this.stageLicense.clearHell)
        {
            this.OnCheckDifficultyButton(this.buttonHell);
        }
        else
        {
            this.OnCheckDifficultyButton(this.buttonHell);
        }
    }

    /// <summary>
    /// Turns the toggle on, then applies the selection directly by name so the difficulty is set
    /// without relying on the toggle's change callback. A null toggle is ignored.
    /// </summary>
    private void OnCheckDifficultyButton(UIToggle _button)
    {
        if (_button != null)
        {
            _button.value = true;
            this.OnSelectDiffButton(_button.name);
        }
    }

    /// <summary>
    /// Selects a difficulty from outside and falls back to the next lower button that is showing.
    /// For example, HELL with the Hell and Hard buttons hidden and Normal showing selects Normal
    /// and applies NORMAL. Easy is the last fallback and is not checked for visibility.
    /// </summary>
    public void OnSetDifficulty(StageData.StageDifficultyType _diff)
    {
        // All four are cleared first so only one toggle ends up on.
        this.buttonEasy.value = false;
        this.buttonNormal.value = false;
        this.buttonHard.value = false;
        this.buttonHell.value = false;
        if (_diff == StageData.StageDifficultyType.EASY)
        {
            this.buttonEasy.value = true;
        }
        else if (_diff == StageData.StageDifficultyType.NORMAL)
        {
            if (this.buttonNormal.gameObject.activeSelf)
            {
                this.buttonNormal.value = true;
            }
            else
            {
                this.buttonEasy.value = true;
                _diff = StageData.StageDifficultyType.EASY;
            }
        }
        else if (_diff == StageData.StageDifficultyType.HARD)
        {
            if (this.buttonHard.gameObject.activeSelf)
            {
                this.buttonHard.value = true;
            }
            else if (this.buttonNormal.gameObject.activeSelf)
            {
                this.buttonNormal.value = true;
                _diff = StageData.StageDifficultyType.NORMAL;
            }
            else
            {
                this.buttonEasy.value = true;
                _diff = StageData.StageDifficultyType.EASY;
            }
        }
        else if (_diff == StageData.StageDifficultyType.HELL)
        {
            if (this.buttonHell.gameObject.activeSelf)
            {
                this.buttonHell.value = true;
            }
            else if (this.buttonHard.gameObject.activeSelf)
            {
                this.buttonHard.value = true;
                _diff = StageData.StageDifficultyType.HARD;
            }
            else if (this.buttonNormal.gameObject.activeSelf)
            {
                this.buttonNormal.value = true;
                _diff = StageData.StageDifficultyType.NORMAL;
            }
            else
            {
                this.buttonEasy.value = true;
                _diff = StageData.StageDifficultyType.EASY;
            }
        }
        this.OnSetDifficultyButton(_diff);
    }

    /// <summary>
    /// Enables start only when the lock icon for that difficulty is hidden, so OnSetDifficultyLock
    /// must have run first. Any other difficulty value leaves both start buttons as they were.
    /// </summary>
    private void OnSetStartButton(StageData.StageDifficultyType _diff)
    {
        if (_diff == StageData.StageDifficultyType.EASY)
        {
            this.OnSetStartButton(!this.iconLockEasy.activeSelf);
        }
        else if (_diff == StageData.StageDifficultyType.NORMAL)
        {
            this.OnSetStartButton(!this.iconLockNormal.activeSelf);
        }
        else if (_diff == StageData.StageDifficultyType.HARD)
        {
            this.OnSetStartButton(!this.iconLockHard.activeSelf);
        }
        else if (_diff == StageData.StageDifficultyType.HELL)
        {
            this.OnSetStartButton(!this.iconLockHell.activeSelf);
        }
    }

    /// <summary>
    /// Exactly one of the two start buttons shows at a time.
    /// </summary>
    private void OnSetStartButton(bool enabled)
    {
        this.StartButton.SetActive(enabled);
        this.StartButtonDisabled.SetActive(!enabled);
    }

    /// <summary>
    /// Applies a chosen difficulty: it records it, sets the start button and rebuilds the reward
    /// heading. The exp, gold and item labels are not filled here; OnSetStageDifficultyRewardInfo
    /// fills them from the reward data passed to it.
    /// </summary>
    private void OnSetDifficultyButton(StageData.StageDifficultyType _diff)
    {
        // Must be set before the manager request, since the license check and the drop table
        // lookup read this field.
        this.selectedDifficulty = _diff;
        this.OnSetStartButton(_diff);
        this.iconClear.SetActive(false);
        bool cleared = false;
        if (_diff == StageData.StageDifficultyType.EASY)
        {
            cleared = this.stageLicense.clearEasy;
        }
        else if (_diff == StageData.StageDifficultyType.NORMAL)
        {
            cleared = this.stageLicense.clearNormal;
        }
        else if (_diff == StageData.StageDifficultyType.HARD)
        {
            cleared = this.stageLicense.clearHard;
        }
        else if (_diff == StageData.StageDifficultyType.HELL)
        {
            cleared = this.stageLicense.clearHell;
        }
        this.builder.Length = 0;
        // Builds "[colour]text[-]" so the reward heading takes the difficulty's colour, and the
        // localized difficulty name is looked up as "UI.Common." plus the enum name, such as
        // UI.Common.HARD.
        this.builder.Append("[");
        this.builder.Append(this.GetColorDifficulty(_diff));
        this.builder.Append("]");
        this.builder.Append(string.Format(Locale.Locale.Localize("UI.SelectStage.ClearReward"), Locale.Locale.Localize("UI.Common." + _diff.ToString())));
        this.builder.Append("[-]");
        this.labelRewardName.text = this.builder.ToString();
        SingletonMonoBehaviour<UISelectStageModeManager>.Instance.RequestStageDifficultyRewardInfo(false, this.stageId, _diff);
    }

    /// <summary>
    /// Fills the reward panel. The stage exp bonus is a multiplier: at 1.25 the badge shows 25.00
    /// percent, and 200 base exp shows as floor(200 × 1.25) = 250. The same value is stored on
    /// ScoreManager as clearExp.
    /// </summary>
    public void OnSetStageDifficultyRewardInfo(int _exp, int _gold, List<SlotData> _items, int _recommendedPower)
    {
        // The bonus badge shows only for a multiplier above 1, so 1.0 or less hides it.
        this.addedExp.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(this.stageId) > 1f);
        if (this.addedExp.activeSelf)
        {
            float expBonusPercent = (SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(this.stageId) * 100f) - 100f;
            this.labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), expBonusPercent.ToString("f2"));
        }
        this.labelRewardExp.text = Mathf.FloorToInt(((float) _exp) * SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(this.stageId)).ToString();
        SingletonMonoBehaviour<ScoreManager>.Instance.clearExp = Mathf.FloorToInt(((float) _exp) * SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(this.stageId));
        this.labelRewardGold.text = _gold.ToString();
        // A new list each call, holding the passed items first and the drop table items after
        // them; the controller is given the count of the first group so it can tell the two groups
        // apart.
        this.rewardItemDataList = new List<SlotData>();
        this.rewardItemDataList.AddRange(_items);
        this.rewardItemDataList.AddRange(this.GetRewardItemDataList());
        this.labelPowerRecoomend.text = _recommendedPower.ToString();
        this.StageRewardItemListController.OnSetListData(_items.Count, this.rewardItemDataList);
    }

    /// <summary>
    /// Builds slots from the drop table for this stage and the selected difficulty. An entry whose
    /// Id names an equipment part becomes equipment of that part and grade at the table's item
    /// level, limited to what the player's class can equip; any other Id is looked up as an item.
    /// </summary>
    private List<SlotData> GetRewardItemDataList()
    {
        DropRewardInfo info = SingletonMonoBehaviour<StaticDataManager>.Instance.dropRewardInfo.Get(this.stageId, this.selectedDifficulty);
        List<SlotData> list = new List<SlotData>();
        int index = 0;
        int count = info.DropInfos.Count;
        while (index < count)
        {
            ItemData data;
            string id = info.DropInfos[index].Id;
            SlotData item = new SlotData();
            // IsDefined keeps Enum.Parse below from throwing on Ids that are plain item ids.
            if (Enum.IsDefined(typeof(ItemData.Equip.PartType), id))
            {
                ItemData.Equip.PartType partType = (ItemData.Equip.PartType) Enum.Parse(typeof(ItemData.Equip.PartType), id);
                ItemData.ItemGrade grade = (ItemData.ItemGrade) Enum.Parse(typeof(ItemData.ItemGrade), info.DropInfos[index].Grade);
                data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropEquipList.RetrieveRandom(info.RewardItemLevel, partType, grade, ItemData.Equip.EquipmentGroup.NORMAL, SingletonMonoBehaviour<PlayerManager>.Instance.Player.ClassData.ItemCategoryAbleToEquip);
                item.itemData = data;
            }
            else
            {
                data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[id];
            }
            item.itemData = data;
            // The stack count is the drop entry's Count converted to the secure int type.
            item.StackCount = (SecureTypeForUnity.SecureInt) info.DropInfos[index].Count;
            list.Add(item);
            index++;
        }
        return list;
    }

    /// <summary>
    /// Runs on each toggle change; UIToggle.current is the toggle firing the event. A toggle
    /// turning on is raised to sely and applied, and one turning off goes back to posy.
    /// </summary>
    private void OnSelectDiffToggle()
    {
        if (UIToggle.current.value)
        {
            UIToggle.current.gameObject.transform.localPosition = new Vector3(UIToggle.current.gameObject.transform.localPosition.x, this.sely, 0f);
            this.OnSelectDiffButton(UIToggle.current.name);
            // Plays the click only after Start and not during Init, so setting up the popup stays
            // silent.
            if (this.isSetData)
            {
                if (!base.gameObject.GetComponent<UISoundController>())
                {
                    base.gameObject.AddComponent<UISoundController>();
                }
                base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
                base.gameObject.GetComponent<UISoundController>().Play();
            }
        }
        else
        {
            UIToggle.current.gameObject.transform.localPosition = new Vector3(UIToggle.current.gameObject.transform.localPosition.x, this.posy, 0f);
            UIToggle.current.gameObject.transform.localPosition.SetY(this.posy);
        }
    }

    /// <summary>
    /// Parses the difficulty from the button name: "Button_Hard" splits on '_' to "Hard",
    /// upper-cased to HARD. A name with no underscore throws IndexOutOfRangeException at
    /// strArray[1].
    /// </summary>
    private void OnSelectDiffButton(string _name)
    {
        string[] strArray = _name.Split(new char[] { '_' });
        StageData.StageDifficultyType type = (StageData.StageDifficultyType) Enum.Parse(typeof(StageData.StageDifficultyType), strArray[1].ToUpper());
        this.OnSetDifficultyButton(type);
        this.builder.Length = 0;
        // The recommended level is a per-stage key such as "Stage.<id>.RecommendLv.HARD", inserted
        // into the RecommendedLevel text after the stage name.
        this.builder.Append("Stage.");
        this.builder.Append(this.stageId);
        this.builder.Append(".RecommendLv.");
        this.builder.Append(strArray[1].ToUpper());
        string recommendedLevel = Locale.Locale.Localize(this.builder.ToString());
        string recommendedText = string.Format(Locale.Locale.Localize("UI.SelectStage.RecommendedLevel"), recommendedLevel);
        this.builder.Length = 0;
        this.builder.Append(this.stageName);
        this.builder.Append(" ");
        this.builder.Append(recommendedText);
        this.labelStageName.text = this.builder.ToString();
    }

    /// <summary>
    /// Colour codes for the reward heading's markup, one per difficulty, with a fallback for any
    /// other value.
    /// </summary>
    private string GetColorDifficulty(StageData.StageDifficultyType _diff)
    {
        if (_diff == StageData.StageDifficultyType.EASY)
        {
            return "8dff1e";
        }
        if (_diff == StageData.StageDifficultyType.NORMAL)
        {
            return "1ef7ff";
        }
        if (_diff == StageData.StageDifficultyType.HARD)
        {
            return "f54b4b";
        }
        if (_diff == StageData.StageDifficultyType.HELL)
        {
            return "ff0202";
        }
        return "fffff";
    }

    /// <summary>
    /// Pads to two digits for the stage number: 7 gives "07", 12 gives "12".
    /// </summary>
    private string GetAddZero(int _num)
    {
        if (_num < 10)
        {
            return ("0" + _num.ToString());
        }
        return _num.ToString();
    }

    /// <summary>
    /// The license's diffcult is the highest difficulty it grants, and any harder selection is
    /// refused. With NORMAL granted and HELL selected this returns true; NULL refuses all; ALL and
    /// values not listed fall to false.
    /// </summary>
    private bool IsNotHaveStageLicense()
    {
        bool notHave = false;
        switch (this.stageLicense.diffcult)
        {
            case StageData.StageDifficultyType.NULL:
                notHave = true;
                break;

            case StageData.StageDifficultyType.EASY:
                notHave = ((this.selectedDifficulty == StageData.StageDifficultyType.NORMAL) || (this.selectedDifficulty == StageData.StageDifficultyType.HARD)) || (this.selectedDifficulty == StageData.StageDifficultyType.HELL);
                break;

            case StageData.StageDifficultyType.NORMAL:
                notHave = (this.selectedDifficulty == StageData.StageDifficultyType.HARD) || (this.selectedDifficulty == StageData.StageDifficultyType.HELL);
                break;

            case StageData.StageDifficultyType.HARD:
                notHave = this.selectedDifficulty == StageData.StageDifficultyType.HELL;
                break;
        }
        return notHave;
    }

    /// <summary>
    /// Shows lock icons from the granted difficulty: for EASY granted, Normal and Hard show locks.
    /// Hell's lock always copies Hard's, so Hell opens together with Hard. Values not listed leave
    /// the icons as they were.
    /// </summary>
    private void OnSetDifficultyLock()
    {
        switch (this.stageLicense.diffcult)
        {
            case StageData.StageDifficultyType.NULL:
                this.iconLockEasy.SetActive(true);
                this.iconLockNormal.SetActive(true);
                this.iconLockHard.SetActive(true);
                break;

            case StageData.StageDifficultyType.EASY:
                this.iconLockEasy.SetActive(false);
                this.iconLockNormal.SetActive(true);
                this.iconLockHard.SetActive(true);
                break;

            case StageData.StageDifficultyType.NORMAL:
                this.iconLockEasy.SetActive(false);
                this.iconLockNormal.SetActive(false);
                this.iconLockHard.SetActive(true);
                break;

            case StageData.StageDifficultyType.HARD:
            case StageData.StageDifficultyType.ALL:
                this.iconLockEasy.SetActive(false);
                this.iconLockNormal.SetActive(false);
                this.iconLockHard.SetActive(false);
                break;
        }
        this.iconLockHell.SetActive(this.iconLockHard.activeSelf);
    }

    /// <summary>
    /// Refreshes the buff list from the current character each time the popup is shown, but only
    /// when the manager reports it is initialized.
    /// </summary>
    private void OnEnable()
    {
        base.OnEnable();
        if (SingletonMonoBehaviour<UISelectStageModeManager>.IsInit)
        {
            SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_SetStageBuffList(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.buffItemList);
        }
    }

    /// <summary>
    /// Setup order matters. The license has to be loaded before the difficulty buttons and locks
    /// are built, and the locks are set before the first selection, whose start button state
    /// follows them.
    /// </summary>
    public void Init(int _index, string _id, string _name)
    {
        // Keeps toggle changes during setup silent until Start sets the flag again.
        this.isSetData = false;
        this.stageId = _id;
        this.stageName = _name;
        // Shows a one-based, two-digit number: _index 0 shows "01".
        this.lableIndex.text = this.GetAddZero(_index + 1).ToString();
        this.stageInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[_id];
        this.labelStageDesc.text = (string) this.stageInfo.stageDesc;
        this.stageLicense = SingletonMonoBehaviour<PlayerManager>.Instance.GetStageLicense(_id);
        this.OnSetDifficultyLock();
        this.OnSetDifficultyButton();
        // Shows the cost for the currently chosen use count, and gives the use count control this
        // stage's per-use fatigue.
        this.OnSetStaminaCnt(SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedUseStaminaIndex);
        this.UseStaminaController.OnSetStaminaCnt(this.stageInfo.Fatigue);
        // Quest stages take the saved preference: 0 is Easy, 1 Normal, 2 Hard and 4 Hell, and any
        // other value reads as Easy.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.IsQuestStage)
        {
            int savedDifficulty = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("SelectedStageDifficulty", 0);
            string difficultyName = "Easy";
            if (savedDifficulty == 1)
            {
                difficultyName = "Normal";
            }
            else if (savedDifficulty == 2)
            {
                difficultyName = "Hard";
            }
            else if (savedDifficulty == 4)
            {
                difficultyName = "Hell";
            }
            // GameObject.Find returns only active objects, so a hidden difficulty button falls
            // back to Button_Easy.
            if (GameObject.Find("Button_" + difficultyName) == null)
            {
                this.OnCheckDifficultyButton(GameObject.Find("Button_Easy").GetComponent<UIToggle>());
            }
            else
            {
                this.OnCheckDifficultyButton(GameObject.Find("Button_" + difficultyName).GetComponent<UIToggle>());
            }
        }
        // Marks the buffs already selected in the manager, then has the manager recompute player
        // power, which is shown through ChangePowerOfMine.
        this.StageBuffListController.OnCheckStageBuffData(SingletonMonoBehaviour<UISelectStageModeManager>.Instance.GetSelectedBuffList());
        SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdatePlayerPower();
    }

    public void OnSetStageBuffList(List<StageBuffUiModel> _buffList)
    {
        this.StageBuffListController.OnSetStageBuffData(_buffList);
    }

    public void ChangePowerOfMine(int power)
    {
        this.labelPowerMine.text = power.ToString();
    }

    /// <summary>
    /// Refreshes only the exp bonus badge; it repeats the badge step of
    /// OnSetStageDifficultyRewardInfo without touching the exp total.
    /// </summary>
    public void UpdateAddedExp()
    {
        this.addedExp.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(this.stageId) > 1f);
        if (this.addedExp.activeSelf)
        {
            float expBonusPercent = (SingletonMonoBehaviour<PlayerManager>.Instance.StageExpBonus(this.stageId) * 100f) - 100f;
            this.labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), expBonusPercent.ToString("f2"));
        }
    }

    /// <summary>
    /// Member names must equal the button GameObject names, since OnClickEvent parses the clicked
    /// object's name into this enum.
    /// </summary>
    public enum ButtonType
    {
        Button_Close,
        Button_GameStart,
        Button_GameStart_Disabled
    }
}
