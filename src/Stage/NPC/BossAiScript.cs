/*
 * Drives a boss enemy through a coroutine state machine that runs one state handler per frame,
 * after first checking HP-threshold events so those can interrupt whatever the boss is doing. The
 * per-frame AiState picks the handler, while a separate BossMode escalates from normal to angry to
 * rage, each step shortening the global cooldown and raising speed stats. Idle is the hub: it
 * spends the global delay, checks mode transitions, then chooses among a timed flee, a conditional
 * attack or a timed chase, and each of those hands control back to Idle. BossInit must run first,
 * since it sets the timers and decides per stage type whether the angry mode can trigger at all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StaticData;

namespace Stage.NPC
{
    /// <summary>
    /// NPC Boss AI
    /// </summary>
    public class BossAiScript : IAiScript
    {
        /// <summary>
        /// ANGRY and RAGE are one-shot states: their handlers apply the mode's bonuses once and
        /// return straight to IDLE, while BossMode remembers the mode across frames.
        /// </summary>
        private enum AiState { INIT, ACTIVATED, IDLE, CHASE, ATTACK, FLEE, ANGRY, RAGE }
        private enum BossMode { NORMAL, ANGRY, BEFORE_RAGE, RAGE }

        /// <summary>
        /// Angry sets the rage timer 30 s ahead; Idle moves to BEFORE_RAGE once fewer than 15 s
        /// remain and to RAGE once it has passed, so rage arrives 30 s after angry.
        /// </summary>
        private readonly float DEFAULT_RAGE_MODE_SWITCH_TIME = 30f;
        /// <summary>
        /// Seconds between flee attempts when UseFleeAction is set; the cycle timer is pushed this
        /// far ahead at init and whenever a flee ends.
        /// </summary>
        private readonly float FLEE_ACTION_CYCLE_TIME = 20f;
        /// <summary>
        /// Upper bound on one flee, counted down by Time.deltaTime each frame in Flee.
        /// </summary>
        private readonly float FLEE_ACTION_DURATION_TIME = 1.5f;

        private AiState _state = AiState.INIT;

        // Angry, Rage switch
        private bool angryEnable = false;
        /// <summary>
        /// Only moves forward in this class; once RAGE is reached Idle makes no further mode
        /// changes.
        /// </summary>
        private BossMode currentBossMode;
        /// <summary>
        /// Fraction of total HP at or below which the angry mode triggers, provided angryEnable is
        /// set.
        /// </summary>
        private float angryModeHpCondition;
        private float rageModeSwitchTimer = 0.0f;
        /// <summary>
        /// Fraction taken off GlobalCooltime after chase and attack: 0 normally, 0.3 in angry, 0.5
        /// in rage.
        /// </summary>
        private float bossCooltimeReduction = 0.0f;
        /// <summary>
        /// HP thresholds whose events have already fired or been skipped; entries are only ever
        /// added, so each threshold is handled at most once per instance.
        /// </summary>
        private List<float> usedThresholds = new List<float>();
        
        // Action Flee Variable
        public bool UseFleeAction = false;
        /// <summary>
        /// Time.time after which Idle may start a flee.
        /// </summary>
        private float fleeActionCycleTimer = 0.0f;
        private float fleeActionDurationTimer = 0.0f;
        /// <summary>
        /// Position from the previous flee frame, compared against the current one to notice when
        /// the boss has stopped moving.
        /// </summary>
        private Vector3 lastPosition;

        // Boss Blink materials
        private SkinnedMeshRenderer skinnedMeshRenderer;

        /// <summary>
        /// Caches the renderer whose first material's colour Idle resets each frame.
        /// </summary>
        private void Start()
        {
            _state = AiState.INIT;
            skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        // Duplicated Refresh Action Is Fault 
        protected override IEnumerator FSM()
        {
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

                // Event Listener By Monster HP
                EventHandlerByHp();

                // If Acting, Back To The Top
                if (isActing() == true) continue;

                // There is no every-other-frame toggle here, unlike the other scripts' loops, so
                // each handler runs once per frame and Idle subtracts a single deltaTime from the
                // delay.
                switch (_state)
                {
                    case AiState.INIT:
                        BossInit();
                        break;

                    case AiState.ACTIVATED:
                        Activated();
                        break;

                    case AiState.IDLE:
                        Idle();

                        // Each frame in IDLE any UITweener under the boss is destroyed and the
                        // first material reset to white, ending any colour effect left over from
                        // an earlier state.
                        UITweener tween = GetComponentInChildren<UITweener>();
                        if (tween != null)
                            Destroy(tween);

                        skinnedMeshRenderer.materials[0].color = Color.white;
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

                    case AiState.ANGRY:
                        Angry();                        
                        break;

                    case AiState.RAGE:
                        Rage();
                        break;
                }
            }
        }

        // Event Handler HP 
        private void EventHandlerByHp()
        {
            if (enemyController.npcData.EventConditions.Count == 0)
                return;

            // Runs each frame before the isActing check, so an HP event can fire mid-action; at
            // most one event fires per frame because of the return below.
            foreach (NpcData.EventCondition eventData in enemyController.npcData.EventConditions)
            {
                // Do Execute, Found Used Threshold And Matching Current Condition
                if ((enemyController.CurrentHealthPoint / enemyController.TotalHealthPoint) <= eventData.Threshold && usedThresholds.Contains(eventData.Threshold) == false)
                {
                    // Skips when the boss is still performing the action of an earlier HP event;
                    // e.g. with events at 0.7 and 0.4 listed in that order and HP falling from 80%
                    // to 35% at once, 0.7 fires this frame, and next frame 0.4 is marked used
                    // without firing if the 0.7 action is still current.
                    bool skip = false;
                    foreach (float usedHpThreshold in usedThresholds)
                        if (actionController.CurrentActionId == GetEventByHpAction(usedHpThreshold).ActionId)
                            skip = true;

                    if (skip == false)
                    {
                        // Executed Condition Add
                        usedThresholds.Add(eventData.Threshold);

                        // Get Condition Action Item
                        NpcData.EventCondition eventAction = GetEventByHpAction(eventData.Threshold);

                        // Action 
                        if (eventAction != null)
                        {
                            // If Boss has the Stun Debuff, immediately stun state is removed
                            BuffController buffController = gameObject.GetComponent<BuffController>();
                            // Any Stun state is removed before the event action starts, so the
                            // event is not held back by the stun.
                            if (buffController)
                            {
                                foreach (BuffObject buffObject in buffController.CurrentBuffObjectList)
                                {
                                    if (buffObject.buffId == "Stun")
                                        gameObject.GetComponent<StateController>().RemoveState(MessageData.Data("Id", buffObject.GetUniqueId()));
                                }
                            }
                            
                            // Change The Boss State
                            Animation unitAnimation = gameObject.GetComponentInChildren<Animation>();
                            // The boss is placed at the stage's ground height, so an event
                            // triggered while airborne starts from the ground.
                            Vector3 bossPosition = unitAnimation.transform.position;

                            // if falling NPC? groundHeight apply current height
                            bossPosition.y = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.groundHeight;
                            unitAnimation.transform.position = bossPosition;

                            // Force Start Idle Action
                            actionController.actionInfoContainer.SetAction("Stand", unitAnimation.transform.position);

                            // Stand is forced just before, so the event action replaces whatever
                            // was playing.
                            Action(eventAction.ActionId);
                        }
                        
                        // Early Return ( Multiple Event Not Execute )
                        return;
                    }

                    // Event Execute Skipped
                    usedThresholds.Add(eventData.Threshold);
                }
            }
        }

        // Boss NPC Init
        private void BossInit()
        {
            // Initialize comes from the base class and runs before the timers below are set.
            Initialize();

            // Init Angry Enable, Rage Switch Timer
            currentBossMode = BossMode.NORMAL;
            // Default angry trigger at 30% HP; tower trials with rage mode raise it to 1.0, so
            // angry triggers on the first idle check while HP is at or below full.
            angryModeHpCondition = 0.3f;
            rageModeSwitchTimer = Time.time;
            fleeActionCycleTimer = Time.time + FLEE_ACTION_CYCLE_TIME;
            fleeActionDurationTimer = 0.0f;
            bossCooltimeReduction = 0.0f;

            // The state is set before the stage checks, so ACTIVATED is next whichever branch sets
            // angryEnable.
            _state = AiState.ACTIVATED;

            //Stage
            string stageId = SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID;

            //EnterRage
            if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
            {
                angryEnable = false;
            }
            else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
            {
                if(SingletonMonoBehaviour<TowerStageManager>.Instance.currentFloorData != null)
                {
                    angryEnable = SingletonMonoBehaviour<TowerStageManager>.Instance.currentFloorData.RageMode;
                    angryModeHpCondition = 1.0f;
                }
            }
            else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER)
            {
                angryEnable = false;
            }
            else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID)
            {
                angryEnable = false;
            }
            else if ((int)SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty >= (int)SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[stageId].EasiestRageModeDifficulty)
            {
                // Reached for stage types not listed above when the current difficulty's enum
                // value is at or above the stage's EasiestRageModeDifficulty; otherwise
                // angryEnable stays at its earlier value.
                angryEnable = true;
            }
        }

        // Ready To Start Behavior Active
        private void Activated()
        {
            // Activates when sight is unused, zero, or larger than the distance to the player;
            // otherwise the boss stays ACTIVATED and rechecks next frame.
            if(!enemyController.UseSight || sight == 0 || sight >
                       Vector3.Distance(playerTransform.position, enemyTransform.position))
            {
                _state = AiState.IDLE;
            }
        }

        // Boss Single AI Behaviour
        private void Idle()
        {
            // If Acting Back To The Top
            if (isActing()) return;

            // Look At the Player
            Stand(playerTransform.position - enemyTransform.position);
            
            // Global Cooltime
            if (globalDelay > 0)
            {
                // Idle returns early until the delay is spent, so mode switches, flee, attack and
                // chase all wait for it.
                globalDelay -= Time.deltaTime;
                return;
            }
            
            // Boss State Switch 
            switch (currentBossMode)
            {
                case BossMode.NORMAL:
                    // If Angry Enable, Monster HP Angry Rate Down
                    if (angryEnable && ((enemyController.CurrentHealthPoint / enemyController.TotalHealthPoint) <= angryModeHpCondition))
                    {
                        // Change Angry Mode
                        currentBossMode = BossMode.ANGRY;
                        // BossMode is set first so this branch does not repeat; the ANGRY state
                        // applies the bonuses on the next frame.
                        _state = AiState.ANGRY;
                        return;
                    }
                    
                    break;

                case BossMode.ANGRY:
                    // Stage, Do Switch Rage Mode
                    if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL && rageModeSwitchTimer < Time.time + 15.0f)
                    {
                        // Only NORMAL stages get here; elsewhere the boss stays angry. With the
                        // timer set 30 s ahead by Angry, rageModeSwitchTimer < Time.time + 15
                        // becomes true 15 s later.
                        currentBossMode = BossMode.BEFORE_RAGE;
                        SingletonMonoBehaviour<UIStageManager>.Instance.UI_BossAngryMode(UIStageManager.BossPhase.BEFORE_RAGE);
                        return;
                    }

                    break;

                case BossMode.BEFORE_RAGE:
                    // Angry State for 15 seconds and then switching to RAGE!!!
                    if (rageModeSwitchTimer < Time.time)
                    {
                        // After a further 15 s in BEFORE_RAGE the timer has passed, and the RAGE
                        // state applies the rage bonuses next frame.
                        currentBossMode = BossMode.RAGE;
                        _state = AiState.RAGE;
                        return;
                    }
                    break;
                    
                case BossMode.RAGE:
                    // Nothing
                    break;
            }
            
            // Action Flee Cycle are fined one 20 second
            if (UseFleeAction && fleeActionCycleTimer < Time.time)
            {
                // Flee takes priority over attack and chase once the cycle timer has passed; its
                // duration timer is refilled here.
                fleeActionDurationTimer = FLEE_ACTION_DURATION_TIME;
                _state = AiState.FLEE;
            }
            // If Have Action, Execute Conditional Action
            else if (HaveConditionalAction() == true)
            {
                _state = AiState.ATTACK;
            }
            // Otherwise Chase The Player
            else
            {
                // Chase lasts moveDuration plus a random 0 to 1 s; e.g. moveDuration 3 gives 3 to
                // 4 s.
                ChaseTime = Time.time + moveDuration + Random.Range(0.0f, 1.0f);
                _state = AiState.CHASE;
            }
        }

        // Move Partial Path
        private void MovePathPartial()
        {
            // Marks the path as partial and walks straight toward the player's position plus
            // offset.
            pathPartial = true;
            Move(playerTransform.position + offset - enemyTransform.position);
        }

        // Boss Chase AI Behaviour
        private void Chase()
        {            
            NavMeshHit startHit, targetHit;
            // Both ends are snapped to the navmesh within 2 units, area mask 1, before pathing
            // over all areas; partial or invalid paths fall back to MovePathPartial.
            NavMesh.SamplePosition(enemyTransform.position, out startHit, 2.0f, 1);
            NavMesh.SamplePosition(playerTransform.position, out targetHit, 2.0f, 1);

            NavMeshPath path = new NavMeshPath();
            NavMesh.CalculatePath(startHit.position, targetHit.position, -1, path);
            var distance = Vector3.Distance(startHit.position, targetHit.position);

            if(path.status == NavMeshPathStatus.PathComplete)
            {
                pathPartial = false;
                
                // Move and Rotation Player By Navigation
                if (distance > GetMinDistanceOfNpc())
                {
                    // if player is close, move direct
                    if (path.corners.Length > 2)
                    {
                        // corners[0] is the start, so with more than two corners corners[1] is the
                        // first turn; within 2 units of it the boss aims at the next corner
                        // instead. When closer than GetMinDistanceOfNpc the boss does not move.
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
                // Attack can interrupt a chase as soon as a conditional action becomes available.
                _state = AiState.ATTACK;
                return;
            }

            // Chase Timer Is Goal
            if (ChaseTime < Time.time)
            {
                // Example: GlobalCooltime of 2 s gives 2 s normally, 1.4 s in angry and 1.0 s in
                // rage.
                globalDelay = GlobalCooltime() * (1.0f - bossCooltimeReduction);
                _state = AiState.IDLE;
            }
        }

        // Boss NPC Attack AI Behaviour
        private void Attack()
        {
            // Get Condition Action Item
            NpcData.ActionCondition.ProbabilityTable actAction = GetConditionalAction();

            // Do Act The Action
            if (actAction != null) Action(actAction.ActionId, actAction.Cooltime);

            // Action Complete
            globalDelay = GlobalCooltime() * (1.0f - bossCooltimeReduction);
            // Attack returns to IDLE after one try, even when no action was picked, and sets the
            // reduced delay.
            _state = AiState.IDLE;
        }

        // Boss NPC Flee AI Behaviour, Default Direction is -1, You Can Custom Action by Yourself. 
        // ex) -2 to 2, +3 to -3
        private void Flee()
        {
            // If Player Is Dead, Back To Selecting
            if (SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.isDead == true)
            {
                _state = AiState.IDLE;
                return;
            }

            // NPC Monster Move Action Is End, Set To Action Time
            if (Vector3.Distance(lastPosition, enemyTransform.position) < float.Epsilon || fleeActionDurationTimer < 0.0f)
            {
                // Ends when the boss did not move since the previous flee frame or the 1.5 s ran
                // out; the cycle timer restarts 20 s ahead, but this frame still moves once more
                // below.
                fleeActionCycleTimer = Time.time + FLEE_ACTION_CYCLE_TIME;
                _state = AiState.IDLE;
            }

            lastPosition = enemyTransform.position;

            Vector3 direction = playerTransform.position - enemyTransform.position;
            // Reversing the vector toward the player gives a direction straight away from it.
            direction *= -1;
            FastMove(direction);

            fleeActionDurationTimer -= Time.deltaTime;
        }

        // State To Angry Mode
        private void Angry()
        {
            // Starts the 30 s timer Idle uses for BEFORE_RAGE and RAGE.
            rageModeSwitchTimer = Time.time + DEFAULT_RAGE_MODE_SWITCH_TIME;
            bossCooltimeReduction = 0.3f;

            // These bonuses add to the current values, and Rage adds them again, so after both the
            // boss has gained 1.0 on each.
            enemyController.BonusAttackSpeedRate += 0.5f; // +50% 공격속도
            enemyController.MovementSpeed += 0.5f; // +50% 이동속도 

            _state = AiState.IDLE;;

            // NORMAL stages show the angry UI and play the Angry action; tower trials only play
            // the action; other stage types change stats without either.
            if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
            {
                SingletonMonoBehaviour<UIStageManager>.Instance.UI_BossAngryMode(UIStageManager.BossPhase.ANGRY);
                gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action", "Angry", "direction", Vector3.forward));
            }
            else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
            {
                gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action", "Angry", "direction", Vector3.forward));
            }
        }

        // State To Rage Mode
        private void Rage()
        {
            // Rage is entered once, since BossMode.RAGE makes Idle skip all further mode changes.
            rageModeSwitchTimer = Time.time + DEFAULT_RAGE_MODE_SWITCH_TIME;
            bossCooltimeReduction = 0.5f;

            enemyController.BonusAttackSpeedRate += 0.5f; // +50% 공격속도
            enemyController.MovementSpeed += 0.5f; // +50% 이동속도 
            // The added 9.0 attack power rate applies only in rage.
            enemyController.NTAttackPowerRate += 9.0f;
            
            _state = AiState.IDLE;;

            if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
            {
                // Only NORMAL stages show the rage UI and play the Rage action.
                SingletonMonoBehaviour<UIStageManager>.Instance.UI_BossAngryMode(UIStageManager.BossPhase.RAGE);
                gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action", "Rage", "direction", Vector3.forward));
            }
        }
    }
}
