/*
 * Publishes a per-skill bonus rate table on the owner's BuffController while the state is active:
 * Add builds a fresh dictionary from SkillBonusAprList keyed by SkillId, and Remove empties it.
 */
using UnityEngine;

namespace Stage.State
{
    public class SuperAwakenBuffBonusApr : IState
    {
        private StaticData.SuperAwakenBuffBonusApr buffInfo;
        private BuffController buffController;

        public SuperAwakenBuffBonusApr(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
        {
            this.buffInfo = stateData as StaticData.SuperAwakenBuffBonusApr;

            buffController = owner.GetComponent<BuffController>();
        }
        
        public override void Add()
        {
            buffController.superAwakenBuffBonusAprSkillDictionary = new System.Collections.Generic.Dictionary<string, float>();
            
            foreach (var bonusApr in buffInfo.SkillBonusAprList)
            {
                // Dictionary.Add throws if two entries share a SkillId.
                buffController.superAwakenBuffBonusAprSkillDictionary.Add(bonusApr.SkillId, bonusApr.BonusAttackPowerRate);
            }
        }

        public override void Remove(float dt)
        {
            // Clears the same instance instead of replacing it, so after removal the table is
            // empty, not null.
            buffController.superAwakenBuffBonusAprSkillDictionary.Clear();
        }

        public override void Update(float dt)
        {
        }
    }
}
