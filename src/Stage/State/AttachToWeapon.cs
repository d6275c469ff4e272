/*
 * Attaches a projectile to the first weapon bone of the character that fired it until that
 * character's animation reaches a set time. Add reads the projectile's start and total times,
 * finds the weapon bone from the class data and builds a TransformFollower. LateUpdate then runs
 * the follower every frame and, once animation time passes the cutoff, blends back so only the
 * part of the frame before the cutoff is followed. Remove handles a cutoff crossed since the last
 * LateUpdate. Without a projectile controller the cutoff stays 0 and nothing moves.
 */
using UnityEngine;
using KritikaMobile.Behavior;

namespace Stage.State
{
		public class AttachToWeapon : IState
		{
				#region field

				/// <summary>
				/// Animation time seen at the last LateUpdate, compared against targetTime.
				/// </summary>
				private float currentTime;
				private StaticData.AttachToWeapon attachToWeaponData;
				private TransformFollower transformFollower;
				/// <summary>
				/// Animation time at which following stops; 0 or less disables all following.
				/// </summary>
				private float targetTime;
				private AnimationController animationController;

				#endregion

				#region	constructor

				public AttachToWeapon(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
				{
						attachToWeaponData = stateData as StaticData.AttachToWeapon;
						transformFollower = null;
						currentTime = 0.0f;
				}

				#endregion

				#region public

				public override void Add()
				{
						ProjectileController projecttileController = Owner.GetInterfaceComponent<ProjectileController>();
						if (projecttileController) {

								// A positive start time shifts the cutoff, e.g. start 0.2 and
								// total 0.5 end following at 0.7.
								if (0 < projecttileController.startTime) {
										targetTime = projecttileController.startTime + projecttileController.totalTime;
								} else {
										targetTime = projecttileController.totalTime;
								}

								if (projecttileController.Owner) {
										animationController = projecttileController.Owner.GetComponent<AnimationController>();
								}


								string actionListId = string.Empty;

								// Under the action test tool the list id comes from ObjectBase;
								// otherwise it is the player's class type, staying empty for
								// non-players.
								if (SingletonMonoBehaviour<ActionTestManager>.IsInit) {
										ObjectBase objectBase = projecttileController.Owner.GetComponent<ObjectBase>();
										actionListId = objectBase.GetActionListId();
								} else {
										PlayerController playerController = projecttileController.Owner.GetComponent<PlayerController>();
										if (playerController) {
												actionListId = playerController.ClassInfo.ClassTypeName.ToString();
										}
								}

								Transform targetTr = FindWeaponTransform(actionListId, projecttileController.Owner.transform);

								Transform lookTr = null;

								// The follower aims along the animated body when there is one,
								// else along the shooter's root.
								if (animationController) {
										lookTr = animationController.realTransform;
								} else {
										lookTr = projecttileController.Owner.transform;
								}

								InitTransformFollower(targetTr, Owner.transform, lookTr);
						}

				}

				private void InitTransformFollower(Transform target, Transform follower, Transform lookAt)
				{
						// Without a bone or follower transform no follower is made, and
						// InvokeTransformFollower then does nothing.
						if (!target) {
								return;
						}

						if (!follower) {
								return;
						}

						transformFollower = new TransformFollower();

						transformFollower.Follow(target, follower, lookAt, attachToWeaponData.Position.V3, attachToWeaponData.Direction.V3);
				}


				public override void Remove(float dt)
				{
						if (0 >= targetTime) {
								return;
						}

						float endTime = AnimTime();

						// Proceeds only when the cutoff lies between the last LateUpdate time and
						// now, i.e. the animation crossed it since then.
						if (currentTime >= targetTime || endTime < targetTime) {
								return;
						}

						Transform tr = Owner.transform;
						Vector3 lastPosition = tr.position;
						Quaternion lastRotation = tr.rotation;

						// 追尾系のStateを動かす
						InvokeTransformFollower();
						CurrectTransform(tr, currentTime, endTime, lastPosition, lastRotation);
				}

				private void CurrectTransform(Transform targetTr, float lastTime, float endTime, Vector3 lastPosition, Quaternion lastRotation)
				{
						Vector3 newPosition = targetTr.position;
						Quaternion newRotation = targetTr.rotation;

						float magnification = 1.0f;

						// magnification is the share of the step from lastTime to endTime that lay
						// before targetTime. Example: lastTime 0.9, endTime 1.1, targetTime 1.0
						// give 1 - 0.1/0.2 = 0.5, so the pose lands halfway; if lastTime was
						// already past the cutoff the value clamps to 0 and the old pose is kept.
						if (endTime != lastTime) {
								magnification = Mathf.Max(0.0f, Mathf.Min(1.0f, (1.0f - (endTime - targetTime) / (endTime - lastTime))));
						}

						Vector3 position = Vector3.Lerp(lastPosition, newPosition, magnification);
						Quaternion rotation = Quaternion.Lerp(lastRotation, newRotation, magnification);

						targetTr.position = position;
						targetTr.rotation = rotation;
				}


				private float AnimTime()
				{
						// Returns 0 without an animation controller, so currentTime never passes
						// targetTime and the follower keeps running.
						if (!animationController) {
								return 0.0f;
						}

						return animationController.GetCurrentAnimationTime();

				}
				public override void Update(float dt)
				{
				}

				public override void LateUpdate(float dt)
				{
						if (0 >= targetTime) {
								return;
						}

						float lastTime = currentTime;
						currentTime = AnimTime();

						Transform tr = Owner.transform;
						Vector3 lastPosition = tr.position;
						Quaternion lastRotation = tr.rotation;

						// 追尾系のStateを動かす
						InvokeTransformFollower();

						// Blends only after the cutoff; before it the follower's pose is kept
						// whole.
						if (currentTime > targetTime) {
								CurrectTransform(tr, lastTime, currentTime, lastPosition, lastRotation);
						}
				}


				#endregion

				#region private

				private void InvokeTransformFollower()
				{
						if (transformFollower != null) {
								transformFollower.Update();
						}
				}

				private Transform FindWeaponTransform(string classType, Transform root)
				{
						if (!root) {
								return null;
						}

						Transform find = null;

						StaticData.ClassData classData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classType];

						// Only the first listed weapon bone is used; a class without bones yields
						// null.
						if (classData.WeaponBoneList != null && 0 < classData.WeaponBoneList.Count) {
								string boneName = classData.WeaponBoneList[0];
								find = root.FindRecursive(boneName);
						}

						return find;
				}
				
				#endregion
		}
}
