/*
 * Lifts the owner's visible model toward a target height over the state's time window, using
 * constant-gravity motion. The constructor picks the transform to move and works out the target
 * height and a launch velocity that reaches it at the window's end. Update then integrates the
 * motion each frame.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// ２次ジャンプによって、徐々に浮かび上がらせる状態
	/// </summary>
	public class MakeAir : IState
	{
		//*********************************************************
		// MemberVariables
		//*********************************************************
		/// <summary>速度</summary>
		private float vel;
		/// <summary>浮き上がる高度</summary>
		private float height;
		private float gravity;
		private Transform targetTr;
		
		
		
		//*********************************************************
		// Constructor
		//*********************************************************
		public MakeAir(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			// The first Animation in the owner's children (the owner included) is moved; without
			// one, the root itself moves.
			var animation = owner.GetComponentInChildren<Animation>();
			if(animation)targetTr = animation.transform;
			else targetTr = owner.transform;
			
			var param = stateData as StaticData.MakeAir; 
			
			if(Application.loadedLevelName.StartsWith("test"))
			{
				this.height = 0.08f + param.height;
			}
			else if(StageManager.Instance.CurrentStage == null)
			{
				// Without a current stage there is no ground height, so the state ends itself, as
				// MakeGround does.
				IsDestory = true;
				return;
			}
			else
			{
				this.height = StageManager.Instance.CurrentStage.groundHeight + param.height;
			}
			this.gravity = param.gravity;
			
			var startTime = param.StartTime;
			var endTime = param.EndTime;
			// A value of -1 means unset: the start becomes 0, and the end becomes the current
			// action's PlayTime, or 0 without an ActionController.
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
			
			
			if(gravity == 0 && diffTime != 0) gravity = 9.8f;
			// From h = y0 + vT - gT²/2: with y0 = 0, height 2, T = 1 and g = 9.8, vel = 2 + 4.9 =
			// 6.9. A zero window leaves vel at 0.
			if(diffTime != 0) vel = (height - targetTr.position.y) / diffTime + 0.5f * gravity * diffTime;
		}
		
				
		//*********************************************************
		// Processes
		//*********************************************************
		public override void Add()
		{
			
		}
		
		public override void Remove(float dt)
		{
			
		}
		
		public override void Update(float dt)
		{
			if(targetTr.position.y > height)return;
			
			Vector3 offset = Vector3.up * (vel * dt - 0.5f * gravity * dt * dt);
			vel -= gravity * dt;
			vel = Mathf.Max(0, vel);
			
			targetTr.position += offset;
			// Overshoot is undone by moving back by the excess, which leaves y exactly at height.
			if(targetTr.position.y > height)
			{
				offset.y =  targetTr.position.y - height;
				targetTr.position -= offset;
			}
			
		}
		
	}
}
