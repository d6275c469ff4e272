/// <summary>
/// Holds one awakening mission's condition, progress and rewards, and turns them into a localized
/// progress line. GetAwakenQuestString tests the condition against each known condition type in
/// turn. For the first type that matches, it reads that type's target fields and hands them, with
/// currentCount, to one private formatter. Each formatter builds localization keys, often from enum
/// member names, and picks one template depending on which optional fields are set. It then fills
/// that template with string.Format. Several formatters share the UIStringBuilder singleton's
/// buffer, so each one sets its length to zero before appending to it.
/// </summary>
public class AwakenQuest
{
	/// <summary>
	/// Decides which formatter GetAwakenQuestString uses. A null condition, or one of a type not
	/// tested there, yields an empty string.
	/// </summary>
	public StaticData.AwakenMission.Condition.Base condition;
	public StaticData.AwakenMissionData.MissionType missionType;
	public string questId;
	public StaticData.QuestState questState;
	/// <summary>
	/// Progress is stored as a float. Every formatter except the status one receives it truncated
	/// to long, so 2.9 is shown as 2.
	/// </summary>
	public float currentCount;
	public System.Collections.Generic.List<Lobby.Inventory.SlotData> rewardItemList = new System.Collections.Generic.List<Lobby.Inventory.SlotData>();
	/// <summary>
	/// AwakenQuestListContents shows and checks this cost for instant completion. A negative value
	/// there switches the row to the incomplete cash button.
	/// </summary>
	public int immediatelyCompleteCash;

	public string GetAwakenQuestString()
	{
		// Stays empty when condition is null or no branch below matches, because an is-test on
		// null is false.
		string result = string.Empty;
		// The type tests run in this order, and the first one that matches wins.
		if (this.condition is StaticData.AwakenMission.Condition.StageClear)
		{
			StaticData.AwakenMission.Condition.StageClear stageClear = this.condition as StaticData.AwakenMission.Condition.StageClear;
			// Both counts are cast to long here, so fractional progress or targets lose their
			// fraction before formatting.
			result = this.getStageClearString(stageClear.StageId, stageClear.Difficulty, stageClear.UseRevival, (long)this.currentCount, (long)stageClear.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.EliteStageClear)
		{
			StaticData.AwakenMission.Condition.EliteStageClear eliteStageClear = this.condition as StaticData.AwakenMission.Condition.EliteStageClear;
			result = this.getEliteStageClearString(eliteStageClear.StageId, (long)this.currentCount, (long)eliteStageClear.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.EliteStageClearCount)
		{
			StaticData.AwakenMission.Condition.EliteStageClearCount eliteStageClearCount = this.condition as StaticData.AwakenMission.Condition.EliteStageClearCount;
			// Passing an empty id forces getEliteStageClearString to use its all-elite-stages
			// wording, which needs no stage id.
			result = this.getEliteStageClearString(string.Empty, (long)this.currentCount, (long)eliteStageClearCount.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.EliteBoxOpen)
		{
			StaticData.AwakenMission.Condition.EliteBoxOpen eliteBoxOpen = this.condition as StaticData.AwakenMission.Condition.EliteBoxOpen;
			result = this.getEliteBoxOpenString(eliteBoxOpen.BoxId, (long)this.currentCount, (long)eliteBoxOpen.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.ArenaWin)
		{
			StaticData.AwakenMission.Condition.ArenaWin arenaWin = this.condition as StaticData.AwakenMission.Condition.ArenaWin;
			result = this.getArenaWinString(arenaWin.ClassType, arenaWin.OpponentType, (long)this.currentCount, (long)arenaWin.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.TeamArenaWin)
		{
			StaticData.AwakenMission.Condition.TeamArenaWin teamArenaWin = this.condition as StaticData.AwakenMission.Condition.TeamArenaWin;
			result = this.getTeamArenaWinString((long)this.currentCount, (long)teamArenaWin.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.Equipment)
		{
			StaticData.AwakenMission.Condition.Equipment equipment = this.condition as StaticData.AwakenMission.Condition.Equipment;
			result = this.getEquipmentString(equipment.Part, equipment.Grade, equipment.EnhancementLevel, (long)this.currentCount, (long)equipment.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.EquipExSuperiorLevel)
		{
			StaticData.AwakenMission.Condition.EquipExSuperiorLevel equipExSuperiorLevel = this.condition as StaticData.AwakenMission.Condition.EquipExSuperiorLevel;
			result = this.getEquipExSuperiorLevel(equipExSuperiorLevel.MinimumExLevel, (long)this.currentCount, (long)equipExSuperiorLevel.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.GemCrafting)
		{
			StaticData.AwakenMission.Condition.GemCrafting gemCrafting = this.condition as StaticData.AwakenMission.Condition.GemCrafting;
			result = this.getGemCraftingString(gemCrafting.MinimumGemCraftingLevel, (long)this.currentCount, (long)gemCrafting.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.MonsterWavePoint)
		{
			StaticData.AwakenMission.Condition.MonsterWavePoint monsterWavePoint = this.condition as StaticData.AwakenMission.Condition.MonsterWavePoint;
			result = this.getMonsterWavePointString((long)this.currentCount, (long)monsterWavePoint.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.MonsterWaveClear)
		{
			StaticData.AwakenMission.Condition.MonsterWaveClear monsterWaveClear = this.condition as StaticData.AwakenMission.Condition.MonsterWaveClear;
			// MwId goes into the parameter named difficulty, where it becomes the middle part of a
			// Stage.<id>.Name key.
			result = this.getMonsterWaveClearString(monsterWaveClear.MwId, monsterWaveClear.KillCount, (long)this.currentCount, (long)monsterWaveClear.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.WorldRaidPoint)
		{
			StaticData.AwakenMission.Condition.WorldRaidPoint worldRaidPoint = this.condition as StaticData.AwakenMission.Condition.WorldRaidPoint;
			result = this.getWorldRaidPointString((long)this.currentCount, (long)worldRaidPoint.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.Gamble)
		{
			StaticData.AwakenMission.Condition.Gamble gamble = this.condition as StaticData.AwakenMission.Condition.Gamble;
			result = this.getGambleString(gamble.GambleBoxId, (long)this.currentCount, (long)gamble.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.AchievePower)
		{
			StaticData.AwakenMission.Condition.AchievePower achievePower = this.condition as StaticData.AwakenMission.Condition.AchievePower;
			result = this.getAchievePowerString((long)this.currentCount, (long)achievePower.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.AchieveStatus)
		{
			StaticData.AwakenMission.Condition.AchieveStatus achieveStatus = this.condition as StaticData.AwakenMission.Condition.AchieveStatus;
			// Only this branch keeps currentCount and Value as floats. getAchieveStatusString
			// scales some of them by 100 and rounds to two decimals, so a truncation to long here
			// would lose rate values below 1.
			result = this.getAchieveStatusString(achieveStatus.StatusName, this.currentCount, achieveStatus.Value);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.MonsterKill)
		{
			StaticData.AwakenMission.Condition.MonsterKill monsterKill = this.condition as StaticData.AwakenMission.Condition.MonsterKill;
			result = this.getMonsterKillString(monsterKill.StageType, monsterKill.NpcType, (long)this.currentCount, (long)monsterKill.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.ExpGain)
		{
			StaticData.AwakenMission.Condition.ExpGain expGain = this.condition as StaticData.AwakenMission.Condition.ExpGain;
			result = this.getExpGainString((long)this.currentCount, (long)expGain.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.AwakenSkillLevelup)
		{
			StaticData.AwakenMission.Condition.AwakenSkillLevelup awakenSkillLevelup = this.condition as StaticData.AwakenMission.Condition.AwakenSkillLevelup;
			result = this.getAwakenSkillString(awakenSkillLevelup.MinimumSkillLevel, (long)this.currentCount, (long)awakenSkillLevelup.Count);
		}
		else if (this.condition is StaticData.AwakenMission.Condition.TowerTrialClear)
		{
			StaticData.AwakenMission.Condition.TowerTrialClear towerTrialClear = this.condition as StaticData.AwakenMission.Condition.TowerTrialClear;
			result = this.getTowerTrialClearString(towerTrialClear.MinimumTowerFloor, (long)this.currentCount, (long)towerTrialClear.Count);
		}
		return result;
	}

	/// <summary>
	/// Chooses one of eight templates from three flags: whether a stage id is given, whether
	/// difficulty is not NULL, and UseRevival. For example, an id with difficulty NULL and no
	/// revival selects StageClear3, with {0}=stage name, {1}=maxCount and {2}=currentCount. Every
	/// template here receives maxCount before currentCount.
	/// </summary>
	private string getStageClearString(string stageId, StageData.StageDifficultyType difficulty, bool UseRevival, long currentCount, long maxCount)
	{
		string format = string.Empty;
		string str = string.Empty;
		// The shared buffer is cleared first because other formatters leave their own keys in it.
		global::System.Text.StringBuilder buffer = global::SingletonMonoBehaviour<global::UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		buffer.Append("UI.Common.");
		// Appends the enum member name, so a member named X gives the key UI.Common.X. For NULL
		// the key is still built but no branch uses it.
		buffer.Append(difficulty);
		if (!string.IsNullOrEmpty(stageId))
		{
			// Runs only for a non-empty id, so the branches without a stage never read stageInfo.
			str = (string)global::SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo[stageId].Name;
		}
		if (!string.IsNullOrEmpty(stageId) && difficulty != StageData.StageDifficultyType.NULL && !UseRevival)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.StageClear1"), new object[]
			{
				str,
				global::Locale.Locale.Localize(buffer.ToString()),
				maxCount,
				currentCount
			});
		}
		else if (!string.IsNullOrEmpty(stageId) && difficulty != StageData.StageDifficultyType.NULL && UseRevival)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.StageClear2"), new object[]
			{
				str,
				global::Locale.Locale.Localize(buffer.ToString()),
				maxCount,
				currentCount
			});
		}
		else if (!string.IsNullOrEmpty(stageId) && difficulty == StageData.StageDifficultyType.NULL && !UseRevival)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.StageClear3"), str, maxCount, currentCount);
		}
		else if (!string.IsNullOrEmpty(stageId) && difficulty == StageData.StageDifficultyType.NULL && UseRevival)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.StageClear4"), str, maxCount, currentCount);
		}
		else if (string.IsNullOrEmpty(stageId) && difficulty != StageData.StageDifficultyType.NULL && !UseRevival)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.StageClear5"), global::Locale.Locale.Localize(buffer.ToString()), maxCount, currentCount);
		}
		else if (string.IsNullOrEmpty(stageId) && difficulty != StageData.StageDifficultyType.NULL && UseRevival)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.StageClear6"), global::Locale.Locale.Localize(buffer.ToString()), maxCount, currentCount);
		}
		else if (string.IsNullOrEmpty(stageId) && difficulty == StageData.StageDifficultyType.NULL && !UseRevival)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.StageClear7"), maxCount, currentCount);
		}
		else if (string.IsNullOrEmpty(stageId) && difficulty == StageData.StageDifficultyType.NULL && UseRevival)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.StageClear8"), maxCount, currentCount);
		}
		return format;
	}

	/// <summary>
	/// An empty id gives the all-stages text, filled with maxCount then currentCount. Otherwise the
	/// single-stage text gets an id suffix, then currentCount, then maxCount.
	/// </summary>
	private string getEliteStageClearString(string stageId, long currentCount, long maxCount)
	{
		if (string.IsNullOrEmpty(stageId))
		{
			return string.Format(global::Locale.Locale.Localize("UI.GuideMission.Condition.StageEliteAll.Clear"), maxCount, currentCount);
		}
		string[] idParts = stageId.Split(new char[]
		{
			'_'
		});
		// Takes the last underscore-separated segment; an id without '_' uses the whole id.
		string lastPart = idParts[idParts.Length - 1];
		// Drops the segment's first two characters, so a_b_xy07 yields 07. A last segment shorter
		// than two characters makes Substring throw ArgumentOutOfRangeException.
		return string.Format(global::Locale.Locale.Localize("UI.GuideMission.Condition.StageElite.Clear"), lastPart.Substring(2), currentCount, maxCount);
	}

	private string getEliteBoxOpenString(string boxId, long currentCount, long maxCount)
	{
		// The box name key is UI.Dictionary. followed by the id; a null id concatenates as
		// nothing. Counts go current first, then max.
		return string.Format(global::Locale.Locale.Localize("UI.GuideMission.Condition.EliteBox.Open"), global::Locale.Locale.Localize("UI.Dictionary." + boxId), currentCount, maxCount);
	}

	/// <summary>
	/// Chooses among four templates by whether classType is None and whether the opponent type is
	/// NONE. With both set, ArenaWin1 gets the class text, the opponent text, maxCount and
	/// currentCount.
	/// </summary>
	private string getArenaWinString(StaticData.ClassData.ClassType classType, StaticData.AwakenMission.Condition.ArenaWin.ArenaOpponentType difficulty, long currentCount, long maxCount)
	{
		string format = string.Empty;
		// Uses two new builders instead of the shared buffer, because ArenaWin1 needs both keys at
		// the same time.
		global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder();
		stringBuilder.Length = 0;
		stringBuilder.Append("UI.Arena.");
		stringBuilder.Append(difficulty);
		global::System.Text.StringBuilder stringBuilder2 = new global::System.Text.StringBuilder();
		stringBuilder2.Length = 0;
		stringBuilder2.Append("UI.Class.");
		// The key is UI.Class. plus the class member name. It is only localized when classType is
		// not None.
		stringBuilder2.Append(classType);
		if (classType != StaticData.ClassData.ClassType.None && difficulty != StaticData.AwakenMission.Condition.ArenaWin.ArenaOpponentType.NONE)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.ArenaWin1"), new object[]
			{
				global::Locale.Locale.Localize(stringBuilder2.ToString()),
				global::Locale.Locale.Localize(stringBuilder.ToString()),
				maxCount,
				currentCount
			});
		}
		else if (classType != StaticData.ClassData.ClassType.None && difficulty == StaticData.AwakenMission.Condition.ArenaWin.ArenaOpponentType.NONE)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.ArenaWin2"), global::Locale.Locale.Localize(stringBuilder2.ToString()), maxCount, currentCount);
		}
		else if (classType == StaticData.ClassData.ClassType.None && difficulty != StaticData.AwakenMission.Condition.ArenaWin.ArenaOpponentType.NONE)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.ArenaWin3"), global::Locale.Locale.Localize(stringBuilder.ToString()), maxCount, currentCount);
		}
		else if (classType == StaticData.ClassData.ClassType.None && difficulty == StaticData.AwakenMission.Condition.ArenaWin.ArenaOpponentType.NONE)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.ArenaWin4"), maxCount, currentCount);
		}
		return format;
	}

	private string getTeamArenaWinString(long currentCount, long maxCount)
	{
		// Current comes before max here, unlike the Awaken.Quest templates.
		return string.Format(global::Locale.Locale.Localize("UI.GuideMission.Condition.TeamArena.Clear"), currentCount, maxCount);
	}

	/// <summary>
	/// A part of NONE chooses from grade (Low or not) and enhancement (above 0 or not). SOCKET
	/// with enhancement above 0 gives text 5. Every other case returns empty.
	/// </summary>
	private string getEquipmentString(StaticData.ItemData.Equip.PartType part, StaticData.ItemData.ItemGrade grade, int enhancementLevel, long currentCount, long maxCount)
	{
		string format = string.Empty;
		// The UI.ItemGrade. key is built even when part is SOCKET, where no template reads it.
		global::System.Text.StringBuilder buffer = global::SingletonMonoBehaviour<global::UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		buffer.Append("UI.ItemGrade.");
		buffer.Append(grade);
		if (part == StaticData.ItemData.Equip.PartType.NONE)
		{
			// Example: a grade other than Low with enhancementLevel 3 selects Equipment1, with
			// {0}=3, {1}=grade text, {2}=maxCount and {3}=currentCount.
			if (grade != StaticData.ItemData.ItemGrade.Low && enhancementLevel > 0)
			{
				format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.Equipment1"), new object[]
				{
					enhancementLevel,
					global::Locale.Locale.Localize(buffer.ToString()),
					maxCount,
					currentCount
				});
			}
			else if (grade != StaticData.ItemData.ItemGrade.Low && enhancementLevel <= 0)
			{
				format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.Equipment2"), global::Locale.Locale.Localize(buffer.ToString()), maxCount, currentCount);
			}
			else if (grade == StaticData.ItemData.ItemGrade.Low && enhancementLevel > 0)
			{
				format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.Equipment3"), enhancementLevel, maxCount, currentCount);
			}
			else if (grade == StaticData.ItemData.ItemGrade.Low && enhancementLevel <= 0)
			{
				format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.Equipment4"), maxCount, currentCount);
			}
		}
		else if (part == StaticData.ItemData.Equip.PartType.SOCKET && enhancementLevel > 0)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.Equipment5"), enhancementLevel, maxCount, currentCount);
		}
		return format;
	}

	private string getEquipExSuperiorLevel(int exLevel, long currentCount, long maxCount)
	{
		// Fills exLevel, currentCount and maxCount in that order.
		return string.Format(global::Locale.Locale.Localize("UI.GuideMission.Condition.Equip.ExSuperiorLevel"), exLevel, currentCount, maxCount);
	}

	private string getGemCraftingString(int gemCraftingLevel, long currentCount, long maxCount)
	{
		// Same order as the ex-level text: the required crafting level, then current, then max.
		return string.Format(global::Locale.Locale.Localize("UI.GuideMission.Condition.GemCrafting.Equip"), gemCraftingLevel, currentCount, maxCount);
	}

	private string getMonsterWavePointString(long currentCount, long maxCount)
	{
		// Both counts go through Locale.GetFormattedNumber instead of being passed raw, max first.
		return string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterWavePoint"), global::Locale.Locale.GetFormattedNumber(maxCount), global::Locale.Locale.GetFormattedNumber(currentCount));
	}

	private string getMonsterWaveClearString(string difficulty, int killCount, long currentCount, long maxCount)
	{
		string format = string.Empty;
		global::System.Text.StringBuilder buffer = global::SingletonMonoBehaviour<global::UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		// Builds Stage.<id>.Name from the MwId passed in as difficulty.
		buffer.Append("Stage.");
		buffer.Append(difficulty);
		buffer.Append(".Name");
		// A killCount of 0 still counts as given; only a negative value drops it. For example, a
		// set id with killCount -1 selects MonsterWaveClear2.
		if (!string.IsNullOrEmpty(difficulty) && killCount >= 0)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterWaveClear1"), new object[]
			{
				global::Locale.Locale.Localize(buffer.ToString()),
				killCount,
				maxCount,
				currentCount
			});
		}
		else if (!string.IsNullOrEmpty(difficulty) && killCount < 0)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterWaveClear2"), global::Locale.Locale.Localize(buffer.ToString()), maxCount, currentCount);
		}
		else if (string.IsNullOrEmpty(difficulty) && killCount >= 0)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterWaveClear3"), killCount, maxCount, currentCount);
		}
		else if (string.IsNullOrEmpty(difficulty) && killCount < 0)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterWaveClear4"), maxCount, currentCount);
		}
		return format;
	}

	private string getWorldRaidPointString(long currentCount, long maxCount)
	{
		// Formats the same way as the monster wave points: formatted max, then formatted current.
		return string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.WorldRaidPoint"), global::Locale.Locale.GetFormattedNumber(maxCount), global::Locale.Locale.GetFormattedNumber(currentCount));
	}

	private string getGambleString(string gambleBoxId, long currentCount, long maxCount)
	{
		string result = string.Empty;
		// A non-empty box id selects Gamble1 with the name from UI.GambleBox.boxName.<id>.
		// Otherwise Gamble2 is used with counts only.
		if (!string.IsNullOrEmpty(gambleBoxId))
		{
			global::System.Text.StringBuilder buffer = global::SingletonMonoBehaviour<global::UIStringBuilder>.Instance.buffer;
			buffer.Length = 0;
			buffer.Append("UI.GambleBox.boxName.");
			buffer.Append(gambleBoxId);
			result = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.Gamble1"), global::Locale.Locale.Localize(buffer.ToString()), maxCount, currentCount);
		}
		else
		{
			result = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.Gamble2"), maxCount, currentCount);
		}
		return result;
	}

	private string getAchievePowerString(long currentCount, long maxCount)
	{
		// Power values are passed raw, max then current, with no number formatting.
		return string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.AchievePower"), maxCount, currentCount);
	}

	private string getAchieveStatusString(StaticData.ItemIdentify.StatusType statusType, float currentCount, float maxCount)
	{
		string arg = string.Empty;
		// These six status types are treated as rates. The goal is shown as a percent, so maxCount
		// 0.125 gives the arg 12.5%, and both counts are multiplied by 100 for {2} and {3}.
		if (statusType == StaticData.ItemIdentify.StatusType.AttackDamage || statusType == StaticData.ItemIdentify.StatusType.ReceivingDamageReduction || statusType == StaticData.ItemIdentify.StatusType.PTAttackPowerRate || statusType == StaticData.ItemIdentify.StatusType.PTDamageReductionRate || statusType == StaticData.ItemIdentify.StatusType.MTAttackPowerRate || statusType == StaticData.ItemIdentify.StatusType.MTDamageReductionRate)
		{
			global::System.Text.StringBuilder buffer = global::SingletonMonoBehaviour<global::UIStringBuilder>.Instance.buffer;
			buffer.Length = 0;
			buffer.Append(System.Math.Round((double)(maxCount * 100f), 2));
			buffer.Append("%");
			// arg is copied out of the shared buffer here, before the buffer is cleared again
			// below for the status key.
			arg = buffer.ToString();
			currentCount *= 100f;
			maxCount *= 100f;
		}
		else
		{
			// Other statuses round to whole numbers using Math.Round's default round-half-to-even
			// rule, so 2.5 becomes 2 and 3.5 becomes 4.
			currentCount = (float)System.Math.Round((double)currentCount);
			arg = System.Math.Round((double)maxCount).ToString();
		}
		global::System.Text.StringBuilder buffer2 = global::SingletonMonoBehaviour<global::UIStringBuilder>.Instance.buffer;
		buffer2.Length = 0;
		buffer2.Append("UI.Status.");
		buffer2.Append(statusType);
		// The two-decimal rounding only changes values in the rate case; the other values are
		// already whole.
		return string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.AchieveStatus"), new object[]
		{
			global::Locale.Locale.Localize(buffer2.ToString()),
			arg,
			System.Math.Round((double)currentCount, 2),
			System.Math.Round((double)maxCount, 2)
		});
	}

	/// <summary>
	/// Same four-way choice as getArenaWinString, based on stageType None and npcType NULL. The
	/// keys are UI.Lobby.Awaken.Quest. plus the stage type name and Npc.Rank. plus the rank name.
	/// </summary>
	private string getMonsterKillString(StaticData.AwakenMission.Condition.MonsterKill.StageTypeEnum stageType, StaticData.NpcData.NPCRankType npcType, long currentCount, long maxCount)
	{
		string format = string.Empty;
		global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder();
		stringBuilder.Length = 0;
		stringBuilder.Append("UI.Lobby.Awaken.Quest.");
		stringBuilder.Append(stageType);
		global::System.Text.StringBuilder stringBuilder2 = new global::System.Text.StringBuilder();
		stringBuilder2.Length = 0;
		stringBuilder2.Append("Npc.Rank.");
		stringBuilder2.Append(npcType);
		if (stageType != StaticData.AwakenMission.Condition.MonsterKill.StageTypeEnum.None && npcType != StaticData.NpcData.NPCRankType.NULL)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterKill1"), new object[]
			{
				global::Locale.Locale.Localize(stringBuilder.ToString()),
				global::Locale.Locale.Localize(stringBuilder2.ToString()),
				maxCount,
				currentCount
			});
		}
		else if (stageType != StaticData.AwakenMission.Condition.MonsterKill.StageTypeEnum.None && npcType == StaticData.NpcData.NPCRankType.NULL)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterKill2"), global::Locale.Locale.Localize(stringBuilder.ToString()), maxCount, currentCount);
		}
		else if (stageType == StaticData.AwakenMission.Condition.MonsterKill.StageTypeEnum.None && npcType != StaticData.NpcData.NPCRankType.NULL)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterKill3"), global::Locale.Locale.Localize(stringBuilder2.ToString()), maxCount, currentCount);
		}
		else if (stageType == StaticData.AwakenMission.Condition.MonsterKill.StageTypeEnum.None && npcType == StaticData.NpcData.NPCRankType.NULL)
		{
			format = string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.MonsterKill4"), maxCount, currentCount);
		}
		return format;
	}

	private string getExpGainString(long currentCount, long maxCount)
	{
		// Experience counts are formatted through GetFormattedNumber, max first, like the point
		// formatters.
		return string.Format(global::Locale.Locale.Localize("UI.Lobby.Awaken.Quest.ExpGain"), global::Locale.Locale.GetFormattedNumber(maxCount), global::Locale.Locale.GetFormattedNumber(currentCount));
	}

	private string getAwakenSkillString(int minimumSkillLevel, long currentCount, long maxCount)
	{
		// Fills the minimum skill level first, then current, then max.
		return string.Format(global::Locale.Locale.Localize("UI.GuideMission.Condition.AwakenSkill"), minimumSkillLevel, currentCount, maxCount);
	}

	private string getTowerTrialClearString(int minimumTowerFloor, long currentCount, long maxCount)
	{
		// Order is max, current, then floor; the floor comes last here, unlike the other
		// level-based formatters where the level comes first.
		return string.Format(global::Locale.Locale.Localize("UI.GuideMission.Condition.TowerTrial.Clear"), maxCount, currentCount, minimumTowerFloor);
	}
}
