using KritikaMobile.Network.Model;
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// What the offline server remembers about the play modes (arena, team arena, monster wave, tower,
	/// world raid, expedition), the guilds and the other handlers' records, for the session: kept in
	/// MockDatabase.modeRecords next to the account. Seasons are calendar weeks (Monday 00:00 UTC to
	/// the next Monday); a new season starts every mode's points from zero and keeps the last season's
	/// for the season rewards.
	/// </summary>
	public class MockModeRecords
	{
		public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// 1970-01-05 was a Monday.
		private static readonly DateTime FirstMonday = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Season points of one mode for one character: this season's and the last one's.
		/// </summary>
		public class SeasonPoint
		{
			public int season = -1;
			public long point;
			public long lastPoint = -1;
			public int pointReward;
			public int count;
			public int rewardSeason = -1;   // the last season whose reward was taken
		}

		public class CharacterRecord
		{
			public readonly Dictionary<string, SeasonPoint> points = new Dictionary<string, SeasonPoint>();

			// arena
			public int arenaWin;
			public int arenaLose;
			public int arenaRound;
			public long revengeSeq;
			public int rivalWin;        // rival battles won: the step of the next rival
			public int arenaKeyFactor = 1;  // the tickets the fight started with: its point rate
			public DateTime opponentsMadeAt;
			public List<OpponentModel.Opponent> opponents = new List<OpponentModel.Opponent>();
			public List<RevengeInfoModel> revengeList = new List<RevengeInfoModel>();

			// team arena
			public int teamWin;
			public int teamLose;
			public int teamRound;
			public int teamRefreshCount;    // refreshes of the opposing team drawn now
			public TeamArenaOpponentsModel.TeamArenaOpponent teamOpponent;
			public List<string> team = new List<string>();      // the team of the last started fight (character ids, in order)
			public List<long> teamPets = new List<long>();      // the pet each of them took (0: none)
			public List<TeamArenaWarLogListModel.TeamAreanWarLogInfo> warLogList = new List<TeamArenaWarLogListModel.TeamAreanWarLogInfo>();

			// monster wave: the stage being played and its ticket factor
			public string monsterWaveStageId;
			public int monsterWaveKeyFactor = 1;
			public Dictionary<string, MwLicenseModel> monsterWaveLicenses = new Dictionary<string, MwLicenseModel>();

			// tower: 탑 (순위의 모드, MockTowerHandler.Mode) 마다 가장 높은 층과 그 시간
			public Dictionary<string, int> towerFloor = new Dictionary<string, int>();
			public Dictionary<string, int> towerDuration = new Dictionary<string, int>();

			// expedition in progress
			public List<string> expeditionMembers = new List<string>();
			public List<int> expeditionHps = new List<int>();
			public int expeditionArea;
			public List<ItemModel> expeditionRewards = new List<ItemModel>();

			// guild shop purchases: guild id → product id → purchase time (yyyyMMddHHmmss, UTC)
			public Dictionary<string, Dictionary<string, string>> guildShopOrders = new Dictionary<string, Dictionary<string, string>>();

			// guild tower battles: tower id → damage dealt / battles today (day of the count)
			public Dictionary<string, GuildTowerBattleMemberModel> guildTowerBattles = new Dictionary<string, GuildTowerBattleMemberModel>();
			public Dictionary<string, string> guildTowerCountDays = new Dictionary<string, string>();
		}

		private readonly Dictionary<string, CharacterRecord> characters = new Dictionary<string, CharacterRecord>();

		// guilds
		public long guildSeq;
		public List<Guild> guilds = new List<Guild>();
		public Dictionary<long, List<GuildTowerModel>> guildTowers = new Dictionary<long, List<GuildTowerModel>>();
		public Dictionary<long, GuildWarInfoModel> guildWars = new Dictionary<long, GuildWarInfoModel>();
		public Dictionary<long, List<GuildWarLogModel>> guildWarLogs = new Dictionary<long, List<GuildWarLogModel>>();
		public Dictionary<long, List<string>> guildWarAttackers = new Dictionary<long, List<string>>();
		public Dictionary<long, List<GuildWarDefenderModel>> guildWarDefenders = new Dictionary<long, List<GuildWarDefenderModel>>();
		public Dictionary<long, string> guildWarDays = new Dictionary<long, string>();
		public Dictionary<int, GuildWarRankingListModel> guildWarRankings = new Dictionary<int, GuildWarRankingListModel>();   // season → guilds' points

		// 다른 처리기의 기록: 처리기마다 같은 이름으로 읽는다
		public Dictionary<string, Dictionary<string, QuestStateModel>> questStates = new Dictionary<string, Dictionary<string, QuestStateModel>>();
		public Dictionary<string, List<string>> friends = new Dictionary<string, List<string>>();
		public List<MockFriendNetworkHandler.Apply> applies = new List<MockFriendNetworkHandler.Apply>();
		public Dictionary<string, long> staminaSendTimes = new Dictionary<string, long>();
		public int lastApplyId;
		public Dictionary<string, MockGambleBoxNetworkHandler.BoxLevel> boxLevels = new Dictionary<string, MockGambleBoxNetworkHandler.BoxLevel>();
		public Dictionary<long, int> remainReCombine = new Dictionary<long, int>();
		public Dictionary<string, MockShopNetworkHandler.BlackMarketState> blackMarkets = new Dictionary<string, MockShopNetworkHandler.BlackMarketState>();
		public long lastBlackMarketId;
		// 하루에 살 수 있는 수가 정해진 상점 상품 (Product.limitDayOrder): 상품 번호 -> 산 날 (yyyyMMdd) 과 그날 산 수
		public Dictionary<int, KeyValuePair<string, int>> dailyPurchases = new Dictionary<int, KeyValuePair<string, int>>();
		public Dictionary<string, List<MockStageNetworkHandler.EliteSlot>> eliteSlots = new Dictionary<string, List<MockStageNetworkHandler.EliteSlot>>();
		public Dictionary<string, int> keyFactors = new Dictionary<string, int>();
		public Dictionary<string, List<ItemModel>> offeredRewards = new Dictionary<string, List<ItemModel>>();
		public Dictionary<string, List<ItemModel>> stageDrops = new Dictionary<string, List<ItemModel>>();

		public CharacterRecord Get(string characterId)
		{
			string key = characterId ?? string.Empty;
			CharacterRecord record;
			if (!characters.TryGetValue(key, out record))
			{
				record = new CharacterRecord();
				characters.Add(key, record);
			}
			return record;
		}

		public static int CurrentSeason
		{
			get { return (int)((DateTime.UtcNow - FirstMonday).TotalDays / 7); }
		}

		/// <summary>
		/// End of the current season in ms unix time.
		/// </summary>
		public static long SeasonFinishTime
		{
			get { return ToUnixTime(FirstMonday.AddDays((CurrentSeason + 1) * 7)); }
		}

		public static long ToUnixTime(DateTime utc)
		{
			return (long)(utc - UnixEpoch).TotalMilliseconds;
		}

		public static long NowUnixTime
		{
			get { return ToUnixTime(DateTime.UtcNow); }
		}

		/// <summary>
		/// This season's points of a mode (moved to lastPoint when a new season has begun).
		/// </summary>
		public SeasonPoint Point(string characterId, string mode)
		{
			CharacterRecord record = Get(characterId);
			SeasonPoint point;
			if (!record.points.TryGetValue(mode, out point))
			{
				point = new SeasonPoint();
				point.season = CurrentSeason;
				record.points.Add(mode, point);
			}
			if (point.season != CurrentSeason)
			{
				point.lastPoint = point.season == CurrentSeason - 1 ? point.point : -1;
				point.point = 0;
				point.pointReward = 0;
				point.count = 0;
				point.season = CurrentSeason;
			}
			return point;
		}

		/// <summary>
		/// What a ranking of the mode orders by: the season points, or for "Power" the character's
		/// power and for "Account" the account level (the same for all the account's characters).
		/// </summary>
		public long Score(CharacterModel character, string mode, bool lastSeason)
		{
			if (mode == "Power") return character.power;
			if (mode == "Account") return MockDatabase.Instance.accountModel.level;
			// 지난 시즌에 기록이 없으면 (lastPoint -1) 점수 0
			return lastSeason ? Math.Max(0, Point(character.id, mode).lastPoint) : Point(character.id, mode).point;
		}

		/// <summary>
		/// The account's characters are the players of the offline server: a ranking places the asked
		/// character among them by the mode's score (ties share the place; no score, no place: rank 0).
		/// Classes are leagues.
		/// </summary>
		public RankingModel Ranking(CharacterModel character, string mode, bool lastSeason)
		{
			List<CharacterModel> all = MockDatabase.Instance.accountModel.characters;
			RankingModel model = new RankingModel();
			if (character == null)
			{
				return model;
			}

			long myPoint = Score(character, mode, lastSeason);
			model.point = myPoint;
			model.pointReward = Point(character.id, mode).pointReward;
			model.count = Point(character.id, mode).count;
			model.totalPoint = myPoint;
			model.cntRank = all.Count;
			// 점수가 없으면 순위 없음 (0)
			model.rank = myPoint > 0 ? 1 + all.FindAll(obj => Score(obj, mode, lastSeason) > myPoint).Count : 0;
			int baseClass = (int)character.classType % 100;
			List<CharacterModel> league = all.FindAll(obj => (int)obj.classType % 100 == baseClass);
			model.league = baseClass;
			model.cntRankLeague = league.Count;
			model.rankLeague = myPoint > 0 ? 1 + league.FindAll(obj => Score(obj, mode, lastSeason) > myPoint).Count : 0;
			model.floor = Get(character.id).towerFloor.GetValueOrDefault(mode);
			model.duration = Get(character.id).towerDuration.GetValueOrDefault(mode);
			MockCommonNetworkHandler.FillInfo(model, character);
			model.power = character.power;
			return model;
		}

		/// <summary>
		/// Every character's ranking of the mode, best first (only the asked character's league when
		/// league is set).
		/// </summary>
		public List<RankingModel> RankingList(CharacterModel me, string mode, bool lastSeason, bool league)
		{
			List<RankingModel> list = new List<RankingModel>();
			foreach (CharacterModel character in MockDatabase.Instance.accountModel.characters)
			{
				if (league && me != null && (int)character.classType % 100 != (int)me.classType % 100) continue;
				list.Add(Ranking(character, mode, lastSeason));
			}
			list.Sort((a, b) => league ? a.rankLeague.CompareTo(b.rankLeague) : a.rank.CompareTo(b.rank));
			return list;
		}

		public static CharacterModel FindCharacter(string characterId)
		{
			return MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == characterId);
		}

		/// <summary>
		/// The character of the request path (account/{0}/character/{1}/…), with the account's cash.
		/// </summary>
		public static CharacterModel FindCharacter(string pattern, string url)
		{
			CharacterModel character = FindCharacter(MockNetworkConnector.GetPathVariable(pattern, url, 1));
			if (character != null)
			{
				character.cash = MockDatabase.Instance.accountModel.cash;
			}
			return character;
		}

		/// <summary>
		/// A key item or ticket of the character (its inventory first, then the account's).
		/// </summary>
		public static InventoryModel FindItem(CharacterModel character, string itemId)
		{
			InventoryModel item = character == null ? null : character.inventory.Find(obj => obj.itemId == itemId);
			if (item == null && MockDatabase.Instance.accountModel.petTicketList != null)
			{
				item = MockDatabase.Instance.accountModel.petTicketList.Find(obj => obj.itemId == itemId);
			}
			return item;
		}

		public static int ItemCount(CharacterModel character, string itemId)
		{
			InventoryModel item = FindItem(character, itemId);
			return item == null ? 0 : item.count;
		}

		/// <summary>
		/// Takes count of the item; false (and nothing taken) when there are fewer.
		/// </summary>
		public static bool UseItem(CharacterModel character, string itemId, int count)
		{
			InventoryModel item = FindItem(character, itemId);
			if (item == null || item.count < count)
			{
				return false;
			}
			item.count -= count;
			if (item.count == 0)
			{
				if (!character.inventory.Remove(item) && MockDatabase.Instance.accountModel.petTicketList != null)
				{
					MockDatabase.Instance.accountModel.petTicketList.Remove(item);
				}
			}
			return true;
		}

		/// <summary>
		/// Adds count of the item to the character, an account ticket to the account (stacking on what it has) and returns the stack.
		/// </summary>
		public static InventoryModel AddItem(CharacterModel character, string itemId, int count)
		{
			List<InventoryModel> holder = MockItemNetworkHandler.Holder(character, itemId);
			InventoryModel item = holder.Find(obj => obj.itemId == itemId);
			if (item == null)
			{
				item = new InventoryModel();
				item.id = MockItemNetworkHandler.NextUniqueId();
				item.itemId = itemId;
				item.equipPart = -1;
				holder.Add(item);
			}
			item.count += count;
			item.gainCount = count;
			return item;
		}

		private static readonly Random random = new Random();

		/// <summary>
		/// One roll of a drop rule (StaticDataManager.itemDropRuleInfo): nothing, or one of its drop
		/// items, weighted by their probabilities; the items go to the character and come back as
		/// rewards. The rule's gold (with its probability, out of 100) is added to the character's
		/// gold and returned in gold.
		/// </summary>
		public static List<ItemModel> RollDrop(CharacterModel character, string dropRuleId, out int gold)
		{
			gold = 0;
			List<ItemModel> items = new List<ItemModel>();
			StaticData.StaticDataManager data = StaticData.StaticDataManager.Instance;
			if (string.IsNullOrEmpty(dropRuleId) || !data.itemDropRuleInfo.ContainKey(dropRuleId))
			{
				return items;
			}
			StaticData.ItemDropRule.RandomDropInfoStruct drop = data.itemDropRuleInfo[dropRuleId].RandomDropInfo;
			if (drop == null)
			{
				return items;
			}

			lock (random)
			{
				if (drop.Gold != null && random.Next(100) < drop.Gold.Probability)
				{
					gold = random.Next(drop.Gold.Min, Math.Max(drop.Gold.Min, drop.Gold.Max) + 1);
					character.gold += gold;
				}

				if (drop.DropItemList == null || drop.DropItemList.Count == 0)
				{
					return items;
				}
				int total = Math.Max(0, drop.DropNothingProbability);
				foreach (StaticData.ItemDropRule.RandomDropInfoStruct.DropItemInfo info in drop.DropItemList) total += Math.Max(0, info.Probability);
				int pick = total <= 0 ? -1 : random.Next(total) - Math.Max(0, drop.DropNothingProbability);
				foreach (StaticData.ItemDropRule.RandomDropInfoStruct.DropItemInfo info in drop.DropItemList)
				{
					if (pick < 0) break;
					pick -= Math.Max(0, info.Probability);
					if (pick < 0 && data.itemInfo.ContainKey(info.Id))
					{
						InventoryModel stack = AddItem(character, info.Id, Math.Max(1, info.Count));
						stack.enhanceLevel = Math.Max(stack.enhanceLevel, info.EnhanceLevel);
						ItemModel item = new ItemModel();
						item.itemId = info.Id;
						item.count = Math.Max(1, info.Count);
						item.enhanceLevel = info.EnhanceLevel;
						items.Add(item);
					}
				}
			}
			return items;
		}

		public static GeneralErrorModel Error(int code, string message)
		{
			GeneralErrorModel error = new GeneralErrorModel();
			error.ErrorCode = code;
			error.Message = message;
			return error;
		}
	}
}
