/*
 * Describes one stat bonus read from XML: the status it affects, an increase type and an amount.
 * Clone copies all three fields into a new instance. StatusIncrement turns the bonus into a
 * ClassData.Status in which only the matching field carries the amount.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
    #region ステータス増加データ
    [System.Serializable]
    [XmlType("IncreaseStatus")]
    public class IncreaseStatus
    {
        [XmlElement("StatusType")]
        public StatusType statusType;

        [XmlElement("IncreaseType")]
        public IncreaseType increaseType;

        [XmlElement("Value")]
        public float value;

        /// <summary>
        /// Field-by-field copy; changing the clone's value later leaves this instance as it was.
        /// </summary>
        public IncreaseStatus Clone()
        {
            return new IncreaseStatus()
            {
                statusType    = statusType,
                increaseType  = increaseType,
                value         = value,
            };
        }

        /// <summary>
        /// Builds a new Status on every get, so the result is never shared between callers.
        /// </summary>
        public ClassData.Status StatusIncrement
        {
            get
            {
                var status = new ClassData.Status();

                // Only the field that matches statusType receives value. For example, MAX_HP with
                // value 50 raises HealthPoint by 50 and leaves every other field as the new Status
                // set it. MAX_HP maps to HealthPoint and MAX_MP maps to Mana. increaseType is not
                // read here.
                switch (statusType) {
                case StatusType.ARMOR                     : status.Armor                     += value; break;
                case StatusType.ATTACK_DAMAGE             : status.AttackDamage              += value; break;
                case StatusType.ATTACK_POWER              : status.AttackPower               += value; break;
                case StatusType.CRITICAL_CHANCE           : status.CriticalChance            += value; break;
                case StatusType.MAX_HP                    : status.HealthPoint               += value; break;
                case StatusType.MAX_MP                    : status.Mana                      += value; break;
                case StatusType.RECEIVING_DAMAGE_REDUCTION: status.ReceivingDamageReduction  += value; break;
                case StatusType.CONSUME_MANA_REDUCTION    : status.ConsumeManaReduction      += value; break;
                case StatusType.COOLDOWN_REDUCTION        : status.CooldownReduction         += value; break;
                case StatusType.ESCAPE_SUCCESS_RATE       : status.EscapeSuccessRate         += value; break;
                case StatusType.CRITICAL_DAMAGE           : status.CriticalDamage            += value; break;
                case StatusType.BONUS_HEALTH_POINT_RATE   : status.BonusHealthPointRate      += value; break;
                case StatusType.BONUS_CRITICAL_CHANCE     : status.BonusCriticalChance       += value; break;
                case StatusType.POTION_RATE               : status.PotionRate                += value; break;
                case StatusType.SUB_EXP_BONUS_RATE        : status.SubExpBonusRate           += value; break;
                case StatusType.PT_ATTACK_POWER_RATE      : status.PTAttackPowerRate         += value; break;
                case StatusType.PT_DAMAGE_REDUCTION_RATE  : status.PTDamageReductionRate     += value; break;
                case StatusType.MT_ATTACK_POWER_RATE      : status.MTAttackPowerRate         += value; break;
                case StatusType.MT_DAMAGE_REDUCTION_RATE  : status.MTDamageReductionRate     += value; break;
                case StatusType.APR_TYPE_BALANCE          : status.AprTypeBalance            += value; break;
                // A status type with no case returns the new Status untouched.
                default                                   : break;
                }
                return status;
            }
        }
    }
    #endregion
}
