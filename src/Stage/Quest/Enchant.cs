/*
 * Quest condition that counts enchant events up to a required count, without looking at the
 * event's arguments. Init restores saved progress from the quest manager and registers the enchant
 * handler. Each counted event is saved back at once as a one-entry list holding the count.
 */
using System.Collections.Generic;
using StaticData;
using StaticData.Quest.Condition;
using Condition = StaticData.Quest.Condition;
using LogUtil = FenberixLogger;

namespace Stage.Quest
{
    public class Enchant : ICondition
    {
        private int count;

        private int currentCount;

        public Enchant(Base conditionBase, QuestData questData) : base(conditionBase, questData) { }

        public override bool IsSatisfied()
        {
            return this.currentCount == this.count;
        }

        public override UIStruct.IObject GetDisplayInfo(StaticData.QuestState _state)
        {
            return new UIStruct.Enchant(_state == StaticData.QuestState.COMPLETED ? this.count : this.currentCount, this.count);
        }

        protected override bool ParameterCheck(Base conditionBase)
        {
            // Zero makes the base constructor skip Init, leaving no handler registered.
            if((conditionBase as Condition.Enchant).Count == 0)
            {
                LogUtil.LogError("Enchant.ParameterCheck] Count is zero.");
                return false;
            }

            return true;
        }

        protected override void Init()
        {
            this.count = (this.ConditionBase as Condition.Enchant).Count;
            this.SetValues(SingletonMonoBehaviour<QuestManager>.Instance.GetSaveQuestInfo(this.questId, QuestManager.ObjectType.Enchant, this.GetValues()));
            this.onEnchant = new ICondition.EnchantDelegate(this.OnEnchantHandler);
        }

        private bool OnEnchantHandler(params object[] param)
        {
            // Counting stops at the required count, so IsSatisfied's equality holds once it is
            // reached; e.g. with count 3 the third enchant reaches 3 and later ones return false.
            if(this.currentCount < this.count)
            {
                ++this.currentCount;
                SingletonMonoBehaviour<QuestManager>.Instance.UpdateSaveQuestInfo(this.questId, QuestManager.ObjectType.Enchant, this.GetValues());
                return true;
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
			// Missing or unparsable saved data leaves the count at its current value.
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
    }
}
