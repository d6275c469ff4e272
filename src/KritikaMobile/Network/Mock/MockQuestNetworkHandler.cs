using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers quest routes offline from the mock character: the daily quest list for the
	/// character's level, accept, give up and complete. Quest states are kept per character in
	/// MockDatabase.modeRecords. A refused request answers with one of the error codes below.
	/// </summary>
	public class MockQuestNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		// 완료를 거절하는 코드: 없는 퀘스트, 이미 보상을 받았다, 조건을 채우지 않았다 (가이드 미션은 앞의 미션부터), 캐시가 모자란다
		public const int ErrorNoQuest = 20401;
		public const int ErrorAlreadyCompleted = 20402;
		public const int ErrorNotCompletable = 20403;
		public const int ErrorNotEnoughCash = 20022;

		// 캐릭터 id -> 퀘스트 id -> 상태
		private static Dictionary<string, Dictionary<string, QuestStateModel>> questStates { get { return MockDatabase.Instance.modeRecords.questStates; } }

		public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/quest/get/sub"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/get/sub", url);
				if (character == null) return true;

				// 캐릭터 레벨에 맞는 일일 퀘스트 (수락 범위 안의 퀘스트)
				List<QuestStateModel> list = new List<QuestStateModel>();
				foreach (QuestData quest in StaticDataManager.Instance.questInfo.Values)
				{
					if (quest.CommonCondition == null) continue;
					if (character.level < quest.CommonCondition.AcceptMinLevel || character.level > quest.CommonCondition.AcceptMaxLevel) continue;
					list.Add(GetState(character.id, quest.Id, QuestCategory.SUB));
				}
				onResponse(JsonMapper.ToJson(list));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/quest/get/guide"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/get/guide", url);
				if (character == null) return true;

				// 가이드 미션마다 (정적 데이터 순서) 캐릭터의 진행 상태
				List<QuestStateModel> list = new List<QuestStateModel>();
				GuideMissionData guide = StaticDataManager.Instance.guideMissionData;
				if (guide != null && guide.GuideMissionList != null)
				{
					foreach (GuideMission mission in guide.GuideMissionList)
					{
						list.Add(GetState(character.id, mission.Id, QuestCategory.SUB));
					}
				}
				onResponse(JsonMapper.ToJson(list));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/quest/accept"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/accept", url);
				string questId = hashTbl["QuestId"] as string;
				if (character == null || string.IsNullOrEmpty(questId)) return true;

				QuestCategory category = hashTbl["QuestType"] == null ? QuestCategory.MAIN : (QuestCategory)System.Convert.ToInt32(hashTbl["QuestType"]);
				QuestStateModel state = GetState(character.id, questId, category);
				if (state.questStatus == (int)QuestState.COMPLETED)
				{
					MockItemNetworkHandler.Refuse(onError, ErrorAlreadyCompleted, "completed " + questId);
					return true;
				}
				state.questStatus = (int)QuestState.ACCEPTED;
				onResponse(JsonMapper.ToJson(state));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/quest/cancel"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/cancel", url);
				string questId = hashTbl["QuestId"] as string;
				if (character == null || string.IsNullOrEmpty(questId)) return true;

				QuestStateModel state = GetState(character.id, questId, QuestCategory.MAIN);
				if (state.questStatus == (int)QuestState.COMPLETED)
				{
					MockItemNetworkHandler.Refuse(onError, ErrorAlreadyCompleted, "completed " + questId);
					return true;
				}
				state.questStatus = (int)QuestState.ACCEPTABLE;
				state.count = 0;
				onResponse(JsonMapper.ToJson(state));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/quest/complete"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/complete", url);
				string questId = hashTbl["QuestId"] as string;
				if (character == null || string.IsNullOrEmpty(questId)) return true;

				QuestStateModel state = GetState(character.id, questId, QuestCategory.SUB);
				// 보상은 한 번만 준다.
				if (state.questStatus == (int)QuestState.COMPLETED)
				{
					MockItemNetworkHandler.Refuse(onError, ErrorAlreadyCompleted, "completed " + questId);
					return true;
				}
				int refusal = CheckCompletable(character, questId, state);
				if (refusal != 0)
				{
					MockItemNetworkHandler.Refuse(onError, refusal, "not completable " + questId);
					return true;
				}
				if (!GiveQuestReward(character, questId, hashTbl, out QuestCompleteModel result))
				{
					MockItemNetworkHandler.Refuse(onError, ErrorNotEnoughCash, "cash " + questId);
					return true;
				}

				state.questStatus = (int)QuestState.COMPLETED;
				onResponse(JsonMapper.ToJson(result));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/quest/get/awaken"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/get/awaken", url);
				if (character == null) return true;
				onResponse(JsonMapper.ToJson(GetAwakenMissionList(character, false)));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/quest/get/superawaken"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/get/superawaken", url);
				if (character == null) return true;
				AwakenMissionListModel list = GetAwakenMissionList(character, true);
				SuperAwakenMissionListModel model = new SuperAwakenMissionListModel();
				model.missionList = list.missionList;
				model.status = list.status;
				model.missionCount = list.missionCount;
				model.nextMissionStart = list.nextMissionStart;
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/quest/complete/all/awaken"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/complete/all/awaken", url);
				if (character == null) return true;
				QuestCompleteModel result = CompleteAllAwaken(character, false);
				if (result != null) onResponse(JsonMapper.ToJson(result));
				else MockItemNetworkHandler.Refuse(onError, ErrorNotCompletable, "missions left");
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/quest/complete/all/superawaken"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/quest/complete/all/superawaken", url);
				if (character == null) return true;
				QuestCompleteModel result = CompleteAllAwaken(character, true);
				if (result != null) onResponse(JsonMapper.ToJson(result));
				else MockItemNetworkHandler.Refuse(onError, ErrorNotCompletable, "missions left");
				return true;
			}

			// 튜토리얼 시작: 마친 튜토리얼로 적고 처음 한 번만 보상을 준다.
			if (matchUrl(url, "account/{0}/character/{1}/startTutorial"))
			{
				CharacterModel character = MockModeRecords.FindCharacter("account/{0}/character/{1}/startTutorial", url);
				if (character == null) return true;
				onResponse(JsonMapper.ToJson(StartTutorial(character, hashTbl["TutorialId"] as string)));
				return true;
			}

			return false;
		}

		/// <summary>
		/// The (super) awakening missions that apply to the character's class now: the awakening
		/// missions before the class is awakened, then its point missions. Status: NONE below the
		/// awakening level or without missions, LEVEL_MAX once every one is completed. missionCount
		/// is the rounds of point missions done, by which the window grows targets and prices: this
		/// server keeps one round, so none.
		/// </summary>
		private static AwakenMissionListModel GetAwakenMissionList(CharacterModel character, bool super)
		{
			int classRank = (int)character.classType / 100;    // 0 기본, 1 각성, 2 초월 각성
			AwakenMissionData.MissionType type;
			if (!super)
			{
				type = classRank == 0 ? AwakenMissionData.MissionType.Awakening : AwakenMissionData.MissionType.AwakeningPoint;
			}
			else
			{
				type = classRank < 2 ? AwakenMissionData.MissionType.SuperAwakening : AwakenMissionData.MissionType.SuperAwakeningPoint;
			}

			AwakenMissionListModel model = new AwakenMissionListModel();
			model.missionList = new List<QuestStateModel>();
			model.nextMissionStart = -1;
			if (character.level >= Constants.AWAKENING_UI_SHOW_MIN_LEVEL && (!super || classRank >= 1))
			{
				foreach (AwakenMissionData mission in GetMissions(super))
				{
					if (mission.Type != type) continue;
					QuestStateModel state = GetState(character.id, mission.Id, QuestCategory.SUB);
					model.missionList.Add(state);
				}
			}
			if (model.missionList.Count == 0)
			{
				model.status = AwakenMissionListStatus.NONE.ToString();
			}
			else if (model.missionList.TrueForAll(obj => obj.questStatus == (int)QuestState.COMPLETED))
			{
				model.status = AwakenMissionListStatus.LEVEL_MAX.ToString();
			}
			else
			{
				model.status = AwakenMissionListStatus.PROGRESS.ToString();
			}
			return model;
		}

		private static IEnumerable<AwakenMissionData> GetMissions(bool super)
		{
			return super ? StaticDataManager.Instance.superAwakenMissionData.Values : StaticDataManager.Instance.awakenMissionData.Values;
		}

		/// <summary>
		/// The karat that completes an awakening mission at once, as the mission window
		/// (AwakeningMissionInfo) prices it: the target and the price grow with the missions done,
		/// and the price with the square of the share still to do (a tenth always stays). Missions
		/// judged from the character's own state keep the table's price; a negative one is not sold.
		/// </summary>
		private static int ImmediateCash(AwakenMissionData mission, QuestStateModel state, int missionCount)
		{
			StaticData.AwakenMission.Condition.Base condition = mission.Condition;
			if (mission.ImmediatelyCompleteCash < 0 || condition == null)
			{
				return -1;
			}
			if (condition is StaticData.AwakenMission.Condition.AchieveStatus || condition is StaticData.AwakenMission.Condition.AwakenSkillLevelup
				|| condition is StaticData.AwakenMission.Condition.Equipment || condition is StaticData.AwakenMission.Condition.EquipExSuperiorLevel
				|| condition is StaticData.AwakenMission.Condition.GemCrafting)
			{
				return mission.ImmediatelyCompleteCash;
			}
			missionCount = System.Math.Max(0, missionCount);
			bool awakening = mission.Type == AwakenMissionData.MissionType.Awakening || mission.Type == AwakenMissionData.MissionType.AwakeningPoint;
			double factor = awakening ? 0.04 : 0.02;
			long count = missionCount >= (awakening ? 15 : 30)
				? condition.Count + (long)System.Math.Ceiling(condition.Count * (System.Math.Pow((double)missionCount, 0.7) * factor + 0.33))
				: condition.Count + (long)System.Math.Ceiling(condition.Count * missionCount * factor);
			int initCash = (int)System.Math.Ceiling(mission.ImmediatelyCompleteCash * (1 + 0.04 * missionCount));
			return (int)System.Math.Ceiling(initCash * 0.9 * UnityEngine.Mathf.Pow((float)(count - state.count) / (float)count, 2f)) + (int)System.Math.Ceiling(initCash * 0.1);
		}

		/// <summary>
		/// Awakens the class (+100, or +200 for super awakening) once every awakening mission of
		/// the list is completed; null (no answer) otherwise.
		/// </summary>
		private static QuestCompleteModel CompleteAllAwaken(CharacterModel character, bool super)
		{
			int classRank = (int)character.classType / 100;
			if (classRank != (super ? 1 : 0))
			{
				return null;
			}
			AwakenMissionListModel list = GetAwakenMissionList(character, super);
			if (list.status != AwakenMissionListStatus.LEVEL_MAX.ToString())
			{
				return null;
			}
			ClassData.ClassType awakened = (ClassData.ClassType)((int)character.classType % 100 + (super ? 200 : 100));
			if (!System.Enum.IsDefined(typeof(ClassData.ClassType), awakened))
			{
				return null;
			}
			character.classType = awakened;

			AccountModel account = MockDatabase.Instance.accountModel;
			QuestCompleteModel result = new QuestCompleteModel();
			result.addedItemList = new List<InventoryModel>();
			result.updatedCharacterInfo = character;
			result.accountModel = account;
			result.missionCount = -1;   // 각성 자체 (포인트 미션의 회차가 아니다)
			result.nextMissionStart = -1;
			return result;
		}

		/// <summary>
		/// Marks the tutorial done on the account (its position + 1 in the tutorial table, as the
		/// client counts it) and gives its items the first time.
		/// </summary>
		private static ResultOfBuyModel StartTutorial(CharacterModel character, string tutorialId)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			ResultOfBuyModel result = new ResultOfBuyModel();
			result.buyItemList = new List<InventoryModel>();

			int index = StaticDataManager.Instance.tutorialInfo == null ? -1 : StaticDataManager.Instance.tutorialInfo.tutorialDataList.FindIndex(obj => obj.id == tutorialId);
			if (index >= 0)
			{
				if (account.tutorialList == null) account.tutorialList = new List<int>();
				if (!account.tutorialList.Contains(index + 1))
				{
					account.tutorialList.Add(index + 1);
					TutorialData data = StaticDataManager.Instance.tutorialInfo.tutorialDataList[index];
					if (data.itemList != null)
					{
						foreach (SimpleItemModel item in data.itemList)
						{
							if (item.Id == StaticdataConstants.GOLD) { character.gold += item.Count; continue; }
							if (item.Id == StaticdataConstants.CASH) { account.cash += item.Count; continue; }
							result.buyItemList.Add(MockItemNetworkHandler.GainNew(character, item.Id, item.Count, item.EnhanceLevel));
						}
					}
				}
			}

			MockItemNetworkHandler.FillAccountValues(result, character);
			return result;
		}

		/// <summary>
		/// 0 when the quest may be completed now, else the refusal code. A daily quest needs its
		/// first condition's count (the final daily quest: the share of the character's other daily
		/// quests completed); a guide mission comes after every mission before it and needs what
		/// the server can see of its condition (level, skill levels, stage clears; the rest the
		/// client counts). Awakening missions are counted by the client.
		/// </summary>
		private static int CheckCompletable(CharacterModel character, string questId, QuestStateModel state)
		{
			StaticDataManager data = StaticDataManager.Instance;
			if (data.questInfo.ContainKey(questId))
			{
				QuestData quest = data.questInfo[questId];
				if (quest.CommonCondition != null && (character.level < quest.CommonCondition.AcceptMinLevel || character.level > quest.CommonCondition.AcceptMaxLevel))
				{
					return ErrorNotCompletable;
				}
				if (questId == Constants.DAILY_FINAL_SUB_QUEST)
				{
					int others = 0, completed = 0;
					foreach (QuestData other in data.questInfo.Values)
					{
						if (other.Id == questId || other.CommonCondition == null) continue;
						if (character.level < other.CommonCondition.AcceptMinLevel || character.level > other.CommonCondition.AcceptMaxLevel) continue;
						others++;
						if (GetState(character.id, other.Id, QuestCategory.SUB).questStatus == (int)QuestState.COMPLETED) completed++;
					}
					return others > 0 && (float)completed / others >= quest.CommonCondition.CompletableQuestRatio ? 0 : ErrorNotCompletable;
				}
				if (quest.CompleteCondition == null || quest.CompleteCondition.Length == 0 || state.count < quest.CompleteCondition[0].Count)
				{
					return ErrorNotCompletable;
				}
				return 0;
			}
			if (data.awakenMissionData.ContainKey(questId) || data.superAwakenMissionData.ContainKey(questId))
			{
				return 0;
			}

			List<GuideMission> guides = data.guideMissionData == null || data.guideMissionData.GuideMissionList == null ? new List<GuideMission>() : data.guideMissionData.GuideMissionList;
			int index = guides.FindIndex(obj => obj.Id == questId);
			if (index < 0)
			{
				return ErrorNoQuest;
			}
			for (int i = 0; i < index; i++)
			{
				if (GetState(character.id, guides[i].Id, QuestCategory.SUB).questStatus != (int)QuestState.COMPLETED)
				{
					return ErrorNotCompletable;
				}
			}
			StaticData.GuideMissionCondition.Base condition = guides[index].CompleteCondition == null || guides[index].CompleteCondition.Length == 0 ? null : guides[index].CompleteCondition[0];
			if (condition is StaticData.GuideMissionCondition.CharacterLevelup)
			{
				return character.level >= condition.Max ? 0 : ErrorNotCompletable;
			}
			if (condition is StaticData.GuideMissionCondition.SkillLevelup)
			{
				int minimum = ((StaticData.GuideMissionCondition.SkillLevelup)condition).MinimumSkillLevel;
				SkillData skills = data.skill.ContainKey(character.classType.ToString()) ? data.skill[character.classType.ToString()] : null;
				int count = character.skillList.FindAll(obj => skills != null && skills.IsContain(obj.skillId) && !skills[obj.skillId].isAwakeningSkill && !skills[obj.skillId].isSuperAwakeningSkill && obj.skillLevel >= minimum).Count;
				return count >= condition.Max ? 0 : ErrorNotCompletable;
			}
			if (condition is StaticData.GuideMissionCondition.StageClear)
			{
				return state.count >= condition.Max ? 0 : ErrorNotCompletable;
			}
			return 0;
		}

		/// <summary>
		/// A cleared stage (the stage finish routes): one more clear on the character's daily quests
		/// that clear this stage (a day dungeon counts only for the daily-stage quests), and the
		/// start's key factor more on the guide and (super) awakening missions that name this stage
		/// and difficulty, as the result screen counts them.
		/// </summary>
		public static void CountStageClear(CharacterModel character, string stageId, StageData.StageDifficultyType difficulty, int keyFactor)
		{
			StaticDataManager data = StaticDataManager.Instance;
			bool dayDungeon = data.stageInfo.ContainKey(stageId) && !string.IsNullOrEmpty(data.stageInfo[stageId].Weekdays);
			foreach (QuestData quest in data.questInfo.Values)
			{
				StaticData.Quest.Condition.StageClear clear = quest.CompleteCondition == null || quest.CompleteCondition.Length == 0 ? null : quest.CompleteCondition[0] as StaticData.Quest.Condition.StageClear;
				if (clear == null || quest.CommonCondition == null) continue;
				if (character.level < quest.CommonCondition.AcceptMinLevel || character.level > quest.CommonCondition.AcceptMaxLevel) continue;
				bool counts = dayDungeon ? clear.ClearType == StaticData.Quest.Condition.StageClear.Type.DailyStage
					: clear.ClearType == StaticData.Quest.Condition.StageClear.Type.StageClear
						&& (string.IsNullOrEmpty(quest.CommonCondition.CompletableStageId) || (quest.CommonCondition.CompletableStageId == stageId && difficulty >= quest.CommonCondition.CompletableMinimumDifficulty));
				if (!counts) continue;
				QuestStateModel state = GetState(character.id, quest.Id, QuestCategory.SUB);
				if (state.questStatus == (int)QuestState.COMPLETED) continue;
				state.count = System.Math.Min(state.count + 1, clear.Count);
			}

			if (data.guideMissionData != null && data.guideMissionData.GuideMissionList != null)
			{
				foreach (GuideMission mission in data.guideMissionData.GuideMissionList)
				{
					StaticData.GuideMissionCondition.StageClear clear = mission.CompleteCondition == null || mission.CompleteCondition.Length == 0 ? null : mission.CompleteCondition[0] as StaticData.GuideMissionCondition.StageClear;
					if (clear == null || clear.StageId != stageId || difficulty < clear.Difficulty) continue;
					QuestStateModel state = GetState(character.id, mission.Id, QuestCategory.SUB);
					if (state.questStatus != (int)QuestState.COMPLETED) state.count += keyFactor;
				}
			}

			foreach (bool super in new bool[] { false, true })
			{
				foreach (AwakenMissionData mission in GetMissions(super))
				{
					StaticData.AwakenMission.Condition.StageClear clear = mission.Condition as StaticData.AwakenMission.Condition.StageClear;
					if (clear == null) continue;
					if (!string.IsNullOrEmpty(clear.StageId) && clear.StageId != stageId) continue;
					if (clear.Difficulty != StageData.StageDifficultyType.NULL && clear.Difficulty != difficulty) continue;
					QuestStateModel state = GetState(character.id, mission.Id, QuestCategory.SUB);
					if (state.questStatus != (int)QuestState.COMPLETED) state.count += keyFactor;
				}
			}
		}

		/// <summary>
		/// The monsters felled in a cleared stage, as its finish reports them (the battle report's NPC
		/// list: every boss, the others as far as the report holds them): one more for each on the
		/// (super) awakening kill missions whose rank (NULL: any) and stage type (None: any) fit, as
		/// the result screen counts them (PlayerManager.UpdateAwakeningMissionList).
		/// </summary>
		public static void CountKills(CharacterModel character, StageBattleReport report, StaticData.AwakenMission.Condition.MonsterKill.StageTypeEnum stageType)
		{
			if (report == null || report.npcBattleReportList == null) return;
			foreach (bool super in new bool[] { false, true })
			{
				foreach (AwakenMissionData mission in GetMissions(super))
				{
					StaticData.AwakenMission.Condition.MonsterKill kill = mission.Condition as StaticData.AwakenMission.Condition.MonsterKill;
					if (kill == null) continue;
					if (kill.StageType != StaticData.AwakenMission.Condition.MonsterKill.StageTypeEnum.None && kill.StageType != stageType) continue;
					QuestStateModel state = GetState(character.id, mission.Id, QuestCategory.SUB);
					if (state.questStatus == (int)QuestState.COMPLETED) continue;
					foreach (NpcBattleReport npc in report.npcBattleReportList)
					{
						if (kill.NpcType == NpcData.NPCRankType.NULL || npc.npcRank == kill.NpcType.ToString()) state.count++;
					}
				}
			}
		}

		/// <summary>
		/// Counts a play event that the server sees (a stamina gift, an opened gamble box …) toward
		/// the character's daily quests whose first complete condition it fits.
		/// </summary>
		public static void AddDailyProgress(string characterId, System.Predicate<StaticData.Quest.Condition.Base> fits, int amount)
		{
			CharacterModel character = MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == characterId);
			if (character == null) return;
			foreach (QuestData quest in StaticDataManager.Instance.questInfo.Values)
			{
				if (quest.CommonCondition == null || quest.CompleteCondition == null || quest.CompleteCondition.Length == 0) continue;
				if (character.level < quest.CommonCondition.AcceptMinLevel || character.level > quest.CommonCondition.AcceptMaxLevel) continue;
				if (!fits(quest.CompleteCondition[0])) continue;
				QuestStateModel state = GetState(character.id, quest.Id, QuestCategory.SUB);
				if (state.questStatus == (int)QuestState.COMPLETED) continue;
				state.count = System.Math.Min(state.count + amount, quest.CompleteCondition[0].Count);
			}
		}

		/// <summary>
		/// The stored state of the quest, made on first use: a new quest is in progress with no
		/// count.
		/// </summary>
		private static QuestStateModel GetState(string characterId, string questId, QuestCategory category)
		{
			Dictionary<string, QuestStateModel> states;
			if (!questStates.TryGetValue(characterId, out states))
			{
				states = new Dictionary<string, QuestStateModel>();
				questStates.Add(characterId, states);
			}

			QuestStateModel state;
			if (!states.TryGetValue(questId, out state))
			{
				state = new QuestStateModel();
				state.questId = questId;
				state.questType = category;
				state.questStatus = (int)QuestState.ACCEPTED;
				state.count = 0;
				states.Add(questId, state);
			}
			return state;
		}

		/// <summary>
		/// Pays the reward of a daily quest, an (super) awakening mission or a guide mission into the
		/// mock character and account. False when no such quest exists or its cash completion can't
		/// be paid.
		/// </summary>
		private static bool GiveQuestReward(CharacterModel character, string questId, Hashtable hashTbl, out QuestCompleteModel result)
		{
			result = null;
			StaticDataManager data = StaticDataManager.Instance;
			AccountModel account = MockDatabase.Instance.accountModel;
			int exp = 0, gold = 0, cash = 0;
			List<KeyValuePair<string, int>> items = new List<KeyValuePair<string, int>>();

			if (data.questInfo.ContainKey(questId))
			{
				Reward reward = data.questInfo[questId].CompleteReward;
				if (reward != null)
				{
					exp = reward.Exp; gold = reward.Gold; cash = reward.Cash;
					foreach (Reward.Item item in reward.Items) items.Add(new KeyValuePair<string, int>(item.ItemId, item.Count));
				}
			}
			else if (data.awakenMissionData.ContainKey(questId) || data.superAwakenMissionData.ContainKey(questId))
			{
				AwakenMissionData mission = data.awakenMissionData.ContainKey(questId) ? data.awakenMissionData[questId] : data.superAwakenMissionData[questId];
				// 캐시로 즉시 완료하면 창이 보인 값 (남은 진행만큼) 을 먼저 받는다.
				if (hashTbl["CompleteByCash"] is bool && (bool)hashTbl["CompleteByCash"])
				{
					int price = ImmediateCash(mission, GetState(character.id, questId, QuestCategory.SUB), GetAwakenMissionList(character, mission.Type == AwakenMissionData.MissionType.SuperAwakening || mission.Type == AwakenMissionData.MissionType.SuperAwakeningPoint).missionCount);
					if (price < 0 || account.cash < price) return false;
					account.cash -= price;
				}
				if (mission.RewardItemList != null)
				{
					foreach (AwakenMissionData.RewardItem item in mission.RewardItemList) items.Add(new KeyValuePair<string, int>(item.ItemId, item.Count));
				}
			}
			else
			{
				GuideMission guide = data.guideMissionData == null ? null : data.guideMissionData.GuideMissionList.Find(obj => obj.Id == questId);
				if (guide == null) return false;
				if (guide.CompleteReward != null)
				{
					exp = guide.CompleteReward.Exp; gold = guide.CompleteReward.Gold; cash = guide.CompleteReward.Cash;
					foreach (Reward.Item item in guide.CompleteReward.Items) items.Add(new KeyValuePair<string, int>(item.ItemId, item.Count));
				}
			}

			result = new QuestCompleteModel();
			result.addedItemList = new List<InventoryModel>();
			foreach (KeyValuePair<string, int> item in items)
			{
				// 골드, 캐시, 스태미나는 아이템이 아니라 수량으로 준다.
				if (item.Key == StaticdataConstants.GOLD) { gold += item.Value; continue; }
				if (item.Key == StaticdataConstants.CASH) { cash += item.Value; continue; }
				if (item.Key == Constants.ITEM_STAMINA_STRING) { character.stamina += item.Value; continue; }
				result.addedItemList.Add(MockItemNetworkHandler.GainNew(character, item.Key, item.Value, 0));
			}

			character.gold += gold;
			account.cash += cash;
			MockStageNetworkHandler.AddExp(character, account, exp);
			character.cash = account.cash;

			result.updatedCharacterInfo = character;
			result.accountModel = account;
			return true;
		}
	}
}
