/*
 * Fills the monster wave rank-change popup: the season is shown one-based, and the last-checked
 * and current ranks are each formatted by RankText as a rank with its top percentage. The
 * class-league rows are filled only when labelLastLeagueRank is assigned, and closing only hides
 * the popup.
 */
using KritikaMobile.Network.Model;
using UnityEngine;

/// <summary>
/// 몬스터 웨이브 순위 변동 팝업: 지난번 확인한 순위(전체, 클래스 리그)와 지금 순위를 나란히 보여준다.
/// </summary>
public class PopupMonsterWaveChangeRank : PopupWindow
{
	public UILabel labelSeason;
	public UILabel labelLeagueInfo;
	public UILabel labelLastLeagueRank;
	public UILabel labelCurrentLeagueRank;
	public UILabel labelLastRank;
	public UILabel labelCurrentRank;

	public void Init(int _season, RankingModel _current, int _lastRank, int _lastRankCnt, int _lastLeagueRank, int _lastLeagueRankCnt, int _lastCheckedPoint)
	{
		labelSeason.text = string.Format(Locale.Locale.Localize("UI.SelectMonsterWave.SeasonInfo"), (_season + 1).ToString());

		// 지난 점수가 0 이면 지난 순위가 없던 것으로 본다.
		bool hadRank = _lastCheckedPoint != 0;

		if (labelLastLeagueRank != null)
		{
			string className = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
			labelLeagueInfo.text = string.Format(Locale.Locale.Localize("UI.Rank.ClassRank"), className);
			// A last checked point of 0 passes rank 0, so both the rank and the percent show "--"
			// even when a stored rank exists.
			labelLastLeagueRank.text = RankText(hadRank ? _lastLeagueRank : 0, _lastLeagueRankCnt);
			labelCurrentLeagueRank.text = RankText(_current.rankLeague, _current.cntRankLeague);
		}

		labelLastRank.text = RankText(hadRank ? _lastRank : 0, _lastRankCnt);
		labelCurrentRank.text = RankText(_current.rank, _current.cntRank);
	}

	/// <summary>
	/// "순위 (상위 %)". 순위가 없으면 "--".
	/// </summary>
	private static string RankText(int rank, int count)
	{
		// Rank 5 of 200 gives 2.5, shown as "2.50"; a zero rank or count gives 0, which shows as
		// "--".
		float percent = (rank > 0 && count > 0) ? (float)rank / (float)count * 100f : 0f;
		return string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), rank > 0 ? rank.ToString() : "--", percent > 0 ? percent.ToString("f2") : "--");
	}

	private void OnPressedButtonClosed()
	{
		Hide();
	}
}
