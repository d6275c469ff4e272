using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// Raises HP or MP drain while active: chance takes the highest value seen, amount adds up.
	/// </summary>
	public class DamageVamp : IState
	{
		#region field
		private StaticData.DamageVamp.VampType vampType;
		private float probability;
		private float vampRatio;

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
					// Chance is raised only when lower, yet Remove always subtracts it, so the
					// stored chance is not restored to its prior value.
					if (ownerObjectBase.hpVampChance < probability)
						ownerObjectBase.hpVampChance = probability;
					ownerObjectBase.hpVampAmount += vampRatio;
					break;
				case StaticData.DamageVamp.VampType.MP:
					if (ownerObjectBase.mpVampChance < probability)
						ownerObjectBase.mpVampChance = probability;
					ownerObjectBase.mpVampAmount += vampRatio;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Only the chance is reduced here; the amount added in Add stays on the owner.
		/// </summary>
		public override void Remove(float dt)
		{
			switch (vampType)
			{
				case StaticData.DamageVamp.VampType.HP:
					ownerObjectBase.hpVampChance -= probability;
					break;
				case StaticData.DamageVamp.VampType.MP:
					ownerObjectBase.mpVampChance -= probability;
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
