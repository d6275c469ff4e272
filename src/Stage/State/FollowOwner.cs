/*
 * Keeps a projectile pinned to the animated body of the character that fired it: Add caches that
 * character's AnimationController and transform and snaps once, and Update repeats the placement
 * each frame. A projectile whose shooter has no AnimationController never moves.
 */
using UnityEngine;


namespace Stage.State
{
		public class FollowOwner : IState
		{

				#region field

				private Vector3 position;
				private ProjectileController projectile;
				private AnimationController animController;
				private Transform ownerTr;
				#endregion


				#region	constructor

				public FollowOwner(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
				{
						position = (stateData as StaticData.FollowOwner).Position.V3;
						// Positive heights are lowered by 1, e.g. 1.5 becomes 0.5; zero and
						// negative heights are kept.
						if (position.y > 0) {
								position -= new Vector3(0, 1, 0);
						}
				}

				#endregion

				#region public

				public override void Add()
				{
						projectile = Owner.GetInterfaceComponent<ProjectileController>();
						if (projectile) {
								animController = projectile.Owner.GetComponent<AnimationController>();
								ownerTr = projectile.Owner.transform;
						}


						if (projectile && animController) {
								Owner.transform.position = NewPosition();
						}

				}

				private Vector3 NewPosition()
				{
						// The offset turns with the shooter's root facing, TransformDirection
						// applying rotation only, while the base point follows the animated body.
						return animController.realTransform.position + ownerTr.TransformDirection(position);
				}

				public override void Remove(float dt)
				{
				}

				public override void Update(float dt)
				{
						if (projectile && animController) {
								Owner.transform.position = NewPosition();
						}
				}

				#endregion
		}
}
