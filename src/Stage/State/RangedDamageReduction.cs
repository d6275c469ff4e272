/*
 * In BeforeHit, cuts ranged damage from NPC attackers whose rank is at or below a configured
 * limit, by a configured rate; the other hooks do nothing.
 */
using StaticData;
using UnityEngine;

namespace Stage.State
{
	public class RangedDamageReduction : IState
	{
		private StaticData.RangedDamageReduction data;
		
		public RangedDamageReduction(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
		{
			data = stateData as StaticData.RangedDamageReduction;
		}

		public override void Add()
		{
		}
		
		public override void Remove(float dt)
		{
			
		}
		
		public override void Update(float dt)
		{
		}

		public override void BeforeHit(ref float damage, ObjectBase attackerObjBase, Projectile projectileData)
		{
			if (attackerObjBase.ObjectBaseType() == ObjectBase.ObjectType.NPC && projectileData.isRangeAtk)
			{
				// An NPC attacker must be an EnemyController, or this cast throws.
				var attackNpc = (EnemyController)attackerObjBase;
				if ((int)attackNpc.npcData.Rank <= (int)this.data.NpcRankLimitApplied)
				{
					// For example, a rate of 0.3 turns 100 damage into 70.
					damage *= (1.0f - data.ReductionRate);
				}
			}
		}
	}	
}
