/*
 * Socket carving result: gold, cash and lapis counts, the carved item, inventory entries to update
 * and ids to remove.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 소켓 조각 결과
    /// </summary>
    [Serializable]
    public class SocketCarvingResultModel
    {
        public int gold;
        public int cash;
        public int lapis;
        public InventoryModel resultItem;
        public List<InventoryModel> updateItemList;
        public List<long> removeItemList;
    }
}
