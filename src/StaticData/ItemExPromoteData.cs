/*
 * Describes promotion to an ex level. Each TargetLevelData is tagged with a grade and an exLevel,
 * and it lists gold and lapis requirements for each part along with a set of stat values.
 * ItemExPromoteData searches its list by exLevel alone. It can return the costs for one part, copy
 * the level's stat values into a ClassData.Status, or scale a given status by those values.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    [System.Serializable]
    [XmlTypeAttribute("TargetLevelData")]
    public class TargetLevelData
    {
        [XmlAttribute("grade")] public ItemData.ItemGrade grade;
        [XmlAttribute("exLevel")] public int exLevel;
        [XmlArray("Requirements")] public List<Requirement> requirements;
        [XmlElement("Status")] public Status status;
    }

    [System.Serializable]
    [XmlTypeAttribute("Requirement")]
    public class Requirement
    {
        [XmlAttribute("part")] public ItemData.Equip.PartType part;
        [XmlAttribute("grade")] public ItemData.ItemGrade grade;
        [XmlElement("Gold")] public int gold;
        [XmlElement("Lapis")] public int lapis;
        /// <summary>
        /// Stays 1 when the loaded data leaves the value out.
        /// </summary>
        public int ItemCount = 1;
    }

    [System.Serializable]
    [XmlTypeAttribute("Status")]
    public class Status
    {
        [XmlElement("AttackPower")] public float attackPower;
        [XmlElement("Armor")] public float armor;
        [XmlElement("HealthPoint")] public float healthPoint;
        [XmlElement("Mana")] public float mana;
        [XmlElement("CriticalChance")] public float criticalChance;
        [XmlElement("AttackDamage")] public float attackDamage;
        [XmlElement("ReceivingDamageReduction")] public float receivingDamageReduction;
    }

    [System.Serializable]
    [XmlRootAttribute("ItemExPromoteData")]
    public class ItemExPromoteData
    {
        [XmlElement("TargetLevelData")] public List<TargetLevelData> targetLevelDataList;

        #region Functions
        /// <summary>
        /// Needs both an entry for exLevel and a requirement for part. If either is missing, Find
        /// returns null and the next member access throws NullReferenceException. The grade
        /// attribute is not checked, so the first entry with that exLevel is used.
        /// </summary>
        public void GetUpgradeInfo(int exLevel, ItemData.Equip.PartType part, out int gold, out int lapis)
        {
            TargetLevelData levelData = targetLevelDataList.Find(obj => (obj.exLevel == exLevel));
            Requirement requirementData = levelData.requirements.Find(obj => obj.part == part);

            gold = requirementData.gold;
            lapis = requirementData.lapis;
        }

        public ClassData.Status GetStatus(int exLevel)
        {

            TargetLevelData levelData = targetLevelDataList.Find(obj => (obj.exLevel == exLevel));
            // When no entry matches exLevel, this newly constructed status is returned without any
            // fields set.
            ClassData.Status returnStatus = new ClassData.Status();
            if (levelData != null)
            {
                returnStatus.AttackPower = levelData.status.attackPower;
                returnStatus.Armor = levelData.status.armor;
                returnStatus.HealthPoint = levelData.status.healthPoint;
                returnStatus.Mana = levelData.status.mana;
                returnStatus.CriticalChance = levelData.status.criticalChance;
                returnStatus.AttackDamage = levelData.status.attackDamage;
                returnStatus.ReceivingDamageReduction = levelData.status.receivingDamageReduction;
            }
            return returnStatus;
        }

        /// <summary>
        /// The level's stat values act as multipliers: a stat of 200 with a level value of 0.05
        /// gives 10 in the result. Stats that are 0 in the input are skipped and keep their
        /// constructed values in the returned object. The ref argument is only read; the result is
        /// a separate Status.
        /// </summary>
        public ClassData.Status ApplyStatus(ref ClassData.Status status, int exLevel)
        {

            TargetLevelData levelData = targetLevelDataList.Find(obj => (obj.exLevel == exLevel));
            ClassData.Status changeStatus = new ClassData.Status();
            if (levelData != null)
            {
                if (status.AttackPower != 0.0f)
                    changeStatus.AttackPower = status.AttackPower * levelData.status.attackPower;

                if (status.Armor != 0.0f)
                    changeStatus.Armor = status.Armor * levelData.status.armor;

                if (status.HealthPoint != 0.0f)
                    changeStatus.HealthPoint = status.HealthPoint * levelData.status.healthPoint;

                if (status.Mana != 0.0f)
                    changeStatus.Mana = status.Mana * levelData.status.mana;

                if (status.CriticalChance != 0.0f)
                    changeStatus.CriticalChance = status.CriticalChance * levelData.status.criticalChance;

                if (status.AttackDamage != 0.0f)
                    changeStatus.AttackDamage = status.AttackDamage * levelData.status.attackDamage;

                if (status.ReceivingDamageReduction != 0.0f)
                    changeStatus.ReceivingDamageReduction = status.ReceivingDamageReduction * levelData.status.receivingDamageReduction;
            }

            return changeStatus;
        }
        #endregion
    }
}
