using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 팀별 전적 정보
    /// </summary>
    [Serializable]
    public class GuildWarTeamInfoModel
    {
        public long guildId;            //길드 식별자
        public string name;             //길드명
        public int level;               //길드레벨
        public int winCount;            //승리 회수
        public int loseCount;           //패배 회수
        public int drawCount;           //무승부 회수
        public int ranking;             //순위
        /// <summary>
        /// Points earned, which differ from the win, loss and draw counts.
        /// </summary>
        public int point;               //획득 점수
    }
}
