/*
 * Plays the guild war server offline by keeping each guild's daily war, defenders, attacker
 * roster, battle logs and season rankings in MockModeRecords and answering each route from them.
 * Do matches the URL, finds the asking character's guild and passes the request to Answer. Answer
 * always calls War first, and War rolls both paired guilds over to today through Roll, so any
 * request, even a plain info read, can close yesterday's war. Roll is the only place where a day
 * turns over: it settles the old war's season points, draws the day's reward index, deals new
 * defenders from the guild's tower records and clears the logs. A battle is startBattle and then
 * finishBattle against one defender number; only finishBattle writes the log that counts toward
 * the attacker's daily limit and moves both guilds' scores.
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
	/// Answers the guild war routes offline. The guilds are the offline server's (MockModeRecords.guilds):
	/// every day (server time; no war on Sundays) they are paired in the order they were founded, and a
	/// guild left without a partner has no war that day (GuildMatchErrorCode.LevelMismatch). Each guild's
	/// members defend its six towers in turn (on the towers' built floors); the guild's attackers (at
	/// first every member) fight the other guild's defenders, GUILD_WAR_COUNT_MAX times a day each, with
	/// the duel health of MockDatabase.guildWarOpponentModel. A defender beaten counts one for the
	/// attacking guild and pays its attacker GUILD_WAR_WINP0INT season points and GUILD_WAR_WINGSP; at the
	/// day's end the war is won (3 guild season points), drawn (1) or lost. Seasons are
	/// MockModeRecords' weeks; MockModeRecords.guildWarRankings keeps each season's guild points.
	/// </summary>
	public class MockGuildWarHandler
	{
		/// <summary>
		/// The caller's test of a URL against a route pattern with two placeholders; Do uses only
		/// its yes or no answer.
		/// </summary>
		public delegate bool MatchUrl(string url, string path);

		// PopupGuildWarSelectAttacker 가 보이는 오류
		public const int ERROR_INVALID_TIME = 30273;
		public const int ERROR_INVALID_ATTACKER_LIST = 30276;
		public const int ERROR_INVALID_GUILD_MEMBER = 30279;
		public const int ERROR_NOT_ENOUGH_ATTACKER = 30280;

		/// <summary>
		/// Defenders are dealt to tower types by member index modulo this count, so only the
		/// TowerType values 0 to 5 receive defenders.
		/// </summary>
		public const int DEFENDER_TOWER_COUNT = 6;
		/// <summary>
		/// Added in Roll to the previous war's own season entry when that war is settled; a loss
		/// adds nothing.
		/// </summary>
		public const int WIN_SEASON_POINT = 3;
		public const int DRAW_SEASON_POINT = 1;

		// 공격자 명단은 서버 시각 11시 30분까지 바꾼다 (PopupGuildWarSelectAttacker).
		private static readonly TimeSpan AttackerSaveLimit = new TimeSpan(11, 30, 0);

		/// <summary>
		/// Shared by every guild's Roll, which locks on it before drawing the reward index.
		/// </summary>
		private static readonly Random random = new Random();

		private static MockModeRecords Records
		{
			get { return MockDatabase.Instance.modeRecords; }
		}

		/// <summary>
		/// Returns true once a route has matched, even when it answers with an error. Returns false
		/// only when no guild war route matches, so the URL is left unanswered here.
		/// </summary>
		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			string[] routes = { "guildWar/info", "guildWar/currentRanking", "guildWar/seasonRanking", "guildWar/sendpushattack",
				"guildWar/lobby/info", "guildWar/lobby/startBattle", "guildWar/lobby/finishBattle", "guildWar/lobby/attackerList",
				"guildWar/lobby/updateAttackerList", "guildWar/lobby/warLog", "guildWar/isGuildWarOnAir" };
			foreach (string route in routes)
			{
				string pattern = "account/{0}/character/{1}/" + route;
				if (!matchUrl(url, pattern))
				{
					continue;
				}
				CharacterModel me = MockModeRecords.FindCharacter(pattern, url);
				Guild guild = me == null ? null : MockGuildHandler.MyGuild(me);
				// A character with no guild, or a URL naming no known character, gets this error
				// before any war state is created.
				if (guild == null)
				{
					onError(MockModeRecords.Error(ERROR_INVALID_GUILD_MEMBER, "no guild"));
					return true;
				}
				GeneralErrorModel error = Answer(route, me, guild, param, onResponse);
				if (error != null)
				{
					onError(error);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Server time: UTC moved by the account's time zone (AccountManager.timezoneRawOffset).
		/// </summary>
		private static DateTime ServerNow
		{
			// The offset is read as milliseconds, so an offset of 32,400,000 moves UTC forward by
			// nine hours. Every daily rule here follows this clock: the day key, Sunday, the 11:30
			// roster limit and remainTime.
			get { return DateTime.UtcNow.AddMilliseconds(MockDatabase.Instance.accountModel.timezoneRawOffset); }
		}

		private static bool IsWarDay
		{
			// On Sundays Opponent returns null, so the war is unmatched, warStatus reads ENDED and
			// isGuildWarOnAir answers -1.
			get { return ServerNow.DayOfWeek != DayOfWeek.Sunday; }
		}

		private static bool CanManage(CharacterModel me)
		{
			return me.guildMember.grade == GuildMember.GUILDMEMBER_GRADE_MASTER
				|| (me.guildMember.grade == GuildMember.GUILDMEMBER_GRADE_MANAGER && me.guildMember.authority == (int)GuildMember.AuthorityType.ADMIN);
		}

		/// <summary>
		/// Today's opponent: the guilds are paired in the order they were founded (1st with 2nd, 3rd with 4th …).
		/// </summary>
		private static Guild Opponent(Guild guild)
		{
			if (!IsWarDay)
			{
				return null;
			}
			// The guild list is sorted by ascending guildId on each call, so adding a guild can
			// change every later pairing.
			List<Guild> guilds = new List<Guild>(Records.guilds);
			guilds.Sort((a, b) => a.guildId.CompareTo(b.guildId));
			int index = guilds.IndexOf(guild);
			// An even index pairs with the next guild and an odd index with the one before. With
			// five guilds, index 4 looks for index 5, which does not exist, so that guild has no
			// opponent.
			int pair = index % 2 == 0 ? index + 1 : index - 1;
			return pair < guilds.Count ? guilds[pair] : null;
		}

		private static List<string> Attackers(Guild guild)
		{
			List<string> attackers;
			if (!Records.guildWarAttackers.TryGetValue(guild.guildId, out attackers))
			{
				// 처음에는 길드원 모두가 공격자다.
				attackers = MockGuildHandler.Members(guild.guildId, GuildMember.StatusType.ACCEPT).ConvertAll(obj => obj.id);
				// Only the first GUILD_WAR_ATTACKER_MAX members, in the order Members returns
				// them, are kept. The stored list is the one later routes read until
				// updateAttackerList replaces it.
				if (attackers.Count > Constants.GUILD_WAR_ATTACKER_MAX) attackers.RemoveRange(Constants.GUILD_WAR_ATTACKER_MAX, attackers.Count - Constants.GUILD_WAR_ATTACKER_MAX);
				Records.guildWarAttackers.Add(guild.guildId, attackers);
			}
			return attackers;
		}

		/// <summary>
		/// Today's battles of the guild's attackers, newest first.
		/// </summary>
		private static List<GuildWarLogModel> Logs(Guild guild)
		{
			List<GuildWarLogModel> logs;
			// Created on first use and cleared by Roll each day. finishBattle inserts each new
			// entry at index 0, which keeps the list newest first.
			if (!Records.guildWarLogs.TryGetValue(guild.guildId, out logs))
			{
				logs = new List<GuildWarLogModel>();
				Records.guildWarLogs.Add(guild.guildId, logs);
			}
			return logs;
		}

		/// <summary>
		/// A guild's points of a season (one entry per guild that took part).
		/// </summary>
		private static GuildWarRankingModel SeasonEntry(int season, Guild guild)
		{
			GuildWarRankingListModel record;
			// A season record appears the first time any guild's entry for it is asked for. The
			// entry's name is refreshed on every call so that renames show up in rankings.
			if (!Records.guildWarRankings.TryGetValue(season, out record))
			{
				record = new GuildWarRankingListModel();
				record.seasonNo = season;
				record.rankingList = new List<GuildWarRankingModel>();
				Records.guildWarRankings.Add(season, record);
			}
			GuildWarRankingModel entry = record.rankingList.Find(obj => obj.guildId == guild.guildId);
			if (entry == null)
			{
				entry = new GuildWarRankingModel();
				entry.guildId = guild.guildId;
				record.rankingList.Add(entry);
			}
			entry.guildName = guild.guildName;
			return entry;
		}

		/// <summary>
		/// The guild's war of today: the first request of a day closes the guild's last war (its result and
		/// season points) and starts a new one with fresh defenders.
		/// </summary>
		private static GuildWarInfoModel Roll(Guild guild)
		{
			string today = ServerNow.ToString("yyyyMMdd");
			GuildWarInfoModel war;
			string day;
			bool exists = Records.guildWars.TryGetValue(guild.guildId, out war);
			// A war is reused only when its stored day key equals today's. A day with no request
			// leaves nothing behind: the old war is closed at the next request instead.
			if (exists && Records.guildWarDays.TryGetValue(guild.guildId, out day) && day == today)
			{
				return war;
			}

			GuildWarInfoModel next = new GuildWarInfoModel();
			GuildWarTeamInfoModel ours = new GuildWarTeamInfoModel();
			next.teamInfos = new List<GuildWarTeamInfoModel> { ours };
			next.prevBattleResult = (int)PopupGuildWarResult.RESULT.INVALID;
			if (exists)
			{
				// Win, lose and draw counts carry over only within one season, so the first war of
				// a new season starts them at zero.
				bool sameSeason = war.seasonNo == MockModeRecords.CurrentSeason;
				if (sameSeason)
				{
					ours.winCount = war.teamInfos[0].winCount;
					ours.loseCount = war.teamInfos[0].loseCount;
					ours.drawCount = war.teamInfos[0].drawCount;
				}
				// Only a war that found an opponent is settled. A day without a match leaves no
				// previous result, and prevBattleResult stays INVALID.
				if (war.errorCode == (int)UIGuildWarManager.GuildMatchErrorCode.Success && war.teamInfos.Count == 2)
				{
					// 지난 대전을 끝내고 결과와 시즌 점수를 남긴다.
					next.prevBattleDate = Records.guildWarDays[guild.guildId];
					next.prevOurScore = war.ourScore;
					next.prevTheirScore = war.theirScore;
					next.prevOpponentGuildName = war.teamInfos[1].name;
					next.prevOpponentGuildLevel = war.teamInfos[1].level;
					// Points go to the season the old war belonged to, which can be the season
					// just ended.
					GuildWarRankingModel entry = SeasonEntry(war.seasonNo, guild);
					if (war.ourScore > war.theirScore)
					{
						next.prevBattleResult = (int)PopupGuildWarResult.RESULT.WIN;
						entry.point += WIN_SEASON_POINT;
						if (sameSeason) ours.winCount++;
					}
					else if (war.ourScore < war.theirScore)
					{
						next.prevBattleResult = (int)PopupGuildWarResult.RESULT.LOSE;
						if (sameSeason) ours.loseCount++;
					}
					else
					{
						next.prevBattleResult = (int)PopupGuildWarResult.RESULT.DRAW;
						entry.point += DRAW_SEASON_POINT;
						if (sameSeason) ours.drawCount++;
					}
				}
			}
			next.seasonNo = MockModeRecords.CurrentSeason;
			next.warId = guild.guildId + "-" + today;
			// 오늘의 보상 아이템 (GuildWarRewardData 의 가중치로 고른다)
			int weights = 0;
			foreach (GuildWarRewardItem item in StaticDataManager.Instance.guildWarRewardData.RewardItemList) weights += item.Weight;
			// The index is drawn from 1 to the summed weights inclusive. Weights of 10 and 30 give
			// 1 to 40. With no reward items it is always 1.
			lock (random) next.rewardItemIndex = random.Next(1, Math.Max(1, weights) + 1);
			Records.guildWars[guild.guildId] = next;
			Records.guildWarDays[guild.guildId] = today;
			// Defenders are rebuilt from today's members and tower floors. This throws away
			// yesterday's remaining health and defense wins.
			Records.guildWarDefenders[guild.guildId] = NewDefenders(guild);
			Logs(guild).Clear();
			return next;
		}

		/// <summary>
		/// The guild's war of today with its opponent, scores, season record and members' contributions.
		/// </summary>
		private static GuildWarInfoModel War(Guild guild)
		{
			// Rolling the opponent here also settles the opponent's previous war, whichever of the
			// two guilds asks first.
			GuildWarInfoModel war = Roll(guild);
			Guild opponent = Opponent(guild);
			GuildWarInfoModel theirs = opponent == null ? null : Roll(opponent);

			// The stored war object is reused all day, so the opponent team appended by an earlier
			// call is removed before it is rebuilt.
			war.teamInfos.RemoveRange(1, war.teamInfos.Count - 1);
			Team(war.teamInfos[0], guild, war);
			if (theirs != null)
			{
				// The opponent's team takes its season counts from the opponent's own war, because
				// Team reads the record from the war it is given.
				war.teamInfos.Add(Team(new GuildWarTeamInfoModel(), opponent, theirs));
				war.errorCode = (int)UIGuildWarManager.GuildMatchErrorCode.Success;
			}
			else
			{
				war.errorCode = (int)UIGuildWarManager.GuildMatchErrorCode.LevelMismatch;
			}
			war.contributions = Contributions(guild);

			List<GuildWarRankingModel> ranking = Ranking(MockModeRecords.CurrentSeason);
			war.ranking = war.teamInfos[0].ranking;
			war.totalRankingCount = ranking.Count;

			DateTime now = ServerNow;
			war.warStatus = IsWarDay ? (int)GuildWarInfoModel.WarStatusType.PROCESSED : (int)GuildWarInfoModel.WarStatusType.ENDED;
			// Milliseconds left until the next server midnight; at 22:00 that is 7,200,000.
			war.remainTime = (long)(now.Date.AddDays(1) - now).TotalMilliseconds;
			war.seasonRemainTime = MockModeRecords.SeasonFinishTime - MockModeRecords.NowUnixTime;
			war.calculatingRemainTime = 0;
			return war;
		}

		private static GuildWarTeamInfoModel Team(GuildWarTeamInfoModel team, Guild guild, GuildWarInfoModel war)
		{
			// For our own team, team and record are the same object, so the three count copies
			// below change nothing.
			GuildWarTeamInfoModel record = war.teamInfos[0];
			team.guildId = guild.guildId;
			team.name = guild.guildName;
			team.level = guild.level;
			team.winCount = record.winCount;
			team.loseCount = record.loseCount;
			team.drawCount = record.drawCount;
			// The current-season ranking always holds every guild, so a guild without points gets
			// 0 points and a shared last place rather than a missing entry.
			List<GuildWarRankingModel> ranking = Ranking(MockModeRecords.CurrentSeason);
			GuildWarRankingModel entry = ranking.Find(obj => obj.guildId == guild.guildId);
			team.point = entry == null ? 0 : entry.point;
			team.ranking = entry == null ? 0 : entry.ranking;
			return team;
		}

		/// <summary>
		/// The guild's members: their season points and today's (GUILD_WAR_WINP0INT for each defender beaten).
		/// </summary>
		private static List<GuildWarContributionModel> Contributions(Guild guild)
		{
			List<GuildWarContributionModel> list = new List<GuildWarContributionModel>();
			foreach (CharacterModel member in MockGuildHandler.Members(guild.guildId, GuildMember.StatusType.ACCEPT))
			{
				GuildWarContributionModel contribution = new GuildWarContributionModel();
				// Members are matched to logs by name, not by id, and memberId carries that name.
				contribution.memberId = member.name;
				contribution.totalPoint = Records.Point(member.id, "GuildWar").point;
				// For example, two won logs by this member give twice GUILD_WAR_WINP0INT for
				// today.
				contribution.todaysPoint = Logs(guild).FindAll(obj => obj.attackerName == member.name && obj.won).Count * Constants.GUILD_WAR_WINP0INT;
				list.Add(contribution);
			}
			list.Sort((a, b) => b.totalPoint.CompareTo(a.totalPoint));
			// Places here run from 1 to n in sort order, so members with equal points still get
			// different places.
			for (int i = 0; i < list.Count; ++i) list[i].ranking = i + 1;
			return list;
		}

		/// <summary>
		/// A season's guild ranking, most points first (ties share a place); the current season holds every
		/// guild of the server.
		/// </summary>
		private static List<GuildWarRankingModel> Ranking(int season)
		{
			if (season == MockModeRecords.CurrentSeason)
			{
				// Ensures an entry, at 0 points, for every guild before sorting. Past seasons list
				// only the guilds that were recorded for them.
				foreach (Guild guild in Records.guilds) SeasonEntry(season, guild);
			}
			GuildWarRankingListModel record;
			List<GuildWarRankingModel> list = Records.guildWarRankings.TryGetValue(season, out record) ? new List<GuildWarRankingModel>(record.rankingList) : new List<GuildWarRankingModel>();
			// Ties are ordered by ascending guildId, which keeps equal-point entries in the same
			// order on every call.
			list.Sort((a, b) => b.point != a.point ? b.point.CompareTo(a.point) : a.guildId.CompareTo(b.guildId));
			foreach (GuildWarRankingModel entry in list)
			{
				// The place is one more than the number of guilds with strictly more points.
				// Points 9, 6, 6 and 3 give places 1, 2, 2 and 4. The ranking field is written
				// onto the shared entries themselves.
				entry.ranking = 1 + list.FindAll(obj => obj.point > entry.point).Count;
			}
			return list;
		}

		/// <summary>
		/// The guild's place in last season's ranking (for the season reward); false when it had none.
		/// </summary>
		public static bool LastSeasonRank(long guildId, out int rank, out int count)
		{
			// A season that was never recorded gives an empty list, so rank and count are both 0
			// and the method returns false.
			List<GuildWarRankingModel> list = Ranking(MockModeRecords.CurrentSeason - 1);
			GuildWarRankingModel entry = list.Find(obj => obj.guildId == guildId);
			rank = entry == null ? 0 : entry.ranking;
			count = list.Count;
			return entry != null;
		}

		/// <summary>
		/// A page of a season's ranking; myRanking is the guild's with the asking character's defenders beaten
		/// that season (seasonDefeatCount, for the personal reward).
		/// </summary>
		private static GuildWarRankingListModel RankingPage(CharacterModel me, Guild guild, int season, Hashtable param)
		{
			List<GuildWarRankingModel> list = Ranking(season);
			GuildWarRankingListModel model = new GuildWarRankingListModel();
			model.seasonNo = season;
			model.rankingTotalCount = list.Count;
			GuildWarRankingModel mine = list.Find(obj => obj.guildId == guild.guildId);
			if (mine != null)
			{
				// Copied through JSON so that setting seasonDefeatCount does not change the shared
				// season entry.
				model.myRanking = JsonMapper.ToObject<GuildWarRankingModel>(JsonMapper.ToJson(mine));
				MockModeRecords.SeasonPoint point = Records.Point(me.id, "GuildWar");
				// The current season uses the running points and the season before uses lastPoint,
				// clamped at 0. Any older season counts as 0.
				long points = season == MockModeRecords.CurrentSeason ? point.point : (season == MockModeRecords.CurrentSeason - 1 ? Math.Max(0, point.lastPoint) : 0);
				// Integer division, so points that are not a whole multiple of GUILD_WAR_WINP0INT
				// round down.
				model.myRanking.seasonDefeatCount = points / Constants.GUILD_WAR_WINP0INT;
			}
			// Without a page size the whole ranking is one page. Both the size and the page number
			// are raised to at least 1.
			int size = param["PageSizeInClient"] == null ? Math.Max(1, list.Count) : Math.Max(1, Convert.ToInt32(param["PageSizeInClient"]));
			int page = param["PageNumInClient"] == null ? 1 : Math.Max(1, Convert.ToInt32(param["PageNumInClient"]));
			int start = Math.Min(list.Count, (page - 1) * size);
			// 화면은 한 번에 열 쪽을 받아 둔다 (GuildWarRankingListSeason).
			model.rankingList = list.GetRange(start, Math.Min(size * 10, list.Count - start));
			return model;
		}

		/// <summary>
		/// The guild's defenders for a day: its members, one on each tower in turn, on the towers' built floors.
		/// </summary>
		private static List<GuildWarDefenderModel> NewDefenders(Guild guild)
		{
			List<GuildWarDefenderModel> list = new List<GuildWarDefenderModel>();
			// Reading the towers creates the guild's tower records if they are missing, so the
			// defenders always find one tower per type.
			List<GuildTowerModel> towers = MockGuildTowerHandler.Towers(guild);
			List<CharacterModel> members = MockGuildHandler.Members(guild.guildId, GuildMember.StatusType.ACCEPT);
			for (int i = 0; i < members.Count; ++i)
			{
				CharacterModel member = members[i];
				GuildWarDefenderModel defender = new GuildWarDefenderModel();
				defender.characterId = member.id;
				defender.name = member.name;
				// The number is the member's index today. startBattle and finishBattle look
				// defenders up by this number.
				defender.number = i;
				defender.classType = (int)member.classType;
				defender.level = member.level;
				defender.power = member.power;
				defender.remainHpRate = 1f;
				// The seventh member, at index 6, returns to the first tower type; the eighth goes
				// to the second.
				defender.towerId = ((UIGuildTowerManager.TowerType)(i % DEFENDER_TOWER_COUNT)).ToString();
				GuildTowerModel tower = towers.Find(obj => obj.strTowerId == defender.towerId);
				// This is the built floor, not the floor whose boss is out, and it is 0 when
				// nothing is built.
				defender.towerFloor = tower == null ? 0 : Math.Max(0, tower.finishFloor);
				// Only pets from the account's pet list that are equipped to this member in the
				// guild war slot are included.
				defender.petList = MockDatabase.Instance.accountModel.petList == null ? new List<InventoryModel>()
					: MockDatabase.Instance.accountModel.petList.FindAll(obj => obj.equipCharacterId == member.id && obj.petEquipType == (int)Lobby.Inventory.PetInventoryController.PetEquipType.GUILDWAR);
				list.Add(defender);
			}
			return list;
		}

		private static List<GuildWarDefenderModel> Defenders(Guild guild)
		{
			// A missing opponent gives an empty list, so tower scores read 0 and defender lookups
			// fail with the no-such-defender error.
			if (guild == null)
			{
				return new List<GuildWarDefenderModel>();
			}
			// Rolling first guarantees that today's defender list exists under the guild's id.
			Roll(guild);
			return Records.guildWarDefenders[guild.guildId];
		}

		/// <summary>
		/// Towers of the guild whose every defender is beaten.
		/// </summary>
		private static int FallenTowers(List<GuildWarDefenderModel> defenders)
		{
			int fallen = 0;
			foreach (UIGuildTowerManager.TowerType type in Enum.GetValues(typeof(UIGuildTowerManager.TowerType)))
			{
				List<GuildWarDefenderModel> onTower = defenders.FindAll(obj => obj.towerId == type.ToString());
				// A tower with no defenders never counts as fallen. One defender with any health
				// left keeps the tower standing.
				if (onTower.Count > 0 && onTower.TrueForAll(obj => obj.remainHpRate <= 0f)) fallen++;
			}
			return fallen;
		}

		private static int BattlesToday(CharacterModel me, Guild guild)
		{
			// Only the guild's own logs are counted, and Roll clears them each day, so the daily
			// battle limit resets with the day key.
			return Logs(guild).FindAll(obj => obj.attackerName == me.name).Count;
		}

		private static GeneralErrorModel Answer(string route, CharacterModel me, Guild guild, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			GuildWarInfoModel war = War(guild);
			Guild opponent = war.teamInfos.Count == 2 ? MockGuildHandler.FindGuild(war.teamInfos[1].guildId) : null;
			// These flags are written onto the shared war object for the asking character on every
			// request.
			war.attacker = Attackers(guild).Contains(me.id);
			war.defender = Defenders(guild).Exists(obj => obj.characterId == me.id);

			switch (route)
			{
				case "guildWar/info":
					onResponse(JsonMapper.ToJson(war));
					return null;

				case "guildWar/currentRanking":
					onResponse(JsonMapper.ToJson(RankingPage(me, guild, MockModeRecords.CurrentSeason, param)));
					return null;

				case "guildWar/seasonRanking":
				{
					int season = param["SeasonNo"] == null ? MockModeRecords.CurrentSeason - 1 : Convert.ToInt32(param["SeasonNo"]);
					onResponse(JsonMapper.ToJson(RankingPage(me, guild, season, param)));
					return null;
				}

				case "guildWar/sendpushattack":
				{
					// The push type also selects the bit in pushFlag. A fresh war each day starts
					// with no bits set, so each type can be sent once a day.
					int type = param["Type"] == null ? (int)Guild.PushType.REQUEST_ATTACK : Convert.ToInt32(param["Type"]);
					if (!CanManage(me)) return MockModeRecords.Error(ERROR_INVALID_GUILD_MEMBER, "only the master and full managers send");
					if (!GuildTowerInfo.EnablePush(war.pushFlag, (Guild.PushType)type)) return MockModeRecords.Error(ERROR_INVALID_TIME, "already sent today");
					war.pushFlag |= 1 << type;
					onResponse(JsonMapper.ToJson(new Dictionary<string, object> { { "pushFlag", war.pushFlag } }));
					return null;
				}

				case "guildWar/isGuildWarOnAir":
					// Answers -1 on Sundays; on other days it gives the matching result, where
					// LevelMismatch means no opponent.
					onResponse(JsonMapper.ToJson(new GuildWarIsOnAirModel { matchingResult = IsWarDay ? war.errorCode : -1 }));
					return null;

				case "guildWar/lobby/info":
				{
					bool ally = param["IsAlly"] == null || Convert.ToBoolean(param["IsAlly"]);
					GuildWarLobbyInfoModel lobby = new GuildWarLobbyInfoModel();
					lobby.guildId = guild.guildId;
					lobby.guildName = guild.guildName;
					lobby.opponentGuildName = opponent == null ? string.Empty : opponent.guildName;
					lobby.ourScore = war.ourScore;
					lobby.theirScore = war.theirScore;
					// The scores are crossed: our tower score counts the opponent's fallen towers,
					// and their score counts ours.
					lobby.ourTowerScore = FallenTowers(Defenders(opponent));
					lobby.theirTowerScore = FallenTowers(Defenders(guild));
					// Clamped at 0 so that a count above the limit never shows as negative.
					lobby.remainBattleCount = Math.Max(0, Constants.GUILD_WAR_COUNT_MAX - BattlesToday(me, guild));
					lobby.defenders = ally ? Defenders(guild) : Defenders(opponent);
					onResponse(JsonMapper.ToJson(lobby));
					return null;
				}

				case "guildWar/lobby/startBattle":
				{
					if (opponent == null) return MockModeRecords.Error(ERROR_INVALID_TIME, "no war today");
					if (!war.attacker) return MockModeRecords.Error(ERROR_INVALID_ATTACKER_LIST, "not an attacker");
					// The count is checked only here. The battle is counted once finishBattle
					// writes its log.
					if (BattlesToday(me, guild) >= Constants.GUILD_WAR_COUNT_MAX) return MockModeRecords.Error(ERROR_INVALID_TIME, "no battles left today");
					int number = param["Number"] == null ? -1 : Convert.ToInt32(param["Number"]);
					GuildWarDefenderModel defender = Defenders(opponent).Find(obj => obj.number == number);
					if (defender == null || defender.remainHpRate <= 0f) return MockModeRecords.Error(ERROR_INVALID_GUILD_MEMBER, "no such defender");

					// 상대는 그 방어자 캐릭터 (오프라인 서버의 결투 체력으로)
					GuildWarPlayerModel enemy = new GuildWarPlayerModel();
					MockCommonNetworkHandler.FillInfo(enemy, MockModeRecords.FindCharacter(defender.characterId), (int)Lobby.Inventory.PetInventoryController.PetEquipType.GUILDWAR);
					enemy.id = defender.characterId;
					enemy.skillSlots = enemy.skillSlotList;
					enemy.maxHp = MockDatabase.Instance.guildWarOpponentModel.maxHp;
					// Health is the duel maximum scaled by what the defender has left and
					// truncated: 10,000 at 0.37 gives 3,700.
					enemy.hp = (int)(enemy.maxHp * defender.remainHpRate);

					GuildWarStartResponseModel start = new GuildWarStartResponseModel();
					start.enemy = enemy;
					start.towerId = defender.towerId;
					start.towerFloor = defender.towerFloor;
					start.result = 0;
					onResponse(JsonMapper.ToJson(start));
					return null;
				}

				case "guildWar/lobby/finishBattle":
				{
					int number = param["Number"] == null ? -1 : Convert.ToInt32(param["Number"]);
					// With no opponent the defender list is empty, so this lookup fails. That
					// keeps opponent non-null when a cleared battle updates the opponent's stored
					// war below.
					GuildWarDefenderModel defender = Defenders(opponent).Find(obj => obj.number == number);
					if (defender == null) return MockModeRecords.Error(ERROR_INVALID_GUILD_MEMBER, "no such defender");
					bool clear = param["Clear"] != null && Convert.ToBoolean(param["Clear"]);
					int remainHp = param["RemainHp"] == null ? 0 : Convert.ToInt32(param["RemainHp"]);
					// At least 1, so the division below never divides by zero.
					int maxHp = Math.Max(1, MockDatabase.Instance.guildWarOpponentModel.maxHp);

					GuildWarLogModel log = new GuildWarLogModel();
					log.attackerName = me.name;
					log.defenderName = defender.name;
					log.hpBefore = defender.remainHpRate;
					// A defender's health can only fall. With a maximum of 10,000, a current rate
					// of 0.4 and RemainHp 2,500, the rate becomes 0.25; a reported 5,000 would
					// leave it at 0.4.
					defender.remainHpRate = clear ? 0f : Math.Max(0f, Math.Min(defender.remainHpRate, (float)remainHp / maxHp));
					log.hpAfter = defender.remainHpRate;
					log.timeStamp = MockModeRecords.NowUnixTime;
					log.won = clear;
					Logs(guild).Insert(0, log);

					GuildWarFinishResponseModel finish = new GuildWarFinishResponseModel();
					finish.updateItemList = new List<InventoryModel>();
					finish.overflowItemIdList = new List<string>();
					if (clear)
					{
						war.ourScore++;
						// The opponent's stored war also gets the point, so both guilds see the
						// same score from their own side.
						Records.guildWars[opponent.guildId].theirScore++;
						Records.Point(me.id, "GuildWar").point += Constants.GUILD_WAR_WINP0INT;
						finish.updateItemList.Add(MockModeRecords.AddItem(me, Constants.ITEM_GSP, Constants.GUILD_WAR_WINGSP));
						me.guildMember.guildStorePoint = MockModeRecords.ItemCount(me, Constants.ITEM_GSP);
					}
					else
					{
						// A failed attack counts as a defense win for the defender and changes no
						// score.
						defender.defenseWon++;
					}
					finish.accountModel = MockDatabase.Instance.accountModel;
					finish.updatedCharacterInfo = me;
					onResponse(JsonMapper.ToJson(finish));
					return null;
				}

				case "guildWar/lobby/attackerList":
				{
					GuildWarAttackerListModel list = new GuildWarAttackerListModel();
					list.memberList = new List<GuildWarAttackerModel>();
					foreach (string id in Attackers(guild))
					{
						CharacterModel member = MockModeRecords.FindCharacter(id);
						// Ids whose character can no longer be found are skipped rather than
						// reported.
						if (member == null) continue;
						list.memberList.Add(new GuildWarAttackerModel { characterId = member.id, name = member.name, classType = (int)member.classType, power = member.power, level = member.level });
					}
					onResponse(JsonMapper.ToJson(list));
					return null;
				}

				case "guildWar/lobby/updateAttackerList":
				{
					if (!CanManage(me)) return MockModeRecords.Error(ERROR_INVALID_GUILD_MEMBER, "only the master and full managers choose");
					// A time of exactly 11:30:00 is still accepted; any later time that day is
					// refused.
					if (ServerNow.TimeOfDay > AttackerSaveLimit) return MockModeRecords.Error(ERROR_INVALID_TIME, "the attackers are chosen before 11:30");
					List<string> chosen = new List<string>();
					IEnumerable ids = param["AttackerList"] as IEnumerable;
					// A string is also enumerable, as its characters, so it is excluded and then
					// fails the count check like an empty list.
					if (ids != null && !(param["AttackerList"] is string))
					{
						foreach (object id in ids)
						{
							CharacterModel member = MockModeRecords.FindCharacter(id == null ? null : id.ToString());
							// A single id outside this guild rejects the whole list, and the saved
							// roster is left as it was.
							if (member == null || MockGuildHandler.MyGuild(member) != guild) return MockModeRecords.Error(ERROR_INVALID_ATTACKER_LIST, "not a member");
							if (!chosen.Contains(member.id)) chosen.Add(member.id);
						}
					}
					// Duplicates are dropped first, so the list must hold at least
					// GUILD_WAR_ATTACKER_MAX distinct members. Any beyond that number are cut off,
					// and exactly that many are saved.
					if (chosen.Count < Constants.GUILD_WAR_ATTACKER_MAX) return MockModeRecords.Error(ERROR_NOT_ENOUGH_ATTACKER, "too few attackers");
					if (chosen.Count > Constants.GUILD_WAR_ATTACKER_MAX) chosen.RemoveRange(Constants.GUILD_WAR_ATTACKER_MAX, chosen.Count - Constants.GUILD_WAR_ATTACKER_MAX);
					Records.guildWarAttackers[guild.guildId] = chosen;
					// The reply is the refreshed roster, built by running this method again for
					// the attackerList route.
					return Answer("guildWar/lobby/attackerList", me, guild, param, onResponse);
				}

				case "guildWar/lobby/warLog":
				{
					bool ally = param["IsAlly"] == null || Convert.ToBoolean(param["IsAlly"]);
					GuildWarLogListModel logs = new GuildWarLogListModel();
					// 우리 길드의 공격과 상대 길드의 공격
					logs.logs = ally ? new List<GuildWarLogModel>(Logs(guild)) : (opponent == null ? new List<GuildWarLogModel>() : new List<GuildWarLogModel>(Logs(opponent)));
					onResponse(JsonMapper.ToJson(logs));
					return null;
				}
			}
			return MockModeRecords.Error(ERROR_INVALID_TIME, "unknown guild war request");
		}
	}
}
