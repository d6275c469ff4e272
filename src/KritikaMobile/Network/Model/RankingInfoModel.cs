using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 랭킹 정보 모델
    /// </summary>
    [Serializable]
    public class RankingInfoAllModel
    {
        /// <summary>
        /// The player's own ranking together with the full list.
        /// </summary>
        public RankingInfoModel myRanking;              //내 랭킹
        public RankingInfoListModel listRanking;        //랭킹 전체 리스트        
    }

    /// <summary>
    /// 랭킹 정보 전체 리스트
    /// </summary>
    [Serializable]
    public class RankingInfoListModel
    {
        /// <summary>
        /// The list that gets filled depends on the ranking kind; the others may be null.
        /// </summary>
        public List<RankingModel> rankingInfoList;      //랭킹 정보 목록
        public List<RankTeamModel> rankTeamInfoList;        // 팀점 랭킹 정보 목록
        public List<RankWorldRaidModel> rankWorldRaidInfoList;  // 월드레이드 랭킹 정보 목록
        public List<RankTowerModel> rankTowerInfoList;  // 길드타워 정보
        /// <summary>
        /// Damage for world raid rankings.
        /// </summary>
        public long damage;                                  //데미지
        public int season;                              //현재 시즌
        public long seasonFinishTime;                   //현재 시즌 종료 시간
        /// <summary>
        /// Starts at long.MaxValue so a missing boss HP is never taken as 0 and cannot cause a
        /// division by zero.
        /// </summary>
        public long bossMaxHp = long.MaxValue;                                    // 보스 최대 HP
    }

    /// <summary>
    /// 플레이어 아레나 랭킹 정보
    /// </summary>
    [Serializable]
    public class RankingInfoModel
    {
        /// <summary>
        /// Rankings for this season and the last.
        /// </summary>
        public RankingModel rankingInfo;                    //이번시즌 랭킹 정보
        public RankingModel lastRankingInfo;                //이전시즌 랭킹 정보
        public int season;                                  //현재 시즌
        public long seasonFinishTime;                       //현재 시즌 종료 시간
        public string topRankerName;                        //1위 랭커 닉네임
        public string topLeagueRankerName;                  //1위 리그 랭커 닉네임
        public int roundCount;                              //라운드 횟수
    }

    /// <summary>
    /// 랭킹 정보
    /// </summary>
    [Serializable]
    public class RankingModel : RankingDefaultModel
    {
        /// <summary>
        /// League rank comes beside the overall rank.
        /// </summary>
        public int rankLeague;              //리그 내 순위
        public int league;                  //몇 리그 인지 체크
        public int cntRank;                 //전체 랭커 수
        /// <summary>
        /// Number of rankers in the league.
        /// </summary>
        public int cntRankLeague;           //리그 랭커 수
        public int rank;                    //전체 순위
        public long point;                  //점수
        public int pointReward;             //보상 기준 점수
        public long totalPoint;             //누적 점수 (월드레이드)
        public int count;                   //플레이 횟수 (월드레이드)
        public int floor;                   //도달한 층 (타워)
        public int duration;                //클리어 시간 (타워)
    }
}
