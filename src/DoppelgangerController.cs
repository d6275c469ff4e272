/*
 * A world-raid boss built from another character's data. Its class, meshes, equipment effects and
 * skill slots come from the StageManager WorldBoss record, while its combat stats come from
 * world-raid NPC tables, and it registers as an NPC enemy. Start waits for scene loading and then
 * sends Init. Init resolves class data and AI, creates the skill lists, registers with the raid
 * stage and calls InitData, which runs InitStatus before loading meshes and effects. Activate
 * depends on the AI, stage and health values that Init sets. Damage taken is added up on the stage
 * and reported to the raid UI and BattleManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using KritikaMobile.Network.Model;

public class DoppelgangerController : PlayerController
{
	protected PlayerMeshController meshController;

	private WorldBossInfo worldBossInfo;

	private AutoPlayerAiScript doppelGangerAi;

	private StageBase worldRaidStageController;

	private List<CharInfo.Skill> classSkillList;

	private List<StaticData.ItemData.ItemSkill> itemSkillList;

	private List<SeasonClassInfoModel> seasonClassInfo;

	public override void Init()
	{
        worldBossInfo = SingletonMonoBehaviour<StageManager>.Instance.WorldBoss;

        ClassInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[worldBossInfo.ClassType.ToString()];
        // The mesh controller must exist before InitData loads meshes and effects through it.
        meshController = new PlayerMeshController(ClassInfo, false, false);

        doppelGangerAi = gameObject.GetComponent<AutoPlayerAiScript>();
		doppelGangerAi.SetAiData(StaticData.AiData.AiStageType.WD_DOPPELGANGER);

        SetEnemyViewController();

        // These lists must be created before InitData runs, because InitStatus adds the class
        // skills to classSkillList.
        classSkillList = new List<CharInfo.Skill>();
		itemSkillList = new List<StaticData.ItemData.ItemSkill>();
		seasonClassInfo = new List<SeasonClassInfoModel>();
		// Joining the stage's enemyList makes the stage track this boss like its other enemies.
		worldRaidStageController = (GameObject.FindWithTag("STAGE").GetComponentInChildren<WorldRaidStageController>() as StageBase);
		worldRaidStageController.enemyList.Add(this);

		InitData();
	}

	public IEnumerator Start()
	{
		while (!SingletonMonoBehaviour<SceneInitializationManager>.Instance.isLoaded)
		{
			yield return null;
		}

		// SendMessage calls Init on every component of this object that defines it.
		gameObject.SendMessage("Init");
		yield return null;
	}

	protected void InitData()
	{
		if (GetComponent<EffectControllerV2>() == null)
		{
			gameObject.AddComponent<EffectControllerV2>();
		}

		InitStatus();

		if (GetComponentInChildren<Animation>() != null)
		{
			UnityEngine.Object.Destroy(GetComponentInChildren<Animation>().gameObject);
		}

		// Instantiated copies get the "(Clone)" suffix, and only those have their shadow halved
		// when shadows are shown.
		bool isClone = gameObject.name.Contains("(Clone)");
		Transform shadow = base.transform.Find("shadow_mesh");

		if (SingletonMonoBehaviour<UserSettingManager>.Instance.showShadow)
		{
			if (isClone)
			{
				shadow.localScale *= 0.5f;
			}

		}
		else
		{
			shadow.gameObject.SetActive(value: false);
		}

		tr = base.transform;

		meshController.LoadPlayerMesh(gameObject, worldBossInfo.bodyMesh, worldBossInfo.weaponMesh, false);

		string effectPath = string.Empty;
		// The effect path comes from the first tab-0 item whose equipPart is 0 or 9. If there is
		// no such item, the empty string is passed.
		foreach (KritikaMobile.Network.Model.InventoryModel equipItem in worldBossInfo.equipList)
		{
			if (equipItem.tabIndex != 0)
			{
				continue;
			}

			if (equipItem.equipPart == 0 || equipItem.equipPart == 9)
			{
				effectPath = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[equipItem.itemId].EquipInfo.EffectPath;
				break;
			}
		}
		meshController.LoadCharacterEffect(gameObject, worldBossInfo.ClassType.ToString(), worldBossInfo.weaponEnhanceLevel, effectPath);

        meshController.LoadEquipmentEffect(gameObject, worldBossInfo.accessoryMesh);

        gameObject.GetComponent<EffectControllerV2>().targetObject = gameObject;

        PutOnGround();
	}

	public override void InitStatus()
	{
		// The level is the stage's MonsterLevel minus one, clamped into StatusList's index range.
		// For example, MonsterLevel 1 gives index 0, and a level past the end uses the last entry.
		Level = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.worldRaidData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID].MonsterLevel - 1;
		StaticData.NpcLevelStatusData npcLevelStatusData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.npcLevelStatusInfo[StaticData.NpcData.NPCRankType.WORLD_RAID.ToString()];
		if (Level < 0)
		{
			Level = 0;
		}
		else if (Level >= npcLevelStatusData.StatusList.Count)
		{
			Level = npcLevelStatusData.StatusList.Count - 1;
		}

		StaticData.NpcStatusData.NpcStatus npcStatus = npcLevelStatusData.StatusList[Level];
		// The difficulty rate entry is matched by comparing enum names as strings.
		StaticData.NpcStatusData.NpcStatusRate npcStatusRate = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.NpcDifficultyStatusRate.DifficultyStatusList.Find((StaticData.NpcDifficultyStatusRateData.DifficultyStatusRate o) => o.Difficulty.ToString().Equals(SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty.ToString())).NpcStatusRate;
		// Each public field of NpcStatus is multiplied by the NpcStatusRate field with the same
		// name plus "Rate". The product is written to the PlayerController field of that name, or
		// to the property if there is no such field. For example, a value of 100 with rate 1.5
		// stores 150. Both values must be boxed floats for the casts to succeed.
		FieldInfo[] fields = typeof(StaticData.NpcStatusData.NpcStatus).GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			float valueEnemy = (float)typeof(StaticData.NpcStatusData.NpcStatus).GetField(fieldInfo.Name).GetValue(npcStatus);
			float rateEnemy = (float)typeof(StaticData.NpcStatusData.NpcStatusRate).GetField(fieldInfo.Name + "Rate").GetValue(npcStatusRate);
			if (typeof(PlayerController).GetField(fieldInfo.Name) != null)
			{
				typeof(PlayerController).GetField(fieldInfo.Name).SetValue(this, valueEnemy * rateEnemy);
			}
			else
			{
				typeof(PlayerController).GetProperty(fieldInfo.Name).SetValue(this, valueEnemy * rateEnemy, null);
			}
		}

		foreach (StaticData.Skill skill in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[ClassInfo.ClassTypeName.ToString()].values)
		{
			// Each class skill is created with the count of its per-level entries.
			CharInfo.Skill item = new CharInfo.Skill(skill.id, skill.skillInfoPerLevelList.Length);
			classSkillList.Add(item);
		}

		// Saved scene values override the table stats. The max HP sets HealthPoint, and the
		// current HP falls back to TotalHealthPoint when none is saved. Both are parsed as long
		// and then converted to float.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidBossMaxHP"))
		{
			HealthPoint = (float)(long.Parse(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["WorldRaidBossMaxHP"]));
		}

		if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidBossHP"))
		{
			CurrentHealthPoint = (float)(long.Parse(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["WorldRaidBossHP"]));
		}
		else
		{
			CurrentHealthPoint = TotalHealthPoint;
		}

        // Mana starts at float.MaxValue, so spending it never empties the pool in practice.
        Mana = float.MaxValue;
        CurrentManaPoint = Mana;

        SingletonMonoBehaviour<BattleManager>.Instance.SpawnNpc(GetInstanceID(), GetDataId(), GetRank(), Level);
    }

    public void Activate()
	{
		// Comparing with false uses Unity's object bool conversion, so a destroyed component is
		// treated as absent.
		if (doppelGangerAi != false)
		{
			doppelGangerAi.ActivateAI();
			doppelGangerAi.ActivateAggressiveMode();
		}
		if (worldRaidStageController != null)
		{
			worldRaidStageController.OnEnemySpawn();
		}

		// Two gauges are keyed by the same instance-id string, one on the stage UI and one on the
		// in-game UI.
		SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), "Boss_Enter", TotalHealthPoint, CurrentHealthPoint, worldBossInfo.name);
		SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), "Boss", TotalHealthPoint, CurrentHealthPoint, worldBossInfo.name);

		sendPositionToUI = true;
	}

	public void Deactivate()
	{
		if (doppelGangerAi != false)
		{
			doppelGangerAi.DeactivateAI();
		}
	}

	public override string GetActionListId()
	{
		// The action list uses the "WD_"-prefixed id, while GetSkillListId returns the unprefixed
		// one.
		return "WD_" + ClassInfo.ActionListId;
	}

	public override string GetSkillListId()
	{
		return ClassInfo.ActionListId;
	}

	public override void OnDieObject()
	{
		// Removal happens here because DieInternal below does nothing.
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.RemoveEnemy(gameObject);
	}

	protected override void DieInternal()
	{
	}

	public override bool IsPlayer()
	{
		return false;
	}

	public override ObjectType ObjectBaseType()
	{
		return ObjectType.NPC;
	}

	public override List<CharInfo.Skill> GetSkillList()
	{
		return classSkillList;
	}

	public override List<string> GetSkillSlotList()
	{
		return worldBossInfo.skillSlots;
	}

	public override List<StaticData.ItemData.ItemSkill> GetItemSkillList()
	{
		return itemSkillList;
	}

	public override SkillModifier GetSkillModifier()
	{
		return null;
	}

	public override List<SeasonClassInfoModel> GetSeasonClassList()
	{
		return seasonClassInfo;
	}

	public override string GetSkill(int index)
	{
		string result = "NONE";

		// Index 99 asks for the ex skill. On first use it searches for the first deadly class
		// skill, resolves its current version and caches the result in exSkillId. "NONE" is cached
		// when none is found, so the search is not repeated. Other indexes read skillSlots
		// directly.
		if (index == 99 && classSkillList != null)
		{
			if (string.IsNullOrEmpty(exSkillId))
			{
				StaticData.SkillData skillDataList = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[ClassInfo.ClassTypeName.ToString()];
				foreach (CharInfo.Skill classSkill in classSkillList)
				{
					if (skillDataList.IsContain(classSkill.skillId) && skillDataList[classSkill.skillId].isDeadlySkill)
					{
						exSkillId = SkillController.GetCurrentSkillVersionId(classSkill.skillId, skillDataList, classSkillList);
						break;
					}
				}

				if (string.IsNullOrEmpty(exSkillId))
				{
					exSkillId = "NONE";
				}
			}

			result = exSkillId;
		}
        else if (worldBossInfo.skillSlots != null)
		{
			result = worldBossInfo.skillSlots[index];
		}

		return result;
	}

	public override int SetDamage(DamageInfo damage, bool isCritical, bool isThorns, FloatingHeader.DefType defType)
	{
		// The amount ApplyDamage returns feeds the stage's BossDamage total and the raid UI, while
		// BattleManager receives the raw damage.damage.
		int appliedDamage = ApplyDamage(damage, isCritical, isThorns, defType);
		(SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as WorldRaidStageController).BossDamage += appliedDamage;

		if (SingletonMonoBehaviour<UIRaidInGameManager>.IsInit)
		{
			SingletonMonoBehaviour<UIRaidInGameManager>.Instance.BossDamaged(appliedDamage);
		}
		
		SingletonMonoBehaviour<BattleManager>.Instance.DamageNpc(GetInstanceID(), damage.damage, GetDataId(), GetRank(), damage.skillId, Level);

		return appliedDamage;
	}

	public override StaticData.NpcData.NPCRankType GetRank()
	{
		return StaticData.NpcData.NPCRankType.WORLD_RAID;
	}

	public override string GetDataId()
	{
		// This is the same boss name that BattleManager receives as the data id for spawn and
		// damage events.
		return SingletonMonoBehaviour<StageManager>.Instance.WorldBoss.name;
	}
}
