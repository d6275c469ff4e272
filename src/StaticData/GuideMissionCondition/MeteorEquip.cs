/*
 * Counts the current character's normal meteor equipment whose main status equals StatusType and
 * whose grade is at least Grade. Localize builds the meteor's name key from StatusType and Grade
 * to name it in the message.
 */
using System;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class MeteorEquip : Base
    {
        public ItemData.ItemGrade Grade;
        public ItemIdentify.StatusType StatusType;
        public override bool IsDone(ref int current)
        {
           int result = 0;
           var meteorEquips = InventoryManager.Instance.GetMeteorEquipments(PlayerManager.Instance.currentCharacterInfo);
           foreach (var meteor in meteorEquips)
           {
               // The category test excludes every meteor category other than METEOR_NORMAL. Grade
               // is compared by enum order.
               if (meteor.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_NORMAL &&
                   meteor.itemData.EquipInfo.MeteorMainStatus == StatusType &&
                   meteor.itemData.Grade >= Grade)
               {
                   result++;
               }
           }
           // Overwrites the caller's counter with the fresh count.
           current = result;
           return result >= Max;
        }
        public override string Localize(int current)
        {
            // Reuses a shared buffer after clearing it, and turns it into a string before passing
            // it to Localize. The key has the form "Meteor.Meteor_Normal_" + token + "_" + Grade
            // name + ".Name"; for example, ReceivingDamageReduction gives the token
            // "DamageReduction".
            var stringBuilder = UIStringBuilder.Instance.buffer;
            stringBuilder.Length = 0;
            stringBuilder.Append("Meteor.Meteor_Normal_");
            stringBuilder.Append(GetMeteorStatusType());
            stringBuilder.Append("_");
            stringBuilder.Append(Grade.ToString());
            stringBuilder.Append(".Name");
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Meteor.Equip"), Max, current, Locale.Locale.Localize(stringBuilder.ToString()));
        }
        /// <summary>
        /// Maps StatusType to the token used in meteor name keys. Several tokens differ from the
        /// enum name, so the key cannot be built from StatusType.ToString.
        /// </summary>
        private string GetMeteorStatusType()
        {
            if (StatusType == ItemIdentify.StatusType.AttackPower)
            {
                return "AttackPower";
            }
            else if (StatusType == ItemIdentify.StatusType.Armor)
            {
                return "Armor"; 
            }
            else if (StatusType == ItemIdentify.StatusType.HealthPoint)
            {
                return "HealthPoint"; 
            }
            else if (StatusType == ItemIdentify.StatusType.Mana)
            {
                return "Mana"; 
            }
            else if (StatusType == ItemIdentify.StatusType.CriticalChance)
            {
                return "CriticalChance"; 
            }
            else if (StatusType == ItemIdentify.StatusType.AttackDamage)
            {
                return "AttackDamage";
            }
            else if (StatusType == ItemIdentify.StatusType.ReceivingDamageReduction)
            {
                return "DamageReduction"; 
            }
            else if (StatusType == ItemIdentify.StatusType.PTAttackPowerRate)
            {
                return "PTAPRate"; 
            }
            else if (StatusType == ItemIdentify.StatusType.MTAttackPowerRate)
            {
                return "MTAPRate";
            }
            else if (StatusType == ItemIdentify.StatusType.PTDamageReductionRate)
            {
                return "PTDRRate";
            }
            else if (StatusType == ItemIdentify.StatusType.MTDamageReductionRate)
            {
                return "MTDRRate";
            }
            // A status without a mapping gives an empty token, leaving "Meteor.Meteor_Normal__" +
            // Grade in the key.
            return string.Empty;
        }
    }
}
