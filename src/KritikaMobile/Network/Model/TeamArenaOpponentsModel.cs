/*
 * Serializable model of a team-arena opponent plus the player's arena state: tickets, refresh
 * count, cash, points and three pet slots. Its nested TeamArenaOpponent extends CharacterInfoModel
 * with ranking figures and skill slots, and derives its awakening tier from the inherited
 * classType.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class TeamArenaOpponentsModel
    {
        public class TeamArenaOpponent : CharacterInfoModel
        {
            public string id;
            public int rank;
            public int winCount;
            public int loseCount;
            public int point;
            public int power;
            public List<string> skillSlots = new List<string>();
            /// <summary>
            /// Members use the same opponent type, so each can carry its own members; both lists
            /// start empty.
            /// </summary>
            public List<TeamArenaOpponent> teamMembers = new List<TeamArenaOpponent>();

            // 직업 번호로 각성 단계를 안다: 100~199 각성, 200 이상 초각성.
            public bool isAwakened { get { return (int)classType >= 100 && (int)classType < 200; } }
            /// <summary>
            /// Example: classType 150 makes isAwakened true and this false, 230 makes only this
            /// true, and 50 makes both false.
            /// </summary>
            public bool isSuperAwakened { get { return (int)classType >= 200; } }
        }
        public TeamArenaOpponent opponentInfo;
        public bool charged;
        public int winPoint;
        public int losePoint;
        public List<InventoryModel> petList;
        public long characterPetId1;
        public long characterPetId2;
        public long characterPetId3;
        public int teamArenaTicket;
        public int teamArenaRefreshCount;
        public int cash;
        public int state; // 상대방의 상태값
        public List<InventoryModel> petAllList;
    }
}
