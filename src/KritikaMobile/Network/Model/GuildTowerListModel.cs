using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드타워 목록
    /// </summary>
    [Serializable]
    public class GuildTowerListModel
    {
        /// <summary>
        /// Null when the response omits the list, so callers check before iterating.
        /// </summary>
        public List<GuildTowerModel> guildTowerList;           //길드타워 목록
    }
}
