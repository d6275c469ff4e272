/*
 * Lowers the owner's visible model to a target height over the state's time window, accelerating
 * from rest. The constructor resolves the transform, the target height and the gravity, and Update
 * falls each frame and stops at the target. Remove snaps y to the target, so the model ends there
 * however far the fall got.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// ２次ジャンプによって、徐々に下ろす状態
	/// </summary>
	public class MakeGround : IState
	{
		//*********************************************************
		// MemberVariables
		//*********************************************************
		/// <summary>速度</summary>
		private float vel;
		/// <summary>下ろす高度</summary>
		private float height;
		private float gravity;
		private Transform targetTr;
		
		
		
		//*********************************************************
		// Constructor
		//*********************************************************
		public MakeGround(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			var animation = owner.GetComponentInChildren<Animation>();
			if(animation)targetTr = animation.transform;
			else targetTr = owner.transform;
			
			if(Application.loadedLevelName.StartsWith("test"))
			{
				this.height = 0.08f + (stateData as StaticData.MakeGround).height;
			}
			else
			{
				if(StageManager.Instance.CurrentStage == null)
				{
					// Without a current stage there is no ground height, so the state ends at
					// once.
					IsDestory = true;
					return;
				}
				this.height = StageManager.Instance.CurrentStage.groundHeight + (stateData as StaticData.MakeGround).height;
			}
			
			var param = stateData as StaticData.MakeGround; 
			
			this.gravity = param.gravity;
			
			var startTime = param.StartTime;
			var endTime = param.EndTime;
			if(startTime == -1) startTime = 0;
			if(endTime == -1)
			{
				var ac = owner.GetComponent<ActionController>();
				if(ac)
				{
					var actionData = ac.GetActionData(ac.CurrentActionId);
					endTime = actionData.PlayTime;
				}
				else
				{
					endTime = 0;
				}
			}
			var diffTime = endTime - startTime;
			
			// Worked example: y0 = 3, height 1 and T = 2 give g = 2 * 2 / 4 = 1, and ½ * 1 * 2² =
			// 2 covers the drop.
			if(gravity == 0 && diffTime != 0) gravity = 2 * (targetTr.position.y - height) / (diffTime * diffTime); // h = 1/2 gt^2
		}
		
				
		//*********************************************************
		// Processes
		//*********************************************************
		public override void Add()
		{
			
		}
		
		public override void Remove(float dt)
		{
			// A destroyed model is left alone.
			if(!targetTr)return;
			
			var pos = targetTr.position;
			pos.y = height;
			targetTr.position = pos;
		}
		
		public override void Update(float dt)
		{
			if(!targetTr)return;
			if(targetTr.position.y < height)return;
			
			// vel starts at 0, so the first frame drops only ½ g dt².
			Vector3 offset = Vector3.up * (vel * dt + 0.5f * gravity * dt * dt);
			vel += gravity * dt;
			
			targetTr.position -= offset;
			// Overshoot below the target is added back, which leaves y exactly at height.
			if(targetTr.position.y < height)
			{
				offset.y = height - targetTr.position.y;
				targetTr.position += offset;
			}
		}
		
	}
}
