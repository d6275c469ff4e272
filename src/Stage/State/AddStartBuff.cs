/*
 * Grants a configured start buff to the owner's BuffController when the state is added; the state
 * does nothing on update or removal.
 */
using System;
using UnityEngine;
using StaticData;

using SecureTypeForUnity;
using KritikaMobile.Behavior;

namespace Stage.State
{
	public class AddStartBuff : IState
	{
		private string buffId;
		private int buffLevel;

		public AddStartBuff(GameObject owner, string actionId, StateBase stateData)
			: base(owner, actionId, stateData)
		{
			var data = stateData as StaticData.AddStartBuff;
			this.buffId = data.buffName;
			this.buffLevel = data.buffLevel;
		}

		public override void Add()
		{
			// The PvPEXSkill buff is skipped only outside PvP mode, on a stage that refuses the EX
			// skill state. TeamArenaStageController always allows that state, so the buff is
			// granted there.
			if ("PvPEXSkill".Equals(buffId) && !StageManager.Instance.isPvpMode && !StageManager.Instance.CurrentStage.CanUseExSkillState())
				return;

			BuffController controller = this.Owner.GetComponent<BuffController>();
		
			if(controller)
				controller.AddStartBuff(this.buffId, this.buffLevel);
		}

		public override void Remove(float dt) { }

		public override void Update(float dt) { }
	}
}
