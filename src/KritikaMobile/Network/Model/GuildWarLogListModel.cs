using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
  /// <summary>
    /// 길드전 대전로그 목록
    /// </summary>
    [Serializable]
    public class GuildWarLogListModel
    {
        /// <summary>
        /// Battle log entries; null when the response omits them.
        /// </summary>
        public List<GuildWarLogModel> logs;            //대전로그
    }
}
