/*
 * Drives the panel of the enhancement popup for the currently chosen item and material across the
 * manager's tabs (Enhance, Reidentify, Revaluation, EnhanceSuccession, SocketCarve). Setting
 * SelectedItemData resets the panel and works out remaining uses, cash, ticket and lapis costs for
 * the active tab. Setting MaterialDataList fills one of two material lists and may raise a
 * no-material warning. OnShowEnhanceConfirmGold then adds the gold cost and success text once a
 * material is picked. OnClickEvent maps the clicked button's name to ButtonType, checks gold,
 * cash, tickets, lapis or succession materials, and passes a confirmation popup or request to the
 * UIEnhanceManager singleton. The cost fields are shared state written by these setters and read
 * by the click handler, and the small set* helpers keep every button layout showing the same text.
 */
using System;
using UnityEngine;
using StaticData;
using System.Collections.Generic;
using Lobby;
using Lobby.Inventory;
using Locale;
using System.Text;

public class PopupEnhanceSelectedItem : PopupWindow
{
    /// <summary>
    /// Each member name must equal the name of a clickable button GameObject, because OnClickEvent
    /// turns the object's name into this enum with Enum.Parse; a name that matches no member makes
    /// Enum.Parse throw an ArgumentException.
    /// </summary>
    public enum ButtonType
    {
        Button_Gold, Button_Gold2, Button_Cash, Button_Cash2, Button_Ticket, Button_SocketCarve, Button_MaoCoin
    }

    /// <summary>
    /// Slot showing the item being worked on; the SelectedItemData setter fills it and Init clears
    /// it.
    /// </summary>
    public ItemSlot itemSlot;
    /// <summary>
    /// Hidden whenever a new item is selected, and shown again by OnShowEnhanceConfirmGold with the
    /// chosen material.
    /// </summary>
    public ItemSlot materialSlot;
    /// <summary>
    /// Result slots for the two EnhanceSuccession outcomes; OnSetResultItemEnable toggles both
    /// together.
    /// </summary>
    public GameObject enhanceSuccessionItemByCash;
    public GameObject enhanceSuccessionItemByGold;
    public EnhanceChangeAbillityInfo EnhanceChangeAbillityInfo;
	public EnhanceChangeAbillityInfo EnhanceChangeAbillityInfoNext;
    /// <summary>
    /// Only one of these two lists is active at a time; the MaterialDataList setter picks the
    /// MaoCoin list for Revaluation of items of Superior grade and above.
    /// </summary>
    public EnhancePageListController materialList;
    public EnhancePageListController maoRevaluationMaterialList;
    public MaoRevaluationController maoRevaluationController;

    public UILabel labelItemName;
    public UILabel labelMaterialName;
    public UILabel labelRemainNumberCurrent;
    public UILabel labelRemainNumberNext;
    public UILabel labelEffectCurrentTitle;
    public UILabel labelEffectNextTitle;
    public UILabel labelSelecetMeterialInfo;
    public UILabel labelTicketValue;
    public UILabel labelLapisCount;
    public UILabel labelSocketCarveGold;

    public GameObject SelectEnhanceMethod;
    public UILabel labelSelectEnhance;
    public GameObject TicketButton;
    public GameObject ChangingAbillityEnhanceLevel;
    public GameObject ChangingAbillityReidentify;
	public GameObject buttonEnhanceLevelInfo;
	public GameObject buttonChangeFilter;

    /// <summary>
    /// The numbered buttons belong to the two-button layout and the unnumbered ones to the
    /// three-button layout; the set* helpers write the same text to both, so switching layout needs
    /// no refresh.
    /// </summary>
    public EnhanceButtonContents GoldButton;
    public EnhanceButtonContents GoldButton2;
    public EnhanceButtonContents CashButton;
    public EnhanceButtonContents CashButton2;
    public GameObject SocketCarveButton;

    /// <summary>
    /// Objects switched by setGoldButtonLock and setCashButtonLock; passing true activates every
    /// entry in the list.
    /// </summary>
    public List<GameObject> goldLockList;
    public List<GameObject> cashLockList;

    /// <summary>
    /// Warning objects and their labels are toggled and written as groups; the MaterialDataList
    /// setter reads warningList[0] to tell whether a warning is already shown, so this list must
    /// not be empty.
    /// </summary>
    public List<GameObject> warningList;
    public List<UILabel> warningLabelList;

    /// <summary>
    /// Scratch builder for Init and the MaterialDataList setter, cleared with Length = 0 before
    /// each use.
    /// </summary>
    private StringBuilder builder = new StringBuilder();
    
    /// <summary>
    /// Uses left and the maximum for the active tab, computed by the item setter; a maximum of 10
    /// with 3 used gives 7 of 10.
    /// </summary>
    private int RemainNumber;
    private int RemainMaxNumber;
    /// <summary>
    /// Gold cost compared with PlayerManager gold on a gold click; written only when a material is
    /// chosen, by OnShowEnhanceConfirmGold or OnSetEnhanceSuccessionCost. The item setter clears
    /// its label but not this field.
    /// </summary>
    private int goldValue;
    /// <summary>
    /// Undiscounted cash cost, reset to 0 on each item selection before the tab sets it.
    /// </summary>
    private int cashValue;
    /// <summary>
    /// Cash amount checked against AccountManager cash and shown in the cash confirmation;
    /// setCashValue derives it from cashValue and applies the enhance-count discount in the Enhance
    /// tab.
    /// </summary>
    private int finalCash;
    /// <summary>
    /// Tickets required for Reidentify or Revaluation, read from the itemEnhancementLimit row for
    /// the item's grade.
    /// </summary>
    private int ticketValue;
    /// <summary>
    /// Lapis required for SocketCarve, checked against the LAPIS key count on both the gold and the
    /// cash path.
    /// </summary>
    private int lapisValue;
    /// <summary>
    /// Succession material counts for the gold and cash paths, filled by OnSetEnhanceSuccessionCost
    /// and checked by UI_CheckEnhanceSuccessionError.
    /// </summary>
    private int enhanceSuccessionMaterialCountByGold;
    private int enhanceSuccessionMaterialCountByCash;
    private SlotData selectedItemData;
    /// <summary>
    /// Copy of the manager's selected material, refreshed on each gold click and in
    /// OnShowEnhanceConfirmGold; the succession checks compare the item against it.
    /// </summary>
    private SlotData selectedMaterialData;
    private List<SlotData> materialDataList;
    /// <summary>
    /// Scratch builder for the probability text built in OnShowEnhanceConfirmGold.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder();

    /// <summary>
    /// Exposes the raw cashValue before any discount; setCashValue passes it to the discount calls.
    /// </summary>
    public int CashValue
    {
        get
        {
            return cashValue;
        }
    }

    public SlotData SelectedItemData
    {
        get { return selectedItemData; }
        // Resets the whole panel for a newly chosen item under the active tab. The value is
        // dereferenced at once, so it must be non-null. selectedItemData is assigned before any
        // setCashValue call because that helper reads selectedItemData.enhanceCount, and cashValue
        // is set before each setCashValue call because finalCash is copied from it.
        set
        {
            // The sound component is added on first use and then reused; its prefab depends on
            // whether the item is an accessory.
            if(gameObject.GetComponent<UISoundController>() == null)
            {
                gameObject.AddComponent<UISoundController>();
            }

            if(value.IsAccessory)
            {
                gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Accessory";
            }
            else
            {
                gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Armor";
            }
            gameObject.GetComponent<UISoundController>().Play();

            selectedItemData = value;
            // Resetting here means a tab that sets no cash cost, such as EnhanceSuccession, leaves
            // finalCash at 0 rather than the previous item's cost.
            cashValue = 0;

            // Clears any warning from the previous item; only the Reidentify and Revaluation cases
            // can turn it back on.
            setWarningActive(false);
            bool isWarningActive = false;
            SocketCarvingIngredientData.IngredientData temp;
            StringBuilder tempBuilder = new StringBuilder();
            StringBuilder tempBuilder2 = new StringBuilder();
            string tempLoc;
            string tempLoc2;

            switch (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType)
            {
                case UIEnhanceManager.TabMenuType.Enhance:
                    // Example: enhanceCountMax 10 and enhanceCount 3 give RemainNumber 7 and
                    // RemainMaxNumber 10.
                    RemainNumber = value.enhanceCountMax - value.enhanceCount;
                    RemainMaxNumber = value.enhanceCountMax;
                    cashValue = value.GetEnhanceCash();
                    setCashValue(cashValue.ToString());
                    break;
                case UIEnhanceManager.TabMenuType.Reidentify:
                    RemainNumber = value.reidentifyCountMax - value.reidentifyCount;
                    RemainMaxNumber = value.reidentifyCountMax;
                    // Reidentify takes its cash from ReidentifyCostData and its ticket requirement
                    // from the itemEnhancementLimit row whose key is the grade's enum name.
                    cashValue = value.ReidentifyCostData.Cash;
                    setCashValue(cashValue.ToString());
                    ticketValue = StaticDataManager.Instance.itemEnhancementLimit[value.itemData.Grade.ToString()].ReidentifyValuationTicket;
                    // Shows the required ticket count, replacing the owned count that
                    // SetThreeButtonMode wrote to the same label.
                    labelTicketValue.text = ticketValue.ToString();

                    // The warning is raised when no uses remain, that is when RemainNumber is 0 or
                    // below.
                    isWarningActive = (RemainNumber > 0) ? false : true;
                    setWarningActive(isWarningActive);

                    if (isWarningActive)
                    {
                        setWarningLabel(Locale.Locale.Localize("UI.Enhance.ReidentifyTicketWarning"));
                    }
                    break;
                case UIEnhanceManager.TabMenuType.Revaluation:
                    // Revaluation reuses ReidentifyCostData and the same ticket row as Reidentify;
                    // only the counters differ.
                    RemainNumber = value.revaluationCountMax - value.revaluationCount;
                    RemainMaxNumber = value.revaluationCountMax;
                    cashValue = value.ReidentifyCostData.Cash;
                    setCashValue(cashValue.ToString());
                    ticketValue = StaticDataManager.Instance.itemEnhancementLimit[value.itemData.Grade.ToString()].ReidentifyValuationTicket;
                    labelTicketValue.text = ticketValue.ToString();

                    isWarningActive = (RemainNumber > 0) ? false : true;
                    setWarningActive(isWarningActive);

                    if (isWarningActive)
                    {
                        // Grades below Superior and from Superior up get different warning texts.
                        if (value.itemData.Grade < ItemData.ItemGrade.Superior)
                        {
                            setWarningLabel(Locale.Locale.Localize("UI.Enhance.RevaluationTicketWarning"));
                        }
                        else
                        {
                            setWarningLabel(Locale.Locale.Localize("UI.Enhance.RevaluationTicketWarning.Superior"));
                        }
                    }
                    break;
                case UIEnhanceManager.TabMenuType.EnhanceSuccession:
                    // EnhanceSuccession costs depend on the material, so the cash label stays
                    // empty until OnSetEnhanceSuccessionCost runs.
                    setCashValue(string.Empty);
                    break;
                case UIEnhanceManager.TabMenuType.SocketCarve:
                    // List.Find returns null when no ingredient row has this grade; the cash and
                    // lapis labels are then left as they were.
                    temp = StaticDataManager.Instance.socketCarvingIngredientData.SocketCarvingIngredientList.Find(obj => { return obj.Grade == value.itemData.Grade; });
                    if(temp != null)
                    {
                        cashValue = temp.Cash;
                        setCashValue(cashValue.ToString());
                        lapisValue = temp.Lapis;
                        labelLapisCount.text = lapisValue.ToString();
                    }
                    break;
            }

            // The localization key is built from the tab's enum name: the Reidentify tab gives
            // UI.Enhance.Reidentify, which is inserted into the CurrentEffectTitle format.
            tempBuilder.Append("UI.Enhance.");
            tempBuilder.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);

            labelEffectCurrentTitle.text = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession ? string.Empty : "[e5e600]" + string.Format(Locale.Locale.Localize("UI.Enhance.CurrentEffectTitle"), Locale.Locale.Localize(tempBuilder.ToString()));
            tempBuilder.Length = 0;

            tempBuilder.Length = 0;
            // For the Reidentify tab this builds UI.Enhance.NextEffectReidentifyTitle;
            // EnhanceSuccession gets empty titles instead.
            tempBuilder.Append("UI.Enhance.NextEffect");
            tempBuilder.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
            tempBuilder.Append("Title");

            labelEffectNextTitle.text = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession ? string.Empty : "[e5e600]" + Locale.Locale.Localize(tempBuilder.ToString());
            tempBuilder.Length = 0;

            // Grade prefix plus name, with " +N" only when enhanceLevel is non-zero: level 0 gives
            // just the name, level 4 ends in " +4".
            tempBuilder.Append(StaticFunctions.GetColorItemGrade(value.itemData.Grade));
            tempBuilder.Append((string)value.itemData.Name);
            labelItemName.text = tempBuilder.ToString() + (value.enhanceLevel == 0 ? string.Empty : " +" + value.enhanceLevel.ToString());

            // SocketCarve replaces both titles set above: the current title names the item's gem
            // socket type, and the next title shows the Opal option for accessories or, for other
            // items, every other gem from getSocketCarveAvailability.
            if(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.SocketCarve)
            {
                labelEffectCurrentTitle.text = Locale.Locale.Localize("UI.Enhance.SocketCarve." + selectedItemData.gemSocketType.ToString());
                tempBuilder.Length = 0;
                if (selectedItemData.IsAccessory)
                {
                    tempBuilder.Append(Locale.Locale.Localize("UI.Enhance.SocketCarve.Opal"));
                    labelEffectNextTitle.text = tempBuilder.ToString();
                }
                else
                {
                    labelEffectNextTitle.text = getSocketCarveAvailability();
                }
            }
            

            itemSlot.SetItemSlotInfo(value);
            // Only the Enhance tab keeps the slot's enhance display as SetItemSlotInfo left it.
            if(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType != UIEnhanceManager.TabMenuType.Enhance)
            {
                itemSlot.SetIsEnhance(false);
            }
            // A new item drops any chosen material: the slot is emptied and hidden, and the gold
            // labels are blanked until OnShowEnhanceConfirmGold runs again.
            materialSlot.SetItemNull();
            materialSlot.gameObject.SetActive(false);
            labelMaterialName.text = string.Empty;

            setGoldValue(string.Empty);
            setGoldProbability(string.Empty);
            setCashProbability(string.Empty);

            if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType != UIEnhanceManager.TabMenuType.EnhanceSuccession)
            {
                if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.SocketCarve)
                {
                    // SocketCarve titles both cost rows with lapis; only the cash row shows the
                    // lapis count now, and the gold row gets it once a material is chosen.
                    labelRemainNumberCurrent.text = "[cdcb66]" + Locale.Locale.Localize("UI.Enhance.CurrentSocketCarve");
                    labelRemainNumberNext.text = "[cdcb66]" + Locale.Locale.Localize("UI.Enhance.NextEffectSocketCarveTitle");

                    setGoldProbabilityTitle(Locale.Locale.Localize("UI.Common.Lapis.Name"));
                    setCashProbabilityTitle(Locale.Locale.Localize("UI.Common.Lapis.Name"));

                    setGoldProbability(string.Empty);
                    setCashProbability(labelLapisCount.text);

                    // Both buttons stay locked until OnShowEnhanceConfirmGold unlocks them.
                    setGoldButtonLock(true);
                    setCashButtonLock(true);
                }
                else
                {
                    // Builds a key such as UI.Enhance.RemainReidentifyNumber; tempLoc2 holds the
                    // count after one more use.
                    tempBuilder.Length = 0;
                    tempBuilder.Append("UI.Enhance.");
                    tempBuilder.Append("Remain");
                    tempBuilder.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
                    tempBuilder.Append("Number");
                    tempLoc = tempBuilder.ToString();
                    // RemainNumber 3 gives "2"; RemainNumber 1, 0 or below gives "0", so no
                    // negative count is shown.
                    tempLoc2 = ((RemainNumber - 1) <= 0) ? "0" : (RemainNumber - 1).ToString();

                    tempBuilder.Length = 0;
                    tempBuilder.Append(StaticFunctions.GetColorItemGrade(value.itemData.Grade));
                    tempBuilder.Append((string)value.itemData.Name);
                    tempBuilder.Append(value.enhanceLevel == 0 ? string.Empty : " +" + value.enhanceLevel.ToString());

                    tempBuilder2.Length = 0;
                    tempBuilder2.Append("[66cc66]");
                    tempBuilder2.Append(Locale.Locale.Localize(tempLoc));
                    tempBuilder2.Append("[-] ");
                    tempBuilder2.Append(RemainNumber);
                    tempBuilder2.Append(" / ");
                    tempBuilder2.Append(RemainMaxNumber);

                    // The Enhance tab shows the item name with its current level instead of a
                    // count; the other tabs show a line ending in, for example, 3 / 5.
                    labelRemainNumberCurrent.text = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance ? tempBuilder.ToString() : tempBuilder2.ToString();

                    // The Enhance tab's next line is always the current level plus one, so level 0
                    // shows " +1" and level 4 shows " +5"; the other tabs show the reduced count,
                    // for example 2 / 5.
                    tempBuilder.Length = 0;
                    tempBuilder.Append(StaticFunctions.GetColorItemGrade(value.itemData.Grade));
                    tempBuilder.Append((string)value.itemData.Name);
                    tempBuilder.Append(" +");
                    tempBuilder.Append((int)value.enhanceLevel + 1);

                    tempBuilder2.Length = 0;
                    tempBuilder2.Append("[66cc66]");
                    tempBuilder2.Append(Locale.Locale.Localize(tempLoc));
                    tempBuilder2.Append("[-] ");
                    tempBuilder2.Append(tempLoc2);
                    tempBuilder2.Append(" / ");
                    tempBuilder2.Append(RemainMaxNumber);

                    labelRemainNumberNext.text = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance ? tempBuilder.ToString() : tempBuilder2.ToString();

                    // Gold waits for a material to be chosen; cash is locked only when no uses
                    // remain.
                    setGoldButtonLock(true);
                    setCashButtonLock((RemainNumber > 0) ? false : true);
                    
                    // The cash path is shown with a fixed "100%" success text.
                    setCashProbability("100%");
                    setGoldProbabilityTitle(Locale.Locale.Localize("UI.Enhance.ProbalilitySuccess"));
                    setCashProbabilityTitle(Locale.Locale.Localize("UI.Enhance.ProbalilitySuccess"));
                }
            }
            else
            {
                // EnhanceSuccession has no counters; both cost rows are titled as succession
                // material and later filled by OnSetEnhanceSuccessionCost.
                labelRemainNumberCurrent.text = labelRemainNumberNext.text = string.Empty;
                setGoldButtonLock(true);
                setCashButtonLock(true);
                setGoldProbabilityTitle(Locale.Locale.Localize("UI.Enhance.EnhanceSuccessionMaterial"));
                setCashProbabilityTitle(Locale.Locale.Localize("UI.Enhance.EnhanceSuccessionMaterial"));
            }
        }
    }

    public SlotData SelectedMaterialData
    {
        get { return selectedMaterialData; }
        // Plain accessor; unlike the item setter it changes no display.
        set { selectedMaterialData = value; }
    }
    public List<SlotData> MaterialDataList
    {
        get { return materialDataList; }
        // Stores the candidate materials, shows a no-material warning when the list is null or
        // empty, and loads the list into whichever list view fits the item and tab.
        set
        {
            materialDataList = value;

            // A warning already raised by the SelectedItemData setter keeps its text; the
            // empty-list warning is written only when no warning is showing.
            if (!warningList[0].activeSelf)
            {
                if (materialDataList == null || materialDataList.Count < 1)
                {
                    setWarningActive(true);
                    builder.Length = 0;

                    // Enhance gets a single message; the other tabs get a message for their tab, a
                    // blank line, then a second message.
                    if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance)
                    {
                        builder.Append(Locale.Locale.Localize("UI.Enhance.Warning.NoneMaterialEnhance"));
                    }
                    else
                    {
                        if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession)
                        {
                            builder.Append(Locale.Locale.Localize("UI.Enhance.Warning.NoneMaterialEnhanceSuccession"));
                        }
                        else if(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.SocketCarve)
                        {
                            builder.Append(Locale.Locale.Localize("UI.Enhance.Warning.NoneMaterialSocketCarve"));
                        }
                        else
                        {
                            builder.Append(Locale.Locale.Localize("UI.Enhance.Warning.NoneMaterialReidentify"));
                        }
                        
                        builder.Append("\n");
                        builder.Append("\n");
                        // EnhanceSuccession uses the NoneMaterialExSuperiorSocketCarve key for the
                        // second message, while SocketCarve, Reidentify and Revaluation use
                        // NoneMaterialExSuperior.
                        string tempLoc = (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession) ? Locale.Locale.Localize("UI.Enhance.Warning.NoneMaterialExSuperiorSocketCarve") : Locale.Locale.Localize("UI.Enhance.Warning.NoneMaterialExSuperior");
                        builder.Append(tempLoc);
                    }

                    setWarningLabel(builder.ToString());
                }
            }

            // Both lists are hidden first so that exactly one is turned on below.
            materialList.gameObject.SetActive(false);
            maoRevaluationMaterialList.gameObject.SetActive(false);
            // Superior grade and above in the Revaluation tab use the separate MaoCoin material list and
            // button; every other case uses the regular material list. Exactly one of the two
            // lists ends up active.
            if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.PopupEnhanceSelectedItem.SelectedItemData != null &&
                SingletonMonoBehaviour<UIEnhanceManager>.Instance.PopupEnhanceSelectedItem.SelectedItemData.itemData.Grade >= ItemData.ItemGrade.Superior &&
                SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Revaluation)
            {
                maoRevaluationMaterialList.gameObject.SetActive(true);
                maoRevaluationMaterialList.InitItemList(materialDataList);
                // The MaoCoin button shows the Count of the ItemReEvaluate section whose grade
                // matches the item's.
                maoRevaluationController.MaoCoinButtonLabel.text = StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.ItemReEvaluate && o.Grade == SingletonMonoBehaviour<UIEnhanceManager>.Instance.PopupEnhanceSelectedItem.SelectedItemData.itemData.Grade).Count.ToString();
            }
            else
            {
                // Every other case, including a null selected item, uses the regular material
                // list.
                materialList.gameObject.SetActive(true);
                materialList.InitItemList(materialDataList);
            }
        }
    }

    /// <summary>
    /// Clears the item slot, hides the material slot and sets the prompt from a key built from the
    /// tab name, such as UI.Enhance.RquestSelectEnhanceMaterial in the Enhance tab.
    /// </summary>
    public void Init()
    {
        itemSlot.SetItemNull();
        materialSlot.gameObject.SetActive(false);

        builder.Length = 0;
        builder.Append("UI.Enhance.RquestSelect");
        builder.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
        builder.Append("Material");
        labelSelecetMeterialInfo.text = Locale.Locale.Localize(builder.ToString());
    }

    /// <summary>
    /// Handles the cost buttons. Each branch either refuses with a popup or sets
    /// UIEnhanceManager.popupType and then opens a confirmation popup or sends the request straight
    /// away. popupType is always assigned before the popup that goes with it is shown.
    /// </summary>
    public void OnClickEvent(GameObject _go)
    {
        if(gameObject.GetComponent<UISoundController>() == null)
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        StringBuilder tempBuilder = new StringBuilder();
        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_Gold:
            case ButtonType.Button_Gold2:
                // Refreshes the local material from the manager; without one, an error popup with
                // a key such as UI.Enhance.CantEnhanceNoMaterial is shown.
                selectedMaterialData = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedMaterialData;
                if (selectedMaterialData == null)
                {
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.Error;
                    tempBuilder.Length = 0;
                    tempBuilder.Append("UI.Enhance.Cant");
                    tempBuilder.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
                    tempBuilder.Append("NoMaterial");
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, tempBuilder.ToString());
                }
                else
                {
                    // goldValue comes from the material handling in OnShowEnhanceConfirmGold; a
                    // shortage opens a two-button popup.
                    if (goldValue > SingletonMonoBehaviour<PlayerManager>.Instance.gold)
                    {
                        SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.NotEnoughRequestGold;
                        SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
                    }
                    else
                    {
                        if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession)
                        {
                            if (!UI_CheckEnhanceSuccessionError(false))
                            {
                                // This break leaves the outer switch, so a failed succession check
                                // shows only its own popup.
                                break;
                            }

                            SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.EnhanceSuccessionWithGold;
                            tempBuilder.Length = 0;
                            tempBuilder.Append("UI.Enhance.");
                            tempBuilder.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
                            tempBuilder.Append("WithGoldCheck");
                            string tempLoc = Locale.Locale.Localize(tempBuilder.ToString());
                            SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, tempLoc);
                        }
                        else if(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.SocketCarve)
                        {
                            // Socket carving needs lapis as well as gold; the LAPIS key count is
                            // checked before the gold request is sent.
                            if(lapisValue > SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount("LAPIS"))
                            {
                                SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.NotEnoughLapis;
                                SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Pet.Management.Enhance.NotEnoughLapis");
                            }
                            else
                            {
                                SingletonMonoBehaviour<UIEnhanceManager>.Instance.RequestSocketCarveGold();
                            }
                        }
                        else
                        {
                            // Enhance, Reidentify and Revaluation all send the same gold request.
                            SingletonMonoBehaviour<UIEnhanceManager>.Instance.OnRequestEnhanceGold();
                        }
                    }
                }
                break;
            case ButtonType.Button_Cash:
            case ButtonType.Button_Cash2:
                // The discounted finalCash, not cashValue, is compared with the account's cash.
                if (finalCash > SingletonMonoBehaviour<AccountManager>.Instance.Cash)
                {
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.NotEnoughRequestCash;
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash");
                }
                else
                {
                    // popupType is set to Error first so any refusal popup below carries that
                    // type; it becomes EnhanceWithCash only when every check passes.
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.Error;
                    switch (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType)
                    {
                        case UIEnhanceManager.TabMenuType.Enhance:
                            break;
                        case UIEnhanceManager.TabMenuType.Reidentify:
                            // These refusals use return, not break, because break would only leave
                            // the inner switch and fall through to the confirmation popup.
                            if (selectedItemData.reidentifyCount == selectedItemData.reidentifyCountMax)
                            {
                                SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.CantReidentify");
                                return;
                            }
                            break;
                        case UIEnhanceManager.TabMenuType.Revaluation:
                            if (selectedItemData.revaluationCount == selectedItemData.revaluationCountMax)
                            {
                                SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.CantRevaluation");
                                return;
                            }
                            break;
                        case UIEnhanceManager.TabMenuType.EnhanceSuccession:
                            // The cash path checks the cash material count; the check also
                            // dereferences selectedMaterialData, which must already be set by
                            // OnShowEnhanceConfirmGold or an earlier gold click.
                            if (!UI_CheckEnhanceSuccessionError(true))
                            {
                                return;
                            }
                            break;
                        case UIEnhanceManager.TabMenuType.SocketCarve:
                            if(lapisValue > SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount("LAPIS"))
                            {
                                SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.NotEnoughLapis;
                                SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Pet.Management.Enhance.NotEnoughLapis");
                                return;
                            }
                            break;
                    }

                    // The confirmation text is a format string filled with finalCash, from a key
                    // such as UI.Enhance.ReidentifyWithCashCheck.
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.EnhanceWithCash;
                    tempBuilder.Length = 0;
                    tempBuilder.Append("UI.Enhance.");
                    tempBuilder.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
                    tempBuilder.Append("WithCashCheck");
                    string path = Locale.Locale.Localize(tempBuilder.ToString());
                    string message = string.Format(path, finalCash);
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, message);
                }
                break;
            case ButtonType.Button_Ticket:
                // Compares the requirement for the item's grade with the account-wide count of
                // reidentify and revaluation tickets.
                if (ticketValue > SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(StaticData.Constants.ITEM_REIDENTIFY_REVALUATION_TICKET))
                {
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.NotEnoughReidentifyValuationTicket;
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.NotEnoughReidentifyValuationTicket");
                }
                else
                {
                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = UIEnhanceManager.PopupType.ReidentifyValuationTicket;
                    // Only Reidentify and Revaluation set a message; other tabs open the popup
                    // with an empty string.
                    string message = string.Empty;
                    if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Reidentify)
                    {
                        message = string.Format(Locale.Locale.Localize("UI.Enhance.ReidentifyTicket.Confirm"), ticketValue);
                    }
                    else if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Revaluation)
                    {
                        message = string.Format(Locale.Locale.Localize("UI.Enhance.RevaluationTicket.Confirm"), ticketValue);
                    }

                    SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, message);
                }
                break;
            case ButtonType.Button_MaoCoin:
                // Asks for confirmation with the MaoCoin cost taken from the button label; the
                // coin check runs only in the Yes callback, against the manager's
                // selectedItemData.
                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.Enhance.MaoCoin.Revaluation"), maoRevaluationController.MaoCoinButtonLabel.text), 100, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), new Popup.CallbackFunc(() =>
                {
                    checkMaoCoinEnough(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedItemData);
                }), null);
                break;
        }
    }

    /// <summary>
    /// Looks up the required MaoCoin count for the item's grade in the ItemReEvaluate sections and
    /// compares it with the account's MaoCoin tickets. It either shows a shortage popup or requests
    /// the revaluation and starts the manager's effect. For example, a cost of 5 with 3 coins owned
    /// shows the popup, and with 5 owned the request is sent.
    /// </summary>
    private void checkMaoCoinEnough(SlotData slotData)
    {
        int count = StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.ItemReEvaluate && o.Grade == slotData.itemData.Grade).Count;
        if (SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(StaticdataConstants.MAO_COIN) < count)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Common.MaoCoin.NotEnough"), 105);
        }
        else
        {
            SingletonMonoBehaviour<InventoryManager>.Instance.RevaluateItemWithMaoCoin(slotData.UniqueId);
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.StartEnhanceEffect();
        }
    }

    /// <summary>
    /// Runs the succession rules in order and stops at the first failure, showing its popup and
    /// returning false. isCash picks which material count is compared with the owned
    /// ITEM_SUCCESSION_MATERIAL keys. Both selectedItemData and selectedMaterialData must be
    /// non-null.
    /// </summary>
    private bool UI_CheckEnhanceSuccessionError(bool isCash)
    {
        if (isCash)
        {
            if (enhanceSuccessionMaterialCountByCash > SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(StaticData.Constants.ITEM_SUCCESSION_MATERIAL))
            {
                SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.NotEnoughRequestEnhanceSuccessionMaterial");
                return false;
            }
        }
        else
        {
            if (enhanceSuccessionMaterialCountByGold > SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(StaticData.Constants.ITEM_SUCCESSION_MATERIAL))
            {
                SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.NotEnoughRequestEnhanceSuccessionMaterial");
                return false;
            }
        }

        // The item's limit level may not be higher than the material's.
        if (selectedItemData.itemData.EquipInfo.LimitLevel > selectedMaterialData.itemData.EquipInfo.LimitLevel)
        {
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.EnhanceSuccession.Error.ItemLevelIsTooLow");
            return false;
        }

        // The item's grade may not be higher than the material's.
        if(selectedItemData.itemData.Grade > selectedMaterialData.itemData.Grade)
        {
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.EnhanceSuccession.Error.ItemGradeIsNotSame");
            return false;
        }

        // Items of any grade below Legendary are refused.
        if(selectedItemData.itemData.Grade < ItemData.ItemGrade.Legendary)
        {
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.EnhanceSuccession.Error.IngredientItemGradeIsTooLow");
            return false;
        }

        // The item needs enhance level 4 or more, so +3 fails and +4 passes this step.
        if (selectedItemData.enhanceLevel <= 3)
        {
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.EnhanceSuccession.Error.NotEnoughEnhanceLevel");
            return false;
        }

        // The item's level must be strictly higher than the material's: +5 against +2 passes, +5
        // against +5 fails.
        if(selectedItemData.enhanceLevel <= selectedMaterialData.enhanceLevel)
        {
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.EnhanceSuccession.Error.EnhanceLevelIsTooLow");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called once a material is picked. It copies the material from the manager, shows it, works
    /// out the gold cost (all costs for EnhanceSuccession) for the active tab, unlocks both buttons
    /// and fills the probability or material-count labels. The manager's selectedMaterialData must
    /// be non-null because it is dereferenced straight away.
    /// </summary>
    public void OnShowEnhanceConfirmGold()
    {
        selectedMaterialData = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedMaterialData;
        materialSlot.gameObject.SetActive(true);
        materialSlot.SetItemSlotInfo(selectedMaterialData);

        if (gameObject.GetComponent<UISoundController>() == null)
        {
            gameObject.AddComponent<UISoundController>();
        }

        if (selectedMaterialData.IsAccessory)
        {
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Accessory";
        }
        else
        {
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Armor";
        }
        gameObject.GetComponent<UISoundController>().Play();

        switch (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType)
        {
            case UIEnhanceManager.TabMenuType.Enhance:
                // Enhance gold comes from the material's EnhanceTargetItemData; Reidentify and
                // Revaluation both use the material's ReidentifyCostData.
                goldValue = selectedMaterialData.EnhanceTargetItemData.EnhanceGold;
                break;
            case UIEnhanceManager.TabMenuType.Reidentify:
                goldValue = selectedMaterialData.ReidentifyCostData.Gold;
                break;
            case UIEnhanceManager.TabMenuType.Revaluation:
                goldValue = selectedMaterialData.ReidentifyCostData.Gold;
                break;
            case UIEnhanceManager.TabMenuType.EnhanceSuccession:
                // Sets goldValue, cashValue and both succession counts from the manager's item and
                // material.
                OnSetEnhanceSuccessionCost();
                break;
            case UIEnhanceManager.TabMenuType.SocketCarve:
                // Gold and lapis are looked up by the item's grade, not the material's; if no row
                // matches, goldValue and both labels keep their earlier values.
                SocketCarvingIngredientData.IngredientData temp = StaticDataManager.Instance.socketCarvingIngredientData.SocketCarvingIngredientList.Find(obj => { return obj.Grade == selectedItemData.itemData.Grade; });
                if(temp != null)
                {
                    goldValue = temp.Gold;
                    labelSocketCarveGold.text = temp.Gold.ToString();

                    lapisValue = temp.Lapis;
                    labelLapisCount.text = lapisValue.ToString();
                }
                break;
        }

        // Both buttons are unlocked here, replacing the lock state chosen by the item setter.
        setGoldButtonLock(false);
        setCashButtonLock(false);

        if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType != UIEnhanceManager.TabMenuType.EnhanceSuccession)
        {
            strBuilder.Length = 0;
            strBuilder.Append("[e7e93c]");
            // Success chance as a whole percent: a probability below 0.01 reads "~1", otherwise it
            // is floored, so 0.256 gives 25.
            if (selectedMaterialData.EnhanceTargetItemData.Probability < 0.01f)
            {
                strBuilder.Append("~1");
            }
            else
            {
                strBuilder.Append(Mathf.FloorToInt(selectedMaterialData.EnhanceTargetItemData.Probability * 100.0f));
            }

            // A rateValue above 100 adds bonus points: with probability 0.256 and rateValue 150,
            // 25.6 * 150 / 100 - 25.6 = 12.8, floored to 12, so the text reads 25, +12, %.
            if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.rateValue > 100)
            {
                int alpha = Mathf.FloorToInt(selectedMaterialData.EnhanceTargetItemData.Probability * 100.0f * SingletonMonoBehaviour<UIEnhanceManager>.Instance.rateValue / 100.0f - (selectedMaterialData.EnhanceTargetItemData.Probability * 100.0f));
                strBuilder.Append("[-][35e0ff]+");
                strBuilder.Append(alpha);
            }
            strBuilder.Append("%[-]");

            string extraText = strBuilder.ToString();

            // SocketCarve shows the lapis count in the gold row instead of the probability.
            setGoldProbability(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.SocketCarve ? "[e7e93c]" + labelLapisCount.text : extraText);
        }
        else
        {
            // EnhanceSuccession shows material counts, and setCashValue runs again so finalCash
            // picks up the cashValue just computed.
            setGoldProbability(enhanceSuccessionMaterialCountByGold.ToString());
            setCashProbability(enhanceSuccessionMaterialCountByCash.ToString());
            setCashValue(cashValue.ToString());
        }

        setGoldValue(goldValue.ToString());
        // The material name gets the same grade prefix as the item name but no enhance level.
        labelMaterialName.text = StaticFunctions.GetColorItemGrade(selectedMaterialData.itemData.Grade) + (string)selectedMaterialData.itemData.Name;
    }

    /// <summary>
    /// Both panels get the same originalStatus: the current panel shows currentStatus in CURRENT
    /// mode and the next panel shows nextStatus in NEXT mode.
    /// </summary>
    public void OnSetEnhanceChangeAbillityInfo(StaticData.ClassData.Status originalStatus, StaticData.ClassData.Status currentStatus, StaticData.ClassData.Status nextStatus)
    {
        EnhanceChangeAbillityInfo.OnSetChangeAbillityData(null, originalStatus, currentStatus, global::EnhanceChangeAbillityInfo.DisplayType.CURRENT);
		EnhanceChangeAbillityInfoNext.OnSetChangeAbillityData(null, originalStatus, nextStatus, global::EnhanceChangeAbillityInfo.DisplayType.NEXT);
    }

    public void OnSetReidentifyChangeAbillityInfo(SlotData _slotData)
    {
        EnhanceChangeAbillityInfo.OnSetReidentifyChangeAbillityData(_slotData);
    }

    public void OnSetRevaluationChangeAbillityInfo(SlotData _slotData)
    {
        EnhanceChangeAbillityInfo.OnSetRevaluationChangeAbillityData(_slotData);
    }

    /// <summary>
    /// Hides the level-info button and all ability panels, then shows the ones the tab uses.
    /// Enhance shows both ability panels and the info button, and Reidentify and Revaluation show
    /// the reidentify section with the current panel. EnhanceSuccession and SocketCarve leave
    /// everything hidden.
    /// </summary>
    public void OnSetEnhanceSelectedEnable()
    {
        buttonEnhanceLevelInfo.SetActive(false);
        ChangingAbillityReidentify.SetActive(false);
        EnhanceChangeAbillityInfo.gameObject.SetActive(false);
		EnhanceChangeAbillityInfoNext.gameObject.SetActive(false);

	   switch (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType)
       {
            case UIEnhanceManager.TabMenuType.Enhance:
                buttonEnhanceLevelInfo.SetActive(true);
				EnhanceChangeAbillityInfo.gameObject.SetActive(true);
				EnhanceChangeAbillityInfoNext.gameObject.SetActive(true);
				break;
            case UIEnhanceManager.TabMenuType.Reidentify:
                ChangingAbillityReidentify.SetActive(true);
                EnhanceChangeAbillityInfo.gameObject.SetActive(true);
                break;
            case UIEnhanceManager.TabMenuType.Revaluation:
                ChangingAbillityReidentify.SetActive(true);
                EnhanceChangeAbillityInfo.gameObject.SetActive(true);
                break;
            case UIEnhanceManager.TabMenuType.EnhanceSuccession:
                break;
        }
    }

    public void OnSetResultItemEnable(bool isEnable)
    {
        enhanceSuccessionItemByGold.SetActive(isEnable);
        enhanceSuccessionItemByCash.SetActive(isEnable);
    }

    /// <summary>
    /// Shows the gold and cash succession outcomes and does nothing unless both are given. Names
    /// get " +N" only above level 0, so level 0 gives the bare name and level 6 ends in " +6".
    /// </summary>
    public void OnSetResultEnhanceSuccessionItem(SlotData goldItem, SlotData cashItem)
    {
        if(goldItem == null || cashItem == null)
        {
            return;
        }

        OnSetResultItemEnable(true);

        StringBuilder builder = new StringBuilder();
        enhanceSuccessionItemByGold.GetComponent<ItemSlot>().SetItemSlotInfo(goldItem);
        enhanceSuccessionItemByCash.GetComponent<ItemSlot>().SetItemSlotInfo(cashItem);

        if(goldItem.enhanceLevel <= 0)
        {
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(goldItem.itemData.Grade));
            builder.Append((string)goldItem.itemData.Name);
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.labelResultEnhanceSuccessionGold.text = builder.ToString();
        }
        else
        {
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(goldItem.itemData.Grade));
            builder.Append((string)goldItem.itemData.Name);
            builder.Append(" +");
            builder.Append((int)goldItem.enhanceLevel);
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.labelResultEnhanceSuccessionGold.text = builder.ToString();
        }

        if(cashItem.enhanceLevel <= 0)
        {
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(cashItem.itemData.Grade));
            builder.Append((string)cashItem.itemData.Name);
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.labelResultEnhanceSuccessionCash.text = builder.ToString();
        }
        else
        {
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(cashItem.itemData.Grade));
            builder.Append((string)cashItem.itemData.Name);
            builder.Append(" +");
            builder.Append((int)cashItem.enhanceLevel);
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.labelResultEnhanceSuccessionCash.text = builder.ToString();
        }

    }

    /// <summary>
    /// Needs both of the manager's selections; otherwise it returns with every cost field
    /// unchanged. It does not update finalCash, so a caller runs setCashValue afterwards, as
    /// OnShowEnhanceConfirmGold does.
    /// </summary>
    public void OnSetEnhanceSuccessionCost()
    {
        if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedItemData == null || 
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedMaterialData == null)
        {
            return;
        }

        SlotData.EnhanceSuccessionCostInfo tempCost = SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedItemData.GetEnhanceSuccessionCost(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedMaterialData.itemData);
        enhanceSuccessionMaterialCountByGold = tempCost.GoldMaterial;
        enhanceSuccessionMaterialCountByCash = tempCost.CashMaterial;
        goldValue = tempCost.Gold;
        cashValue = tempCost.Cash;

        setGoldProbability(tempCost.GoldMaterial.ToString());
        setCashProbability(tempCost.CashMaterial.ToString());
    }

    /// <summary>
    /// Opens the level-info panel and has the current ability panel fill it; OnHideEnhanceLevelInfo
    /// only hides it.
    /// </summary>
    public void OnShowEnhanceLevelInfo()
    {
        ChangingAbillityEnhanceLevel.SetActive(true);
        EnhanceChangeAbillityInfo.OnSetEnhanceLevelInfo();
    }

    public void OnHideEnhanceLevelInfo()
    {
        ChangingAbillityEnhanceLevel.SetActive(false);
    }

    /// <summary>
    /// Two-button layout: shows the numbered gold and cash buttons with their probability rows,
    /// hides the unnumbered ones, the ticket and socket carve buttons and the method picker, and
    /// clears warnings.
    /// </summary>
    public void SetTwoButtonMode()
    {
        GoldButton.probability.SetActive(false);
        GoldButton2.probability.SetActive(true);

        CashButton.probability.SetActive(false);
        CashButton2.probability.SetActive(true);

        TicketButton.SetActive(false);

        GoldButton.gameObject.SetActive(false);
        GoldButton2.gameObject.SetActive(true);

        CashButton.gameObject.SetActive(false);
        CashButton2.gameObject.SetActive(true);

        SocketCarveButton.SetActive(false);

        SelectEnhanceMethod.SetActive(false);

        setWarningActive(false);
    }

    /// <summary>
    /// Three-button layout with the ticket button and method picker. Reidentify and Revaluation
    /// hide the probability rows and set the picker text, and Reidentify also writes its warning
    /// text while the warning stays hidden. The ticket label is set to the owned ticket count,
    /// which the item setter later replaces with the requirement.
    /// </summary>
    public void SetThreeButtonMode(UIEnhanceManager.TabMenuType tabType)
    {
        bool isProbability = true;
        switch (tabType)
        {
            case UIEnhanceManager.TabMenuType.Reidentify:
                labelSelectEnhance.text = Locale.Locale.Localize("UI.Enhance.SelectReidentify");
                setWarningLabel(Locale.Locale.Localize("UI.Enhance.ReidentifyTicketWarning"));
                isProbability = false;
                break;
            case UIEnhanceManager.TabMenuType.Revaluation:
                labelSelectEnhance.text = Locale.Locale.Localize("UI.Enhance.SelectRevaluation");
                isProbability = false;
                break;
        }

        GoldButton.probability.SetActive(isProbability);
        GoldButton2.probability.SetActive(false);

        CashButton.probability.SetActive(isProbability);
        CashButton2.probability.SetActive(false);

        TicketButton.SetActive(true);

        GoldButton.gameObject.SetActive(true);
        GoldButton2.gameObject.SetActive(false);

        CashButton.gameObject.SetActive(true);
        CashButton2.gameObject.SetActive(false);

        SocketCarveButton.SetActive(false);

        SelectEnhanceMethod.SetActive(true);

        setWarningActive(false);

        labelTicketValue.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount(StaticData.Constants.ITEM_REIDENTIFY_REVALUATION_TICKET).ToString();
    }

    /// <summary>
    /// Copies the current text of the gold, cash and ticket labels plus the owned MaoCoin count
    /// into the MaoCoin controller, so it shows whatever those labels hold at the moment of the
    /// call.
    /// </summary>
    public void SetMaoCoinRevaluationMode()
    {
        maoRevaluationController.Init(GoldButton.labelValue.text, GoldButton.labelProbability.text, labelTicketValue.text, CashButton.labelValue.text, CashButton.labelProbability.text, SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(StaticData.StaticdataConstants.MAO_COIN).ToString());
    }

    /// <summary>
    /// Returns the localized names of the five gems other than the item's current socket type, one
    /// per line with a trailing newline. A Topaz socket gives Ruby, Emerald, Sapphire and Onyx; a
    /// type that is not among the five leaves all five in the list.
    /// </summary>
    private string getSocketCarveAvailability()
    {
        List<string> tempText = new List<string>();
        tempText.Add("Ruby");
        tempText.Add("Emerald");
        tempText.Add("Topaz");
        tempText.Add("Sapphire");
        tempText.Add("Onyx");

        if(tempText.Contains(selectedItemData.gemSocketType.ToString()))
        {
            tempText.Remove(selectedItemData.gemSocketType.ToString());
        }

        for (int i = 0; i < tempText.Count; i++)
        {
            tempText[i] = "UI.Enhance.SocketCarve." + tempText[i];
        }

        StringBuilder tempBuilder = new StringBuilder();

        foreach (string str in tempText)
        {
            tempBuilder.Append(Locale.Locale.Localize(str));
            tempBuilder.Append("\n");
        }

        return tempBuilder.ToString();
    }

    /// <summary>
    /// Writes the cost text to both cash buttons, resets the two-button discount display and sets
    /// finalCash. In the Enhance tab with enhanceCount above 0, CashButton2 shows a discount and
    /// finalCash becomes the discounted amount; otherwise finalCash equals cashValue. It reads
    /// selectedItemData, so an item must be set before it is called.
    /// </summary>
    private void setCashValue(string text)
    {
        CashButton.labelValue.text = text;
        CashButton2.labelValue.text = text;

        CashButton2.Init();
        finalCash = cashValue;

        if (selectedItemData.enhanceCount > 0 && SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance)
        {
            CashButton2.SetDiscount(selectedItemData.enhanceCount, CashValue);
            finalCash = StaticFunctions.GetDiscountedCash(selectedItemData.enhanceCount, CashValue);
        }
    }

    /// <summary>
    /// The probability helpers write to both layouts and to the MaoCoin controller so all three
    /// stay in step.
    /// </summary>
    private void setCashProbability(string text)
    {
        CashButton.labelProbability.text = text;
        CashButton2.labelProbability.text = text;
        maoRevaluationController.CashButton.labelProbability.text = text;
    }

    private void setCashProbabilityTitle(string text)
    {
        CashButton.labelProbabilityTitle.text = text;
        CashButton2.labelProbabilityTitle.text = text;
        maoRevaluationController.CashButton.labelProbabilityTitle.text = text;
    }

    /// <summary>
    /// Unlike setCashValue, this also writes the MaoCoin controller's gold value.
    /// </summary>
    private void setGoldValue(string text)
    {
        GoldButton.labelValue.text = text;
        GoldButton2.labelValue.text = text;
        maoRevaluationController.GoldButton.labelValue.text = text;
    }

    private void setGoldProbability(string text)
    {
        GoldButton.labelProbability.text = text;
        GoldButton2.labelProbability.text = text;
        maoRevaluationController.GoldButton.labelProbability.text = text;
    }

    private void setGoldProbabilityTitle(string text)
    {
        GoldButton.labelProbabilityTitle.text = text;
        GoldButton2.labelProbabilityTitle.text = text;
        maoRevaluationController.GoldButton.labelProbabilityTitle.text = text;
    }

    /// <summary>
    /// Passing true activates every lock object for the gold buttons; false deactivates them all.
    /// </summary>
    public void setGoldButtonLock(bool isLock)
    {
        foreach (GameObject obj in goldLockList)
        {
            obj.SetActive(isLock);
        }
    }
    public void setCashButtonLock(bool isLock)
    {
        foreach (GameObject obj in cashLockList)
        {
            obj.SetActive(isLock);
        }
    }

    /// <summary>
    /// Writes the same text to every warning label; visibility is controlled separately by
    /// setWarningActive.
    /// </summary>
    public void setWarningLabel(string txt)
    {
        foreach (UILabel lbl in warningLabelList)
        {
            lbl.text = txt;
        }
    }

    public void setWarningActive(bool isActive)
    {
        foreach (GameObject obj in warningList)
        {
            obj.SetActive(isActive);
        }
    }

    /// <summary>
    /// In the Enhance tab, the back key also resets the manager's material filter to All and
    /// relabels the filter button before the base back handling runs.
    /// </summary>
    public override void BackKeyResponse()
    {
        if (SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.Enhance)
        {
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.materialFilterType = EnhanceMaterialPageListController.FilterType.All;
            SingletonMonoBehaviour<UIEnhanceManager>.Instance.enhanceMaterialPageList.labelChangeFilter.text = Locale.Locale.Localize("UI.ItemGrade.All");
        }

        base.BackKeyResponse();
    }
}
