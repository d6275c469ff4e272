/*
 * Holds the condition objects that QuestConditionFactory builds for one quest from its static
 * condition entries. Game events enter through ObjectUpdated, which passes the event params to
 * each condition through the handler that matches the event type. IsConditionSatisfied and
 * GetUIData then read back the combined result.
 */
using System.Collections.Generic;
using Stage.Quest;
using StaticData;
using StaticData.Quest;
using StaticData.Quest.Condition;
using LogUtil = FenberixLogger;

public class QuestConditionController
{
    private delegate bool UpdateFuncDelegate(params object[] param);
    private UpdateFuncDelegate updateFunc = null;

    private BetterList<ICondition> conditionList = new BetterList<ICondition>();

    public QuestConditionController(List<StaticData.Quest.Condition.Base> conditions, StaticData.QuestData questData)
    {
        foreach (var item in conditions)
        {
            conditionList.Add(QuestConditionFactory.Get(item, questData));
        }
    }

    public bool IsEmpty()
    {
        return conditionList.size == 0;
    }

    /// <summary>
    /// True only when every condition is satisfied; an empty list yields true.
    /// </summary>
    public bool IsConditionSatisfied()
    {
        foreach (var item in conditionList)
        {
            if (item.IsSatisfied() == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Maps an event type to the matching handler member of the condition. Any other type falls
    /// back to NullObjectUpdated, which logs an error and reports no progress.
    /// </summary>
    private UpdateFuncDelegate GetUpdateFunc(ICondition condition, QuestManager.ObjectType objectType)
    {
        switch (objectType)
        {
            case QuestManager.ObjectType.KillNpc:
                return condition.ObjectDestroyed;

            case QuestManager.ObjectType.Combo:
                return condition.ChangeCombo;

            case QuestManager.ObjectType.GambleOrMaking:
                return condition.GambleOrMaking;

            case QuestManager.ObjectType.StageClear:
                return condition.StageClear;

            case QuestManager.ObjectType.WinOfArena:
                return condition.WinOfArena;

            case QuestManager.ObjectType.TimeAttack:
                return condition.TimeAttack;

            case QuestManager.ObjectType.Enchant:
                return condition.Enchant;

            default:
                return NullObjectUpdated;
        }
    }

    private bool NullObjectUpdated(params object[] param)
    {
        LogUtil.LogError("QuestConditionController.NullObjectUpdated] GetUpdateFunc was wrong.");
        return false;
    }

    public bool ObjectUpdated(QuestManager.ObjectType objectType, params object[] param)
    {
        bool bIncrement = false;

        foreach (var condition in conditionList)
        {
            // Each condition is called even after one has reported progress, so every condition
            // can count the same event; the result is true if any of them did.
            if (GetUpdateFunc(condition, objectType)(param) == true
                && bIncrement == false)
            {
                bIncrement = true;
            }
        }

        return bIncrement;
    }

    public void Release()
    {
        conditionList.Clear();
    }

    public List<Stage.Quest.UIStruct.IObject> GetUIData(StaticData.QuestState _state)
    {
        List<Stage.Quest.UIStruct.IObject> objectList = new List<Stage.Quest.UIStruct.IObject>();

        foreach (var condition in conditionList)
        {
            // One display entry per condition, in list order, built for the given quest state.
            objectList.Add(condition.GetDisplayInfo(_state));
        }

        return objectList;
    }
}
