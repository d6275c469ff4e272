/*
 * Checks whether the equipped pet meets a minimum grade and enhance level. The counter becomes 1
 * or 0, so a Max above 1 would never be shown as reached.
 */
using System;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class PetEquip : Base
    {
        public ItemData.ItemGrade Grade;
        public int EnhanceLevel;

        public override bool IsDone(ref int current)
        {
            var petSlot = InventoryManager.Instance.EquippedPet;
            // With no pet equipped, the check fails and the counter is set to 0.
            if (petSlot != null && 
                petSlot.itemData.Grade >= Grade &&
                petSlot.enhanceLevel >= EnhanceLevel)
            {
                current = 1;
                return true;
            }
            current = 0;
            return false;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Pet.Equip"), Max, current, EnhanceLevel, Locale.Locale.Localize("UI.ItemGrade." + Grade));
        }
    }
}
