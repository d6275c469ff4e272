using System;
using System.Collections.Generic;
namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// Arena opponent list with the expiry for that list.
    /// </summary>
    [Serializable]
    public class OpponentModel
    {
        /// <summary>
        /// 상대방 정보
        /// </summary>
        public class Opponent : CharacterInfoModel
        {
            public string id;                   //캐릭터 고유키
            public int power;                   //상대방 캐릭터의 전투력
            public int totalPower;              //상대방 계정의 전체 전투력
            public int rank;                    //상대방 캐릭터의 아레나 순위
            public int winPoint;                //승리 포인트
            public int winCount;                //연승수  
            public int grade;                   //상대방 캐릭터의 등급
            /// <summary>
            /// Starts empty, never null, for opponents sent without skills.
            /// </summary>
            public List<string> skillSlots = new List<string>();    //상대방 캐릭터가 사용중인 스킬 ID 목록
            /// <summary>
            /// Team members reuse the Opponent type; the list starts empty.
            /// </summary>
            public List<Opponent> teamMembers = new List<Opponent>();  // 팀 전투원
        }
        public List<Opponent> opponentList;     //상대방 목록
        /// <summary>
        /// Expiry is an int, unlike the long times in other models.
        /// </summary>
        public int expireTime;                  //만료 시간
        public bool charged;                    //충전형 여부
    }


    /// <summary>
    /// Data needed to start an arena battle.
    /// </summary>
    [Serializable]
    public class ArenaStartInfoModel
    {
        public CharacterModel updatedCharacterInfo;
        public List<StageBuffModel> stageBuffList;
        public OpponentModel.Opponent opponent;
    }
}
