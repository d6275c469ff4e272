/*
 * Scales an item's base Status by the enhancement table entry for its part and level, and returns
 * a new Status without changing the input. Sockets and pets each use their own table, and every
 * other part uses the equipment table.
 */
using System;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

public class ItemEnhancer
{
    public ItemEnhancer()
    {
    }

    public static StaticData.ClassData.Status GetEnhancedStatus(StaticData.ItemData.Equip.PartType part, StaticData.ClassData.Status status, int enhanceLevel)
    {
        // This is returned as-is when the level is past the end of the chosen table, so an
        // out-of-range level yields a freshly constructed Status instead of a scaled one.
        StaticData.ClassData.Status status2 = new StaticData.ClassData.Status();
        StaticData.ClassData.Status num;
        if(part == StaticData.ItemData.Equip.PartType.SOCKET)
        {
            if(StaticDataManager.Instance.socketEnhanceTable.EnhanceValuePerLevel.Count <= enhanceLevel)
            {
                return status2;
            }
            num = StaticDataManager.Instance.socketEnhanceTable.EnhanceValuePerLevel[enhanceLevel] + 1f;
        }
        else if(part == StaticData.ItemData.Equip.PartType.PET)
        {
            if(StaticDataManager.Instance.petEnhanceTable.EnhanceValuePerLevel.Count <= enhanceLevel)
            {
                return status2;
            }
            num = StaticDataManager.Instance.petEnhanceTable.EnhanceValuePerLevel[enhanceLevel] + 1f;
        }
        else
        {
            if(StaticDataManager.Instance.equipmentEnhanceTable.EnhanceValuePerLevel.Count <= enhanceLevel)
            {
                return status2;
            }
            num = StaticDataManager.Instance.equipmentEnhanceTable.EnhanceValuePerLevel[enhanceLevel] + 1f;
        }
        // Core stats are multiplied by the matching field of num, so Armor 100 with num.Armor 1.1
        // becomes 110.
        status2.Armor = status.Armor * num.Armor;
        status2.AttackPower = status.AttackPower * num.AttackPower;
        status2.HealthPoint = status.HealthPoint * num.HealthPoint;
        status2.Mana = status.Mana * num.Mana;
        status2.CriticalChance = status.CriticalChance * num.CriticalChance;
        // Percentage stats are combined by adding, then rounded to four decimals: a stat of 0.2
        // with a factor of 1.05 gives 0.2 + 1.05 - 1 = 0.25. A zero stat is skipped and keeps its
        // constructed value.
        if(status.AttackDamage != 0f)
        {
            status2.AttackDamage = Mathf.Round((status.AttackDamage + num.AttackDamage - 1f) * 10000f) / 10000f;
        }
        if(status.ReceivingDamageReduction != 0f)
        {
            status2.ReceivingDamageReduction = Mathf.Round((status.ReceivingDamageReduction + num.ReceivingDamageReduction - 1f) * 10000f) / 10000f;
        }
        return status2;
    }
}
