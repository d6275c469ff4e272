/*
 * Supplies absorb values for socket gems at each level. Each AbsorbInfo entry is keyed by
 * enhanceLevel and holds one value per stat, plus gold and lapis amounts. GetAbsorbInfo picks the
 * entry for a level. It then uses GetStatusType to turn the socket category into a stat name and
 * reads the matching field of that entry.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    [System.Serializable]
    public class ItemExAbsorbData
    {
        [System.Serializable]
        public class Status
        {
            [XmlElement("AttackPower")] public float AttackPower;
            [XmlElement("Armor")] public float Armor;
            [XmlElement("HealthPoint")] public float HealthPoint;
            [XmlElement("Mana")] public float Mana;
            [XmlElement("CriticalChance")] public float CriticalChance;
            [XmlElement("AttackDamage")] public float AttackDamage;
            [XmlElement("ReceivingDamageReduction")] public float ReceivingDamageReduction;

        }

        [System.Serializable]
        public class AbsorbInfo
        {
            [XmlAttribute("enhanceLevel")] public int enhanceLevel;
            [XmlElement("Status")] public Status AbsorbStatus;
            [XmlElement("Gold")] public int Gold;
            [XmlElement("Lapis")] public int Lapis;
        }

        [XmlElement("AbsorbInfo")] public List<AbsorbInfo> AbsorbInfoList;

        /// <summary>
        /// Only the first entry whose enhanceLevel equals opalLevel is used. When no entry matches,
        /// all three outputs stay 0. A socket type with no stat name still returns the entry's gold
        /// and lapis, with a stat value of 0. Example: opalLevel 3 with SOCKET_ONYX gives the
        /// level-3 entry's CriticalChance, Gold and Lapis.
        /// </summary>
        public void GetAbsorbInfo(int opalLevel, ItemData.Equip.CategoryType socketType, out float statusValue, out int gold, out int lapis)
        {
            statusValue = 0.0f;
            gold = 0;
            lapis = 0;
            foreach (var info in AbsorbInfoList)
            {
                if (info.enhanceLevel == opalLevel)
                {
                    // The case labels must match the strings returned by GetStatusType exactly;
                    // any other string falls through to 0.
                    switch (GetStatusType(socketType))
                    {
                        case "AttackPower":                 statusValue = info.AbsorbStatus.AttackPower; break;
                        case "Armor":                       statusValue = info.AbsorbStatus.Armor; break;
                        case "HealthPoint":                 statusValue = info.AbsorbStatus.HealthPoint; break;
                        case "Mana":                        statusValue = info.AbsorbStatus.Mana; break;
                        case "CriticalChance":              statusValue = info.AbsorbStatus.CriticalChance; break;
                        case "ReceivingDamageReduction":    statusValue = info.AbsorbStatus.ReceivingDamageReduction; break;
                        case "AttackDamage":                statusValue = info.AbsorbStatus.AttackDamage; break;
                        default:                            statusValue = 0.0f; break;
                    }

                    gold = info.Gold;
                    lapis = info.Lapis;
                    break;
                }
            }
        }

        /// <summary>
        /// Maps each of the seven socket categories to one stat name. Any other category gives
        /// "None", which GetAbsorbInfo treats as having no stat.
        /// </summary>
        public static string GetStatusType(ItemData.Equip.CategoryType socketType)
        {
            switch (socketType)
            {
                case ItemData.Equip.CategoryType.SOCKET_RUBY: return "AttackPower";
                case ItemData.Equip.CategoryType.SOCKET_EMERALD: return "Armor";
                case ItemData.Equip.CategoryType.SOCKET_TOPAZ: return "HealthPoint";
                case ItemData.Equip.CategoryType.SOCKET_SAPPHIRE: return "Mana";
                case ItemData.Equip.CategoryType.SOCKET_ONYX: return "CriticalChance";
                case ItemData.Equip.CategoryType.SOCKET_PERIDOT: return "ReceivingDamageReduction";
                case ItemData.Equip.CategoryType.SOCKET_AMETHYST: return "AttackDamage";
                default: return "None";
            }
        }
    }
}
