/*
 * Builds guild war ranking, info and contribution models filled with fixed or Random.Range values.
 * Each call makes fresh objects, and nothing is stored.
 */
using KritikaMobile.Network.Model;
using System.Collections.Generic;
using UnityEngine;
public static class MockFactory
{
	public static GuildWarRankingListModel CreateGuildWarRankingListModel()
	{
		GuildWarRankingListModel ret = new GuildWarRankingListModel();
		ret.rankingList = new List<GuildWarRankingModel>();
		// There are 123 rows ranked 1 to 123 in order, with points drawn independently, so the
		// points do not follow the ranking.
		for (int i = 0; i < 123; i++)
		{
			GuildWarRankingModel model = new GuildWarRankingModel();
			model.guildName = "여캐만받음" + i;
			model.ranking = i + 1;
			model.point = Random.Range(100, 60000);
			ret.rankingList.Add(model);
		}
		// The int Random.Range excludes its maximum, so my ranking is one of the first 120 rows
		// (ranks 1 to 120).
		ret.myRanking = ret.rankingList[Random.Range(0, 120)];
		return ret;
	}
	public static GuildWarRankingModel CreateGuildWarMyRankingModel()
	{
		// Fixed values, unlike the random list above.
		return new GuildWarRankingModel()
		{
			guildName = "태풍",
			point = 1194,
			ranking = 428,
		};
	}
	public static GuildWarInfoModel CreateGuildWarInfoModel()
	{
		GuildWarInfoModel ret = new GuildWarInfoModel();
		List<GuildWarContributionModel> contributions = new List<GuildWarContributionModel>();
		for (int i = 0; i < 24; i++)
		{
			GuildWarContributionModel contribution = new GuildWarContributionModel();
			contribution.memberId = "Con" + i;
			contribution.ranking = i + 1;
			contribution.todaysPoint = Random.Range(0, 100);
			// The total is today's points times 1 to 9, so it is never below today's.
			contribution.totalPoint = contribution.todaysPoint * Random.Range(1, 10);
			contributions.Add(contribution);
		}
		ret.teamInfos = new List<GuildWarTeamInfoModel>();
		for (int i = 0; i < 2; i++)
		{
			GuildWarTeamInfoModel teamInfo = new GuildWarTeamInfoModel();
			teamInfo.name = "Typoon" + i;
			teamInfo.level = Random.Range(10, 50);
			teamInfo.winCount = Random.Range(0, 10);
			teamInfo.loseCount = Random.Range(0, 10);
			teamInfo.drawCount = Random.Range(0, 10);
			teamInfo.ranking = Random.Range(1, 100);
			teamInfo.point = Random.Range(1000, 50000);
			ret.teamInfos.Add(teamInfo);
		}
		ret.contributions = contributions;
		ret.attacker = true;
		ret.defender = false;
		ret.seasonNo = Random.Range(0, 20);
		ret.ourScore = Random.Range(0, 10);
		ret.theirScore = Random.Range(0, 10);
		ret.rewardItemIndex = 1;
		ret.totalRankingCount = Random.Range(100, 1000);
		// The guild's ranking is drawn below totalRankingCount and can be 0.
		ret.ranking = Random.Range(0, ret.totalRankingCount);
		return ret;
	}

	public static GuildWarContributionModel CreateMyContributionModel()
	{
		return new GuildWarContributionModel()
		{
			memberId = "Griffith",
			ranking = 2,
			todaysPoint = 28.9212f,
			totalPoint = 150.0f,
		};
	}
}
