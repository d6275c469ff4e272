/*
 * Drives the pet combine and pet enhance screen: Init picks the mode, PetSelected records the
 * target pet and writes its names, and MaterialSelected records the material and fills prices and
 * success rates. In enhance mode the target's grade and enhance level choose one of four enhance
 * sub-controllers, which receive the target, a lapis slot and, for ExSuperior pets, essence data.
 * Combine mode instead filters the result list to the next grade and prices the combine from
 * gamble box data. Calls must follow Init, then PetSelected, then MaterialSelected, since each
 * step reads state set by the one before.
 */
using UnityEngine;
using System;
using System.Text;

using StaticData;
using Lobby.Inventory;

public class UIPetCombineSelectMaterialController : MonoBehaviour
{
    /// <summary>
    /// Chosen by setEnhance from grade and enhance level; each value shows its own sub-controller.
    /// </summary>
    public enum EnhanceMode
    {
        NORMAL = 0,
        SUPERIOR_15,
        EXSUPERIOR_15,
        EXSUPERIOR_20,
    }

    public enum SelectMaterialType
    {
        Combine,
        Enhance
    }

    public PetManagementController    petManagementController;
    public PetListController      resultListController;
    public UILabel                   price;

    /// <summary>
    /// Shared by PetSelected and MaterialSelected; each use clears Length first.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    public UILabel darkEssenceLabel;
    public UILabel lightEssenceLabel;
    public UILabel natureEssenceLabel;

    public GameObject darkEssence;
    public GameObject lightEssence;
    public GameObject natureEssence;

    // Pet Management
    public GameObject combine;
    public GameObject combineAll;
    public GameObject enhance;

    // Pet Enhance
    public GameObject combineButtonLock;
    public GameObject enhanceGoldButtonLock;
    public GameObject enhanceCashButtonLock;
    public GameObject enhanceUltraButtonLock;

    public UILabel enhanceGoldPrice;
    public UILabel enhanceCashPrice;
    public UILabel enhanceGoldProbability;
    public UILabel enhanceCashProbability;
    public UILabel enhanceUltraProbability;

    public UILabel petNameCurrent;
    public UILabel petNameNext;

    public UILabel labelLapisCount;

    /// <summary>
    /// Gold cost of a combine, taken from the matching gamble box; Init resets it to 0 in combine
    /// mode.
    /// </summary>
    public int gamblePrice { get; set; }
    public int enhancePriceByGold { get; set; }
    public int enhancePriceByCash { get; set; }
    /// <summary>
    /// Lapis count needed for ultra enhance at the target's current level; set in PetSelected only
    /// when ultra enhance is available.
    /// </summary>
    public int enhanceRequiredLapis { get; set; }

    public bool IsEssenceEnough { get { return isEssenceEnough; } }
    public SlotData target { get { return targetData; } }
    public SlotData material { get { return materialData; } }

    public EnhanceChangeAbillityInfo enhanceChangeAbillityInfo;
    public EnhanceChangeAbillityInfo enhanceChangeAbillityInfoNext;

    public GameObject iconEnhanceUpEvent;

    public GameObject ChangingAbillityEnhanceLevel;
    public GameObject buttonNormalEnhance;
    public GameObject buttonUltraEnhance;
    public GameObject lapisInfo;

    public GameObject packageButton;

    public NormalEnhanceController normalEnhanceController;
    public Superior15EnhanceController superior15EnhanceController;
    public ExSuperior15EnhanceController exSuperior15EnhanceController;
    public ExSuperior20EnhanceController exSuperior20EnhanceController;

    /// <summary>
    /// Set from InventoryManager in PetSelected, then replaced by the current enhance controller's
    /// SetMaterial result in MaterialSelected; when true, the ultra button unlocks and its rate
    /// shows 100.
    /// </summary>
    private bool isUltraEnhance = false;
    /// <summary>
    /// Reset to false on every mode change; only the ExSuperior controllers' SetEssenceData can
    /// make it true.
    /// </summary>
    private bool isEssenceEnough = false;

    private SlotData targetData;
    private SlotData materialData;

    private SelectMaterialType selectMaterialType;

    /// <summary>
    /// Resets the screen for the given mode. Combine shows the result list with all pets sorted and
    /// hides essences; Enhance hides the list, shows essences, blanks prices and rates, and
    /// refreshes essence and lapis counts. Both lock the action buttons until a material is chosen.
    /// </summary>
    public void Init(SelectMaterialType type)
    {
        selectMaterialType = type;
        combineAll.SetActive(false);
        if (selectMaterialType == SelectMaterialType.Combine)
        {
            // Falls back to normal enhance mode so no higher-tier sub-controller stays visible,
            // passing whatever target is currently stored.
            setEnhance(null);
            combine.SetActive(true);
            enhance.SetActive(false);
            combineButtonLock.SetActive(true);
            resultListController.gameObject.SetActive(true);
            darkEssence.SetActive(false);
            lightEssence.SetActive(false);
            natureEssence.SetActive(false);
            resultListController.SetList(SingletonMonoBehaviour<UIPetManager>.Instance.totalPetList, StaticFunctions.PetSortFunction);
            price.text = string.Empty;
            gamblePrice = 0;
        }
        else
        {
            combine.SetActive(false);
            enhance.SetActive(true);
            enhanceGoldButtonLock.SetActive(true);
            enhanceCashButtonLock.SetActive(true);
            enhanceUltraButtonLock.SetActive(true);
            resultListController.gameObject.SetActive(false);

            darkEssence.SetActive(true);
            lightEssence.SetActive(true);
            natureEssence.SetActive(true);
            enhanceGoldPrice.text = string.Empty;
            enhanceCashPrice.text = string.Empty;
            enhanceGoldProbability.text = string.Empty;
            enhanceCashProbability.text = string.Empty;
            enhanceUltraProbability.text = string.Empty;
            UpdateEssenceAndLapis();
        }

        // The event rate is a percentage where 100 means no bonus; the icon appears only above it,
        // and the label shows the excess, e.g. 130 shows 30.
        iconEnhanceUpEvent.SetActive(SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate > 100.0f);
        if (iconEnhanceUpEvent.activeSelf)
        {
            
            // Searches child labels by name and stops at the first one called Label_EnhanceRateUp.
            var labels = iconEnhanceUpEvent.GetComponentsInChildren<UILabel>();
            foreach(var l in labels)
            {
                if(l.name == "Label_EnhanceRateUp")
                {
                    l.text = string.Format(Locale.Locale.Localize("UI.Event.EnhanceRateUp"), (SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate - 100).ToString());
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Maps a pet to an enhance mode: null or below +15 gives NORMAL; at +15 or more, ExSuperior
    /// pets give EXSUPERIOR_20 from +20 and EXSUPERIOR_15 below that, and other grades give
    /// SUPERIOR_15. For example an ExSuperior pet at +17 gives EXSUPERIOR_15.
    /// </summary>
    void setEnhance(SlotData pet)
    {
		if (pet == null) setEnhanceMode(EnhanceMode.NORMAL);
		else {
			if (pet.enhanceLevel >= 15) {
				if (pet.itemData.Grade == StaticData.ItemData.ItemGrade.ExSuperior) {
					if (pet.enhanceLevel >= 20) {
						setEnhanceMode (EnhanceMode.EXSUPERIOR_20);
					} else {
						setEnhanceMode (EnhanceMode.EXSUPERIOR_15);
					}
				} else {
					setEnhanceMode (EnhanceMode.SUPERIOR_15);
				}
			} else {
				setEnhanceMode (EnhanceMode.NORMAL);
			}
		}
    }

    /// <summary>
    /// Hides all four sub-controllers first so only the chosen mode's controller is initialized,
    /// then swaps between the normal and ultra enhance buttons; the package button appears only in
    /// normal mode.
    /// </summary>
    void setEnhanceMode(EnhanceMode mode)
    {
        normalEnhanceController.gameObject.SetActive(false);
        superior15EnhanceController.gameObject.SetActive(false);
        exSuperior15EnhanceController.gameObject.SetActive(false);
        exSuperior20EnhanceController.gameObject.SetActive(false);
        isEssenceEnough = false;
        if (mode == EnhanceMode.NORMAL)
        {
            normalEnhanceController.Init(targetData);
            buttonNormalEnhance.SetActive(true);
            buttonUltraEnhance.SetActive(false);
            packageButton.SetActive(true);
        }
        else
        {
            buttonNormalEnhance.SetActive(false);
            buttonUltraEnhance.SetActive(true);
            packageButton.SetActive(false);
            UpdateLapisCount();
            // Builds a lapis slot holding exactly enhanceRequiredLapis only when the inventory has
            // at least that many, otherwise null. E.g. needing 3 with 5 held gives a stack of 3;
            // with 2 held, or when 0 are needed, the slot is null.
            var ir = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo["LAPIS"];
            var slotInfo = new SlotData(ir);
            slotInfo.StackCount = InventoryManager.Instance.GetKeyCount("LAPIS") < enhanceRequiredLapis ? 0 : enhanceRequiredLapis;
            if (slotInfo.StackCount == 0) slotInfo = null;
            if (mode == EnhanceMode.SUPERIOR_15)
            {
                superior15EnhanceController.Init(targetData, slotInfo);
            }
            else if (mode == EnhanceMode.EXSUPERIOR_15)
            {
                exSuperior15EnhanceController.Init(targetData, slotInfo);
                // Only the ExSuperior modes check essences, and their result feeds
                // IsEssenceEnough.
                isEssenceEnough = exSuperior15EnhanceController.SetEssenceData(targetData);
            }
            else if (mode == EnhanceMode.EXSUPERIOR_20)
            {
                exSuperior20EnhanceController.Init(targetData, slotInfo);
                isEssenceEnough = exSuperior20EnhanceController.SetEssenceData(targetData);
            }
        }
    }

    /// <summary>
    /// Stores the target and writes its colored name, e.g. a +3 pet reads "Name +3" wrapped in its
    /// grade color and the closing [-] tag, while level 0 omits the suffix. It must run before
    /// MaterialSelected, which reads targetData.
    /// </summary>
    public void PetSelected(SlotData pet)
    {
        this.targetData = pet;

        builder.Length = 0;

        builder.Append(StaticFunctions.GetColorItemGrade(pet.itemData.Grade));
        builder.Append((string)pet.itemData.Name);
        if (pet.enhanceLevel > 0)
        {
            builder.Append(" +");
            builder.Append((int)pet.enhanceLevel);
        }
        builder.Append("[-]");

        petNameCurrent.text = builder.ToString();

        if (selectMaterialType == SelectMaterialType.Combine)
        {
            // Combine results are one grade up: Superior maps to grade value 5 and any other grade
            // to its value plus one; two specific Superior pet IDs are excluded from the
            // candidates.
            var grade = (StaticData.ItemData.ItemGrade)((pet.itemData.Grade == StaticData.ItemData.ItemGrade.Superior) ? 5 : (int)pet.itemData.Grade + 1);
            resultListController.Reset((SlotData obj) =>
            {
                return obj.itemData.Grade == grade && obj.itemData.Id != "Pet_008_Superior" && obj.itemData.Id != "Pet_009_Superior";
            });
            petNameNext.enabled = false;
            combineAll.SetActive(true);
        }
        else
        {
            petNameNext.enabled = true;

            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(pet.itemData.Grade));
            builder.Append((string)pet.itemData.Name);
            builder.Append(" +");
            builder.Append((int)pet.enhanceLevel + 1);
            builder.Append("[-]");
            petNameNext.text = builder.ToString();

            // The lapis requirement comes from the target grade's step list at its current level,
            // e.g. a +16 pet reads step 16; it must be set before setEnhance builds the lapis
            // slot.
            isUltraEnhance = InventoryManager.Instance.CanUltraPetEnhance(pet.UniqueId);
            if (isUltraEnhance)
            {
                var petEnhanceSteps = StaticData.StaticDataManager.Instance.petEnhancementData[pet.itemData.Grade.ToString()].enhancementStepList;
                enhanceRequiredLapis = Convert.ToInt32(petEnhanceSteps[pet.enhanceLevel].lapis);
            }
        }
        setEnhance(pet);
    }

    /// <summary>
    /// Stores the material and passes it to the current enhance controller, whose result decides
    /// ultra enhance. Combine mode unlocks the combine button and prices it; enhance mode unlocks
    /// the gold and cash buttons and fills prices and rates.
    /// </summary>
    public void MaterialSelected(SlotData _slotInfo)
    {
        materialData = _slotInfo;
        isUltraEnhance = petManagementController.currentEnhanceController.SetMaterial(materialData);
        if (selectMaterialType == SelectMaterialType.Combine)
        {
            combineButtonLock.SetActive(false);
            // The box ID joins PetCombineBox_ with the material grade name; a matching box sets
            // gamblePrice and the "Combine : amount" label.
            foreach (GambleBox t in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList)
            {
                if (t.Id == "PetCombineBox_" + materialData.itemData.Grade.ToString())
                {
                    gamblePrice = t.RequiredGold;

                    builder.Length = 0;
                    builder.Append(Locale.Locale.Localize("UI.Combine.Combine"));
                    builder.Append(" : ");
                    builder.Append(Locale.Locale.GetFormattedNumber(t.RequiredGold));

                    price.text = builder.ToString();
                }
            }
        }
        else
        {
            enhanceGoldButtonLock.SetActive(false);
            enhanceCashButtonLock.SetActive(false);

            // Prices come from the target grade's steps at its level; past the last step nothing
            // is updated.
            var stepList = StaticData.StaticDataManager.Instance.petEnhancementData[targetData.itemData.Grade.ToString()].enhancementStepList;
            if (targetData.enhanceLevel < stepList.Count)
            {
                enhancePriceByGold = Convert.ToInt32(stepList[targetData.enhanceLevel].gold);
                enhancePriceByCash = Convert.ToInt32(stepList[targetData.enhanceLevel].cash);

                enhanceCashPrice.text = enhancePriceByCash.ToString();
                enhanceGoldPrice.text = Locale.Locale.GetFormattedNumber(enhancePriceByGold);
            }

            // Success rates come from the material grade's steps, still indexed by the target's
            // level.
            stepList = StaticData.StaticDataManager.Instance.petEnhancementData[materialData.itemData.Grade.ToString()].enhancementStepList;
            if (targetData.enhanceLevel < stepList.Count)
            {
                // Example: probability 0.35 with cashProbabilityRate 0.5 gives origin 35 and
                // buffed 52.5, floored to gold 35 and cash 52; each is capped at 100.
                var origin = (stepList[targetData.enhanceLevel].probability * 100.0f);
                var buffed = (stepList[targetData.enhanceLevel].probability * 100.0f * (1.0f + StaticData.StaticDataManager.Instance.petEnhancementData[materialData.itemData.Grade.ToString()].cashProbabilityRate));
                int gold = Mathf.FloorToInt(origin);
			    int cash = Mathf.FloorToInt(buffed);
				gold = gold > 100 ? 100 : gold;
				cash = cash > 100 ? 100 : cash;
                // During an event each rate shows its base value plus an event extra of origin or
                // buffed times (rate - 100) / 100, truncated; e.g. origin 35 at rate 150 adds 17.
                if (SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate > 100.0f)
                {
                    var sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
                    var equal = (int)(origin * (SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate - 100) / 100);

                    sb.Length = 0;
                    sb.Append("[E6E83C]");
                    sb.Append(string.Format(Locale.Locale.Localize("UI.Pet.Management.Enhance.ProbalilityEvent"), gold.ToString(), equal.ToString()));
                    enhanceGoldProbability.text = sb.ToString();

                    sb.Length = 0;
                    sb.Append("[FE3CF3]");
                    equal = (int)(buffed * (SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate - 100) / 100);
                    sb.Append(string.Format(Locale.Locale.Localize("UI.Pet.Management.Enhance.ProbalilityEvent"), cash.ToString(), equal.ToString()));
                    enhanceCashProbability.text = sb.ToString();
                    
                }
                else
                {
                    enhanceGoldProbability.text = string.Format(Locale.Locale.Localize("UI.Pet.Management.Enhance.Probalility"), gold.ToString());
                    enhanceCashProbability.text = string.Format(Locale.Locale.Localize("UI.Pet.Management.Enhance.Probalility"), cash.ToString());
                }

                // Ultra enhance shows a fixed 100 and unlocks its button.
                if (isUltraEnhance)
                {
                    enhanceUltraButtonLock.SetActive(false);
		            enhanceUltraProbability.text = string.Format(Locale.Locale.Localize("UI.Pet.Management.Enhance.Probalility"), "100");
                }
            }
        }
    }

    public void MaterialDeselected()
    {
        petManagementController.currentEnhanceController.DeselectMaterial();

        combineButtonLock.SetActive(true);

        price.text = string.Empty;
    }

    /// <summary>
    /// At level 0 the current panel compares original with current status; otherwise it compares
    /// original with next, as the next panel always does.
    /// </summary>
    public void ResultPetEnhanceData(ClassData.Status originalStatus, ClassData.Status currentStatus, ClassData.Status nextStatus)
    {
        if (UIPetManager.Instance.selectedPet.enhanceLevel == 0)
            enhanceChangeAbillityInfo.OnSetChangeAbillityData(UIPetManager.Instance.selectedPet, originalStatus, currentStatus, EnhanceChangeAbillityInfo.DisplayType.CURRENT);
        else
            enhanceChangeAbillityInfo.OnSetChangeAbillityData(UIPetManager.Instance.selectedPet, originalStatus, nextStatus, EnhanceChangeAbillityInfo.DisplayType.CURRENT);

        enhanceChangeAbillityInfoNext.OnSetChangeAbillityData(UIPetManager.Instance.selectedPet, originalStatus, nextStatus, EnhanceChangeAbillityInfo.DisplayType.NEXT);
    }

    public void OnShowEnhanceLevelInfo()
    {
        ChangingAbillityEnhanceLevel.SetActive(true);
        enhanceChangeAbillityInfo.OnSetEnhanceLevelInfo();
    }

    public void OnHideEnhanceLevelInfo()
    {
        ChangingAbillityEnhanceLevel.SetActive(false);
    }

    public void UpdateLapisCount()
    {
        labelLapisCount.text = InventoryManager.Instance.GetKeyCount("LAPIS").ToString();
    }

    public void OnShowLapisInfo()
    {
        lapisInfo.SetActive(true);
    }

    public void OnCloseLapisInfo()
    {
        lapisInfo.SetActive(false);
    }

    /// <summary>
    /// Refreshes essence counts and rebuilds the lapis slot by the same rule as setEnhanceMode,
    /// then hands it to the first active higher-tier controller in order; the ExSuperior
    /// controllers also recheck essences.
    /// </summary>
    public void UpdateEssenceAndLapis()
    {
        darkEssenceLabel.text = Locale.Locale.GetFormattedNumber(InventoryManager.Instance.GetCharacterTicketCount("DarkEssence"));
        lightEssenceLabel.text = Locale.Locale.GetFormattedNumber(InventoryManager.Instance.GetCharacterTicketCount("LightEssence"));
        natureEssenceLabel.text = Locale.Locale.GetFormattedNumber(InventoryManager.Instance.GetCharacterTicketCount("NatureEssence"));

        var ir = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo["LAPIS"];
        var slotInfo = new SlotData(ir);
        slotInfo.StackCount = InventoryManager.Instance.GetKeyCount("LAPIS") < enhanceRequiredLapis ? 0 : enhanceRequiredLapis;
        if (slotInfo.StackCount == 0) slotInfo = null;

        if (superior15EnhanceController.gameObject.activeSelf)
        {
            superior15EnhanceController.SetLapisData(slotInfo);
        }
        else if (exSuperior15EnhanceController.gameObject.activeSelf)
        {
            exSuperior15EnhanceController.SetLapisData(slotInfo);
            isEssenceEnough = exSuperior15EnhanceController.SetEssenceData(targetData);
        }
        else if (exSuperior20EnhanceController.gameObject.activeSelf)
        {
            exSuperior20EnhanceController.SetLapisData(slotInfo);
            isEssenceEnough = exSuperior20EnhanceController.SetEssenceData(targetData);
        }
    }

    /// <summary>
    /// Tells the pet info view to hide its slot background while this panel is open; OnDisable
    /// restores it, skipping the message when UIPetManager is not initialized.
    /// </summary>
    void OnEnable()
    {
        SingletonMonoBehaviour<UIPetManager>.Instance.petInfo.QuietSendMessage("ActiveSlotBg", MessageData.Data("isActive", false));
    }

    void OnDisable()
    {
        if (SingletonMonoBehaviour<UIPetManager>.IsInit)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.petInfo.QuietSendMessage("ActiveSlotBg", MessageData.Data("isActive", true));
        }
    }
}
