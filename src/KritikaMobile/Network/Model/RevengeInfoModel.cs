using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 복수전 정보
    /// </summary>
    [Serializable]
    public class RevengeInfoModel
    {
        public long revengeId;                              //복수전 번호
        /// <summary>
        /// Id of the opponent in the revenge match.
        /// </summary>
        public string opponentCharacterId;                  //복수전 상대 캐릭터 식별자          
        public int numPoint;                                //획득 포인트
        public bool isWin;                                  //승리 여부
        /// <summary>
        /// Grade result of the revenge match.
        /// </summary>
        public int grade;                                   //승급 결과
        /// <summary>
        /// Challenge time kept as a raw string.
        /// </summary>
        public string challengeTime;                        //복수전을 진행한 시간        

        public string characterName;                        //캐릭터명
        public int power;                                   //전투력
        public int classType;                               //클래스 타입
        public int level;                                   //레벨
        public int rank;                                    //아레나 순위

        /// <summary>
        /// Opponent's equipment.
        /// </summary>
        public List<Common.Equipment> equipments;           //장비
    }

    public class RevengeListModel
    {
        /// <summary>
        /// Revenge list; may be null.
        /// </summary>
        public List<RevengeInfoModel> revengeList;          //복수전 정보 목록
    }
}
