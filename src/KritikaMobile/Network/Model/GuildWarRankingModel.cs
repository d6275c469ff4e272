using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 랭킹
    /// </summary>
    [Serializable]
    public class GuildWarRankingModel
    {
        public int ranking;             //랭킹
        public int point;               //점수
        public long guildId;            //길드 식별자
        public string guildName;        //길드명
        /// <summary>
        /// Defeat points as a float, as in GuildWarInfoModel.
        /// </summary>
        public float seasonDefeatCount;            //패배점수
    }
}
