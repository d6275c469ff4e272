/*
 * Checks one player status value, chosen by StatusType, against Max. IsDone reads the live
 * PlayerStatus on every call and writes the floored value into current for display. It compares
 * the unfloored value with Max and ignores the counter passed in. Localize formats both numbers
 * and names the status through its UI.Status key.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class CharacterStatus : Base
    {
        public ItemIdentify.StatusType StatusType;
        public override bool IsDone(ref int current)
        {
            var done = false;
            var status = PlayerManager.Instance.PlayerStatus;
            switch (StatusType)
            {
            case ItemIdentify.StatusType.Armor:
                    // Flat stats are compared as they are; flooring only changes the shown number.
                    // For example, Armor 99.6 with Max 100 shows 99 and is not done.
                    current = (int)Mathf.Floor(status.Armor);
                    done = status.Armor >= Max;
                    break;
                case ItemIdentify.StatusType.AttackDamage:
                    // Rate-style stats are scaled by 100 before both the floor and the comparison,
                    // so Max is on that scale. For example, AttackDamage 0.257 gives 25.7, which
                    // shows current 25 and is done for Max 25 but not for Max 26.
                    current = (int)Mathf.Floor(status.AttackDamage * 100);
                    done = status.AttackDamage * 100 >= Max;
                    break;
                case ItemIdentify.StatusType.AttackPower:
                    current = (int)Mathf.Floor(status.AttackPower);
                    done = status.AttackPower >= Max;
                    break;
                case ItemIdentify.StatusType.CriticalChance:
                    current = (int)Mathf.Floor(status.CriticalChance);
                    done = status.CriticalChance >= Max;
                    break;
                case ItemIdentify.StatusType.HealthPoint:
                    current = (int)Mathf.Floor(status.HealthPoint);
                    done = status.HealthPoint >= Max;
                    break;
                case ItemIdentify.StatusType.Mana:
                    current = (int)Mathf.Floor(status.Mana);
                    done = status.Mana >= Max;
                    break;
                case ItemIdentify.StatusType.MTAttackPowerRate:
                    current = (int)Mathf.Floor(status.MTAttackPowerRate * 100);
                    done = status.MTAttackPowerRate * 100 >= Max;
                    break;
                case ItemIdentify.StatusType.MTDamageReductionRate:
                    current = (int)Mathf.Floor(status.MTDamageReductionRate * 100);
                    done = status.MTDamageReductionRate * 100 >= Max;
                    break;
                case ItemIdentify.StatusType.PTAttackPowerRate:
                    current = (int)Mathf.Floor(status.PTAttackPowerRate * 100);
                    done = status.PTAttackPowerRate * 100 >= Max;
                    break;
                case ItemIdentify.StatusType.PTDamageReductionRate:
                    current = (int)Mathf.Floor(status.PTDamageReductionRate * 100);
                    done = status.PTDamageReductionRate * 100 >= Max;
                    break;
                case ItemIdentify.StatusType.ReceivingDamageReduction:
                    current = (int)Mathf.Floor(status.ReceivingDamageReduction * 100);
                    done = status.ReceivingDamageReduction * 100 >= Max;
                    break;
            }
            // A StatusType without a case above leaves current unchanged and reports not done.
            return done;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Character.Status"), Locale.Locale.GetFormattedNumber(Max), Locale.Locale.GetFormattedNumber(current), Locale.Locale.Localize("UI.Status." + StatusType));
        }
    }
}
