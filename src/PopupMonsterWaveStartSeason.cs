/*
 * Builds the monster wave new-season notice: a title with the one-based season, then either a
 * no-reward line or the last season's rank, top percentage and the rewards of its ranking band,
 * plus the last and current scores. Every path that hides the popup goes through Confirm, which
 * requests the reward and then hides through the base class.
 */
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

/// <summary>
/// 몬스터 웨이브 새 시즌 알림. 지난 시즌의 순위와 그 순위의 보상을 보여 주고, 닫으면 지난 시즌 보상을
/// 받는다 (Reward/Get/MonsterWave).
/// </summary>
public class PopupMonsterWaveStartSeason : PopupWindow
{
	public UILabel labelStartSeason;
	public UILabel labelLastSeason;
	public UILabel labelLastSeasonReward;
	public UILabel labelLastSeasonScore;
	public UILabel labelCurrentScore;
	public GameObject scoreBox;

	/// <summary>
	/// 순위 보상표의 앞쪽 몇 칸은 순위 그대로, 그 뒤는 상위 % 로 본다.
	/// </summary>
	private const int ABSOLUTE_RANK_BANDS = 3;

	public void Init(int _season, RankingModel _last, RankingModel _current)
	{
		string modeName = Locale.Locale.Localize("UI.Lobby.ChallengeMode");
		labelStartSeason.text = string.Format(Locale.Locale.Localize("UI.Arena.StartSeaonTitle"), (_season + 1).ToString(), modeName);

		// With no last ranking, or a point of zero or less, the reward label is emptied and the
		// score box hidden, so no band lookup happens.
		if (_last == null || _last.point <= 0)
		{
			labelLastSeason.text = "[aab69e]" + Locale.Locale.Localize("UI.Arena.LastSeaonRewardNone");
			labelLastSeasonReward.text = string.Empty;
			if (scoreBox != null)
			{
				scoreBox.SetActive(false);
			}
			return;
		}

		// The title adds one to _season and this line does not, so the last season reads one below
		// the new one.
		labelLastSeason.text = "[a9e173]" + string.Format(Locale.Locale.Localize("UI.Arena.LastSeaonRewardInfo"), _season.ToString(), modeName);

		// Rank 30 of 1000 gives 3.0; a count of 0 gives 0, which shows as "--".
		float rate = _last.cntRank > 0 ? (float)_last.rank / (float)_last.cntRank * 100f : 0f;
		StringBuilder sb = new StringBuilder();
		sb.Append(string.Format(Locale.Locale.Localize("UI.Rank.TotalRankValue"),
			string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), _last.rank > 0 ? _last.rank.ToString() : "--", rate > 0 ? rate.ToString("f2") : "--")));
		sb.Append("\n[fbe987]<");
		sb.Append(Locale.Locale.Localize("UI.Arena.RankingReward"));
		sb.Append(">[-]");

		// Bands come from the MonsterWaveAll table; a null band leaves only the rank and header
		// lines.
		RankingRewardItem band = FindBand(SingletonMonoBehaviour<StaticDataManager>.Instance.MonsterWaveRankingRewardInfo[RankingRewardStaticData.RankingType.MonsterWaveAll.ToString()].RewardItemList, _last.rank, rate);
		if (band != null)
		{
			foreach (RankingReward reward in band.RankingRewardList)
			{
				string rewardText = StaticFunctions.GetRewardInfo(reward);
				if (!string.IsNullOrEmpty(rewardText))
				{
					sb.Append("\n[fbe987]");
					sb.Append(rewardText);
					sb.Append("[-]");
				}
			}
		}
		labelLastSeasonReward.text = sb.ToString();

		if (scoreBox != null)
		{
			scoreBox.SetActive(true);
			labelLastSeasonScore.text = string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArenaWinpointPrev"), _last.point);
			labelCurrentScore.text = string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArenaWinpointCurrent"), _current == null ? 0 : _current.point);
		}
	}

	/// <summary>
	/// 앞의 칸은 순위로, 그 뒤 칸은 상위 % 로 맞는 첫 칸. Max 100 칸은 나머지 모두를 받는다.
	/// </summary>
	private static RankingRewardItem FindBand(List<RankingRewardItem> bands, int rank, float rate)
	{
		// The first ABSOLUTE_RANK_BANDS bands match rank inclusively on both ends; later ones
		// match rate with Max excluded. With rank 30 and rate 3.0, a later band with Min 1 and Max
		// 5 matches, and any later band whose Max is 100 matches whatever the rate.
		for (int i = 0; i < bands.Count; i++)
		{
			RankingRewardItem band = bands[i];
			if (i < ABSOLUTE_RANK_BANDS)
			{
				if (band.Min <= rank && rank <= band.Max)
				{
					return band;
				}
			}
			else if (band.Max == 100 || (band.Min <= rate && rate < band.Max))
			{
				return band;
			}
		}
		return null;
	}

	/// <summary>
	/// 닫을 때 지난 시즌 보상을 받는다.
	/// </summary>
	public void Confirm()
	{
		// base.Hide is needed here: Hide is overridden to call Confirm, so calling it would
		// recurse without end.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Reward/Get/MonsterWave", MessageData.Data(new object[0]), OnReceiveReward);
		base.Hide();
	}

	public override void Hide()
	{
		Confirm();
	}

	private void OnReceiveReward(string response)
	{
		// Only the MonsterWave reward status is changed; the response body is not read.
		SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["MonsterWave"].status = (int)RewardStatusData.Status.Received;
	}
}
