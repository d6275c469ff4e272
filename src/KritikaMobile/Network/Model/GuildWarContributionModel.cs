using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 공헌도 정보
    /// </summary>
    [Serializable]
    public class GuildWarContributionModel
    {
        /// <summary>
        /// Guild member this contribution entry belongs to.
        /// </summary>
        public string memberId;     //길드원 ID
        public int ranking;         //순위
        /// <summary>
        /// Points are floats, so today's and total amounts may be fractional.
        /// </summary>
        public float todaysPoint;   //금일 획득량
        public float totalPoint;    //총 획득량
    }
}
