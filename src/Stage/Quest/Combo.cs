/*
 * Quest condition that counts how often a combo reaches exactly the desired size, up to a required
 * count. Init reads both numbers from the condition data, restores saved progress from the quest
 * manager and registers the combo handler. Every counted hit is saved back at once.
 */
using System;
using System.Collections.Generic;
using StaticData;
using StaticData.Quest.Condition;
using Condition = StaticData.Quest.Condition;
using LogUtil = FenberixLogger;

namespace Stage.Quest
{
    public class Combo : ICondition
    {
        private int desiredCombo;

        private int count;

        private int currentCount;

        public Combo(Base conditionBase, QuestData questData) : base(conditionBase, questData) { }

        public override bool IsSatisfied()
        {
            return this.currentCount == this.count;
        }

        public override UIStruct.IObject GetDisplayInfo(StaticData.QuestState _state)
        {
            // A COMPLETED quest always shows full progress, whatever the restored count.
            return new UIStruct.Combo(this.desiredCombo, _state == StaticData.QuestState.COMPLETED ? this.count : this.currentCount, this.count);
        }

        protected override bool ParameterCheck(Base conditionBase)
        {
            // A false result makes the base constructor skip Init, so no handler is registered and
            // the condition never counts.
            if((conditionBase as Condition.Combo).DesiredCombo == 0)
            {
                LogUtil.LogError("Combo.ParameterCheck] DesiredCombo is zero.");
                return false;
            }

            if((conditionBase as Condition.Combo).Count == 0)
            {
                LogUtil.LogError("Combo.ParameterCheck] Count is zero.");
                return false;
            }
            
            return true;
        }

        protected override void Init()
        {
            this.desiredCombo = (this.ConditionBase as Condition.Combo).DesiredCombo;
            this.count = (this.ConditionBase as Condition.Combo).Count;

            // The current values (a zero count) are passed with the quest id and type, and the
            // returned list goes through SetValues.
            this.SetValues(SingletonMonoBehaviour<QuestManager>.Instance.GetSaveQuestInfo(this.questId, QuestManager.ObjectType.Combo, this.GetValues()));

            this.onChangedCombo = new ICondition.ChangedComboDelegate(this.ChangedComboHandler);
        }

        private bool ChangedComboHandler(params object[] param)
        {
            var count = (int)param[(int)ParameterIndex.Combo];
            // Only an exact match counts: with DesiredCombo 10, a combo of 10 adds one, 11 adds
            // nothing, and nothing counts once the required count is reached.
            if(count == this.desiredCombo && this.currentCount < this.count)
            {
                ++this.currentCount;
                SingletonMonoBehaviour<QuestManager>.Instance.UpdateSaveQuestInfo(this.questId, QuestManager.ObjectType.Combo, this.GetValues());
                return  true;
            }

            return false;
        }

		protected override List<string> GetValues ()
		{
			List<string> values = new List<string>();
			values.Add(this.currentCount.ToString());

			return values;
		}

		protected override void SetValues (List<string> values)
		{
			if(values.IsNullOrEmpty() || values.Count < 1)
			{
				return;
			}

			int tmp = 0;
			if(int.TryParse(values[0], out tmp))
			{
				this.currentCount = tmp;
			}
		}

        /// <param name="Combo">Combo * （int）</param>
        private enum ParameterIndex
        {
            Combo
        }
    }
}
