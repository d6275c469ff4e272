/*
 * Unequip button for equipped items and potions. On click it chooses the inventory tab and sound
 * by the item's part, or removes the potion for consumables.
 */
using UnityEngine;
using Lobby.Inventory;

public class PopupItemInfoButton_Unequip : PopupItemInfo.IPopupItemInfoModule
{
    SlotData itemSlot;

    public override bool Init(SlotData _itemSlot)
    {
        itemSlot = _itemSlot;
        // Hidden only when the item is neither equipped nor a potion according to
        // InventoryManager.
        if (!itemSlot.IsEquipped && !SingletonMonoBehaviour<InventoryManager>.Instance.IsPotion(itemSlot.UniqueId))
            return false;

        return true;
    }

    void OnClick()
    {
        // The part decides which inventory tab the unequipped item returns to: pets to PET_TAB,
        // avatar parts to AVATAR_TAB, all other parts to EQUIPMENT_TAB.
        switch (itemSlot.Part)
        {
            case StaticData.ItemData.Equip.PartType.PET:
				PlaySound("Sound/Prefab/UI/PetUnequip");
                SingletonMonoBehaviour<InventoryManager>.Instance.Unequip(itemSlot.UniqueId, StaticData.ItemData.InventoryTabType.PET_TAB);
                break;
            case StaticData.ItemData.Equip.PartType.NONE:	// NONE인 경우는 소비 아이템
                // For part NONE, only items with a usable type are removed as potions; otherwise
                // the click does nothing and plays no sound.
                if (itemSlot.getUsableItemType() != ObjectBase.StatusType.NONE)
                {
                    PlaySound("Sound/Prefab/UI/InvenMove_Potion");
                    SingletonMonoBehaviour<InventoryManager>.Instance.RemovePotion(itemSlot.UniqueId);
                }
                break;
            case StaticData.ItemData.Equip.PartType.AVATAR_WEAPON:
            case StaticData.ItemData.Equip.PartType.AVATAR_BODY:
            case StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY:
                PlaySound("Sound/Prefab/UI/InvenMove_Armor");
                SingletonMonoBehaviour<InventoryManager>.Instance.Unequip(itemSlot.UniqueId, StaticData.ItemData.InventoryTabType.AVATAR_TAB);
                break;
            default:
                PlaySound("Sound/Prefab/UI/InvenMove_Armor");
                SingletonMonoBehaviour<InventoryManager>.Instance.Unequip(itemSlot.UniqueId, StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB);
                break;
        }
    }
}
