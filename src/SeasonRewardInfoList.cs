/*
 * Builds the season ranking reward table and marks the row that holds the player's rank. Init
 * reads the bands for a rank type from static data through GetBands, writes one band per row and
 * hides rows that have no band. An OnSetCharacterData overload stores the rank and top-percent
 * rate through SetMyRank, which also updates the label. Both Init and SetMyRank end in MarkMyBand,
 * so the marker lands correctly whichever of the two runs last.
 */
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

/// <summary>
/// 시즌 순위 보상표 (몬스터 웨이브, 아레나, 팀 아레나, 월드 레이드, 길드전, 타워). 한 줄 (TeamArenaRewardContents)
/// 에 순위 구간, 보상, 캐시 보상을 적고, 내 순위가 들어가는 줄에 표시를 옮긴다.
/// </summary>
public class SeasonRewardInfoList : PopupWindow
{
	public UILabel labelMyRank;
	public GameObject iconMyRank;
	public List<TeamArenaRewardContents> rewardContents = new List<TeamArenaRewardContents>();

	/// <summary>
	/// Bands shown by the last Init. The list is empty until then, so MarkMyBand finds no band
	/// before Init runs.
	/// </summary>
	private List<RankingRewardItem> bands = new List<RankingRewardItem>();
	private int myRank;
	private float myRate;

	public void Init(RankingController.RankType rankType)
	{
		bands = GetBands(rankType);

		for (int i = 0; i < rewardContents.Count; i++)
		{
			TeamArenaRewardContents row = rewardContents[i];
			// Rows beyond the band count are hidden. Bands beyond the row count are not shown.
			bool exists = i < bands.Count;
			row.gameObject.SetActive(exists);
			if (!exists)
			{
				continue;
			}

			RankingRewardItem band = bands[i];
			row.rankingLabel.text = BandText(band);

			int cash = 0;
			StringBuilder rewards = new StringBuilder();
			foreach (RankingReward reward in band.RankingRewardList)
			{
				// Cash rewards are summed into the cash column instead of being listed, so two
				// cash entries of 100 and 50 show as 150.
				if (reward.Type == RankingReward.RewardType.CASH)
				{
					cash += reward.Count;
					continue;
				}
				string rewardText = StaticFunctions.GetRewardInfo(reward);
				if (string.IsNullOrEmpty(rewardText))
				{
					continue;
				}
				if (rewards.Length > 0)
				{
					rewards.Append("\n");
				}
				rewards.Append(rewardText);
			}
			row.rewardLabel.text = rewards.ToString();
			row.cashLabel.text = cash > 0 ? cash.ToString() : "-";
		}

		MarkMyBand();
	}

	public void OnSetCharacterData(RankingModel info)
	{
		// The rate is the rank as a percent of all ranked players, so rank 30 of 1200 gives 2.5. A
		// null model gives rank 0 and rate 0. A count of zero or less gives rate 0, which avoids
		// dividing by zero.
		SetMyRank(info == null ? 0 : info.rank, info == null || info.cntRank <= 0 ? 0f : (float)info.rank / (float)info.cntRank * 100f);
	}

	public void OnSetCharacterData(RankTeamModel info)
	{
		SetMyRank(info == null ? 0 : info.rank, info == null || info.cntRank <= 0 ? 0f : (float)info.rank / (float)info.cntRank * 100f);
	}

	/// <summary>
	/// 순위와 상위 % 를 바로 받는다 (길드전).
	/// </summary>
	public void OnSetCharacterData(int rank, float percentage)
	{
		SetMyRank(rank, percentage);
	}

	private void SetMyRank(int rank, float rate)
	{
		myRank = rank;
		myRate = rate;

		if (labelMyRank != null)
		{
			// A rank or rate of zero or less shows as -- instead of a number.
			labelMyRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), rank > 0 ? rank.ToString() : "--", rate > 0 ? rate.ToString("f2") : "--");
		}
		MarkMyBand();
	}

	private void MarkMyBand()
	{
		if (iconMyRank == null)
		{
			return;
		}

		int index = FindBand(bands, myRank, myRate);
		// The marker shows only when a band matched and a row exists at that index.
		iconMyRank.SetActive(index >= 0 && index < rewardContents.Count);
		if (iconMyRank.activeSelf)
		{
			Vector3 position = iconMyRank.transform.localPosition;
			// Only the height is taken from the row, so the marker keeps its own x and z.
			iconMyRank.transform.localPosition = new Vector3(position.x, rewardContents[index].transform.localPosition.y, position.z);
		}
	}

	/// <summary>
	/// 내 순위가 들어가는 첫 구간. COUNT 구간은 순위로, RATE 구간은 상위 % 로 본다. 순위가 없으면 -1.
	/// </summary>
	public static int FindBand(List<RankingRewardItem> bands, int rank, float rate)
	{
		// A rank of zero or less means unranked, so no band matches whatever the rate is.
		if (rank <= 0)
		{
			return -1;
		}
		for (int i = 0; i < bands.Count; i++)
		{
			RankingRewardItem band = bands[i];
			// The first matching band wins, so table order decides overlaps. With bands COUNT 1 to
			// 10 and RATE 0 to 5, rank 30 at 2.5 percent fails the first band and returns index 1.
			if (band.Type == RankingRewardItem.RankingOrder.COUNT)
			{
				if (band.Min <= rank && rank <= band.Max)
				{
					return i;
				}
			}
			else if (band.Min <= rate && rate <= band.Max)
			{
				return i;
			}
		}
		return -1;
	}

	private static string BandText(RankingRewardItem band)
	{
		if (band.Type == RankingRewardItem.RankingOrder.RATE)
		{
			// Rate bands show their bounds with a percent sign. Count bands use localized text,
			// and a band whose Min equals Max reads as a single place.
			return band.Min.ToString() + "% ~ " + band.Max.ToString() + "%";
		}
		if (band.Min == band.Max)
		{
			return string.Format(Locale.Locale.Localize("UI.Rank.Placing"), band.Min.ToString());
		}
		return string.Format(Locale.Locale.Localize("UI.Rank.RewardRankPlacing"), band.Min.ToString(), band.Max.ToString());
	}

	/// <summary>
	/// 순위 종류의 시즌 보상 구간 (보상표가 없으면 빈 목록).
	/// </summary>
	public static List<RankingRewardItem> GetBands(RankingController.RankType rankType)
	{
		StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
		RankingRewardStaticData table = null;
		RankingRewardStaticData.RankingType tableType = RankingRewardStaticData.RankingType.ArenaAll;

		// A rank type with no case here leaves the table null and gets an empty list.
		switch (rankType)
		{
			case RankingController.RankType.MonsterWave:
				table = data.MonsterWaveRankingRewardInfo;
				tableType = RankingRewardStaticData.RankingType.MonsterWaveAll;
				break;
			case RankingController.RankType.TowerTrial:
				table = data.TowerTrialRankingRewardInfo;
				tableType = RankingRewardStaticData.RankingType.TowerTrialAll;
				break;
			case RankingController.RankType.Arena:
				table = data.ArenaRankingRewardInfo;
				tableType = RankingRewardStaticData.RankingType.ArenaAll;
				break;
			case RankingController.RankType.TeamArena:
				table = data.TeamArenaRankingRewardInfo;
				tableType = RankingRewardStaticData.RankingType.TeamArenaAll;
				break;
			case RankingController.RankType.WorldRaid:
				table = data.WorldRaidRankRewardInfo;
				tableType = RankingRewardStaticData.RankingType.WorldRaidRank;
				break;
			case RankingController.RankType.GuildWar:
				table = data.GuildWarRankingRewardInfo;
				tableType = RankingRewardStaticData.RankingType.GuildWarSeason;
				break;
		}

		// A missing table, or one that lacks the section for this rank type, gives an empty list,
		// so Init hides every row.
		if (table == null || !table.Contains(tableType.ToString()))
		{
			return new List<RankingRewardItem>();
		}
		return table[tableType.ToString()].RewardItemList;
	}

	private void OnPressedButtonClosed()
	{
		Hide();
	}
}
