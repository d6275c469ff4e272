using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 대전로그
    /// </summary>
    [Serializable]
    public class GuildWarLogModel
    {
        public string attackerName;     //공격자명
        public string defenderName;     //방어자명
        /// <summary>
        /// HP before and after the battle are floats, so the difference is the damage dealt in that
        /// fight.
        /// </summary>
        public float hpBefore;          //대전전 HP
        public float hpAfter;           //대전후 HP
        /// <summary>
        /// Battle time as a long timestamp.
        /// </summary>
        public long timeStamp;          //대전 일자
        public bool won;                //승리 여부
    }
}
