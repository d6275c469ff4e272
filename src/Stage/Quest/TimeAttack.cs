/*
 * Tracks a time-attack condition: a stage clear within a limit in seconds taken from static data.
 * Init loads saved progress and registers OnTimeAttackHandler as onTimeAttack. Each report records
 * the clear time and saves, and IsSatisfied compares that time with the limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using StaticData;

using StaticData.Quest;
using StaticData.Quest.Condition;
using LogUtil = FenberixLogger;

namespace Stage.Quest
{
    public class TimeAttack : ICondition
    {
        /// <summary>
        /// Gives the position of the clear time in the event params; the enum is also passed to
        /// GetDesiredParameterSize to check the param count.
        /// </summary>
        enum ParameterIndex
        {
            ClearTime = 0
        }

        private int clearSeconds = 0;
        private int totalSeconds = 0;
        private bool isCleared = false;

        public TimeAttack(Base conditionBase, StaticData.QuestData questData)
            : base(conditionBase, questData)
        {
        }

        #region ICondition overrides
        /// <summary>
        /// With a limit of 120, a clear time of 120 satisfies the condition and 121 does not.
        /// Before any clear, it is unsatisfied.
        /// </summary>
        public override bool IsSatisfied()
        {
            if (isCleared == false)
                return false;

            return clearSeconds <= totalSeconds;
        }
        public override UIStruct.IObject GetDisplayInfo(StaticData.QuestState _state)
        {
            // Once the quest is COMPLETED, the limit is shown in place of the recorded clear time.
            return new UIStruct.TimeAttack(stageId, stageName, difficulty, (_state == StaticData.QuestState.COMPLETED ? totalSeconds : clearSeconds), totalSeconds);
        }

        protected override bool ParameterCheck(Base conditionBase)
        {
            StaticData.Quest.Condition.TimeAttack condition = conditionBase as StaticData.Quest.Condition.TimeAttack;

            if (condition.Seconds <= 0)
            {
                LogUtil.LogError("TimeAttack.ParameterCheck] Seconds is zero or less than zero.");
                return false;
            }

            return true;
        }

        protected override void Init()
        {
            StaticData.Quest.Condition.TimeAttack condition = ConditionBase as StaticData.Quest.Condition.TimeAttack;
            totalSeconds = condition.Seconds;

            // get sava data
            List<string> values = SingletonMonoBehaviour<QuestManager>.Instance.GetSaveQuestInfo(this.questId
                                                                                                , QuestManager.ObjectType.TimeAttack
                                                                                                , this.GetValues());
            // A saved "True" sets isCleared while clearSeconds stays 0, so the restored condition
            // counts as satisfied.
            SetValues(values);

            // set delegate function
            onTimeAttack = OnTimeAttackHandler;
        }
        #endregion

        /// <summary>
        /// Each valid report sets isCleared and overwrites clearSeconds, so a later, slower clear
        /// replaces an earlier one. A wrong param count logs an error and changes nothing.
        /// </summary>
        private bool OnTimeAttackHandler(params object[] param)
        {
            if (param.Length != this.GetDesiredParameterSize<ParameterIndex>())
            {
                LogUtil.LogError("Stage.Quest.TimeAttack.OnTimeAttack] parameter was wrong. "
                    + param.Length + "/" + this.GetDesiredParameterSize<ParameterIndex>());
                return false;
            }

            isCleared = true;
            clearSeconds = (int)param[(int)ParameterIndex.ClearTime];

            SingletonMonoBehaviour<QuestManager>.Instance.UpdateSaveQuestInfo(this.questId
                                                                                , QuestManager.ObjectType.TimeAttack
                                                                                , this.GetValues());
            return true;
        }

        /// <summary>
        /// Only the cleared flag is saved, and it is saved true only for a clear within the limit.
        /// clearSeconds is not part of the save data.
        /// </summary>
        protected override List<string> GetValues()
        {
            List<string> values = new List<string>();
            // Saves the result of IsSatisfied, so a clear over the limit is stored as "False".
            values.Add(IsSatisfied().ToString());
            return values;
        }

        protected override void SetValues(List<string> values)
        {
            if (values.IsNullOrEmpty() || values.Count < 1)
                return;

            bool check = false;
            // An unparsable value leaves isCleared at its current value.
            if (Boolean.TryParse(values[0], out check))
                isCleared = check;
        }
    }
}
