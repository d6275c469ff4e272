/*
 * Fills the rank change popup for arena or team arena with the season, the class league ranking
 * and the overall ranking, each shown as last and current rank with a percentile. Init first asks
 * isShowPopup, which keeps a per-mode timestamp in PlayerPrefsManager and allows the popup at most
 * once per 20 minutes, saving the new time when it allows. Otherwise Init hides the popup without
 * filling any label. The arenaType argument only selects the timestamp key, while the season text
 * follows ArenaManager's current arena type.
 */
using UnityEngine;
using System;
using KritikaMobile.Network.Model;


public class PopupArenaChangeRank : PopupWindow 
{
	#region NGUI오브젝트
    public UILabel labelSeason;
    public UILabel labelLeagueInfo;
    public UILabel labelLastLeagueRank;
    public UILabel labelCurrentLeagueRank;
    public UILabel labelLastRank;
    public UILabel labelCurrentRank;
    #endregion

    #region constCode
    /// <summary>
    /// Only chooses which saved timestamp key isShowPopup reads and writes.
    /// </summary>
    public enum ArenaType
    {
        ARENA,
        TEAM_ARENA
    }
    #endregion

    /// <summary>
    /// 아레나, 팀아레나 순위 변동 팝업 초기화.
    /// </summary>
    /// <param name="arenaType">arena type.</param>
    public void Init( int _season, RankingModel _current, int _lastRank, int _lastRankCnt, 
                                    int _lastLeagueRank, int _lastLeagueRankCnt, int _lastCheckedScore, ArenaType arenaType )
    {
        // 해당 아레나 타입에 팝업을 출력여부 판단 (20분 간격).
        if( isShowPopup( arenaType ) )
        {
            // 아레나 시즌번호.
            string seasonInfo =  SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge ? string.Format(Locale.Locale.Localize("UI.Arena.SeasonInfo"), (_season + 1).ToString()) : string.Format(Locale.Locale.Localize("UI.Arena.TeamBattleSeasonInfo"), (_season + 1).ToString()); 
            // The season is shown as _season + 1, so 0 displays 1; Arena and Revenge use the arena
            // season text, and any other current type uses the team battle text.
            labelSeason.text = seasonInfo;

            // 클래스 리그 인원과 순위판 해상도 표시 - 팀 아레나에서는 편성 클래스가 아닌 대표 클래스 정보 사용.
            if( labelLastLeagueRank != null )
            {
                // League rows are filled only when labelLastLeagueRank is assigned; the class name
                // comes from the player's current character base class, not from the arenaType
                // argument.
                string className = Locale.Locale.Localize("UI.Class." + PlayerManager.Instance.currentCharacterInfo.classData.GetBaseClassTypeName() );
                labelLeagueInfo.text = string.Format( Locale.Locale.Localize("UI.Rank.ClassRank"), className );


                // 지난  리그 랭킹.
                float lastLeagueRankPercent = _lastCheckedScore == 0 ? 
                                                0 : (float)_lastLeagueRank / (float)_lastLeagueRankCnt * 100;
                // A last checked score of 0 blanks both the last league rank and its percent,
                // which later print "--". Otherwise percent = rank / count * 100: rank 12 of 480
                // gives 2.5, printed "2.50".
                int lastLeagueRank = _lastCheckedScore == 0 ? 0 : _lastLeagueRank;

                string lastLeagueRankText = string.Format( Locale.Locale.Localize("UI.Rank.MyRankInfo"), 
                                                      lastLeagueRank > 0 ? 
                                                        lastLeagueRank.ToString() : "--", 
                                                        lastLeagueRankPercent > 0 ? 
                                                        lastLeagueRankPercent.ToString("f2") : "--" );

                labelLastLeagueRank.text = lastLeagueRankText;

                // 현재 리그 랭킹.
                float currentLeagueRankPercent = (float)_current.rankLeague / (float)_current.cntRankLeague * 100;

                // Current ranks are not gated by the checked score; a rank of 0 gives a percent of
                // 0 too, so both print "--".
                string currentLeagueRankText = string.Format( Locale.Locale.Localize("UI.Rank.MyRankInfo"), 
                                                             _current.rankLeague > 0 ? 
                                                               _current.rankLeague.ToString() : "--", 
                                                               currentLeagueRankPercent > 0 ? 
                                                               currentLeagueRankPercent.ToString("f2") : "--" );

                labelCurrentLeagueRank.text = currentLeagueRankText;
            }
           
            // 지난 전체 랭킹.
            float lastRankPercent = _lastCheckedScore == 0 ? 0 : (float)_lastRank / (float)_lastRankCnt * 100;
            // Same rule as the league row: rank 150 of 3000 with a nonzero score gives 5, printed
            // "5.00".
            int lastRank = _lastCheckedScore == 0 ? 0 : _lastRank;

            string lastRankText = string.Format( Locale.Locale.Localize("UI.Rank.MyRankInfo"), 
                                                lastRank > 0 ? 
                                                lastRank.ToString() : "--", 
                                                lastRankPercent > 0 ? 
                                                lastRankPercent.ToString("f2") : "--" );
            labelLastRank.text = lastRankText;

            // 현재 전체 랭킹.
            float currentRankPercent = (float)_current.rank / (float)_current.cntRank * 100;

            string currentRankText = string.Format( Locale.Locale.Localize("UI.Rank.MyRankInfo"), 
                                                   _current.rank > 0 ? 
                                                   _current.rank.ToString() : "--", 
                                                   currentRankPercent > 0 ? 
                                                   currentRankPercent.ToString("f2") : "--" );

            labelCurrentRank.text = currentRankText;
        }
        else
        {
            // 해당 아레나에서의 순위변동 체크 결과가 20분 이내일 시 팝업 출력하지 않고 팝업을 닫음.
            base.Hide();
        }
    }


    /// <summary>
    /// 해당 아레나에서의 팝업 출력 여부 확인.
    /// </summary>
    /// <returns><c>true</c>, if the popup should be shown, <c>false</c> otherwise.</returns>
    private bool isShowPopup( ArenaType arenaType )
    {
        // Separate keys let arena and team arena be limited independently.
        string arenaTypeKey = arenaType == ArenaType.ARENA ? "ArenaRankChangePopup" : "TeamArenaRankChangePopup";

        DateTime dateTime = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<DateTime>(arenaTypeKey);

        // UtcNow is used both here and when saving, so the comparison stays in UTC.
        TimeSpan timeSpan = DateTime.UtcNow - dateTime;

        // Strictly more than 20 minutes is needed, so exactly 20 minutes after the last popup is
        // still suppressed; the stamp is written only when showing, so suppressed calls do not
        // push the window back.
        if( timeSpan.TotalMinutes > new TimeSpan( 0, 20, 0 ).TotalMinutes ) 
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set<DateTime>( arenaTypeKey, DateTime.UtcNow );
            return true;
        }

        return false;
    }
}
