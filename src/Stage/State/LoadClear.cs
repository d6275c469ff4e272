/*
 * Notifies the in-game UI that the stage was cleared, once, when the state is added; Update and
 * Remove do nothing.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// ロードをクリアした
	/// </summary>
	public class LoadClear : IState
	{
		//*********************************************************
		// Constructor
		//*********************************************************
		public LoadClear(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
		}
		
				
		//*********************************************************
		// Processes
		//*********************************************************
		public override void Add()
		{
			// If the UI manager is not yet initialised, the notification is dropped, not deferred.
			if(UIInGameManager.IsInit)
			{
				UIInGameManager.Instance.OnClear();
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
