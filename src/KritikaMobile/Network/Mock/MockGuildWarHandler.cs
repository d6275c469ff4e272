using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the guild war routes offline. Every day (UTC; no war on Sundays) a guild of the
	/// account is matched against the offline opponent guild, whose defenders are
	/// MockDatabase.guildWarOpponentModel, one on each of the six towers. The war's base models
	/// (the other guilds of the season ranking, the opponent team's record) come from MockFactory;
	/// the own guild, its members' contributions, the scores, the defenders' health and the
	/// battle log are this session's. A defender beaten scores GUILD_WAR_WINP0INT and pays
	/// GUILD_WAR_WINGSP; at the day's end the war is won (3 season points), drawn (1) or lost.
	/// </summary>
	public class MockGuildWarHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const int ERROR_INVALID_TIME = 30273;
		public const int ERROR_NOT_ATTACKER = 30276;
		public const int ERROR_INVALID_GUILD_MEMBER = 30279;
		public const int ERROR_NO_DEFENDER = 30280;

		public const int DEFENDER_TOWER_COUNT = 6;
		public const int WIN_SEASON_POINT = 3;
		public const int DRAW_SEASON_POINT = 1;

		private static MockModeRecords Records
		{
			get { return MockDatabase.Instance.modeRecords; }
		}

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

		private static bool IsWarDay
		{
			get { return DateTime.UtcNow.DayOfWeek != DayOfWeek.Sunday; }
		}

		private static List<string> Attackers(Guild guild)
		{
			List<string> attackers;
			if (!Records.guildWarAttackers.TryGetValue(guild.guildId, out attackers))
			{
				// 처음에는 길드원 모두가 공격자다.
				attackers = MockGuildHandler.Members(guild.guildId, GuildMember.StatusType.ACCEPT).ConvertAll(obj => obj.id);
				if (attackers.Count > Constants.GUILD_WAR_ATTACKER_MAX) attackers.RemoveRange(Constants.GUILD_WAR_ATTACKER_MAX, attackers.Count - Constants.GUILD_WAR_ATTACKER_MAX);
				Records.guildWarAttackers.Add(guild.guildId, attackers);
			}
			return attackers;
		}

		private static List<GuildWarLogModel> Logs(Guild guild)
		{
			List<GuildWarLogModel> logs;
			if (!Records.guildWarLogs.TryGetValue(guild.guildId, out logs))
			{
				logs = new List<GuildWarLogModel>();
				Records.guildWarLogs.Add(guild.guildId, logs);
			}
			return logs;
		}

		/// <summary>
		/// The guild's war of today, started (and yesterday's closed) on the first request of the day.
		/// </summary>
		private static GuildWarInfoModel War(Guild guild)
		{
			string today = DateTime.UtcNow.ToString("yyyyMMdd");
			GuildWarInfoModel war;
			string day;
			bool exists = Records.guildWars.TryGetValue(guild.guildId, out war);
			if (!exists || !Records.guildWarDays.TryGetValue(guild.guildId, out day) || day != today)
			{
				GuildWarInfoModel next = MockFactory.CreateGuildWarInfoModel();
				GuildWarTeamInfoModel ours = next.teamInfos[0];
				ours.winCount = 0; ours.loseCount = 0; ours.drawCount = 0; ours.point = 0;
				if (exists)
				{
					// 어제의 대전을 끝내고 기록을 옮긴다.
					next.prevBattleDate = Records.guildWarDays[guild.guildId];
					next.prevOurScore = war.ourScore;
					next.prevTheirScore = war.theirScore;
					next.prevOpponentGuildName = war.teamInfos[1].name;
					next.prevOpponentGuildLevel = war.teamInfos[1].level;
					bool sameSeason = war.seasonNo == MockModeRecords.CurrentSeason;
					ours.winCount = sameSeason ? war.teamInfos[0].winCount : 0;
					ours.loseCount = sameSeason ? war.teamInfos[0].loseCount : 0;
					ours.drawCount = sameSeason ? war.teamInfos[0].drawCount : 0;
					ours.point = sameSeason ? war.teamInfos[0].point : 0;
					if (war.ourScore > war.theirScore) { next.prevBattleResult = (int)PopupGuildWarResult.RESULT.WIN; ours.winCount++; ours.point += WIN_SEASON_POINT; }
					else if (war.ourScore < war.theirScore) { next.prevBattleResult = (int)PopupGuildWarResult.RESULT.LOSE; ours.loseCount++; }
					else { next.prevBattleResult = (int)PopupGuildWarResult.RESULT.DRAW; ours.drawCount++; ours.point += DRAW_SEASON_POINT; }
					next.pushFlag = 0;
				}
				else
				{
					next.prevBattleResult = (int)PopupGuildWarResult.RESULT.INVALID;
				}
				next.ourScore = 0;
				next.theirScore = 0;
				next.errorCode = (int)UIGuildWarManager.GuildMatchErrorCode.Success;
				next.seasonNo = MockModeRecords.CurrentSeason;
				next.warId = guild.guildId + "-" + today;
				war = next;
				Records.guildWars[guild.guildId] = war;
				Records.guildWarDays[guild.guildId] = today;
				Records.guildWarEnemies[guild.guildId] = NewEnemies();
				Logs(guild).Clear();
			}

			// Our team is the guild; the contributions are its members' battles.
			GuildWarTeamInfoModel team = war.teamInfos[0];
			team.guildId = guild.guildId;
			team.name = guild.guildName;
			team.level = guild.level;
			war.contributions = Contributions(guild);

			GuildWarRankingListModel ranking = SeasonRanking(guild, war.seasonNo);
			war.ranking = ranking.myRanking.ranking;
			war.totalRankingCount = ranking.rankingTotalCount;
			team.ranking = war.ranking;

			DateTime now = DateTime.UtcNow;
			war.warStatus = IsWarDay ? (int)GuildWarInfoModel.WarStatusType.PROCESSED : (int)GuildWarInfoModel.WarStatusType.ENDED;
			war.remainTime = (long)(now.Date.AddDays(1) - now).TotalMilliseconds;
			war.seasonRemainTime = MockModeRecords.SeasonFinishTime - MockModeRecords.NowUnixTime;
			war.calculatingRemainTime = 0;
			return war;
		}

		private static List<GuildWarContributionModel> Contributions(Guild guild)
		{
			List<GuildWarContributionModel> list = new List<GuildWarContributionModel>();
			foreach (CharacterModel member in MockGuildHandler.Members(guild.guildId, GuildMember.StatusType.ACCEPT))
			{
				GuildWarContributionModel contribution = new GuildWarContributionModel();
				contribution.memberId = member.name;
				MockModeRecords.SeasonPoint point = Records.Point(member.id, "GuildWar");
				contribution.totalPoint = point.point;
				contribution.todaysPoint = Logs(guild).FindAll(obj => obj.attackerName == member.name && obj.won).Count * Constants.GUILD_WAR_WINP0INT;
				list.Add(contribution);
			}
			list.Sort((a, b) => b.totalPoint.CompareTo(a.totalPoint));
			for (int i = 0; i < list.Count; ++i) list[i].ranking = i + 1;
			return list;
		}

		/// <summary>
		/// The season's guild ranking: MockFactory's guilds with ours placed by its season points.
		/// </summary>
		private static GuildWarRankingListModel SeasonRanking(Guild guild, int season)
		{
			GuildWarRankingListModel ranking;
			if (!Records.guildWarRankings.TryGetValue(season, out ranking))
			{
				ranking = MockFactory.CreateGuildWarRankingListModel();
				ranking.seasonNo = season;
				Records.guildWarRankings.Add(season, ranking);
			}

			GuildWarRankingModel mine = ranking.rankingList.Find(obj => obj.guildId == guild.guildId);
			if (mine == null)
			{
				mine = MockFactory.CreateGuildWarMyRankingModel();
				mine.guildId = guild.guildId;
				ranking.rankingList.Add(mine);
			}
			GuildWarInfoModel war;
			mine.guildName = guild.guildName;
			mine.point = (Records.guildWars.TryGetValue(guild.guildId, out war) && war.seasonNo == season) ? war.teamInfos[0].point : 0;

			ranking.rankingList.Sort((a, b) => b.point.CompareTo(a.point));
			for (int i = 0; i < ranking.rankingList.Count; ++i) ranking.rankingList[i].ranking = i + 1;
			ranking.myRanking = mine;
			ranking.rankingTotalCount = ranking.rankingList.Count;
			return ranking;
		}

		private static GuildWarRankingListModel Page(GuildWarRankingListModel ranking, Hashtable param)
		{
			int size = param["PageSizeInClient"] == null ? ranking.rankingList.Count : Math.Max(1, Convert.ToInt32(param["PageSizeInClient"]));
			int page = param["PageNumInClient"] == null ? 1 : Math.Max(1, Convert.ToInt32(param["PageNumInClient"]));
			GuildWarRankingListModel model = new GuildWarRankingListModel();
			model.seasonNo = ranking.seasonNo;
			model.myRanking = ranking.myRanking;
			model.rankingTotalCount = ranking.rankingTotalCount;
			int start = Math.Min(ranking.rankingList.Count, (page - 1) * size);
			model.rankingList = ranking.rankingList.GetRange(start, Math.Min(size, ranking.rankingList.Count - start));
			return model;
		}

		/// <summary>
		/// The opponent guild's defenders: the offline opponent model, one on each tower.
		/// </summary>
		private static List<GuildWarDefenderModel> NewEnemies()
		{
			GuildWarPlayerModel model = MockDatabase.Instance.guildWarOpponentModel;
			List<GuildWarDefenderModel> list = new List<GuildWarDefenderModel>();
			if (model == null)
			{
				return list;
			}
			for (int i = 0; i < DEFENDER_TOWER_COUNT; ++i)
			{
				GuildWarDefenderModel defender = new GuildWarDefenderModel();
				defender.characterId = model.id + "#" + i;
				defender.name = model.name + " " + (i + 1);
				defender.number = i + 1;
				defender.classType = (int)model.classType;
				defender.level = model.level;
				defender.power = model.level * 100;
				defender.remainHpRate = 1f;
				defender.towerId = ((UIGuildTowerManager.TowerType)i).ToString();
				defender.towerFloor = 1;
				defender.petList = model.petInventoryModelList ?? new List<InventoryModel>();
				list.Add(defender);
			}
			return list;
		}

		/// <summary>
		/// Our defenders: the members, one on each tower in turn, on the towers' floors.
		/// </summary>
		private static List<GuildWarDefenderModel> OurDefenders(Guild guild)
		{
			List<GuildWarDefenderModel> list = new List<GuildWarDefenderModel>();
			List<GuildTowerModel> towers = MockGuildTowerHandler.Towers(guild);
			List<CharacterModel> members = MockGuildHandler.Members(guild.guildId, GuildMember.StatusType.ACCEPT);
			for (int i = 0; i < members.Count; ++i)
			{
				CharacterModel member = members[i];
				GuildWarDefenderModel defender = new GuildWarDefenderModel();
				defender.characterId = member.id;
				defender.name = member.name;
				defender.number = i + 1;
				defender.classType = (int)member.classType;
				defender.level = member.level;
				defender.power = member.power;
				defender.remainHpRate = 1f;
				defender.towerId = ((UIGuildTowerManager.TowerType)(i % DEFENDER_TOWER_COUNT)).ToString();
				GuildTowerModel tower = towers.Find(obj => obj.strTowerId == defender.towerId);
				defender.towerFloor = tower == null ? 0 : Math.Max(0, tower.floor);
				defender.petList = MockDatabase.Instance.accountModel.petList == null ? new List<InventoryModel>()
					: MockDatabase.Instance.accountModel.petList.FindAll(obj => obj.equipCharacterId == member.id && obj.petEquipType == (int)Lobby.Inventory.PetInventoryController.PetEquipType.GUILDWAR);
				list.Add(defender);
			}
			return list;
		}

		private static int BattlesToday(CharacterModel me, Guild guild)
		{
			return Logs(guild).FindAll(obj => obj.attackerName == me.name).Count;
		}

		private static GeneralErrorModel Answer(string route, CharacterModel me, Guild guild, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			GuildWarInfoModel war = War(guild);
			List<GuildWarDefenderModel> enemies = Records.guildWarEnemies[guild.guildId];
			war.attacker = Attackers(guild).Contains(me.id);
			war.defender = !war.attacker;

			switch (route)
			{
				case "guildWar/info":
					onResponse(JsonMapper.ToJson(war));
					return null;

				case "guildWar/currentRanking":
					onResponse(JsonMapper.ToJson(Page(SeasonRanking(guild, MockModeRecords.CurrentSeason), param)));
					return null;

				case "guildWar/seasonRanking":
				{
					int season = param["SeasonNo"] == null ? MockModeRecords.CurrentSeason - 1 : Convert.ToInt32(param["SeasonNo"]);
					onResponse(JsonMapper.ToJson(Page(SeasonRanking(guild, season), param)));
					return null;
				}

				case "guildWar/sendpushattack":
				{
					int type = param["Type"] == null ? (int)Guild.PushType.REQUEST_ATTACK : Convert.ToInt32(param["Type"]);
					if (me.guildMember.grade < GuildMember.GUILDMEMBER_GRADE_MANAGER) return MockModeRecords.Error(ERROR_INVALID_GUILD_MEMBER, "only the master and managers send");
					if (!GuildTowerInfo.EnablePush(war.pushFlag, (Guild.PushType)type)) return MockModeRecords.Error(ERROR_INVALID_TIME, "already sent today");
					war.pushFlag |= 1 << type;
					onResponse(JsonMapper.ToJson(new Dictionary<string, object> { { "pushFlag", war.pushFlag } }));
					return null;
				}

				case "guildWar/isGuildWarOnAir":
					onResponse(JsonMapper.ToJson(new GuildWarIsOnAirModel { matchingResult = IsWarDay ? war.errorCode : -1 }));
					return null;

				case "guildWar/lobby/info":
				{
					bool ally = param["IsAlly"] == null || Convert.ToBoolean(param["IsAlly"]);
					GuildWarLobbyInfoModel lobby = new GuildWarLobbyInfoModel();
					lobby.guildId = guild.guildId;
					lobby.guildName = guild.guildName;
					lobby.opponentGuildName = war.teamInfos[1].name;
					lobby.ourScore = war.ourScore;
					lobby.theirScore = war.theirScore;
					lobby.ourTowerScore = enemies.FindAll(obj => obj.remainHpRate <= 0f).Count;
					lobby.theirTowerScore = 0;
					lobby.remainBattleCount = Math.Max(0, Constants.GUILD_WAR_COUNT_MAX - BattlesToday(me, guild));
					lobby.defenders = ally ? OurDefenders(guild) : enemies;
					onResponse(JsonMapper.ToJson(lobby));
					return null;
				}

				case "guildWar/lobby/startBattle":
				{
					if (!IsWarDay) return MockModeRecords.Error(ERROR_INVALID_TIME, "no war today");
					if (!war.attacker) return MockModeRecords.Error(ERROR_NOT_ATTACKER, "not an attacker");
					if (BattlesToday(me, guild) >= Constants.GUILD_WAR_COUNT_MAX) return MockModeRecords.Error(ERROR_INVALID_TIME, "no battles left today");
					int number = param["Number"] == null ? 0 : Convert.ToInt32(param["Number"]);
					GuildWarDefenderModel defender = enemies.Find(obj => obj.number == number);
					if (defender == null || defender.remainHpRate <= 0f) return MockModeRecords.Error(ERROR_NO_DEFENDER, "no such defender");

					GuildWarPlayerModel source = MockDatabase.Instance.guildWarOpponentModel;
					GuildWarPlayerModel enemy = JsonMapper.ToObject<GuildWarPlayerModel>(JsonMapper.ToJson(source));
					enemy.id = defender.characterId;
					enemy.name = defender.name;
					enemy.hp = (int)(source.maxHp * defender.remainHpRate);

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
					int number = param["Number"] == null ? 0 : Convert.ToInt32(param["Number"]);
					GuildWarDefenderModel defender = enemies.Find(obj => obj.number == number);
					if (defender == null) return MockModeRecords.Error(ERROR_NO_DEFENDER, "no such defender");
					bool clear = param["Clear"] != null && Convert.ToBoolean(param["Clear"]);
					int remainHp = param["RemainHp"] == null ? 0 : Convert.ToInt32(param["RemainHp"]);
					int maxHp = Math.Max(1, MockDatabase.Instance.guildWarOpponentModel.maxHp);

					GuildWarLogModel log = new GuildWarLogModel();
					log.attackerName = me.name;
					log.defenderName = defender.name;
					log.hpBefore = defender.remainHpRate;
					defender.remainHpRate = clear ? 0f : Math.Max(0f, Math.Min(1f, (float)remainHp / maxHp));
					log.hpAfter = defender.remainHpRate;
					log.timeStamp = MockModeRecords.NowUnixTime;
					log.won = clear;
					Logs(guild).Insert(0, log);

					GuildWarFinishResponseModel finish = new GuildWarFinishResponseModel();
					finish.updateItemList = new List<InventoryModel>();
					finish.overflowItemIdList = new List<string>();
					if (clear)
					{
						war.ourScore += Constants.GUILD_WAR_WINP0INT;
						Records.Point(me.id, "GuildWar").point += Constants.GUILD_WAR_WINP0INT;
						finish.updateItemList.Add(MockModeRecords.AddItem(me, Constants.ITEM_GSP, Constants.GUILD_WAR_WINGSP));
						me.guildMember.guildStorePoint = MockModeRecords.ItemCount(me, Constants.ITEM_GSP);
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
						if (member == null) continue;
						list.memberList.Add(new GuildWarAttackerModel { characterId = member.id, name = member.name, classType = (int)member.classType, power = member.power, level = member.level });
					}
					onResponse(JsonMapper.ToJson(list));
					return null;
				}

				case "guildWar/lobby/updateAttackerList":
				{
					if (me.guildMember.grade < GuildMember.GUILDMEMBER_GRADE_MANAGER) return MockModeRecords.Error(ERROR_INVALID_GUILD_MEMBER, "only the master and managers choose");
					List<string> chosen = new List<string>();
					IEnumerable ids = param["AttackerList"] as IEnumerable;
					if (ids != null && !(param["AttackerList"] is string))
					{
						foreach (object id in ids)
						{
							CharacterModel member = MockModeRecords.FindCharacter(id == null ? null : id.ToString());
							if (member == null || member.guildMember == null || member.guildMember.guildId != guild.guildId) return MockModeRecords.Error(ERROR_INVALID_GUILD_MEMBER, "not a member");
							if (!chosen.Contains(member.id)) chosen.Add(member.id);
						}
					}
					if (chosen.Count > Constants.GUILD_WAR_ATTACKER_MAX) chosen.RemoveRange(Constants.GUILD_WAR_ATTACKER_MAX, chosen.Count - Constants.GUILD_WAR_ATTACKER_MAX);
					Records.guildWarAttackers[guild.guildId] = chosen;
					return Answer("guildWar/lobby/attackerList", me, guild, param, onResponse);
				}

				case "guildWar/lobby/warLog":
				{
					bool ally = param["IsAlly"] == null || Convert.ToBoolean(param["IsAlly"]);
					GuildWarLogListModel logs = new GuildWarLogListModel();
					// 우리 공격 기록만 있다 (상대 길드는 공격하지 않는다).
					logs.logs = ally ? new List<GuildWarLogModel>(Logs(guild)) : new List<GuildWarLogModel>();
					onResponse(JsonMapper.ToJson(logs));
					return null;
				}
			}
			return MockModeRecords.Error(ERROR_INVALID_TIME, "unknown guild war request");
		}
	}
}
