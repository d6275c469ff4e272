/*
 * Quest condition that adds up item counts from gamble or crafting events of one box type, up to a
 * required total. Init reads the count and type, restores saved progress and registers the
 * handler. Each matching event adds its item count, clamps the result to the total and saves it.
 */
using System.Collections.Generic;
using StaticData;
using static StaticData.GambleBox;
using StaticData.Quest.Condition;
using Condition = StaticData.Quest.Condition;
using LogUtil = FenberixLogger;

namespace Stage.Quest
{
	public class GambleOrMaking : ICondition
	{
		/// <summary>
		/// Handler arguments are a box type as a boxed int, then an item count; their number, two,
		/// is the required argument length.
		/// </summary>
		protected enum ParameterIndex
		{
			Type,
			Count
		}

		private int count;
		private int currentCount;
		
		private GambleBoxType type;

		public GambleOrMaking(Base conditionBase, QuestData questData) : base(conditionBase, questData)
		{
		}
		
		public override bool IsSatisfied()
		{
			return this.count == this.currentCount;
		}
		
		public override UIStruct.IObject GetDisplayInfo(StaticData.QuestState _state)
		{
			return new UIStruct.GambleOrMaking(this.type, _state == StaticData.QuestState.COMPLETED ? this.count : this.currentCount, this.count);
		}
		
		protected override bool ParameterCheck(Base conditionBase)
		{
			if((conditionBase as Condition.GambleOrMaking).Count <= 0)
			{
                LogUtil.LogError("GambleOrMaking.ParameterCheck] Count is zero or less than zero.");
				return false;
			}
			
			return true;
		}
		
		protected override void Init()
		{
			this.count = (this.ConditionBase as Condition.GambleOrMaking).Count;
			this.type = (this.ConditionBase as Condition.GambleOrMaking).Type;

			this.SetValues(SingletonMonoBehaviour<QuestManager>.Instance.GetSaveQuestInfo(this.questId, QuestManager.ObjectType.GambleOrMaking, this.GetValues()));

			this.onGambleOrMakingDone = new ICondition.GambleOrMakingDoneDelegate(this.OnOpenHandler);
		}
		
		private bool OnOpenHandler(params object[] param)
		{
			// A wrong argument count is logged and the event is ignored.
			if(param.Length != this.GetDesiredParameterSize<ParameterIndex>())
			{
                LogUtil.LogError("GambleOrMaking.OnGambleDone] parameter size was wrong. paramLengh:" + param.Length + ", desiredParamLength:" + GetDesiredParameterSize<ParameterIndex>());
				return false;
			}

			GambleBoxType type = (GambleBoxType)(int)param[(int)ParameterIndex.Type];
			int itemCount = (int)param[(int)ParameterIndex.Count];

			// An event of another type, or one arriving after completion, changes nothing and
			// returns false.
			if(this.type == type  && this.currentCount < this.count)
			{
				this.currentCount += itemCount;
				// The total is clamped: with count 10 and 8 done, an event of 5 gives 13, which is
				// stored as 10.
				if(this.currentCount >= this.count)
				{
					this.currentCount = this.count;
				}
				SingletonMonoBehaviour<QuestManager>.Instance.UpdateSaveQuestInfo(this.questId, QuestManager.ObjectType.GambleOrMaking, this.GetValues());
				return true;
			}
			
			return false;
		}

		protected override List<string> GetValues ()
		{
			List<string> values = new List<string>();

			// The type name is saved at index 0, but SetValues reads only index 1, the count.
			values.Add(this.type.ToString());
			values.Add(this.currentCount.ToString());
			return values;
		}

		protected override void SetValues (List<string> values)
		{
			if(values.IsNullOrEmpty() || values.Count < 2)
			{
				return;
			}
			
			int tmp = 0;
			if(int.TryParse(values[1], out tmp))
			{
				this.currentCount = tmp;
			}
		}

	}
}
