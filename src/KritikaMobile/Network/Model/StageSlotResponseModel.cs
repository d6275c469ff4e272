using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 파밍
    /// </summary>
    [Serializable]
    public class StageSlotResponseModel
    {
        public AccountModel accountModel;                       //어카운트 정보 보상 지급에 따른 골드, 캐시등의 수량반영
        public CharacterModel updatedCharacterInfo;             //캐릭터 정보 보상 지급에 따른 경험치 수량반영
        /// <summary>
        /// The collected item; resultItemCount is the total accumulated.
        /// </summary>
        public InventoryModel resultItem;                       //수령한 아이템
        public int resultItemCount;                             //누적된 개수
        /// <summary>
        /// Stage slot state after collecting.
        /// </summary>
        public List<StageSlotModel> stageSlotList;              //스테이지 슬롯 정보
    }
}
