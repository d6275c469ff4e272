/*
 * Each frame, turns the owner toward its target direction at a capped rate and moves it along that
 * direction at a constant speed, with both scaled by the animation's current speed. The direction
 * is the owner's forward or, for PLAYER targets, the flattened direction to the player.
 */
using UnityEngine;
using Stage.NPC;

using StaticData; 

/// <summary>
/// 移動状態。実際の移動処理などを行ってくれます
/// </summary>
namespace Stage.State
{
	public class Move : IState
	{
		private float speed;
		private float ignoreAngle;
		private float rotationSpeed;
		
		private Transform tr;
		private CharacterController characterController;
		private AnimationController anim;
		private StaticData.Move.TargetType targetObjectType;
		private FixObjectBase fixObjectBase = null;
		private IAiScript aiScript;
		
		
		public Move(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			var param = stateData as StaticData.Move; 

			speed = param.Speed;
			ignoreAngle = param.IgnoreAngle;
			rotationSpeed = param.RotateSpeed;
			targetObjectType = param.TargetObjectType;
			
			tr = owner.transform;
			characterController = owner.GetComponent<CharacterController>();
			anim = owner.GetComponent<AnimationController>();
			fixObjectBase = owner.GetComponent<FixObjectBase>();
			aiScript = owner.GetComponent<IAiScript>();
		}
		
		public override void Add()
		{
			
		}
		
		public override void Remove(float dt)
		{
			
		}
		
		public override void Update(float dt)
		{
			if(fixObjectBase)return;
			
			float animationSpeedUp = 1.0f;
			
			if(anim)
			{
				animationSpeedUp = anim.currentSpeed;
			}
			
			Vector3 targetPos = tr.forward; 
			if(targetObjectType == StaticData.Move.TargetType.PLAYER)
			{
				targetPos = (PlayerManager.Instance.Player.PlayerGameObject.transform.position - tr.position).normalized;
			}
			// y is zeroed without renormalising, so a height difference to the player shortens the
			// vector and slows the move.
			targetPos = new Vector3(targetPos.x, 0, targetPos.z);
			float diffAngle = Vector3.Angle(tr.forward, targetPos);
			if(targetPos != Vector3.zero && diffAngle > ignoreAngle && targetObjectType != StaticData.Move.TargetType.NONE)
			{
				// The turn is at most rotationSpeed * dt * speed-up degrees; for example, 180,
				// 0.02 and 1 give 3.6° a frame. NONE targets never turn but still move forward.
				tr.rotation = Quaternion.RotateTowards(tr.rotation, Quaternion.LookRotation(targetPos), rotationSpeed * dt * animationSpeedUp);
			}
			
			bool isPathPartial = false;
			if(aiScript)isPathPartial = aiScript.pathPartial; // パス移動できなかったら再移動できるようにする
			
			var offset = targetPos * speed * animationSpeedUp;
			if(offset.magnitude > 0)
			{
				if(characterController && !isPathPartial)
				{
					
					// SimpleMove takes a per-second velocity and applies gravity itself. The
					// fallback instead moves the transform directly by offset * dt, outside
					// CharacterController collision.
					characterController.SimpleMove(offset);
				}
				else
				{
					tr.position += offset * dt;
				}
			}
		}
	}
}
