/*
 * Pushes the owner along a fixed, normalised direction for a limited time after a hit, spreading
 * the distance over frames by a table-driven curve. Each Update advances currentTime, asks
 * getLog2Value for the curve value at currentTime / totalTime, and moves the owner by the
 * difference between the new and the previous cumulative distance. A CharacterController is moved
 * in preference to a Rigidbody.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// 被攻撃時の移動状態。徐々に減速して移動を終える。
	/// </summary>
	public class HitMove : IState
	{
		//*********************************************************
		// MemberVariables
		//*********************************************************
		/// <summary>移動方向</summary>
		private Vector3 direction;
		/// <summary>影響する移動量(0〜1)</summary>
		private float distance;
		/// <summary>移動の速さ（小さい数値ほど速い</summary>
		private float speed;
		/// <summary>移動にかかる秒数</summary>
		private float totalTime;
		/// <summary>移動にかかった秒数</summary>
		private float currentTime;
		/// <summary>現在の移動量</summary>
		private float currentDistance;
		/// <summary>プレイヤー等、rigidbodyを持っていればこれをいじる</summary>
		private Rigidbody rigidbody;
		/// <summary>NPC等、CharacterControllerを持っていればこれをいじる</summary>
		private CharacterController characterController;
		/// <summary>tr</summary>
		private Transform tr;
		private FixObjectBase fixObjectBase = null;
		
		
		
		//*********************************************************
		// Constructor
		//*********************************************************
		public HitMove(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			var param = stateData as StaticData.HitMove;

			this.direction = param.direction.V3.normalized;
			this.distance = param.distance;
			this.totalTime = param.time;
			// The configured speed is scaled by the global hitMoveSpeedFactor, so that one setting
			// retunes every HitMove.
			this.speed = param.speed * StaticData.StaticDataManager.Instance.generalInfo.hitMoveSpeedFactor;
			
			this.rigidbody = owner.GetComponent<Rigidbody>();
			this.characterController = owner.GetComponent<CharacterController>();
			this.tr = owner.transform;
			fixObjectBase = owner.GetComponent<FixObjectBase>();
			
			// A zero distance forces speed to 0, which makes the first Update end the state.
			if(distance == 0.0f)this.speed = 0.0f;
		}
		
				
		//*********************************************************
		// Processes
		//*********************************************************
		static readonly float[] log2sample = new float[]
		{
		0f,-4.4196f,-3.7529f,-3.3629f,-3.0862f,-2.8716f,-2.6963f,-2.548f,-2.4196f,-2.3063f,-2.205f,-2.1133f,-2.0296f,-1.9526f,-1.8813f,-1.815f,-1.7529f,-1.6946f,-1.6396f,-1.5876f,
		-1.5383f,-1.4914f,-1.4466f,-1.4039f,-1.3629f,-1.3237f,-1.2859f,-1.2496f,-1.2147f,-1.1809f,-1.1483f,-1.1168f,-1.0862f,-1.0566f,-1.0279f,-1f,-0.973f,-0.9466f,-0.921f,-0.896f,
		-0.8716f,-0.8479f,-0.8247f,-0.8021f,-0.78f,-0.7583f,-0.7372f,-0.7165f,-0.6963f,-0.6764f,-0.657f,-0.638f,-0.6193f,-0.601f,-0.583f,-0.5653f,-0.548f,-0.531f,-0.5143f,-0.4978f,
		-0.4816f,-0.4657f,-0.4501f,-0.4347f,-0.4196f,-0.4047f,-0.39f,-0.3755f,-0.3613f,-0.3472f,-0.3334f,-0.3197f,-0.3063f,-0.293f,-0.2799f,-0.267f,-0.2543f,-0.2417f,-0.2293f,-0.2171f,
		-0.205f,-0.193f,-0.1812f,-0.1695f,-0.158f,-0.1466f,-0.1354f,-0.1243f,-0.1133f,-0.1024f,-0.0917f,-0.081f,-0.0705f,-0.0601f,-0.0498f,-0.0397f,-0.0296f,-0.0196f,-0.0098f,0
		};
		public override void Add()
		{
		
		}
		
		public override void Remove(float dt)
		{
			
		}
		
		public override void Update(float dt)
		{
			// Fixed objects, or a non-positive distance, speed or time, end the state at once
			// without moving.
			if(fixObjectBase || distance <= 0f || speed <= 0f || totalTime <= 0f)
			{
				IsDestory = true;
				return;
			}
			
			if(currentDistance > distance || currentTime > totalTime)return;
			currentTime += dt;
			
			// The cumulative distance is (curve / speed + 1) * distance. A curve value of 0 gives
			// the full distance, and a value below -speed gives a negative total, so that frame
			// moves nothing.
			var nextDistance = (getLog2Value(currentTime / totalTime) / speed + 1.0f) * distance;
			var actualDistance = nextDistance - currentDistance;
			if(actualDistance < 0f)return;
			currentDistance = nextDistance;
			if(currentDistance > distance)
			{
				// Clips overshoot: with distance 1, previous 0.9 and next 1.05, the step of 0.15
				// becomes 1 + 0.15 - 1.05 = 0.1, so the total ends exactly at distance.
				actualDistance = distance + actualDistance - currentDistance;
			}
			
			var offset = direction * actualDistance;
			
			if(characterController)
			{
				characterController.Move(offset);
			}
			else if(rigidbody)
			{
				rigidbody.MovePosition(tr.position + offset);
			}
		}
		
		/// <summary>
		/// Linearly interpolates between the table entries on either side of t * 100. For example,
		/// t = 0.505 lands halfway between entries 50 and 51, and t = 1 reads entry 99 because both
		/// indices are capped. Outside 0..1 it returns 0.
		/// </summary>
		private float getLog2Value(float t)
		{
			if(t < 0.0f || t > 1.0f)return 0.0f;
			t *= 100f;
			
			var idxL = Mathf.FloorToInt(t);
			idxL = Mathf.Min(idxL, 99);
			var idxR = Mathf.Min(idxL+1, 99);
			
			var valL = log2sample[idxL];
			var valR = log2sample[idxR];
			return Mathf.Lerp(valL, valR, t - idxL);
		}
		
	}
}
