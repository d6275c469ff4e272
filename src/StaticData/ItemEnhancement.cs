/*
 * Holds enhancement tables loaded from an ItemEnhancement XML root. There is one entry per
 * enhancement step, each with one data entry per item grade, plus discount rates for failed
 * attempts. A caller gets a step with Step, the entry for a grade with Data, and the success
 * chance for a given item with Probability. Lookups return null when the table has no entry,
 * except where a list is shorter than the index a lookup needs.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

namespace StaticData
{
    [System.Serializable]
    [XmlRootAttribute("ItemEnhancement")]
    public class ItemEnhancement
    {
        [System.Serializable]
        [XmlTypeAttribute("EnhancementData")]
        public class ItemEnhancementData
        {
            [XmlElement("Probability")]
            public float probability;
            [XmlElement("GoldRate")]
            public float goldRate;
            [XmlElement("CashRate")]
            public float cashRate;
            [XmlElement("CPTProbability")]
            public float cptProbability;

            /// <summary>
            /// Only the NONE and EVENT groups read cptProbability; ENCHANT and all other groups
            /// read probability.
            /// </summary>
            public float Probability(ItemData item)
            {
                if (item.EquipInfo.Group == ItemData.Equip.EquipmentGroup.ENCHANT)
                {
                    return probability;
                }
                else if (item.EquipInfo.Group == ItemData.Equip.EquipmentGroup.NONE || item.EquipInfo.Group == ItemData.Equip.EquipmentGroup.EVENT)
                {
                    return cptProbability;
                }
                else
                {
                    return probability;
                }
            }
        }

        [System.Serializable]
        [XmlTypeAttribute("EnhancementStepData")]
        public class ItemEnhancementStepData
        {
            [XmlAttribute("Step")]
            public int step;
            [XmlElement("Data")]
            public List<ItemEnhancementData> dataList;

            /// <summary>
            /// Grades map to fixed positions: Low 0, Middle 1, High 2, Rare 3, Legendary 4,
            /// Superior 5, ExSuperior 6. The Data entries in the loaded file must follow that
            /// order. A grade outside these seven yields null, while a list shorter than the needed
            /// position throws ArgumentOutOfRangeException.
            /// </summary>
            public ItemEnhancementData Data(ItemData.ItemGrade grade)
            {
                if (dataList == null)
                {
                    return null;
                }

                ItemEnhancementData dataInfo = null;
                switch (grade)
                {
                    case ItemData.ItemGrade.Low:
                        dataInfo = dataList[0];
                        break;
                    case ItemData.ItemGrade.Middle:
                        dataInfo = dataList[1];
                        break;
                    case ItemData.ItemGrade.High:
                        dataInfo = dataList[2];
                        break;
                    case ItemData.ItemGrade.Rare:
                        dataInfo = dataList[3];
                        break;
                    case ItemData.ItemGrade.Legendary:
                        dataInfo = dataList[4];
                        break;
                    case ItemData.ItemGrade.Superior:
                        dataInfo = dataList[5];
                        break;
                    case ItemData.ItemGrade.ExSuperior:
                        dataInfo = dataList[6];
                        break;
                }
                return dataInfo;
            }

        }

        [System.Serializable]
        public class EnhancementFail
        {
            [XmlElement("CashDiscount")] public List<float> discountRate;
        }

        [XmlElement("StepData")] public List<ItemEnhancementStepData> stepDataList;

        [XmlElement("EnhancementFail")] public EnhancementFail enhancementFailList;

        /// <summary>
        /// The step number is used directly as a list index, so position 0 is step 0 whatever the
        /// Step attributes say. A step at or past the end of the list returns null.
        /// </summary>
        public ItemEnhancementStepData Step(int step)
        {
            if (stepDataList == null || step >= stepDataList.Count)
            {
                return null;
            }
            return stepDataList[step];
        }
    }
}
