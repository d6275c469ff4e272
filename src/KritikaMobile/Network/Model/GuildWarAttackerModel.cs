using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 공격자 정보
    /// </summary>
    [Serializable]
    public class GuildWarAttackerModel
    {
        /// <summary>
        /// Character id as a string, unlike the long ids used in ranking models.
        /// </summary>
        public string characterId;  //캐릭터 식별자
        public string name;         //캐릭터명
        public int classType;       //클래스 타입
        /// <summary>
        /// Combat power as a whole number.
        /// </summary>
        public int power;           //전투력
        public int level;           //레벨
    }
}
