using System.Collections;
using UnityEngine;

namespace Stage.NPC
{
    /// <summary>
    /// A Dummy AI Script
    /// </summary>
    public class DummyAiScript : IAiScript
    {
        protected override IEnumerator FSM()
        {
            // Main Loop
            while (isActive)
            {
                // some thing is wrong ? kill it
                if (enemyController && enemyController.isDead == true)
                {
                    // No continue is needed; the loop ends once isActive is cleared.
                    DeactivateAI();
                }

                // loop the fsm
                yield return null;
            }
        }
    }
}
