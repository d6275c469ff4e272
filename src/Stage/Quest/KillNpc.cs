/*
 * Quest condition that counts kills of one NPC id up to a required number. Init reads the id and
 * count, looks up the NPC's display name, restores saved progress and registers the
 * destroyed-object handler. Each counted kill is saved at once as a list of the NPC name and the
 * count.
 */
using System;
using System.Collections.Generic;
using StaticData;
using StaticData.Quest.Condition;
using UnityEngine;
using Condition = StaticData.Quest.Condition;
using LogUtil = FenberixLogger;

namespace Stage.Quest
{
    public class KillNpc : ICondition
    {
        /// <summary>
        /// Hides the base enum; the handler expects exactly one argument, the NPC id.
        /// </summary>
        private enum ParameterIndex
        {
            NpcId
        }

        private string npcId;

        private int count;

        private int currentCount;

        private string npcName;

        public KillNpc (Base conditionBase, QuestData questData) : base (conditionBase, questData){ }

        public override bool IsSatisfied()
        {
            return this.count == this.currentCount;
        }

        public override UIStruct.IObject GetDisplayInfo(StaticData.QuestState _state)
        {
            return new UIStruct.KillNpc(this.npcId, this.npcName, _state == StaticData.QuestState.COMPLETED ? this.count : this.currentCount, this.count);
        }

        protected override bool ParameterCheck(Base conditionBase)
        {
            // Either failure makes the base constructor skip Init, so the condition never counts.
            if((conditionBase as Condition.KillNpc).NpcId == null)
            {
                LogUtil.LogError("KillNpc.ParameterCheck] NpcId is null.");
                return false;
            }

            if((conditionBase as Condition.KillNpc).Count == 0)
            {
                LogUtil.LogError("KillNpc.ParameterCheck] Count is zero.");
                return false;
            }

            return true;
        }

        protected override void Init()
        {
            this.npcId = (this.ConditionBase as Condition.KillNpc).NpcId;
            this.count = (this.ConditionBase as Condition.KillNpc).Count;
            // Must run before GetValues below, which calls ToString on the name and would throw
            // while it is null; the id must also exist in the static NPC table.
            this.npcName = (string)SingletonMonoBehaviour<StaticDataManager>.Instance.npcInfo[this.npcId].NpcName;

			this.SetValues(SingletonMonoBehaviour<QuestManager>.Instance.GetSaveQuestInfo(this.questId, QuestManager.ObjectType.KillNpc, this.GetValues()));

			this.onObjectDestroyed = new ICondition.ObjectDestroyedDelegate(this.ObjectDestroyedHandler);
        }

        private bool ObjectDestroyedHandler(params object[] param)
        {
            if (param.Length != this.GetDesiredParameterSize<ParameterIndex>())
            {
                LogUtil.LogError("Stage.Quest.KillNpc.ObjectDestroyedHandler] parameter was wrong. " + param.Length + "/" + GetDesiredParameterSize<ParameterIndex>());
                return false;
            }

            // The argument is read with as string, so a non-string gives null, which never matches
            // because a null NpcId fails ParameterCheck.
            if (param[(int)ParameterIndex.NpcId] as string == this.npcId && this.currentCount < this.count)
            {
                ++this.currentCount;
                SingletonMonoBehaviour<QuestManager>.Instance.UpdateSaveQuestInfo(this.questId, QuestManager.ObjectType.KillNpc, this.GetValues());
                return true;
            }

            return false;
        }

		protected override List<string> GetValues ()
		{
			List<string> values = new List<string>();
			
			// Index 0 holds the NPC name and is not read back; SetValues restores only index 1,
			// the count.
			values.Add(this.npcName.ToString());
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
