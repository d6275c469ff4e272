/*
 * When the state is added, starts a vertical camera shake with the configured intensity and decay,
 * but only if the owner itself carries a PlayerCamera. Remove does nothing.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class ShakeCameraVertical : IState
	{
		private StaticData.ShakeCameraVertical shakeCamera;
		
		public ShakeCameraVertical(GameObject owner, string actionId, StateBase stateData) : base(owner, actionId, stateData)
		{
			shakeCamera = stateData as StaticData.ShakeCameraVertical;
		}
		
		public override void Add()
		{
			if (Owner.GetComponent<PlayerCamera>() != null)
			{
				Owner.GetComponent<PlayerCamera>().ShakeVertical(this.shakeCamera.Intensity, this.shakeCamera.Decay);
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
