using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드 타워 랭킹
    /// </summary>
    [Serializable]
    public class RankTowerModel
    {
        public int rank;                        //순위
        public int cntRank;                     //전체 랭커 수
        /// <summary>
        /// Character id is a long here but a string in the guild war models.
        /// </summary>
        public long characterId;                //캐릭터 고유키
        public string name;                     //캐릭터 이름
        public int classType;                   //직업 타입
        public int level;                       //레벨
        /// <summary>
        /// Highest floor reached.
        /// </summary>
        public int floor;                       //몇층     

        //전투 시간
        public int duration;
    }
}
