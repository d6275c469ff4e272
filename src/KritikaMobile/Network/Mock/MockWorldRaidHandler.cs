/*
 * Handles seven world raid and scene routes for one character, answering each through onResponse
 * or onError. Rankings come from the shared MockModeRecords under the WorldRaid mode, and the boss
 * comes from the account's character list. Start checks and takes the stage's tickets from
 * monsterWaveCount, then builds the boss's look from its equipped items. Finish adds the dealt
 * damage to the season points, pays gold by damage step and rolls the stage's drop. The boss's
 * health is worked out again on each call from the current strongest character.
 */
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the world raid routes and the two scene routes offline (Scene/Challenge for the
	/// challenge mode screen, Scene/SelectWorldRaid). The world boss is the strongest character of
	/// the account (a doppelganger); a raid costs the stage's Admission in monster wave tickets and
	/// its damage is the season's world raid points. The challenge screen shows this season's
	/// monster wave, tower and world raid rankings.
	/// </summary>
	public class MockWorldRaidHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const string WORLD_RAID = "WorldRaid";

		public const int ERROR_NOT_ENOUGH_TICKET = 20032;
		public const int ERROR_UNKNOWN_STAGE = 30801;

		/// <summary>
		/// Read through MockDatabase.Instance on each use, so every call sees the records of
		/// whichever database instance is current.
		/// </summary>
		private static MockModeRecords Records
		{
			get { return MockDatabase.Instance.modeRecords; }
		}

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			// The first route whose full pattern matches handles the request, so this order
			// decides which handler runs for a URL that more than one pattern matches.
			string[] routes = { "worldraid/ranking/info", "worldraid/ranking/list", "worldraid/ranking/list/prev/total",
				"worldraid/start", "worldraid/finish", "scene/getselectworldraid", "scene/getchallenge" };
			foreach (string route in routes)
			{
				string pattern = "account/{0}/character/{1}/" + route;
				if (!matchUrl(url, pattern))
				{
					continue;
				}
				// The character is found with the same pattern that matched. Returning true after
				// the error tells the caller the URL was handled, so it is not passed on.
				CharacterModel me = MockModeRecords.FindCharacter(pattern, url);
				if (me == null)
				{
					onError(MockModeRecords.Error(ERROR_UNKNOWN_STAGE, "no character"));
					return true;
				}
				switch (route)
				{
					case "worldraid/ranking/info":
						onResponse(JsonMapper.ToJson(MyRanking(me, param)));
						break;
					case "worldraid/ranking/list":
						onResponse(JsonMapper.ToJson(RankingList(param, false)));
						break;
					case "worldraid/ranking/list/prev/total":
						// last season's top three damage dealers (the boss kill result's hero seats)
						RankingInfoListModel top = RankingList(param, true);
						// Characters with no damage are dropped before the cut, so fewer than
						// three rows come back when fewer than three characters dealt damage. The
						// rest keep RankingList's order.
						top.rankingInfoList.RemoveAll(obj => obj.point <= 0);
						top.rankingInfoList = top.rankingInfoList.GetRange(0, Math.Min(3, top.rankingInfoList.Count));
						onResponse(JsonMapper.ToJson(top));
						break;
					case "worldraid/start":
						Start(me, param, onResponse, onError);
						break;
					case "worldraid/finish":
						Finish(me, param, onResponse);
						break;
					case "scene/getselectworldraid":
						SceneSelectWorldRaidModel select = new SceneSelectWorldRaidModel();
						select.myRanking = MyRanking(me, param);
						// A Season older than the current one lists last season; a missing Season
						// lists the current one.
						select.listRanking = RankingList(param, param["Season"] != null && Convert.ToInt32(param["Season"]) < MockModeRecords.CurrentSeason);
						onResponse(JsonMapper.ToJson(select));
						break;
					case "scene/getchallenge":
						SceneChallengeModel challenge = new SceneChallengeModel();
						challenge.mwRankingInfo = Ranking(me, MockMonsterWaveHandler.MONSTER_WAVE);
						challenge.towerRankingInfo = Ranking(me, MockTowerHandler.TOWER_TRIAL);
						challenge.wrRankingInfo = MyRanking(me, param);
						// Both fields get their own model, each built from the same inputs.
						challenge.wrRankingInfoUserBoss = MyRanking(me, param);
						onResponse(JsonMapper.ToJson(challenge));
						break;
				}
				return true;
			}
			return false;
		}

		private static RankingInfoModel Ranking(CharacterModel me, string mode)
		{
			RankingInfoModel model = new RankingInfoModel();
			model.rankingInfo = Records.Ranking(me, mode, false);
			model.lastRankingInfo = Records.Ranking(me, mode, true);
			model.season = MockModeRecords.CurrentSeason;
			model.seasonFinishTime = MockModeRecords.SeasonFinishTime;
			model.topRankerName = MockRankingHandler.TopRanker(mode);
			model.topLeagueRankerName = MockRankingHandler.TopRanker(mode, me);
			return model;
		}

		/// <summary>
		/// The world raid stage: "BossId" or "StageId" when given, otherwise the first of the world
		/// raid list (ordered by Index).
		/// </summary>
		private static WorldRaidData Stage(Hashtable param)
		{
			StaticDataManager data = StaticDataManager.Instance;
			// BossId wins over StageId. An id missing from worldRaidData falls back to the lowest
			// Index, and an empty list gives null.
			object id = param["BossId"] ?? param["StageId"];
			if (id != null && data.worldRaidData.ContainKey(id.ToString()))
			{
				return data.worldRaidData[id.ToString()];
			}
			WorldRaidData first = null;
			foreach (WorldRaidData raid in data.worldRaidData.Values)
			{
				if (first == null || raid.Index < first.Index) first = raid;
			}
			return first;
		}

		/// <summary>
		/// The boss: the strongest character of the account.
		/// </summary>
		private static CharacterModel Boss()
		{
			CharacterModel boss = null;
			foreach (CharacterModel character in MockDatabase.Instance.accountModel.characters)
			{
				// The strict comparison keeps the earlier character on equal power, so list order
				// breaks ties. With no characters this returns null.
				if (boss == null || character.power > boss.power) boss = character;
			}
			return boss;
		}

		private static WRRankingInfoModel MyRanking(CharacterModel me, Hashtable param)
		{
			WorldRaidData stage = Stage(param);
			CharacterModel boss = Boss();
			// Only a Season below the current one selects last season; lastRankingInfo below is
			// always last season.
			bool last = param["Season"] != null && Convert.ToInt32(param["Season"]) < MockModeRecords.CurrentSeason;
			WRRankingInfoModel model = new WRRankingInfoModel();
			model.rankingInfo = Records.Ranking(me, WORLD_RAID, last);
			model.lastRankingInfo = Records.Ranking(me, WORLD_RAID, true);
			model.season = MockModeRecords.CurrentSeason;
			model.seasonFinishTime = MockModeRecords.SeasonFinishTime;
			model.seasonFinishDateTime = MockModeRecords.UnixEpoch.AddMilliseconds(model.seasonFinishTime).ToString("yyyyMMddHHmmss");
			// The shown damage is this character's points for the chosen season, not the account's
			// total.
			model.damage = model.rankingInfo.point;
			model.bossName = boss == null ? string.Empty : boss.name;
			model.stageId = stage == null ? string.Empty : stage.Id;
			model.sequence = stage == null ? 0 : stage.Index + 1;   // 1 부터: 0 이면 화면이 서버의 요일로 고른다
			model.period = 7;
			model.bossMaxHp = BossMaxHp(boss);
			model.topRankerName = string.Empty;
			// When more than one character holds rank 1 with points, the last one in list order is
			// named. With none, the name stays empty.
			foreach (CharacterModel character in MockDatabase.Instance.accountModel.characters)
			{
				if (Records.Ranking(character, WORLD_RAID, last).rank == 1 && Records.Ranking(character, WORLD_RAID, last).point > 0) model.topRankerName = character.name;
			}
			return model;
		}

		/// <summary>
		/// The boss's health: a thousand times its power.
		/// </summary>
		private static long BossMaxHp(CharacterModel boss)
		{
			// No boss gives long.MaxValue, so no damage total reaches it. Power of zero or less
			// counts as 1. For example, power 2500 gives 2,500,000. The 1000L makes the product
			// long, so it does not overflow int.
			return boss == null ? long.MaxValue : Math.Max(1, boss.power) * 1000L;
		}

		/// <summary>
		/// Whether last season's damage of all the characters reached the boss's health.
		/// </summary>
		public static bool LastBossKilled()
		{
			RankingInfoListModel last = RankingList(new Hashtable(), true);
			// This sums every character's last-season points and compares the sum with the health
			// of today's strongest character, as RankingList works both out.
			return last.damage >= last.bossMaxHp;
		}

		private static RankingInfoListModel RankingList(Hashtable param, bool lastSeason)
		{
			RankingInfoListModel model = new RankingInfoListModel();
			model.rankWorldRaidInfoList = new List<RankWorldRaidModel>();
			model.rankingInfoList = new List<RankingModel>();
			model.season = MockModeRecords.CurrentSeason;
			model.seasonFinishTime = MockModeRecords.SeasonFinishTime;
			model.bossMaxHp = BossMaxHp(Boss());

			List<CharacterModel> all = new List<CharacterModel>(MockDatabase.Instance.accountModel.characters);
			// Descending by Score, since b is compared with a.
			all.Sort((a, b) => Records.Score(b, WORLD_RAID, lastSeason).CompareTo(Records.Score(a, WORLD_RAID, lastSeason)));   // 순위 없는 (0) 줄은 뒤로
			foreach (CharacterModel character in all)
			{
				RankingModel ranking = Records.Ranking(character, WORLD_RAID, lastSeason);
				RankWorldRaidModel row = new RankWorldRaidModel();
				row.rank = ranking.rank;
				row.cntRank = ranking.cntRank;
				long characterId;
				// An id that is not a number leaves characterId at 0.
				long.TryParse(character.id, out characterId);
				row.characterId = characterId;
				row.name = character.name;
				row.classType = (int)character.classType;
				row.level = character.level;
				row.point = ranking.point;
				row.totalPoint = ranking.totalPoint;
				row.count = ranking.count;
				model.rankWorldRaidInfoList.Add(row);
				model.rankingInfoList.Add(ranking);
				// The account total is the sum of all rows' points for the chosen season.
				model.damage += ranking.point;
			}
			return model;
		}

		private static void Start(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			WorldRaidData stage = Stage(param);
			CharacterModel boss = Boss();
			// The stage is null only when worldRaidData is empty. The boss is null only when the
			// account has no characters.
			if (stage == null || boss == null)
			{
				onError(MockModeRecords.Error(ERROR_UNKNOWN_STAGE, "no world raid"));
				return;
			}
			// The check comes before the deduction, so a failed start costs nothing.
			if (me.monsterWaveCount < stage.Admission)
			{
				onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_TICKET, "not enough tickets"));
				return;
			}
			me.monsterWaveCount -= stage.Admission;

			WorldBossInfo info = new WorldBossInfo();
			info.name = boss.name;
			info.ClassType = boss.classType;
			// An equipPart of -1 marks an unequipped item, so only worn items go into the boss's
			// look.
			info.equipList = boss.inventory.FindAll(obj => obj.equipPart >= 0);
			// A new list, so later changes to the boss's slots do not reach the sent info. A null
			// list becomes empty.
			info.skillSlots = new List<string>(boss.skillSlots ?? new List<string>());
			info.bodyMesh = string.Empty;
			info.weaponMesh = string.Empty;
			info.accessoryMesh = string.Empty;
			foreach (InventoryModel item in info.equipList)
			{
				// Items with no static data or no equip info are skipped and add no mesh.
				if (!StaticDataManager.Instance.itemInfo.ContainKey(item.itemId) || StaticDataManager.Instance.itemInfo[item.itemId].EquipInfo == null) continue;
				string mesh = StaticDataManager.Instance.itemInfo[item.itemId].EquipInfo.MeshPath;
				// 아바타가 있으면 아바타 모양이 보인다.
				if (item.equipPart == (int)ItemData.Equip.PartType.WEAPON)
				{
					// The plain weapon only fills an empty slot, while the avatar weapon always
					// overwrites it. So the avatar's mesh wins whatever the inventory order is.
					// The enhance level still comes from the plain weapon.
					if (string.IsNullOrEmpty(info.weaponMesh)) info.weaponMesh = mesh;
					info.weaponEnhanceLevel = item.enhanceLevel;
				}
				else if (item.equipPart == (int)ItemData.Equip.PartType.AVATAR_WEAPON)
				{
					info.weaponMesh = mesh;
				}
				else if (item.equipPart == (int)ItemData.Equip.PartType.UPPER && string.IsNullOrEmpty(info.bodyMesh))
				{
					// The same rule applies to the body: UPPER only fills an empty slot, and
					// AVATAR_BODY always overwrites it.
					info.bodyMesh = mesh;
				}
				else if (item.equipPart == (int)ItemData.Equip.PartType.AVATAR_BODY)
				{
					info.bodyMesh = mesh;
				}
				else if (item.equipPart == (int)ItemData.Equip.PartType.AVATAR_ACCESSORY)
				{
					info.accessoryMesh = mesh;
				}
			}

			WorldRaidStartModel model = new WorldRaidStartModel();
			model.worldBossInfo = info;
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// The damage dealt is added to the season's points; the gold is the highest
		/// DamgeToGoldRewardList step the damage reached, and the finish drop rule is rolled once.
		/// </summary>
		private static void Finish(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			WorldRaidData stage = Stage(param);
			// A missing Damage counts as 0. It still adds a play to the count but pays no damage
			// step.
			long damage = param["Damage"] == null ? 0 : Convert.ToInt64(param["Damage"]);
			MockModeRecords.SeasonPoint point = Records.Point(me.id, WORLD_RAID);
			// Damage adds up over the season rather than keeping a best value.
			point.point += damage;
			point.count++;

			MonsterWaveRewardModel model = new MonsterWaveRewardModel();
			model.rewardList = new List<MonsterWaveRewardModel.RewardModel>();
			model.overflowItemIdList = new List<string>();
			if (stage != null)
			{
				int gold = 0;
				// The steps do not add together: the highest Gold among the steps reached is paid.
				// For example, with steps (1000, 50) and (5000, 200), damage 3000 pays 50 and
				// damage 6000 pays 200.
				foreach (WorldRaidData.DamgeToReward step in stage.DamgeToGoldRewardList)
				{
					if (damage >= step.Damage) gold = Math.Max(gold, step.Gold);
				}
				me.gold += gold;
				// This drop goes through the monster wave handler and lands in model.rewardList.
				MockMonsterWaveHandler.AddDrop(model, me, stage.FinishRewardDropRule);
			}
			model.updatedCharacterInfo = me;
			model.accountModel = MockDatabase.Instance.accountModel;
			// The season points are long, so they are capped at int.MaxValue for the int field.
			model.currentPoint = (int)Math.Min(int.MaxValue, point.point);
			model.clearedCount = point.count;
			onResponse(JsonMapper.ToJson(model));
		}
	}
}
