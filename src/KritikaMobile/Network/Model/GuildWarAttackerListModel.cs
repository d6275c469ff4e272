using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 공격자 정보 조회
    /// </summary>
    [Serializable]
    public class GuildWarAttackerListModel
    {
        /// <summary>
        /// Attackers returned by the lookup; may be null if the server sends none.
        /// </summary>
        public List<GuildWarAttackerModel> memberList;
    }
}
