/*
 * Adds a named buff at a configured level to the owner's BuffController when the state is added,
 * passing the buff's static data, the level and the owner in a message. Remove does nothing, so
 * the buff's lifetime is left to the BuffController.
 */
using StaticData;
using UnityEngine;
using System;

namespace Stage.State
{
	[Serializable]
	public class SetBuff : IState
	{
		private StaticData.SetBuff buffInfo;
		public string buffName;
		public int buffLevel;
		
		public SetBuff(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			buffInfo = stateData as StaticData.SetBuff;
			
			buffName = buffInfo.BuffName;
			buffLevel = buffInfo.BuffLevel;
		}
		
		/// <summary>
		/// Outside PvP mode, the PvPEXSkill buff is added only when the current stage allows it.
		/// Short-circuit evaluation means CurrentStage is read only in that case.
		/// </summary>
		public override void Add()
		{
			// 修行モードで無い　かつ　BossControllerにてUseExSkillStateが設定されていない場合はBuffを加えない
			if(("PvPEXSkill".Equals(buffName) == true) && 
				(SingletonMonoBehaviour<StageManager>.Instance.isPvpMode == false) && 
				(SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.CanUseExSkillState() == false))
			{
				return;
			}

			if (Owner.GetComponent<BuffController>() != null)
			{
				var messageData = MessageData.Data(new object[]{
	                MessageConstants.BUFF_DATA, SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.buff[buffName],
	                MessageConstants.BUFF_LEVEL, this.buffLevel,
	                MessageConstants.OWNER, Owner
	            });
				Owner.GetComponent<BuffController>().AddBuff(messageData);
			}
		}

		public override void Remove(float dt)
		{
			
		}
		
		public override void Update(float dt)
		{
			
		}
	}
}
