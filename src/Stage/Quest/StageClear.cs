using UnityEngine;
using System.Collections.Generic;
using StaticData;

using StaticData.Quest;
using StaticData.Quest.Condition;
using LogUtil = FenberixLogger;

namespace Stage.Quest
{
    /// <summary>
    /// Counts clears of one stage at its minimum difficulty or higher with a given clear type. It
    /// is satisfied when the count reaches the target from static data.
    /// </summary>
    public class StageClear : ICondition
    {
        private int count = 0; // total count
        private int currentCount = 0;

        private StaticData.Quest.Condition.StageClear.Type clearType;

        public StageClear(Base conditionBase, StaticData.QuestData questData)
            : base(conditionBase, questData)
        {
        }

        #region ICondition overrides
        /// <summary>
        /// Equality is enough because the handler never lets currentCount pass count.
        /// </summary>
        public override bool IsSatisfied()
        {
            // check stage clear count is valid
            return count == currentCount;
        }
        public override UIStruct.IObject GetDisplayInfo(StaticData.QuestState _state)
        {
            // A completed quest shows the full target (for example 3/3), whatever count was
            // restored.
            return new UIStruct.StageClear(stageId, stageName, difficulty, clearType, (_state == StaticData.QuestState.COMPLETED ? count : currentCount), count);
        }

        protected override bool ParameterCheck(Base conditionBase)
        {
            StaticData.Quest.Condition.StageClear condition = conditionBase as StaticData.Quest.Condition.StageClear;

            // A zero target would be satisfied at once, because currentCount starts at 0.
            if (condition.Count <= 0)
            {
                LogUtil.LogError("StageClear.ParameterCheck] Count is zero or less than zero.");
                return false;
            }

            return true;
        }

        protected override void Init()
        {
            StaticData.Quest.Condition.StageClear condition = ConditionBase as StaticData.Quest.Condition.StageClear;
            // Target and clear type come from static data. Only the count is restored from save
            // data.
            count = condition.Count;
            clearType = condition.ClearType;

            // get sava data
            List<string> values = SingletonMonoBehaviour<QuestManager>.Instance.GetSaveQuestInfo(this.questId
                                                                                                , QuestManager.ObjectType.StageClear
                                                                                                , this.GetValues());
            // Save data that is missing or shorter than three entries leaves currentCount at 0.
            SetValues(values);

            // set delegate function
            onStageCleared = OnStageClearedHandler;
        }
        #endregion

        /// <summary>
        /// Returns true only when this event raised the count and the save data was updated.
        /// </summary>
        private bool OnStageClearedHandler(params object[] param)
        {
            bool bIncrement = false;

            // Event params are [0] clear type as int, [1] stage id and [2] difficulty as int. With
            // fewer than three params, a mismatch or a lower difficulty, the event is ignored.
            if (param.Length >= 3
                && (int)param[0] == (int)clearType
                && this.stageId.Equals(param[1] as string)
                && this.difficulty <= (StageData.StageDifficultyType)(int)param[2])
            {
                // The cap keeps IsSatisfied's equality test valid. Extra clears return false and
                // write nothing.
                if (currentCount < count)
                {
                    // With count 3, clears move the count 0→1→2→3 and a fourth clear is ignored.
                    ++currentCount;

                    // update sava data
                    SingletonMonoBehaviour<QuestManager>.Instance.UpdateSaveQuestInfo(this.questId
                                                                                    , QuestManager.ObjectType.StageClear
                                                                                    , this.GetValues());
                    bIncrement = true;
                }
            }
            return bIncrement;
        }

        protected override List<string> GetValues() // convert current info to string data
        {
            List<string> values = new List<string>();

            // Saved layout is [stageId, difficulty, currentCount]. SetValues reads index 2, so the
            // order must stay.
            values.Add(stageId.ToString());
            values.Add(difficulty.ToString());
            values.Add(currentCount.ToString()); // save current count only

            return values;
        }

        protected override void SetValues(List<string> values) // set consumed data from string value to current value
        {
            // stageId was unchangeable.
            // difficulty was unchangeable.
            // current count is changeable.
            if (values.IsNullOrEmpty() || values.Count < 3)
                return;

            // An unparsable count keeps the current value.
            int tempCount = 0;
            if (int.TryParse(values[2], out tempCount))
                currentCount = tempCount;
        }
    }
}
