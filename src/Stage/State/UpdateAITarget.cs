/*
 * Makes the owner's AutoPlayerAiScript pick a new target with the configured search type once on
 * Add. When updateCycle is positive, it picks again each time the accumulated time passes that
 * cycle.
 */
using UnityEngine;

namespace Stage.State
{
    public class UpdateAITarget : IState
    {
        private StaticData.UpdateAITarget.TargetSearchType targetSearchType;

        private AutoPlayerAiScript playerAiScript;

        private float updateCycle = -1f;
        private float cycle = 0f;

        public UpdateAITarget(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
        {
            StaticData.UpdateAITarget state = stateData as StaticData.UpdateAITarget;
            targetSearchType = state.targetSearchType;
            
            updateCycle = state.updateCycle;

            playerAiScript = owner.GetComponent<AutoPlayerAiScript>();
        }
        
        public override void Add()
        {
            UpdateTarget();
        }

        private void UpdateTarget()
        {
            playerAiScript.UpdateTarget(targetSearchType);
        }

        public override void Remove(float dt)
        {
        }

        public override void Update(float dt)
        {
            // A zero or negative updateCycle means the target is chosen only once, on Add.
            if (updateCycle > 0)
            {
                cycle += dt;
                if (cycle > updateCycle)
                {
                    UpdateTarget();
                    // Resets to zero instead of subtracting, which drops the overshoot; with a 0.5
                    // cycle and 0.2 frames, refreshes happen at 0.6, 1.2 and so on.
                    cycle = 0f;
                }
            }
        }
    }
}
