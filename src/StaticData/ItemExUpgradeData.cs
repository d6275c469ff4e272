/*
 * Describes ex-upgrade targets by grade and level. Each target holds limits on which source items
 * qualify, plus material, gold and lapis requirements for each part. GetRequirementItems narrows a
 * target's requirement list to one part.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
    [System.Serializable]
    [XmlRootAttribute("ItemExUpgradeData")]
    public class ItemExUpgradeData
    {
        [System.Serializable]
        [XmlTypeAttribute("AvailableItem")]
        public class AvailableItem
        {
            [XmlElement("Grade")] public ItemData.ItemGrade grade;
            [XmlElement("MinLevel")] public int minLevel;
            [XmlElement("MinEnhanceLevel")] public int minEnganceLevel;
        }

        [System.Serializable]
        [XmlTypeAttribute("Requirement")]
        public class Requirement
        {
            [XmlAttribute("part")] public ItemData.Equip.PartType part;
            [XmlAttribute("level")] public int level;
            [XmlElement("MaterialCount")] public int materialCount;
            [XmlElement("Gold")] public int gold;
            [XmlElement("Lapis")] public int Lapis;
        }

        [System.Serializable]
        [XmlTypeAttribute("TargetGradeData")]
        public class TargetGradeData
        {
            [XmlAttribute("grade")] public ItemData.ItemGrade grade;
            [XmlAttribute("level")] public int level;
            [XmlElement("AvaliableItem")] public AvailableItem avaliableItem;
            [XmlArray("Requirements")] public List<Requirement> requirement;
		
        }

        [XmlElement("TargetGradeData")] public List<TargetGradeData> targetGradeDataList;

        /// <summary>
        /// Searches the list held by the StaticDataManager singleton, not this instance's
        /// targetGradeDataList. The result therefore reflects the manager's loaded data whichever
        /// instance it is called on. Returns null when no entry has both the grade and the level.
        /// </summary>
        public TargetGradeData GetTargetGradeData(ItemData.ItemGrade grade, int level)
        {
            TargetGradeData resultData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemExUpgradeData.targetGradeDataList.Find(obj => obj.grade == grade && obj.level == level);

            return resultData;
        }

        /// <summary>
        /// Always returns a list, which is empty when the target is missing or no requirement names
        /// the part. Several requirements for the same part are all kept, in data order.
        /// </summary>
        public List<Requirement> GetRequirementItems(ItemData.ItemGrade grade, int level, ItemData.Equip.PartType part)
        {
            List<Requirement> requirementData = new List<Requirement>();

            TargetGradeData targetData = GetTargetGradeData(grade, level);

            if (targetData != null)
            {
                foreach (var requirement in targetData.requirement)
                {
                    if (requirement.part == part)
                    {
                        requirementData.Add(requirement);
                    }
                }
            }
            return requirementData;
        }
    }
}
