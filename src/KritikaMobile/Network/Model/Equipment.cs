using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// 다른 캐릭터가 장착한 장비 한 개 (랭킹, 아레나 상대, 친구 정보로 받는다)
    /// </summary>
    [Serializable]
    public class Equipment
    {
        public long id;                         //아이템 고유 ID (장착된 보석을 같은 목록에서 찾는다)
        public string itemId;                   //아이템 아이디
        public int level;                       //아이템 레벨
        public int count;                       //개수
        public int equipPart;                   //장착 부위 (-1: 미장착)
        public int enhanceLevel;                //강화 수치
        public int exLevel;                     //초월 단계
        public List<string> itemSkillId;        //아이템 스킬 ("스킬아이디#레벨")
        public long gemSocketItemId;            //장착된 보석 ID
        public int gemSocketEnhanceLevel;       //장착된 보석 강화 수치
        public KritikaMobile.Network.Model.SocketType gemSocketType;   //세공 소켓 종류 (보석을 박는 자리)
        public int equipSlot;                   //메테오의 세트마다 칸 (십진 자리)
        public int meteorSet;                   //메테오가 든 세트 (비트)

        public Equipment()
        {
        }

        /// <summary>
        /// Takes the equipment shown in an inventory slot, e.g. a pet put into an opponent's team.
        /// </summary>
        public Equipment(Lobby.Inventory.SlotData slotData)
        {
            id = slotData.UniqueId;
            itemId = slotData.itemData.Id;
            level = slotData.level;
            count = slotData.StackCount;
            equipPart = (int)slotData.Part;
            enhanceLevel = slotData.enhanceLevel;
            exLevel = slotData.exLevel;
            itemSkillId = slotData.itemSkillId;
            gemSocketItemId = slotData.gemSocketItemId;
        }

        /// <summary>
        /// The item's own status with enhancement and sockets, as its inventory slot works it out.
        /// </summary>
        public StaticData.ClassData.Status TotalEquipmentStatus
        {
            get { return new Lobby.Inventory.SlotData(this).TotalItemStatus; }
        }

        /// <summary>
        /// Status of the opal set in this item.
        /// </summary>
        public StaticData.ClassData.Status SocketedOpalStatus
        {
            get { return new Lobby.Inventory.SlotData(this).SocketedOpalStatus; }
        }
    }
}
