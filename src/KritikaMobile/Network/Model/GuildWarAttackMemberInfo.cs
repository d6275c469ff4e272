using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 최종 공격팀
    /// </summary>
    [Serializable]
    public class GuildWarAttackMemberInfo
    {
        /// <summary>
        /// The only data kept for a member of the final attack team.
        /// </summary>
        public string characterId;
    }
}
