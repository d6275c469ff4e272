/*
 * Drives an automatically controlled character through a coroutine state machine that takes one
 * step per frame while the AI is active. Each frame, the loop does nothing while the character is
 * in its hit action. Otherwise, configured triggers (health thresholds, skill-use count, skill
 * cooldown) get the first chance to switch into a timed random-move or keep-distance state, and if
 * none fires, the handler for the current state runs. Handlers pick a target, chase it along the
 * navigation mesh, then send normal attacks, skills, special skills or emergency escapes to the
 * action command controller, usually returning to IDLE so a target is chosen again. Update runs
 * separately: it ticks the trigger cooldown, prunes a weak-reference cache of enemy controllers
 * and turns the character when it runs without moving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameTag = TagManager;

public class AutoPlayerAiScript : MonoBehaviour
{
	/// <summary>
	/// FSM dispatches on this value each frame, and every handler sets the next state by writing
	/// _state.
	/// </summary>
	public enum AiState
	{
		IDLE,
		CHASE,
		ATTACK,
		DEFAULT_ATTACK,
		MOVE_RANDOM,
		KEEP_DISTANCE,
    }
  
  	/// <summary>
  	/// Maps a GameObject instance id to a weak reference to its EnemyController, so NumOfEnemy
  	/// calls GetComponent once per enemy object; CleanEnemyCache drops entries whose target has
  	/// been collected.
  	/// </summary>
  	Dictionary<int, System.WeakReference> enemyCache = new Dictionary<int, System.WeakReference>();
	
	public AiState _state;
	/// <summary>
	/// Guards ActivateAI against starting a second coroutine, and ends the FSM loop when cleared.
	/// </summary>
	[HideInInspector] public bool isActive = false;

	/// <summary>
	/// When true, Idle goes straight to ATTACK instead of starting a timed chase.
	/// </summary>
	public bool arenaMode { get; set; }

	ActionCommandController actionCommandController;
	SkillController skillController;
	protected ActionController actionController;
	Transform targetEnemyTransform;
	EnemyController enemyController;
    ObjectBase targetController;
	CharacterController enemyCharacterController = null;

	/// <summary>
	/// Set only by ActivateAggressiveMode and never cleared here; it makes Attack use the lowest
	/// available skill without the enemy-count check.
	/// </summary>
	bool isAggressiveMode = false;
	/// <summary>
	/// Absolute Time.time deadline, set when Idle enters CHASE.
	/// </summary>
	float chaseTimer;

    /// <summary>
    /// Time.timeSinceLevelLoad of the last cache sweep; it starts at 0, so the first sweep happens
    /// one second into the level.
    /// </summary>
    float lastEnemyCache;
	static readonly float chaseDuration = 2f;

    void Awake()
    {
      arenaMode = false;
      // Awake expects a PlayerController on the same GameObject, because prevPos is read from it
      // straight away.
      actionCommandController = gameObject.GetComponent<ActionCommandController>();
      actionController = gameObject.GetComponent<ActionController>();
      skillController = gameObject.GetComponent<SkillController>();
      playerController = gameObject.GetComponent<PlayerController>();
      prevPos = playerController.transform.position;
    }

    void Update()
    {
      // The sweep itself runs at most once per second, however often Update calls it.
      CleanEnemyCache();

      // Counts down only while non-negative, so it stops just below zero; ActivateTrigger treats a
      // value of 0 or below as the cooldown having elapsed.
      if(skillCoolDown >= 0.0f)
      skillCoolDown -= Time.deltaTime;

        // auto play character rotate if stuck
      if(isActive && actionCommandController.GetCurrentActionCommandId() == "Run" && 
        Vector3.SqrMagnitude(prevPos-playerController.transform.position) < 0.0001f)
      {
        // Reached when the character is in Run but moved less than 0.01 units (the square root of
        // 0.0001) since the last frame; it turns by a random angle of up to 15 degrees either way
        // around the vertical axis.
        float rotateDegree = 15f*Random.Range(-1f, 1f);
        playerController.transform.Rotate(Vector3.up, rotateDegree);
      }
      // Stored every frame, so the stuck check always compares against the previous frame.
      prevPos = playerController.transform.position;
    }

    void CleanEnemyCache()
    {
        // Example: with timeSinceLevelLoad at 5.3 and lastEnemyCache at 4.2, the gap is 1.1, so a
        // sweep runs.
        if (Time.timeSinceLevelLoad - lastEnemyCache > 1.0f)
        {
            // Dead keys are gathered first and removed afterwards, because a Dictionary cannot be
            // changed while it is being enumerated.
            var cleanList = new List<int>();
            foreach (var pair in enemyCache)
            {
                if (!pair.Value.IsAlive)
                {
                    cleanList.Add(pair.Key);
                }
            }
            foreach (var key in cleanList)
            {
                enemyCache.Remove(key);
            }

            lastEnemyCache = Time.timeSinceLevelLoad;
        }
    }

	/// <summary>
	/// A target is chosen once before the loop; yield return null then spreads one step per frame.
	/// The loop ends when isActive is cleared, but _state is not reset here.
	/// </summary>
	IEnumerator FSM()
	{
		UpdateTarget();

		while (isActive)
		{
			// While the current action is "Hit", neither triggers nor state handlers run, so the
			// character reacts only after the hit action ends.
			if (IsHit())
			{

			}
			else
			{
				try
				{
					// A true result means a trigger consumed this frame, either by switching state
					// or by choosing NO_ACTION, so the state handler is skipped.
					if (!ActivateTrigger())
					{
						switch (_state)
						{
							case AiState.IDLE: Idle(); break;
							case AiState.CHASE: Chase(); break;
							case AiState.ATTACK: Attack(); break;
							case AiState.DEFAULT_ATTACK: DefaultAttack(); break;
							case AiState.MOVE_RANDOM: MoveRandom(); break;
							case AiState.KEEP_DISTANCE: KeepDistance(); break;
						}
					}
				}
				catch (MissingReferenceException ex)
				{
					// Unity throws MissingReferenceException when a destroyed object is accessed;
					// falling back to IDLE makes the next frame select a new target.
					_state = AiState.IDLE;
				}
			}

			yield return null;
		}
	}

	void Idle()
	{
		// Clearing the trigger timer here lets ActivateTrigger fire again once the character is
		// idle.
		triggerDuration = 0f;
		// While an action with positive play time runs against a living target, the character
		// keeps running straight at it rather than along the navigation path. Otherwise it
		// retargets, and with no living target it stays IDLE and tries again next frame.
		if (isActing() && !isTargetDead())
		{
			Move(targetEnemyTransform.position - transform.position);
		}
		else
		{
			UpdateTarget();
			if (isTargetDead())
			{
				// maintain idle behavior
			}
			else if (arenaMode)
			{
				_state = AiState.ATTACK;
			}
			else
			{
				// The chase lasts at most two seconds; when time runs out, Chase returns to IDLE
				// and a target is picked again.
				chaseTimer = Time.time + chaseDuration;
				_state = AiState.CHASE;
			}
		}
	}

	bool isTargetDead()
	{
		const bool DEAD = true;
		// A target counts as dead when there is no transform, or when its EnemyController is
		// flagged dead. Objects without an EnemyController, such as the one from GetCurrentGate,
		// count as alive while their transform exists.
		return targetEnemyTransform == null || (enemyController && enemyController.isDead == DEAD);
	}


	void Chase()
	{
		if (isTargetDead() || chaseTimer < Time.time)
		{
			_state = AiState.IDLE;
		}
		else
		{
			Move(NavMeshUtil.GetDirection(transform.position, targetEnemyTransform.position));
			// Attack starts once the navigation path, minus the enemy radius, is under 3 units.
			if (GetPathLength(targetEnemyTransform.position) < 3.0f)
			{
				_state = AiState.ATTACK;
			}
		}
	}

	void Attack()
	{
		// In a tower trial stage, targets without an EnemyController are not attacked.
		if (isTargetDead() || (StageManager.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL && this.enemyController == false))
		{
			_state = AiState.IDLE;
			return;
		}

		// Attack gives up when the target is more than 7 units away, so IDLE can retarget or chase
		// again.
		if (GetPathLength(targetEnemyTransform.position) > 7f)
		{
			_state = AiState.IDLE;
			return;
		}

		// 0 means a normal attack, and a value n uses skill slot n-1. Example in non-aggressive
		// mode: with availableMinSkillIndex 2 and one enemy in front, the index becomes 0; with
		// four enemies in front, slot 1 is used.
		int reachableSkillIndex = 0;
		if (isAggressiveMode)
		{
			reachableSkillIndex = skillController.availableMinSkillIndex;
		}
		else
		{
			reachableSkillIndex = skillController.availableMinSkillIndex;
			if (reachableSkillIndex != 0 && NumOfEnemy() < 3)
			{
				reachableSkillIndex = 0;
			}
		}



		if (this.enemyController != null)
		{
			// A non-aggressive target forces a normal attack, although the special-skill check
			// below can still override it.
			if (this.enemyController.npcData.IsNotAggressive())
				reachableSkillIndex = 0;


			// The special skill against bosses needs all of these: a stage type from
			// IsExSkillStage, exMode on the main player's controller, a special skill on this
			// object, a vipLevel of at least 3, and the Player tag on this object.
			if (StaticData.NpcData.IsBossType(this.enemyController.npcData.Rank)
				&& this.IsExSkillStage() 
				&& PlayerManager.Instance.Player.playerController != null
				&& this.skillController.hasExSkill
				&& PlayerManager.Instance.Player.playerController.exMode
				&& (int)AccountManager.Instance.vipLevel >= 3
				&& this.gameObject.CompareTag(GameTag.Player)
			)
			{
				this.useExSkill();

				this.skillCount++;
				this._state = AiState.IDLE;
				return;
			}
		} else if (this.IsExSkillStage()
			&& PlayerManager.Instance.Player.playerController != null
			&& this.skillController.hasExSkill
			&& PlayerManager.Instance.Player.playerController.exMode
			&& (int)AccountManager.Instance.vipLevel >= 3
			&& this.gameObject.CompareTag(GameTag.Player)
		)
		{
			this.useExSkill();

			this.skillCount++;
			this._state = AiState.IDLE;
			return;
		}
		// In arena and rival battles, an escape is tried each time Attack reaches this point,
		// ahead of normal attacks and skills.
		if (StageManager.Instance.CurrentStageType == StageData.StageType.ARENA || StageManager.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE)
		{
			if (PlayerManager.Instance.Player.playerController.emergencyEscapeEnable
				&& (int)AccountManager.Instance.vipLevel >= 4
			)
			{
				this.useEmergencyEscape();

				this.skillCount++;
				this._state = AiState.IDLE;
				return;
			}
		} else if (StageManager.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
		{
			// In team arena, a mate needs a vipLevel of at least 4 and escapes through the player
			// side's character controller; the opponent branch below uses the opponent side and
			// has no vipLevel check.
			if ((int)AccountManager.Instance.vipLevel >= 4
				&& this.playerController is TeamArenaMateController)
			{
				if (UITeamArenaManager.Instance.teamArenaStageController.Player.teamArenaCharacterController.emergencyEscapeEnable)
				{
					UITeamArenaManager.Instance.teamArenaStageController.Player.teamArenaCharacterController.UseEmergencyEscape();

					this.skillCount++;
					this._state = AiState.IDLE;
					return;
				}
			}

			if (this.playerController is TeamArenaOpponentController)
			{
				if (UITeamArenaManager.Instance.teamArenaStageController.Opponent.teamArenaCharacterController.emergencyEscapeEnable)
				{
					UITeamArenaManager.Instance.teamArenaStageController.Opponent.teamArenaCharacterController.UseEmergencyEscape();

					this.skillCount++;
					this._state = AiState.IDLE;
					return;
				}
			}
		}


		if (reachableSkillIndex == 0)
		{
			actionCommandController.HandleCommand(MessageData.Data(
				"command", StaticData.Constants.NORMAL_ATTACK,
				"direction", targetEnemyTransform.position - transform.position
			));
			// DEFAULT_ATTACK keeps sending normal attacks while the action plays.
			_state = AiState.DEFAULT_ATTACK;
		}
		else
		{
			var skill = skillController.GetSkillSlot(reachableSkillIndex - 1);

			actionCommandController.HandleCommand(MessageData.Data(
				"command", skill.SkillData.id,
				"direction", targetEnemyTransform.position - transform.position
			));
			_state = AiState.IDLE;
			// skillCount feeds the skill-use-count trigger in ActivateTrigger.
			skillCount++;
		}
	}

	bool IsExSkillStage()
	{
		return StageManager.Instance.CurrentStageType == StageData.StageType.NORMAL
			|| StageManager.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER
			|| StageManager.Instance.CurrentStageType == StageData.StageType.WORLD_RAID;
	}

	void useExSkill()
	{
		UIInGameManager.Instance.UI_OnUseExSkill();
	}

	void useEmergencyEscape()
	{
		PlayerManager.Instance.Player.playerController.UseEmergencyEscape();
	}

	bool isEnemyAtFront(Transform enemyTransform)
	{
		Vector3 forwardPos = transform.forward;
		Vector3 enemyPos = new Vector3(enemyTransform.localPosition.x - transform.localPosition.x, enemyTransform.localPosition.y - transform.localPosition.y, transform.localPosition.z);

		// A positive dot product of the normalised vectors means the angle between them is under
		// 90 degrees.
		float angle = Vector3.Dot(Vector3.Normalize(forwardPos), Vector3.Normalize(enemyPos));

		return angle > 0 ? true : false;
	}

	int NumOfEnemy()
	{
		Transform tr = transform;
		// Without a view controller or with an empty view, the count is 0, so non-aggressive
		// Attack falls back to a normal attack.
		if (viewController == false) return 0;

		EnemyViewController.ViewInfo enemyView = viewController.currentView;
		if (enemyView.count == 0) return 0;

		Vector3 forwardPos = tr.forward;
		Vector3 myPos = tr.position;
		int numOfEnemy = 0;

		Transform enemyTr = null;

        int goHashCode = 0;
        EnemyController enemyController = null;

		foreach (GameObject go in enemyView.goList)
		{
			if (go.tag == GameTag.NPC)
			{
              goHashCode = go.GetInstanceID();
              if(enemyCache.ContainsKey(goHashCode))
              {
                // The weak reference can yield null once its target is collected; the enemy is
                // then treated as not a champion but is still counted.
                enemyController = enemyCache[goHashCode].Target as EnemyController;
              }
              else
              {
                enemyController = go.GetComponent<EnemyController>();
                // A null GetComponent result is cached too, so later lookups reuse it.
                enemyCache.Add(goHashCode, new System.WeakReference(enemyController));
              }

              if (enemyController != null && enemyController.isChamp)
              {
                // 99 ends the count at once and always passes the three-enemy check in Attack.
                numOfEnemy = 99;
                break;
              }

			enemyTr = go.transform;
			Vector3 playerToEnemyPos = enemyTr.position - myPos;

			// Counts NPC-tagged objects within 45 degrees of facing, measured in 3D by
			// Vector3.Angle.
			if (Vector3.Angle(forwardPos, playerToEnemyPos) <= 45)
			{
				numOfEnemy++;
			}
		}

		}

		return numOfEnemy;
	}

	void DefaultAttack()
	{
		// When the action ends or the target dies, the attack run counts as one skill use before
		// returning to IDLE.
		if (!isActing() || isTargetDead())
		{
			skillCount++;
			_state = AiState.IDLE;
			return;
		}

		actionCommandController.HandleCommand(MessageData.Data(
			"command", StaticData.Constants.NORMAL_ATTACK,
			"direction", targetEnemyTransform.position - transform.position
		));
	}

	public void ActivateAI()
	{
		if (!isActive)
		{
			isActive = true;
			_state = AiState.IDLE;
			// DeactivateAI only clears the flag, so the coroutine ends at its next loop check;
			// calling ActivateAI again starts a fresh one.
			StartCoroutine(FSM());
		}
	}

	public void ActivateAggressiveMode()
	{
		isAggressiveMode = true;
	}

	public void DeactivateAI()
	{
		isActive = false;
	}

	public void StopAI()
	{
		DeactivateAI();
		_state = AiState.IDLE;
	}

	public void SetVictory()
	{
		// After stopping the AI, "Victory" is played facing the last target, if one exists.
		StopAI();
		if (targetEnemyTransform != null)
		{
			actionCommandController.HandleCommand(MessageData.Data(
				"command", "Victory",
				"direction", targetEnemyTransform.position - transform.position
			));
		}
	}

	bool IsHit()
	{
		return actionController.CurrentActionId == "Hit";
	}

	protected void Stand(Vector3 direction)
	{
		actionCommandController.HandleCommand("Stand", direction);
	}

	protected void Move(Vector3 direction)
	{
		actionCommandController.HandleCommand("Run", direction);
	}

	protected void Move(Vector3 direction, bool dash)
	{
		// The dash skill is used only when it exists and its cooldown is 0 or below; otherwise the
		// character simply runs.
		if (dash && skillController.hasDashSkill && (float)skillController.dashSkill.CoolDown <= 0)
		{
			actionCommandController.HandleCommand(MessageData.Data(
				"command", skillController.dashSkill.SkillData.id,
				"direction", direction
			));
		}
		else
		{
			actionCommandController.HandleCommand(MessageData.Data(
				"command", "Run",
				"direction", direction
			));
		}
	}
	
	public void UpdateTarget()
	{
		UpdateTarget(StaticData.UpdateAITarget.TargetSearchType.CLOSEST);
	}

	public void UpdateTarget(StaticData.UpdateAITarget.TargetSearchType targetSearchType)
	{
		GameObject enemy = null;
		// Opponents and NPCs target the player object. In world raid and guild war, the player
		// object is taken even when the player is dead; in other non-team stages, it is taken only
		// when the player is alive.
		if (gameObject.CompareTag(GameTag.ArenaOpponent) || gameObject.CompareTag(GameTag.NPC))
		{
			if (StageManager.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
			{
				var teamArenaStageController = StageManager.Instance.CurrentStage as TeamArenaStageController;
				enemy = teamArenaStageController.Player.PlayerGameObject;
			}
			else if (StageManager.Instance.CurrentStageType == StageData.StageType.WORLD_RAID || StageManager.Instance.CurrentStageType == StageData.StageType.GUILD_WAR)
			{
				enemy = PlayerManager.Instance.Player.PlayerGameObject;
			}
			else if (PlayerManager.Instance.Player.PlayerGameObject != null && !PlayerManager.Instance.Player.playerController.isDead)
			{
				enemy = PlayerManager.Instance.Player.PlayerGameObject;
			}
		}
		else if (gameObject.CompareTag(GameTag.Player) && StageManager.Instance.CurrentStageType == StageData.StageType.GUILD_WAR)
        {
			// A Player in guild war targets the guild war opponent; all other objects use the
			// view-based search below.
			enemy = GetGuilWarOpponentTarget();
		}
		else
		{
			switch (targetSearchType)
			{
				case StaticData.UpdateAITarget.TargetSearchType.CLOSEST:
					enemy = GetClosestTarget();
					break;
				case StaticData.UpdateAITarget.TargetSearchType.UNHIT:
					enemy = GetUnhitTarget();
					break;
				default:
					enemy = GetClosestTarget();
					break;
			}
		}

		if (enemy != null)
		{
			enemyController = enemy.GetComponent<EnemyController>();
            if (enemyController)
            {
                enemyCharacterController = enemyController.GetComponent<CharacterController>();
            }
			targetEnemyTransform = enemy.transform;
			targetController = enemy.GetComponent<ObjectBase>();
		}
		else
		{
			enemyController = null;
			enemyCharacterController = null;
			targetEnemyTransform = null;
		}
	}

	GameObject GetClosestTarget()
	{
		GameObject target = null;

		var closestEnemyObject = viewController.currentView.closest;

		if (closestEnemyObject)
		{
			target = closestEnemyObject;
		}
		else
		{
			// With no enemy in view, the stage's current gate object becomes the target.
			target = StageManager.Instance.CurrentStage.GetCurrentGate();
		}

		return target;
	}

	GameObject GetUnhitTarget()
	{
		GameObject target = null;

		var unhitEnemyObject = viewController.currentView.unhit;

		if (unhitEnemyObject)
		{
			target = unhitEnemyObject;
		}
		else
		{
			target = StageManager.Instance.CurrentStage.GetCurrentGate();
		}

		return target;
	}

	GameObject GetGuilWarOpponentTarget()
    {
        var stageCtrl = StageManager.Instance.CurrentStage as GuildWarStageController;

        // Returns null when the opponent controller is missing or dead, which leaves
        // targetEnemyTransform null, so isTargetDead reports true.
        return stageCtrl.opponent.controller && !stageCtrl.opponent.controller.isDead ? stageCtrl.opponent.go : null;
    }

	float GetPathLength(Vector3 targetPosition)
	{
		NavMeshHit hit, hitTarget;
		// Both ends are snapped to the navigation mesh within 2 units, using area mask 1 for
		// sampling.
		NavMesh.SamplePosition(transform.position, out hit, 2.0f, 1);
		NavMesh.SamplePosition(targetPosition, out hitTarget, 2.0f, 1);

		NavMeshPath path = new NavMeshPath();
		NavMesh.CalculatePath(hit.position, hitTarget.position, NavMesh.AllAreas, path);

		// Create the points that we are going to calculate the distance between.
		// We add the player and destination points to the path's corners (points that path goes through).
		Vector3[] allWayPoints = new Vector3[path.corners.Length + 2];
		// The real endpoints bracket the path corners, and every point passes through ToXZ before
		// distances are summed. If no path is found, corners is empty and the sum is just the
		// distance between the endpoints. Example: (0,0,0) to (3,0,4) gives 5, and an enemy radius
		// of 0.5 leaves 4.5.
		allWayPoints[0] = transform.position.ToXZ();
		allWayPoints[allWayPoints.Length - 1] = targetPosition.ToXZ();

		for (int i = 0; i < path.corners.Length; ++i)
		{
			allWayPoints[i + 1] = path.corners[i].ToXZ();
		}

		// Great, now calculate (just add the distances up)
		float allDist = 0f;
		for (int i = 0; i < allWayPoints.Length - 1; ++i)
		{
			allDist += Vector3.Distance(allWayPoints[i], allWayPoints[i + 1]);
		}

		if (enemyCharacterController)
		{
            allDist -= enemyCharacterController.radius;
		}

		return allDist;
	}

	bool isActing()
	{
		// Positive play time on the current action counts as acting.
		return actionController.GetActionData(actionController.CurrentActionId).PlayTime > 0f;
	}

	EnemyViewController _viewController;
	EnemyViewController viewController
	{
		get
		{
			// The component is looked up on first use and cached.
			if (!_viewController)
			{
				_viewController = GetComponent<EnemyViewController>();
			}
			return _viewController;
		}
	}

	PlayerController playerController;
	StaticData.AiData aiData;
	/// <summary>
	/// Holds one flag per HP trigger, so each trigger fires at most once after SetAiData.
	/// </summary>
	bool[] hpTriggerUsed;
	int skillCount;
	float skillCoolDown;

	/// <summary>
	/// Remaining seconds of a trigger-driven state; while it is positive, ActivateTrigger does
	/// nothing.
	/// </summary>
	float triggerDuration;
	Vector3 randomDirection;
	bool useDash;

	float distance;
	Vector3 prevPos;

	public void SetAiData(StaticData.AiData.AiStageType aiType)
	{
		// An unknown stage type leaves aiData null, which disables every trigger.
		if (StaticData.StaticDataManager.Instance.aiData.ContainKey(aiType.ToString()))
		{
			aiData = StaticData.StaticDataManager.Instance.aiData[aiType.ToString()];

			var characterController = GetComponent<CharacterController>();
			if (characterController != null && aiData.CollisionShape != null)
			{
				characterController.height = aiData.CollisionShape.height;
				characterController.radius = aiData.CollisionShape.radius;
				Vector3 currentCenter = characterController.center;
				// Setting the centre to half the height keeps the capsule's bottom at the object's
				// origin.
				currentCenter.y = aiData.CollisionShape.height/2;
				characterController.center = currentCenter;
			}

			var objectBase = GetComponent<ObjectBase>();
			if (objectBase != null)
			{
				if (aiData.ShiledType == StaticData.SetShieldState.ShieldType.UNHITABLE)
				{
					// Shield types raise counters by one rather than setting booleans, and each
					// call adds another increment.
					objectBase.UnhitableFlag++;
				}
				else if (aiData.ShiledType == StaticData.SetShieldState.ShieldType.SUPERARMOR)
				{
					objectBase.SuperArmorFlag++;
				}
				else if (aiData.ShiledType == StaticData.SetShieldState.ShieldType.SSUPERARMOR)
				{
					objectBase.SSuperArmorFlag++;
				}
				else if (aiData.ShiledType == StaticData.SetShieldState.ShieldType.SSSUPERARMOR)
				{
					objectBase.SSSuperArmorFlag++;
				}
				else if(aiData.ShiledType == StaticData.SetShieldState.ShieldType.HIT_NODAMANGE)
                {
					objectBase.HitNoDamage++;
                }
			}

			// The flags are recreated to match HpTriggerList, so every call resets them.
			hpTriggerUsed = new bool[aiData.HpTriggerList.Count];
			for (int i = 0; i < hpTriggerUsed.Length; i++)
			{
				hpTriggerUsed[i] = false;
			}
		}
		else
		{
			aiData = null;
		}
	}

	bool ActivateTrigger()
	{
		if (aiData == null || triggerDuration > 0f)
			return false;

		if (hpTriggerUsed != null)
		{
			// Triggers are checked in order (HP thresholds, then skill count, then cooldown), and
			// the first that produces an action wins. Example: with HpRate 0.5 and health 40 of
			// 100, the ratio 0.4 fires the trigger.
			for (int i = 0; i < hpTriggerUsed.Length; i++)
			{
				if (!hpTriggerUsed[i] && playerController.CurrentHealthPoint / playerController.TotalHealthPoint <= aiData.HpTriggerList[i].HpRate)
				{
					var action = getAction(aiData.HpTriggerList[i]);
					if (setAiAction(action))
					{
						hpTriggerUsed[i] = true;
						return true;
					}
				}
			}
		}
		if (skillCount >= aiData.SkillUseCountTrigger.SkillCount)
		{
			var action = getAction(aiData.SkillUseCountTrigger);
			if (setAiAction(action))
			{
				skillCount = 0;
				return true;
			}
		}
		// Fires when no skill is available and the cooldown has elapsed; on success, the cooldown
		// restarts from Interval, so with Interval 3 the next firing is at least 3 seconds later.
		if (!skillController.isSkillAvailable && skillCoolDown <= 0.0f)
		{
			var action = getAction(aiData.SkillCoolDownTrigger);
			if (setAiAction(action))
			{
				skillCoolDown = aiData.SkillCoolDownTrigger.Interval;
				return true;
			}
		}
		return false;
	}

	bool setAiAction(StaticData.AiData.AiAction action)
	{
		if (action == null)
			return false;

		// NO_ACTION counts as success without changing state, so it still consumes the trigger.
		if (action.ActionType == StaticData.AiData.AiAction.AiActionType.NO_ACTION)
		{
			return true;
		}
		else if (action.ActionType == StaticData.AiData.AiAction.AiActionType.MOVE_RANDOM)
		{
			triggerDuration = action.Duration;
			useDash = action.UseDash;

			// Picks a random direction in the horizontal plane, normalised to unit length.
			var dir = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));
			randomDirection = dir.normalized;

			_state = AiState.MOVE_RANDOM;

			return true;
		}
		else if (action.ActionType == StaticData.AiData.AiAction.AiActionType.KEEP_DISTANCE)
		{
			triggerDuration = action.Duration;
			distance = action.Distance;
			useDash = action.UseDash;

			_state = AiState.KEEP_DISTANCE;

			return true;
		}

		return false;
	}

	StaticData.AiData.AiAction getAction(StaticData.AiData.AiTigger trigger)
	{
		if (trigger == null)
			return null;

		var probTable = trigger.DefaultProbTable;

		var targetPlayerController = this.targetController as PlayerController;
		// The low-power table is used when the target is a PlayerController with less Power than
		// this character.
		if (targetPlayerController && playerController && targetPlayerController.Power < playerController.Power)
		{
			probTable = trigger.LowPowerProbTable;
		}

		if (probTable == null)
			return null;

		// Each entry rolls on its own, in order, and the first success wins. Example: entries at
		// 0.5 and 0.5 give the first 50%, the second 25%, and no action 25%.
		foreach (var action in probTable)
		{
			var rand = Random.Range(0f, 1f);
			if (rand < action.Probability)
			{
				return action;
			}
		}
		return null;
	}

	void MoveRandom()
	{
		Move(randomDirection, useDash);

		// trigger duration
		triggerDuration -= Time.deltaTime;
		// After the duration runs out, the timer is clamped to 0 and the state returns to IDLE.
		if (triggerDuration < 0f)
		{
			triggerDuration = 0f;
			_state = AiState.IDLE;
		}
	}

	void KeepDistance()
	{
		if (targetEnemyTransform == null)
		{
			triggerDuration = 0f;
			_state = AiState.IDLE;
			return;
		}

		float pathLength = GetPathLength(targetEnemyTransform.position);
		Vector3 direction = NavMeshUtil.GetDirection(transform.position, targetEnemyTransform.position);

		// Example with distance 4: a path of 4.5 to 9 means standing while facing the target,
		// under 4 means moving away, and over 9 means approaching. Between 4 and 4.5, nothing is
		// done but the timer still runs.
		if (pathLength > distance + 0.5f && pathLength <= distance + 5f)
		{
			Stand(direction);
			// Setting forward directly keeps the character facing the target while it stands.
			transform.forward = direction;
		}
		else if (pathLength < distance)
		{
			direction *= -1;
			Move(direction, useDash);
		}
		else if (pathLength > distance + 5f)
		{
			Move(direction, useDash);
		}

		// trigger duration
		triggerDuration -= Time.deltaTime;
		if (triggerDuration < 0f)
		{
			triggerDuration = 0f;
			_state = AiState.IDLE;
		}
	}
}
