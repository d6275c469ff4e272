/*
 * Tells the raid UI that the boss has become enraged, once, when the state is added; if the raid
 * UI manager is not initialised, nothing happens.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// RaiseUiEvent.csのパッチ版
	/// UI側へのイベント発生（狂化演出）
	/// </summary>
	public class RaiseUiEventRage : IState
	{
		public RaiseUiEventRage (GameObject owner, string actionId, StateBase stateData) : base (owner, actionId, stateData)
		{
		}

		public override void Add ()
		{
			if(UIRaidInGameManager.IsInit){
				SingletonMonoBehaviour<UIRaidInGameManager>.Instance.BossRaged();
			}
		}

		public override void Remove (float dt)
		{

		}

		public override void Update (float dt)
		{

		}
		
	}
}
