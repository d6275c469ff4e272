using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 팀 점령전 랭킹
    /// </summary>
    [Serializable]
    public class RankTeamModel
    {
        /// <summary>
        /// Pet assigned to a team arena character.
        /// </summary>
        public class RankTeamArenaPetInfo
        {
            public long petId;
            public string characterId;
        }

        public int rank;                                                // 랭크
        /// <summary>
        /// Total number of rankers.
        /// </summary>
        public int cntRank;                                             // 전체 랭커 수
        public int point;                                               // 포인트
        public int league;                                              // 리그
        public int winCount;                                            // 승수
        public int loseCount;                                           // 패수
        /// <summary>
        /// Data for each of the three team characters.
        /// </summary>
        public RankingDefaultModel character1;  // 캐릭터1 정보
        public RankingDefaultModel character2;   // 캐릭터2 정보
        public RankingDefaultModel character3;   // 캐릭터3 정보

        /// <summary>
        /// Pets of the team, each paired with a character id.
        /// </summary>
        public List<RankTeamArenaPetInfo> petList;  // 애완 정보
    }
}
