using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 월드레이드
    /// </summary>
    [Serializable]
    public class RankWorldRaidModel
    {
        public int rank;                        //순위
        public int cntRank;                     //전체 랭커 수

        public long characterId;                //캐릭터 고유키
        public string name;                     //캐릭터 이름
        public int classType;                   //직업 타입
        public int level;                       //레벨
        /// <summary>
        /// Current score and total score are kept apart, both as longs.
        /// </summary>
        public long point;                      //현재 점수
        public long totalPoint;                 //전체 점수
        /// <summary>
        /// Number of plays.
        /// </summary>
        public int count;                       //플레이 한 횟수.
    }
}
