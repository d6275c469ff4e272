using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 승급
    /// </summary>
    [Serializable]
    public class ItemUpgradeModel
    {
        // 승급 골드
        public int gold;
        // 승급 캐쉬
        public int cash;
        // 승급 결과 아이템
        public InventoryModel resultItem;
        // 수정 되어야할 아이템
        public List<InventoryModel> updateItemList;
        // 삭제 되어야할 아이템
        public List<InventoryModel> deleteItemList;
    }
}
