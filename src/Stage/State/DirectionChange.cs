/*
 * Turns the owner about its Y axis by the configured angle in degrees when the state is removed;
 * adding and updating do nothing.
 */
using UnityEngine;

namespace Stage.State
{
		public class DirectionChange : IState
		{
				#region field
				private float angle;
				#endregion


				#region	constructor

				public DirectionChange(GameObject owner, string actionId, StaticData.StateBase stateData)
						: base(owner, actionId, stateData)
				{
						angle = (stateData as StaticData.DirectionChange).angle;
				}

				#endregion

				#region public

				public override void Add()
				{
				}

				public override void Remove(float dt)
				{
						// Transform.Rotate uses local space by default, so the turn is relative to
						// the current facing.
						Owner.transform.Rotate(0.0f, angle, 0.0f);
				}

				public override void Update(float dt)
				{
				}

				#endregion
		}
}
