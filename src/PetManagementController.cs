/*
 * Drives the pet management tab: it shows the selected pet's name, skills, level and experience,
 * and runs revive, training by gold or equipment, and enhancement, including the ultra-enhance
 * materials. Button clicks arrive through OnClickButtonEvent, which maps the clicked object's name
 * to a ButtonType and switches the mode held in currentTrainingType. PetSelected, OnSetLevelSlider
 * and ShowEnhanceResult branch on that mode. Selection lives in the UIPetManager singleton
 * (selectedPet, equipmentPet). During enhancement, targetId and materialId record how far the
 * player has got, and Canceled reads them to choose between leaving enhance mode and only dropping
 * the current target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Lobby.Inventory;
using StaticData;
using static StaticData.ItemData;
using static StaticData.ItemData.Equip;
using Status = StaticData.ClassData.Status;
using UnityEngine;
using SecureTypeForUnity;

public class PetManagementController : MonoBehaviour, IPetPage
{
    /// <summary>
    /// Every value except Button_TrainingBySameGradeEquipment must match a button GameObject's name
    /// exactly, because OnClickButtonEvent parses the name with Enum.Parse, which throws
    /// ArgumentException for an unknown name. Button_TrainingBySameGradeEquipment has no case in
    /// that switch; it is handed to popupPetmanagement.Init by ShowPopupTrainingByEquipment.
    /// </summary>
    public enum ButtonType
    {
        Button_Revive,
        Button_TrainingByEquipment,
        Button_TrainingBySameGradeEquipment,
        Button_TrainingByGold,
        Button_PetEnhance,
        Button_Cancel
    }

    /// <summary>
    /// The page's current mode. Activated sets None, and Canceled also sets None when no
    /// enhancement target has been picked.
    /// </summary>
    public enum TrainingType
    {
        Gold,
        EquipmentItem,
        Enhance,
        None
    }

    public PopupPetmanagement popupPetmanagement;
    public PopupPetSelectTrainingByEquipment popupPetSelectTrainingByEquipment;
    public PetMaoRebornController popupMaoReborn;
    public UIPetCombineSelectMaterialController selectMaterialController;
    /// <summary>
    /// Hidden in the inspector and set from outside. EnhanceUltra and SetMaterialList downcast it
    /// to the Superior15, ExSuperior15 or ExSuperior20 controller to read their material and name
    /// fields.
    /// </summary>
    [HideInInspector] public NormalEnhanceController currentEnhanceController;
    public UISlider slider;
    public UIButton buttonEnhance;
    public UIButton buttonRevive;
    public UIButton buttonTrainingByEquipment;
    public UIButton buttonTrainingByGold;
    public UILabel labelLevel;
    public UILabel labelPercent;
    public UILabel labelItemCount;
    public UILabel labelSelectedItem;
    public UILabel lableTabTitle;
    public UILabel labelPetSkill;
    public UISprite iconDecoBag;
    public UISprite iconDecoItemCount;
    public PetListController petListController;
    public UIGrid specialTypePetGrid;
    public GameObject petInfo;
    public GameObject petEquiped;
    public GameObject towerTrialPetEquipped;
    public GameObject arenaPetEquipped;
    public GameObject worldRaidPetEquipped;
    public GameObject guildAttackpetEquipped;
    public GameObject guildDefensePetEquipped;
    public GameObject cancel;
    public GameObject iconEnhanceEvent;
    public GameObject iconNotEnoughUltraMaterial;    //초월 재료 부족
    public GameObject packageButton;
    public GameObject petSkillPanel;
    /// <summary>
    /// Loaded from Resources in Start only if not already set, and instantiated each time a
    /// level-up effect is played.
    /// </summary>
    private GameObject levelupPrefab;
    /// <summary>
    /// The level the slider currently shows. It is seeded from the selected pet's level when a pet
    /// is picked or equipment training starts, and LevelSlider raises it one step for each full
    /// bar.
    /// </summary>
    private int currentLevel;
    /// <summary>
    /// Non-zero once an enhancement target has been chosen. Canceled treats both ids being zero as
    /// "nothing picked yet".
    /// </summary>
    private long targetId;
    private long materialId;
    private TrainingType currentTrainingType;
    /// <summary>
    /// The non-pet item picked in training mode, passed to the training-by-equipment popups.
    /// </summary>
    private SlotData selectedTrainingItem;
    private List<SlotData> petList = new List<SlotData>();
    /// <summary>
    /// PetSelected sets this back to true at its end, so SetTooltip(false) suppresses the tooltip
    /// for the next selection only.
    /// </summary>
    private bool isShowTooltip = true;
    /// <summary>
    /// Shared by SetPetInfo and EnhanceUltra, which clear it with Length = 0 before building text.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    #region MonoBehaviour
    private void Start()
    {
        if (levelupPrefab == null)
            levelupPrefab = Resources.Load("UI/SmallLevelup") as GameObject;

        // Plain assignment replaces any handler already stored in onUpdated rather than adding
        // this one alongside it.
        SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.onUpdated = this.UpdateBuffEvent;
        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();
    }
    #endregion

    #region public void
    /// <summary>
    /// Fills the info panel for one pet. It finds the name and status labels among petInfo's
    /// children by their object names, so renaming those objects silently leaves them blank. It
    /// then builds the skill list.
    /// </summary>
    public void SetPetInfo(SlotData itemSlotInfo)
    {
        petInfo.SetActive(true);

        UILabel[] uiLabels = petInfo.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in uiLabels)
        {
            if (label.name == "Label_PetName")
            {
                builder.Length = 0; // Clear
                builder.Append((string)itemSlotInfo.itemData.Name);
                builder.Append(" ");
                // An enhance level below 1 appends nothing, so a +0 pet shows as "Name " with a
                // trailing space. Level 7 gives "Name +7".
                builder.Append((int)itemSlotInfo.enhanceLevel < 1 ? string.Empty : "+" + (int)itemSlotInfo.enhanceLevel);
                // The grade colour prefix goes first, then the localized grade in brackets, then
                // the name built above.
                label.text = StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade)
                             + string.Format("[{0}] {1}", Locale.Locale.Localize("UI.ItemGrade." + itemSlotInfo.itemData.Grade), builder.ToString());
            }
            else if (label.name == "Label_PetStatus")
            {
                label.text = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPetStatusDesc2(itemSlotInfo);
            }
        }

        // 획득 펫스킬 타이틀
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // ExSuperior pets list skills from the slot's own itemSkillId strings, not from the item
        // data. Only entries that split on '#' into exactly two parts are used, and the first part
        // is the skill key. The nameId is a Locale, which turns into its localized text when appended.
        if (itemSlotInfo.itemData.Grade == ItemGrade.ExSuperior)
        {
            if (!itemSlotInfo.itemSkillId.IsNullOrEmpty())
            {
                foreach (var skill in itemSlotInfo.itemSkillId)
                {
                    string[] data = skill.Split('#');
                    if (data.Length == 2)
                    {
                        sb.Append((string)SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Item"][data[0]].nameId);
                        sb.Append("\n");
                    }
                }
            } 
        }
        else
        {
            // Other grades take skills from the item data. Skills missing from the "Item" table
            // are skipped and not counted. The check after each entry stops the loop once two
            // skills have been written. For example, with three valid skills, count reaches 2
            // after the second one and the third is never shown.
            if (!itemSlotInfo.itemData.ItemSkillList.IsNullOrEmpty())
            {
                int count = 0;
                foreach (ItemSkill itemSkill in itemSlotInfo.itemData.ItemSkillList)
                {
                    var itemSkills = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Item"];
                    if (itemSkills != null && !itemSkills.empty)
                    {
                        StaticData.Skill skill = itemSkills[itemSkill.skillId];
                        if (skill != null)
                        {
                            sb.Append(Locale.Locale.Localize((string)skill.nameId) + "\n");
                            count++;
                        }
                    }

                    if (count > 1)
                        break;
                }
            }
        }
        labelPetSkill.text = sb.ToString();
        // No skill text at all falls back to the localized "none" label.
        if (labelPetSkill.text == string.Empty)
        {
            labelPetSkill.text = Locale.Locale.Localize("UI.Pet.Option.None");
        }
    }

    /// <summary>
    /// Without a selected pet, a one-button notice appears and the panel stays closed.
    /// </summary>
    public void ShowPetSkill()
    {
        if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet == null)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton,
                Locale.Locale.Localize("UI.Pet.PopupNotice.Message.NotSelectPet"));
            return;
        }
        petSkillPanel.SetActive(true);
    }

    public void HidePetSkill()
    {
        petSkillPanel.SetActive(false);
    }

    /// <summary>
    /// 펫 강화 확률 업 이벤트 업데이트
    /// </summary>
    void UpdateBuffEvent()
    {
        var events = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;
        int rate = 0;
        bool isEvent = false;
        foreach (GameEvent item in events)
        {
            if (item.type == GameEvent.GameEventType.PET_ENHANCEMENT_SUCCESS_RATE)
            {
                rate = item.rate;
                isEvent = true;
                break;
            }
        }

        SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate = rate;
        iconEnhanceEvent.SetActive(isEvent);
    }

    public TrainingType GetCurrentTrainingType()
    {
        return this.currentTrainingType;
    }

    /// <summary>
    /// level arrives as a string and is parsed with int.Parse, which throws on non-numeric text. In
    /// equipment-training mode the change is animated by LevelSlider. In any other mode the labels
    /// and slider are set at once.
    /// </summary>
    public void OnSetLevelSlider(string level, float expPercent)
    {
        if (GetCurrentTrainingType() == TrainingType.EquipmentItem )
        {
            StartCoroutine(this.LevelSlider(int.Parse(level), expPercent));
        }
        else
        {
            // Truncation keeps the label from rounding up: Convert.ToInt32 rounds, so 99.6 would
            // show 100% without it, while truncated it shows 99%.
            expPercent =
                System.Convert.ToSingle(System.Math.Truncate(System.Convert.ToDouble(expPercent)));

            labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), level);
            labelPercent.text = System.Convert.ToInt32(expPercent) + "%";
            slider.value = expPercent / 100;

            int setLevel = int.Parse(level);
            if (setLevel > currentLevel && currentLevel > 0 &&
                GetCurrentTrainingType() == TrainingType.EquipmentItem)
            {
                if (!this.gameObject.GetComponent<UISoundController>())
                {
                    this.gameObject.AddComponent<UISoundController>();
                    this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/PetLevel";
                    this.gameObject.GetComponent<UISoundController>().Play();

                    GameObject go = GameObject.Instantiate(levelupPrefab) as GameObject;
                    SmallLevelupDirect direct = go.GetComponent<SmallLevelupDirect>();
                    direct.StartDirect(this.transform.parent, -480f, -240f, 100, null);
                }
                
                
                currentLevel = setLevel;
            }
        }
    }

    /// <summary>
    /// Animates the bar toward nextLevel. gaugeValue is taken once from the deltaTime at start, so
    /// every frame adds the same step; at 0.016 a full bar takes about 63 frames. Below the target
    /// level the bar fills to 1, then the level goes up and the bar restarts at 0. At the target
    /// level it stops exactly at the target fill. Example: level 5 to 6 at 40.7% fills to the end,
    /// becomes level 6, then rises to 0.40 and shows 40%.
    /// </summary>
    private IEnumerator LevelSlider(int nextLevel, float expPercent)
    {
        expPercent =
            System.Convert.ToSingle(System.Math.Truncate(System.Convert.ToDouble(expPercent)));
        float nextSliderValue = expPercent / 100;
        float gaugeValue = Time.deltaTime * 1;
        while (true)
        {
            // Checked before waiting, so a call that is already at the target finishes on the same
            // frame with the exact percent text.
            if (currentLevel == nextLevel && slider.value >= nextSliderValue)
            {
                labelPercent.text = System.Convert.ToInt32(expPercent) + "%";
                yield break;
            }

            yield return new WaitForEndOfFrame();

            if (currentLevel == nextLevel)
            {
                // Clamped so the last step lands exactly on the target instead of overshooting it.
                slider.value = (slider.value + gaugeValue >= nextSliderValue) ? nextSliderValue : (slider.value + gaugeValue);
            }
            else
            {
                slider.value += gaugeValue;
                // Each full bar counts as one level. The slider is reset to 0 so the next level's
                // fill starts empty.
                if (slider.value >= 1)
                {
                    ++currentLevel;
                    labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), currentLevel);
                    slider.value = 0;
                    labelPercent.text = "0%";
                    if (GetCurrentTrainingType() == TrainingType.EquipmentItem)
                    {
                        // Adds the sound controller if it is missing, then plays the level-up
                        // sound and the small level-up effect for each level gained.
                        if (!this.gameObject.GetComponent<UISoundController>())
                            this.gameObject.AddComponent<UISoundController>();
                        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/PetLevel";
                        this.gameObject.GetComponent<UISoundController>().Play();
                        
                        GameObject go = GameObject.Instantiate(levelupPrefab) as GameObject;
                        SmallLevelupDirect direct = go.GetComponent<SmallLevelupDirect>();
                        direct.StartDirect(this.transform.parent, -480f, -240f, 100, null);
                    }
                }
            }
            
            // Tracks the moving bar every frame; the final truncated value is written at the exit
            // check.
            labelPercent.text = System.Convert.ToInt32(slider.value * 100) + "%";
        }
    }

    public void SetTooltip(bool isTooltip)
    {
        this.isShowTooltip = isTooltip;
    }

    /// <summary>
    /// Switches to enhancement. The four action buttons stay disabled until Activated or Canceled
    /// calls EnableButton(true).
    /// </summary>
    public void ChangeEnhanceMode()
    {
        currentTrainingType = TrainingType.Enhance;
        EnableButton(false);
        SetPetListDeco(true);
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEnhance(true);
    }

    /// <summary>
    /// Without a selected pet, only a notice is shown. Grades whose numeric value is 5 or more open
    /// the reborn popup. Lower grades show a cash confirmation whose price is read from
    /// petRebornCashList by grade value, so grade 3 costs cashList[3].
    /// </summary>
    public void ReviveMode()
    {
        if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet == null)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton,
                Locale.Locale.Localize("UI.Pet.PopupNotice.Message.NotSelectPet"));
            return;
        }

        if ((int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.itemData.Grade >= 5)
        {
            popupMaoReborn.Init(SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet);
            SetPetListDeco(true);
        }
        else
        {
            // popupType and the result popup's item are set before the two-button popup opens, so
            // both are in place when it appears.
            SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.Revive;
            SingletonMonoBehaviour<UIPetManager>.Instance.popupPetEnhanceResult
                .SelectedItemData = SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet;

            string petName = (string)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.itemData.Name;
            int _requiredCash = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.petRebornCashList.cashList[(int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.itemData.Grade];

            string message =
                string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.Revive"),
                              petName, _requiredCash.ToString());

            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, message);
            SetPetListDeco(true);
        }
    }

    /// <summary>
    /// Handles every page button. Stopping all coroutines cancels any running LevelSlider
    /// animation. SetExpSlider then snaps the bar back to the selected pet's stored level and
    /// experience before the new action starts.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
        StopAllCoroutines();
        SetExpSlider();

        if (!_go.GetComponent<UISoundController>())
            _go.AddComponent<UISoundController>();

        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();

        switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_Revive:
                ReviveMode();
                break;
            case ButtonType.Button_TrainingByEquipment:
                if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet == null)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton,
                        Locale.Locale.Localize("UI.Pet.PopupNotice.Message.NotSelectPet"));
                    return;
                }
                // Seeds currentLevel so a later animated slider starts from the pet's real level.
                this.currentLevel = (int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.level;
                currentTrainingType = TrainingType.EquipmentItem;
                SetPetListDeco(false);
                SingletonMonoBehaviour<UIPetManager>.Instance.isFristEquipmentItem = true;
                SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestTrainingItemList();
                break;
            case ButtonType.Button_TrainingByGold:
                if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet == null)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton,
                        Locale.Locale.Localize("UI.Pet.PopupNotice.Message.NotSelectPet"));
                    return;
                }
                // Leaving equipment mode means the list is showing training items, so the pet list
                // is requested again.
                if (currentTrainingType == TrainingType.EquipmentItem)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetList();
                }
                SetPetListDeco(true);

                // Level data is found by the grade's string name and by level minus one, so a
                // level 1 pet reads index 0. The gold check against that level's requiredGold
                // happens before the popup opens, and currentTrainingType changes only if it
                // passes.
                PetStatusData petStatusData =
                    SingletonMonoBehaviour<StaticDataManager>.Instance.petStatusData[
                        SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.itemData.Grade.ToString()];
                PetLevelData petLevelData =
                    petStatusData.petLevelDataList[
                        (int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.level - 1];
                if (SingletonMonoBehaviour<PlayerManager>.Instance.gold <
                    petLevelData.petExpData.requiredGold)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.popupType =
                        UIPetManager.PopupType.NotEnoughRequestGold;
                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(
                        Popup.PopupSetType.TwoButton,
                        "UI.SelectStage.NotEnoughRequestGold");
                    return;
                }
                else
                {
                    currentTrainingType = TrainingType.Gold;
                    popupPetmanagement.Init(ButtonType.Button_TrainingByGold,
                        SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet, null);
                    popupPetmanagement.Show();
                }
                break;
            case ButtonType.Button_PetEnhance:
                ChangeEnhanceMode();
                break;
            case ButtonType.Button_Cancel:
                // Cancel returns from the training-item list to the pet list and hides the cancel
                // button.
                SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetList();
                cancel.SetActive(false);
                SetPetListDeco(true);
                break;
        }
    }

    /// <summary>
    /// Shows the selected pet's stored progress with no animation; it does nothing when no pet is
    /// selected. Example: exp 450 of nextLevelExp 1000 gives 0.45, so the bar is at 0.45 and the
    /// label reads 45%. Only the label is truncated; the slider keeps the exact ratio.
    /// </summary>
    private void SetExpSlider()
    {
        if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet == null)
        {
            return;
        }
        PetStatusData petStatusData =
            SingletonMonoBehaviour<StaticDataManager>.Instance.petStatusData[
                SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.itemData.Grade.ToString()];
        PetLevelData petLevelData =
            petStatusData.petLevelDataList[
                (int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.level - 1];

        float expPercentage = System.Convert.ToSingle((int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.exp) /
                              System.Convert.ToSingle(petLevelData.petExpData.nextLevelExp);
        float newExpPercentage = System.Convert.ToSingle(expPercentage * 100);
        newExpPercentage =
            System.Convert.ToSingle(System.Math.Truncate(System.Convert.ToDouble(newExpPercentage)));

        labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), (int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.level);
        labelPercent.text = System.Convert.ToInt32(newExpPercentage) + "%";
        slider.value = expPercentage;
    }

    /// <summary>
    /// true shows the pet-list decorations (count, tab title, bag icons). false shows the
    /// selected-item label and cancel button used while training items are listed.
    /// </summary>
    private void SetPetListDeco(bool isPetList)
    {
        labelSelectedItem.enabled = !isPetList;
        cancel.SetActive(!isPetList);

        labelItemCount.enabled = isPetList;
        lableTabTitle.enabled = isPetList;

        iconDecoBag.enabled = isPetList;
        iconDecoItemCount.enabled = isPetList;
    }

    private void EnableButton(bool isEnable)
    {
        buttonEnhance.isEnabled = isEnable;
        buttonRevive.isEnabled = isEnable;
        buttonTrainingByEquipment.isEnabled = isEnable;
        buttonTrainingByGold.isEnabled = isEnable;
    }

    /// <summary>
    /// Checks the player's gold against the price held by the material selector, then hands the
    /// enhancement to the current enhance controller.
    /// </summary>
    public void EnhanceByGold(GameObject _go)
    {
        if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < selectMaterialController.enhancePriceByGold)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.popupType =
                UIPetManager.PopupType.NotEnoughRequestGold;
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton,
                "UI.SelectStage.NotEnoughRequestGold");
            return;
        }
        currentEnhanceController.EnhanceByGold();
    }

    /// <summary>
    /// Does not enhance here. After the cash check it builds a confirmation such as "[Name +7][-]"
    /// and opens a two-button popup tagged EnhanceByCash. The trailing "[-]" closes the NGUI colour
    /// started by the grade colour prefix.
    /// </summary>
    public void EnhanceByCash(GameObject _go)
    {
        if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < selectMaterialController.enhancePriceByCash)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.popupType =
                UIPetManager.PopupType.NotEnoughRequestCash;
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton,
                "UI.SelectStage.NotEnoughRequestCash");
            return;
        }

        // A +0 material omits the level, so it shows only "[Name][-]".
        string title = string.Empty;
        if ((int)selectMaterialController.material.enhanceLevel > 0)
        {
            title = StaticFunctions.GetColorItemGradeDark(selectMaterialController.material.itemData.Grade) +
                    "[" + (string)selectMaterialController.material.itemData.Name + " +" +
                    (int)selectMaterialController.material.enhanceLevel + "]" + "[-]";
        }
        else
        {
            title = StaticFunctions.GetColorItemGradeDark(selectMaterialController.material.itemData.Grade) +
                    "[" + (string)selectMaterialController.material.itemData.Name + "]" + "[-]";
        }

        string message = string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.Enhance"),
            selectMaterialController.enhancePriceByCash, title);
        SingletonMonoBehaviour<UIPetManager>.Instance.popupType =
            UIPetManager.PopupType.EnhanceByCash;
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, message);
    }


    /// <summary>
    /// "초월" 클릭 시
    /// </summary>
    public void EnhanceUltra()
    {
        if (!this.gameObject.GetComponent<UISoundController>())
            this.gameObject.AddComponent<UISoundController>();

        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        // Builds one bracketed entry per material for the confirmation text. Any Superior15
        // controller lists its main material. The ExSuperior15 and ExSuperior20 checks are
        // independent, so a controller matching more than one type adds each sub-material in turn.
        // Example: main "A" at +3 and sub "B" at +0 give "[A +3][B]".
        if (this.currentEnhanceController as Superior15EnhanceController != null)
        {
            Superior15EnhanceController sc = this.currentEnhanceController as Superior15EnhanceController;
            builder.Length = 0;
            #region 확인팝업 수정
            builder.Append("[");
            builder.Append((string)sc.material.itemSlotInfo.itemData.Name);
            if ((int)sc.material.itemSlotInfo.enhanceLevel > 0)
            {
                builder.Append(" +");
                builder.Append((int)sc.material.itemSlotInfo.enhanceLevel);
            }
            builder.Append("]");
            #endregion

            if (this.currentEnhanceController as ExSuperior15EnhanceController != null)
            {
                ExSuperior15EnhanceController exSuperior15Controller = this.currentEnhanceController as ExSuperior15EnhanceController;
                #region 확인 팝업 수정
                builder.Append("[");
                builder.Append((string)exSuperior15Controller.subMaterial.itemSlotInfo.itemData.Name);
                if ((int)exSuperior15Controller.subMaterial.itemSlotInfo.enhanceLevel > 0)
                {
                    builder.Append(" +");
                    builder.Append((int)exSuperior15Controller.subMaterial.itemSlotInfo.enhanceLevel);
                }
                builder.Append("]");
                #endregion
            }
            
            if (this.currentEnhanceController as ExSuperior20EnhanceController != null)
            {
                ExSuperior20EnhanceController exSuperior20Controller = this.currentEnhanceController as ExSuperior20EnhanceController;
                #region 확인 팝업 수정
                builder.Append("[");
                builder.Append((string)exSuperior20Controller.subMaterial2.itemSlotInfo.itemData.Name);
                if ((int)exSuperior20Controller.subMaterial2.itemSlotInfo.enhanceLevel > 0)
                {
                    builder.Append(" +");
                    builder.Append((int)exSuperior20Controller.subMaterial2.itemSlotInfo.enhanceLevel);
                }
                builder.Append("]");
                #endregion
            }
        }

        SingletonMonoBehaviour<UIPetManager>.Instance.popupType =
            UIPetManager.PopupType.EnhanceUltra;
        string message = string.Format(Locale.Locale.Localize("UI.Pet.PopupNotice.Message.EnhanceUltra"), builder.ToString());
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, message);

    }

    /// <summary>
    /// Reads "TrainingType" from the message. Only the exact string "SameGradeEquipment" picks the
    /// same-grade variant; any other value, including a missing one, opens the regular
    /// equipment-training popup with the selected pet and item.
    /// </summary>
    private void ShowPopupTrainingByEquipment(MessageData data)
    {
        string trainingType = data.Get("TrainingType") as string;
        if (trainingType == "SameGradeEquipment")
        {
            popupPetmanagement.Init(ButtonType.Button_TrainingBySameGradeEquipment,
                SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet, selectedTrainingItem);
        }
        else
        {
            popupPetmanagement.Init(ButtonType.Button_TrainingByEquipment,
                SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet, selectedTrainingItem);
        }
        popupPetmanagement.Show();
    }

    /// <summary>
    /// Toggles the icon for one equip type; any other type changes no icon. Setting hideInactive
    /// before Reposition lets the grid close the gap left by a hidden icon.
    /// </summary>
    private void setSpecialTypePetIcon(PetInventoryController.PetEquipType type, bool isEquip)
    {
        if (type == PetInventoryController.PetEquipType.TOWER_TRIAL)
        {
            this.towerTrialPetEquipped.SetActive(isEquip);
        }
        else if (type == PetInventoryController.PetEquipType.ARENA)
        {
            this.arenaPetEquipped.SetActive(isEquip);
        }
        else if (type == PetInventoryController.PetEquipType.WORLDRAID)
        {
            this.worldRaidPetEquipped.SetActive(isEquip);
        }
        else if (type == PetInventoryController.PetEquipType.GUILDWAR_ATTACK)
        {
            this.guildAttackpetEquipped.SetActive(isEquip);
        }
        else if (type == PetInventoryController.PetEquipType.GUILDWAR)
        {
            this.guildDefensePetEquipped.SetActive(isEquip);
        }

        this.specialTypePetGrid.hideInactive = true;
        this.specialTypePetGrid.Reposition();
    }
    #endregion

    #region IPetPage
    /// <summary>
    /// Resets the page each time it opens. It clears the selection, ids and mode, re-enables the
    /// buttons, requests the pet list and shows the list decoration. If a pet is equipped, it
    /// becomes the selected pet, and its slider and info are filled in.
    /// </summary>
    public void Activated()
    {
        SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet = null;
        selectedTrainingItem = null;
        petListController.selectedId = 0;
        EnableButton(true);
        petListController.selectedType = UIPetManager.TabMenuType.Management;
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetList();
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_ShowEquipedPetModel();
        currentTrainingType = TrainingType.None;
        SetPetListDeco(true);
        petInfo.SetActive(false);

        if (SingletonMonoBehaviour<UIPetManager>.Instance.equipmentPet != null)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet = SingletonMonoBehaviour<UIPetManager>.Instance.equipmentPet;
            this.currentLevel = (int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.level;
            petEquiped.SetActive(true);
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
            SetExpSlider();
            SetPetInfo(SingletonMonoBehaviour<UIPetManager>.Instance.equipmentPet);
        }

        // At this point selectedPet is non-null only when an equipped pet was found above. If no
        // pet is selected, all five special icons are hidden.
        if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet != null)
        {
            if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                PetInventoryController.PetEquipType.TOWER_TRIAL))
            {
                this.towerTrialPetEquipped.SetActive(true);
            }
            if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                PetInventoryController.PetEquipType.ARENA))
            {
                this.arenaPetEquipped.SetActive(true);
            }
            if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                PetInventoryController.PetEquipType.WORLDRAID))
            {
                this.worldRaidPetEquipped.SetActive(true);
            }
            if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                PetInventoryController.PetEquipType.GUILDWAR_ATTACK))
            {
                this.guildAttackpetEquipped.SetActive(true);
            }
            if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                PetInventoryController.PetEquipType.GUILDWAR))
            {
                this.guildDefensePetEquipped.SetActive(true);
            }
            this.specialTypePetGrid.hideInactive = true;
            this.specialTypePetGrid.Reposition();
        }
        else
        {
            this.towerTrialPetEquipped.SetActive(false);
            this.arenaPetEquipped.SetActive(false);
            this.worldRaidPetEquipped.SetActive(false);
            this.guildAttackpetEquipped.SetActive(false);
            this.guildDefensePetEquipped.SetActive(false);
        }
    }
    /// <summary>
    /// The first branch runs when no enhancement target was picked: it leaves enhance mode, closes
    /// the enhance UI and reloads the pet list. Otherwise it only drops the target and material.
    /// currentTrainingType stays Enhance, so the next picked pet becomes the new target in the
    /// restored 4x4 list of enhanceable pets.
    /// </summary>
    public void Canceled()
    {
        EnableButton(true);
        if (targetId == 0 && materialId == 0)
        {
            currentTrainingType = TrainingType.None;
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_ClosePetEnhace();
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetList();
        }
        else
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet = null;
            targetId = 0;
            materialId = 0;

            petListController.selectedId = 0;
            petListController.SetBaseEnhancePet(null);
            packageButton.SetActive(true);
            selectMaterialController.gameObject.SetActive(false);
            petListController.ChangeDisplay(4, 4);
            petListController.Reset(null);
            petListController.SetMode(PetListController.Mode.DEFAULT);
            petListController.helpPopup.SetActive(false);
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestEnhancablePetList();
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();

            // Null-checked because the warning icon may not be assigned.
            if (iconNotEnoughUltraMaterial != null)
            {
                iconNotEnoughUltraMaterial.SetActive(false);
            }

            currentEnhanceController.Canceled();

        }
    }

    public void PetCombineResult(bool success)
    {
    }

    /// <summary>
    /// Ignored when no pet is selected. It makes the returned pet the new target with no material,
    /// reopens the material panel and refreshes its counts. It then reuses the material-list
    /// layout, filtered to exclude the target itself and any equipped pet.
    /// </summary>
    public void PetEnhanceResult(SlotData result, bool success)
    {
        if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet == null)
            return;

        targetId = result.UniqueId;
        materialId = 0;

        selectMaterialController.gameObject.SetActive(true);
        selectMaterialController.Init(UIPetCombineSelectMaterialController.SelectMaterialType.Enhance);
        selectMaterialController.PetSelected(result);
        selectMaterialController.UpdateLapisCount();

        petListController.ChangeDisplay(4, 2, 127, 108);
        petListController.Reset((SlotData obj) => { return obj.UniqueId != result.UniqueId && !obj.IsEquipped; });
        petListController.SetPetEnhanceProbability(result);
        SetPetInfo(result);
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_ShowPetModel(result);
    }

    public void PetEquiped(SlotData pet, bool isActived)
    {
        petEquiped.SetActive(isActived);
    }

    /// <summary>
    /// In enhance mode, non-pets are ignored. The first pet picked while the material panel is
    /// hidden becomes the target; any later pick, while the panel is open, becomes the material.
    /// Outside enhance mode, a pet is selected and shown, and any other item opens the
    /// training-by-equipment popup.
    /// </summary>
    public void PetSelected(SlotData pet)
    {
        if (currentTrainingType == TrainingType.Enhance)
        {
            if (pet.itemData.EquipInfo.Part != PartType.PET)
                return;

            if (!selectMaterialController.gameObject.activeSelf)
            {
                SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet = pet;
                targetId = SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.UniqueId;

                selectMaterialController.gameObject.SetActive(true);
                selectMaterialController.Init(UIPetCombineSelectMaterialController.SelectMaterialType.Enhance);
                selectMaterialController.PetSelected(pet);

                // ExSuperior pets at +15 or higher get their material list from InventoryManager.
                // Every other pet has its list requested by id and current enhance level.
                if (pet.itemData.Grade == ItemGrade.ExSuperior && (int)pet.enhanceLevel >= 15)
                {
                    SingletonMonoBehaviour<InventoryManager>.Instance.GetExSuperiorPetMaterialList(pet);
                }
                else
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetMaterialItemList(pet.UniqueId,
                                                                                                (int)pet.enhanceLevel);   
                }
                petListController.SetMode(PetListController.Mode.ULTRA_ENHANCE);

            }
            else
            {
                selectMaterialController.MaterialSelected(pet);

                materialId = pet.UniqueId;
            }
        }
        else
        {
            if (pet.itemData.EquipInfo.Part == PartType.PET)
            {
                // True when nothing is selected or a different pet (by UniqueId) is picked.
                // Tapping the same pet again skips the reset, so a running slider animation keeps
                // going.
                if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet == null ||
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet != null &&
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.UniqueId != pet.UniqueId)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet = pet;
                    this.currentLevel = (int)pet.level;
                    StopAllCoroutines();
                    SetExpSlider();
                }

                if (isShowTooltip)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.popupItemInfoManager.Set(
                        SingletonMonoBehaviour<UIPetManager>.Instance.equipmentPet, pet);
                }

                // ReferenceEquals compares object identity, so the equipped mark appears only when
                // selectedPet is the very same SlotData instance as equipmentPet, not just a pet
                // with the same UniqueId.
                this.petEquiped.SetActive(ReferenceEquals(SingletonMonoBehaviour<UIPetManager>.Instance.equipmentPet,
                                                      SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet));

                this.towerTrialPetEquipped.SetActive(
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                        PetInventoryController.PetEquipType.TOWER_TRIAL));

                this.arenaPetEquipped.SetActive(
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                        PetInventoryController.PetEquipType.ARENA));

                this.worldRaidPetEquipped.SetActive(
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                        PetInventoryController.PetEquipType.WORLDRAID));
                this.guildAttackpetEquipped.SetActive(
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                        PetInventoryController.PetEquipType.GUILDWAR_ATTACK));
                this.guildDefensePetEquipped.SetActive(
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.IsPetType(
                        PetInventoryController.PetEquipType.GUILDWAR));

                this.specialTypePetGrid.hideInactive = true;
                this.specialTypePetGrid.Reposition();

                SetPetInfo(pet);
            }
            else
            {
                selectedTrainingItem = pet;
                popupPetSelectTrainingByEquipment.Init(this.selectedTrainingItem);
                popupPetSelectTrainingByEquipment.Show();
            }
        }
        isShowTooltip = true;
    }

    public void ResultPetEnhanceData( Status originalStatus, Status currentStatus, Status nextStatus)
    {
        selectMaterialController.ResultPetEnhanceData(originalStatus, currentStatus, nextStatus);
    }

    public void SetActive(bool value)
    {
        this.gameObject.SetActive(value);
    }

    /// <summary>
    /// Requires a selected pet, which is dereferenced without a check. It shows the sorted material
    /// list for the target, then requests enhance data for it.
    /// </summary>
    public void SetMaterialList(List<SlotData> materialList)
    {
        petList = materialList;
        petListController.SetBaseEnhancePet(SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet);
        petListController.ChangeDisplay(4, 2, 127, 108);
        petListController.SetList(petList, StaticFunctions.PetMaterialSortFunction);
        petListController.helpPopup.SetActive(false);

        // An ExSuperior pet with no materials shows a help text naming the target and material
        // from the ExSuperior15 controller. For other grades, the warning icon shows only when the
        // list is empty and InventoryManager reports that ultra enhancement is possible.
        if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.itemData.Grade == ItemGrade.ExSuperior
            && materialList.Count == 0)
        {
            ExSuperior15EnhanceController ec =
                this.currentEnhanceController as ExSuperior15EnhanceController;
            petListController.SetHelpPopup(string.Format(Locale.Locale.Localize("UI.Pet.ExSuperior.Enhance.Main"),
                ec.targetName.text, ec.materialName.text));
        }
        else if (iconNotEnoughUltraMaterial != null && SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet != null)
        {
            iconNotEnoughUltraMaterial.SetActive(petList.Count < 1 && SingletonMonoBehaviour<InventoryManager>.Instance.CanUltraPetEnhance(SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.UniqueId));
        }

        petListController.SetPetEnhanceProbability(SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet);
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetEnhanceData(SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.UniqueId);
    }

    /// <summary>
    /// A null list only sets the count to 0 and returns, so the list view and the equipped and new
    /// marks are left as they were.
    /// </summary>
    public void SetPetList(List<SlotData> petList)
    {
        if (petList == null)
        {
            labelItemCount.text = Locale.Locale.Localize("UI.Inven.ItemCount") + " : 0";
            return;
        }

        labelItemCount.text = Locale.Locale.Localize("UI.Inven.ItemCount") + " : " + petList.Count;
        petListController.SetList(petList, StaticFunctions.PetSortFunction);
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_SetNewMark();
    }

    /// <summary>
    /// Does anything only in enhance mode. A success that reaches the grade's enhancementLimit goes
    /// back to picking a target through Canceled. A success below it swaps controllers and reloads
    /// materials. A failure only reloads materials for the current level.
    /// </summary>
    public void ShowEnhanceResult(bool success)
    {
        if (success && currentTrainingType == TrainingType.Enhance)
        {
            if ((int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.enhanceLevel >=
                SingletonMonoBehaviour<StaticDataManager>.Instance.petEnhancementData[
                    SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.itemData.Grade.ToString()]
                    .enhancementLimit)
            {
                Canceled();
            }
            else
            {
                // ExSuperior at +15 or higher hides the normal controller, and at +20 also the
                // ExSuperior15 one. Another grade hides only the normal controller at +15 or
                // higher. For example, a pet going from +14 to +15 drops the normal controller,
                // and its materials are requested for +15.
                if (SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.itemData.Grade ==
                    ItemGrade.ExSuperior && (int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.enhanceLevel >= 15)
                {
                    SingletonMonoBehaviour<InventoryManager>.Instance.GetExSuperiorPetMaterialList(
                        SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet);

                    selectMaterialController.normalEnhanceController.gameObject.SetActive(false);
                    if ((int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.enhanceLevel >= 20)
                    {
                        selectMaterialController.exSuperior15EnhanceController.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if ((int) SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.enhanceLevel >= 15)
                    {
                        selectMaterialController.normalEnhanceController.gameObject.SetActive(false);
                    }

                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetMaterialItemList(
                        SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.UniqueId,
                        (int) SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.enhanceLevel);
                }
            }
        }
        else if (currentTrainingType == TrainingType.Enhance)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetMaterialItemList(
                SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.UniqueId,
                (int)SingletonMonoBehaviour<UIPetManager>.Instance.selectedPet.enhanceLevel);
        }
    }

    /// <summary>
    /// Both equip callbacks route through setSpecialTypePetIcon, so the grid is repositioned after
    /// each change.
    /// </summary>
    public void SpecialTypePetEquipped(PetInventoryController.PetEquipType type)
    {
        setSpecialTypePetIcon(type, true);
    }

    public void SpecialTypePetUnequipped(PetInventoryController.PetEquipType type)
    {
        setSpecialTypePetIcon(type, false);
    }

    /// <summary>
    /// Forwarded unchanged to the material selector, which owns those counts.
    /// </summary>
    public void UpdateEssenceAndLapis()
    {
        selectMaterialController.UpdateEssenceAndLapis();
    }
    #endregion
}
