/*
 * Builds and runs one character's skills. Init reads class, item and season skills from static
 * data through the PlayerController and picks stage-specific variants. It applies level and rate
 * modifiers, then sorts skills into a cast list, instant skills fired at once, and held-back
 * skills that UseDelayedSkillList adds later. StartSkill and StartSkillForce aim through
 * AutoTarget, then pass the level's action and states to the ActionController and StateController.
 * Update advances every listed skill each frame, and the slot list that Init fills by id drives
 * the availability queries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using StaticData;
using UnityEngine;

[RequireComponent(typeof(PlayerController))]
public class SkillController : MonoBehaviour
{
	/// <summary>
	/// Matches the suffix UseSkill appends to the action id when it names the state group.
	/// </summary>
	public const string SkillPostFix = "_skill";

	private Transform tr;

	private bool isPlayer;

	/// <summary>
	/// Last target chosen by AutoTarget, or null when nothing was found. It is read only in the
	/// final tie-break, where meeting it again ends the scan.
	/// </summary>
	public GameObject prevTarget;

	private ObjectBase objectBase;

	private StateController stateController;

	private ActionController actionController;

	/// <summary>
	/// Holds the castable skills: non-instant item and season skills, class skills, and later any
	/// delayed skills. FindSkill, Update and UseSkillRequest all scan it.
	/// </summary>
	private List<Skill> skillList = new List<Skill>();

	/// <summary>
	/// One entry per slot id, in the same order as the player's slot ids. An entry is null when the
	/// id is empty, starts with EmergencyEscape, or matches no skill in skillList.
	/// </summary>
	private List<Skill> skillSlotList = new List<Skill>();

	private Skill _exSkill;

	private Skill _dashSkill;

	/// <summary>
	/// Instant skills never enter skillList. They are fired at the end of Init and again on ReInit.
	/// </summary>
	private List<Skill> instanceSkillList;

	/// <summary>
	/// Guild-war pet skills held back until UseDelayedSkillList moves them into skillList.
	/// </summary>
	private List<Skill> delayedSkillList;

	/// <summary>
	/// The normal attack id resolved to its newest owned awaken version. FindSkill redirects
	/// NORMAL_ATTACK to it.
	/// </summary>
	public string defaultAttackID;

	public string defaultEscapeId;

	private ClassData.ClassType _classType;

	public List<Skill> SkillSlotList
	{
		get
		{
			return skillSlotList;
		}
	}

	private void Awake()
	{
		objectBase = GetComponent<ObjectBase>();
		// Without an ObjectBase, isPlayer stays false, so UseSkill never reports to the
		// BattleManager.
		if ((bool)objectBase)
		{
			isPlayer = objectBase.IsPlayer();
		}
		stateController = GetComponent<StateController>();
		actionController = GetComponent<ActionController>();
	}

	public ReadOnlyCollection<Skill> GetSkillSlotList()
	{
		if (skillSlotList == null)
		{
			return null;
		}
		return skillSlotList.AsReadOnly();
	}

	public Skill GetSkillSlot(int index)
	{
		if (skillSlotList.Count > index)
		{
			return skillSlotList[index];
		}
		return null;
	}

	public bool hasExSkill
	{
		get
		{
			return _exSkill != null;
		}
	}

	public Skill exSkill
	{
		get
		{
			return _exSkill;
		}
	}

	public bool hasDashSkill
	{
		get
		{
			return _dashSkill != null;
		}
	}

	public Skill dashSkill
	{
		get
		{
			return _dashSkill;
		}
	}

	/// <summary>
	/// Order matters here. Item and season skills are read first, so their MOD_SKILL level boosts
	/// are already in the dictionary when class skills are created from it. Slots are resolved only
	/// after every skill exists. Instant skills fire last, which needs tr, set here.
	/// </summary>
	public void Init()
	{
		_exSkill = null;
		tr = base.transform;
		PlayerController component = base.gameObject.GetComponent<PlayerController>();
		_classType = component.ClassInfo.ClassTypeName;
		SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[_classType.ToString()];
		SkillData itemSkillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Item"];
		List<CharInfo.Skill> skillList = new List<CharInfo.Skill>();
		List<string> skillSlotList = new List<string>();
		List<ItemData.ItemSkill> itemSkillList = new List<ItemData.ItemSkill>();
		skillList = component.GetSkillList();
		skillSlotList = component.GetSkillSlotList();
		itemSkillList = component.GetItemSkillList();
		List<KritikaMobile.Network.Model.SeasonClassInfoModel> seasonClassList = component.GetSeasonClassList();
		Dictionary<string, SkillInfoPerLevel> dictionary = new Dictionary<string, SkillInfoPerLevel>();
		SkillModifier skillModifier = component.GetSkillModifier();
		SeasonSkillModifier ssm = component.ssm;
		instanceSkillList = new List<Skill>();
		delayedSkillList = new List<Skill>();
		foreach (ItemData.ItemSkill item in itemSkillList)
		{
			if (string.IsNullOrEmpty(item.skillId) || !itemSkillData.IsContain(item.skillId))
			{
				continue;
			}
			StaticData.Skill skill = itemSkillData[item.skillId];
			// In PvP, an item skill flagged hasPvpAltSkill is swapped for a variant whose id adds
			// a mode suffix: rival battle, team arena, or the opponent rank for an arena opponent.
			// Any rank other than EASY or NORMAL counts as hard. With no matching case, or no such
			// id in the data, the base skill stays.
			if (SingletonMonoBehaviour<StageManager>.Instance.isPvpMode && skill.hasPvpAltSkill)
			{
				string pvpSkillId = string.Empty;
				if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE)
				{
					pvpSkillId = item.skillId + "_Rival";
				}
				else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
				{
					pvpSkillId = item.skillId + "_TeamArena";
				}
				else if (component is ArenaOpponentController)
				{
					switch (SingletonMonoBehaviour<ArenaManager>.Instance.OpponentRank)
					{
					case ArenaManager.OpponentRankType.EASY:
						pvpSkillId = item.skillId + "_Arena_Easy";
						break;
					case ArenaManager.OpponentRankType.NORMAL:
						pvpSkillId = item.skillId + "_Arena_Normal";
						break;
					default:
						pvpSkillId = item.skillId + "_Arena_Hard";
						break;
					}
				}
				if (itemSkillData.IsContain(pvpSkillId))
				{
					skill = itemSkillData[pvpSkillId];
				}
			}
			else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR && skill.hasPvpAltSkill)
			{
				// Reached only outside PvP mode. As above, a missing suffixed id keeps the base
				// skill.
				string guildWarSkillId = item.skillId + "_GuildWar";
				if (itemSkillData.IsContain(guildWarSkillId))
				{
					skill = itemSkillData[guildWarSkillId];
				}
			}
			Skill itemSkill = new Skill(skill, item.skillLevel);
			if (itemSkill.SkillData.skillType == StaticData.SkillBase.SkillType.INSTANT)
			{
				instanceSkillList.Add(itemSkill);
			}
			else
			{
				// In guild war these two pet skills go to delayedSkillList. They also skip
				// AddModSkill, so no level boost they carry reaches class skills.
				if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR && (itemSkill.SkillData.id.StartsWith("Pet_004_Superior_Skill01") || itemSkill.SkillData.id.StartsWith("Pet_003_Superior_Skill01")))
				{
					delayedSkillList.Add(itemSkill);
					continue;
				}
				this.skillList.Add(itemSkill);
				AddModSkill(dictionary, skill, item.skillLevel);
			}
		}
		// When the daily premium module has days left (remainDays above -1) and the current
		// character is the main or a sub character, the season list is rebuilt from every static
		// season class at level 70.
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1 && (SingletonMonoBehaviour<GameUtilManager>.Instance.IsMainCharacter(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.order) || SingletonMonoBehaviour<GameUtilManager>.Instance.IsSubCharacter(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.order)))
		{
			if (seasonClassList == null)
			{
				seasonClassList = new List<KritikaMobile.Network.Model.SeasonClassInfoModel>();
			}
			seasonClassList.Clear();
			foreach (SeasonClassInfo seasonClass in SingletonMonoBehaviour<StaticDataManager>.Instance.seasonClassData.seasonClassList)
			{
				KritikaMobile.Network.Model.SeasonClassInfoModel seasonClassInfoModel = new KritikaMobile.Network.Model.SeasonClassInfoModel();
				seasonClassInfoModel.className = seasonClass.className.ToString();
				seasonClassInfoModel.level = 70;
				seasonClassList.Add(seasonClassInfoModel);
			}
		}
		if (seasonClassList != null)
		{
			foreach (KritikaMobile.Network.Model.SeasonClassInfoModel seasonClassModel in seasonClassList)
			{
				SeasonClassInfo seasonClassInfoByLevel = StaticFunctions.GetSeasonClassInfoByLevel(seasonClassModel);
				if (seasonClassInfoByLevel == null || string.IsNullOrEmpty(seasonClassInfoByLevel.skillId))
				{
					continue;
				}
				// Integer division maps levels onto skill levels. Level 70 gives (70 - 5) / 10 + 1
				// = 7, level 14 gives 1, and level 15 gives 2.
				int seasonSkillLevel = (seasonClassModel.level - 5) / 10 + 1;
				StaticData.Skill seasonSkillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["SeasonClass"][seasonClassInfoByLevel.skillId];
				Skill seasonSkill = new Skill(seasonSkillData, seasonSkillLevel);
				if (seasonSkill.SkillData.skillType == StaticData.SkillBase.SkillType.INSTANT)
				{
					instanceSkillList.Add(seasonSkill);
				}
				else
				{
					this.skillList.Add(seasonSkill);
					AddModSkill(dictionary, seasonSkillData, seasonSkillLevel);
				}
			}
		}
		foreach (CharInfo.Skill classSkillInfo in skillList)
		{
			if (string.IsNullOrEmpty(classSkillInfo.skillId) || !skillData.IsContain(classSkillInfo.skillId))
			{
				continue;
			}
			// An EmergencyEscape skill is dropped when the status module reports an awakened
			// version of it among the owned skills.
			if (classSkillInfo.skillId.StartsWith("EmergencyEscape") && SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.IsAwakenVersionExist(classSkillInfo.skillId, _classType.ToString(), skillList))
			{
				continue;
			}
			Skill classSkill = CreateSkill(skillData[classSkillInfo.skillId], classSkillInfo.skillLevel, dictionary, skillModifier, ssm);
			this.skillList.Add(classSkill);
			// A deadly skill becomes the ex skill only if it is already its own newest owned
			// version. The first such skill found is kept.
			if (skillData[classSkillInfo.skillId].isDeadlySkill)
			{
				if (_exSkill == null)
				{
					string currentSkillVersionId = GetCurrentSkillVersionId(classSkillInfo.skillId, skillData, skillList);
					if (currentSkillVersionId == classSkillInfo.skillId)
					{
						_exSkill = classSkill;
					}
				}
			}
			else if (classSkillInfo.skillId.StartsWith("Dash_SuperAwaken"))
			{
				// A super-awaken dash takes the dash slot whenever it is met, replacing whatever
				// was set before.
				_dashSkill = classSkill;
			}
			else if (classSkillInfo.skillId.StartsWith(Constants.DASH_SKILL_AWAKEN_ID))
			{
				if (_dashSkill == null)
				{
					_dashSkill = classSkill;
				}
				else if (_dashSkill.SkillData.id.Length < classSkillInfo.skillId.Length)
				{
					_dashSkill = classSkill;
				}
			}
			else if (classSkillInfo.skillId == Constants.DASH_SKILL_ID && _dashSkill == null)
			{
				// The plain dash is used only when no other dash has been set yet.
				_dashSkill = classSkill;
			}
		}
		foreach (string skillId in skillSlotList)
		{
			if (string.IsNullOrEmpty(skillId) || skillId.StartsWith("EmergencyEscape"))
			{
				this.skillSlotList.Add(null);
				continue;
			}
			// The match is on the exact id. Find gives null when no built skill has that id, so
			// the slot stays empty.
			this.skillSlotList.Add(this.skillList.Find((Skill obj) => obj.SkillData.id == skillId));
		}
		AddSeasonSkill(ssm);
		// Example: if the normal attack lists awaken id B, the character owns B, and B lists an
		// owned C, the result is C.
		defaultAttackID = GetCurrentSkillVersionId(Constants.NORMAL_ATTACK, skillData, skillList);
		defaultEscapeId = GetCurrentSkillVersionId("EmergencyEscape", skillData, skillList);
		UseInstanceSkillList();
	}

	/// <summary>
	/// Only instant skills from the season modifier are used here, all at ssm.skillLevel. Other
	/// skill types are ignored.
	/// </summary>
	private void AddSeasonSkill(SeasonSkillModifier ssm)
	{
		if (ssm == null || ssm.skillList == null)
		{
			return;
		}
		foreach (string skillId in ssm.skillList)
		{
			StaticData.Skill skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["SeasonClass"][skillId];
			if (skill.skillType == StaticData.SkillBase.SkillType.INSTANT)
			{
				Skill item = new Skill(skill, ssm.skillLevel);
				instanceSkillList.Add(item);
			}
		}
	}

	private void UseInstanceSkillList()
	{
		if (instanceSkillList != null)
		{
			foreach (Skill instanceSkill in instanceSkillList)
			{
				// Aims along the current facing, so tr must already be set by Init.
				UseSkill(instanceSkill, tr.forward);
			}
		}
	}

	public void UseDelayedSkillList()
	{
		if (delayedSkillList == null || delayedSkillList.Count == 0)
		{
			return;
		}
		foreach (Skill delayedSkill in delayedSkillList)
		{
			skillList.Add(delayedSkill);
		}
		// Clearing the list makes later calls return early, so each delayed skill is added once.
		delayedSkillList.Clear();
	}

	/// <summary>
	/// Example: level 3 with a mod entry of additionalLevel 2 gives a level-5 skill. bonusApr is
	/// the SkillModifier value plus the season value, both keyed by baseSkill.id, so variants share
	/// their base skill's bonus.
	/// </summary>
	private Skill CreateSkill(StaticData.Skill skillData, int skillLevel, Dictionary<string, SkillInfoPerLevel> modSkillDic, SkillModifier skillModifier, SeasonSkillModifier seasonSkillModifier)
	{
		if (modSkillDic.ContainsKey(skillData.id))
		{
			skillLevel += modSkillDic[skillData.id].skillModInfo.additionalLevel;
		}
		Skill skill = new Skill(skillData, skillLevel);
		if (skillModifier != null)
		{
			skill.bonusApr = skillModifier.GetModifier(skillData.baseSkill.id);
		}
		if (seasonSkillModifier != null)
		{
			skill.bonusApr += seasonSkillModifier.GetModifier(skillData.baseSkill.id);
		}
		return skill;
	}

	/// <summary>
	/// For a MOD_SKILL, maps each id in skillIdList to this skill's level entry at index skillLevel
	/// - 1, so level 1 reads element 0. skillLevel must lie within the list. The first mod
	/// registered for an id wins, and later ones are ignored.
	/// </summary>
	private void AddModSkill(Dictionary<string, SkillInfoPerLevel> modSkillDic, StaticData.Skill skillData, int skillLevel)
	{
		if (skillData.skillType != StaticData.SkillBase.SkillType.MOD_SKILL || skillData.skillIdList == null || skillData.skillInfoPerLevelList[skillLevel - 1].skillModInfo == null)
		{
			return;
		}
		for (int i = 0; i < skillData.skillIdList.Length; i++)
		{
			if (!modSkillDic.ContainsKey(skillData.skillIdList[i]))
			{
				modSkillDic.Add(skillData.skillIdList[i], skillData.skillInfoPerLevelList[skillLevel - 1]);
			}
		}
	}

	/// <summary>
	/// Zeroes the cooldown and activation timer on every listed skill, then fires the instant
	/// skills again.
	/// </summary>
	public void ReInit()
	{
		if (skillSlotList != null)
		{
			foreach (Skill skill in skillList)
			{
				if (skill != null)
				{
					skill.CoolDown = (SecureTypeForUnity.SecureFloat)0f;
					skill.activationCooltime = 0f;
				}
			}
		}
		UseInstanceSkillList();
	}

	public float ConsumeMp(Skill skill)
	{
		if (skill == null)
		{
			// A null skill costs nothing and returns 0.
			return 0f;
		}
		return skill.ConsumeMp(objectBase);
	}

	public void StartSkill(MessageData data)
	{
		// The message must carry a "skill" string and a "direction" Vector3. The skill runs only
		// when Skill.Use accepts it for this object.
		Skill skill = FindSkill(data.Get("skill") as string);
		if (skill != null && skill.Use(base.gameObject))
		{
			UseSkill(skill, (Vector3)data.Get("direction"));
		}
	}

	/// <summary>
	/// Skips the Use check. An unowned skill is built from static data. A positive level builds a
	/// new Skill from the owned data at that level and leaves the owned instance unchanged.
	/// </summary>
	public void StartSkillForce(string skillName, Vector3 direction, int skillLevel)
	{
		Skill skill = FindSkill(skillName);
		if (skill == null)
		{
			skill = CreateSkill(skillName, skillLevel);
		}
		else if (skillLevel > 0)
		{
			skill = new Skill(skill.SkillData, skillLevel);
		}
		if (skill != null)
		{
			UseSkill(skill, direction);
		}
	}

	/// <summary>
	/// Class data is checked before item data, and null is returned when neither has the id. A
	/// level of zero or below becomes 1.
	/// </summary>
	private Skill CreateSkill(string skillName, int skillLevel)
	{
		SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[_classType.ToString()];
		SkillData itemSkillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Item"];
		StaticData.Skill skill = null;
		if (skillData.IsContain(skillName))
		{
			skill = skillData[skillName];
		}
		else
		{
			if (!itemSkillData.IsContain(skillName))
			{
				return null;
			}
			skill = itemSkillData[skillName];
		}
		int level = ((skillLevel <= 0) ? 1 : skillLevel);
		Skill result = new Skill(skill, level);
		return result;
	}

	public void StartSkillForce(string skillName, Vector3 direction)
	{
		// Passing -1 keeps an owned skill as is, or builds an unowned one at level 1.
		StartSkillForce(skillName, direction, -1);
	}

	private void UseSkill(Skill skill, Vector3 direction)
	{
		Vector3 aimDirection = AutoTarget(skill.SkillData, direction);
		SkillInfoPerLevel levelInfo = skill.levelInfo;
		// Each step runs only if its controller exists, so a missing ActionController or
		// StateController silently skips that part.
		if (!string.IsNullOrEmpty(levelInfo.actionId) && (bool)actionController)
		{
			actionController.StartAction(levelInfo.actionId, aimDirection);
		}
		StateBase[] stateList = levelInfo.stateList;
		if (!ListExtension.IsNullOrEmpty(stateList) && (bool)stateController)
		{
			stateController.AddState(levelInfo.actionId + "_skill", stateList);
		}
		// Only the player reports usage. In team arena it is reported only while isLogingRound is
		// true.
		if (!isPlayer)
		{
			return;
		}
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
		{
			if (SingletonMonoBehaviour<ArenaManager>.Instance.isLogingRound())
			{
				SingletonMonoBehaviour<BattleManager>.Instance.UseSkill(skill.SkillData.id);
			}
		}
		else
		{
			SingletonMonoBehaviour<BattleManager>.Instance.UseSkill(skill.SkillData.id);
		}
	}

	public List<Skill> GetSkillList()
	{
		return skillList;
	}

	public Skill FindSkill(string _skillName)
	{
		string skillName = _skillName;
		// A linear search by exact id. NORMAL_ATTACK is redirected to the resolved version first.
		if (skillName == StaticData.Constants.NORMAL_ATTACK)
		{
			skillName = defaultAttackID;
		}
		return skillList.Find((Skill obj) => obj.SkillData.id == skillName);
	}

	public void Update()
	{
		// The StageManager supplies the delta time, chosen by whether this object is the player.
		float deltaTime = SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(isPlayer);
		foreach (Skill skill in skillList)
		{
			skill.Update(deltaTime, objectBase);
		}
	}

	public bool isSkillAvailable
	{
		get
		{
			foreach (Skill skillSlot in skillSlotList)
			{
				// Checks cooldown only. IsUsable, used by availableMinSkillIndex, may add further
				// conditions.
				if (skillSlot != null && skillSlot.CoolDown <= 0f)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Returns a 1-based slot number, or 0 when no slot qualifies. Only the first four slots are
	/// scanned. Example: slots 0 and 1 are unusable and slot 2 is usable, so the result is 3. While
	/// the super-awaken bonus dictionary has entries, slot index 4 is tried first and yields 5,
	/// which needs at least five slots.
	/// </summary>
	public int availableMinSkillIndex
	{
		get
		{
			if (skillSlotList.Count > 0 && isSkillAvailable && (bool)objectBase)
			{
				BuffController component = base.gameObject.GetComponent<BuffController>();
				if (component != null && !component.superAwakenBuffBonusAprSkillDictionary.IsNullOrEmpty())
				{
					Skill skill = skillSlotList[4];
					if (skill != null && skill.IsUsable(objectBase))
					{
						return 5;
					}
				}
				for (int i = 0; i < skillSlotList.Count; i++)
				{
					if (i == 4)
					{
						break;
					}
					Skill slotSkill = skillSlotList[i];
					if (slotSkill != null && slotSkill.IsUsable(objectBase))
					{
						return i + 1;
					}
				}
			}
			return 0;
		}
	}

	public Vector3 AutoTarget(StaticData.Skill skill, Vector3 forward)
	{
		return AutoTarget(skill.distance.V2, skill.angle.V2, forward, skill.enablePriorityTargeting);
	}

	/// <summary>
	/// distance.x and distance.y bound a ring of accepted distances, while the sphere radius is the
	/// whole vector's magnitude. For example, (3, 4) searches radius 5 and keeps only candidates 3
	/// to 4 away. twoAngle.x limits the cone on the local left side and twoAngle.y on the right.
	/// </summary>
	public Vector3 AutoTarget(Vector2 distance, Vector2 twoAngle, Vector3 forward, bool enablePriorityTargeting)
	{
		Vector3 aim = Vector3.zero;
		// A zero range or angle turns targeting off. Forward is returned and prevTarget is left
		// unchanged.
		if (distance.magnitude <= 0f || twoAngle.magnitude <= 0f)
		{
			return forward;
		}
		GameObject target = null;
		Collider[] nearby = Physics.OverlapSphere(base.transform.position, distance.magnitude);
		foreach (Collider collider in nearby)
		{
			ObjectBase component = collider.GetComponent<ObjectBase>();
			// Skips this object, colliders without ObjectBase, and dead objects. A STRIKER also
			// skips players.
			if (collider.gameObject == base.gameObject || component == null || component.isDead || (objectBase.ObjectBaseType() == ObjectBase.ObjectType.STRIKER && component.IsPlayer()))
			{
				continue;
			}
			Vector3 toCandidate = collider.transform.position.ToXZ() - tr.position.ToXZ();
			float candidateDistance = toCandidate.magnitude;
			if (!(candidateDistance >= distance.x) || !(candidateDistance <= distance.y))
			{
				continue;
			}
			float candidateAngle = Vector3.Angle(forward, toCandidate);
			// A negative local x puts the candidate on the left, so the left half-angle applies.
			float coneHalfAngle = (tr.worldToLocalMatrix.MultiplyVector(toCandidate).x < 0f) ? twoAngle.x : twoAngle.y;
			coneHalfAngle = Mathf.Abs(coneHalfAngle);
			if (!(candidateAngle <= coneHalfAngle))
			{
				continue;
			}
			// The first candidate that passes every filter becomes the target outright.
			if (!target)
			{
				target = collider.gameObject;
				continue;
			}
			Vector3 toTarget = target.transform.position - tr.position;
			// With priority targeting on, a higher-ranked enemy replaces the current target
			// whatever its angle, unless that rank is EVENT.
			if (enablePriorityTargeting)
			{
				EnemyController targetEnemy = target.GetComponent<EnemyController>();
				EnemyController enemyController = component as EnemyController;
				if (targetEnemy != null && enemyController != null && targetEnemy.npcData.Rank < enemyController.npcData.Rank && enemyController.npcData.Rank != NpcData.NPCRankType.EVENT)
				{
					target = collider.gameObject;
					continue;
				}
			}
			// The tie-break order is smaller angle, then shorter distance, then larger local x.
			// Comparisons use exact float equality, so the later steps rarely decide.
			float targetAngle = Vector3.Angle(forward, toTarget);
			if (targetAngle > candidateAngle)
			{
				target = collider.gameObject;
			}
			else
			{
				if (!(targetAngle == candidateAngle))
				{
					continue;
				}
				float targetDistance = toTarget.magnitude;
				if (targetDistance > candidateDistance)
				{
					target = collider.gameObject;
				}
				else if (targetDistance == candidateDistance)
				{
					float candidateX = tr.worldToLocalMatrix.MultiplyVector(toCandidate).x;
					float targetX = tr.worldToLocalMatrix.MultiplyVector(toTarget).x;
					if (candidateX > targetX)
					{
						target = collider.gameObject;
						// Once the previous target wins the tie-break again, scanning stops and it
						// keeps that target.
						if (prevTarget == collider.gameObject)
						{
							break;
						}
					}
				}
			}
		}
		if ((bool)target)
		{
			aim = target.transform.position.ToXZ() - base.transform.position.ToXZ();
		}
		// A zero aim, meaning no target or a target at the same flat position, falls back to
		// forward.
		if (aim == Vector3.zero)
		{
			aim = forward;
		}
		// Set to null when nothing was found, so the next tie-break has no previous target to
		// keep.
		prevTarget = target;
		return aim;
	}

	/// <summary>
	/// Threads a single result through each skill's Use with the buff data, so every skill can
	/// change additionalBuffDuration.
	/// </summary>
	public UseSkillResult UseSkillRequest(BuffData buffData, int buffLevel)
	{
		UseSkillResult useSkillResult = new UseSkillResult();
		for (int i = 0; i < skillList.Count; i++)
		{
			useSkillResult = skillList[i].Use(useSkillResult, buffData, buffLevel);
		}
		return useSkillResult;
	}

	/// <summary>
	/// Recursive. Follows the first awaken id, in list order, that the character owns. Example: A
	/// lists [B, C] and only C is owned, so the result is C or a newer owned version of C.
	/// </summary>
	public static string GetCurrentSkillVersionId(string id, SkillData classSkillData, List<CharInfo.Skill> skillList)
	{
		string result = id;
		if (classSkillData[id].awakenVersionIDs != null && classSkillData[id].awakenVersionIDs.Length != 0)
		{
			string awakenVersionID;
			foreach (string item in classSkillData[id].awakenVersionIDs)
			{
				awakenVersionID = item;
				if (skillList.Find((CharInfo.Skill obj) => obj.skillId == awakenVersionID) != null)
				{
					result = GetCurrentSkillVersionId(awakenVersionID, classSkillData, skillList);
					break;
				}
			}
		}
		return result;
	}
}
/// <summary>
/// Pairs a level entry with a bonus rate. Both are fixed at construction.
/// </summary>
public class SkillInfoWithBonus
{
	private SkillInfoPerLevel _levelInfo;

	private float _bonusApr;

	public SkillInfoPerLevel levelInfo
	{
		get
		{
			return _levelInfo;
		}
	}

	public float bonusApr
	{
		get
		{
			return _bonusApr;
		}
	}

	public SkillInfoWithBonus(SkillInfoPerLevel levelInfo, float bonusApr)
	{
		_levelInfo = levelInfo;
		_bonusApr = bonusApr;
	}
}
/// <summary>
/// Accumulator passed through UseSkillRequest.
/// </summary>
public class UseSkillResult
{
	public float additionalBuffDuration;
}
