/*
 * Grants HP or MP drain on damage to the owner's ObjectBase while bound, using addedChance to
 * remember how much the chance was raised so Remove can undo exactly that.
 */
using UnityEngine;

namespace Stage.State
{
	public class DamageVamp : IState
	{
		#region field
		private StaticData.DamageVamp.VampType vampType;
		private float probability;
		private float vampRatio;
		/// <summary>
		/// Set by Add and read by Remove, so Add must run first.
		/// </summary>
		private float addedChance;

		private ObjectBase ownerObjectBase;

		#endregion


		#region	constructor

		public DamageVamp(GameObject owner, string actionId, StaticData.StateBase stateData)
			: base(owner, actionId, stateData)
		{
			StaticData.DamageVamp vampData = stateData as StaticData.DamageVamp;
			vampType = vampData.vampType;
			probability = vampData.Probability;
			vampRatio = vampData.VampRatio;
			ownerObjectBase = owner.GetComponent<ObjectBase>();
		}

		#endregion

		#region public

		public override void Add()
		{
			switch (vampType)
			{
				case StaticData.DamageVamp.VampType.HP:
					// Chance is raised only when lower; Remove subtracts only what was raised here.
					addedChance = Mathf.Max(0f, probability - ownerObjectBase.hpVampChance);
					// Example: owner chance 0.3 and probability 0.5 add 0.2, giving 0.5; with
					// owner chance 0.6 nothing is added and Remove takes nothing off.
					ownerObjectBase.hpVampChance += addedChance;
					// Amounts stack additively, unlike the chance.
					ownerObjectBase.hpVampAmount += vampRatio;
					break;
				case StaticData.DamageVamp.VampType.MP:
					addedChance = Mathf.Max(0f, probability - ownerObjectBase.mpVampChance);
					ownerObjectBase.mpVampChance += addedChance;
					ownerObjectBase.mpVampAmount += vampRatio;
					break;
				// Other vamp types leave the owner unchanged.
				default:
					break;
			}
		}

		/// <summary>
		/// Reverts the chance raise and the amount added in Add.
		/// </summary>
		public override void Remove(float dt)
		{
			switch (vampType)
			{
				case StaticData.DamageVamp.VampType.HP:
					ownerObjectBase.hpVampChance -= addedChance;
					ownerObjectBase.hpVampAmount -= vampRatio;
					break;
				case StaticData.DamageVamp.VampType.MP:
					ownerObjectBase.mpVampChance -= addedChance;
					ownerObjectBase.mpVampAmount -= vampRatio;
					break;
				default:
					break;
			}
		}

		public override void Update(float dt)
		{
		}

		#endregion
	}
}
