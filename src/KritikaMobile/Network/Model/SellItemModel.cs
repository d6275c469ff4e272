using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 판매
    /// </summary>
    [Serializable]
    public class SellItemModel
    {
        // 판매에 의해 증가하는 골드
        public int gold;
        // 판매에 의해 증가하는 코인
        public int kCoin;
        // 판매한 아이템 제거용
        public InventoryModel sellItem = new InventoryModel();
        // 갱신된 아이템
        public InventoryModel updatedItem = new InventoryModel();
    }
}
