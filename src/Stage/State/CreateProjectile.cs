/*
 * Spawns a projectile through ProjectileManager when the state is added. Add turns the configured
 * offset into a world point relative to the player or the owner, optionally drops it onto the
 * ground, and passes the creator, base action and current action time along. When the owner is
 * itself a projectile, FindRealOwner and FindBaseAction walk up the chain of projectile owners so
 * the new one is credited to the character and action at its root.
 */
using UnityEngine;

namespace Stage.State
{
		public class CreateProjectile : IState
		{
				#region field

				private string ProjectileId;
				private Vector3 Position;
				private Vector3 Direction;
				private StaticData.Move.TargetType targetObjectType;
				private bool onGround;
				private bool onlyHitTarget;
				private float startTime;

				#endregion


				#region Constructor

				public CreateProjectile(GameObject owner, string actionId, StaticData.StateBase stateData)
						: base(owner, actionId, stateData)
				{
						StaticData.CreateProjectile createProjectile = stateData as StaticData.CreateProjectile;
						ProjectileId = createProjectile.ProjectileId;
						Position = createProjectile.Position.V3;
						Direction = createProjectile.Direction.V3;
						targetObjectType = createProjectile.TargetObjectType;
						onGround = createProjectile.OnGround;
						onlyHitTarget = createProjectile.OnlyHitTarget;
						this.actionId = actionId;
						startTime = createProjectile.StartTime;
				}

				#endregion

				#region public

				public override void Add()
				{
						GameObject targetObj = null;
						if (targetObjectType == StaticData.Move.TargetType.PLAYER) {
								targetObj = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject;
								// MultiplyVector rotates and scales the offset by the transform
								// but ignores translation, so the transform's position is added
								// separately.
								Position = targetObj.transform.position + (targetObj.transform.localToWorldMatrix.MultiplyVector(Position));
						} else {
								Position = (Owner.transform.position + (Owner.transform.localToWorldMatrix.MultiplyVector(Position)));
						}
						if (onGround) {
								RaycastHit hit;
								// Sets the projectile's center half its scaled collision height
								// above the hit point, e.g. scale.y 2 and collision scale.y 1 put
								// it 1 above the ground; with no hit the height is kept.
								if (Physics.Raycast(Position, Vector3.down, out hit)) {
										StaticData.Projectile instance = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.projectile[ProjectileId];
										Position.y = hit.point.y + ((instance.scale.y * instance.collisionShape.scale.y) / 2.0f);
								}
						}

						// The player is passed as a target only when the projectile may hit
						// nothing else.
						if (!onlyHitTarget) {
								targetObj = null;
						}

						float nowTime = 0.0f;

						ActionController ac = Owner.GetComponent<ActionController>();
						// Without an ActionController the creation time is 0.
						if (ac) {
								nowTime = ac.CurrentActionTime;
						}

						SingletonMonoBehaviour<ProjectileManager>.Instance.Create(FindRealOwner(), FindBaseAction(), actionId, ProjectileId, Position, Direction, targetObj, startTime, nowTime);

				}

				private GameObject FindRealOwner()
				{
						GameObject o = Owner;

						ProjectileController pj = o.GetComponent<ProjectileController>();
						// Example: B fired by A fired by the player returns the player; a null
						// owner anywhere in the chain falls back to Owner.
						while (pj) {
								o = pj.Owner;
								if (o) {
										pj = o.GetComponent<ProjectileController>();
								} else {
										o = Owner;
										break;
								}
						}

						return o;
				}

				private string FindBaseAction()
				{
						GameObject o = Owner;

						string ret = actionId;

						ProjectileController pj = o.GetComponent<ProjectileController>();
						// Keeps the base action of the last projectile reached, e.g. A's in the
						// chain above; a broken chain falls back to this state's actionId.
						while (pj) {
								ret = pj.BaseActionId;
								o = pj.Owner;
								if (o) {
										pj = o.GetComponent<ProjectileController>();
								} else {
										ret = actionId;
										break;
								}
						}

						return ret;
				}

				public override void Remove(float dt)
				{
				}

				public override void Update(float dt)
				{
				}

				#endregion
		}
}
