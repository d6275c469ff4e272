using System.Collections;
using UnityEngine;
using StaticData;

namespace Stage.NPC
{
    /// <summary>
    /// Basic NPC AI
    /// </summary>
    public class BasicAiScript : IAiScript
    {
        /// <summary>
        /// The FSM only advances every other frame, so each state handler runs at half the frame
        /// rate; delays counted with Time.deltaTime in Idle therefore count two frames per run.
        /// </summary>
        private enum AiState { INIT, ACTIVATED, IDLE, CHASE, ATTACK, FLEE };

        private AiState _state = AiState.INIT;
        private float activationDelay = 0.0f;

        private void Start()
        {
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
                    // Skips straight to the loop test, which is expected to end once DeactivateAI
                    // clears isActive.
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
                            BasicInit();
                            break;

                        case AiState.ACTIVATED:
                            Activated();
                            break;

                        case AiState.IDLE:
                            Idle();
                            break;

                        case AiState.CHASE:
                            Chase();
                            break;

                        case AiState.ATTACK:
                            Attack();
                            break;

                        case AiState.FLEE:
                            Flee();
                            break;
                    }

                // Update Toggle Reverse
                update =! update;
            }
        }

        // Basic NPC Initialize 
        private void BasicInit()
        {
            Initialize();

            // Set NPC Activated Delay Time
            activationDelay = Time.time + enemyController.ActivationDelay;

            _state = AiState.ACTIVATED;
        }

        // Ready To Start " Behavior Active
        private void Activated()
        {
            // Leaves ACTIVATED when sight is off, sight is 0 (unlimited), or the player is closer
            // than sight; otherwise the NPC stays dormant.
            if(!enemyController.UseSight || sight == 0 || sight >
                       Vector3.Distance(playerTransform.position, enemyTransform.position))
            {
                _state = AiState.IDLE;
            }
        }

        // Select Single AI Behaviour
        private void Idle()
        {
            // If Player is Dead Or Acting, Back To The Top
            if (isActing() || SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.isDead == true)
                return;

            // Direction Toward Player
            Vector3 directionTowardPlayer = playerTransform.position - enemyTransform.position;

            // Look At the Player
            Stand(directionTowardPlayer);

            // Global Cooltime
            if (globalDelay > 0)
            {
                // Runs only on every second frame, so each run drains two frames' worth of time.
                globalDelay -= Time.deltaTime * 2.0f;
                return;
            }
            
            // Activation Delay
            if (Time.time > activationDelay)
            {
                // If Have Action,
                if (HaveConditionalAction() == true)
                {
                    _state = AiState.ATTACK;
                }
                // Otherwise, Chase to The Player
                else
                {
                    // Chase lasts moveDuration plus up to 1 second of jitter, for example 3.0
                    // becomes between 3.0 and 4.0 seconds.
                    ChaseTime = Time.time + moveDuration + Random.Range(0.0f, 1.0f);
                    _state = AiState.CHASE;
                }
            }
        }

        // Move Partial Path
        private void MovePathPartial()
        {
            // Marks the path as partial so the base class can tell the move is a direct line, not
            // navigation.
            pathPartial = true;
            Move(playerTransform.position + offset - enemyTransform.position);
        }

        // Basic Chase Behaviour
        private void Chase()
        {
            // If Player Is Dead, Back To Selecting
            if (SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.isDead == true)
            {
                _state = AiState.IDLE;
                return;
            }


            NavMeshHit startHit, targetHit;
            // Both ends are snapped to the navmesh within 2 units; if sampling fails the hit
            // position is unset and the path will not be complete, which falls back to
            // MovePathPartial.
            NavMesh.SamplePosition(enemyTransform.position, out startHit, 2.0f, 1);
            NavMesh.SamplePosition(playerTransform.position, out targetHit, 2.0f, 1);

            NavMeshPath path = new NavMeshPath();
            NavMesh.CalculatePath(startHit.position, targetHit.position, -1, path);
            var distance = Vector3.Distance(startHit.position, targetHit.position);

            if(path.status == NavMeshPathStatus.PathComplete)
            {
                pathPartial = false;

                // Move and Rotation Player By Navigation
                if(distance > GetMinDistanceOfNpc())
                {
                    // if player is close, move direct
                    if (path.corners.Length > 2)
                    {
                        // Corner 0 is the start point; once within 2 units of corner 1, aim at
                        // corner 2 to avoid stalling on a corner already reached.
                        if (Vector3.Distance(path.corners[1], enemyTransform.position) < 2.0f)
                            Move(path.corners[2] - enemyTransform.position);
                        else
                            Move(path.corners[1] - enemyTransform.position);
                    }
                    else
                        Move(playerTransform.position + offset - enemyTransform.position);
                }
            }
            else MovePathPartial();

            // Expected Consequences Exceeding
            if (HaveConditionalAction() == true)
            {
                _state = AiState.ATTACK;
                return;
            }

            // Chase Timer Is Goal
            if (ChaseTime < Time.time)
            {
                // Reaching the chase timeout without an attack still applies the global cooldown
                // before the next choice.
                globalDelay = GlobalCooltime();
                _state = AiState.IDLE;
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

            // Do Act The Action
            if (actAction != null) Action(actAction.ActionId, actAction.Cooltime);

            // Action Complete
            globalDelay = GlobalCooltime();
            // The cooldown is set even when no action was picked, so a failed pick still waits
            // before retrying.
            _state = AiState.IDLE;
        }

        // Behaviour Flee From Enemy
        private void Flee() { }
    }
}
