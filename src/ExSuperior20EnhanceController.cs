/*
 * Extends the ExSuperior lapis enhancement to three consumed pets by adding a second sub slot.
 * SetMaterial treats materialList's count as a step counter. The first pick goes through the
 * parent's main-material handling, the second fills subMaterial and refreshes the candidates, and
 * later picks fill subMaterial2. EnhanceByLapis sends all three material ids.
 */
using UnityEngine;
using System.Collections.Generic;

using Lobby;
using Lobby.Inventory;
using StaticData;


public class ExSuperior20EnhanceController: ExSuperior15EnhanceController
{
    public ItemSlot subMaterial2;

    public UILabel subMaterial2Label;

    public override void Init(SlotData target, SlotData lapisData)
    {
        base.Init(target, lapisData);

        subMaterial2.SetItemNull();
        builder.Length = 0;
        builder.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
        builder.Append(Locale.Locale.Localize("UI.Pet.Superior"));
        builder.Append("[-]");
        subMaterial2Label.text = builder.ToString();
    }

    public override bool SetMaterial(SlotData materialData)
    {
        // The parent's empty-list branch adds the main pick and lists candidates that exclude it.
        // Its result is ignored, and this call returns false.
        if (materialList.Count == 0)
        {
            base.SetMaterial(materialData);
        }
        else if (materialList.Count == 1)
        {
            // Unlike the parent, this adds the sub pick to materialList, raising the count to 2.
            // Later picks then go to subMaterial2 and cannot repeat either earlier pet. Picking
            // the main pet again does nothing.
            if (materialList.Find((o) => { return o.UniqueId == materialData.UniqueId; }) == null)
            {
                materialList.Add(materialData);
                
                subMaterial.SetItemSlotInfo(materialData);
                builder.Length = 0;
                builder.Append(StaticFunctions.GetColorItemGrade(materialData.itemData.Grade));
                builder.Append(materialData.itemData.Name);
                builder.Append("[-]");
                subMaterialLabel.text = builder.ToString();

                // Candidates for the second sub slot exclude both the main pet and the first sub
                // pet by unique id. An empty result shows the Sub2 help popup.
                var filteringList = new List<SlotData>();
                foreach (var pet in InventoryManager.Instance.GetAllPetList())
                {
                    if (pet.IsEquipped == false &&
                        (pet.IsPetSpecialType() == false) &&
                        pet.itemData.Grade == ItemData.ItemGrade.Superior &&
                        pet.UniqueId != material.itemSlotInfo.UniqueId &&
                        pet.UniqueId != subMaterial.itemSlotInfo.UniqueId)
                    {
                        filteringList.Add(pet);
                    }
                }

                parent.petListController.ChangeDisplay(4, 2, 127, 108);
                parent.petListController.SetList(filteringList, petSortFunction);

                if (filteringList.Count == 0)
                {
                    parent.petListController.SetHelpPopup(string.Format(Locale.Locale.Localize("UI.Pet.ExSuperior.Enhance.Sub2"), targetName.text));
                }
            }
        }
        else
        {
            // Only a pick not already in materialList fills subMaterial2 and returns true.
            // Repeated picks replace the previous second sub pet.
            if (materialList.Find((o) => { return o.UniqueId == materialData.UniqueId; }) == null)
            {
                subMaterial2.SetItemSlotInfo(materialData);
                builder.Length = 0;
                builder.Append(StaticFunctions.GetColorItemGrade(materialData.itemData.Grade));
                builder.Append(materialData.itemData.Name);
                builder.Append("[-]");
                subMaterial2Label.text = builder.ToString();

                return true;
            }
        }
        return false;
    }

    public override void EnhanceByLapis(int requiredLapis, bool isEssenceEnough)
    {
        if (haveEssenceEnough(isEssenceEnough) && haveLapisEnough(requiredLapis))
        {
            // Ids are sent in the order main, first sub, second sub.
            var materialPetList = new List<long>();
            materialPetList.Add(material.itemSlotInfo.UniqueId);
            materialPetList.Add(subMaterial.itemSlotInfo.UniqueId);
            materialPetList.Add(subMaterial2.itemSlotInfo.UniqueId);

            InventoryManager.Instance.EnhancePet(target.itemSlotInfo.UniqueId, materialPetList, PetInventoryController.PetEnhancePaymentType.LAPIS);
            startEnhanceSound();
        }
    }
}
