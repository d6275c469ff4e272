using System.Collections.Generic;
using UnityEngine;
using StaticData;
using KritikaMobile.Network.Model;

/// <summary>
/// Runs the buffs of one object (player, enemy, opponent, or the stage itself). A buff applies
/// the states of its level through the object's StateController for its duration; the same buff
/// again restarts it. Start buffs (from passive skill states) and the stage buffs bought for the
/// run wait until the battle starts: at once on ordinary stages, after the countdown on the
/// versus stages (their controllers call UseStartBuff / UseStageBuff).
/// </summary>
public class BuffController : MonoBehaviour
{
	private List<BuffObject> buffObjectList = new List<BuffObject>();
	private List<KeyValuePair<string, int>> startBuffList = new List<KeyValuePair<string, int>>();
	private bool startBuffUsed;
	private bool stageBuffUsed;

	private ObjectBase objectBase;
	private StateController stateController;

	// 초각성 버프가 켜 둔 스킬별 추가 공격력 (아직 쓰지 않은 것)과 스킬을 처음 쓸 때 옮겨 오는 적용 중인 것
	public Dictionary<string, float> superAwakenBuffBonusAprSkillDictionary = new Dictionary<string, float>();
	public Dictionary<string, float> currentSuperAwakenBonusAprSkill = new Dictionary<string, float>();

	public List<BuffObject> CurrentBuffObjectList
	{
		get { return buffObjectList; }
	}

	void Awake()
	{
		objectBase = GetComponent<ObjectBase>();
		stateController = GetComponent<StateController>();
	}

	void Start()
	{
		if (!SingletonMonoBehaviour<StageManager>.IsInit)
			return;

		StageData.StageType stageType = SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType;
		bool versusStage = SingletonMonoBehaviour<StageManager>.Instance.isPvpMode || stageType == StageData.StageType.GUILD_WAR;
		if (versusStage)
			return;

		UseStartBuff();
		if (IsPlayerOwner && (stageType == StageData.StageType.NORMAL || stageType == StageData.StageType.MONSTER_WAVE))
			UseStageBuff();
	}

	private bool IsPlayerOwner
	{
		get
		{
			return objectBase != null && (objectBase.ObjectBaseType() == ObjectBase.ObjectType.Player || objectBase.ObjectBaseType() == ObjectBase.ObjectType.TEAMMATE);
		}
	}

	private StateController States
	{
		get
		{
			if (stateController == null)
			{
				stateController = GetComponent<StateController>();
				if (stateController == null)
					stateController = gameObject.AddComponent<StateController>();
			}
			return stateController;
		}
	}

	/// <summary>
	/// message: BuffData, BuffLevel and Owner (MessageConstants keys); also the receiver of the
	/// "AddBuff" message.
	/// </summary>
	public void AddBuff(MessageData message)
	{
		BuffData buffData = message.Get(MessageConstants.BUFF_DATA) as BuffData;
		if (buffData == null)
			return;
		object level = message.Get(MessageConstants.BUFF_LEVEL);
		AddBuff(buffData, level == null ? 1 : System.Convert.ToInt32(level));
	}

	public void AddBuff(BuffData buffData, int buffLevel)
	{
		if (objectBase != null && objectBase.isReallyDead)
			return;

		BuffLevelData levelData = GetLevelData(buffData, buffLevel);
		if (levelData == null)
			return;

		// A rate of 0 or 1 always succeeds.
		if (levelData.SuccessRate > 0f && levelData.SuccessRate < 1f && Random.value >= levelData.SuccessRate)
			return;

		float duration = levelData.Duration;
		if (duration > 0f)
		{
			// Skills that lengthen this buff add their seconds, then the bonus-duration status
			// scales it (0.1 = 10% longer).
			SkillController skillController = GetComponent<SkillController>();
			if (skillController != null)
				duration += skillController.UseSkillRequest(buffData, buffLevel).additionalBuffDuration;
			if (objectBase != null)
				duration *= 1f + Utils.Clamper.getClamped(objectBase.AdditionalBuffDuration, Utils.Clamper.Status.AdditionalBuffDuration);
		}

		BuffObject running = buffObjectList.Find(o => o.buffId == buffData.Id);
		if (running != null)
			RemoveBuffObject(running, false);

		BuffObject buffObject = new BuffObject(buffData, buffLevel, duration);
		buffObjectList.Add(buffObject);
		if (levelData.StateList != null && levelData.StateList.Count > 0)
			States.AddState(buffObject.GetUniqueId(), levelData.StateList);

		if (IsPlayerOwner && SingletonMonoBehaviour<UIInGameManager>.IsInit)
			SingletonMonoBehaviour<UIInGameManager>.Instance.OnSetBuff(buffData, buffLevel, true);
	}

	private static BuffLevelData GetLevelData(BuffData buffData, int buffLevel)
	{
		if (buffData.LevelList == null || buffData.LevelList.Count == 0)
			return null;
		BuffLevelData levelData = buffData.LevelList.Find(o => o.Level == buffLevel);
		if (levelData == null)
			levelData = buffData.LevelList[Mathf.Clamp(buffLevel - 1, 0, buffData.LevelList.Count - 1)];
		return levelData;
	}

	/// <summary>
	/// Kept until the battle starts; once it has started the buff applies at once.
	/// </summary>
	public void AddStartBuff(string buffId, int buffLevel)
	{
		if (startBuffUsed)
		{
			if (SingletonMonoBehaviour<StaticDataManager>.Instance.buff.ContainKey(buffId))
				AddBuff(SingletonMonoBehaviour<StaticDataManager>.Instance.buff[buffId], buffLevel);
			return;
		}
		startBuffList.Add(new KeyValuePair<string, int>(buffId, buffLevel));
	}

	public void UseStartBuff()
	{
		startBuffUsed = true;
		List<KeyValuePair<string, int>> list = startBuffList;
		startBuffList = new List<KeyValuePair<string, int>>();
		foreach (KeyValuePair<string, int> startBuff in list)
		{
			if (SingletonMonoBehaviour<StaticDataManager>.Instance.buff.ContainKey(startBuff.Key))
				AddBuff(SingletonMonoBehaviour<StaticDataManager>.Instance.buff[startBuff.Key], startBuff.Value);
		}
	}

	/// <summary>
	/// The buffs bought for this run (PlayerManager.UseStageBuffList), applied once.
	/// </summary>
	public void UseStageBuff()
	{
		if (stageBuffUsed)
			return;
		stageBuffUsed = true;

		List<StageBuffModel> stageBuffList = SingletonMonoBehaviour<PlayerManager>.Instance.UseStageBuffList;
		if (stageBuffList == null || stageBuffList.Count == 0)
			return;

		foreach (StageBuffModel stageBuff in stageBuffList)
		{
			if (SingletonMonoBehaviour<StaticDataManager>.Instance.buff.ContainKey(stageBuff.id))
				AddBuff(SingletonMonoBehaviour<StaticDataManager>.Instance.buff[stageBuff.id], stageBuff.level);
		}

		if (IsPlayerOwner && SingletonMonoBehaviour<UIInGameManager>.IsInit)
			SingletonMonoBehaviour<UIInGameManager>.Instance.OnSetStageBuffStage();
	}

	/// <summary>
	/// The bonus stored for a skill goes live the first time the skill is used.
	/// </summary>
	public void EnableSuperAwakenBonusApr(string skillId)
	{
		if (superAwakenBuffBonusAprSkillDictionary == null || !superAwakenBuffBonusAprSkillDictionary.ContainsKey(skillId))
			return;
		currentSuperAwakenBonusAprSkill[skillId] = superAwakenBuffBonusAprSkillDictionary[skillId];
	}

	public void RemoveBuff(MessageData message)
	{
		object id = message.Get("Id");
		if (id == null)
		{
			BuffData buffData = message.Get(MessageConstants.BUFF_DATA) as BuffData;
			id = buffData != null ? buffData.Id : null;
		}
		if (id != null)
			RemoveBuff(id as string);
	}

	public void RemoveBuff(string buffId)
	{
		BuffObject buffObject = buffObjectList.Find(o => o.buffId == buffId);
		if (buffObject != null)
			RemoveBuffObject(buffObject, true);
	}

	public void RemoveAllBuff()
	{
		foreach (BuffObject buffObject in buffObjectList.ToArray())
			RemoveBuffObject(buffObject, true);
		currentSuperAwakenBonusAprSkill.Clear();
	}

	private void RemoveBuffObject(BuffObject buffObject, bool notify)
	{
		buffObjectList.Remove(buffObject);
		States.RemoveState(buffObject.GetUniqueId());
		if (notify && IsPlayerOwner && SingletonMonoBehaviour<UIInGameManager>.IsInit)
			SingletonMonoBehaviour<UIInGameManager>.Instance.OnSetBuff(buffObject.buffData, buffObject.buffLevel, false);
	}

	void Update()
	{
		if (buffObjectList.Count == 0)
			return;

		bool isPlayer = objectBase != null && objectBase.IsPlayer();
		float dt = SingletonMonoBehaviour<StageManager>.IsInit ? SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(isPlayer) : Time.deltaTime;
		bool dead = objectBase != null && objectBase.isReallyDead;

		foreach (BuffObject buffObject in buffObjectList.ToArray())
		{
			buffObject.elapsedTime += dt;
			// Buffs marked to end with death go when the owner dies.
			if (buffObject.IsExpired || (dead && buffObject.buffData.RemoveWhenDie))
				RemoveBuffObject(buffObject, true);
		}
	}
}
