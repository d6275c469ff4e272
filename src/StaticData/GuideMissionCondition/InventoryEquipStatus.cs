/*
 * Counts identify entries on the equipped items whose status name matches StatusType. The count is
 * rebuilt on each check and overwrites the caller's counter.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class InventoryEquipStatus : Base
    {
        public ItemIdentify.StatusType StatusType;

        public override bool IsDone(ref int current)
        {
            int result = CountTotal();
            current = result;
            return result >= Max;
        }
        public int CountTotal()
        {
            int result = 0;
            var equips = InventoryManager.Instance.GetEquippedItems(ItemData.InventoryTabType.EQUIPMENT_TAB);
            if (equips.IsNullOrEmpty() == false)
            {
                foreach (var e in equips)
                {
                    // Each matching entry counts separately. An item with two entries of the
                    // matching status adds 2, so the result counts entries rather than items.
                    foreach (ItemIdentifyModel identifyStatus in e.identifyInfo)
                    {
                        // The two statuses are compared by their name text, not by value.
                        if (identifyStatus.statusName.ToString() == StatusType.ToString())
                        {
                            result++;
                        }
                    }
                }
            }
            return result;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Inventory.EquipStatus"), Max, current, Locale.Locale.Localize("UI.Status." + StatusType));
        }
    }
}
