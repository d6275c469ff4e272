/*
 * Adds follow-up hits after each attack the owner lands. For each of count tries that passes the
 * random check, the defender takes the same DamageInfo again at a scaled amount.
 */
using UnityEngine;
using StaticData;

using SecureTypeForUnity;
using KritikaMobile.Behavior;

namespace Stage.State
{
	public class AdditionalAttack : IState
	{
		private int count;
		private float probability;
		private float attackDamageRate;

		public AdditionalAttack(GameObject owner, string actionId, StateBase stateData)
			: base(owner, actionId, stateData)
		{
			var data = stateData as StaticData.AdditionalAttack;
			this.count = data.Count;
			this.probability = data.Probability;
			this.attackDamageRate = data.AttackDamageRate;
		}

		public override void Add() { }
		public override void Remove(float dt) { }
		public override void Update(float dt) { }

		/// <summary>
		/// Example: damage 100, count 2, rate 0.5. If both rolls pass, the defender takes two extra
		/// hits of 50, and the caller sees 100 again afterwards.
		/// </summary>
		public override void OnAttack(DamageInfo damage, ObjectBase defenderObj, FloatingHeader.DefType defType)
		{
			if(defenderObj != null)
			{
				var baseDamage = damage.damage;
				for(int i=0; i<count; i++)
				{
					if(MathUtil.RandomSuccess(0, 1.0f, probability))
					{
						// Each hit applies the rate to the original damage, and the caller's
						// damage is restored after the loop.
						damage.damage = baseDamage * attackDamageRate;
						defenderObj.SetDamage(damage, false, false, defType);						
					}
				}
				damage.damage = baseDamage;
			}
		}
	}
}
