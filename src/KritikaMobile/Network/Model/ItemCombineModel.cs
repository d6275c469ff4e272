using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 조합
    /// </summary>
    [Serializable]
    public class ItemCombineModel
    {
        // 골드
        public int gold;
        // 캐쉬
        public int cash;
        // 삭제할 아이템 목록
        public List<long> removeItemList = new List<long>();
        // 갱신할 아이템 목록
        public List<InventoryModel> updateItemList = new List<InventoryModel>();
    }
}
