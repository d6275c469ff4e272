/*
 * When the state is added, shakes the camera with the configured intensity and decay, but only if
 * the owner itself carries a PlayerCamera; otherwise it does nothing.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class ShakeCamera : IState
	{
		private StaticData.ShakeCamera shakeCamera;
		
		public ShakeCamera(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			shakeCamera = stateData as StaticData.ShakeCamera;
		}
		
		public override void Add()
		{
			if (Owner.GetComponent<PlayerCamera>() != null)
			{
				Owner.GetComponent<PlayerCamera>().Shake(this.shakeCamera.Intensity, this.shakeCamera.Decay);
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
