using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using PetEquipType = Lobby.Inventory.PetInventoryController.PetEquipType;
using AwakenMission = StaticData.AwakenMission;

/// <summary>
/// 접속한 플레이어(계정과 현재 캐릭터)의 상태를 들고 있는 관리자. 씬이 바뀌어도 남는다.
/// 현재 캐릭터(currentCharacterInfo), 스테이터스와 전투력, 스테이지 라이센스, 퀘스트/미션 진행, 스테이지 버프,
/// 스테이지 안의 플레이어 오브젝트, 씬 스택 (SceneLoader), 화면 사이에 넘기는 표시들을 가진다.
/// </summary>
public class PlayerManager : SingletonMonoBehaviour<PlayerManager>
{
	#region 타입

	public enum NewMarkState
	{
		NONE,
		TRUE,
		FALSE,
	}

	public enum AutoDifficulty
	{
		EASY,
		NORMAL,
		HARD,
	}

	/// <summary>
	/// 서버로 보내는 전투력과 그 바탕 스테이터스 ("PowerInfo", "InStagePowerInfo").
	/// </summary>
	[Serializable]
	public class PowerInfo
	{
		public int Power;
		public float AttackPower;
		public float Armor;
		public float CriticalChance;
		public float AttackDamage;
		public float ReceivingDamageReduction;
		public float HealthPoint;
		public float Mana;
		public float PTAttackPowerRate;
		public float MTAttackPowerRate;
		public float PTDamageReductionRate;
		public float MTDamageReductionRate;

		public void CopyStatus(ClassData.Status status)
		{
			AttackPower = status.AttackPower;
			Armor = status.Armor;
			CriticalChance = status.CriticalChance;
			AttackDamage = status.AttackDamage;
			ReceivingDamageReduction = status.ReceivingDamageReduction;
			HealthPoint = status.HealthPoint;
			Mana = status.Mana;
			PTAttackPowerRate = status.PTAttackPowerRate;
			MTAttackPowerRate = status.MTAttackPowerRate;
			PTDamageReductionRate = status.PTDamageReductionRate;
			MTDamageReductionRate = status.MTDamageReductionRate;
		}
	}

	/// <summary>
	/// 장착한 주무기 ("MainWeaponInfo"). 무기가 없으면 itemId 가 NONE.
	/// </summary>
	[Serializable]
	public class EquipInfo
	{
		public string itemId = Constants.ITEM_NONE_STRING;
		public long uniqueId;
		public int enhanceLevel;
		public int exLevel;
	}

	/// <summary>
	/// 스테이지 안의 플레이어 오브젝트와 그 컴포넌트.
	/// </summary>
	public class StagePlayer
	{
		public GameObject PlayerGameObject;
		public PlayerController playerController;
		public StateController stateController;
		public ClassData ClassData;
	}

	#endregion

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	#region 씬 스택 (SceneLoader)

	// (씬 이름, 그 씬에 넘길 값). 맨 끝이 지금 씬의 항목.
	private List<KeyValuePair<string, string>> prevSceneStack = new List<KeyValuePair<string, string>>();

	// 다음 씬이 시작할 때 읽는 값들 (탭 이름 등)
	public Dictionary<string, string> temporarySceneInitValues = new Dictionary<string, string>();

	public KeyValuePair<string, string> GetPrevScene()
	{
		return prevSceneStack.Count == 0 ? default(KeyValuePair<string, string>) : prevSceneStack[prevSceneStack.Count - 1];
	}

	public void SetPrevSceneStack(string scene, string value)
	{
		prevSceneStack.Add(new KeyValuePair<string, string>(scene, value));
	}

	public void ForcePopPrevSceneStack()
	{
		if (prevSceneStack.Count > 0)
		{
			prevSceneStack.RemoveAt(prevSceneStack.Count - 1);
		}
	}

	/// <summary>
	/// 맨 위 항목을 지워 뒤로 가기가 그 씬을 다시 열지 않게 한다.
	/// </summary>
	public void ClearPrevSceneStack()
	{
		ForcePopPrevSceneStack();
	}

	public void ClearAllSceneStack()
	{
		prevSceneStack.Clear();
	}

	public void DebugSceneStack()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder("SceneStack:");
		foreach (KeyValuePair<string, string> entry in prevSceneStack)
		{
			builder.Append(" [").Append(entry.Key).Append(", ").Append(entry.Value).Append("]");
		}
		Debug.Log(builder.ToString());
	}

	#endregion

	#region 현재 캐릭터

	public CharInfo currentCharacterInfo;

	// 경험치를 받기 전의 경험치 (결과 화면이 얻은 양을 센다)
	public int prevExp;

	// 서버 갱신으로 레벨이 오르면 true, 레벨업 연출을 보인 쪽이 false 로 돌린다.
	public bool levelUpOnUpdate;

	public int level
	{
		get { return currentCharacterInfo == null ? 0 : (int)currentCharacterInfo.level; }
	}

	public int exp
	{
		get { return currentCharacterInfo == null ? 0 : (int)currentCharacterInfo.exp; }
	}

	public int gold
	{
		get { return currentCharacterInfo == null ? 0 : (int)currentCharacterInfo.gold; }
		set { currentCharacterInfo.gold = value; }
	}

	public int monsterWaveCount
	{
		get { return currentCharacterInfo == null ? 0 : currentCharacterInfo.monsterWaveCount; }
		set { currentCharacterInfo.monsterWaveCount = value; }
	}

	// 입장권과 복수 코인은 아이템으로 가진다.
	public int arenaCount
	{
		get { return SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_ARENA_TICKET_STRING); }
	}

	public int arenaRevengeCoin
	{
		get { return SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_ARENA_REVENGE_COIN_STRING); }
	}

	/// <summary>
	/// 계정에서 가장 높은 캐릭터 레벨 (펫 등 계정 콘텐츠가 열리는 기준).
	/// </summary>
	public int accountMaxLevel
	{
		get
		{
			int highest = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList == null ? 0 : SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel;
			return Mathf.Max(highest, level);
		}
	}

	/// <summary>
	/// 캐릭터 선택 (Player/Character/Select 응답): 계정 목록의 그 캐릭터를 현재 캐릭터로 하고, 응답으로 갱신한 뒤
	/// 인벤토리를 불러온다. 캐릭터마다 따로인 진행 (미션, 버프, 드랍) 은 비운다.
	/// </summary>
	public void SelectCharacter(CharacterModel model)
	{
		if (model == null)
		{
			return;
		}

		List<CharInfo> characters = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList;
		CharInfo info = characters == null ? null : characters.Find(c => c.id == model.id);
		if (info == null)
		{
			info = new CharInfo();
			info.id = model.id;
			if (characters != null)
			{
				characters.Add(info);
			}
		}
		currentCharacterInfo = info;

		ClearCharacterProgress();
		UpdateAll(model);
		// 로비의 장착 검사 (Validator.Equip) 가 직업 데이터를 읽는다: 스테이지는 StartStage 에서 오브젝트와 함께 다시 잡는다.
		Player = new StagePlayer();
		Player.ClassData = currentCharacterInfo.classData;
		// 방금 고른 캐릭터이므로 레벨업 연출은 없다.
		levelUpOnUpdate = false;
		prevExp = model.exp;

		InventoryManager inventory = SingletonMonoBehaviour<InventoryManager>.Instance;
		inventory.UpdateInventory(model.inventorySlotSize, model.socketCount, model.inventorySocketSlotSize, model.inventory, model.itemSlots, false);
		inventory.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, model.inventory, false);
		// 인벤토리가 찬 뒤에 스킬 계수와 전투력을 센다.
		currentCharacterInfo.skillContainer.UpdatePowerFactor();
		InitStageBuff();
		UpdatePlayerPower();
	}

	private void ClearCharacterProgress()
	{
		StageLicenseDic.Clear();
		mwLicenseDic.Clear();
		dailyQuestList = null;
		awakeningMissionList = null;
		IsNewAwakenQuest = NewMarkState.NONE;
		IsNewSuperAwakenQuest = NewMarkState.NONE;
		IsAwakenQuestButtonClicked = false;
		IsQuestStage = false;
		IsQuestRepeatClear = false;
		IsQuestDayDungeon = false;
		ClearUseBuffList();
		clearDropList();
		if (SingletonMonoBehaviour<DontDestroyOnLoadManager>.IsInit)
		{
			SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.inStagePowerInfo = null;
		}
		if (SingletonMonoBehaviour<AwakeningManager>.IsInit)
		{
			SingletonMonoBehaviour<AwakeningManager>.Instance.OnCharacterSelect();
		}
	}

	/// <summary>
	/// 서버가 준 캐릭터 전부: 캐릭터 정보, 스테이지 라이센스, 스킬. 인벤토리는 부르는 쪽이 InventoryManager 로 갱신한다.
	/// </summary>
	public void UpdateAll(CharacterModel model)
	{
		if (model == null)
		{
			return;
		}
		UpdateCharacterInfo(model);
		UpdateStageLicense(model);
		UpdateSkillInfo(model);
	}

	/// <summary>
	/// 캐릭터의 값들 (레벨, 경험치, 골드, 스태미나, 입장권, 길드, 시즌 직업 …). 레벨이 오르면 levelUpOnUpdate.
	/// </summary>
	public void UpdateCharacterInfo(CharacterModel model)
	{
		if (model == null || currentCharacterInfo == null)
		{
			return;
		}
		CharInfo info = currentCharacterInfo;
		if (info.id == null)
		{
			info.id = model.id;
		}

		if ((int)info.level > 0 && model.level > (int)info.level)
		{
			levelUpOnUpdate = true;
		}

		if (!string.IsNullOrEmpty(model.name))
		{
			info.name = model.name;
		}
		info.classType = model.classType;
		info.order = model.order;
		info.level = model.level;
		info.exp = model.exp;
		info.gold = model.gold;
		info.stamina = model.stamina;
		if (model.staminaMax > 0)
		{
			info.staminaMax = model.staminaMax;
		}
		info.nextStaminaUpdateTime = model.nextStaminaUpdateTime;
		info.monsterWaveCount = model.monsterWaveCount;
		info.rivalBattleCount = model.rivalBattleCount;
		info.meteorSet = model.meteorSet;
		info.guildMember = model.guildMember;
		if (model.inventory != null)
		{
			info.inventory = new List<InventoryModel>(model.inventory);
			// 팀 아레나 입장권은 캐릭터 인벤토리의 아이템으로 온다
			info.teamArenaCount = 0;
			foreach (InventoryModel item in model.inventory)
			{
				if (item.itemId == Constants.ITEM_TEAM_ARENA_TICKET_STRING)
				{
					info.teamArenaCount += item.count;
				}
			}
		}
		if (model.guildTowerList != null)
		{
			info.guildTowerList = new List<GuildTowerModel>(model.guildTowerList);
		}
		if (model.seasonClassList != null)
		{
			info.seasonClassList = model.seasonClassList;
		}
		if (model.power > 0)
		{
			info.power = model.power;
		}
		updatePlayerStatus = true;
	}

	/// <summary>
	/// 스킬 목록과 스킬 슬롯 (새 스킬 표시도 다시 센다).
	/// </summary>
	public void UpdateSkillInfo(CharacterModel model)
	{
		if (model == null || currentCharacterInfo == null)
		{
			return;
		}
		SkillContainer container = currentCharacterInfo.skillContainer;
		container.classType = currentCharacterInfo.classType;
		container.SetSkillList(model.skillList == null ? new List<CharInfo.Skill>() : model.skillList, true);
		if (model.skillSlots != null)
		{
			container.skillSlotList = model.skillSlots;
		}
		if (model.skillSlotLists != null)
		{
			container.skillSlotLists = model.skillSlotLists;
		}
		container.lastSkillSlot = model.lastSkillSlot;
		updatePlayerStatus = true;
	}

	/// <summary>
	/// 서버가 레벨업을 알렸는지 (보인 쪽이 levelUpOnUpdate 를 false 로 돌린다).
	/// </summary>
	public bool CheckPlayerLevelUp()
	{
		return levelUpOnUpdate;
	}

	/// <summary>
	/// 레벨업 패키지는 5 레벨마다 (SHOW_PROMOTION_LEVEL 부터 MAX_LEVELUP_PACKAGE_LEVEL 전까지) 열린다.
	/// </summary>
	public bool IsShowLevelupPackage()
	{
		int current = level;
		return current >= Constants.SHOW_PROMOTION_LEVEL && current < Constants.MAX_LEVELUP_PACKAGE_LEVEL && current % 5 == 0;
	}

	/// <summary>
	/// 스테이지 안에서 얻은 경험치 (스페셜 스테이지): 현재 레벨의 경험치에 더하고, 다 차면 다음 레벨로 넘긴다.
	/// 서버는 스테이지가 끝날 때 결과로 맞춘다.
	/// </summary>
	public void AddExp(int value)
	{
		if (currentCharacterInfo == null || value <= 0)
		{
			return;
		}
		int currentLevel = level;
		int currentExp = exp + value;
		List<int> table = SingletonMonoBehaviour<StaticDataManager>.Instance.expTable.ExpTableList;
		while (currentLevel < Constants.MAXIMUM_LEVEL && currentLevel - 1 < table.Count && table[Mathf.Max(0, currentLevel - 1)] > 0 && currentExp >= table[Mathf.Max(0, currentLevel - 1)])
		{
			currentExp -= table[Mathf.Max(0, currentLevel - 1)];
			currentLevel++;
			levelUpOnUpdate = true;
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString(PlayerPrefsManager.InGameLevelup, "true");
			updatePlayerStatus = true;
		}
		currentCharacterInfo.level = currentLevel;
		currentCharacterInfo.exp = currentExp;
	}

	/// <summary>
	/// 최대 스태미나: 기본값 + VIP 보너스 + 먹은 스태미나 엘릭서 수 (MAX_STAMINA 까지). refresh 면 화면의 플레이어 정보도 갱신.
	/// </summary>
	public void UpdateCurrentCharacterStaminaMax(bool refresh)
	{
		if (currentCharacterInfo == null)
		{
			return;
		}
		int vipAdd = 0;
		VipStaticData vip = SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData;
		int vipLevel = SingletonMonoBehaviour<AccountManager>.Instance.vipLevel;
		if (vip != null && vip.VipDataList != null && vipLevel >= 0 && vipLevel < vip.VipDataList.Count)
		{
			vipAdd = vip.VipDataList[vipLevel].AddStaminaMax;
		}
		int elixir = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterKeyOrTicketCount(Constants.ITEM_STAMINA_ELIXIR_STRING);
		currentCharacterInfo.staminaMax = Mathf.Min(Constants.MAX_STAMINA, Constants.DEFAULT_STAMINA_MAX + vipAdd + elixir);
		if (refresh && SingletonMonoBehaviour<PlayerInfoController>.IsInit)
		{
			SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
		}
	}

	#endregion

	#region 스테이지 라이센스

	public Dictionary<string, StageLicense> StageLicenseDic = new Dictionary<string, StageLicense>();

	// 몬스터 웨이브 기록 (웨이브 그룹 id -> 최고 기록)
	public Dictionary<string, MwLicenseModel> mwLicenseDic = new Dictionary<string, MwLicenseModel>();

	public void UpdateStageLicense(CharacterModel model)
	{
		if (model == null)
		{
			return;
		}
		if (model.mwLicense != null)
		{
			mwLicenseDic.Clear();
			foreach (MwLicenseModel license in model.mwLicense)
			{
				if (!string.IsNullOrEmpty(license.mwId))
				{
					mwLicenseDic[license.mwId] = license;
				}
			}
		}
		if (model.stageLicense == null)
		{
			return;
		}
		foreach (StageLicenseModel license in model.stageLicense)
		{
			if (!string.IsNullOrEmpty(license.stageId))
			{
				StageLicenseDic[license.stageId] = new StageLicense(license);
			}
		}
	}

	/// <summary>
	/// 라이센스가 없으면 아무 난이도도 열리지 않은 빈 라이센스.
	/// </summary>
	public StageLicense GetStageLicense(string stageId)
	{
		StageLicense license;
		if (stageId != null && StageLicenseDic.TryGetValue(stageId, out license))
		{
			return license;
		}
		return new StageLicense(stageId, (int)StageLicenseModel.StageLicenseType.NORMAL);
	}

	/// <summary>
	/// 엘리트 스테이지는 ELITESTAGE_LICENSE 스테이지를 ELITESTAGE_LICENSE_DIFFICULT 로 깨면 열린다.
	/// </summary>
	public bool HasEliteStageLicense()
	{
		return GetStageLicense(Constants.ELITESTAGE_LICENSE).IsClear(Constants.ELITESTAGE_LICENSE_DIFFICULT);
	}

	/// <summary>
	/// 스테이지의 모든 난이도를 깼는지.
	/// </summary>
	public bool isStageAllCleared(string stageId)
	{
		if (!StageLicenseDic.ContainsKey(stageId))
		{
			return false;
		}
		StageLicense license = StageLicenseDic[stageId];
		StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
		if (!data.stageInfo.ContainKey(stageId) || data.stageInfo[stageId].stageDifficultyList == null || data.stageInfo[stageId].stageDifficultyList.Count == 0)
		{
			return license.clearEasy && license.clearNormal && license.clearHard && license.clearHell;
		}
		foreach (StageData.StageDifficultyType difficulty in data.stageInfo[stageId].stageDifficultyList)
		{
			if (!license.IsClear(difficulty))
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	#region 스테이터스와 전투력

	// true 면 다음에 PlayerStatus 를 읽을 때 캐릭터 전투력도 다시 센다.
	public bool updatePlayerStatus;

	private StatusModule statusModule
	{
		get { return SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule; }
	}

	/// <summary>
	/// 장착 장비(소켓, 펫, 메테오 포함), 레벨, 스킬, 마스터 스킬, 아바타 수집, 길드 타워, 시즌 직업으로 센 현재 캐릭터의 스테이터스.
	/// 메인 캐릭터는 서브 캐릭터 스테이터스의 일부를 더한다.
	/// </summary>
	public ClassData.Status PlayerStatus
	{
		get
		{
			ClassData.Status status = GetStatus(SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList());
			if (updatePlayerStatus)
			{
				updatePlayerStatus = false;
				currentCharacterInfo.power = CalculateCurrentCharacterPower(status);
			}
			return status;
		}
	}

	private ClassData.Status GetStatus(List<SlotData> items)
	{
		CharInfo info = currentCharacterInfo;
		AccountManager account = SingletonMonoBehaviour<AccountManager>.Instance;
		ClassData.Status status = statusModule.GetTotalStatus(info.level, items, info.skillContainer.skillList, info.classType,
			account.skillContainer.skillList, account.avatarWeaponCount, account.avatarBodyCount, account.avatarWingCount,
			info.guildTowerList, info.seasonClassList);
		if (SingletonMonoBehaviour<GameUtilManager>.Instance.IsMainCharacter(info.order))
		{
			status = statusModule.GetMainStatus(status, GetSubStatus(info));
		}
		return status;
	}

	/// <summary>
	/// 모드 전용 펫을 쓰는 스테이지의 스테이터스: 평소 펫 대신 그 모드의 펫을 단다 (없으면 평소 펫).
	/// </summary>
	public ClassData.Status GetTotalStatus(PetEquipType petEquipType)
	{
		return GetStatus(GetEquipmentList(petEquipType));
	}

	private List<SlotData> GetEquipmentList(PetEquipType petEquipType)
	{
		List<SlotData> items = SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList();
		if (petEquipType == PetEquipType.NORMAL)
		{
			return items;
		}
		SlotData specialPet = SingletonMonoBehaviour<InventoryManager>.Instance.GetSpecialTypePet(petEquipType);
		if (specialPet == null)
		{
			return items;
		}
		items.RemoveAll(item => item.Part == ItemData.Equip.PartType.PET);
		// 복사본에 PET 부위를 주어 장착한 펫으로 센다 (인벤토리의 펫은 그대로).
		SlotData pet = specialPet.Clone();
		pet.Part = ItemData.Equip.PartType.PET;
		items.Add(pet);
		return items;
	}

	/// <summary>
	/// 한 부위를 뺀 스테이터스 (그 부위에 다른 아이템을 끼웠을 때의 전투력 비교용).
	/// </summary>
	public ClassData.Status GetTotalStatusExceptEquipPart(ItemData.Equip.PartType part)
	{
		List<SlotData> items = SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList();
		items.RemoveAll(item => item.Part == part);
		return GetStatus(items);
	}

	/// <summary>
	/// info 가 메인 캐릭터일 때 더해질 서브 캐릭터들의 스테이터스 (계정의 다른 서브 캐릭터 각각, 자기 인벤토리로 센다).
	/// </summary>
	public List<ClassData.Status> GetSubStatus(CharInfo info)
	{
		List<ClassData.Status> result = new List<ClassData.Status>();
		List<CharInfo> characters = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList;
		if (characters == null || info == null)
		{
			return result;
		}
		GameUtilManager util = SingletonMonoBehaviour<GameUtilManager>.Instance;
		foreach (CharInfo sub in characters)
		{
			if (sub == null || sub.id == info.id || !util.IsSubCharacter(sub.order))
			{
				continue;
			}
			result.Add(statusModule.GetTotalStatus(sub.level, util.ConvertToSlotData(sub.inventory), sub.skillContainer.skillList, sub.classType,
				null, 0, 0, 0, sub.guildTowerList, sub.seasonClassList));
		}
		return result;
	}

	/// <summary>
	/// 스테이터스의 전투력 (현재 캐릭터의 스킬 계수로).
	/// </summary>
	public int CalculateCurrentCharacterPower(ClassData.Status status)
	{
		SkillContainer container = currentCharacterInfo.skillContainer;
		return statusModule.GetPower(status, container.skillList, currentCharacterInfo.classType, SingletonMonoBehaviour<InventoryManager>.Instance.skillModifier);
	}

	public int GetPower()
	{
		return CalculateCurrentCharacterPower(PlayerStatus);
	}

	/// <summary>
	/// 지금 스테이지 종류의 (모드 펫을 단) 전투력.
	/// </summary>
	public int GetTotalPower()
	{
		PetEquipType petEquipType = StageData.StageTypeToPetEquipType(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType);
		return CalculateCurrentCharacterPower(GetTotalStatus(petEquipType));
	}

	/// <summary>
	/// 고른 스테이지 버프 (buffShop id) 를 더한 전투력: 버프의 BaseStatusBuff 상태들이 더하는 값.
	/// </summary>
	public int GetBuffedPower(List<string> selectedBuffList)
	{
		ClassData.Status status = PlayerStatus;
		if (selectedBuffList != null)
		{
			StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
			ClassData.Status baseStatus = status;
			foreach (string shopId in selectedBuffList)
			{
				if (!data.buffShop.ContainKey(shopId) || !data.buff.ContainKey(data.buffShop[shopId].BuffId))
				{
					continue;
				}
				BuffShopData shop = data.buffShop[shopId];
				BuffData buff = data.buff[shop.BuffId];
				BuffLevelData levelData = buff.LevelList == null ? null : buff.LevelList.Find(obj => obj.Level == shop.BuffLevel);
				if (levelData == null || levelData.StateList == null)
				{
					continue;
				}
				foreach (StateBase state in levelData.StateList)
				{
					StaticData.BaseStatusBuff bonus = state as StaticData.BaseStatusBuff;
					if (bonus == null)
					{
						continue;
					}
					status.AttackPower += bonus.BonusAttackPower + baseStatus.AttackPower * bonus.BonusAttackPowerRate;
					status.Armor += bonus.BonusArmor + baseStatus.Armor * bonus.BonusArmorRate;
					status.CriticalChance += bonus.BonusCriticalChance;
					status.HealthPoint += bonus.BonusHealthPoint;
					status.BonusHealthPointRate += bonus.BonusHealthPointRate;
					status.Mana += bonus.BonusMana + baseStatus.Mana * bonus.BonusManaRate;
					status.AttackDamage += bonus.BonusAttackDamage;
					status.ReceivingDamageReduction += bonus.BonusReceivingDamageReduction;
					status.PTAttackPowerRate += bonus.BonusPTAttackPowerRate;
					status.MTAttackPowerRate += bonus.BonusMTAttackPowerRate;
				}
			}
		}
		return CalculateCurrentCharacterPower(status);
	}

	/// <summary>
	/// 캐릭터 전투력을 다시 센다 (길드 타워 목록이 바뀌면 그 효과도 넣는다).
	/// </summary>
	public void UpdatePlayerPower()
	{
		if (currentCharacterInfo == null)
		{
			return;
		}
		if (guildTowerInfo.GuildTowerList != null && guildTowerInfo.GuildTowerList.Count > 0)
		{
			currentCharacterInfo.guildTowerList = new List<GuildTowerModel>(guildTowerInfo.GuildTowerList);
		}
		updatePlayerStatus = false;
		currentCharacterInfo.power = CalculateCurrentCharacterPower(PlayerStatus);
	}

	public PowerInfo GetPowerInfo(PetEquipType petEquipType)
	{
		ClassData.Status status = petEquipType == PetEquipType.NORMAL ? PlayerStatus : GetTotalStatus(petEquipType);
		PowerInfo info = new PowerInfo();
		info.CopyStatus(status);
		info.Power = CalculateCurrentCharacterPower(status);
		return info;
	}

	/// <summary>
	/// 스테이지 안 플레이어의 지금 스테이터스 (버프는 뺀다). 팀 아레나는 출전한 캐릭터가 남긴 값.
	/// </summary>
	public PowerInfo GetInStagePowerInfo()
	{
		DontDestroyOnLoadManager keep = SingletonMonoBehaviour<DontDestroyOnLoadManager>.IsInit ? SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance : null;
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA && keep != null && keep.inStagePowerInfo != null)
		{
			return keep.inStagePowerInfo;
		}
		if (Player == null || Player.playerController == null)
		{
			return GetPowerInfo(StageData.StageTypeToPetEquipType(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType));
		}

		PlayerController pc = Player.playerController;
		ClassData.Status buff = pc.buffStatus;
		ClassData.Status status = new ClassData.Status();
		status.AttackPower = pc.AttackPower - buff.AttackPower;
		status.Armor = pc.Armor - buff.Armor;
		status.CriticalChance = pc.CriticalChance - buff.CriticalChance;
		status.AttackDamage = pc.AttackDamage - buff.AttackDamage;
		status.ReceivingDamageReduction = pc.ReceivingDamageReduction - buff.ReceivingDamageReduction;
		status.HealthPoint = pc.HealthPoint - buff.HealthPoint;
		status.BonusHealthPointRate = 1f;
		status.Mana = pc.Mana - buff.Mana;
		status.PTAttackPowerRate = pc.PTAttackPowerRate - buff.PTAttackPowerRate;
		status.MTAttackPowerRate = pc.MTAttackPowerRate - buff.MTAttackPowerRate;
		status.PTDamageReductionRate = pc.PTDamageReductionRate - buff.PTDamageReductionRate;
		status.MTDamageReductionRate = pc.MTDamageReductionRate - buff.MTDamageReductionRate;

		PowerInfo info = new PowerInfo();
		info.CopyStatus(status);
		info.Power = statusModule.GetPower(status, pc.GetSkillList(), currentCharacterInfo.classType, pc.GetSkillModifier());
		return info;
	}

	public EquipInfo MainWeaponInfo()
	{
		EquipInfo info = new EquipInfo();
		SlotData weapon = SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList().Find(item => item.Part == ItemData.Equip.PartType.WEAPON);
		if (weapon != null && weapon.itemData != null)
		{
			info.itemId = weapon.itemData.Id;
			info.uniqueId = weapon.UniqueId;
			info.enhanceLevel = (int)weapon.enhanceLevel;
			info.exLevel = (int)weapon.exLevel;
		}
		return info;
	}

	public List<ItemData.ItemSkill> GetItemSkillList()
	{
		return statusModule.GetItemSkillList(SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList());
	}

	public List<ItemData.ItemSkill> GetItemSkillList(PetEquipType petEquipType)
	{
		return statusModule.GetItemSkillList(GetEquipmentList(petEquipType));
	}

	public SkillModifier GetSkillModifier()
	{
		return SingletonMonoBehaviour<InventoryManager>.Instance.skillModifier;
	}

	public string GetCurrentCharacterBodyMeshPath()
	{
		ClassData data = currentCharacterInfo == null ? null : currentCharacterInfo.classData;
		return data == null ? string.Empty : data.GetDefaultMeshPath(false);
	}

	public string GetCurrentCharacterEffectPath()
	{
		ClassData data = currentCharacterInfo == null ? null : currentCharacterInfo.classData;
		return data == null ? string.Empty : data.GetEffectPath(false);
	}

	/// <summary>
	/// 자동 전투 버튼 색: 내 전투력이 그 난이도의 권장 전투력 이상이면 EASY, 70% 이상이면 NORMAL, 그 아래면 HARD.
	/// 권장 전투력이 없는 스테이지는 EASY.
	/// </summary>
	public AutoDifficulty AutoPlayDifficulty(string stageId, StageData.StageDifficultyType difficulty, StageData.StageType stageType)
	{
		StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
		int recommended = 0;
		if (stageId != null && data.stageInfo.ContainKey(stageId) && data.stageInfo[stageId].DifficultyClearInfoList != null)
		{
			StageStaticData.DifficultyClearInfo clearInfo = data.stageInfo[stageId].DifficultyClearInfoList.Find(obj => obj.difficulty == difficulty);
			if (clearInfo != null)
			{
				recommended = clearInfo.power;
			}
		}
		if (recommended <= 0)
		{
			return AutoDifficulty.EASY;
		}
		int power = CalculateCurrentCharacterPower(GetTotalStatus(StageData.StageTypeToPetEquipType(stageType)));
		if (power >= recommended)
		{
			return AutoDifficulty.EASY;
		}
		return power >= recommended * 0.7f ? AutoDifficulty.NORMAL : AutoDifficulty.HARD;
	}

	#endregion

	#region 경험치 보너스

	// 이벤트 경험치 보너스 (0.5 면 +50%), 몬스터 웨이브 골드 보너스 (UILobbyManager 가 이벤트로 정한다)
	public float ExpBonusEvent;
	public float MonsterWaveGoldBonusRate;

	public bool IsExpBonus()
	{
		return ExpBonusEvent > 0f;
	}

	/// <summary>
	/// 서브 캐릭터가 메인 캐릭터보다 레벨이 낮으면 GetSubCharacterAddedExp()% 를 더 받는다 (배율, 1 이 보너스 없음).
	/// </summary>
	public float SubCharacterExpBonus()
	{
		if (currentCharacterInfo == null || !SingletonMonoBehaviour<GameUtilManager>.Instance.IsSubCharacter(currentCharacterInfo.order))
		{
			return 1f;
		}
		List<CharInfo> characters = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList;
		CharInfo main = characters == null ? null : characters.Find(obj => SingletonMonoBehaviour<GameUtilManager>.Instance.IsMainCharacter(obj.order));
		if (main == null || (int)main.level <= level)
		{
			return 1f;
		}
		return 1f + SingletonMonoBehaviour<AccountManager>.Instance.GetSubCharacterAddedExp() / 100f;
	}

	/// <summary>
	/// 프리미엄 기간에는 서브 캐릭터 보너스만큼 (SUB_CHARACTER_BONUS_EXP) 더 받는다.
	/// </summary>
	public float PremiumBonusExp()
	{
		return SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1 ? Constants.SUB_CHARACTER_BONUS_EXP : 0f;
	}

	/// <summary>
	/// 스테이지 클리어 경험치 배율: (서브 캐릭터 보너스 + 프리미엄) × (1 + 이벤트).
	/// </summary>
	public float StageExpBonus(string stageId)
	{
		return (SubCharacterExpBonus() + PremiumBonusExp()) * (1f + ExpBonusEvent);
	}

	#endregion

	#region 요일 던전

	/// <summary>
	/// 오늘 무료 입장이 남았는지: 서버가 허락했거나 마지막 입장이 오늘 이전이다.
	/// </summary>
	public bool IsEnterTodayStage()
	{
		AccountManager account = SingletonMonoBehaviour<AccountManager>.Instance;
		DateTime today = TimeUtil.GetServerTime(account.timezoneRawOffset).Date;
		return account.enableTodayStage || account.lastTodayStage.Date < today;
	}

	/// <summary>
	/// 무료 횟수를 넘긴 추가 입장 비용 (캐시): 넘긴 횟수의 요금.
	/// </summary>
	public int GetTodayStageFee()
	{
		AccountManager account = SingletonMonoBehaviour<AccountManager>.Instance;
		TodayStageInfo info = SingletonMonoBehaviour<StaticDataManager>.Instance.todayStageInfo;
		return info == null ? 0 : info.GetFee(account.todayStageCount - account.totalStageCount);
	}

	#endregion

	#region 스테이지 안의 플레이어

	public StagePlayer Player;

	/// <summary>
	/// 스테이지 로딩 (LoadingStage 씬의 파이프라인) 에서 플레이어 오브젝트를 잡는다: 씬에 "Player" 태그 오브젝트가
	/// 있으면 그것, 없으면 플레이어 프리팹을 만든다. 직업 데이터를 주고 초기화 메시지를 보낸다.
	/// </summary>
	public void StartStage()
	{
		// 결과 화면은 끝난 뒤의 경험치에서 이 값을 빼서 얻은 양을 센다.
		prevExp = exp;
		SingletonMonoBehaviour<AccountManager>.Instance.prevExp = (int)SingletonMonoBehaviour<AccountManager>.Instance.exp;

		GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
		if (playerObject == null)
		{
			UnityEngine.Object prefab = Resources.Load(PLAYER_PREFAB);
			if (prefab != null)
			{
				playerObject = Instantiate(prefab) as GameObject;
			}
		}
		if (playerObject == null)
		{
			Debug.LogError("PlayerManager.StartStage: no player object (" + PLAYER_PREFAB + ")");
			Player = null;
			return;
		}
		playerObject.tag = "Player";

		Player = new StagePlayer();
		Player.PlayerGameObject = playerObject;
		Player.ClassData = currentCharacterInfo.classData;
		Player.playerController = playerObject.GetComponent<PlayerController>();
		Player.stateController = playerObject.GetComponent<StateController>();

		playerObject.QuietSendMessage(MessageConstants.INIT);
	}

	private const string PLAYER_PREFAB = "Prefabs/Stage/Player";

	public string GetSkill(int index)
	{
		if (Player == null || Player.playerController == null)
		{
			return null;
		}
		return Player.playerController.GetSkill(index);
	}

	/// <summary>
	/// 보스 구역에 들어서면 MP(SP) 를 다 채운다.
	/// </summary>
	public void OnEnterBossSector()
	{
		if (Player == null || Player.playerController == null)
		{
			return;
		}
		Player.playerController.ChangeStatus(ObjectBase.StatusType.MP, true, 100f);
	}

	/// <summary>
	/// 부활: HP/MP 를 채우고 부활 동작으로 되돌린다.
	/// </summary>
	public void Resurrect()
	{
		if (Player == null || Player.playerController == null)
		{
			return;
		}
		PlayerController pc = Player.playerController;
		pc.isDead = false;
		pc.ChangeStatus(ObjectBase.StatusType.HPMP, true, 100f);
		pc.ReInit();
		ActionController action = Player.PlayerGameObject.GetComponent<ActionController>();
		if (action != null)
		{
			action.ReInit();
		}
		if (SingletonMonoBehaviour<BattleManager>.IsInit)
		{
			SingletonMonoBehaviour<BattleManager>.Instance.ResurrectPc();
		}
	}

	public void ToggleAutoPlayer(bool isAuto)
	{
		if (Player == null || Player.PlayerGameObject == null)
		{
			return;
		}
		AutoPlayerAiScript ai = Player.PlayerGameObject.GetComponentInChildren<AutoPlayerAiScript>();
		if (ai == null)
		{
			return;
		}
		if (isAuto && !ai.isActive)
		{
			ai.ActivateAI();
		}
		else if (!isAuto && ai.isActive)
		{
			ai.DeactivateAI();
		}
	}

	#endregion

	#region 드랍 (스테이지 시작 응답)

	public List<ItemModel> normalDropList = new List<ItemModel>();
	public List<ItemModel> champDropList = new List<ItemModel>();
	public List<ItemModel> bossDropList = new List<ItemModel>();
	public List<ItemModel> epBossDropList = new List<ItemModel>();

	public void updateDropList(StageStartModel model)
	{
		clearDropList();
		if (model == null)
		{
			return;
		}
		if (model.normalDropItemList != null) normalDropList.AddRange(model.normalDropItemList);
		if (model.championDropItemList != null) champDropList.AddRange(model.championDropItemList);
		if (model.bossDropItemList != null) bossDropList.AddRange(model.bossDropItemList);
		if (model.epbossDropItemList != null) epBossDropList.AddRange(model.epbossDropItemList);
	}

	public void clearDropList()
	{
		normalDropList.Clear();
		champDropList.Clear();
		bossDropList.Clear();
		epBossDropList.Clear();
	}

	#endregion

	#region 스테이지 버프

	// 이번 판에 산 버프 (스테이지 시작 응답)
	private List<StageBuffModel> useStageBuffList = new List<StageBuffModel>();

	public List<StageBuffModel> UseStageBuffList
	{
		get { return useStageBuffList; }
	}

	// 초월 각성 버프가 켜져 있는지 (스테이지 UI 가 끈다)
	public bool IsSuperAwakenBuff;

	public void UpdateUseBuffList(List<StageBuffModel> stageBuffList)
	{
		useStageBuffList = stageBuffList == null ? new List<StageBuffModel>() : new List<StageBuffModel>(stageBuffList);
		IsSuperAwakenBuff = useStageBuffList.Exists(obj => obj.id != null && obj.id.Contains(Constants.SUPER_AWAKEN));
	}

	public void ClearUseBuffList()
	{
		useStageBuffList.Clear();
		IsSuperAwakenBuff = false;
	}

	/// <summary>
	/// 상점 버프마다 가진 수와 지난 판에 썼는지를 현재 캐릭터의 buffItemList 로 만든다.
	/// </summary>
	public void InitStageBuff()
	{
		if (currentCharacterInfo == null)
		{
			return;
		}
		StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
		List<string> usedBefore = SingletonMonoBehaviour<LocalDatabaseManager>.Instance.LoadUsedBuffItemList();
		List<BuffItem> list = new List<BuffItem>();
		foreach (string shopId in data.buffShop.Keys)
		{
			BuffShopData shop = data.buffShop[shopId];
			BuffItem item = new BuffItem();
			item.BuffItemId = shopId;
			item.BuffId = shop.BuffId;
			item.BuffLevel = shop.BuffLevel;
			item.Count = SingletonMonoBehaviour<InventoryManager>.Instance.GetBuffCount(shopId);
			item.UsedBefore = usedBefore != null && usedBefore.Contains(shopId);
			list.Add(item);
		}
		currentCharacterInfo.buffItemList = list;
	}

	#endregion

	#region 일일 퀘스트

	public List<QuestInfo> dailyQuestList;

	public bool IsQuestStage;
	public bool IsQuestRepeatClear;
	public bool IsQuestDayDungeon;

	public void InitDailyQuestList(Dictionary<string, QuestInfo> questContainer)
	{
		dailyQuestList = questContainer == null ? new List<QuestInfo>() : new List<QuestInfo>(questContainer.Values);
	}

	/// <summary>
	/// 완료할 수 있는 (보상을 받지 않은) 일일 퀘스트가 있다.
	/// </summary>
	public bool IsDailyQuestNewMark
	{
		get { return dailyQuestList != null && dailyQuestList.Exists(quest => quest.State == QuestState.COMPLETABLE); }
	}

	/// <summary>
	/// 진행 중인 일일 퀘스트 가운데 조건이 conditionType 인 것의 진행을 하나 올린다 (서버는 결과로 따로 센다).
	/// </summary>
	public void UpdateDailyQuestList(Stage.Quest.UIStruct.ConditionType conditionType)
	{
		if (dailyQuestList == null)
		{
			return;
		}
		foreach (QuestInfo quest in dailyQuestList)
		{
			if (quest.State != QuestState.ACCEPTED || quest.questStateModel == null)
			{
				continue;
			}
			Stage.Quest.UIStruct.ConditionType questType = Stage.Quest.UIStruct.ConditionType.None;
			quest.GetQuestObjectString(ref questType);
			if (questType != conditionType)
			{
				continue;
			}
			quest.questStateModel.count += 1;
			if (quest.IsCompletable())
			{
				quest.State = QuestState.COMPLETABLE;
			}
		}
	}

	#endregion

	#region 각성 미션

	public List<AwakenQuest> awakeningMissionList;

	public NewMarkState IsNewAwakenQuest = NewMarkState.NONE;
	public NewMarkState IsNewSuperAwakenQuest = NewMarkState.NONE;
	public bool IsAwakenQuestButtonClicked;

	public void InitAwakeningMissionList(Dictionary<string, AwakeningMissionInfo> missionContainer)
	{
		List<AwakenQuest> list = new List<AwakenQuest>();
		if (missionContainer != null)
		{
			foreach (AwakeningMissionInfo missionInfo in missionContainer.Values)
			{
				AwakenQuest quest = new AwakenQuest();
				quest.condition = missionInfo.condition;
				quest.questId = missionInfo.questId;
				quest.questState = missionInfo.questState;
				quest.currentCount = missionInfo.currentCount;
				quest.immediatelyCompleteCash = missionInfo.immediatelyCompleteCash;
				quest.missionType = missionInfo.missionType;
				foreach (AwakenMissionData.RewardItem item in missionInfo.rewardItemList)
				{
					SlotData slotData = new SlotData(item.ItemId);
					slotData.StackCount = item.Count;
					quest.rewardItemList.Add(slotData);
				}
				list.Add(quest);
			}
		}
		awakeningMissionList = list;
	}

	public void UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType conditionType)
	{
		UpdateAwakeningMissionList(conditionType, 0);
	}

	/// <summary>
	/// 진행 중인 각성 미션 가운데 조건이 conditionType 인 것의 진행을 올린다. value 는 부르는 곳마다 다르다: 횟수나 양,
	/// AchievePower 는 전투력, TowerTrialClear 는 깬 층, MonsterKill 은 스테이지 종류 (MonsterKill.StageTypeEnum).
	/// 목표에 닿으면 완료 가능으로 하고 새 표시를 켠다.
	/// </summary>
	public void UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType conditionType, long value)
	{
		if (awakeningMissionList == null)
		{
			return;
		}
		foreach (AwakenQuest quest in awakeningMissionList)
		{
			if (quest.questState != QuestState.ACCEPTED || quest.condition == null || quest.condition.GetType().Name != conditionType.ToString())
			{
				continue;
			}
			AdvanceAwakenQuest(quest, value);
		}
	}

	private void AdvanceAwakenQuest(AwakenQuest quest, long value)
	{
		AwakenMission.Condition.AchieveStatus status = quest.condition as AwakenMission.Condition.AchieveStatus;
		if (quest.condition is AwakenMission.Condition.AwakenSkillLevelup)
		{
			quest.currentCount = ((AwakenMission.Condition.AwakenSkillLevelup)quest.condition).CountTotal();
		}
		else if (quest.condition is AwakenMission.Condition.GemCrafting)
		{
			quest.currentCount = ((AwakenMission.Condition.GemCrafting)quest.condition).CountTotal();
		}
		else if (quest.condition is AwakenMission.Condition.EquipExSuperiorLevel)
		{
			quest.currentCount = ((AwakenMission.Condition.EquipExSuperiorLevel)quest.condition).CountTotal();
		}
		else if (quest.condition is AwakenMission.Condition.AchievePower)
		{
			quest.currentCount = value;
		}
		else if (status != null)
		{
			// 지금의 스테이터스 값 (AwakeningMissionInfo 처럼). 목표는 Value
			quest.currentCount = (float)typeof(ClassData.Status).GetField(status.StatusName.ToString()).GetValue(PlayerStatus);
		}
		else if (quest.condition is AwakenMission.Condition.MonsterKill)
		{
			// 이 스테이지에서 잡은 (전투 기록의 죽은 NPC) 그 등급의 몬스터 수
			AwakenMission.Condition.MonsterKill kill = (AwakenMission.Condition.MonsterKill)quest.condition;
			if (kill.StageType == AwakenMission.Condition.MonsterKill.StageTypeEnum.None || (long)kill.StageType == value)
			{
				SingletonMonoBehaviour<BattleManager>.Instance.Print((instId, log) =>
				{
					if (kill.NpcType == NpcData.NPCRankType.NULL || log.npcRank == kill.NpcType)
					{
						quest.currentCount += 1;
					}
				}, false);
			}
		}
		else if (quest.condition is AwakenMission.Condition.TowerTrialClear)
		{
			if (value >= ((AwakenMission.Condition.TowerTrialClear)quest.condition).MinimumTowerFloor)
			{
				quest.currentCount += 1;
			}
		}
		else if (quest.condition is AwakenMission.Condition.StageClear)
		{
			AwakenMission.Condition.StageClear clear = (AwakenMission.Condition.StageClear)quest.condition;
			StageManager stage = SingletonMonoBehaviour<StageManager>.Instance;
			if ((string.IsNullOrEmpty(clear.StageId) || clear.StageId == stage.CurrentStageID) && (clear.Difficulty == StageData.StageDifficultyType.NULL || clear.Difficulty == stage.CurrentDifficulty))
			{
				quest.currentCount += value;
			}
		}
		else if (quest.condition is AwakenMission.Condition.EliteStageClear || quest.condition is AwakenMission.Condition.EliteStageClearCount)
		{
			// 결과 화면은 모든 스테이지에서 부른다: 엘리트 스테이지만 (StageId 가 있으면 그 스테이지만) 센다
			AwakenMission.Condition.EliteStageClear elite = quest.condition as AwakenMission.Condition.EliteStageClear;
			StageManager stage = SingletonMonoBehaviour<StageManager>.Instance;
			if (stage.IsSelectEliteStage && (elite == null || string.IsNullOrEmpty(elite.StageId) || elite.StageId == stage.CurrentStageID))
			{
				quest.currentCount += value;
			}
		}
		else
		{
			quest.currentCount += value;
		}

		if (quest.currentCount >= (status != null ? status.Value : quest.condition.Count))
		{
			quest.questState = QuestState.COMPLETABLE;
			if (quest.missionType == AwakenMissionData.MissionType.SuperAwakening || quest.missionType == AwakenMissionData.MissionType.SuperAwakeningPoint)
			{
				IsNewSuperAwakenQuest = NewMarkState.TRUE;
			}
			else
			{
				IsNewAwakenQuest = NewMarkState.TRUE;
			}
		}
	}

	/// <summary>
	/// 몬스터 웨이브 클리어 미션: 그 웨이브를 killCount 이상 잡고 깬 횟수를 더한다.
	/// </summary>
	public void UpdateMonsterWaveClearMission(string waveGroupId, int clearCount, int killCount)
	{
		if (awakeningMissionList == null)
		{
			return;
		}
		foreach (AwakenQuest quest in awakeningMissionList)
		{
			AwakenMission.Condition.MonsterWaveClear condition = quest.condition as AwakenMission.Condition.MonsterWaveClear;
			if (quest.questState != QuestState.ACCEPTED || condition == null)
			{
				continue;
			}
			if ((string.IsNullOrEmpty(condition.MwId) || condition.MwId == waveGroupId) && killCount >= condition.KillCount)
			{
				AdvanceAwakenQuest(quest, clearCount);
			}
		}
	}

	/// <summary>
	/// 엘리트 보상 상자를 연 미션 (boxSpName: Bronze / Silver / Gold).
	/// </summary>
	public void UpdateEliteBoxOpenMission(string boxSpName)
	{
		if (awakeningMissionList == null)
		{
			return;
		}
		foreach (AwakenQuest quest in awakeningMissionList)
		{
			AwakenMission.Condition.EliteBoxOpen condition = quest.condition as AwakenMission.Condition.EliteBoxOpen;
			if (quest.questState != QuestState.ACCEPTED || condition == null)
			{
				continue;
			}
			if (string.IsNullOrEmpty(condition.BoxId) || condition.BoxId == boxSpName)
			{
				AdvanceAwakenQuest(quest, 1);
			}
		}
	}

	#endregion

	#region 가이드 미션

	// 가이드 미션 목록이나 진행이 바뀌면 부른다.
	public event System.Action onGuideMission;

	// 가이드 미션 완료 버튼 (있으면 튜토리얼이 치운다)
	public GameObject guideMissionComplete;

	/// <summary>
	/// 가이드 미션 진행을 서버에서 받아 정적 데이터 순서로 목록을 만들고, 끝내지 않은 첫 미션을 현재 미션으로 한다.
	/// </summary>
	public void SetGuideMissionData()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/GuideMissions", MessageData.Data(), OnGuideMissionList);
	}

	private void OnGuideMissionList(string response)
	{
		if (currentCharacterInfo == null)
		{
			return;
		}
		List<QuestStateModel> states = string.IsNullOrEmpty(response) ? new List<QuestStateModel>() : JsonMapper.ToObject<List<QuestStateModel>>(response);
		List<GuideMissionModel> list = new List<GuideMissionModel>();
		GuideMissionData data = SingletonMonoBehaviour<StaticDataManager>.Instance.guideMissionData;
		if (data != null && data.GuideMissionList != null)
		{
			foreach (GuideMission mission in data.GuideMissionList)
			{
				QuestStateModel state = states.Find(obj => obj.questId == mission.Id);
				GuideMissionModel model = state != null ? new GuideMissionModel(state) : new GuideMissionModel();
				model.guideMission = mission;
				list.Add(model);
			}
		}
		currentCharacterInfo.guideMissionModelList = list;
		currentCharacterInfo.currentGuidMission = list.Find(obj => !obj.isDone);
		UpdateGuideMission();
	}

	/// <summary>
	/// 현재 미션의 (보유 상태로 세는) 조건을 다시 센다.
	/// </summary>
	public void UpdateGuideMission()
	{
		GuideMissionModel mission = currentCharacterInfo == null ? null : currentCharacterInfo.currentGuidMission;
		if (mission != null && !mission.isDone && mission.guideMission != null && !mission.guideMission.CompleteCondition.IsNullOrEmpty())
		{
			int current = mission.current;
			mission.guideMission.CompleteCondition[0].IsDone(ref current);
			if (current > mission.current)
			{
				mission.current = current;
			}
		}
		UpdateGuideMissionComplete();
	}

	/// <summary>
	/// 진행이 바뀐 뒤: 목록을 보는 쪽에 알린다.
	/// </summary>
	public void UpdateGuideMissionComplete()
	{
		if (onGuideMission != null)
		{
			onGuideMission();
		}
	}

	/// <summary>
	/// 현재 미션의 목표를 채웠고 보상을 아직 받지 않았다.
	/// </summary>
	public bool IsGuideMissionNewMark
	{
		get
		{
			GuideMissionModel mission = currentCharacterInfo == null ? null : currentCharacterInfo.currentGuidMission;
			return mission != null && !mission.isDone && mission.guideMission != null && !mission.guideMission.CompleteCondition.IsNullOrEmpty()
				&& mission.current >= mission.guideMission.CompleteCondition[0].Max;
		}
	}

	/// <summary>
	/// 현재 미션을 끝내서 다음 미션으로 목록을 다시 받아야 한다.
	/// </summary>
	public bool IsGuideMissionRefresh()
	{
		GuideMissionModel mission = currentCharacterInfo == null ? null : currentCharacterInfo.currentGuidMission;
		return mission != null && mission.isDone;
	}

	#endregion

	#region 새 표시, 친구, 메일

	public bool IsNewMonthlyProduct = true;
	public bool IsNewSocketkey;

	public bool HaveNewSkill()
	{
		return currentCharacterInfo != null && currentCharacterInfo.skillContainer.IsExistNewSkill();
	}

	public bool HaveNewMail()
	{
		if (currentCharacterInfo == null)
		{
			return false;
		}
		MailContainer mail = currentCharacterInfo.mailContainer;
		return mail.accountNew || mail.characterNew || mail.staminaNew || mail.strikerNew;
	}

	/// <summary>
	/// 받은 친구 신청 가운데 친구 창에서 아직 보지 않은 것이 있다.
	/// </summary>
	public bool HaveNewFriendRequest()
	{
		if (currentCharacterInfo == null || currentCharacterInfo.friendContainer.friendApplyList == null)
		{
			return false;
		}
		List<FriendApplyModel> seen = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<List<FriendApplyModel>>(PlayerPrefsManager.NewReceivedFriendList);
		foreach (FriendApplyModel apply in currentCharacterInfo.friendContainer.friendApplyList)
		{
			if (!apply.deleted && (seen == null || !seen.Exists(obj => obj.id == apply.id)))
			{
				return true;
			}
		}
		return false;
	}

	public void UpdateFriendList()
	{
		if (currentCharacterInfo != null)
		{
			currentCharacterInfo.friendContainer.GetFriendList();
		}
	}

	#endregion

	#region 다른 화면으로 넘기는 표시

	public bool EnhanceMaxOpenMailBox;
	public bool showVipWindow;
	public bool showFriendWindow;
	public bool showGuildWar;
	public bool showMWRankChange;
	public bool showBRRankChange;
	public bool showSelectWorldRaidBoss;
	public bool showSelectTeamArenaMemeber;

	// 다른 캐릭터 정보에서 길드로 갈 때 보여 줄 길드
	public Guild moveCharacterGuildInfo;

	public int GuildWarSeason;

	public GuildTowerInfo guildTowerInfo = new GuildTowerInfo();

	#endregion

	#region 시즌 보상

	public RewardInfoModel RewardInfo = new RewardInfoModel();

	public event System.Action<RewardInfoModel> RewardInfoUpdated;

	/// <summary>
	/// 모드별 시즌 보상 상태를 받는다 (Reward/Info).
	/// </summary>
	public void UpdateRankingReward()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Reward/Info", MessageData.Data(), OnRewardInfo);
	}

	private void OnRewardInfo(string response)
	{
		if (string.IsNullOrEmpty(response))
		{
			return;
		}
		RewardInfoModel model = JsonMapper.ToObject<RewardInfoModel>(response);
		if (model.stageRewardInfo == null)
		{
			model.stageRewardInfo = new Dictionary<string, StageInfo>();
		}
		RewardInfo = model;
		if (RewardInfoUpdated != null)
		{
			RewardInfoUpdated(model);
		}
	}

	#endregion
}
