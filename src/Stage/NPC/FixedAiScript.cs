using System.Collections;
using UnityEngine;
using StaticData;

namespace Stage.NPC
{
    /// <summary>
    /// Fixed NPC AI
    /// </summary>
    public class FixedAiScript : IAiScript
    {
        /// <summary>
        /// No chase or flee states; this NPC never moves.
        /// </summary>
        private enum AiState { INIT, ACTIVATED, IDLE, ATTACK }

        private float activationDelay = 0.0f;
        private AiState _state = AiState.INIT;

        private void Start()
        {
            // NPC is Static 
            isEngage = true;

            // Initialize State
            _state = AiState.INIT;
        }

        // Duplicated Refresh Action Is Fault 
        protected override IEnumerator FSM()
        {
            // Update Toggle
            bool update = true;

            // Main Loop
            while (isActive)
            {
                // Waiting for Next Frame
                yield return null;

                // Enemy NPC is Dead ?
                if (enemyController && enemyController.isDead == true)
                {
                    DeactivateAI();
                    continue;
                }

                // If Acting, Back To The Top
                if (isActing() == true) continue;

                // Update Every 2 Frame
                if (update == true)
                    switch (_state)
                    {
                        case AiState.INIT:
                            FixedInit();
                            break;

                        case AiState.ACTIVATED:
                            Activated();
                            break;

                        case AiState.IDLE:
                            Idle();
                            break;

                        case AiState.ATTACK:
                            Attack();
                            break;
                    }

                // Update Toggle Reverse
                update = !update;
            }
        }

        // Fixed NPC Initialize 
        private void FixedInit()
        {
            Initialize();

            // Set NPC Activated Delay Time
            activationDelay = Time.time + enemyController.ActivationDelay;
            
            _state = AiState.ACTIVATED;
        }

        // Ready To Start " Behavior Active
        private void Activated()
        {
            // Skips the sight check, so the NPC activates at once.
            _state = AiState.IDLE;
        }

        // Select Single AI Behaviour
        private void Idle()
        {
            // If Player is Dead Or Acting, Back To The Top
            if (isActing() || SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.isDead == true)
                return;

            // Global Cooltime
            if (globalDelay > 0)
            {
                // Advanced every other frame, so two frames' worth of time is subtracted.
                globalDelay -= Time.deltaTime * 2.0f;
                return;
            }

            // Activation Delay
            if (Time.time > activationDelay)
            {
                // If Have Action,
                if (HaveConditionalAction() == true) _state = AiState.ATTACK;
            }
        }

        // Action Selected To Pooled Action Data
        private void Attack()
        {
            // If Player Is Dead, Back To Selecting
            if (SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.isDead == true)
            {
                _state = AiState.IDLE;
                return;
            }

            // Get Condition Action Item
            NpcData.ActionCondition.ProbabilityTable actAction = GetConditionalAction();

            // Acting The Action
            if (actAction != null) Action(actAction.ActionId, actAction.Cooltime);

            // Action Complete
            globalDelay = GlobalCooltime();
            _state = AiState.IDLE;
        }

        // DO NOT MOVE FOR THIS TYPE 
        protected override void Action(string actionId, float actionCoolTime)
        {
            // No Started, Start
            if (actionController.CurrentActionId != actionId && actionController.GetActionData(actionController.CurrentActionId).PlayTime < 0.0f)
            {
                // Starts only when a different action is current and that action's play time is
                // negative, and uses the current facing instead of turning toward the player.
                actionController.StartAction(actionId, enemyTransform.forward);

                // Add Cooltime Action
                if (actionCoolTimeList.ContainsKey(actionId)) actionCoolTimeList[actionId] = Time.time + actionCoolTime;
                else actionCoolTimeList.Add(actionId, Time.time + actionCoolTime);
            }

        }
    }
}
