/*
 * Wraps one awakening mission, combining its static definition with the server's quest state. The
 * constructor reads the mission count from AwakeningManager and scales the completion target. It
 * then prices instant completion from that scaled target and the saved progress, and settles the
 * initial state. The order matters: the price and the completable check both read the scaled
 * `_condition.Count`. Progress is read live from equipped items, character power or player status
 * for some condition types, and from the server count for all others.
 */
using System;
using System.Collections.Generic;
using StaticData;
using KritikaMobile.Network.Model;
using AwakenMission = StaticData.AwakenMission;
using Condition = StaticData.AwakenMission.Condition;
using PartType = StaticData.ItemData.Equip.PartType;
using ItemData = StaticData.ItemData;
using UnityEngine;

public class AwakeningMissionInfo
{
    /// <summary>
    /// Per-mission growth rate: 4% per mission for Awakening and AwakeningPoint targets, and the
    /// growth rate of the instant-completion price.
    /// </summary>
    private static double resetCountFactor = 0.04;
    private static double superAwakenResetCountFactor = 0.02;
    /// <summary>
    /// Constant offset added once the mission count reaches the threshold where growth stops being
    /// linear.
    /// </summary>
    private static double resetCountFactor2 = 0.33;
    /// <summary>
    /// Exponent applied to the mission count past that threshold, so growth flattens.
    /// </summary>
    private static double resetCountFactor3 = 0.7;

    public Condition.Base condition { get { return _condition; } }
    public int immediatelyCompleteCash { get { return _immediatelyCompleteCash; } }
    public string questId { get { return _questStateModel.questId; } }
    public QuestState questState { get { return _questState; } }
    public float currentCount { get { return GetMissionCurrentCount(); } }
    public List<AwakenMissionData.RewardItem> rewardItemList { get { return _missionData.RewardItemList; } }
    public AwakenMissionData.MissionType missionType { get { return _missionData.Type; } }

    private AwakenMissionData _missionData;
    private Condition.Base _condition;
    private int _immediatelyCompleteCash;
    private QuestState _questState = QuestState.ACCEPTED;
    private QuestStateModel _questStateModel;

    public AwakeningMissionInfo(AwakenMissionData missionData, QuestStateModel questStateModel)
    {
        _missionData = missionData;
        _questStateModel = questStateModel;
        // The scaled target is written to `_condition`, while `_missionData.Condition` keeps
        // supplying the unscaled base on every calculation.
        _condition = (Condition.Base)_missionData.Condition.Clone();
        _immediatelyCompleteCash = _missionData.ImmediatelyCompleteCash;
        CalculateConditionCount();
        CalculateCash();
        // The server status is kept only when it is COMPLETED. Otherwise it is replaced by a check
        // against local progress, so an accepted mission can start as COMPLETABLE and a
        // completable one can fall back to ACCEPTED.
        _questState = (QuestState)questStateModel.questStatus;
        if (IsCompleted() == false)
            _questState = IsCompletable() ? QuestState.COMPLETABLE : QuestState.ACCEPTED;
    }

    /// <summary>
    /// Scales the target by missions done. Awakening and AwakeningPoint grow linearly by 4% each below
    /// 15 missions; other types by 2% each below 30. Example: base 100 at 10 missions gives 100 +
    /// ceil(100*10*0.04) = 140.
    /// </summary>
    private void CalculateConditionCount()
    {
        int missionCount = AwakeningManager.Instance.missionCount;
        // A negative count is treated as zero, which leaves the target at its base value.
        if (missionCount <= 0)
            missionCount = 0;
        if (_missionData.Type == AwakenMissionData.MissionType.Awakening || _missionData.Type == AwakenMissionData.MissionType.AwakeningPoint)
        {
            // Past 15 missions the growth is base * (missionCount^0.7 * 0.04 + 0.33), rounded up.
            // For example, base 100 at 16 missions gives 16^0.7 ≈ 6.964, so 100 * 0.6086 ≈ 60.86,
            // which rounds up to 61 for a target of 161.
            if (missionCount >= 15)
                _condition.Count = _missionData.Condition.Count + (long)(Math.Ceiling(_missionData.Condition.Count * (Math.Pow((double)missionCount, resetCountFactor3) * resetCountFactor + resetCountFactor2)));
            else
                _condition.Count = _missionData.Condition.Count + (long)(Math.Ceiling(_missionData.Condition.Count * missionCount * resetCountFactor));
        }
        else
        {
            // Past 30 missions the same curve uses 0.02, so base 100 at 30 missions gives 30^0.7 ≈
            // 10.81, and 100 * 0.5463 ≈ 54.63 rounds up to 55 for a target of 155.
            if (missionCount >= 30)
                _condition.Count = _missionData.Condition.Count + (long)(Math.Ceiling(_missionData.Condition.Count * (Math.Pow((double)missionCount, resetCountFactor3) * superAwakenResetCountFactor + resetCountFactor2)));
            else
                _condition.Count = _missionData.Condition.Count + (long)(Math.Ceiling(_missionData.Condition.Count * missionCount * superAwakenResetCountFactor));
        }
    }

    // complete cash 계산
    private void CalculateCash()
    {
        int missionCount = AwakeningManager.Instance.missionCount;

        if (missionCount <= 0)
            missionCount = 0;

        // These condition types keep the flat static price no matter how far the mission has
        // progressed.
        if(_condition is Condition.AchieveStatus 
            || _condition is Condition.AwakenSkillLevelup 
            || _condition is Condition.Equipment 
            || _condition is Condition.EquipExSuperiorLevel 
            || _condition is Condition.GemCrafting
            )
        {
            _immediatelyCompleteCash = _missionData.ImmediatelyCompleteCash;
        }
        else
        {
            // The base price grows 4% per mission. The price then shrinks with the square of the
            // remaining fraction of the scaled target, with 10% always charged. For example, with
            // base 100, zero missions, target 10 and progress 5, the result is ceil(90 * 0.25) +
            // 10 = 23 + 10 = 33, while zero progress gives the full 100.
            int initCash = (int)Math.Ceiling(_missionData.ImmediatelyCompleteCash * (1 + (resetCountFactor * missionCount)));
            int countloss = (int)Math.Ceiling(initCash * 0.9 * Mathf.Pow(((float)(_condition.Count - _questStateModel.count) / (float)_condition.Count), 2f))
                                    + (int)Math.Ceiling(initCash * 0.1);

            // A negative static price is left as it is instead of being replaced by the computed
            // price.
            if (_immediatelyCompleteCash >= 0)
                _immediatelyCompleteCash = countloss;
        }
    }

    public void Complete()
    {
        _questState = QuestState.COMPLETED;
    }

    public bool IsCompleted()
    {
        return _questState == QuestState.COMPLETED;
    }

    public bool IsCompletable()
    {
        // Status targets compare rounded values. Rate statuses are compared as percentages to two
        // decimals, so 0.1234 (12.34) falls short of 0.1235 (12.35). Other statuses are rounded to
        // whole numbers, so 99.6 meets a target of 100.
        if (_condition is Condition.AchieveStatus)
        {
            switch (((Condition.AchieveStatus)_condition).StatusName)
            {
                case ItemIdentify.StatusType.AttackDamage:
                case ItemIdentify.StatusType.ReceivingDamageReduction:
                case ItemIdentify.StatusType.PTAttackPowerRate:
                case ItemIdentify.StatusType.MTAttackPowerRate:
                case ItemIdentify.StatusType.PTDamageReductionRate:
                case ItemIdentify.StatusType.MTDamageReductionRate:
                    return Math.Round((GetMissionCurrentCount() * 100), 2) >= Math.Round((((Condition.AchieveStatus)_condition).Value * 100), 2);
                default:
                    return Math.Round(GetMissionCurrentCount(), 0) >= Math.Round(((Condition.AchieveStatus)_condition).Value, 0);
            }
        }

        if (GetMissionCurrentCount() >= _condition.Count)
            return true;

        return false;
    }

    private float GetMissionCurrentCount()
    {
        // Equipment conditions count what is equipped right now. A part other than NONE or SOCKET
        // falls through to the server-stored count.
        if (_condition is Condition.Equipment)
        {
            Condition.Equipment equipCondition = (Condition.Equipment)_condition;

            switch (equipCondition.Part)
            {
                case PartType.NONE:
                    return GetEquipmentCount(ItemData.InventoryTabType.EQUIPMENT_TAB, equipCondition.Grade, equipCondition.EnhancementLevel);
                case PartType.SOCKET:
                    return GetEquipmentCount(ItemData.InventoryTabType.SOCKET_TAB, equipCondition.Grade, equipCondition.EnhancementLevel);
            }
        }
        else if (_condition is Condition.AchievePower)
        {
            // Power is truncated to a whole number before the comparison.
            return (int)PlayerManager.Instance.currentCharacterInfo.power;
        }
        else if (_condition is Condition.AchieveStatus)
        {
            return GetStatusValue(((Condition.AchieveStatus)_condition).StatusName);
        }

        return _questStateModel.count;
    }

    private long GetEquipmentCount(ItemData.InventoryTabType invenType, ItemData.ItemGrade grade, int enhancementLevel)
    {
        var equippedItemList = InventoryManager.Instance.GetEquippedItems(invenType);

        long equipCount = 0;
        foreach (var slotData in equippedItemList)
        {
            // The socket tab is narrowed to socket-part items only.
            if (invenType == ItemData.InventoryTabType.SOCKET_TAB && slotData.Part != PartType.SOCKET)
                continue;
            if (grade <= slotData.itemData.Grade)
            {
                // A negative enhancement level accepts any level; otherwise the item's level must
                // be at least the given value. The grade check also passes when the item's grade
                // is higher.
                if ((enhancementLevel < 0) || (enhancementLevel <= slotData.enhanceLevel))
                {
                    equipCount++;
                }
            }
        }
        return equipCount;
    }

    private float GetStatusValue(ItemIdentify.StatusType statusName)
    {
        ClassData.Status status = PlayerManager.Instance.PlayerStatus;

        switch (statusName)
        {
            case ItemIdentify.StatusType.AttackPower:
                return status.AttackPower;
            case ItemIdentify.StatusType.AttackDamage:
                return status.AttackDamage;
            case ItemIdentify.StatusType.AttackSpeed:
                return status.AttackSpeed;
            case ItemIdentify.StatusType.CriticalChance:
                return status.CriticalChance;
            case ItemIdentify.StatusType.HealthPoint:
                return status.HealthPoint;
            case ItemIdentify.StatusType.Mana:
                return status.Mana;
            case ItemIdentify.StatusType.Armor:
                return status.Armor;
            case ItemIdentify.StatusType.ReceivingDamageReduction:
                return status.ReceivingDamageReduction;
            case ItemIdentify.StatusType.MovementSpeed:
                return status.MovementSpeed;
            case ItemIdentify.StatusType.PTAttackPowerRate:
                return status.PTAttackPowerRate;
            case ItemIdentify.StatusType.MTAttackPowerRate:
                return status.MTAttackPowerRate;
            case ItemIdentify.StatusType.PTDamageReductionRate:
                return status.PTDamageReductionRate;
            case ItemIdentify.StatusType.MTDamageReductionRate:
                return status.MTDamageReductionRate;
        }
        // Status types not listed here report 0, so a target above 0 on them is never met.
        return 0;
    }
}
