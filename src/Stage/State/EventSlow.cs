/*
 * Lowers the owner's attack and movement speed rates by fixed amounts while bound and adds them
 * back on removal, so Add and Remove must be paired.
 */
using UnityEngine;

namespace Stage.State
{
		public class EventSlow : IState
		{
				#region field

				private float attackSpeed;
				private float moveSpeed;

				#endregion

				#region	constructor

				public EventSlow(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
				{
						StaticData.EventSlow data = stateData as StaticData.EventSlow;
						attackSpeed = data.AttackSpeed;
						moveSpeed = data.MoveSpeed;
				}

				#endregion Constructor

				#region public

				public override void Add()
				{
						ObjectBase ob = Owner.GetComponent<ObjectBase>();
						if (ob) {
								// Positive values slow: attackSpeed 0.3 cuts BonusAttackSpeedRate
								// by 0.3 until Remove restores it. Owners without ObjectBase are
								// skipped.
								ob.BonusAttackSpeedRate -= attackSpeed;
								ob.BonusMovementSpeedRate -= moveSpeed;
						}
				}

				public override void Remove(float dt)
				{
						ObjectBase ob = Owner.GetComponent<ObjectBase>();
						if (ob) {
								ob.BonusAttackSpeedRate += attackSpeed;
								ob.BonusMovementSpeedRate += moveSpeed;
						}
				}

				public override void Update(float dt)
				{
				}

				#endregion

		}
}
