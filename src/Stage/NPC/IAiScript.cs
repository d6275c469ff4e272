using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StaticData;

namespace Stage.NPC
{
	/// <summary>
	/// Behaviour scripts are installed as the derived classes and should include the FSM.
	/// </summary>
	public abstract class IAiScript : MonoBehaviour
	{
	
		protected ActionController		actionController;		// The NPC's common script for actions
		protected Transform 			playerTransform;		// Transform of the player to pursue
		protected EnemyController		enemyController;		// Reference to my EnemyController object
		protected CharacterController 	enemyCharacterController;
		protected Transform 			enemyTransform;			// NPC's own transform
		public	 float					moveDuration	= 1.5f;	// The time from start to end of the move operation
		protected bool					isActive		= false;// Make the FSM active
		protected bool					isEngage		= false;// Battle starts
	
		protected Dictionary<string, float> actionCoolTimeList = new Dictionary<string, float>();	// Cooltime of action
		protected readonly float 			DEFAULT_GLOBAL_COOLTIME = 1f;								// Minimum cool time between each action
		protected		    float			globalDelay;												// Between each individual action
		protected		    float 			ChaseTime;													// The time from start of pursuit
		protected		    float 			sight;														// Recognition distance
		protected 			float			cooltimeReduction = 0f;											// cooltime sub
	
		protected Vector3 offset = Vector3.zero;
		public bool pathPartial = false;

		/// <summary>
		/// Démarre l’état actif s’il ne l’est pas encore.
		/// Au premier engagement, acquérir EnemyController et désactiver UnhitableFlag.
		/// </summary>
		public void ActivateAI () {
			 GetEnemyController ();
			// The unhittable flag is cleared only on the first engagement, before isEngage becomes
			// true.
			if (!isEngage && enemyController) {
				enemyController.UnhitableFlag = 0;
			}
			isEngage = true;
			// The isActive guard keeps repeated activation from starting a second FSM coroutine.
			if (!isActive) {
				isActive = true;
				if(this != null && gameObject) {
					StartCoroutine(FSM());
				}
			}
		}

		/// <summary>
		/// Désactive l’IA.
		/// </summary>
		public void DeactivateAI () {
			// Clears the flag only; the running FSM coroutine is expected to check isActive and
			// stop itself.
			isActive = false;
		}

		protected void GetEnemyController ()
		{
			if (!enemyController) {
				enemyController = gameObject.GetComponent<EnemyController> ();
			}
		}
		
		/// <summary>
		/// FSM du Ai.
		/// </summary>
		protected abstract IEnumerator FSM ();
	
	
		protected void Initialize ()
		{
			actionController = gameObject.GetComponent<ActionController>();
	
			GetEnemyController ();
			enemyCharacterController = enemyController.GetComponent<CharacterController> ();
	
			sight				   = enemyController.npcData.Sight;
			// Must run after GetEnemyController, because it reads npcData from enemyController.
			float minDistanceOfNpc = GetMinDistanceOfNpc();
			// Random per-NPC offset of up to half the shortest action distance on each axis, e.g.
			// a min distance of 4 gives x and z in [-2, 2).
			offset 				   = new Vector3 (Random.Range(-1 * minDistanceOfNpc, minDistanceOfNpc) * 0.5f, 0, Random.Range(-1 * minDistanceOfNpc, minDistanceOfNpc) * 0.5f);

			//難易度に合わせてクールタイムを変化
			switch( SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty)
			{
				// Cooldowns are multiplied by (1 - cooltimeReduction), so EASY keeps full
				// cooldowns, NORMAL halves them and HARD/HELL reduce them to zero.
				case StageData.StageDifficultyType.EASY:	
					cooltimeReduction = 0;
					break;
				case StageData.StageDifficultyType.NORMAL:	
					cooltimeReduction = 0.5f;
					break;
				case StageData.StageDifficultyType.HARD:
				case StageData.StageDifficultyType.HELL:
					cooltimeReduction = 1f;	
					break;
				default :
					cooltimeReduction = 0;
					break;
			}
			
			// Throws if no object tagged "Player" exists when Initialize runs.
			playerTransform    		= GameObject.FindWithTag("Player").transform;				// Acquire the player's Transform
			enemyTransform     		= gameObject.transform; 									// The NPC's own Transform
			globalDelay        		= 0;														// Initialization
			// Records the start of pursuit at initialisation time.
			ChaseTime          		= Time.time;	
		}

		/// <summary>
		/// Starts the run action in the given direction.
		/// </summary>
		/// <param name="direction"></param>
		protected void Move(Vector3 direction)
		{
			direction = direction.SetY(0);
			actionController.StartAction( "Run" , direction );
		}
		
		protected void FastMove(Vector3 direction)
		{
			direction = direction.SetY(0);
			actionController.StartAction( "FastRun" , direction );
		}
		
		protected void Stand(Vector3 direction)
		{
			actionController.StartAction( "Stand" , direction );
		}
	
		/// <summary>
		/// Gives the specified action to the NPC
		/// </summary>
		/// <param name="actionId">Action I.d.</param>
		protected virtual void Action (string actionId, float actionCoolTime)
		{
			// A new action starts only when it differs from the current one and the current
			// action's PlayTime is negative; otherwise the call is ignored and no cooldown is set.
			if (actionController.CurrentActionId != actionId
			    && actionController.GetActionData (actionController.CurrentActionId).PlayTime < 0) {
				
				actionController.StartAction (actionId, (playerTransform.position - enemyTransform.position));
				
				if (actionCoolTimeList.ContainsKey(actionId)) 
				{
					// Stores the absolute time at which the action is usable again, e.g. Time.time
					// 10 + cooltime 3 gives 13.
					actionCoolTimeList[actionId] = Time.time + actionCoolTime;
				} 
				else {
					actionCoolTimeList.Add (actionId, Time.time + actionCoolTime);          // Set the time until the action is available again
				}
			}
		}

		/// <summary>
		/// This overload sets no cooldown and ignores the current action's PlayTime.
		/// </summary>
		protected virtual void Action (string actionId)
		{	
			if (actionController.CurrentActionId != actionId) {
				actionController.StartAction (actionId, (playerTransform.position - enemyTransform.position));
			}
		}

		/// <summary>
		/// Gets the max distance of npc.
		/// </summary>
		/// <returns>The max distance of npc.</returns>
		protected float GetMaxDistanceOfNpc ()
		{
			// Returns float.MinValue when there are no conditions or no HP group matches.
			float maxDistance = float.MinValue;
			
			if (enemyController.npcData.ActionConditionGroupList.Count == 0) {
				foreach (NpcData.ActionCondition action in enemyController.npcData.ActionConditions) {
					if (action.Distance > maxDistance) {
						maxDistance = action.Distance;
					}
				}
			} else {
				foreach (NpcData.ActionConditionGroup group in enemyController.npcData.ActionConditionGroupList) {
					// Groups are checked in list order and the first one whose HpRate is at least
					// the current HP fraction wins, so lower thresholds should come later.
					if (enemyController.CurrentHealthPoint / enemyController.TotalHealthPoint <= group.HpRate) {
						foreach (NpcData.ActionCondition action in group.ActionConditions) {
							if (action.Distance > maxDistance) {
								maxDistance = action.Distance;
							}
						}
						break;
					}
				}
			}
			
			return maxDistance;
		}

		/// <summary>
		/// Gets the min distance of npc.
		/// </summary>
		/// <returns>The min distance of npc.</returns>
		protected float GetMinDistanceOfNpc ()
		{
			// Returns float.MaxValue when there are no conditions or no HP group matches.
			float minDistance = float.MaxValue;
			
			if (enemyController.npcData.ActionConditionGroupList.Count == 0) {
				foreach (NpcData.ActionCondition action in enemyController.npcData.ActionConditions) {
					if (action.Distance < minDistance) {
						minDistance = action.Distance;
					}
				}
			} else {
				foreach (NpcData.ActionConditionGroup group in enemyController.npcData.ActionConditionGroupList) {
					if (enemyController.CurrentHealthPoint / enemyController.TotalHealthPoint <= group.HpRate) {
						foreach (NpcData.ActionCondition action in group.ActionConditions) {
							if (action.Distance < minDistance) {
								minDistance = action.Distance;
							}
						}
						break;
					}
				}
			}
			
			return minDistance;
		}
		
		/// <summary>
		/// Gets the conditional action.
		/// </summary>
		/// <returns>The conditional action.</returns>
		protected NpcData.ActionCondition.ProbabilityTable GetConditionalAction ()
		{
			// Conditions are checked in list order and the first one whose Distance exceeds the
			// player distance decides the result; later conditions are never tried.
			float distance = GetPlayerDistance (playerTransform.position, enemyTransform.position);
			if (enemyController.npcData.ActionConditionGroupList.Count == 0) {
				foreach (NpcData.ActionCondition action in enemyController.npcData.ActionConditions) {
					if (distance < action.Distance) {
						foreach (NpcData.ActionCondition.ProbabilityTable pt in action.ProbabilityTableList) {
							if (!actionCoolTimeList.ContainsKey (pt.ActionId) || !(actionCoolTimeList [pt.ActionId] > Time.time)) {
								// Each ready entry gets its own roll, so an entry's real chance
								// also depends on the entries before it failing; null means
								// nothing was chosen this time.
								float prob = UnityEngine.Random.Range (0, 1f);
								if (prob < pt.Probability) {
									return pt;
								}
							}
						}
						return null;
					}
				}
			} else {
				foreach (NpcData.ActionConditionGroup group in enemyController.npcData.ActionConditionGroupList) {
					if (enemyController.CurrentHealthPoint / enemyController.TotalHealthPoint <= group.HpRate) {
						foreach (NpcData.ActionCondition action in group.ActionConditions) {
							if (distance < action.Distance) {
								foreach (NpcData.ActionCondition.ProbabilityTable pt in action.ProbabilityTableList) {
									// Unlike the min/max helpers, no break here, so when the
									// matching group has no condition in range, later groups that
									// also match HP are tried.
									if (!actionCoolTimeList.ContainsKey (pt.ActionId) || !(actionCoolTimeList [pt.ActionId] > Time.time)) {
										float prob = UnityEngine.Random.Range (0, 1f);
										if (prob < pt.Probability) {
											return pt;
										}
									}
								}
								return null;
							}
						}
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Gets the event condition whose threshold matches the given value.
		/// </summary>
		/// <returns>The by hp action.</returns>
		protected NpcData.EventCondition GetEventByHpAction (float threshold)
		{
			foreach (NpcData.EventCondition ev in enemyController.npcData.EventConditions) {
				// Exact float equality, so the threshold must be the same value stored in the
				// data.
				if (ev.Threshold == threshold) {
					return ev;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Sets every action in the current table to the same ready time, blocking them all for
		/// actionCoolTime seconds.
		/// </summary>
		private void AddActionCooltime (float actionCoolTime)
		{
			if (enemyController.npcData.ActionConditionGroupList.Count == 0) {
				foreach (NpcData.ActionCondition action in enemyController.npcData.ActionConditions) {
					foreach (NpcData.ActionCondition.ProbabilityTable pt in action.ProbabilityTableList) {
						if (actionCoolTimeList.ContainsKey (pt.ActionId)) {
							actionCoolTimeList [pt.ActionId] = Time.time + actionCoolTime;
						} else {
							actionCoolTimeList.Add (pt.ActionId, Time.time + actionCoolTime);
						}
					}
				}
			} else {
				foreach (NpcData.ActionConditionGroup group in enemyController.npcData.ActionConditionGroupList) {
					if (enemyController.CurrentHealthPoint / enemyController.TotalHealthPoint <= group.HpRate) {
						foreach (NpcData.ActionCondition action in group.ActionConditions) {
							foreach (NpcData.ActionCondition.ProbabilityTable pt in action.ProbabilityTableList) {
								if (actionCoolTimeList.ContainsKey (pt.ActionId)) {
									actionCoolTimeList [pt.ActionId] = Time.time + actionCoolTime;
								} else {
									actionCoolTimeList.Add (pt.ActionId, Time.time + actionCoolTime);
								}
							}
						}
						break;
					}
				}
			}
			
		}
		
		/// <summary>
		/// Same selection as GetConditionalAction without the random roll: true if any ready action
		/// exists for the first distance band that matches.
		/// </summary>
		protected bool HaveConditionalAction ()
		{
			float distance = GetPlayerDistance (playerTransform.position, enemyTransform.position);
			if (enemyController.npcData.ActionConditionGroupList.Count == 0) {
				foreach (NpcData.ActionCondition action in enemyController.npcData.ActionConditions) {
					if (distance < action.Distance) {
						foreach (NpcData.ActionCondition.ProbabilityTable pt in action.ProbabilityTableList) {
							if (!actionCoolTimeList.ContainsKey (pt.ActionId) || !(actionCoolTimeList [pt.ActionId] > Time.time)) {
								return true;
							}
						}
						return false;
					}
				}
			} else {
				foreach (NpcData.ActionConditionGroup group in enemyController.npcData.ActionConditionGroupList) {
					if (enemyController.CurrentHealthPoint / enemyController.TotalHealthPoint <= group.HpRate) {
						foreach (NpcData.ActionCondition action in group.ActionConditions) {
							if (distance < action.Distance) {
								foreach (NpcData.ActionCondition.ProbabilityTable pt in action.ProbabilityTableList) {
									if (!actionCoolTimeList.ContainsKey (pt.ActionId) || !(actionCoolTimeList [pt.ActionId] > Time.time)) {
										return true;
									}
								}
								return false;
							}
						}
					}
					
				}
			}
			return false;
		}
	
	
		protected float GetPlayerDistance (Vector3 from, Vector3 to ) 
		{
			float playerDistance = Vector3.Distance (from, to);			// Calculate distance to player
	
			// Offset it by the radius of the character collider of the enemy gameObject, so it uses the front of the enemy gameObject for the range instead of the center
			if (enemyCharacterController) {
				// Can go negative when the player is inside the collider radius.
				playerDistance -= enemyCharacterController.radius;
			}
			
			return playerDistance;
		}
	
		// Are you taking action?
		protected bool isActing ()
		{
			if (!actionController) {
				return false;
			}
			
			// Acting means the current action has a positive PlayTime; when there is no
			// ActionController the NPC counts as not acting.
			return actionController.GetActionData (actionController.CurrentActionId).PlayTime > 0;
		}
	
		protected float GlobalCooltime () 
		{
			// Between 1 and 2 seconds before reduction, e.g. roll 0.4 on NORMAL gives (1 + 0.4) *
			// 0.5 = 0.7; HARD/HELL give 0.
			return (DEFAULT_GLOBAL_COOLTIME + Random.Range(0, 1f)) * (1 - cooltimeReduction) ;
		}
	}
}
