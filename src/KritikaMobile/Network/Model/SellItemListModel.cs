using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 판매
    /// </summary>
    [Serializable]
    public class SellItemListModel
    {
        // 판매에 의해 증가하는 골드
        public int gold;
        // 판매에 의해 증가하는 코인
        public int kCoin;
        // 판매에 의해 삭제되는 아이템 ID
        public List<long> sellItemIdList = new List<long>();
        // 갱신해야 하는 아이템
        public List<InventoryModel> updatedItemList = new List<InventoryModel>();
    }
}
