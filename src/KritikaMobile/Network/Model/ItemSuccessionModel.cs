using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 계승
    /// </summary>
    [Serializable]
    public class ItemSuccessionModel
    {
        // 계승 결과 아이템
        public InventoryModel resultItem;
        // 계승 골드
        public int gold;
        // 계승 캐쉬
        public int cash;
        // 장비 인벤토리
        public List<InventoryModel> inventory = new List<InventoryModel>();
    }
}
