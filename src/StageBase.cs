/*
 * Base behaviour for a stage scene: it registers itself as the StageManager's current stage,
 * prepares effects and player state, and exposes virtual hooks for subclasses. Awake does the
 * setup that must come before the first frame. The Start coroutine then loads the in-game UI scene
 * additively, removes the temporary loading UI, calls InitAfterLoadingComplete and unloads the
 * level's asset bundle. It also keeps a shared enemy list, which it activates, deactivates or
 * kills on clear, and a counted enemy time scale that callers push and pop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using Locale;
using System.Linq;
using System;

public class StageBase : MonoBehaviour
{
	/// <summary>
	/// Elements are treated as EnemyController: ActivateEnemy and DeactivateEnemy cast each one in
	/// foreach and would throw on any other ObjectBase, while KillEnemyOnClear skips such elements.
	/// </summary>
	[HideInInspector]
	public List<ObjectBase> enemyList = new List<ObjectBase>();

	public StageData data;

	public float glowPower = 1f;

	public readonly int DEFAULT_CAMERA_ROTATION = 270;

	public float groundHeight;

	
	public GameObject WorldParticleEffectPrefab;
	protected readonly string INIT = "Init";
	
	protected bool isLoadingComplete;
	public int bossCount { get; set; }

	/// <summary>
	/// Number of SetEnemyTimeScale calls not yet undone by RemoveEnemyTimeScale.
	/// </summary>
	private int enemyTimeScaleCount;

	private float enemyTimeScale;

	public int resurrectCount;

	public float playerTimeScale { get; set; }

	public float pointBuff { get; set; }

	public int EX_timeScaleCount;

	private GameObject tempUI;
	/// <summary>
	/// The temporary loading UI is created here and destroyed in Start once the UI scene has
	/// loaded.
	/// </summary>
	private void Awake()
	{
        ResetCollisionMatrix();

        tempUI = Instantiate(Resources.Load ("UI/TempLoadingUI")) as GameObject;
		enemyTimeScaleCount = 0;
		pointBuff = 0f;
		enemyTimeScale = 1f;
		playerTimeScale = 1f;
		gameObject.tag = "STAGE";
		// Registering in Awake lets other objects reach this stage through StageManager from their
		// own Start.
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage = this;
		// StateController and BuffController are added only in play mode, and only when they are
		// not already present.
		if (Application.isPlaying)
		{
			if (!gameObject.GetComponent<StateController>())
			{
				gameObject.AddComponent<StateController>();
			}
			if (!gameObject.GetComponent<BuffController>())
			{
				gameObject.AddComponent<BuffController>();
			}
		}
		// EffectPreload returns at once when PlayerManager is not yet initialized, and here it
		// runs before PlayerManager.Init.
		EffectPreload();
		SingletonMonoBehaviour<PlayerManager>.Instance.Init();
	}

    private void ResetCollisionMatrix()
    {
        // Turns off enemy-to-enemy and player-to-player physics collisions and leaves collisions
        // between the two layers as configured.
        int enemyLayer = LayerMask.NameToLayer("Enemy");
        int playerLayer = LayerMask.NameToLayer("Player");
        Physics.IgnoreLayerCollision(enemyLayer, enemyLayer, true);
        Physics.IgnoreLayerCollision(playerLayer, playerLayer, true);
    }

	protected void SetWorldParticle()
	{
		if (WorldParticleEffectPrefab != null)
		{
			GameObject mainCameraObject = GameObject.FindGameObjectWithTag("MainCamera");
			GameObject worldParticleEffectObject = Instantiate(WorldParticleEffectPrefab) as GameObject;
            // Setting transform.parent keeps the world position, so the prefab's own local
            // position is saved first and restored afterwards as an offset from the main camera.
            Vector3 offset = worldParticleEffectObject.transform.localPosition;
			worldParticleEffectObject.transform.parent = mainCameraObject.transform;
            worldParticleEffectObject.transform.localPosition = offset;
			worldParticleEffectObject.transform.localRotation = Quaternion.identity;
			worldParticleEffectObject.transform.localScale = Vector3.one;
		}
	}

	private void FindGround()
	{
		Vector3 modifyPosition = data.PlayerPosition;
		modifyPosition.y = -100;
		RaycastHit hit;
		// Casts upward from y = -100 below the spawn point and uses the first collider hit; if
		// nothing is hit, groundHeight keeps its previous value. Example: a hit at y = -2 on a
		// collider 2 units tall gives 0.08.
		if (Physics.Raycast(modifyPosition, Vector3.up, out hit))
		{
			modifyPosition.y = hit.point.y + hit.collider.bounds.size.y + 0.08f;
			groundHeight = modifyPosition.y;
		}
	}

	private IEnumerator Start()
	{
		isLoadingComplete = false;
		InitStaticStageData();
		FindGround();
		// The boss BGM is requested ahead of time only for NORMAL stages, and the stage then
		// starts on its normal BGM.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
		{
			StartCoroutine(LoadBossBgm());
		}
		PlayBgm(false);
		string inGameUI = "LoadingStage";

        if (this is TeamArenaStageController)
        {
            inGameUI = "LoadingTeamArenaStage";
        }

        AsyncOperation asyncState = Application.LoadLevelAdditiveAsync(inGameUI);
		yield return asyncState;
        tempUI.SetActive(false);
        DestroyImmediate(tempUI);
        // Looks up a remaining copy of the loading UI by its clone name and destroys it if one is
        // found.
        GameObject trash = GameObject.Find("TempLoadingUI(Clone)");
        if (trash != null) DestroyImmediate(trash);
        // Subclass setup runs only after the UI scene is in place; unused assets and the level's
        // asset bundle are released afterwards.
        InitAfterLoadingComplete();
        Resources.UnloadUnusedAssets();
        yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.UnloadLevelBundle(Application.loadedLevelName));
	}

	/// <summary>
	/// Gathers effect paths for every enemy, active or not, under objects tagged Sector. It follows
	/// each NPC's action list and the projectiles that its CreateProjectile states spawn, then
	/// preloads both lists at the user's pool size. Actions without an animation file are skipped.
	/// </summary>
	protected virtual void LoadNPCEffect()
	{
		List<string> effectPathList = new List<string>();
		List<string> runtimeEffectPathList = new List<string>();
		GameObject[] sectorList = GameObject.FindGameObjectsWithTag("Sector");
		foreach (GameObject sector in sectorList)
		{
			EnemyController[] enemyControllerArray = sector.GetComponentsInChildren<EnemyController>(true);
			foreach (EnemyController enemy in enemyControllerArray)
			{
				NpcData npcData = SingletonMonoBehaviour<StaticDataManager>.Instance.npcInfo[enemy.npcIdStr];
				foreach (ActionData actionData in SingletonMonoBehaviour<StaticDataManager>.Instance.Action[npcData.ActionListId].values)
				{
					if (string.IsNullOrEmpty(actionData.AnimationFilePath))
					{
						continue;
					}
					foreach (string effectPath in actionData.EffectPath)
					{
						if (!effectPathList.Contains(effectPath))
						{
							effectPathList.Add(effectPath);
						}
					}
					foreach (StateBase state in actionData.StateList)
					{
						Type stateType = state.GetType();
						// The exact runtime type is compared, so subclasses of CreateProjectile do
						// not match; the same holds for the type checks in EffectPreload.
						if (stateType == typeof(CreateProjectile))
						{
							Projectile projectile = SingletonMonoBehaviour<StaticDataManager>.Instance.projectile[(state as CreateProjectile).ProjectileId];
							foreach (string effectPath2 in projectile.effectPath)
							{
								effectPathList.Add(effectPath2);
							}
							foreach (string runtimeEffectPath in projectile.runtimeEffectPath)
							{
								runtimeEffectPathList.Add(runtimeEffectPath);
							}
						}
					}
				}
			}
		}
		FenberixEffectPool.instance.Preload(effectPathList, SingletonMonoBehaviour<UserSettingManager>.Instance.visualEffectPoolSize);
		FenberixEffectPool.instance.Preload(runtimeEffectPathList, SingletonMonoBehaviour<UserSettingManager>.Instance.visualEffectPoolSize);
	}

	/// <summary>
	/// Builds the player's preload lists: the effects of the class's actions and their projectiles,
	/// plus the buff effects of every SetBuff state in any skill level. The language code is put
	/// into each path. It finishes by preloading NPC effects.
	/// </summary>
	private void EffectPreload()
	{
		if (!SingletonMonoBehaviour<PlayerManager>.IsInit)
		{
			return;
		}
		List<string> attackEffectPathList = new List<string>();
		List<string> runtimeEffectPathList = new List<string>();
		List<string> alreadyLoadedEffect = new List<string>();
		List<string> effectBuffList = new List<string>();
		SkillData skillDatas = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		foreach (SkillBase skill in skillDatas.values)
		{
			// Action ids of active skills the character has not slotted are recorded, so their
			// effects are skipped below.
			if (skill.skillType == SkillBase.SkillType.ACTIVE && !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotList.Contains(skill.id))
			{
				foreach (string actionId in skill.actionIdList)
				{
					alreadyLoadedEffect.Add(actionId);
				}
			}
			// Buff names are gathered from every skill, slotted or not, without duplicates.
			foreach (SkillInfoPerLevel level in skill.skillInfoPerLevelList)
			{
				if (level.stateList.IsNullOrEmpty())
				{
					continue;
				}
				foreach (StateBase state in level.stateList)
				{
					Type type = state.GetType();
					if (type == typeof(SetBuff))
					{
						SetBuff setBuffstate = state as SetBuff;
						if (!effectBuffList.Contains(setBuffstate.BuffName))
						{
							effectBuffList.Add(setBuffstate.BuffName);
						}
					}
				}
			}
		}
		ClassData playerClassData = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		string actionDataId = playerClassData.ActionListId;
		string language = Locale.Locale.CurrentLanguage();
		// Paths receive the language through string.Format placeholders, and zh is replaced by tw
		// before that.
		if (language == "zh")
		{
			language = "tw";
		}
		foreach (ActionData actionData in SingletonMonoBehaviour<StaticDataManager>.Instance.Action[actionDataId].values)
		{
			if (alreadyLoadedEffect.Contains(actionData.ActionId))
			{
				continue;
			}
			if (string.IsNullOrEmpty(actionData.AnimationFilePath))
			{
				continue;
			}
			if (!actionData.EffectPath.IsNullOrEmpty())
			{
				foreach (string effectPath in actionData.EffectPath)
				{
					attackEffectPathList.Add(string.Format(effectPath, language));
				}
			}
			if (actionData.StateList.IsNullOrEmpty())
			{
				continue;
			}
			foreach (StateBase state in actionData.StateList)
			{
				Type type = state.GetType();
				if (type == typeof(CreateProjectile))
				{
					Projectile projectile = SingletonMonoBehaviour<StaticDataManager>.Instance.projectile[(state as CreateProjectile).ProjectileId];
					foreach (string effectPath2 in projectile.effectPath)
					{
						attackEffectPathList.Add(string.Format(effectPath2, language));
					}
					foreach (string runtimeEffectPath in projectile.runtimeEffectPath)
					{
						runtimeEffectPathList.Add(string.Format(runtimeEffectPath, language));
					}
					// This continue only ends work on the current state; later states in the same
					// action are still checked.
					if (projectile._superAwakenRuntimeEffectPath.IsNullOrEmpty())
					{
						continue;
					}
					foreach (string runtimeEffectPath2 in projectile._superAwakenRuntimeEffectPath)
					{
						runtimeEffectPathList.Add(string.Format(runtimeEffectPath2, language));
					}
				}
			}
		}
		foreach (string buffName in effectBuffList)
		{
			BuffData buffInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.buff[buffName];
			foreach (string effect in buffInfo.EffectPath)
			{
				attackEffectPathList.Add(string.Format(effect, language));
			}
		}
		// The enemy-destroy visual effect is preloaded only when its setting is on, while the
		// destroy sound effect is always preloaded.
		if (SingletonMonoBehaviour<UserSettingManager>.Instance.showDestroyNPCEffect)
		{
			runtimeEffectPathList.Add(SingletonMonoBehaviour<StaticDataManager>.Instance.generalInfo.enemyDestoryVisualEffect);
		}
		runtimeEffectPathList.Add(SingletonMonoBehaviour<StaticDataManager>.Instance.generalInfo.enemyDestorySoundEffect);
		// The pool's create function is installed only once; it loads each effect from the asset
		// bundles as a prefab by adding .prefab to the name.
		if (!FenberixEffectPool.instance.IsInitCreateFunc())
		{
			FenberixEffectPool.instance.SetCreateFunc(delegate(string name)
			{
				return SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(name + ".prefab");
			});
		}
		FenberixEffectPool.instance.maxEffectPoolSize = SingletonMonoBehaviour<UserSettingManager>.Instance.visualEffectPoolSize;
		// Player attack effects get one pooled instance each, and runtime effects get the user's
		// pool size.
		FenberixEffectPool.instance.Preload(attackEffectPathList, 1);
		FenberixEffectPool.instance.Preload(runtimeEffectPathList, SingletonMonoBehaviour<UserSettingManager>.Instance.visualEffectPoolSize);
		LoadNPCEffect();
	}

	

	private IEnumerator LoadBossBgm()
	{
		// Requests the boss BGM by name ahead of use; the returned value is not kept.
		SingletonMonoBehaviour<SoundManager>.Instance.GetBgmByName(data.BossBGM);
		yield return null;
	}

	/// <summary>
	/// This and the virtual members below are default hooks for stage subclasses: empty bodies, a
	/// sector id of 0, null builders and false ability checks.
	/// </summary>
	public virtual int CurrentSectorId()
	{
		return 0;
	}

	public virtual void InitStaticStageData()
	{
	}

	public virtual void InitAfterLoadingComplete()
	{
	}

	public virtual void StartAI()
	{
	}

	public virtual void RemoveEnemy(GameObject enemyObject)
	{
	}

	public virtual void DieInternalEnemy(GameObject enemyObject)
	{
	}

	public virtual void PlayerDie()
	{
	}

	public virtual void StageFail()
	{
	}

	public virtual void ResurrectPlayer()
	{
	}

	public virtual void CheckResurrectPlayer()
	{
    }

	private void OnDestroy()
	{
		if (SingletonMonoBehaviour<SoundManager>.IsInit)
		{
		}
	}

	public void PlayBgm(bool isBossSector)
	{
		if (isBossSector)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm(data.BossBGM);
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm(data.NormalBGM);
		}
	}

	public virtual void InitCamera(GameObject player)
	{
	}

	public virtual NaviLineController BuildNaviLineController()
	{
		return null;
	}

	public virtual GameObject GetCurrentGate()
	{
		return null;
	}

	public virtual void SetView(PlayerCamera.State state)
	{
	}

	public virtual bool CanApplyExGauge()
	{
		return false;
	}

	public virtual bool CanUseExSkillState()
	{
		return false;
	}

	public virtual bool OnlyUsePetStun()
	{
		return false;
	}

	/// <summary>
	/// In the editor, draws the player spawn as a yellow sphere and a red 3-unit line for its
	/// facing, rotated by PlayerRotation degrees around the up axis.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(data.PlayerPosition, 1f);
		Gizmos.color = Color.red;
		Gizmos.DrawLine(data.PlayerPosition, data.PlayerPosition + Quaternion.AngleAxis(data.PlayerRotation, Vector3.up) * (base.transform.forward * 3f));
	}

	public void OnEnemySpawn()
	{
		// Asks the auto-play AI under the player object to pick its target again, so a newly
		// spawned enemy can be chosen.
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponentInChildren<AutoPlayerAiScript>().UpdateTarget();
	}

	public void ActivateEnemy()
	{
		foreach (EnemyController enemy in enemyList)
		{
			enemy.ActivateEnemy();
		}
	}

	public void DeactivateEnemy()
	{
		foreach (EnemyController enemy in enemyList)
		{
			enemy.DeactivateEnemy();
		}
	}

	/// <summary>
	/// Each call adds one to the count and overwrites the scale, so the last call wins. Example:
	/// setting 0.5 and then 0.2 gives count 2 and scale 0.2; the first RemoveEnemyTimeScale keeps
	/// 0.2, and the second restores 1.
	/// </summary>
	public void SetEnemyTimeScale(float timeScale)
	{
		enemyTimeScaleCount++;
		enemyTimeScale = timeScale;
	}

	public float GetEnemyTimeScale()
	{
		return enemyTimeScale;
	}


	public void RemoveEnemyTimeScale()
	{
		// The count never goes below zero, and the scale returns to 1 only when no calls remain.
		if (enemyTimeScaleCount > 0)
		{
			enemyTimeScaleCount--;
		}
		if (enemyTimeScaleCount <= 0)
		{
			enemyTimeScale = 1f;
		}
	}

	/// <summary>
	/// Restores the scale at once but leaves the count, so later RemoveEnemyTimeScale calls only
	/// lower it.
	/// </summary>
	public void ResetEnemyTimeScale()
	{
		enemyTimeScale = 1f;
	}

	public void KillEnemyOnClear()
	{
		for (int i = 0; i < enemyList.Count; i++)
		{
			EnemyController enemy = enemyList[i] as EnemyController;
			if (enemy != null)
			{
				enemy.DieOnClear();
			}
		}
	}
}
