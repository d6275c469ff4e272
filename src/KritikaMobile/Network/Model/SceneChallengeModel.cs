using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 도전씬 랭킹 UI 모델
    /// </summary>
    [Serializable]
    public class SceneChallengeModel
    {
        /// <summary>
        /// Rankings shown in the challenge scene.
        /// </summary>
        public RankingInfoModel mwRankingInfo;          //몬스터물결 랭킹
        public RankingInfoModel towerRankingInfo;       //탑 플레이 랭킹
        /// <summary>
        /// World raid rankings use a separate model from arena rankings.
        /// </summary>
        public WRRankingInfoModel wrRankingInfo;            // 월드 레이드 랭킹
        public WRRankingInfoModel wrRankingInfoUserBoss;    // 유저 보스 월드 레이드 랭킹
    }
}
