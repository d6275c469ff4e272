/*
 * Equip button that assigns a pet to the GUILDWAR special slot. Init refuses pets already of the
 * GUILDWAR equip type and, when UIInventoryManager is initialized, slots it reports as registered
 * potions. OnClick skips items without equip data and otherwise asks InventoryManager to equip the
 * pet by UniqueId as a GUILDWAR pet.
 */
using UnityEngine;

namespace Lobby.Item.Component
{
    public class PopupItemInfoButton_PetEquip : PopupItemInfo.IPopupItemInfoModule
    {
        Inventory.SlotData itemSlot;

        public override bool Init(Inventory.SlotData _itemSlot)
        {
            itemSlot = _itemSlot;

            // A pet already assigned to the guild war slot gets no equip button.
            if(itemSlot.IsPetType(Inventory.PetInventoryController.PetEquipType.GUILDWAR))
                return false;

            if(SingletonMonoBehaviour<UIInventoryManager>.IsInit && SingletonMonoBehaviour<UIInventoryManager>.Instance.IsEquippedPotion(itemSlot)) {
                return false;
            }

            return true;
        }

        void OnClick()
        {
            if(itemSlot.itemData == null || itemSlot.itemData.EquipInfo == null)
                return;

            PlaySound("Sound/Prefab/UI/PetEquip");
            SingletonMonoBehaviour<InventoryManager>.Instance.EquipSpecialTypePet(Inventory.PetInventoryController.PetEquipType.GUILDWAR, itemSlot.UniqueId);
        }
    }
}
