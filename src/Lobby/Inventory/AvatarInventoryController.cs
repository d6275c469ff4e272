/*
 * Inventory controller for the avatar tab, with its capacity raised to 999. Its Add, EquipItem and
 * UnequipItem overrides simply return the base result. It also gives the UI its collected new-item
 * list and checks whether any held item would be an upgrade over what is equipped.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;

namespace Lobby.Inventory
{
    public class AvatarInventoryController :  AbstractInventoryController
    {
        public AvatarInventoryController() : base(ItemData.InventoryTabType.AVATAR_TAB)
        {
            // Set after the base constructor runs, so it replaces whatever capacity the base
            // assigned.
            size = 999;
        }

        public override bool Add(SlotData item, bool sort)
        {
                if (base.Add(item, sort))
                {
                    return true;
                }
            return false;
        }

        public override bool Add(SlotData item, int part, bool sort)
        {
                if (base.Add(item, part, sort))
                {
                    return true;
                }
            return false;
        }

        protected override bool EquipItem(InventoryModel invenModel)
        {
            if (!base.EquipItem(invenModel))
                return false;

            return true;
        }

        protected override bool UnequipItem(InventoryModel invenModel)
        {
            if (!base.UnequipItem(invenModel))
                return false;

            return true;
        }

        public void GetNewItemList()
        {
            SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultNewItemList(newItemList);
            // Emptied after the handoff, so the next call reports only items added since.
            newItemList.Clear();
        }

        /// <summary>
        /// True at the first item, among those with a part, whose slot has nothing equipped or
        /// whose itemPower beats the equipped one: 120 against 100 gives 20 &gt; 0, so true; equal
        /// power does not count.
        /// </summary>
        public override bool IsExistNewUpgradeItem()
        {
            foreach (KeyValuePair<long, SlotData> item in inven)
            {
                if (item.Value.itemData.EquipInfo.Part == ItemData.Equip.PartType.NONE)
                    continue;
                SlotData compare_item = GetEquipment(item.Value.itemData.EquipInfo.Part);
                if (compare_item == null)
                    return true;
                if (item.Value.itemPower - compare_item.itemPower > 0)
                    return true;
            }
            return false;
        }
    }
}
