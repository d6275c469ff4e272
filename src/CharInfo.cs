using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using SecureTypeForUnity;
using StaticData;

/// <summary>
/// 계정이 가진 캐릭터 한 명의 정보 (로그인/캐릭터 선택/보상 후 서버가 준 CharacterModel 로 채운다).
/// PlayerManager.currentCharacterInfo 가 지금 플레이 중인 캐릭터.
/// </summary>
public class CharInfo
{
	public enum GuildWarRole
	{
		NotAssgined,
		Attacker,
		Defender,
		Both,
	}

	/// <summary>
	/// 배운 스킬 하나 (스킬 id 와 레벨). 서버 모델(CharacterModel.skillList 등)의 원소이기도 하다.
	/// </summary>
	[Serializable]
	public class Skill
	{
		public string skillId;
		public int skillLevel;

		public Skill()
		{
		}

		public Skill(string skillId, int skillLevel)
		{
			this.skillId = skillId;
			this.skillLevel = skillLevel;
		}

		// 직업 스킬 테이블에서 이 스킬의 정적 데이터 (마스터 스킬처럼 직업 테이블에 없으면 null)
		private StaticData.Skill FindStaticData()
		{
			StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
			CharInfo current = SingletonMonoBehaviour<PlayerManager>.IsInit ? SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo : null;
			if (current != null && data.skill.ContainKey(current.classTypeString) && data.skill[current.classTypeString].IsContain(skillId))
			{
				return data.skill[current.classTypeString][skillId];
			}
			foreach (SkillData skillData in data.skill.Values)
			{
				if (skillData != null && skillData.IsContain(skillId))
				{
					return skillData[skillId];
				}
			}
			return null;
		}

		/// <summary>
		/// 스킬 슬롯에 넣을 수 있는 스킬인지: 액티브 스킬만 (필살기는 EX 슬롯 전용이라 제외).
		/// </summary>
		public bool IsSkillSlotAvailable()
		{
			StaticData.Skill data = FindStaticData();
			return data != null && data.skillType == SkillBase.SkillType.ACTIVE && !data.isDeadlySkill;
		}

		/// <summary>
		/// 각성 (초월 각성 포함) 스킬인지.
		/// </summary>
		public bool IsAwaken
		{
			get
			{
				StaticData.Skill data = FindStaticData();
				return data != null && (data.isAwakeningSkill || data.isSuperAwakeningSkill);
			}
		}
	}

	public string id;
	public string name;

	private ClassData.ClassType _classType = ClassData.ClassType.None;
	public ClassData.ClassType classType
	{
		get { return _classType; }
		set
		{
			_classType = value;
			// 스킬 컨테이너는 전투력 계수를 직업 스킬 테이블로 계산한다.
			skillContainer.classType = value;
		}
	}

	public string classTypeString
	{
		get { return _classType.ToString(); }
	}

	public ClassData classData
	{
		get
		{
			StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
			return data.ClassInfo.ContainKey(classTypeString) ? data.ClassInfo[classTypeString] : null;
		}
	}

	public bool isAwakened
	{
		get { return classData != null && classData.isAwakened; }
	}

	public bool isSuperAwakened
	{
		get { return classData != null && classData.isSuperAwakened; }
	}

	/// <summary>
	/// 아직 각성하지 않았고 이 직업의 각성 직업(+100)이 있다.
	/// </summary>
	public bool isAwakenable
	{
		get
		{
			return !isAwakened && !isSuperAwakened
				&& SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo.ContainKey(((ClassData.ClassType)((int)_classType + 100)).ToString());
		}
	}

	/// <summary>
	/// 각성한 직업이고 초월 각성 직업(+200)이 있으면 초월 각성 버튼을 보인다.
	/// </summary>
	public bool isSuperAwakenIconActive
	{
		get
		{
			if (!isAwakened || isSuperAwakened)
			{
				return false;
			}
			ClassData.ClassType superType = (ClassData.ClassType)((int)_classType % 100 + 200);
			return Enum.IsDefined(typeof(ClassData.ClassType), superType)
				&& SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo.ContainKey(superType.ToString());
		}
	}

	public SecureInt level = 0;
	public SecureInt exp = 0;
	public SecureInt gold = 0;
	public int order;

	// 전투력이 바뀌면 알린다 (PlayerPowerUpdateHandler)
	public event Action<int> powerUpdated;
	private SecureInt _power = 0;
	public SecureInt power
	{
		get { return _power; }
		set
		{
			bool changed = (int)_power != (int)value;
			_power = value;
			if (changed && powerUpdated != null)
			{
				powerUpdated((int)value);
			}
		}
	}

	public int stamina;
	public int staminaMax = Constants.DEFAULT_STAMINA_MAX;
	public long nextStaminaUpdateTime;
	public int monsterWaveCount;
	public int teamArenaCount;
	// 복수전 횟수는 복수전 입장권 (ARENA_REVENGE_TICKET) 으로 가진다
	public int arenaRevengeCount
	{
		get { return SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_ARENA_REVENGE_TICKET_STRING); }
	}
	public int rivalBattleCount;
	public int meteorSet;
	public int gambleBoxLevel;
	public int gambleBoxExp;

	// 입장권 최대치: 기본값에 VIP 레벨 보너스를 더한다
	public int monsterWaveMax
	{
		get { return Constants.DEFAULT_MONSTERWAVE_MAX + (VipData == null ? 0 : VipData.AddMonsterWaveMax); }
	}

	public int arenaMax
	{
		get { return Constants.DEFAULT_ARENA_MAX + (VipData == null ? 0 : VipData.AddArenaMax); }
	}

	public int teamArenaMax
	{
		get { return Constants.DEFAULT_TEAM_ARENA_MAX + (VipData == null ? 0 : VipData.AddTeamArenaMax); }
	}

	private static VipData VipData
	{
		get
		{
			VipStaticData vip = SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData;
			int vipLevel = SingletonMonoBehaviour<AccountManager>.IsInit ? (int)SingletonMonoBehaviour<AccountManager>.Instance.vipLevel : 0;
			if (vip == null || vip.VipDataList == null || vipLevel < 0 || vipLevel >= vip.VipDataList.Count)
			{
				return null;
			}
			return vip.VipDataList[vipLevel];
		}
	}

	/// <summary>
	/// 초월 각성 포인트: 캐릭터 티켓 인벤토리에 지금 가진 SUPER_AWAKENING_POINT 수 (미션 보상은 인벤토리만 갱신한다).
	/// </summary>
	public int superAwakenMissionPoint
	{
		get { return SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(Constants.ITEM_SUPER_AWAKENING_POINT); }
	}

	public List<InventoryModel> inventory = new List<InventoryModel>();
	public SkillContainer skillContainer = new SkillContainer();
	public GuildMember guildMember;
	public List<GuildTowerModel> guildTowerList = new List<GuildTowerModel>();
	public List<SeasonClassInfoModel> seasonClassList = new List<SeasonClassInfoModel>();

	public GuildController guildController = new GuildController();
	public FriendContainer friendContainer = new FriendContainer();
	public MailContainer mailContainer = new MailContainer();

	public GuildWarRole guildWarRole = GuildWarRole.NotAssgined;
	public DateTime lastUpdadtedGuildWar = DateTime.MinValue;

	// 스테이지에서 쓸 수 있는 버프 (PlayerManager.InitStageBuff 가 버프 인벤토리로 채운다)
	public List<BuffItem> buffItemList = new List<BuffItem>();

	// 가이드 미션 (PlayerManager.SetGuideMissionData 가 채운다)
	public List<GuideMissionModel> guideMissionModelList = new List<GuideMissionModel>();
	public GuideMissionModel currentGuidMission;

	public LevelUpPackageInfoModel levelUpPackageInfoModel;
	public PowerUpPackageInfoModel powerUpPackageInfoModel1;
	public PowerUpPackageInfoModel powerUpPackageInfoModel2;

	// 시련의 탑: 층별 클리어 여부와 도달한 최고 층
	public List<bool> physicalTowerFloorFlags = new List<bool>();
	public List<bool> magicalTowerFloorFlags = new List<bool>();
	public int physicalTowerMaxFloor;
	public int magicalTowerMaxFloor;

	/// <summary>
	/// 지금 스태미나: 최대치 아래면 다음 충전 시각(nextStaminaUpdateTime, ms)이 지날 때마다 하나씩 찬 것으로 센다.
	/// </summary>
	public int getStaminaUpdatedTime()
	{
		if (stamina >= staminaMax || nextStaminaUpdateTime <= 0)
		{
			return stamina;
		}
		long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		if (now < nextStaminaUpdateTime)
		{
			return stamina;
		}
		// 충전 간격은 StaminaController 와 같다: 메인/서브 캐릭터 4분, 그 밖에는 10분
		long interval = order >= GameUtilManager.MAIN_CHARACTER_ORDER ? 240000 : 600000;
		long charged = 1 + (now - nextStaminaUpdateTime) / interval;
		return (int)Math.Min(staminaMax, stamina + charged);
	}

	/// <summary>
	/// 계정 캐릭터 목록에 넣어 둘 사본. 목록(인벤토리, 길드 타워, 시즌 직업)은 새 목록으로 복사한다.
	/// </summary>
	public CharInfo Clone()
	{
		CharInfo clone = (CharInfo)MemberwiseClone();
		clone.powerUpdated = null;
		clone.inventory = new List<InventoryModel>(inventory);
		clone.guildTowerList = new List<GuildTowerModel>(guildTowerList);
		clone.seasonClassList = seasonClassList == null ? null : new List<SeasonClassInfoModel>(seasonClassList);
		clone.buffItemList = new List<BuffItem>(buffItemList);
		clone.guideMissionModelList = new List<GuideMissionModel>(guideMissionModelList);
		return clone;
	}
}
