/*
 * Turns the owner once, when the state is added, to face the vector returned by its
 * SkillController's auto-targeting, which is searched with the configured distance and angle
 * ranges. Update and Remove do nothing, so the facing is not restored afterwards.
 */
using UnityEngine;
using Stage.NPC;

using StaticData; 

/// <summary>
/// 強制索敵
/// </summary>
namespace Stage.State
{
	public class ForceAutoTarget : IState
	{
		public Vector2 distance;
		public Vector2 angle;
		public bool enablePriorityTargeting;
		private Transform tr;
		private StaticData.Move.TargetType targetObjectType;
		SkillController skillController;
		
		public ForceAutoTarget(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			var param = stateData as StaticData.ForceAutoTarget; 
			
			this.distance = param.distance.V2;
			this.angle = param.angle.V2;
			this.enablePriorityTargeting = param.enablePriorityTargeting;
			this.tr = owner.transform;
			skillController = owner.GetComponent<SkillController>();
		}
		
		public override void Add()
		{
			// Owners without a SkillController keep their current facing.
			if(skillController != null)
			{
				tr.forward = skillController.AutoTarget(distance, angle, tr.forward, enablePriorityTargeting);			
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
