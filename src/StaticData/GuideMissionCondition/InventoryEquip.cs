/*
 * Counts equipped items in the equipment tab whose grade and enhance level both meet the
 * configured minimums. The count is rebuilt from the inventory on each check. CountTotal is
 * virtual so that InventoryEquipPart can narrow the match.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class InventoryEquip : Base
    {
        public ItemData.ItemGrade Grade;
        public int EnhanceLevel;

        public override bool IsDone(ref int current)
        {
            int result = CountTotal();
            current = result;
            return result >= Max;
        }
        /// <summary>
        /// When IsNullOrEmpty reports true, the loop is skipped and the count stays 0.
        /// </summary>
        public virtual int CountTotal()
        {
            int result = 0;
            var equips = InventoryManager.Instance.GetEquippedItems(ItemData.InventoryTabType.EQUIPMENT_TAB);
            if (equips.IsNullOrEmpty() == false)
            {
                foreach (var e in equips)
                {
                    // Grade is compared by enum order, so any grade ordered at or above Grade
                    // qualifies. Each qualifying item adds one.
                    if (e.itemData.Grade >= Grade && e.enhanceLevel >= EnhanceLevel)
                    {
                        result++;
                    }
                }
            }
            return result;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Inventory.Equip"), Max, current,
                Locale.Locale.Localize("UI.ItemGrade." + Grade),
                EnhanceLevel.ToString());
        }
    }
}
