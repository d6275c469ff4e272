using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드타워 입장시 타워 정보와 길드 정보 조회
    /// </summary>
    [Serializable]
    public class GuildTowerOpenModel
    {
        /// <summary>
        /// Tower state read when entering the guild tower.
        /// </summary>
        public GuildTowerModel guildTowerInfo;  //길드타워 정보
        /// <summary>
        /// Guild data returned in the same response, so no second request is needed on entry.
        /// </summary>
        public Guild guildInfo;                 //길드 정보
    }
}
