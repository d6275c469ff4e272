using System.Collections;
using UnityEngine;
using StaticData;

namespace Stage.NPC
{
    /// <summary>
    /// Ranged NPC AI
    /// </summary>
    public class RangeAiScript : IAiScript
    {
        private enum AiState { INIT, ACTIVATED, IDLE, CHASE, ATTACK, FLEE };

        private readonly float DEFAULT_FLEE_DURATION = 1.0f;
        /// <summary>
        /// After a flee, fleeing stays disabled for 10 seconds so the NPC does not run away every
        /// time.
        /// </summary>
        private readonly float DEFAULT_DISABLE_FLEE_DURAION = 10.0f;

        private float FleeTime = 0.0f;
        private float disableFleeTime = 0.0f;
        private float activationDelay = 0.0f;
        private AiState _state = AiState.INIT;

        // Short Range Mode
        // You know, Maybe Assassin
        public float distanceToFlee = 5.0f;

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
                            RangeInit();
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

        // Ranged NPC Initialize 
        private void RangeInit()
        {
            Initialize();
            // Setting both timers to now lets the first flee happen as soon as activation allows.
            ChaseTime = Time.time;
            disableFleeTime = Time.time;

            // Set NPC Activated Delay Time
            activationDelay = Time.time + enemyController.ActivationDelay;

            _state = AiState.ACTIVATED;
        }

        // Ready To Start " Behavior Active
        private void Activated()
        {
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

            // Look At the Player
            Stand(playerTransform.position - enemyTransform.position);

            // Global Cooltime
            if (globalDelay > 0)
            {
                globalDelay -= Time.deltaTime * 2.0f;
                return;
            }

            // Activation Delay
            if (Time.time > activationDelay)
                // Time Exceeding AND Check Player To Distance
                if(disableFleeTime < Time.time &&
                    Vector3.Distance(playerTransform.position, enemyTransform.position) < distanceToFlee)
                {
                    // Flee lasts 1 second plus up to 1 second of jitter.
                    FleeTime = Time.time + DEFAULT_FLEE_DURATION + Random.Range(0.0f, 1.0f);
                    _state = AiState.FLEE;
                }
                else
                {
                    // If Have Action,
                    if (HaveConditionalAction() == true)
                    {
                        _state = AiState.ATTACK;
                    }
                    // Otherwise, Chase to The Player
                    else
                    {
                        ChaseTime = Time.time + moveDuration + Random.Range(0.0f, 1.0f);
                        _state = AiState.CHASE;
                    }
                }
        }

        // Move Partial Path
        private void MovePathPartial()
        {
            pathPartial = true;
            Move(playerTransform.position + offset - enemyTransform.position);
        }

        // Ranged Chase Behaviour
        private void Chase()
        {
            // If Player Is Dead, Back To Selecting
            if (SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.isDead == true)
            {
                _state = AiState.IDLE;
                return;
            }

            NavMeshHit startHit, targetHit;
            NavMesh.SamplePosition(enemyTransform.position, out startHit, 2.0f, 1);
            NavMesh.SamplePosition(playerTransform.position, out targetHit, 2.0f, 1);

            NavMeshPath path = new NavMeshPath();
            NavMesh.CalculatePath(startHit.position, targetHit.position, -1, path);
            var distance = Vector3.Distance(startHit.position, targetHit.position);

            if(path.status == NavMeshPathStatus.PathComplete)
            {
                pathPartial = false;

                // Move and Rotation Player By Navigation
                if(distance > GetMaxDistanceOfNpc())
                {
                    // Moves only while farther than the max distance, keeping ranged NPCs at
                    // range; unlike the melee AI it always aims at corner 1.
                    if(path.corners.Length > 2) Move(path.corners[1] - enemyTransform.position);
                    else Move(playerTransform.position + offset - enemyTransform.position);
                }
            }
            else MovePathPartial();

            // Expected Consequences Exceeding
            if (HaveConditionalAction() == true)
            {
                // Chase has no timeout; it ends only when an action becomes available or the
                // player dies.
                _state = AiState.ATTACK;
                return;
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
            _state = AiState.IDLE;
        }

        // Behaviour Flee From Enemy
        private void Flee()
        {
            // If Player Is Dead, Back To Selecting
            if (SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.isDead == true)
            {
                _state = AiState.IDLE;
                return;
            }

            // Get The Opposite Position From The Player.
            Vector3 oppositeDirection = enemyTransform.position - playerTransform.position;

            // Move The Opposite Direction.
            Move(oppositeDirection);

            // Flee Timer Is Goal
            if (FleeTime < Time.time)
            {
                // Uses the default cooldown with up to 1 second of jitter, scaled by
                // cooltimeReduction, then blocks fleeing for 10 seconds.
                globalDelay = (DEFAULT_GLOBAL_COOLTIME + Random.Range(0.0f, 1.0f)) * (1.0f - cooltimeReduction);
                disableFleeTime = Time.time + DEFAULT_DISABLE_FLEE_DURAION;
                _state = AiState.IDLE;
                return;
            }
        }
    }
}
