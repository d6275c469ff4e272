/*
 * Unequip button that is offered only for pets placed in the GUILDWAR special slot, and on click
 * removes the pet from that slot.
 */
using UnityEngine;
using Lobby.Inventory;

public class PopupItemInfoButton_PetUnequip : PopupItemInfo.IPopupItemInfoModule
{
    SlotData itemSlot;

    public override bool Init(SlotData _itemSlot)
    {
        // The slot is kept for OnClick, so Init must have run with this item before a click is
        // handled.
        itemSlot = _itemSlot;
        // CBT에서는 길드전 착용 펫만 보이도록
        if (!itemSlot.IsPetType(PetInventoryController.PetEquipType.GUILDWAR))
        {
            return false;
        }

        return true;
    }

    void OnClick()
    {
        PlaySound("Sound/Prefab/UI/PetUnequip");
        // Clears only the GUILDWAR special slot for this pet, identified by its unique id.
        SingletonMonoBehaviour<InventoryManager>.Instance.UnequipSpecialTypePet(PetInventoryController.PetEquipType.GUILDWAR, itemSlot.UniqueId);
    }
}
