/*
 * Drives a summoned striker through a short scripted sequence as a coroutine state machine. It
 * finds the living boss with the most health, jumps to the player to play the call animation while
 * enemies slow down, and then runs toward the boss along navmesh paths. Close to the boss, it
 * starts a deadly skill action and then deactivates itself once its action finishes. ActivateAI
 * starts the loop, and DeactivateAI ends it at the next iteration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using Hall.Friend.UIStruct;

public class StrikerAiScript : MonoBehaviour
{
	private enum AiState
	{
		INIT,
		IDLE,
		APPEAR,
		CHASE,
		STRIKE,
		DISAPPEAR
	}

	/// <summary>
	/// A node in a chain of deadly skills linked by their first prerequisite. Next points at the
	/// skill that requires this one.
	/// </summary>
	private class DeadlySkillData
	{
		public StaticData.Skill data;
		public int level;
		public DeadlySkillData next;
		public DeadlySkillData(StaticData.Skill skillData, int skillLevel)
		{
			data = skillData;
			level = skillLevel;
		}
	}

	private AiState _state = AiState.INIT;
	private bool isActive;
	protected ActionController actionController = null;
	private ObjectBase targetEnemyController = null;

	void Start()
	{

	}

	/// <summary>
	/// State handlers run only on every other frame because update flips each pass. APPEAR suspends
	/// the loop until its wait completes.
	/// </summary>
	private IEnumerator FSM()
	{
		bool update = true;
		while (isActive)
		{
			if (update)
			{
				switch (_state)
				{
					case AiState.INIT:
						InitStriker();
						break;
					case AiState.IDLE:
						Idle();
						break;
					case AiState.APPEAR:
						yield return StartCoroutine(Appear());
						break;
					case AiState.CHASE:
						Chase();
						break;
					case AiState.STRIKE:
						Strike();
						break;
					case AiState.DISAPPEAR:
						Disappear();
						break;
				}
			}

			update = !update;
			yield return null;
		}
	}

	private void InitStriker()
	{
		actionController = this.gameObject.GetComponent<ActionController>();
		_state = AiState.IDLE;
	}

	/// <summary>
	/// Waits while an action is still playing. Without a boss target, the striker goes straight to
	/// DISAPPEAR.
	/// </summary>
	private void Idle()
	{
		if (isActing())
		{
			return;
		}

		actionController.StartAction("Stand");
		UpdateTarget();
		if (targetEnemyController == null)
		{
			_state = AiState.DISAPPEAR;
			return;
		}

		var player = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject;
		gameObject.transform.position = player.transform.position;
		gameObject.transform.localRotation = player.transform.localRotation;
		actionController.StartAction("CallStriker", player.transform.forward);
		player.GetComponent<ActionController>().StartAction("CallStrikerCamera", player.transform.forward);
		// Enemies are slowed to 0.1 while the call animation plays, and Appear removes the
		// slowdown.
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.SetEnemyTimeScale(0.1f);
		_state = AiState.APPEAR;
	}

	private IEnumerator Appear()
	{
		// Waits for the play time of the action started in Idle before moving on to CHASE.
		yield return new WaitForSeconds(actionController.GetActionData(actionController.CurrentActionId).PlayTime);
		_state = AiState.CHASE;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemyTimeScale();
	}

	private void Chase()
	{
		NavMeshHit selfHit;
		NavMeshHit playerHit;
		NavMesh.SamplePosition(transform.position, out selfHit, 2.0f, 1);
		NavMesh.SamplePosition(targetEnemyController.transform.position, out playerHit, 2.0f, 1);
		var path = new NavMeshPath();
		NavMesh.CalculatePath(
			selfHit.position,
			playerHit.position,
			NavMesh.AllAreas,
			path
		);
		// With more than two corners, the striker heads for the first waypoint. If it is already
		// within 2 units of that waypoint, it heads for the next one instead.
		if (path.corners.Length > 2)
		{
			if (Vector3.Distance(path.corners[1], gameObject.transform.position) < 2.0f)
			{
				Move(path.corners[2] - transform.position);
			}
			else
			{
				Move(path.corners[1] - transform.position);
			}
		}
		else
		{
			Move(targetEnemyController.transform.position - transform.position);
		}

		// Switches to STRIKE once the walking distance to the boss drops below 4.
		if (GetPathLength(targetEnemyController.transform.position) < 4.0f)
		{
			_state = AiState.STRIKE;
		}
	}

	/// <summary>
	/// Returns the first-level action of the first deadly skill in the class's skill table, or an
	/// empty string if the class has none.
	/// </summary>
	private string FindNormalDeadlySkillActionId(string classStr)
	{
		var result = string.Empty;
		var data = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[classStr];
		foreach (var skill in data.values)
		{
			if (skill.isDeadlySkill)
			{
				result = skill.skillInfoPerLevelList[0].actionId;
				break;
			}
		}

		return result;
	}

	private string FindDeadlySkillActionId()
	{
		var currentStriker = SingletonMonoBehaviour<StageManager>.Instance.currentStriker;
		var deadlySkills = new Dictionary<string, DeadlySkillData>();
		DeadlySkillData candidate = null;

		// NPC strikers always use the class's first deadly skill.
		if (currentStriker.Type == Striker.StrikerType.NPC)
		{
			return FindNormalDeadlySkillActionId(currentStriker.classType.ToString());
		}

		var data = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[currentStriker.classType.ToString()];
		foreach (var skill in currentStriker.skillList)
		{
			var targetSkill = data[skill.skillId];
			if (!targetSkill.isDeadlySkill)
			{
				continue;
			}

			if(deadlySkills.ContainsKey(targetSkill.id))
			{
				deadlySkills[targetSkill.id].data = targetSkill;
				deadlySkills[targetSkill.id].level = skill.skillLevel;
			}
			else
			{
				deadlySkills.Add(targetSkill.id, new DeadlySkillData(targetSkill, skill.skillLevel));
			}

			var addedSkill = deadlySkills[targetSkill.id];
			if (addedSkill.data.prerequisites != null &&
				addedSkill.data.prerequisites.Length > 0 &&
				!string.IsNullOrEmpty(addedSkill.data.prerequisites[0]))
			{
				if (!deadlySkills.ContainsKey(addedSkill.data.prerequisites[0]))
				{
					deadlySkills.Add(addedSkill.data.prerequisites[0], new DeadlySkillData(null, 0));
				}

				// Placeholder entries for prerequisites that have not been learned get their next
				// set right away, so they are never chosen below.
				deadlySkills[addedSkill.data.prerequisites[0]].next = addedSkill;
			}
		}

		foreach (var pair in deadlySkills.Values)
		{
			// The first entry with no next is the end of a chain, meaning a deadly skill that no
			// other learned deadly skill requires.
			if (pair.next == null)
			{
				candidate = pair;
				break;
			}
		}

		if (candidate == null)
		{
			return FindNormalDeadlySkillActionId(currentStriker.classType.ToString());
		}

		// Levels start at 1, so level 1 reads index 0 of the per-level list.
		return candidate.data.skillInfoPerLevelList[candidate.level - 1].actionId;
	}

	private void Strike()
	{
		if (targetEnemyController.isDead || targetEnemyController == null)
		{
			_state = AiState.DISAPPEAR;
			return;
		}

		var targetSkillActionId = FindDeadlySkillActionId();
		if (!string.IsNullOrEmpty(targetSkillActionId))
		{
			actionController.StartAction(targetSkillActionId);
		}

		// The state moves to DISAPPEAR whether or not an action started, and Disappear waits until
		// that action has ended.
		_state = AiState.DISAPPEAR;
	}

	private void Disappear()
	{
		if (isActing())
		{
			return;
		}

		GetComponent<StrikerController>().DeactivateStriker();
	}

	public void ActivateAI()
	{
		// The guard stops a second coroutine from starting while one is running.
		if (!isActive)
		{
			isActive = true;
			_state = AiState.INIT;
			this.StartCoroutine(FSM());
		}
	}

	public void DeactivateAI()
	{
		isActive = false;
	}

	protected void Move(Vector3 direction)
	{
		direction = direction.SetY(0.0f);
		actionController.StartAction("StrikerRun", direction);
	}

	public void UpdateTarget()
	{
		targetEnemyController = GetBossEnemy();
	}

	/// <summary>
	/// Picks the living, active, boss-rank enemy with the highest total health, and returns null if
	/// there is none.
	/// </summary>
	private ObjectBase GetBossEnemy()
	{
		ObjectBase result = null;
		var maxHp = float.MinValue;
		foreach (var controller in SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.enemyList)
		{
			var enemyController = controller.gameObject.GetComponent<EnemyController>();
			if (!enemyController.isDead &&
				enemyController.gameObject.activeSelf &&
				StaticData.NpcData.IsBossType(enemyController.npcData.Rank) &&
				enemyController.TotalHealthPoint > maxHp)
			{
				maxHp = enemyController.TotalHealthPoint;
				result = enemyController;
			}
		}

		return result;
	}

	private float GetPathLength(Vector3 targetPosition)
	{
		NavMeshHit selfHit;
		NavMeshHit targetHit;
		NavMesh.SamplePosition(transform.position, out selfHit, 2.0f, 1);
		NavMesh.SamplePosition(targetPosition, out targetHit, 2.0f, 1);
		var path = new NavMeshPath();
		NavMesh.CalculatePath(
			selfHit.position,
			targetHit.position,
			NavMesh.AllAreas,
			path
		);

		// The striker's own position and the target's position bracket the path corners. With no
		// corners, the result is the straight-line distance.
		var points = new Vector3[path.corners.Length + 2];
		points[0] = transform.position;
		points[points.Length - 1] = targetPosition;
		for (int i = 0; i < path.corners.Length; i++)
		{
			points[i + 1] = path.corners[i];
		}

		var length = 0.0f;
		for (int i = 0; i < points.Length - 1; ++i)
		{
			length += Vector3.Distance(points[i], points[i + 1]);
		}

		return length;
	}

	private bool isActing()
	{
		// Any action with a positive play time counts as still in progress.
		return actionController.GetActionData(actionController.CurrentActionId).PlayTime > 0.0f;
	}
}
