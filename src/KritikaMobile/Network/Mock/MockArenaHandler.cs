/*
 * Do tries each route suffix against the url, finds the requesting character from the path and
 * passes it to one handler. That handler reads its Hashtable param, changes the shared
 * MockDatabase (account cash, character items and the per-character record) and answers with
 * LitJson text through onResponse or with an error through onError. Several routes depend on an
 * earlier one: an arena finish multiplies by the ticket count stored at start, a team start needs
 * the opposing team stored by getopponents, and a team finish clears that team, so the next fight
 * needs a fresh draw.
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
	/// Answers the arena, rival battle, revenge and team arena routes offline. The opponents are
	/// the other characters of the mock account; each character's points (per season), wins, losses,
	/// revenges and war log are kept in MockDatabase.modeRecords. A refused request answers an error.
	/// </summary>
	public class MockArenaHandler
	{
		/// <summary>
		/// The caller decides what a match is: given the url and a path template with {0} and {1},
		/// it returns true when the url fits that template.
		/// </summary>
		public delegate bool MatchUrl(string url, string path);

		/// <summary>
		/// How long an opponent list stays before it is drawn again (ms).
		/// </summary>
		public const int OPPONENT_EXPIRE_TIME = 10 * 60 * 1000;
		/// <summary>
		/// A cap, not a fixed size: an account with fewer other characters yields a shorter list.
		/// </summary>
		public const int OPPONENT_COUNT = 3;
		/// <summary>
		/// Taken from account cash only when the opponent request sets Charged.
		/// </summary>
		public const int REFRESH_CASH = 1;
		// An arena win pays this cash for each ticket the fight started with (the result popup's cash reward).
		public const int WIN_CASH = 1;

		/// <summary>
		/// Mode keys for Records.Point and Rank, so the arena and the team arena keep separate
		/// points and rankings.
		/// </summary>
		public const string ARENA = "Arena";
		public const string TEAM_ARENA = "TeamArena";

		/// <summary>
		/// Error codes sent through MockModeRecords.Error; the two ticket shortages share the value
		/// 20023.
		/// </summary>
		public const int ERROR_NOT_ENOUGH_CASH = 20021;
		public const int ERROR_NOT_ENOUGH_TEAM_ARENA_TICKET = 20023;
		public const int ERROR_NOT_ENOUGH_ARENA_TICKET = 20023;
		public const int ERROR_NOT_ENOUGH_RIVAL_BATTLE_TICKET = 20027;
		public const int ERROR_NO_OPPONENT = 20404;

		/// <summary>
		/// Read on each access, so it always reaches the record store of the current
		/// MockDatabase.Instance.
		/// </summary>
		private static MockModeRecords Records
		{
			get { return MockDatabase.Instance.modeRecords; }
		}

		/// <summary>
		/// The form the connector first called; errors are answered through Do.
		/// </summary>
		public bool Handle(string url, Hashtable param, NetworkManager.OnResponse onResponse, MatchUrl matchUrl)
		{
			// The lambda ignores its argument, so when Do is called this way a refused request
			// reaches neither callback.
			return Do(url, param, onResponse, error => true, matchUrl);
		}

		/// <summary>
		/// Returns true once a route matched, whether the request was answered or refused, and
		/// false when no route fits and nothing was sent.
		/// </summary>
		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			// Each suffix is joined to account/{0}/character/{1}/ and the first match wins. Every
			// string here must also appear as a switch label, since a match with no label still
			// returns true without answering.
			string[] routes = {
				"exstage/arena/getopponent", "exstage/arena/start", "exstage/arena/finish",
				"exstage/rivalbattle/getopponent", "exstage/rivalbattle/start", "exstage/rivalbattle/finish",
				"exstage/revenge/list", "exstage/revenge/resetCount",
				"teamarena/getopponents", "teamarena/start", "teamarena/finish", "teamarena/giveup", "teamarena/getwarlog" };

			foreach (string route in routes)
			{
				string pattern = "account/{0}/character/{1}/" + route;
				if (!matchUrl(url, pattern))
				{
					continue;
				}
				// The requesting character comes from the url; a missing one is refused with
				// ERROR_NO_OPPONENT, the same code used for missing opponents.
				CharacterModel me = MockModeRecords.FindCharacter(pattern, url);
				if (me == null)
				{
					onError(MockModeRecords.Error(ERROR_NO_OPPONENT, "no character"));
					return true;
				}
				switch (route)
				{
					case "exstage/arena/getopponent":
						GetOpponent(me, param, false, onResponse, onError);
						break;
					case "exstage/rivalbattle/getopponent":
						GetOpponent(me, param, true, onResponse, onError);
						break;
					case "exstage/arena/start":
						StartArena(me, param, onResponse, onError);
						break;
					case "exstage/arena/finish":
						FinishArena(me, param, onResponse);
						break;
					case "exstage/rivalbattle/start":
						StartRivalBattle(me, param, onResponse, onError);
						break;
					case "exstage/rivalbattle/finish":
						FinishRivalBattle(me, param, onResponse);
						break;
					case "exstage/revenge/list":
						RevengeListModel list = new RevengeListModel();
						// The list is sent as stored; FinishArena adds an entry on a loss and
						// removes one on a won revenge.
						list.revengeList = Records.Get(me.id).revengeList;
						onResponse(JsonMapper.ToJson(list));
						break;
					case "exstage/revenge/resetCount":
						ResetRevengeCount(me, onResponse, onError);
						break;
					case "teamarena/getopponents":
						GetTeamOpponents(me, param, onResponse, onError);
						break;
					case "teamarena/start":
						StartTeamArena(me, param, onResponse, onError);
						break;
					case "teamarena/finish":
						FinishTeamArena(me, param, false, onResponse);
						break;
					case "teamarena/giveup":
						FinishTeamArena(me, param, true, onResponse);
						break;
					case "teamarena/getwarlog":
						TeamArenaWarLogListModel log = new TeamArenaWarLogListModel();
						log.warLogInfoList = Records.Get(me.id).warLogList;
						onResponse(JsonMapper.ToJson(log));
						break;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Null counts as false. Convert.ToBoolean accepts bools, numbers (non-zero is true) and
		/// the strings "True" and "False", and throws FormatException on other strings such as "1".
		/// </summary>
		private static bool ToBool(object value)
		{
			return value != null && Convert.ToBoolean(value);
		}

		/// <summary>
		/// Null gives the default. Convert.ToInt32 rounds doubles to the nearest integer, with ties
		/// going to the even one, and throws on text that is not a number.
		/// </summary>
		private static int ToInt(object value, int defaultValue)
		{
			return value == null ? defaultValue : Convert.ToInt32(value);
		}

		/// <summary>
		/// Points won by beating an opponent: 10, plus one for every 100 power the opponent has over
		/// the player, at least 5.
		/// </summary>
		private static int WinPoint(CharacterModel me, int opponentPower)
		{
			// Integer division truncates toward zero. Example: with me at 1000, an opponent at
			// 1450 gives 10 + 4 = 14, and an opponent at 250 gives 10 - 7 = 3, which is raised to
			// 5.
			return Math.Max(5, 10 + (opponentPower - me.power) / 100);
		}

		/// <summary>
		/// The other characters of the account, nearest in power first.
		/// </summary>
		private static List<CharacterModel> OtherCharacters(CharacterModel me)
		{
			// Takes every account character except me. List.Sort is not stable, so characters at
			// the same distance come back in no fixed order.
			List<CharacterModel> others = MockDatabase.Instance.accountModel.characters.FindAll(obj => obj.id != me.id);
			others.Sort((a, b) => Math.Abs(a.power - me.power).CompareTo(Math.Abs(b.power - me.power)));
			return others;
		}

		private static int Rank(CharacterModel character, string mode)
		{
			return Records.Ranking(character, mode, false).rank;
		}

		/// <summary>
		/// Builds one opponent entry with the arena pet set. winPoint is reckoned against me, and
		/// grade is whatever the caller passes.
		/// </summary>
		private static OpponentModel.Opponent ToOpponent(CharacterModel me, CharacterModel character, int grade)
		{
			OpponentModel.Opponent opponent = new OpponentModel.Opponent();
			MockCommonNetworkHandler.FillInfo(opponent, character, (int)Lobby.Inventory.PetInventoryController.PetEquipType.ARENA);
			opponent.id = character.id;
			opponent.power = character.power;
			// totalPower is the sum over every account character, me and the opponent included,
			// not the opponent's power alone.
			opponent.totalPower = 0;
			foreach (CharacterModel c in MockDatabase.Instance.accountModel.characters) opponent.totalPower += c.power;
			opponent.winPoint = WinPoint(me, character.power);
			opponent.winCount = Records.Get(character.id).arenaWin;
			opponent.rank = Rank(character, ARENA);
			opponent.grade = grade;
			// A copy, so later changes to this entry's slots do not touch the character's own
			// list.
			opponent.skillSlots = new List<string>(character.skillSlots ?? new List<string>());
			return opponent;
		}

		/// <summary>
		/// Three opponents, weakest first: grade 0 (easy), 1 (normal), 2 (hard). A charged refresh
		/// costs REFRESH_CASH and draws the list again.
		/// </summary>
		private static void GetOpponent(CharacterModel me, Hashtable param, bool rival, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			MockModeRecords.CharacterRecord record = Records.Get(me.id);
			bool charged = ToBool(param["Charged"]);
			AccountModel account = MockDatabase.Instance.accountModel;
			// Cash for a charged refresh is taken before the draw. A charged request always draws
			// again; otherwise the stored list is reused until it is ten minutes old.
			if (charged)
			{
				if (account.cash < REFRESH_CASH)
				{
					onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_CASH, "not enough cash"));
					return;
				}
				account.cash -= REFRESH_CASH;
			}

			// While the list is empty the draw happens whatever opponentsMadeAt holds.
			double elapsed = (DateTime.UtcNow - record.opponentsMadeAt).TotalMilliseconds;
			if (charged || record.opponents.Count == 0 || elapsed >= OPPONENT_EXPIRE_TIME)
			{
				List<CharacterModel> picked = OtherCharacters(me);
				// Keeps the three nearest in power, then orders them weakest first so that each
				// index becomes the grade. Example: me at 1000 with others at 900, 1050, 1200 and
				// 2000 keeps 1050, 900 and 1200, then grades 900 as 0, 1050 as 1 and 1200 as 2.
				if (picked.Count > OPPONENT_COUNT) picked.RemoveRange(OPPONENT_COUNT, picked.Count - OPPONENT_COUNT);
				picked.Sort((a, b) => a.power.CompareTo(b.power));

				record.opponents.Clear();
				for (int i = 0; i < picked.Count; ++i)
				{
					record.opponents.Add(ToOpponent(me, picked[i], i));
				}
				record.opponentsMadeAt = DateTime.UtcNow;
				// Reset so that a fresh list reports the full 600000 ms.
				elapsed = 0;
			}

			// A rival's winCount is the step of the rival battle (RivalBattleInfo.stepDataList), the
			// rival battles this character has won.
			foreach (OpponentModel.Opponent opponent in record.opponents)
			{
				// Set again on every call, so stored entries never show a stale count. For a rival
				// battle, all three entries show the same step, which is my own.
				opponent.winCount = rival ? RivalStep(record) : Records.Get(opponent.id).arenaWin;
			}

			OpponentModel model = new OpponentModel();
			model.opponentList = record.opponents;
			// Always positive, because a list at or past 600000 ms was redrawn above. Example: a
			// list drawn 4 minutes ago gives 600000 - 240000 = 360000.
			model.expireTime = (int)(OPPONENT_EXPIRE_TIME - elapsed);
			model.charged = charged;
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Maps buff shop ids to the buff id and level the stage uses. A string is refused as a
		/// whole because it would otherwise enumerate its characters; unknown ids are skipped and
		/// duplicates are kept.
		/// </summary>
		public static List<StageBuffModel> ToStageBuffs(object buffItemList)
		{
			List<StageBuffModel> buffs = new List<StageBuffModel>();
			IEnumerable ids = buffItemList as IEnumerable;
			if (ids == null || buffItemList is string)
			{
				return buffs;
			}
			foreach (object id in ids)
			{
				string key = id == null ? null : id.ToString();
				if (key == null || !StaticDataManager.Instance.buffShop.ContainKey(key)) continue;
				StageBuffModel buff = new StageBuffModel();
				buff.id = StaticDataManager.Instance.buffShop[key].BuffId;
				buff.level = StaticDataManager.Instance.buffShop[key].BuffLevel;
				buffs.Add(buff);
			}
			return buffs;
		}

		/// <summary>
		/// The buffs a fight starts with (BuffItemList, buff shop ids): a held one is used up, one not
		/// held is bought for the buff shop's price (gold or cash).
		/// </summary>
		private static bool UseBuffs(CharacterModel me, object buffItemList, NetworkManager.OnError onError)
		{
			List<string> ids = new List<string>();
			IEnumerable list = buffItemList as IEnumerable;
			if (list != null && !(buffItemList is string))
			{
				foreach (object id in list)
				{
					if (id != null && StaticDataManager.Instance.buffShop.ContainKey(id.ToString())) ids.Add(id.ToString());
				}
			}
			// Prices of all ids not held are summed first so that a single Pay call covers them.
			// If Pay fails, nothing is used and false is returned. An id that is listed twice and
			// not held is priced twice.
			int gold = 0, cash = 0;
			foreach (string id in ids)
			{
				if (MockModeRecords.ItemCount(me, id) > 0) continue;
				BuffShopData shop = StaticDataManager.Instance.buffShop[id];
				if (shop.PaymentType == BuffShopData.PriceType.CASH) cash += shop.Price;
				else gold += shop.Price;
			}
			if (!MockItemNetworkHandler.Pay(me, gold, cash, onError))
			{
				return false;
			}
			// Runs only after payment, once per listed id, whether that item was held or just paid
			// for.
			foreach (string id in ids)
			{
				MockModeRecords.UseItem(me, id, 1);
			}
			return true;
		}

		/// <summary>
		/// Arena (KeyFactor arena tickets) or revenge (one revenge ticket, RevengeId) start: the full
		/// opponent comes back, with the revenge's grade for a revenge.
		/// </summary>
		private static void StartArena(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			CharacterModel opponent = MockModeRecords.FindCharacter(param["OpponentCharacterId"] == null ? null : param["OpponentCharacterId"].ToString());
			// Naming myself as the opponent is refused the same way as an unknown id.
			if (opponent == null || opponent.id == me.id)
			{
				onError(MockModeRecords.Error(ERROR_NO_OPPONENT, "no such opponent"));
				return;
			}

			long revengeId = param["RevengeId"] == null ? -1 : Convert.ToInt64(param["RevengeId"]);
			int grade = ToInt(param["OpponentDifficulty"], 0);
			string ticket = Constants.ITEM_ARENA_TICKET_STRING;
			// KeyFactor is the ticket count and is at least one: missing or 0 gives 1, and 3 gives
			// 3.
			int tickets = Math.Max(1, ToInt(param["KeyFactor"], 1));
			// A revenge fight overrides the ticket type, count and grade with one revenge ticket
			// and the revenge's stored grade.
			if (revengeId >= 0)
			{
				RevengeInfoModel revenge = Records.Get(me.id).revengeList.Find(obj => obj.revengeId == revengeId);
				if (revenge == null)
				{
					onError(MockModeRecords.Error(ERROR_NO_OPPONENT, "no such revenge"));
					return;
				}
				ticket = Constants.ITEM_ARENA_REVENGE_TICKET_STRING;
				tickets = 1;
				grade = revenge.grade;
			}
			// Tickets are checked before the buffs are paid and taken after, so a refused payment
			// leaves the tickets in place.
			if (MockModeRecords.ItemCount(me, ticket) < tickets)
			{
				onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_ARENA_TICKET, "not enough " + ticket));
				return;
			}
			if (!UseBuffs(me, param["BuffItemList"], onError))
			{
				return;
			}
			MockModeRecords.UseItem(me, ticket, tickets);
			// Stored for FinishArena, which multiplies the points and cash by it; a revenge stores
			// 1.
			Records.Get(me.id).arenaKeyFactor = tickets;

			ArenaStartInfoModel model = new ArenaStartInfoModel();
			model.updatedCharacterInfo = me;
			model.stageBuffList = ToStageBuffs(param["BuffItemList"]);
			model.opponent = ToOpponent(me, opponent, grade);
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Copies the season point into the reply, cutting the long to an int, together with its
		/// high-water pointReward.
		/// </summary>
		private static ArenaResultModel Result(CharacterModel me, MockModeRecords.SeasonPoint point, int roundCount)
		{
			ArenaResultModel result = new ArenaResultModel();
			result.updatedCharacterInfo = me;
			result.accountModel = MockDatabase.Instance.accountModel;
			result.rewardItemIdList = new List<ItemModel>();
			result.point = (int)point.point;
			result.pointReward = point.pointReward;
			result.roundCount = roundCount;
			return result;
		}

		/// <summary>
		/// Arena or revenge result: a win adds the opponent's win point (times the point buff and the
		/// tickets the fight started with, with WIN_CASH a ticket; a revenge gives
		/// ARENA_REVENGE_SCORELIST[grade]) and removes the revenge; a loss takes half and puts the
		/// opponent on the revenge list.
		/// </summary>
		private static void FinishArena(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			MockModeRecords.CharacterRecord record = Records.Get(me.id);
			MockModeRecords.SeasonPoint point = Records.Point(me.id, ARENA);
			bool clear = ToBool(param["Clear"]);
			// The give-up path of the arena screen spells the key "OppnentCharacterId".
			object opponentId = param["OpponentCharacterId"] ?? param["OppnentCharacterId"];
			CharacterModel opponent = MockModeRecords.FindCharacter(opponentId == null ? null : opponentId.ToString());
			long revengeId = param["RevengeId"] == null ? -1 : Convert.ToInt64(param["RevengeId"]);
			RevengeInfoModel revenge = revengeId >= 0 ? record.revengeList.Find(obj => obj.revengeId == revengeId) : null;
			// PointBuff is a fraction added to one: 0.5 makes a win worth 1.5 times as much.
			double pointBuff = param["PointBuff"] == null ? 0d : Convert.ToDouble(param["PointBuff"]);

			// A missing opponent makes the change 0. A revenge replaces the change with its score,
			// with the grade clamped into the score list.
			int change = opponent == null ? 0 : WinPoint(me, opponent.power);
			if (revenge != null)
			{
				int[] scores = Constants.ARENA_REVENGE_SCORELIST;
				change = scores[Math.Max(0, Math.Min(scores.Length - 1, revenge.grade))];
			}

			if (clear)
			{
				// The buffed value is truncated before the ticket multiple is applied. Example:
				// change 14, PointBuff 0.5 and two tickets give (long)21 * 2 = 42 points, plus 2
				// cash when the fight is not a revenge.
				point.point += (long)(change * (1 + pointBuff)) * record.arenaKeyFactor;
				record.arenaWin++;
				if (revenge != null) record.revengeList.Remove(revenge);
				else MockDatabase.Instance.accountModel.cash += WIN_CASH * record.arenaKeyFactor;
			}
			else
			{
				// Takes half the change by integer division and never goes below zero: a change of
				// 15 takes 7, so 20 becomes 13 and 5 becomes 0.
				point.point = Math.Max(0, point.point - change / 2);
				record.arenaLose++;
				// 진 상대는 복수전 목록에 남는다.
				if (opponent != null && revenge == null)
				{
					RevengeInfoModel lost = new RevengeInfoModel();
					// Ids count up from revengeSeq, so each lost opponent gets the next number.
					lost.revengeId = ++record.revengeSeq;
					lost.opponentCharacterId = opponent.id;
					lost.numPoint = change;
					lost.isWin = false;
					lost.grade = ToInt(param["OpponentDifficulty"], 0);
					lost.challengeTime = DateTime.Now.ToString("yyyyMMddHHmmss");
					lost.characterName = opponent.name;
					lost.power = opponent.power;
					lost.classType = (int)opponent.classType;
					lost.level = opponent.level;
					lost.rank = Rank(opponent, ARENA);
					CharacterInfoModel info = new CharacterInfoModel();
					MockCommonNetworkHandler.FillInfo(info, opponent);
					lost.equipments = info.equipments;
					record.revengeList.Add(lost);
				}
			}
			// pointReward only rises, keeping the highest point reached.
			point.pointReward = Math.Max(point.pointReward, (int)point.point);
			point.count++;
			// arenaRound counts every finish, win or loss, and is sent as roundCount.
			record.arenaRound++;

			onResponse(JsonMapper.ToJson(Result(me, point, record.arenaRound)));
		}

		/// <summary>
		/// Rival battle: the chosen character of the account, for one of the character's own rival
		/// battle tickets (rivalBattleCount); the buffs are used or bought as the arena's.
		/// </summary>
		private static void StartRivalBattle(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			CharacterModel opponent = MockModeRecords.FindCharacter(param["OpponentCharacterId"] == null ? null : param["OpponentCharacterId"].ToString());
			if (opponent == null || opponent.id == me.id)
			{
				onError(MockModeRecords.Error(ERROR_NO_OPPONENT, "no such opponent"));
				return;
			}
			// The ticket is the character's own rivalBattleCount, not an inventory item, and it is
			// taken only after the buffs are paid.
			if (me.rivalBattleCount < 1)
			{
				onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_RIVAL_BATTLE_TICKET, "no rival battle ticket"));
				return;
			}
			if (!UseBuffs(me, param["BuffItemList"], onError))
			{
				return;
			}
			me.rivalBattleCount--;

			ArenaStartInfoModel model = new ArenaStartInfoModel();
			model.updatedCharacterInfo = me;
			model.stageBuffList = ToStageBuffs(param["BuffItemList"]);
			model.opponent = ToOpponent(me, opponent, ToInt(param["OpponentDifficulty"], 0));
			// Replaces the opponent's arena win count with my rival step, as GetOpponent does for
			// rivals.
			model.opponent.winCount = RivalStep(Records.Get(me.id));
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Returns my rival wins clamped to the last step index. With 5 steps, 7 wins gives 4; with
		/// no step data, steps is 1 and the result is always 0.
		/// </summary>
		private static int RivalStep(MockModeRecords.CharacterRecord record)
		{
			RivalBattle rival = StaticDataManager.Instance.RivalBattleInfo;
			int steps = (rival == null || rival.stepDataList == null) ? 1 : Math.Max(1, rival.stepDataList.Count);
			return Math.Min(record.rivalWin, steps - 1);
		}

		/// <summary>
		/// A rival won pays the step's cash (RivalBattleInfo, by the wins so far) and counts a win.
		/// </summary>
		private static void FinishRivalBattle(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			MockModeRecords.CharacterRecord record = Records.Get(me.id);
			if (ToBool(param["Clear"]))
			{
				RivalBattle rival = StaticDataManager.Instance.RivalBattleInfo;
				if (rival != null && rival.stepDataList != null && rival.stepDataList.Count > 0)
				{
					// The step is read before rivalWin grows, so the first win pays step 0's
					// rewardCash.
					MockDatabase.Instance.accountModel.cash += rival.stepDataList[RivalStep(record)].rewardCash;
				}
				// The win is counted even when there is no step data. A loss changes nothing but
				// still gets an answer.
				record.rivalWin++;
			}
			StageResultModel result = new StageResultModel();
			result.updatedCharacterInfo = me;
			result.accountModel = MockDatabase.Instance.accountModel;
			result.rewardItemIdList = new List<ItemModel>();
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// Buys ARENA_REVENGECOUNT_MAX revenge tickets for ARENA_REVENGECOUNT_CASH cash.
		/// </summary>
		private static void ResetRevengeCount(CharacterModel me, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			int price = Constants.ARENA_REVENGECOUNT_CASH;
			if (account.cash < price)
			{
				onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_CASH, "not enough cash"));
				return;
			}
			account.cash -= price;
			// Tops the tickets up to ARENA_REVENGECOUNT_MAX. When they are already at that level,
			// missing is 0, nothing is added, and the price is still taken.
			int missing = Constants.ARENA_REVENGECOUNT_MAX - MockModeRecords.ItemCount(me, Constants.ITEM_ARENA_REVENGE_TICKET_STRING);
			InventoryModel tickets = MockModeRecords.AddItem(me, Constants.ITEM_ARENA_REVENGE_TICKET_STRING, Math.Max(0, missing));

			ResultOfBuyModel model = new ResultOfBuyModel();
			model.cash = account.cash;
			model.gold = me.gold;
			model.buyItemList = new List<InventoryModel>();
			model.buyItemList.Add(tickets);
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Like ToOpponent, but uses the team arena pet set and the team arena points, wins, losses
		/// and rank.
		/// </summary>
		private static TeamArenaOpponentsModel.TeamArenaOpponent ToTeamOpponent(CharacterModel character)
		{
			TeamArenaOpponentsModel.TeamArenaOpponent opponent = new TeamArenaOpponentsModel.TeamArenaOpponent();
			MockCommonNetworkHandler.FillInfo(opponent, character, (int)Lobby.Inventory.PetInventoryController.PetEquipType.TEAMARENA);
			opponent.id = character.id;
			opponent.power = character.power;
			opponent.point = (int)Records.Point(character.id, TEAM_ARENA).point;
			opponent.winCount = Records.Get(character.id).teamWin;
			opponent.loseCount = Records.Get(character.id).teamLose;
			opponent.rank = Rank(character, TEAM_ARENA);
			opponent.skillSlots = new List<string>(character.skillSlots ?? new List<string>());
			return opponent;
		}

		/// <summary>
		/// Returns the members' average, not their sum, and 0 for an empty team: members at 900,
		/// 1000 and 1100 give 1000.
		/// </summary>
		private static int TeamPower(TeamArenaOpponentsModel.TeamArenaOpponent team)
		{
			int power = 0;
			foreach (TeamArenaOpponentsModel.TeamArenaOpponent member in team.teamMembers) power += member.power;
			return team.teamMembers.Count == 0 ? 0 : power / team.teamMembers.Count;
		}

		/// <summary>
		/// Reads CharacterId1 to CharacterId3 in order and skips any that are absent.
		/// </summary>
		private static List<string> MyTeam(Hashtable param)
		{
			List<string> myTeam = new List<string>();
			for (int i = 1; i <= 3; ++i)
			{
				if (param["CharacterId" + i] != null) myTeam.Add(param["CharacterId" + i].ToString());
			}
			return myTeam;
		}

		/// <summary>
		/// The opposing team: the three characters nearest in power that are not in my team
		/// (CharacterId1..3). The match (Charged) draws it; a refresh draws it again for the
		/// teamArenaRefreshPriceList price of the refreshes so far.
		/// </summary>
		private static void GetTeamOpponents(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			MockModeRecords.CharacterRecord record = Records.Get(me.id);
			AccountModel account = MockDatabase.Instance.accountModel;
			bool charged = ToBool(param["Charged"]);
			bool refresh = ToBool(param["Refresh"]);
			// Refresh wins over Charged. A charged request without Refresh resets the refresh
			// count, so the price steps start again.
			if (refresh)
			{
				List<int> prices = StaticDataManager.Instance.constants.teamArenaRefreshPriceList.cashList;
				// The price rises with the refreshes so far and stays at the last entry: with
				// prices 10, 20 and 50 and four refreshes, it is 50. An empty price list makes a
				// refresh free.
				int price = prices.Count == 0 ? 0 : prices[Math.Min(record.teamRefreshCount, prices.Count - 1)];
				if (account.cash < price)
				{
					onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_CASH, "not enough cash"));
					return;
				}
				account.cash -= price;
				record.teamRefreshCount++;
			}
			else if (charged)
			{
				record.teamRefreshCount = 0;
			}

			List<string> myTeam = MyTeam(param);
			// Me and my team members are left out, so the account needs at least three characters
			// beyond them.
			List<CharacterModel> others = OtherCharacters(me).FindAll(obj => !myTeam.Contains(obj.id));
			if (others.Count < 3)
			{
				onError(MockModeRecords.Error(ERROR_NO_OPPONENT, "not enough characters for an opposing team"));
				return;
			}

			// Only Charged, Refresh or the lack of a stored team triggers a new draw; otherwise
			// the stored team is returned even if my team has changed since.
			if (charged || refresh || record.teamOpponent == null)
			{
				// The nearest character is both the leader whose fields fill opponentInfo and the
				// first of the three teamMembers.
				TeamArenaOpponentsModel.TeamArenaOpponent leader = ToTeamOpponent(others[0]);
				for (int i = 0; i < 3; ++i)
				{
					leader.teamMembers.Add(ToTeamOpponent(others[i]));
				}
				record.teamOpponent = leader;
			}

			TeamArenaOpponentsModel model = new TeamArenaOpponentsModel();
			model.opponentInfo = record.teamOpponent;
			model.charged = charged;
			model.winPoint = WinPoint(me, TeamPower(record.teamOpponent));
			// A loss is worth half the win, by integer division: winPoint 15 gives losePoint 7.
			model.losePoint = model.winPoint / 2;
			model.petList = new List<InventoryModel>();
			foreach (TeamArenaOpponentsModel.TeamArenaOpponent member in record.teamOpponent.teamMembers)
			{
				if (member.petInventoryModelList != null) model.petList.AddRange(member.petInventoryModelList);
			}
			model.petAllList = account.petList ?? new List<InventoryModel>();
			model.cash = account.cash;
			model.teamArenaTicket = MockModeRecords.ItemCount(me, Constants.ITEM_TEAM_ARENA_TICKET_STRING);
			model.teamArenaRefreshCount = record.teamRefreshCount;
			model.state = 1;
			onResponse(JsonMapper.ToJson(model));
		}

		private static void StartTeamArena(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			MockModeRecords.CharacterRecord record = Records.Get(me.id);
			if (record.teamOpponent == null)
			{
				onError(MockModeRecords.Error(ERROR_NO_OPPONENT, "no opposing team drawn"));
				return;
			}
			// The ticket is taken here, once a drawn team exists and before anything else can
			// refuse the start.
			if (!MockModeRecords.UseItem(me, Constants.ITEM_TEAM_ARENA_TICKET_STRING, 1))
			{
				onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_TEAM_ARENA_TICKET, "no team arena ticket"));
				return;
			}

			TeamArenaStartInfoModel model = new TeamArenaStartInfoModel();
			// This is the id FinishTeamArena will give its log entry, as long as no other log
			// entry is written in between.
			model.warLogId = record.warLogList.Count + 1;
			model.opponent = record.teamOpponent;
			model.updatedCharacterInfo = me;
			// StartTeamArenaController sends only CharacterId (the leader); the team screen all three.
			List<string> team = MyTeam(param);
			if (team.Count == 0 && param["CharacterId"] != null) team.Add(param["CharacterId"].ToString());
			foreach (string id in team)
			{
				CharacterModel ally = MockModeRecords.FindCharacter(id);
				if (ally != null) model.allyMembers.Add(ToTeamOpponent(ally));
			}
			// The team and its pets (PetId1..3) are kept for the team ranking, which sets up the team screen.
			record.team = team;
			record.teamPets = new List<long>();
			for (int i = 1; i <= team.Count; ++i)
			{
				// Stores one pet id per team slot, in the same order as team; a missing PetIdN
				// stores 0.
				record.teamPets.Add(param["PetId" + i] == null ? 0 : Convert.ToInt64(param["PetId" + i]));
			}
			model.winPoint = WinPoint(me, TeamPower(record.teamOpponent));
			model.losePoint = model.winPoint / 2;
			// All three derived values are half of winPoint: winPoint 14 gives 7 for each.
			model.opponentWinPoint = model.losePoint;
			model.opponentLosePoint = model.winPoint / 2;
			model.opponentRankTeamPetList = new List<InventoryModel>();
			model.state = 1;
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Ends a team arena fight (giving up counts as a loss) and writes it to the war log.
		/// </summary>
		private static void FinishTeamArena(CharacterModel me, Hashtable param, bool giveUp, NetworkManager.OnResponse onResponse)
		{
			MockModeRecords.CharacterRecord record = Records.Get(me.id);
			MockModeRecords.SeasonPoint point = Records.Point(me.id, TEAM_ARENA);
			// Giving up counts as a loss whatever Clear says.
			bool clear = !giveUp && ToBool(param["Clear"]);
			TeamArenaOpponentsModel.TeamArenaOpponent team = record.teamOpponent;
			// With no stored team, the opponent power is my own, so a win is worth 10.
			int winPoint = WinPoint(me, team == null ? me.power : TeamPower(team));
			// A win adds winPoint and a loss subtracts half of it, with the total floored at zero:
			// winPoint 15 gives +15 or -7.
			int change = clear ? winPoint : -(winPoint / 2);
			point.point = Math.Max(0, point.point + change);
			point.pointReward = Math.Max(point.pointReward, (int)point.point);
			point.count++;
			if (clear) record.teamWin++; else record.teamLose++;

			TeamArenaWarLogListModel.TeamAreanWarLogInfo log = new TeamArenaWarLogListModel.TeamAreanWarLogInfo();
			// Numbered from the count before the insert, so ids run 1, 2, 3 while the newest entry
			// sits first in the list.
			log.warLogId = record.warLogList.Count + 1;
			log.isWin = clear;
			log.updatePoint = change;
			log.point = (int)point.point;
			log.logTime = MockModeRecords.NowUnixTime;
			// The names, classes and levels of the three members are filled in only when a full
			// team was stored.
			if (team != null && team.teamMembers.Count >= 3)
			{
				log.characterName = team.teamMembers[0].name; log.classType = (int)team.teamMembers[0].classType; log.level = team.teamMembers[0].level;
				log.characterName1 = team.teamMembers[1].name; log.classType1 = (int)team.teamMembers[1].classType; log.level1 = team.teamMembers[1].level;
				log.characterName2 = team.teamMembers[2].name; log.classType2 = (int)team.teamMembers[2].classType; log.level2 = team.teamMembers[2].level;
			}
			record.warLogList.Insert(0, log);
			// Cleared, so the next start is refused until getopponents draws a team again.
			record.teamOpponent = null;

			if (giveUp)
			{
				TeamArenaStartInfoModel model = new TeamArenaStartInfoModel();
				model.warLogId = log.warLogId;
				model.updatedCharacterInfo = me;
				// The reply for giving up carries the points lost as a positive losePoint.
				model.losePoint = -change;
				model.state = 1;
				onResponse(JsonMapper.ToJson(model));
				return;
			}

			// teamRound grows before it is sent; it counts finishes but not give-ups.
			onResponse(JsonMapper.ToJson(Result(me, point, ++record.teamRound)));
		}
	}
}
