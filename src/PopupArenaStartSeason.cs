/*
 * Builds the season-start popup for solo or team arena and claims the previous season's ranking
 * reward when the popup closes. Init writes a title for the next season. When last season has a
 * ranking with a non-negative point, it also fills two reward sections: one for the class or
 * league rank and one for the total rank. Each section matches the rank against a static reward
 * table and appends one line per reward. Any close goes through Hide, which calls Confirm. Confirm
 * sends the reward request for the current arena type and hides at once. The response callback
 * only marks the reward status in PlayerManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Locale;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;

using StaticData;

public class PopupArenaStartSeason : PopupWindow
{
	#region UI Node

	public UILabel labelStartSeason;
	public UILabel labelLastSeason;
	/// <summary>
	/// The league label and scoreBox are null-checked in Init, so a prefab can leave them
	/// unassigned and that part is skipped. The other labels are used without checks.
	/// </summary>
	public UILabel labelLastSeasonLeagueReward;
	public UILabel labelLastSeasonTotalReward;
	public UILabel labelLastSeasonScore;
	public UILabel labelCurrentScore;
	public GameObject scoreBox;

	#endregion

	#region UI Action

	/// <summary>
	/// _season is the season that just ended, shown as is in the last-season line; the title shows
	/// _season + 1. For example, 7 gives "season 8 started" and "season 7 rewards". _current is
	/// only read for the current score when scoreBox is assigned.
	/// </summary>
	public void Init(int _season, RankingModel _last, RankingModel _current)
	{
		string _arenaModeStr = ( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena )
							   ? Locale.Locale.Localize("UI.ArenaMode.Arena")
							   : Locale.Locale.Localize("UI.ArenaMode.TeamArena");
		
		labelStartSeason.text = string.Format(Locale.Locale.Localize("UI.Arena.StartSeaonTitle"), (_season+1).ToString(), _arenaModeStr);

		// A null model or a negative point counts as no participation last season. Only the "none"
		// line is shown, and the score box is hidden.
		if (_last == null || _last.point < 0)
		{
			labelLastSeason.text = "[aab69e]" + Locale.Locale.Localize("UI.Arena.LastSeaonRewardNone");

			if (scoreBox != null)
			{
				scoreBox.SetActive(false);
			}
		}
		else
		{
			labelLastSeason.text = "[a9e173]" + string.Format(Locale.Locale.Localize("UI.Arena.LastSeaonRewardInfo"), _season.ToString(), _arenaModeStr);

			// The singleton's shared StringBuilder is reused everywhere here, so each use starts
			// by clearing Length to 0.
			StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
			sb.Length = 0;

			if (labelLastSeasonLeagueReward != null)
			{
				// Percentile of the league rank: rank 5 of 200 gives 2.5, shown as "2.50". A
				// result of 0 or lower is shown as "--".
				float _lastLeagueRate = (float)_last.rankLeague / (float)_last.cntRankLeague * 100f;
				// For team arena, this section reads the same TeamArenaAll table as the total-rank
				// section below.
				List<RankingRewardItem> _leagueResultList = ( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena ) ?
															   SingletonMonoBehaviour<StaticDataManager>.Instance.ArenaRankingRewardInfo[RankingRewardStaticData.RankingType.ArenaLeague.ToString()].RewardItemList :
															   SingletonMonoBehaviour<StaticDataManager>.Instance.TeamArenaRankingRewardInfo[RankingRewardStaticData.RankingType.TeamArenaAll.ToString()].RewardItemList;
				int _count = 0;

				string _rewardInfo = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"),
				                                   (_last.rankLeague > 0) ? _last.rankLeague.ToString() : "--",
				                                   (_lastLeagueRate > 0) ? _lastLeagueRate.ToString("f2") : "--");
				string _classType = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
				
				sb.Append(string.Format(Locale.Locale.Localize("UI.Rank.ClassRank"), _classType));
				sb.Append(" : ");
				sb.Append(_rewardInfo);
				sb.Append("\n");

				sb.Append("[fbe987]");
				sb.Append("<");
				sb.Append(Locale.Locale.Localize("UI.Arena.RankingReward"));
				sb.Append(">");
				sb.Append("[-]");

				// The header is written to the label before the loop because the loop clears and
				// refills the same singleton buffer for every reward line.
				labelLastSeasonLeagueReward.text = sb.ToString();
				
				foreach (RankingRewardItem _resultItem in _leagueResultList)
				{
					// The first three table entries are matched by absolute rank, Min to Max
					// inclusive. Later entries are matched by percentile instead. Only the first
					// match is used, then the loop breaks.
					if (_count < 3)
					{
						if (_resultItem.Min <= _last.rankLeague && _last.rankLeague <= _resultItem.Max)
						{
							foreach (RankingReward _rankItem in _resultItem.RankingRewardList)
							{
								string _rewardInfoText = StaticFunctions.GetRewardInfo(_rankItem);
								if (!string.IsNullOrEmpty(_rewardInfoText))
								{
									StringBuilder _sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
									_sb.Length = 0;
									_sb.Append("\n");
									_sb.Append("[fbe987]");
									_sb.Append(_rewardInfoText);
									_sb.Append("[-]");

									labelLastSeasonLeagueReward.text += _sb.ToString();
								}
							}
							break;
						}
					}
					else
					{
						// Any entry after the first three whose Max is 100 matches regardless of
						// percentile. Otherwise the percentile must lie in [Min, Max), so 5.0
						// falls into a 5–10 entry, not a 1–5 entry.
						if (_resultItem.Max == 100 ||
						    (_resultItem.Min <= _lastLeagueRate && _lastLeagueRate < _resultItem.Max))
						{
							foreach (RankingReward _rankItem in _resultItem.RankingRewardList)
							{
								string _rewardInfoText = StaticFunctions.GetRewardInfo(_rankItem);
								if (!string.IsNullOrEmpty(_rewardInfoText))
								{
									StringBuilder _sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
									_sb.Length = 0;
									_sb.Append("\n");
									_sb.Append("[fbe987]");
									_sb.Append(_rewardInfoText);
									_sb.Append("[-]");
									labelLastSeasonLeagueReward.text += _sb.ToString();
								}
							}
							break;
						}
					}
					++_count;
				}
			}

			// Same percentile formula for the total rank. For example, rank 150 of 10000 gives
			// 1.5.
			float _lastRateTemp = (float)_last.rank / (float)_last.cntRank * 100f;
			List<RankingRewardItem> _totalResultList = ( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena ) ?
														  SingletonMonoBehaviour<StaticDataManager>.Instance.ArenaRankingRewardInfo[RankingRewardStaticData.RankingType.ArenaAll.ToString()].RewardItemList :
														  SingletonMonoBehaviour<StaticDataManager>.Instance.TeamArenaRankingRewardInfo[RankingRewardStaticData.RankingType.TeamArenaAll.ToString()].RewardItemList;
			int _cnt = 0;

			string _rewardInfoTemp = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"),
			                                       (_last.rank > 0) ? _last.rank.ToString() : "--",
			                                       (_lastRateTemp > 0) ? _lastRateTemp.ToString("f2") : "--");
			string _rewardInfoFinal = string.Format(Locale.Locale.Localize("UI.Rank.TotalRankValue"), _rewardInfoTemp.ToString());
			
			sb.Length = 0;
			sb.Append(_rewardInfoFinal);
			sb.Append("\n");

			sb.Append("[fbe987]");
			sb.Append("<");
			sb.Append(Locale.Locale.Localize("UI.Arena.RankingReward"));
			sb.Append(">");
			sb.Append("[-]");

			labelLastSeasonTotalReward.text = sb.ToString();

			List<string> _rewardInfoList = new List<string>();

			foreach (RankingRewardItem _resultItem in _totalResultList)
			{
				// Both arena types use 4 here. The first four entries are checked by absolute rank
				// and later ones by percentile, so in the example, rank 150 outside those four
				// falls to a percentile entry with Min 1 and Max 5.
				if (_cnt < ((SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) ? 4 : 4))
				{
					if (_resultItem.Min <= _last.rank && _last.rank <= _resultItem.Max)
					{
						foreach (RankingReward _totalRankingItem in _resultItem.RankingRewardList)
						{
							string _rewardInfoText = StaticFunctions.GetRewardInfo(_totalRankingItem);
							// Reward texts already shown for this section are skipped. Each text
							// is recorded before the empty check, so an empty text is also
							// remembered.
							if (_rewardInfoList.Contains(_rewardInfoText))
							{
								// Already exists
								continue;
							}

							_rewardInfoList.Add(_rewardInfoText);

							if (!string.IsNullOrEmpty(_rewardInfoText))
							{
								StringBuilder _sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
								_sb.Length = 0;
								_sb.Append("\n");
								_sb.Append("[fbe987]");
								_sb.Append(_rewardInfoText);
								_sb.Append("[-]");
								labelLastSeasonTotalReward.text += _sb.ToString();
							}
						}
						break;
					}
				}
				else
				{
					// Same percentile rule as the league section: Max 100 always matches,
					// otherwise Min <= rate < Max.
					if (_resultItem.Max == 100 ||
					    (_resultItem.Min <= _lastRateTemp && _lastRateTemp < _resultItem.Max))
					{
						foreach (RankingReward _totalRankingItem in _resultItem.RankingRewardList)
						{
							string _rewardInfoText = StaticFunctions.GetRewardInfo(_totalRankingItem);
							if (_rewardInfoList.Contains(_rewardInfoText))
							{
								// Already exists
								continue;
							}

							_rewardInfoList.Add(_rewardInfoText);

							if (!string.IsNullOrEmpty(_rewardInfoText))
							{
								StringBuilder _sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
								_sb.Length = 0;
								_sb.Append("\n");
								_sb.Append("[fbe987]");
								_sb.Append(_rewardInfoText);
								_sb.Append("[-]");
								labelLastSeasonTotalReward.text += _sb.ToString();
							}
						}
						break;
					}
				}
				_cnt++;
			}

			if (scoreBox != null)
			{
				scoreBox.SetActive(true);
				// Both the previous and current win points are shown only when scoreBox is
				// present.
				labelLastSeasonScore.text = string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArenaWinpointPrev"), _last.point);	
				labelCurrentScore.text = string.Format( Locale.Locale.Localize("UI.ArenaMode.TeamArenaWinpointCurrent"), _current.point);
			}
		}
	}

	/// <summary>
	/// Fires the reward request without waiting for the reply; the popup is hidden right after
	/// sending. Arena types other than the two checked send nothing but still hide.
	/// </summary>
	public void Confirm()
	{
		if ( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena )
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Reward/Get/Arena",
			                                                            MessageData.Data(new object[0]),
			                                                            onReceiveArenaRankingReward);
		}
		else if ( SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena )
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Reward/Get/TeamArena",
			                                                            MessageData.Data(new object[0]),
			                                                            onReceiveTeamArenaRankingReward);
		}

		// This must call base.Hide: calling the overridden Hide would re-enter Confirm and recurse
		// without end.
		base.Hide();
	}

	/// <summary>
	/// Closing from any path sends the reward claim, because Hide is rerouted through Confirm.
	/// </summary>
	public override void Hide()
	{
		Confirm();
	}

	private void onReceiveArenaRankingReward( string response )
	{
		// The response body is ignored; status 1 is set on the "Arena" entry of stageRewardInfo.
		SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["Arena"].status = 1;
	}

	private void onReceiveTeamArenaRankingReward( string response )
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["TeamArena"].status = 1;
	}

	#endregion
}
