/*
 * Controls the equip button in an item's info popup. Init refuses items that are already equipped
 * and, when UIInventoryManager is initialized, potions already registered there. OnClick picks the
 * inventory tab and sound from the item's equip part and asks InventoryManager to equip or
 * register the item by its UniqueId.
 */
using UnityEngine;
using static StaticData.ItemData.Equip;

namespace Lobby.Item.Component
{
    public class PopupItemInfoButton_Equip : PopupItemInfo.IPopupItemInfoModule
    {
        Inventory.SlotData itemSlot;
        
        public override bool Init(Inventory.SlotData _itemSlot)
        {
            itemSlot = _itemSlot;

            if(itemSlot.IsEquipped == true)
                return false;

            // The IsInit check keeps the potion lookup from running when the inventory UI manager
            // does not exist.
            if(SingletonMonoBehaviour<UIInventoryManager>.IsInit && SingletonMonoBehaviour<UIInventoryManager>.Instance.IsEquippedPotion(itemSlot)) {
                return false;
            }

            return true;
        }

        void OnClick()
        {
            // Items with no static data or equip info are ignored, because the switch below needs
            // EquipInfo.Part.
            if(itemSlot.itemData == null || itemSlot.itemData.EquipInfo == null)
                return;

            switch(itemSlot.itemData.EquipInfo.Part) {
                case PartType.PET:
                    PlaySound("Sound/Prefab/UI/PetEquip");
                    SingletonMonoBehaviour<InventoryManager>.Instance.Equip(itemSlot.UniqueId, StaticData.ItemData.InventoryTabType.PET_TAB);
                    break;
                // Part NONE covers consumables. An item is registered as a potion only when
                // getUsableItemType is not NONE; otherwise the click does nothing.
                case PartType.NONE:
					if(itemSlot.getUsableItemType() != ObjectBase.StatusType.NONE) {
						PlaySound("Sound/Prefab/UI/InvenMove_Potion");
                        SingletonMonoBehaviour<InventoryManager>.Instance.RegistPotion(itemSlot.UniqueId);
					}
                    break;
                case PartType.AVATAR_WEAPON:
                case PartType.AVATAR_BODY:
                case PartType.AVATAR_ACCESSORY:
                    PlaySound("Sound/Prefab/UI/InvenMove_Armor");
                    SingletonMonoBehaviour<InventoryManager>.Instance.Equip(itemSlot.UniqueId, StaticData.ItemData.InventoryTabType.AVATAR_TAB);
                    break;
                // Every part not named above, such as armor and accessories, goes to the equipment
                // tab.
                default:
                    PlaySound("Sound/Prefab/UI/InvenMove_Armor");
                    SingletonMonoBehaviour<InventoryManager>.Instance.Equip(itemSlot.UniqueId, StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB);
                    break;
            }
        }
    }
}
