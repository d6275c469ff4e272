/*
 * Turns a list of identify entries into one bonus Status, then scales it by item type. Every entry
 * whose statusName matches one of the listed stat names has its value added to that stat. Gear
 * bonuses are then multiplied by the status table row for the item level. Pet bonuses are
 * multiplied by the pet enhance table entry for the enhance level. Meteor bonuses are returned as
 * the plain sums.
 */
using System.Collections.Generic;
using StaticData;
using KritikaMobile.Network.Model;
using UnityEngine;

public class IdentifyStatusModule
{
    /// <summary>
    /// Chooses the scaling step in GetIdentifyStatus. Meteor has no branch, so it is never scaled.
    /// </summary>
    public enum IdentifyType
    {
        Gear = 0,
        Pet = 1,
        Meteor = 2,
    }

    public IdentifyStatusModule()
    {
    }

    /// <summary>
    /// A null list returns a new Status with nothing added. Entries with a name that is not listed
    /// are skipped. Entries that share a name add together, so two AttackPower entries of 5 and 3
    /// give 8 before scaling.
    /// </summary>
    public ClassData.Status GetIdentifyStatus(List<ItemIdentifyModel> identifyList, int itemLevel, int enhanceLevel, IdentifyType identifyType)
    {
        ClassData.Status bonusStatus = new ClassData.Status();

        if (identifyList == null) 
            return bonusStatus;

        foreach (ItemIdentifyModel identifyItem in identifyList)
        {
            if (identifyItem.statusName == "AttackPower")
                bonusStatus.AttackPower += identifyItem.value;
            else if (identifyItem.statusName == "AttackDamage")
                bonusStatus.AttackDamage += identifyItem.value;
            else if (identifyItem.statusName == "CriticalChance")
                bonusStatus.CriticalChance += identifyItem.value;
            else if (identifyItem.statusName == "HealthPoint")
                bonusStatus.HealthPoint += identifyItem.value;
            else if (identifyItem.statusName == "Mana")
                bonusStatus.Mana += identifyItem.value;
            else if (identifyItem.statusName == "Armor")
                bonusStatus.Armor += identifyItem.value;
            else if (identifyItem.statusName == "ReceivingDamageReduction")
                bonusStatus.ReceivingDamageReduction += identifyItem.value;
            else if (identifyItem.statusName == "MTAttackPowerRate")
                bonusStatus.MTAttackPowerRate += identifyItem.value;
            else if (identifyItem.statusName == "MTDamageReductionRate")
                bonusStatus.MTDamageReductionRate += identifyItem.value;
            else if (identifyItem.statusName == "PTAttackPowerRate")
                bonusStatus.PTAttackPowerRate += identifyItem.value;
            else if (identifyItem.statusName == "PTDamageReductionRate")
                bonusStatus.PTDamageReductionRate += identifyItem.value;
        }

        // Scaling runs after every entry has been summed, so each multiplier applies to the total
        // and not to each entry one by one.
        if(identifyType == IdentifyType.Gear)
            bonusStatus = GearIdentifyStatus(bonusStatus, itemLevel);
        else if(identifyType == IdentifyType.Pet)
            bonusStatus = PetIdentifyStatus(bonusStatus, enhanceLevel);

        return bonusStatus;
    }

    /// <summary>
    /// Goes through the pet path with enhance level 0, so EnhancementIdentifyStatus changes nothing
    /// and the summed values come back as they are.
    /// </summary>
    public ClassData.Status GetPetBaseStatus(List<ItemIdentifyModel> identifyList, ItemData.ItemGrade grade)
    {
        return GetIdentifyStatus(identifyList, 0, 0, IdentifyType.Pet);
    }

    /// <summary>
    /// Only five stats are scaled: AttackPower, Armor, CriticalChance, HealthPoint and Mana. The
    /// damage, reduction and rate bonuses stay as they were summed.
    /// </summary>
    private ClassData.Status GearIdentifyStatus(ClassData.Status identifyStatus, int itemLevel)
    {
        // Item levels start at 1 while the table starts at 0, so level 1 reads row 0. Level 0 or
        // below is clamped to row 0 as well.
        itemLevel = Mathf.Max(0, itemLevel - 1);

        StatusTable.Status validStatus = StaticDataManager.Instance.statusTableInfo.StatusList[itemLevel];

        identifyStatus.AttackPower *= validStatus.AttackPower;
        identifyStatus.Armor *= validStatus.Armor;
        identifyStatus.CriticalChance *= validStatus.CriticalChance;
        identifyStatus.HealthPoint *= validStatus.HealthPoint;
        identifyStatus.Mana *= validStatus.Mana;

        return identifyStatus;
    }

    private ClassData.Status PetIdentifyStatus(ClassData.Status identifyStatus, int enhanceLevel)
    {
        return EnhancementIdentifyStatus(identifyStatus, enhanceLevel, StaticDataManager.Instance.petEnhanceTable);
    }

    /// <summary>
    /// Enhance level 0 or below leaves the status as it is. Above 0, the value for that level plus
    /// 1 is the multiplier for all eleven summed stats, so a level value of 0.2 turns an
    /// AttackPower bonus of 10 into 12.
    /// </summary>
    private ClassData.Status EnhancementIdentifyStatus(ClassData.Status identifyStatus, int enhanceLevel, ItemEnhanceTable itemEnhanceTable)
    {
        if (enhanceLevel > 0)
        {
            ClassData.Status validStatus = itemEnhanceTable.EnhanceValuePerLevel[enhanceLevel] + 1f; // 가산된 곱셈
            identifyStatus.Armor *= validStatus.Armor;
            identifyStatus.AttackPower *= validStatus.AttackPower;
            identifyStatus.HealthPoint *= validStatus.HealthPoint;
            identifyStatus.Mana *= validStatus.Mana;
            identifyStatus.CriticalChance *= validStatus.CriticalChance;
            identifyStatus.AttackDamage *= validStatus.AttackDamage;
            identifyStatus.ReceivingDamageReduction *= validStatus.ReceivingDamageReduction;
            identifyStatus.MTAttackPowerRate *= validStatus.MTAttackPowerRate;
            identifyStatus.PTAttackPowerRate *= validStatus.PTAttackPowerRate;
            identifyStatus.MTDamageReductionRate *= validStatus.MTDamageReductionRate;
            identifyStatus.PTDamageReductionRate *= validStatus.PTDamageReductionRate;
        }

        return identifyStatus;
    }
}
