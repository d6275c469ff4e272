using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 방어일꾼
    /// </summary>
    [Serializable]
    public class GuildWarDefenderModel
    {
        public string characterId;          //캐릭터 식별자
        public string name;                 //캐릭터명
        /// <summary>
        /// Slot number of the defender within the defense team.
        /// </summary>
        public int number;                  //번호
        public int classType;               //클래스 타입
        public int power;                   //전투력
        public int level;                   //레벨
        public int defenseWon;              //방어성공
        /// <summary>
        /// Remaining HP as a rate, not an absolute value.
        /// </summary>
        public float remainHpRate;          //잔여hp
        public string towerId;              //타워 식별자
        /// <summary>
        /// Tower floor this defender holds, paired with towerId.
        /// </summary>
        public int towerFloor;              //길드타워 몬스터 층
        /// <summary>
        /// Pets are carried as inventory entries, the same shape as items.
        /// </summary>
        public List<InventoryModel> petList;//팻 정보
    }
}
