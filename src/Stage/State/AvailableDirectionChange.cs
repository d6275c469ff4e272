/*
 * While bound, turns the owner each Update toward the last input direction from its
 * ActionCommandController, either at once or by a fixed share per frame.
 */
using UnityEngine;

namespace Stage.State
{

	public class AvailableDirectionChange : IState
	{
		private bool interpolation = false;
		private float interpolationTime = 0.15f;
		private ActionCommandController acc;
		private Transform ownerTr;

		public AvailableDirectionChange(GameObject owner, string actionId, StaticData.StateBase stateData)
			: base(owner, actionId, stateData)
		{
			StaticData.AvailableDirectionChange data = stateData as StaticData.AvailableDirectionChange;
			interpolation = data.interpolation;
			// E.g. 15 becomes 0.15, so each Update covers 15% of the remaining turn, a rate that
			// depends on frame rate.
			interpolationTime = data.interpolationTime * 0.01f; // パーセントで指定されるため小数値に変換
			acc = owner.GetComponent<ActionCommandController>();
			ownerTr = owner.transform;
		}

		public override void Add()
		{

		}

		public override void Remove(float dt)
		{
		}

		public override void Update(float dt)
		{
			// A zero direction is skipped, so the owner keeps its facing when there is no input.
			if (acc && acc.lastDirection != Vector3.zero) {
				Quaternion nextRot = Quaternion.LookRotation(acc.lastDirection);
				if (interpolation) {
					Quaternion slerp = Quaternion.Lerp(ownerTr.rotation, nextRot, interpolationTime);
					ownerTr.rotation = slerp;
				} else {
					ownerTr.rotation = nextRot;
				}
			}
		}



	}
}
