/*
 * Holds upgrade costs organized by item level and then by grade, giving the minimum enhance level,
 * gold, lapis and material count for each pair.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    [System.Serializable]
    [XmlTypeAttribute("GradeData")]
    public class ItemUpgradeGradeData
    {
        [XmlAttribute("grade")] public ItemData.ItemGrade grade;
        [XmlElement("MinEnhanceLevel")] public int minEnhanceLevel;
        [XmlElement("Gold")] public int gold;
        [XmlElement("Lapis")] public int lapis;
        [XmlElement("MaterialCount")] public int materialCount;
    }

    [System.Serializable]
    [XmlTypeAttribute("LevelData")]
    public class ItemUpgradeLevelData
    {
        [XmlAttribute("level")] public int itemLevel;
        [XmlElement("GradeData")] public List<ItemUpgradeGradeData> gradeData;
    }

    [System.Serializable]
    [XmlRootAttribute("ItemUpgradeData")]
    public class ItemUpgradeData
    {
        [XmlElement("LevelData")] public List<ItemUpgradeLevelData> levelData;

        /// <summary>
        /// Reads the StaticDataManager singleton's itemUpgradeData rather than this instance's
        /// levelData. It takes the first level entry that matches, then the first matching grade
        /// entry within it, and returns null if either is absent.
        /// </summary>
        public ItemUpgradeGradeData GetUpgradeData(int level, ItemData.ItemGrade grade)
        {
            ItemUpgradeLevelData levelResult = SingletonMonoBehaviour<StaticDataManager>.Instance.itemUpgradeData.levelData.Find(obj => obj.itemLevel == level);
            if (levelResult != null)
            {
                ItemUpgradeGradeData gradeResult = levelResult.gradeData.Find(obj => obj.grade == grade);

                if (gradeResult != null)
                {
                    return gradeResult;
                }
            }
            return null;
        }
    }
}
