/*
 * Narrows the InventoryEquip count to equipped items of a single Part, with the same grade and
 * enhance minimums.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class InventoryEquipPart : InventoryEquip
    {
        /// <summary>
        /// Defaults to NONE, so a row without a Part only counts items whose part is NONE.
        /// </summary>
        public ItemData.Equip.PartType Part = ItemData.Equip.PartType.NONE;

        public override bool IsDone(ref int current)
        {
            int result = CountTotal();
            current = result;
            return result >= Max;
        }
        /// <summary>
        /// Re-walks the equipment tab and adds the part test to the grade and enhance tests. An
        /// item must pass all three to count.
        /// </summary>
        public override int CountTotal()
        {
            int result = 0;
            var equips = InventoryManager.Instance.GetEquippedItems(ItemData.InventoryTabType.EQUIPMENT_TAB);
            if (equips.IsNullOrEmpty() == false)
            {
                foreach (var e in equips)
                {
                    if (e.itemData.Grade >= Grade && e.enhanceLevel >= EnhanceLevel && e.itemData.EquipInfo.Part == Part)
                    {
                        result++;
                    }
                }
            }
            return result;
        }
        public override string Localize(int current)
        {
            // Unlike the base text, this message shows part, grade and enhance level, but not Max
            // or current.
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Inventory.EquipPart"), Locale.Locale.Localize("UI.Part." + Part), Locale.Locale.Localize("UI.ItemGrade." + Grade), EnhanceLevel.ToString());
        }
    }
}
