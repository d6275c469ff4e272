using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 인벤토리 이동 타입
    /// </summary>
    [Serializable]
    public class InventoryMoveModel
    {
        // 이동 플래그
        public string inventoryMoveFlag;
        // 계정 창고
        public List<InventoryModel> accountInventoryList = new List<InventoryModel>();
        // 인벤토리
        public List<InventoryModel> inventoryList = new List<InventoryModel>();
    }
}
