/*
 * A popup that combines an ExSuperior pet from two pets, paid for with essence and gold. One is a
 * +25 pet of the species named in the ExSuperior pet's combine info; the other is a different +25
 * Superior pet. Init looks up the combine info, fills the window with placeholders and costs,
 * lists candidate main pets and refreshes the essence counts. SelectPet steps through
 * ManufactureState. The first pick sets the main pet and switches the list to materials; later
 * picks set or replace the material and enable the button. Manufacture checks essence, then gold,
 * and only then requests the combine.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Lobby.Inventory;
using StaticData;

public class ExSuperiorPetManufacture: PopupWindow
{
    /// <summary>
    /// Tells which slot the next SelectPet fills. NONE awaits the main pet and MAIN_PET awaits the
    /// material. MATERIAL_PET means both are set, and further picks replace the material.
    /// </summary>
    public enum ManufactureState
    {
        NONE,
        MAIN_PET,
        MATERIAL_PET,
    }

    public ExSuperiorPetController parentPage;
    public PetListController petListController;
    public GameObject mainPetShadow;
    public GameObject helpPopup;
    public GameObject petTablePopup;

    public ItemSlot mainPet;
    public EssenceItemSlot essence;
    public ItemSlot materialPet;
    public ItemSlot expectedPet;

    public UILabel mainPetLabel;
    public UILabel essenceLabel;
    public UILabel materialPetLabel;
    public UILabel darkEssenceLabel;
    public UILabel lightEssenceLabel;
    public UILabel natureEssenceLabel;
    public UILabel expectedPetNameLabel;
    public UILabel inventoryCountLabel;
    public UILabel manufactureGoldLabel;
    public UILabel skillLabel1;
    public UILabel skillLabel3;
    public UILabel mainPetHelpLabel;
    public UILabel helpLabel;
    
    public List<UILabel> petTableNameLabelList;
    public List<UILabel> petTableSkillLabelList;

    public UIButton manufactureButton;

    private ManufactureState state;
    private UIPetManager.ExSuperiorPetCombineInfo exSuperiorPetInfo;
    private SlotData exSuperiorPet;
    /// <summary>
    /// Caches the result of essence.SetEssenceData. Manufacture reads it, so UpdateEssence has to
    /// run after the owned essence counts change.
    /// </summary>
    private bool isEssenceEnough;

    private StringBuilder builder = new StringBuilder();

    public void Init(SlotData exSuperiorPet)
    {
        state = ManufactureState.NONE;
        this.exSuperiorPet = exSuperiorPet;
        // Find returns null when no entry matches the pet's item id. Everything after this reads
        // exSuperiorPetInfo, so an entry must exist.
        exSuperiorPetInfo = SingletonMonoBehaviour<UIPetManager>.Instance.GetExSuperiorPetCombineInfoList().Find((o) => { return o.petId == exSuperiorPet.itemData.Id; });
        gameObject.SetActive(true);

        setManufactureButtonState(false);
        // Order matters. setManufactureInfo puts the placeholder in mainPet and sets
        // expectedPetNameLabel, and the help text built by setMainPetList reads both.
        setManufactureInfo();
        setMainPetList();
        UpdateEssence();
    }

    void setManufactureInfo()
    {
        mainPet.SetItemSlotInfo(new SlotData(exSuperiorPetInfo.requiredPetId));
        // The placeholder shows the required species at +25, with the label "Name+25" in Superior
        // color. The same text is inserted into the main-pet help.
        mainPet.SetEnhance(25);
        mainPetShadow.SetActive(true);
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(StaticData.ItemData.ItemGrade.Superior));
        builder.Append(mainPet.itemSlotInfo.itemData.Name);
        builder.Append("+25");
        builder.Append("[-]");
        mainPetLabel.text = builder.ToString();
        mainPetHelpLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.ExSuperior.MainPet.Help"), builder.ToString());
        materialPet.SetItemNull();
        materialPetLabel.text = Locale.Locale.Localize("UI.Pet.ExSuperior.Enhanced25");
        isEssenceEnough = essence.SetEssenceData(exSuperiorPet, exSuperiorPetInfo.requirdEssenceCount);

        // Only these three names select a label format; any other value leaves essenceLabel
        // unchanged.
        if(exSuperiorPetInfo.requiredEssence == "DarkEssence")
        {
            essenceLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.Essence.Dark"), exSuperiorPetInfo.requirdEssenceCount);
        }
        else if(exSuperiorPetInfo.requiredEssence == "LightEssence")
        {
            essenceLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.Essence.Light"), exSuperiorPetInfo.requirdEssenceCount);
        }
        else if(exSuperiorPetInfo.requiredEssence == "NatureEssence")
        {
            essenceLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.Essence.Nature"), exSuperiorPetInfo.requirdEssenceCount);
        }

        expectedPet.SetItemSlotInfo(exSuperiorPet);
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(StaticData.ItemData.ItemGrade.ExSuperior));
        builder.Append("[");
        builder.Append(Locale.Locale.Localize("UI.Pet.ExSuperior.Grade"));
        builder.Append("] ");
        builder.Append(exSuperiorPet.itemData.Name);
        builder.Append("[-]");
        expectedPetNameLabel.text = builder.ToString();

        // Skill names are joined with newlines, with none added after the last index. Skills
        // missing from the Item table are left out. With no skills, skillLabel1 keeps its previous
        // text.
        if (exSuperiorPet.itemData.ItemSkillList.IsNullOrEmpty() == false)
        {
            builder.Length = 0;
            for (int i=0; i<exSuperiorPet.itemData.ItemSkillList.Count; i++)
            {
                var itemSkill = exSuperiorPet.itemData.ItemSkillList[i];
                var skillData = StaticData.StaticDataManager.Instance.skill["Item"];
                if (skillData != null && !skillData.empty)
                {
                    var skill = skillData[itemSkill.skillId];
                    if (skill != null)
                    {
                        builder.Append(Locale.Locale.Localize(skill.nameId));
                        if(i<exSuperiorPet.itemData.ItemSkillList.Count-1)
                            builder.Append("\n");
                    }
                }
            }
            skillLabel1.text = builder.ToString();
        }
        // This stays a placeholder until setThirdSkill shows the chosen material's sub skill.
        skillLabel3.text = Locale.Locale.Localize("UI.Pet.ExSuperior.Skill");

        manufactureGoldLabel.text = Locale.Locale.GetFormattedNumber(exSuperiorPetInfo.requiredGold);
    }

    void setMainPetList()
    {
        var list = new List<SlotData>();
        foreach (var pet in InventoryManager.Instance.GetAllPetList())
        {
            // Main candidates are owned pets of the required item id at exactly +25. Equipped and
            // locked states are not checked here.
            if (exSuperiorPetInfo.requiredPetId == pet.itemData.Id && pet.enhanceLevel == 25)
            {   
                list.Add(pet);
            }
        }
        setInventoryLabel(list.Count);
        petListController.SetMode(PetListController.Mode.EXSUPERIOR);
        petListController.ChangeDisplay(4, 2);
        petListController.SetList(list, StaticFunctions.SortGeneralItem);

        if (list.IsNullOrEmpty())
        {
            setMainPetHelp();
        }
        else
        {
            helpPopup.SetActive(false);
        }

        SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
    }

    void setMaterialPetList()
    {
        var list = new List<SlotData>();
        foreach (var pet in InventoryManager.Instance.GetAllPetList())
        {
            // Materials are unequipped, unlocked, non-special Superior pets at +25 whose item id
            // differs from the main pet's. This excludes every pet of the main pet's species, not
            // just the chosen one.
            if (pet.itemData.Grade == StaticData.ItemData.ItemGrade.Superior && pet.enhanceLevel == 25  &&
                mainPet.itemSlotInfo.itemData.Id != pet.itemData.Id && pet.IsPetSpecialType() == false
                && pet.IsEquipped == false && pet.isLock == false)
            {
                list.Add(pet);
            }
        }
        setInventoryLabel(list.Count);
        petListController.SetList(list, StaticFunctions.SortGeneralItem);
        if (list.IsNullOrEmpty())
        {
            setSubPetHelp();
        }
        else
        {
            helpPopup.SetActive(false);
        }

        SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
    }

    void setMainPetHelp()
    {
        helpPopup.SetActive(true);
        builder.Length = 0;
        builder.Append("[C7A244FF]");
        builder.Append(mainPet.itemSlotInfo.itemData.Name);
        builder.Append(" + 25");
        builder.Append("[-]");
        // Reads expectedPetNameLabel and mainPet, so it depends on setManufactureInfo having run
        // first.
        helpLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.ExSuperior.Help.Main"), expectedPetNameLabel.text, builder.ToString());
    }

    void setSubPetHelp()
    {
        helpPopup.SetActive(true);
        helpLabel.text = Locale.Locale.Localize("UI.Pet.ExSuperior.Help.Sub");
    }

    void setInventoryLabel(int count)
    {
        builder.Length = 0;
        builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
        builder.Append(" : ");
        builder.Append(count);
        inventoryCountLabel.text = builder.ToString();
    }

    /// <summary>
    /// The pet is not checked here; only the lists built above filter what is offered.
    /// </summary>
    public void SelectPet(SlotData pet)
    {
        switch (state)
        {
            case ManufactureState.NONE:
                // The chosen pet replaces the placeholder, and the shadow is hidden before the
                // list switches to material candidates.
                mainPet.SetItemSlotInfo(pet);
                mainPetShadow.SetActive(false);
                setMaterialPetList();
                state = ManufactureState.MAIN_PET;
                break;
            case ManufactureState.MAIN_PET:
                materialPet.SetItemSlotInfo(pet);
                state = ManufactureState.MATERIAL_PET;
                setThirdSkill(pet);
                // The button is first enabled here, once a material is set.
                setManufactureButtonState(true);
                break;
            // Re-picking replaces the material and refreshes the third-skill label without
            // changing state.
            case ManufactureState.MATERIAL_PET:
                materialPet.SetItemSlotInfo(pet);
                setThirdSkill(pet);
                setManufactureButtonState(true);
                break;
        }
    }

    void setThirdSkill(SlotData materialPet)
    {
        builder.Length = 0;
        builder.Append("[F9FB8DFF]");
        // nameId is a Locale, which turns into its localized text when appended. This assumes a
        // skill exists for ItemSubSkill.
        builder.Append(StaticData.StaticDataManager.Instance.skill["Item"][materialPet.itemData.ItemSubSkill].nameId);
        skillLabel3.text = builder.ToString();
    }

    void setManufactureButtonState(bool isEnable)
    {
        // The collider is toggled along with the look, so a disabled button also stops receiving
        // clicks.
        manufactureButton.GetComponent<BoxCollider>().enabled = isEnable;
        if (isEnable)
        {
            manufactureButton.SetState(UIButtonColor.State.Normal, false);
        }
        else
        {
            manufactureButton.SetState(UIButtonColor.State.Disabled, false);
        }
    }

    public override void Hide()
    {
        base.Hide();
        parentPage.SetActive(true);
        parentPage.petListController.ChangeDisplay(4, 4);
        parentPage.Activated();
    } 

    public void Manufacture()
    {
        // Essence is checked before gold, so when both are short only the essence popup appears.
        // If requiredEssence matches none of the three names, the essence shortfall is passed over
        // and the gold check runs.
        if (isEssenceEnough == false)
        {
            if (exSuperiorPetInfo.requiredEssence == "DarkEssence")
            {
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughDarkEssence;
                SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnough.DarkEssence"));
                return;
            }
            else if (exSuperiorPetInfo.requiredEssence == "LightEssence")
            {
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughLightEssence;
                SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnough.LightEssence"));
                return;
            }
            else if (exSuperiorPetInfo.requiredEssence == "NatureEssence")
            {
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughNatureEssence;
                SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnough.NatureEssence"));
                return;
            }
        }

        if (PlayerManager.Instance.gold < exSuperiorPetInfo.requiredGold)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughRequestGold;
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
            return;
        }

        // Sends the unique ids of the selected main pet and material pet.
        InventoryManager.Instance.RequestCombinePet(mainPet.itemSlotInfo.UniqueId, materialPet.itemSlotInfo.UniqueId);
    }

    public void UpdateEssence()
    {
        // Refreshes the three owned counts and recomputes isEssenceEnough, the flag that
        // Manufacture reads.
        darkEssenceLabel.text = Locale.Locale.GetFormattedNumber(InventoryManager.Instance.GetCharacterTicketCount("DarkEssence"));
        lightEssenceLabel.text = Locale.Locale.GetFormattedNumber(InventoryManager.Instance.GetCharacterTicketCount("LightEssence"));
        natureEssenceLabel.text = Locale.Locale.GetFormattedNumber(InventoryManager.Instance.GetCharacterTicketCount("NatureEssence"));
        isEssenceEnough = essence.SetEssenceData(exSuperiorPet, exSuperiorPetInfo.requirdEssenceCount);
    }

    public void ShowPetTable()
    {
        petTablePopup.SetActive(true);
        int count = 0;
        builder.Length = 0;
        var builder2 = new StringBuilder();
        // Fills one row per Superior pet item in itemInfo's enumeration order. count indexes both
        // label lists, so each list needs at least as many entries as there are such items.
        foreach(var data in StaticDataManager.Instance.itemInfo.Values)
        {
            if(data.EquipInfo.Part == ItemData.Equip.PartType.PET && data.Grade == ItemData.ItemGrade.Superior)
            {
                petTableNameLabelList[count].text = data.Name;
                petTableSkillLabelList[count].text = StaticDataManager.Instance.skill["Item"][data.ItemSubSkill].nameId;
                count++;
            }
        }
    }

    public void HidePetTable()
    {
        petTablePopup.SetActive(false);
    }
}
