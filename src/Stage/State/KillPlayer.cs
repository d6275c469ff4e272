/*
 * Kills the current player when the state is added, whichever object owns the state, by applying
 * damage of float.MaxValue through the player's PlayerController.
 */
using StaticData;
using UnityEngine;
using Stage.NPC;

namespace Stage.State
{
	/// <summary>
	/// プレイヤーが死亡する
	/// </summary>
	public class KillPlayer : IState
	{
		//*********************************************************
		// Constructor
		//*********************************************************
		public KillPlayer(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
		}
		
				
		//*********************************************************
		// Processes
		//*********************************************************
		public override void Add()
		{
			GameObject playerObject = PlayerManager.Instance.Player.PlayerGameObject;
			// If there is no player object, or it lacks a PlayerController, nothing happens.
			if(playerObject == null)return;
			var playerController = playerObject.GetComponent<PlayerController>();
			if(playerController == null)return;
			
			playerController.SetDamage(new DamageInfo(null, float.MaxValue, null), false, false, FloatingHeader.DefType.None);
		}
		
		public override void Remove(float dt)
		{
			
		}
		
		public override void Update(float dt)
		{
			
		}
		
	}
}
