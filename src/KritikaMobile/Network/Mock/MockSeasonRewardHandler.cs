using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the season rewards offline: Reward/Info (each mode's season and whether last season's
	/// ranking reward is still to take: status 0) and Reward/Get/{Arena, TeamArena, MonsterWave,
	/// WorldRaid, GuildWar}, which sends the ranking reward band of last season's place (cash, gold,
	/// a drop rule roll, GSP, lapis) once per season to the character's mailbox as one system mail.
	/// </summary>
	public class MockSeasonRewardHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const int ERROR_NO_REWARD = 20038;

		private static readonly string[] Modes = { "MonsterWave", "WorldRaid", "Arena", "TeamArena", "GuildWar" };

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/reward/info"))
			{
				CharacterModel me = MockModeRecords.FindCharacter("account/{0}/character/{1}/reward/info", url);
				RewardInfoModel model = new RewardInfoModel();
				model.stageRewardInfo = new Dictionary<string, StageInfo>();
				foreach (string mode in Modes)
				{
					StageInfo info = new StageInfo();
					info.season = MockModeRecords.CurrentSeason;
					info.status = (me != null && HasReward(me, mode)) ? (int)RewardStatusData.Status.None : (int)RewardStatusData.Status.Received;
					model.stageRewardInfo.Add(mode, info);
				}
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

			string[][] routes = {
				new string[] { "reward/get/arena", "Arena" }, new string[] { "reward/get/teamarena", "TeamArena" },
				new string[] { "reward/get/mw", "MonsterWave" }, new string[] { "reward/get/worldraid", "WorldRaid" },
				new string[] { "reward/get/guildwar", "GuildWar" } };
			foreach (string[] route in routes)
			{
				string pattern = "account/{0}/character/{1}/" + route[0];
				if (!matchUrl(url, pattern))
				{
					continue;
				}
				CharacterModel me = MockModeRecords.FindCharacter(pattern, url);
				if (me == null)
				{
					onError(MockModeRecords.Error(ERROR_NO_REWARD, "no character"));
					return true;
				}
				// 받을 것이 없으면 (순위가 없던 새 길드, 이미 받은 보상) 아무것도 주지 않고 받은 것으로 답한다
				if (HasReward(me, route[1]))
				{
					Give(me, route[1]);
				}
				StageInfo taken = new StageInfo();
				taken.season = MockModeRecords.CurrentSeason;
				taken.status = (int)RewardStatusData.Status.Received;
				onResponse(JsonMapper.ToJson(taken));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Last season's place: the character's among the account's characters, or for the guild war
		/// its guild's among the guilds.
		/// </summary>
		private static bool LastRank(CharacterModel me, string mode, out int rank, out int count)
		{
			MockModeRecords records = MockDatabase.Instance.modeRecords;
			if (mode == "GuildWar")
			{
				rank = 0;
				count = records.guilds.Count;
				if (me.guildMember == null || me.guildMember.status != GuildMember.StatusType.ACCEPT) return false;
				return MockGuildWarHandler.LastSeasonRank(me.guildMember.guildId, out rank, out count);
			}
			RankingModel last = records.Ranking(me, mode, true);
			rank = last.rank;
			count = last.cntRank;
			return last.point > 0;
		}

		private static bool HasReward(CharacterModel me, string mode)
		{
			int rank, count;
			MockModeRecords.SeasonPoint point = MockDatabase.Instance.modeRecords.Point(me.id, mode);
			return point.rewardSeason != MockModeRecords.CurrentSeason - 1 && LastRank(me, mode, out rank, out count);
		}

		private static RankingRewardItem Band(string mode, int rank, int count)
		{
			// The mode names are RankingController.RankType's names.
			List<RankingRewardItem> bands = SeasonRewardInfoList.GetBands((RankingController.RankType)Enum.Parse(typeof(RankingController.RankType), mode));
			float rate = count > 0 ? (float)rank / count * 100f : 0f;
			int index = SeasonRewardInfoList.FindBand(bands, rank, rate);
			return index < 0 ? null : bands[index];
		}

		private static void Give(CharacterModel me, string mode)
		{
			int rank, count;
			LastRank(me, mode, out rank, out count);
			MockDatabase.Instance.modeRecords.Point(me.id, mode).rewardSeason = MockModeRecords.CurrentSeason - 1;

			// 보상은 캐릭터의 메일함에 시스템 메일 하나로 간다: 플레이어가 메일 창에서 받는다. 글은 메일 목록이 "키#시즌#순위" 로 읽는
			// 모드의 키 (UIMaillistContents), 그 꼴이 없는 몬스터 웨이브는 "지난 시즌".
			string key = mode == "GuildWar" ? "UI.Mail.GuildWar.Message.Season" : "UI.Mail." + mode + ".Message.Rank";
			string message = mode == "MonsterWave" ? "UI.Rank.LastSeason" : key + "#" + (MockModeRecords.CurrentSeason - 1) + "#" + rank;
			Mail mail = MockMailNetworkHandler.SendSystemMail(me, Mail.Type.EVENT, message);
			RankingRewardItem band = Band(mode, rank, count);
			if (band != null)
			{
				List<RankingReward> rewards = new List<RankingReward>(band.RankingRewardList);
				// 지난 시즌의 월드 레이드 보스를 쓰러뜨렸으면 처치 보상 (WorldRaidKill 의 모든 줄) 도 준다
				if (mode == "WorldRaid" && MockWorldRaidHandler.LastBossKilled())
					StaticDataManager.Instance.WorldRaidRankRewardInfo["WorldRaidKill"].RewardItemList.ForEach(obj => rewards.AddRange(obj.RankingRewardList));
				foreach (RankingReward reward in rewards)
				{
					switch (reward.Type)
					{
						case RankingReward.RewardType.CASH: MockMailNetworkHandler.Attach(mail, StaticdataConstants.CASH, reward.Count, 0); break;
						case RankingReward.RewardType.GOLD: MockMailNetworkHandler.Attach(mail, StaticdataConstants.GOLD, reward.Count, 0); break;
						case RankingReward.RewardType.GSP: MockMailNetworkHandler.Attach(mail, Constants.ITEM_GSP, reward.Count, 0); break;
						case RankingReward.RewardType.LAPIS: MockMailNetworkHandler.Attach(mail, "LAPIS", reward.Count, 0); break;
						case RankingReward.RewardType.DROP_RULE:
							// 드롭 룰은 빈 캐릭터로 굴리고, 나온 아이템과 골드를 붙인다
							int gold;
							foreach (ItemModel item in MockModeRecords.RollDrop(new CharacterModel(), reward.DropRuleId, out gold))
								MockMailNetworkHandler.Attach(mail, item.itemId, item.count, item.enhanceLevel);
							MockMailNetworkHandler.Attach(mail, StaticdataConstants.GOLD, gold, 0);
							break;
					}
				}
			}
			if (mode == "GuildWar")
			{
				// 지난 시즌에 쓰러뜨린 방어자 수로 받는 개인 보상 (가장 높은 것 하나, PopupGuildWarStartSeason 이 보이는 것)
				long kills = Math.Max(0, MockDatabase.Instance.modeRecords.Point(me.id, mode).lastPoint) / Constants.GUILD_WAR_WINP0INT;
				PersonalGuildWarKillItem personal = StaticDataManager.Instance.guildWarRewardData.PersonalRewardItemList.Find(obj => kills >= obj.MinimumKillCount);
				if (personal != null) MockMailNetworkHandler.Attach(mail, personal.ItemId, personal.Count, 0);
			}
		}
	}
}
