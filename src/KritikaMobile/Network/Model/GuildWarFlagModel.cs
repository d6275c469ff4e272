using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 잠금 정보 결과
    /// </summary>
    [Serializable]
    internal class GuildWarFlagModel
    {
        /// <summary>
        /// Lock or push state code; its meaning is set by the server.
        /// </summary>
        public int pushFlag;                //푸시 상태
    }
}
