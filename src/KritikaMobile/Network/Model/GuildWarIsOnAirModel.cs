using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 대전상대 매칭 체크
    /// </summary>
    [Serializable]
    public class GuildWarIsOnAirModel
    {
        /// <summary>
        /// Matching result code; its values are defined by the server.
        /// </summary>
        public int matchingResult;              //매칭 결과
    }
}
