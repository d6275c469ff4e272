/*
 * Makes a projectile stick to the first target it hits. Update waits until the projectile reports
 * a first hit, caches that target's AnimationController and ObjectBase and records the
 * projectile's current height; later Updates place it at the target's animated position at that
 * height until the target dies.
 */
using UnityEngine;

namespace Stage.State
{
		public class FollowTarget : IState
		{
				#region field

				private AnimationController animController;
				private ObjectBase followTargetObj;
				/// <summary>
				/// Replaced by the projectile's own height once a target is latched.
				/// </summary>
				private float offsetY = 0.200f;
				#endregion


				#region	constructor

				public FollowTarget(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
				{
				}

				#endregion


				#region public

				public override void Add()
				{
				}

				public override void Remove(float dt)
				{
				}

				public override void Update(float dt)
				{
						if (followTargetObj == null) {
								ProjectileController pc = Owner.GetInterfaceComponent<ProjectileController>();
								if (pc == null) {
										return;
								}

								GameObject target = pc.FirstHitTarget;
								if (target == null) {
										return;
								}

								animController = target.GetComponent<AnimationController>();
								// If the target has no ObjectBase this stays null and the latch
								// repeats each frame without moving.
								followTargetObj = target.GetComponentInChildren<ObjectBase>();
								offsetY = GetGroundPosition(Owner.transform.position);


						} else {

								if (followTargetObj.isDead) {
										return;
								}

								if (animController != null) {
										Vector3 pos = animController.realTransform.position;
										// Height is held at the latch value, so only the
										// horizontal position follows the target.
										pos.y = offsetY;
										Owner.transform.position = pos;
								}
						}
				}

				private float GetGroundPosition(Vector3 origin)
				{
						// Returns the origin's height unchanged.
						float baseY = origin.y;


						return baseY;
				}
				#endregion

		}
}
