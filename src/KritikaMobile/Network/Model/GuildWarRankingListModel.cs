using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 랭킹 목록
    /// </summary>
    [Serializable]
    public class GuildWarRankingListModel
    {
        public List<GuildWarRankingModel> rankingList;  //길드전 랭킹 목록
        /// <summary>
        /// The player's own guild entry, sent apart from rankingList.
        /// </summary>
        public GuildWarRankingModel myRanking;          //내 랭킹
        public int seasonNo;                            //길드전 시즌 번호
        /// <summary>
        /// Total number of entries the ranking is counted against.
        /// </summary>
        public int rankingTotalCount;                   //전체 인원
    }
}
