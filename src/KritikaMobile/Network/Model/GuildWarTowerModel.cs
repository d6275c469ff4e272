using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 길드타워
    /// </summary>
    [Serializable]
    public class GuildWarTowerModel
    {
        /// <summary>
        /// Tower id and floor together identify the position the defenders hold.
        /// </summary>
        public string towerId;          //길드타워 식별자
        public int floor;               //길드타워 몬스터 층
        public List<GuildWarDefenderModel> defenders;        //수비일꾼 정보
    }
}
