/*
 * Runs the lapis-paid enhancement of an ExSuperior pet that uses up two pets: a main material of
 * the species named by the target's combine info, and one Superior-grade sub material. Init puts a
 * disabled placeholder of the required species in the main slot and a Superior placeholder in the
 * sub slot. Successive SetMaterial calls fill the main slot through the base class and then the
 * sub slot. materialList keeps the main pick so the sub pick cannot repeat it. EnhanceByLapis
 * sends the target id together with both material ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Lobby;
using Lobby.Inventory;
using StaticData;


public class ExSuperior15EnhanceController : Superior15EnhanceController
{
    public ItemSlot essence;
    public UILabel essenceLabel;
    public ItemSlot subMaterial;
    public UILabel subMaterialLabel;

    /// <summary>
    /// Only the main pick is ever added here, so a count of 0 sends the next pick to the main slot
    /// and any other count sends it to the sub slot.
    /// </summary>
    protected List<SlotData> materialList;

    public override void Init(SlotData target, SlotData lapisData)
    {
        base.Init(target, lapisData);

        materialList = new List<SlotData>();

        setMainMaterial(target);
        subMaterial.SetItemNull();
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
        builder.Append(Locale.Locale.Localize("UI.Pet.Superior"));
        builder.Append("[-]");
        subMaterialLabel.text = builder.ToString();
    }

    public override bool SetMaterial(SlotData materialData)
    {
        // This branch fills the main slot yet still returns false; only a sub pick returns true.
        if (materialList.Count == 0)
        {
            base.SetMaterial(materialData);
            materialList.Add(materialData);

            // Undoes the Disabled state and collider shutoff set by setMainMaterial, so the filled
            // main slot responds to input again.
            material.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            material.GetComponent<BoxCollider>().enabled = true;

            // Sub candidates are unequipped, non-special Superior pets other than the pet just
            // picked as main. An empty result shows a help popup naming the target.
            var filteringList = new List<SlotData>();
            foreach (var pet in InventoryManager.Instance.GetAllPetList())
            {
                if (pet.IsEquipped == false &&
                    (pet.IsPetSpecialType() == false) && 
                    pet.itemData.Grade == ItemData.ItemGrade.Superior &&
                    pet.UniqueId != materialData.UniqueId)
                {
                    filteringList.Add(pet);
                }
            }
            
            parent.petListController.ChangeDisplay(4, 2, 127, 108);
            parent.petListController.SetList(filteringList, petSortFunction);

            if (filteringList.Count == 0)
            {
                parent.petListController.SetHelpPopup(string.Format(Locale.Locale.Localize("UI.Pet.ExSuperior.Enhance.Sub"), targetName.text));
            }
        }
        else
        {
            // Picking the main pet again returns false. Any other pet replaces the previous sub
            // pick, because the sub pick is never added to materialList.
            if (materialList.Find((o) => {return o.UniqueId == materialData.UniqueId;}) == null)
            {
                subMaterial.SetItemSlotInfo(materialData);
                builder.Length = 0;
                builder.Append(StaticFunctions.GetColorItemGrade(materialData.itemData.Grade));
                builder.Append(materialData.itemData.Name);
                builder.Append("[-]");
                subMaterialLabel.text = builder.ToString();
                return true;
            }
        }
        return false;
    }

    public override void EnhanceByLapis(int requiredLapis, bool isEssenceEnough)
    {
        // && short-circuits, so the lapis check runs only after the essence check passes, and
        // nothing is sent unless both pass.
        if (haveEssenceEnough(isEssenceEnough) && haveLapisEnough(requiredLapis))
        {
            var materialPetList = new List<long>();
            materialPetList.Add(material.itemSlotInfo.UniqueId);
            materialPetList.Add(subMaterial.itemSlotInfo.UniqueId);
            InventoryManager.Instance.EnhancePet(target.itemSlotInfo.UniqueId, materialPetList, PetInventoryController.PetEnhancePaymentType.LAPIS);
            startEnhanceSound();
        }
    }

    /// <summary>
    /// A higher enhanceLevel sorts after a lower one. Any pair where x is not strictly higher, ties
    /// included, gives -1, so 0 is never returned.
    /// </summary>
    protected static int petSortFunction(SlotData x, SlotData y)
    {
        if (x.enhanceLevel > y.enhanceLevel)
        {
            return 1;
        }
        return -1;
    }

    public bool SetEssenceData(SlotData target)
    {
        bool equipEnough = false;

        // The step at index enhanceLevel supplies the cost, so a level at or past the list length
        // has no cost and returns false with the labels untouched. For example, with 15 steps,
        // level 14 reads step 14 and level 15 returns false.
        if (target.enhanceLevel >= StaticDataManager.Instance.petEnhancementData[target.itemData.Grade.ToString()].enhancementStepList.Count)
        {
            return false;
        }

        int requiredEssenceCount = StaticDataManager.Instance.petEnhancementData[target.itemData.Grade.ToString()].enhancementStepList[target.enhanceLevel].essence;

        SlotData data = null;

        // Each branch checks the owned ticket count under the same key it reads from itemInfo.
        // data is built only when that count covers the cost, while the label shows the cost
        // either way. Any other essence type leaves the label unchanged, clears the slot and
        // returns false.
        if(target.itemData.EssenceType == ItemData.ItemEssenceType.DarkEssence)
        {
            if (InventoryManager.Instance.GetCharacterTicketCount("DarkEssence") >= requiredEssenceCount)
            {
                equipEnough = true;

                data = new SlotData();
                data.StackCount = requiredEssenceCount;
                data.itemData = StaticDataManager.Instance.itemInfo["DarkEssence"];
            }

            essenceLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.Essence.Dark"), requiredEssenceCount);
        }
        else if(target.itemData.EssenceType == ItemData.ItemEssenceType.LightEssence)
        {
            if (InventoryManager.Instance.GetCharacterTicketCount("LightEssence") >= requiredEssenceCount)
            {
                equipEnough = true;

                data = new SlotData();
                data.StackCount = requiredEssenceCount;
                data.itemData = StaticDataManager.Instance.itemInfo["LightEssence"];
            }

            essenceLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.Essence.Light"), requiredEssenceCount);
        }

        else if(target.itemData.EssenceType == ItemData.ItemEssenceType.NatureEssence)
        {
            if (InventoryManager.Instance.GetCharacterTicketCount("NatureEssence") >= requiredEssenceCount)
            {
                equipEnough = true;

                data = new SlotData();
                data.StackCount = requiredEssenceCount;
                data.itemData = StaticDataManager.Instance.itemInfo["NatureEssence"];
            }

            essenceLabel.text = string.Format(Locale.Locale.Localize("UI.Pet.Essence.Nature"), requiredEssenceCount);
        }

        if (equipEnough)
        {
            essence.SetItemSlotInfo(data);
            essence.SetEquip(false);
            essence.SetIsEquip(false);
        }
        else
        {
            essence.SetItemNull();
        }
        return equipEnough;
    }

    protected void setMainMaterial(SlotData target)
    {
        // Find returns null when no combine entry has a petId equal to the target's item id, so
        // such an entry must exist for each target used here.
        var combineInfo = SingletonMonoBehaviour<UIPetManager>.Instance.GetExSuperiorPetCombineInfoList().Find((o) => { return o.petId == target.itemData.Id; });
        SlotData data = new SlotData(combineInfo.requiredPetId);
        material.SetItemSlotInfo(data);
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(data.itemData.Grade));
        builder.Append(data.itemData.Name);
        builder.Append("[-]");
        materialName.text = builder.ToString();

        material.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
        material.GetComponent<BoxCollider>().enabled = false;
    }
}
