using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 로비에서 표시할 정보
    /// </summary>
    [Serializable]
    public class GuildWarLobbyInfoModel
    {
        /// <summary>
        /// Guild id as a long, matching the ranking and team models.
        /// </summary>
        public long guildId;                    //길드id
        public string guildName;                //길드명
        public string opponentGuildName;        //길드명(상대)
        public int ourScore;                    //진행중인 대전 우리측 점수
        public int ourTowerScore;               //진행중인 대전 우리측 타워점수
        public int theirScore;                  //진행중인 대전 상대측 점수
        public int theirTowerScore;             //진행중인 대전 상대측 타워점수
        /// <summary>
        /// Number of battles still left in the current war.
        /// </summary>
        public int remainBattleCount;           //남은 전투횟수
        /// <summary>
        /// Defense team shown in the lobby; may be null.
        /// </summary>
        public  List<GuildWarDefenderModel> defenders;    //방어팀 목록     
    }

}
