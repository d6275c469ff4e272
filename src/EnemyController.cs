/*
 * Builds and runs one enemy NPC in a stage. After the scene finishes loading, it looks up the
 * NPC's static data by id, attaches AI, sets level-scaled stats and instantiates the model,
 * animations, shadow and collider. Enemies with a nonzero Wave, and all enemies in tower trial
 * stages, start inactive. SpawnCoroutine or SpawnDeactivatedEnemy later activates them and
 * recomputes their stats. Incoming damage passes through SetDamage, which applies a striker cap
 * and reports raid damage. Death goes through DieInternal and OnDieObject, which report to the
 * stage, battle, score and item managers. In monster wave stages, OnDieObject deactivates and
 * resets the enemy for reuse instead of destroying it.
 */
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections;
using Stage.NPC;
using UnityEngine;

public class EnemyController : SecureObjectBase {
	[SerializeField]
	private string NpcId;

	[HideInInspector]
	public int ConquerPoint;

	/// <summary>
	/// A nonzero value, or a tower trial stage, makes Start leave the object inactive until a spawn
	/// coroutine turns it on.
	/// </summary>
	public int Wave;

	public float SpawnDelay;
	public float ActivationDelay;

	public bool UseSight;

	[NonSerialized]
	public NpcData npcData;

	[HideInInspector]
	public StageBase stageController;
	protected ActionController actionController;

	protected IAiScript aiScript;
	private bool isAwaked;

	private GameObject monster;

    /// <summary>
    /// 링크용
    /// </summary>
    public int SectorID { get; set; }
	/// <summary>
	/// Running sum of damage accepted from STRIKER-rank attackers, used by SetDamage to cap their
	/// share at 70% of total health.
	/// </summary>
	private float totalStrikerDamage;

	/// <summary>
	/// 몹정보 ID
	/// </summary>
	public string npcIdStr {
		get {
			// Before Awake has run, the serialized id may still carry whitespace, so a trimmed
			// copy is returned; afterwards the field itself is already trimmed.
			return isAwaked ? NpcId : NpcId.Trim();
		}
	}

	public bool IsBox {
		get {
			return npcData.Rank == NpcData.NPCRankType.EVENT;
		}
	}

	private void Awake() {
		var stringTrimed = NpcId.Trim();

		NpcId = stringTrimed;
		isAwaked = true;
	}

	public IEnumerator Start() {
		// InitData reads stage, static data and asset bundle singletons, so initialization waits
		// one frame at a time until the scene reports it is loaded.
		while (!SingletonMonoBehaviour<SceneInitializationManager>.Instance.isLoaded) {
			yield return null;
		}

		InitData();
		InitBossMark();

		this.gameObject.SendMessage("Init");
		// Wave enemies and tower trial enemies are hidden here. SpawnCoroutine only proceeds when
		// the object is inactive, so this is what makes them spawnable later.
		if (Wave != 0 || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL) {
			this.gameObject.SetActive(false);
		} else {
			UnhitableFlag = 1;
		}

        yield return null;
    }

	protected void InitBossMark() {
		if (NpcData.IsBossType(npcData.Rank)) {
			// DieInternal sends the boss-clear message only when this counter equals 1.
			stageController.bossCount++;
			GameObject effect = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>("Effect/Prefab/Boss/Boss_Mark.prefab");
			var inst = (GameObject)Instantiate(effect);

			inst.transform.parent = transform;
			inst.transform.localPosition = Vector3.zero;
			// The mark uses the same scale vector as the model, so it grows with large NPCs.
			inst.transform.localScale = npcData.Scale.V3;

            isBossRank = true;
        }
	}

	/// <summary>
	/// AI 설정 후 InitStatus 호출
	/// </summary>
	protected virtual void InitAi() {
		// An AI component already on the prefab takes precedence; otherwise AiFactory attaches the
		// one named in the NPC data.
		aiScript = gameObject.GetComponent<IAiScript>();
		if (!aiScript) {
			aiScript = AiFactory.SetAI(gameObject, npcData.AiScript);
		}
	}

	protected virtual void InitData() {
		if (GetComponent<EffectControllerV2>() == null) {
			gameObject.AddComponent<EffectControllerV2>();
		}

		stageController = GameObject.FindWithTag("STAGE").GetComponentInChildren(typeof(StageBase)) as StageBase;
		// Monster wave stages do not register enemies in enemyList here.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.MONSTER_WAVE) {
			stageController.enemyList.Add(this);
		}

		actionController = GetComponent<ActionController>();

		// npcData must be set before InitAi and InitStatus, since both read it.
		npcData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.npcInfo[NpcId];
		InitAi();
		InitStatus(stageController.data);

		//Spawn되고 MonsterPosition GC에서 애니메이션 컴포넌트를 찾기에, 가장 빠른 삭제
		if (GetComponentInChildren<Animation>() != null) {
			Destroy(GetComponentInChildren<Animation>().gameObject);
		}

		// Objects instantiated at runtime carry "(Clone)" in their name, and their shadow is
		// halved below.
		var tempName = gameObject.name.Contains("(Clone)");

		//IMPORTANT: 10/30 라이트 프로브를 적용한 상태에서 myTransform에 스케일링이 들어가면 문제가 발생한다. 그림자 변수는 해결 될때까지 따로 분리...
		var shadow = transform.Find("shadow_mesh");
		if (SingletonMonoBehaviour<UserSettingManager>.Instance.showShadow) {
			// The shadow keeps its own x scale as a factor. For example, an NPC scale of (2,2,2)
			// and a shadow x of 0.5 give (1,1,1), or (0.5,0.5,0.5) for a clone.
			shadow.localScale = npcData.Scale.V3 * shadow.localScale.x;
			if (tempName) {
				shadow.localScale *= 0.5f;
			}
		} else {
			shadow.gameObject.SetActive(false);
		}

		var objModel = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(npcData.ModelPath + ".FBX");
		monster = (GameObject)Instantiate(objModel);

		((SkinnedMeshRenderer)monster.transform.GetComponentInChildren(typeof(SkinnedMeshRenderer))).useLightProbes = true;

		var objAnimation = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(npcData.AnimationPath + ".prefab");
		var anime = (GameObject)Instantiate(objAnimation);

		var animationSheet = anime.GetComponent<Animation>();
		var animationReal = monster.GetComponent<Animation>();

		// Champion and boss ranks keep animating when off-screen, so their animation state stays
		// current even while unseen.
		if (npcData.Rank == NpcData.NPCRankType.CHAMPION || npcData.Rank == NpcData.NPCRankType.DT_CHAMPION || npcData.Rank == NpcData.NPCRankType.HELL_CHAMPION || NpcData.IsBossType(npcData.Rank)) {
			animationReal.cullingType = AnimationCullingType.AlwaysAnimate;
		}

		// Clips live in a separate animation prefab. Each non-null clip is copied onto the model's
		// Animation under the same state name, and then the temporary prefab instance is
		// destroyed.
		foreach (AnimationState state in animationSheet) {
			if (state.clip != null) {
				animationReal.AddClip(state.clip, state.name);
			}
		}

		Destroy(anime);

		//자동애니메이션시작도 아니고 실제 현재 애니메이션으로 초기화 하는 코드이다.
		animationReal.clip = animationSheet.clip;

		monster.transform.parent = gameObject.transform;
		monster.transform.localPosition = Vector3.zero;
		monster.transform.localRotation = Quaternion.identity;
		monster.transform.localScale = npcData.Scale.V3;

		CharacterController cc = GetComponent<CharacterController>();
		if (cc) {
			cc.height = npcData.CollisionShape.height;
			cc.radius = npcData.CollisionShape.radius;
			cc.stepOffset = npcData.CollisionShape.stepOffset;
			var center = cc.center;
			// Raising the center by half the height puts the capsule's bottom at the object's
			// pivot. For example, a height of 3 gives a center y of 1.5.
			center.y = npcData.CollisionShape.height / 2f;
			cc.center = center;
		}

		gameObject.GetComponent<EffectControllerV2>().targetObject = monster;
		// tr must be set before PutOnGround and before any death handling, which reads
		// tr.position.
		tr = transform;

		PutOnGround();
	}

	/// <summary>
	/// Picks a level from the stage type, clamps it to the status table, and sets every combat stat
	/// as base times difficulty rate plus the NPC's additional status. It sets current health, then
	/// registers the spawn with BattleManager. It runs again on each spawn, which also restores
	/// health.
	/// </summary>
	public virtual void InitStatus(StageData stageData) {
		if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL) 
		{
			var floorData = SingletonMonoBehaviour<TowerStageManager>.Instance.currentFloorData;
			if (floorData != null) {
				// Table levels are 1-based and status list indices are 0-based, hence the minus
				// one.
				Level = floorData.MonsterLevel - 1;
				if (floorData.Thorns) {
					var buffCom = gameObject.GetComponent<BuffController>();
					if (buffCom) {
						var buffData   = StaticDataManager.Instance.buff["OrdealTowerThorns"];
						var buffLevel  = 1;

						buffCom.AddBuff(MessageData.Data(MessageConstants.BUFF_DATA, buffData, MessageConstants.BUFF_LEVEL, buffLevel, MessageConstants.OWNER, this.gameObject));
					}
				}
			}
		} 
		else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID) 
		{
			Level = StaticDataManager.Instance.worldRaidData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID].MonsterLevel-1;
		}
		else {
			Level = stageData.MonsterLevel - 1;
		}

		var npcLevelStatus = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.npcLevelStatusInfo[npcData.Rank.ToString()];
		// Clamps to the table bounds. For example, a MonsterLevel of 1 gives index 0, and a
		// MonsterLevel of 120 with 100 entries gives index 99.
		if (Level < 0) {
			Level = 0;
		} else if (Level >= npcLevelStatus.StatusList.Count) {
			Level = npcLevelStatus.StatusList.Count - 1;
		}

		var topStatus   = npcLevelStatus.StatusList[Level];
        // The difficulty entry is matched by the current difficulty's name with the stage's
        // postfix appended to it.
        var difficultyStatusRate = StaticDataManager.Instance.NpcDifficultyStatusRate.DifficultyStatusList.Find(o => o.Difficulty.ToString().Equals(SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty.ToString() + stageData.NpcDifficultyStatusRatePostFix)).NpcStatusRate;
        // For example, a base AttackPower of 100, a rate of 1.5 and an additional 20 give 170.
        AttackPower                 = topStatus.AttackPower * difficultyStatusRate.AttackPowerRate                            + npcData.AdditionalStatus.AttackPower;
        AttackSpeed                 = topStatus.AttackSpeed * difficultyStatusRate.AttackSpeedRate                            + npcData.AdditionalStatus.AttackSpeed;
        HealthPoint                 = topStatus.HealthPoint * difficultyStatusRate.HealthPointRate                            + npcData.AdditionalStatus.HealthPoint;
        Armor                       = topStatus.Armor * difficultyStatusRate.ArmorRate                                        + npcData.AdditionalStatus.Armor;
        MovementSpeed               = topStatus.MovementSpeed * difficultyStatusRate.MovementSpeedRate                        + npcData.AdditionalStatus.MovementSpeed;
        Exp                         = topStatus.Exp * difficultyStatusRate.ExpRate                                            + npcData.AdditionalStatus.Exp;
        PTAttackPowerRate           = topStatus.PTAttackPowerRate * difficultyStatusRate.PTAttackPowerRateRate                + npcData.AdditionalStatus.PTAttackPowerRate;
        PTDamageReductionRate       = topStatus.PTDamageReductionRate * difficultyStatusRate.PTDamageReductionRateRate        + npcData.AdditionalStatus.PTDamageReductionRate;
        MTAttackPowerRate           = topStatus.MTAttackPowerRate * difficultyStatusRate.MTAttackPowerRateRate                + npcData.AdditionalStatus.MTAttackPowerRate;
        MTDamageReductionRate       = topStatus.MTDamageReductionRate * difficultyStatusRate.MTDamageReductionRateRate        + npcData.AdditionalStatus.MTDamageReductionRate;


		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
        {
            // Indexes the wave list with Wave - 1, so monster wave enemies need a Wave of 1 or
            // more.
            ConquerPoint        = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo[Application.loadedLevelName].MonsterWaveList[Wave - 1].ConquerPoint;
		}
		// Applied after the difficulty formula, so the NPC's physical and magical rates multiply
		// the final reduction values.
		PTDamageReductionRate   *= npcData.PhysicalRate;
		MTDamageReductionRate   *= npcData.MagicalRate;

        //길드 레이드 보스 설정
        if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType==StageData.StageType.GUILD_TOWER && npcData.Rank==NpcData.NPCRankType.RAID) {
            // A guild raid boss starts at the remaining HP computed from the total and the battle
            // member list, not at full health.
            CurrentHealthPoint = (float)GuildTowerInfo.RemainBossHP((long)TotalHealthPoint, SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.BattleMemberList);
        }else if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID && npcData.Rank == NpcData.NPCRankType.WORLD_RAID) {
			//월드 레이드 보스 설정
			if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidBossMaxHP"))
				HealthPoint = long.Parse(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["WorldRaidBossMaxHP"]);
			if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidBossHP")) {
				CurrentHealthPoint = (long)long.Parse(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["WorldRaidBossHP"]);
			}
			else {
				CurrentHealthPoint = TotalHealthPoint;
			}
		}
		else {
			CurrentHealthPoint = TotalHealthPoint;
			if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.SPECIAL_STAGE) {
				// This runs after the stats are computed, so it changes only the Level reported to
				// BattleManager and kept afterwards, not the stats.
				Level = stageData.MonsterStatusLevel;
			}
		}
		SingletonMonoBehaviour<BattleManager>.Instance.SpawnNpc(GetInstanceID(), GetDataId(), GetRank(), Level);
	}

	protected virtual void SpawnPreprocess() {

	}

	public IEnumerator SpawnCoroutine() {
		SpawnPreprocess();

		// The object may be destroyed during the wait. The this != null check relies on Unity's
		// overloaded equality to detect that.
		yield return new WaitForSeconds(SpawnDelay);

		if (this != null && gameObject && !gameObject.activeSelf) {
			gameObject.SetActive(true);
			// Resets the flag set by a previous death, so a pooled monster wave enemy can be
			// reused.
			isDead = false;

			InitStatus(stageController.data);

			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE) {
				if (monster != null) {
					monster.transform.localPosition = Vector3.zero;
				}
			} else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL && StaticData.NpcData.IsBossType(this.npcData.Rank)) {
				// Tower trial bosses get the "Boss_Enter" gauge here, in addition to the one added
				// in ActivateEnemy.
				SetBossGauge();
			}

			yield return new WaitForSeconds(0.5f);
			// The AI starts only if the enemy survived the half-second grace period.
			if (!isDead) {
				ActivateEnemy();
			}
		}
	}

	/// <summary>
	/// Same as SpawnCoroutine, except that it neither resets isDead nor activates the AI, so the
	/// enemy appears but stays idle.
	/// </summary>
	public IEnumerator SpawnDeactivatedEnemy() {
		SpawnPreprocess();

		yield return new WaitForSeconds(SpawnDelay);

		if (this != null && gameObject && !gameObject.activeSelf) {
			gameObject.SetActive(true);

			InitStatus(stageController.data);

			yield return new WaitForSeconds(0.5f);
		}
	}

	void Update() {
		if (tr != null) {
            tr.position = tr.position + Vector3.zero;
		}

		InnerUpdate();
	}
	#region ICommon implement

	public override int SetDamage(DamageInfo damageInfo, bool isCritical, bool isThorns, FloatingHeader.DefType defType) {
		// The cap applies only to ranks outside the normal and champion families, and only when
		// the attacker's rank is STRIKER.
		if (npcData.Rank != NpcData.NPCRankType.NORMAL && npcData.Rank != NpcData.NPCRankType.EX_NORMAL && npcData.Rank != NpcData.NPCRankType.HELL_NORMAL && npcData.Rank != NpcData.NPCRankType.CHAMPION && npcData.Rank != NpcData.NPCRankType.DT_CHAMPION && npcData.Rank != NpcData.NPCRankType.EX_CHAMPION && npcData.Rank != NpcData.NPCRankType.HELL_CHAMPION && damageInfo.attackInfo.rank == NpcData.NPCRankType.STRIKER) {
			// For example, with 10000 total HP and 6500 already taken from strikers, a 1000 hit is
			// cut to 500. After that the sum reaches 7000 and later striker hits become 0.
			if (damageInfo.damage > TotalHealthPoint * 0.7f - totalStrikerDamage) {
				damageInfo.damage = TotalHealthPoint * 0.7f - totalStrikerDamage;
			} 

			totalStrikerDamage += damageInfo.damage;
		}
		var damage = ApplyDamage(damageInfo, isCritical, isThorns, defType);

		if (npcData.Rank == NpcData.NPCRankType.RAID) {	//길드 레이드
			// The applied damage, truncated to a whole number, feeds the guild tower boss total
			// and the raid UI.
			var tempL = ((long)damage);

			if (damage > CurrentHealthPoint) {
				damageInfo.damage = CurrentHealthPoint;
			}

			((GuildTowerStageController)SingletonMonoBehaviour<StageManager>.Instance.CurrentStage).BossDamage += tempL;

			if (SingletonMonoBehaviour<UIGuildTowerInGameManager>.IsInit) {
				SingletonMonoBehaviour<UIGuildTowerInGameManager>.Instance.BossDamaged(tempL);
			} else if (SingletonMonoBehaviour<UIRaidInGameManager>.IsInit) {
                SingletonMonoBehaviour<UIRaidInGameManager>.Instance.BossDamaged(tempL);
			}
		} else if (npcData.Rank == NpcData.NPCRankType.WORLD_RAID) {    //월드 레이드
			((WorldRaidStageController)SingletonMonoBehaviour<StageManager>.Instance.CurrentStage).BossDamage += damage;

			if(SingletonMonoBehaviour<UIRaidInGameManager>.IsInit) {
				SingletonMonoBehaviour<UIRaidInGameManager>.Instance.BossDamaged(damage);
			}
		}

		// Reports damageInfo.damage, which may have been reduced by the striker cap or the guild
		// raid cap, rather than the value returned by ApplyDamage.
		SingletonMonoBehaviour<BattleManager>.Instance.DamageNpc(GetInstanceID(), damageInfo.damage, GetDataId(), GetRank(), damageInfo.skillId, Level);

		return damage;
	}

	#endregion

	#region Status
	/// <summary>
	/// 보스 HP 게이지 설정
	/// </summary>
	public void SetBossGauge() {
		SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), "Boss_Enter", TotalHealthPoint, CurrentHealthPoint, (string)SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.npcInfo[npcData.Id].NpcName);
	}

	public override void OnDieObject() {
		// Experience is floored to an int once and used for both the special stage reward and the
		// kill score.
		var exp = Mathf.FloorToInt(Exp);

		SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnRemoveHpGauge(GetInstanceID().ToString());
		SetDead(true);

		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemy(gameObject);

		var screenPoint = Camera.main.WorldToScreenPoint(tr.position);

		SingletonMonoBehaviour<ItemManager>.Instance.AcquireItem(npcData, screenPoint);
		if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType==StageData.StageType.SPECIAL_STAGE) {
			// Special stages grant experience directly, scaled by the score manager's factors, and
			// show it at the kill's screen position normalized to 0..1.
			int givingExp = (int)(exp * SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor * SingletonMonoBehaviour<ScoreManager>.Instance.subExpFactor);
			SingletonMonoBehaviour<PlayerManager>.Instance.AddExp(givingExp);
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnShowExp(givingExp, screenPoint.x / Screen.width, screenPoint.y / Screen.height);
		}
		SingletonMonoBehaviour<ScoreManager>.Instance.OnKill(exp, ConquerPoint);

		AddDestoryEffect();

		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE) {
			var monsterWaveController = stageController as MonsterWaveController;
			// Enemies from waves before RepeatStartWave are destroyed; later-wave enemies fall
			// through to be reset for reuse.
			if (monsterWaveController != null && monsterWaveController.RepeatStartWave > Wave) {
				Destroy(gameObject);
				return;
			}

			// Pooled reuse: hide the object, reset actions, AI and material effects, and refill
			// health, so that SpawnCoroutine can bring it back.
			gameObject.SetActive(false);
			actionController.ReInitNPC();

			DeactivateEnemy();
			gameObject.GetComponent<EffectControllerV2>().InitMaterialEffect();
			CurrentHealthPoint = TotalHealthPoint;
		} else {
			Destroy(gameObject);
		}
	}

	private void AddDestoryEffect() {
		// The visual effect respects the user's setting, and the sound effect plays whenever a
		// path is configured.
		if(SingletonMonoBehaviour<UserSettingManager>.Instance.showDestroyNPCEffect && !String.IsNullOrEmpty(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.generalInfo.enemyDestoryVisualEffect)) {
			CallAddEffect(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.generalInfo.enemyDestoryVisualEffect);
		}
		if(!String.IsNullOrEmpty(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.generalInfo.enemyDestorySoundEffect)) {
			CallAddEffect(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.generalInfo.enemyDestorySoundEffect);
		}
	}

	//WAVE 클리어시 남은 몹들은 그냥 죽는다.
	public void DieOnClear() {
		SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnRemoveHpGauge(GetInstanceID().ToString());
		SetDead(true);

		AddDestoryEffect();

		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.SPECIAL_STAGE) {
			SingletonMonoBehaviour<ScoreManager>.Instance.OnKill(Mathf.FloorToInt(Exp), ConquerPoint);

			var screenPoint = Camera.main.WorldToScreenPoint(tr.position);

			SingletonMonoBehaviour<ItemManager>.Instance.AcquireItem(npcData, screenPoint);
		}
		
		Destroy(gameObject);
	}

	protected override void DieInternal() {
		// Nothing happens unless InnerDie reports a death. World raid bosses stop right after
		// that, so they are never flagged dead or reported to the stage or BattleManager here.
		if (!InnerDie()) {
			return;
		}

		if (npcData.Rank == NpcData.NPCRankType.WORLD_RAID) {
			return;
		}

		isDead = true;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.DieInternalEnemy(gameObject);

		if (NpcData.IsBossType(npcData.Rank) || npcData.Rank == NpcData.NPCRankType.CHAMPION || npcData.Rank == NpcData.NPCRankType.DT_CHAMPION || npcData.Rank == NpcData.NPCRankType.HELL_CHAMPION || npcData.Rank == NpcData.NPCRankType.EVENT) {
			if (actionController) {
				actionController.StartAction("SlowDownStart", tr.forward);
			}
		}

		SingletonMonoBehaviour<BattleManager>.Instance.DieNpc(GetInstanceID(), npcData.Id, npcData.Rank, Level);

		// Boss clear fires only when this enemy is a boss and the stage's boss counter,
		// incremented in InitBossMark, equals 1.
		if (NpcData.IsBossType(npcData.Rank) && stageController.bossCount == 1)
		{
			stageController.gameObject.QuietSendMessage(MessageConstants.ON_BOSS_CLEAR);
		}
	}

	private void dropItem() {
	}

	#endregion

	/// <summary>
	/// Starts the AI, notifies the stage, and adds a named "Boss" gauge or an unnamed "Champion"
	/// gauge keyed by instance id, which OnDieObject removes later.
	/// </summary>
	public virtual void ActivateEnemy() {
		if (aiScript) {
			aiScript.ActivateAI();
		}
        if (stageController != null)
            stageController.OnEnemySpawn();
		if (NpcData.IsBossType(npcData.Rank)) {
			SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), "Boss", TotalHealthPoint, CurrentHealthPoint, (string)npcData.NpcName);

			sendPositionToUI = true;
		} else if (npcData.Rank == NpcData.NPCRankType.CHAMPION || npcData.Rank == NpcData.NPCRankType.DT_CHAMPION || npcData.Rank == NpcData.NPCRankType.HELL_CHAMPION)
		{
			SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), "Champion", TotalHealthPoint, CurrentHealthPoint);

			sendPositionToUI = true;
		}
	}

	public void DeactivateEnemy() {
		if (aiScript) {
			aiScript.DeactivateAI();
		}
	}

	public bool IsDead() {
		return isDead;
	}

	private void SetDead(bool _isDead) {
		this.isDead = _isDead;
	}

	public override bool IsPlayer() {
		return false;
	}

	public override string GetActionListId() {
		return npcData.ActionListId;
	}

	public override ObjectBase.ObjectType ObjectBaseType() {
		return ObjectType.NPC;
	}

	public virtual bool isChamp {
		get {
			// Despite the name, this is true for champion, boss, event and raid ranks across the
			// normal, DT and HELL variants.
			return npcData.Rank == NpcData.NPCRankType.CHAMPION || npcData.Rank == NpcData.NPCRankType.BOSS || npcData.Rank == NpcData.NPCRankType.EPBOSS || npcData.Rank == NpcData.NPCRankType.EVENT || npcData.Rank == NpcData.NPCRankType.RAID || npcData.Rank == NpcData.NPCRankType.DT_BOSS || npcData.Rank == NpcData.NPCRankType.DT_EPBOSS || npcData.Rank == NpcData.NPCRankType.DT_CHAMPION || npcData.Rank == NpcData.NPCRankType.HELL_CHAMPION || npcData.Rank == NpcData.NPCRankType.HELL_BOSS || npcData.Rank == NpcData.NPCRankType.HELL_EPBOSS;
		}
	}

	private void CallAddEffect(string path) {
		// The effect is added to every EffectControllerV2 on this object, not just the first.
		EffectControllerV2[] vfx = gameObject.GetComponents<EffectControllerV2>();
		for (int i = 0, cnt = vfx.Length; i < cnt; i++) {
			vfx[i].AddEffect(path, -1);
		}
	}

	//NPC KILL 로그
	public override string GetDataId() {
		return npcData.Id;
	}

	//NPC KILL 로그
	public override NpcData.NPCRankType GetRank() {
		return npcData.Rank;
	}
}
