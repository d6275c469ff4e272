/*
 * Checks whether the equipped pet has exactly the item Id PetId. The counter becomes 1 or 0.
 */
using System;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class PetEquipSpecified : Base
    {
        public string PetId;

        public override bool IsDone(ref int current)
        {
            var petSlot = InventoryManager.Instance.EquippedPet;
            // A missing pet fails the test before its itemData is read.
            if (petSlot != null && petSlot.itemData.Id == PetId)
            {
                current = 1;
                return true;
            }
            current = 0;
            return false;
        }
        public override string Localize(int current)
        {
            // The pet is named through its "Npc." locale key.
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Pet.EquipSpecified"), Max, current, Locale.Locale.Localize("Npc." + PetId + ".Name"));
        }
    }
}
