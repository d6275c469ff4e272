/*
 * Counts arena wins toward a target count taken from static data. Init loads the saved win count
 * and registers OnWonOfArenaHandler as onWinOfArena. Each win event raises the count until it
 * reaches the target and saves it, and IsSatisfied checks whether the target has been reached.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;

using StaticData.Quest;
using StaticData.Quest.Condition;
using LogUtil = FenberixLogger;

namespace Stage.Quest
{
    public class WinOfArena : ICondition
    {
        private int count = 0; // total count
        private int currentCount = 0;

        public WinOfArena(Base conditionBase, StaticData.QuestData questData)
            : base(conditionBase, questData)
        {
        }

        #region ICondition overrides
        public override bool IsSatisfied()
        {
            return count == currentCount;
        }
        public override UIStruct.IObject GetDisplayInfo(StaticData.QuestState _state)
        {
            // Once the quest is COMPLETED, the target is shown as the current count.
            return new UIStruct.WinOfArena((_state == StaticData.QuestState.COMPLETED ? count : currentCount), count);
        }

        protected override bool ParameterCheck(Base conditionBase)
        {
            StaticData.Quest.Condition.WinOfArena condition = conditionBase as StaticData.Quest.Condition.WinOfArena;

            // A target of zero or less is rejected with a logged error.
            if (condition.Count <= 0)
            {
                LogUtil.LogError("WinOfArena.ParameterCheck] Count is zero or less than zero.");
                return false;
            }

            return true;
        }

        protected override void Init()
        {
            StaticData.Quest.Condition.WinOfArena condition = ConditionBase as StaticData.Quest.Condition.WinOfArena;
            count = condition.Count;

            // get sava data
            List<string> values = SingletonMonoBehaviour<QuestManager>.Instance.GetSaveQuestInfo(this.questId
                                                                                                , QuestManager.ObjectType.WinOfArena
                                                                                                , this.GetValues());
            // Saved data replaces currentCount only when it parses; otherwise the count starts at
            // zero.
            SetValues(values);

            // set delegate function
            onWinOfArena = OnWonOfArenaHandler;
        }
        #endregion

        /// <summary>
        /// The param count is checked against ICondition.ParameterIndex. With a target of 3, wins
        /// one to three each return true and save; a fourth win returns false and saves nothing.
        /// </summary>
        private bool OnWonOfArenaHandler(params object [] param)
        {
            if (param.Length != this.GetDesiredParameterSize<ICondition.ParameterIndex>())
            {
                LogUtil.LogError("Stage.Quest.WinOfArena.OnWonOfArena] parameter was wrong. "
                    + param.Length + "/" + this.GetDesiredParameterSize<ICondition.ParameterIndex>());
                return false;
            }

            if (currentCount < count)
            {
                ++currentCount;
                SingletonMonoBehaviour<QuestManager>.Instance.UpdateSaveQuestInfo(this.questId
                                                                                , QuestManager.ObjectType.WinOfArena
                                                                                , this.GetValues());
                return true;
            }

            return false;
        }

        protected override List<string> GetValues()
        {
            List<string> values = new List<string>();

            // Only the win count is saved; the target is read again from static data in Init.
            values.Add(currentCount.ToString());

            return values;
        }

        protected override void SetValues(List<string> values)
        {
            if (values.IsNullOrEmpty() || values.Count < 1)
                return;

            int curCount = 0;
            if (int.TryParse(values[0], out curCount))
                currentCount = curCount;
        }
    }
}
