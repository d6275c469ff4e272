using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 창고 정보 모델
    /// </summary>
    [Serializable]
    public class InventoryModel
    {
        /// <summary>
        /// 창고ID
        /// </summary>
        public long id;
        /// <summary>
        /// Item table id; the instance id is the long id field.
        /// </summary>
        public string itemId;
        public int level;
        public int exp;
        /// <summary>
        /// Starts as an empty list so callers can add skills without a null check.
        /// </summary>
        public List<string> itemSkillId = new List<string>();
        public int count;
        public int equipPart;
        /// <summary>
        /// long.MinValue marks an item that has no expiry.
        /// </summary>
        public long expireTime = long.MinValue;
        public int enhanceLevel;
        public int enhanceCount;
        /// <summary>
        /// Identify and absorb lists are not initialized and may be null.
        /// </summary>
        public List<ItemIdentifyModel> identifyInfo;
        public List<ItemAbsorbModel> absorbInfo;
        public int reidentifyCount;
        public int revaluationCount;
        /// <summary>
        /// Inventory tab: 0 is general, 1 is materials and consumables.
        /// </summary>
        public int tabIndex;                        //인벤토리 탭 번호(0: 일반 1: 재료/소모품)
        /// <summary>
        /// Number gained in this change, separate from count.
        /// </summary>
        public int gainCount;                       //획득개수
        public string equipCharacterId;             //착용중인 캐릭터 식별자
        public int equipSlot;                       //착용 슬롯
        public int meteorSet;                       //메테오 세팅 값
        public int petEquipType;                    // 펫 장착 종류
        /// <summary>
        /// Socket type of the equipped gem; gemSocketItemId holds the equipment it sits in.
        /// </summary>
        public SocketType gemSocketType;            // 보석 장착된 타입
        public long gemSocketItemId;                    // 보석 장착된 장비 ID
        /// <summary>
        /// Lock flag for the inventory entry.
        /// </summary>
        public bool isLock;                         // 인벤토리 잠금 여부
     }
}
