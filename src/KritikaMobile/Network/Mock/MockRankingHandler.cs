using KritikaMobile.Network.Model;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the ranking routes offline: Ranking/MyRanking (ranking/get, ranking/get/tower),
	/// Ranking/MyTeamRanking (ranking/getteam) and the lists (ranking/list, ranking/list/league,
	/// ranking/list/tower, ranking/list/top3, ranking/list/tower/top3). The players are the account's
	/// characters, ordered by the season points of the mode named in "RankingType" (Arena, TeamArena,
	/// MonsterWave, WorldRaid, TowerTrial …; Power by power, Account by account level), this season
	/// or the last ("CurrentSeason" "false"), from MockDatabase.modeRecords.
	/// </summary>
	public class MockRankingHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const int TOP_COUNT = 3;

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			string[] lists = { "ranking/list", "ranking/list/league", "ranking/list/tower", "ranking/list/top3", "ranking/list/tower/top3", "ranking/get/tower" };
			foreach (string route in lists)
			{
				string listPattern = "account/{0}/character/{1}/" + route;
				if (!matchUrl(url, listPattern))
				{
					continue;
				}
				CharacterModel character = MockModeRecords.FindCharacter(listPattern, url);
				bool tower = route.Contains("tower");
				string listMode = tower ? MockTowerHandler.Mode(param["TowerType"] as string) : (param["RankingType"] == null ? MockArenaHandler.ARENA : param["RankingType"].ToString());
				bool lastSeason = param["CurrentSeason"] != null && !Convert.ToBoolean(param["CurrentSeason"]);
				if (route == "ranking/get/tower")
				{
					RankingInfoModel mine = new RankingInfoModel();
					mine.rankingInfo = MockDatabase.Instance.modeRecords.Ranking(character, listMode, false);
					mine.lastRankingInfo = MockDatabase.Instance.modeRecords.Ranking(character, listMode, true);
					mine.season = MockModeRecords.CurrentSeason;
					mine.seasonFinishTime = MockModeRecords.SeasonFinishTime;
					onResponse(JsonMapper.ToJson(mine));
					return true;
				}
				bool league = route == "ranking/list/league" || (param["isLeague"] != null && Convert.ToBoolean(param["isLeague"]));
				onResponse(JsonMapper.ToJson(List(character, listMode, lastSeason, league, route.EndsWith("top3") ? TOP_COUNT : int.MaxValue)));
				return true;
			}

			bool team = matchUrl(url, "account/{0}/character/{1}/ranking/getteam");
			if (!team && !matchUrl(url, "account/{0}/character/{1}/ranking/get"))
			{
				return false;
			}

			string pattern = team ? "account/{0}/character/{1}/ranking/getteam" : "account/{0}/character/{1}/ranking/get";
			CharacterModel me = MockModeRecords.FindCharacter(pattern, url);
			string mode = param["RankingType"] == null ? (team ? MockArenaHandler.TEAM_ARENA : MockArenaHandler.ARENA) : param["RankingType"].ToString();
			if (me == null)
			{
				onError(MockModeRecords.Error(MockCommonNetworkHandler.ERROR_NOT_FOUND, "no character"));
				return true;
			}

			MockModeRecords records = MockDatabase.Instance.modeRecords;
			RankingModel current = records.Ranking(me, mode, false);
			RankingModel last = records.Ranking(me, mode, true);
			string topName = TopRanker(mode);

			if (!team)
			{
				RankingInfoModel model = new RankingInfoModel();
				model.rankingInfo = current;
				model.lastRankingInfo = last;
				model.season = MockModeRecords.CurrentSeason;
				model.seasonFinishTime = MockModeRecords.SeasonFinishTime;
				model.topRankerName = topName;
				model.topLeagueRankerName = TopRanker(mode, me);
				model.roundCount = records.Get(me.id).teamRound;
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

			// The team ranking is read both as TeamRankingInfoModel (RankTeamModel) and as
			// RankingInfoModel (RankingModel), so each ranking carries the fields of both.
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["rankingInfo"] = TeamRanking(me, current);
			answer["lastRankingInfo"] = TeamRanking(me, last);
			answer["season"] = MockModeRecords.CurrentSeason;
			answer["seasonFinishTime"] = MockModeRecords.SeasonFinishTime;
			answer["topRankerName"] = topName;
			answer["roundCount"] = records.Get(me.id).teamRound;
			onResponse(JsonMapper.ToJson(answer));
			return true;
		}

		/// <summary>
		/// The ranking list (its first count entries); for the team arena as team rankings, each
		/// character leading a team of the two characters nearest to it in power.
		/// </summary>
		private static RankingInfoListModel List(CharacterModel me, string mode, bool lastSeason, bool league, int count)
		{
			MockModeRecords records = MockDatabase.Instance.modeRecords;
			List<RankingModel> rankings = records.RankingList(me, mode, lastSeason, league);
			// A character without a record in the season (point 0) is not in its ranking.
			rankings.RemoveAll(obj => obj.point <= 0);
			if (rankings.Count > count) rankings.RemoveRange(count, rankings.Count - count);

			RankingInfoListModel model = new RankingInfoListModel();
			model.season = MockModeRecords.CurrentSeason;
			model.seasonFinishTime = MockModeRecords.SeasonFinishTime;
			model.rankingInfoList = rankings;
			if (mode == MockArenaHandler.TEAM_ARENA)
			{
				model.rankTeamInfoList = new List<RankTeamModel>();
				foreach (RankingModel ranking in rankings)
				{
					CharacterModel leader = MockDatabase.Instance.accountModel.characters.Find(obj => obj.name == ranking.name);
					List<CharacterModel> team = MockDatabase.Instance.accountModel.characters.FindAll(obj => obj != leader);
					team.Sort((a, b) => Math.Abs(a.power - leader.power).CompareTo(Math.Abs(b.power - leader.power)));
					RankTeamModel row = new RankTeamModel();
					row.rank = ranking.rank;
					row.cntRank = ranking.cntRank;
					row.point = (int)ranking.point;
					row.league = ranking.league;
					row.winCount = records.Get(leader.id).teamWin;
					row.loseCount = records.Get(leader.id).teamLose;
					row.character1 = Member(leader);
					row.character2 = team.Count > 0 ? Member(team[0]) : null;
					row.character3 = team.Count > 1 ? Member(team[1]) : null;
					row.petList = new List<RankTeamModel.RankTeamArenaPetInfo>();
					model.rankTeamInfoList.Add(row);
				}
			}
			return model;
		}

		private static RankingDefaultModel Member(CharacterModel character)
		{
			RankingDefaultModel member = new RankingDefaultModel();
			MockCommonNetworkHandler.FillInfo(member, character);
			member.power = character.power;
			return member;
		}

		/// <summary>
		/// The first of the mode's ranking this season (in the league of the given character, when
		/// one is given): nobody while no one has points.
		/// </summary>
		public static string TopRanker(string mode, CharacterModel league = null)
		{
			MockModeRecords records = MockDatabase.Instance.modeRecords;
			foreach (CharacterModel character in MockDatabase.Instance.accountModel.characters)
			{
				if (league != null && (int)character.classType % 100 != (int)league.classType % 100) continue;
				RankingModel ranking = records.Ranking(character, mode, false);
				if ((league == null ? ranking.rank : ranking.rankLeague) == 1 && ranking.point > 0) return character.name;
			}
			return string.Empty;
		}

		private static Dictionary<string, object> TeamRanking(CharacterModel me, RankingModel ranking)
		{
			MockModeRecords.CharacterRecord record = MockDatabase.Instance.modeRecords.Get(me.id);
			Dictionary<string, object> model = new Dictionary<string, object>();
			// A team without points this season is unranked: rank 0 (the screens show "--" or "0").
			model["rank"] = ranking.point > 0 ? ranking.rank : 0;
			model["cntRank"] = ranking.cntRank;
			model["rankLeague"] = ranking.rankLeague;
			model["cntRankLeague"] = ranking.cntRankLeague;
			model["league"] = ranking.league;
			model["point"] = ranking.point;
			model["pointReward"] = ranking.pointReward;
			model["winCount"] = record.teamWin;
			model["loseCount"] = record.teamLose;
			model["name"] = me.name;
			model["level"] = me.level;
			model["classType"] = (int)me.classType;
			model["power"] = me.power;
			// The team of the last started fight and the pets it took (the team screen selects them);
			// before any fight, empty members, for which the screen takes the first characters.
			List<RankTeamModel.RankTeamArenaPetInfo> pets = new List<RankTeamModel.RankTeamArenaPetInfo>();
			for (int i = 0; i < 3; ++i)
			{
				CharacterModel mate = i < record.team.Count ? MockModeRecords.FindCharacter(record.team[i]) : null;
				model["character" + (i + 1)] = mate == null ? new RankingDefaultModel() : Member(mate);
				long petId = mate != null && i < record.teamPets.Count ? record.teamPets[i] : 0;
				if (petId != 0 && MockDatabase.Instance.accountModel.petList != null && MockDatabase.Instance.accountModel.petList.Exists(obj => obj.id == petId))
				{
					RankTeamModel.RankTeamArenaPetInfo pet = new RankTeamModel.RankTeamArenaPetInfo();
					pet.petId = petId;
					pet.characterId = mate.id;
					pets.Add(pet);
				}
			}
			model["petList"] = pets;
			return model;
		}
	}
}
