/*
 * Serializable ranking snapshot: current and last team ranking, season, finish time, top ranker.
 */
namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class TeamRankingInfoModel
    {
        public RankTeamModel rankingInfo;
        public RankTeamModel lastRankingInfo;
        public int season;
        public long seasonFinishTime;
        public string topRankerName;
    }
}
