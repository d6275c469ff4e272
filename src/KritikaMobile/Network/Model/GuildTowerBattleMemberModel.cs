using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드타워 전투원
    /// </summary>
    [Serializable]
    public class GuildTowerBattleMemberModel
    {
        public string characterName;        //캐릭터 이름
        public int characterLevel;          //캐릭터 레벨
        public int rank;                    //순위
        /// <summary>
        /// damage is a long running total, while maxDamage holds a single int value, so only the
        /// total may exceed int range.
        /// </summary>
        public long damage;                 //누적 데미지
        public int maxDamage;               //최대 데미지
        public int count;                   //오늘 도전 횟수
        public int totalCount;              //전체 도전 횟수
    }
}
