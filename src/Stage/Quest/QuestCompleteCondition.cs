using System;
using System.Collections.Generic;
using StaticData;
using StaticData.Quest.Condition;

namespace Stage.Quest
{
    /// <summary>
    /// The complete conditions of one quest as the client counts them: one ICondition per condition
    /// of the quest data that has a counter here (Stage.Quest.&lt;name&gt;); the others are counted
    /// by the server only.
    /// </summary>
    public class QuestCompleteCondition
    {
        private List<ICondition> conditions = new List<ICondition>();

        public QuestCompleteCondition(QuestData questData)
        {
            if (questData == null || questData.CompleteCondition == null)
            {
                return;
            }

            foreach (Base conditionBase in questData.CompleteCondition)
            {
                if (conditionBase == null || Type.GetType("Stage.Quest." + conditionBase.GetType().Name) == null)
                {
                    continue;
                }
                ICondition condition = QuestConditionFactory.Get(conditionBase, questData);
                if (condition != null)
                {
                    conditions.Add(condition);
                }
            }
        }

        public bool IsEmpty()
        {
            return conditions.Count == 0;
        }

        /// <summary>
        /// True when there is something to count and all of it is done.
        /// </summary>
        public bool IsConditionSatisfied()
        {
            if (IsEmpty())
            {
                return false;
            }
            foreach (ICondition condition in conditions)
            {
                if (!condition.IsSatisfied())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Hands a play event to every condition; true when one of them counted it.
        /// </summary>
        public bool ObjectUpdated(QuestManager.ObjectType objectType, params object[] updatedData)
        {
            bool updated = false;
            foreach (ICondition condition in conditions)
            {
                switch (objectType)
                {
                case QuestManager.ObjectType.KillNpc:
                    updated |= condition.ObjectDestroyed(updatedData);
                    break;
                case QuestManager.ObjectType.Combo:
                    updated |= condition.ChangeCombo(updatedData);
                    break;
                case QuestManager.ObjectType.StageClear:
                    updated |= condition.StageClear(updatedData);
                    break;
                case QuestManager.ObjectType.GambleOrMaking:
                    updated |= condition.GambleOrMaking(updatedData);
                    break;
                case QuestManager.ObjectType.WinOfArena:
                    updated |= condition.WinOfArena(updatedData);
                    break;
                case QuestManager.ObjectType.TimeAttack:
                    updated |= condition.TimeAttack(updatedData);
                    break;
                case QuestManager.ObjectType.Enchant:
                    updated |= condition.Enchant(updatedData);
                    break;
                }
            }
            return updated;
        }

        public List<UIStruct.IObject> GetDisplayInfo(QuestState state)
        {
            List<UIStruct.IObject> list = new List<UIStruct.IObject>();
            foreach (ICondition condition in conditions)
            {
                list.Add(condition.GetDisplayInfo(state));
            }
            return list;
        }
    }
}
