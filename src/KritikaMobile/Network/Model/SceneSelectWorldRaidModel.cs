using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 월드 레이드 씬 선택 시 사용하는 모델
    /// </summary>
    [Serializable]
    public class SceneSelectWorldRaidModel
    {
        /// <summary>
        /// The player's world raid rank beside the full list.
        /// </summary>
        public WRRankingInfoModel myRanking;                        //내 랭킹
        public RankingInfoListModel listRanking;                    //리스트 랭킹
    }
}
