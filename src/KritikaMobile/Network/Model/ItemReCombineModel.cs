/*
 * Recombine result: maoCoin and remaining recombine count, inventory entries to update, and ids of
 * entries to remove, both lists starting empty.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 재조합
    /// </summary>
    [Serializable]
    public class ItemReCombineModel
    {
        public int maoCoin;
        public int remainReCombineCount;
        public List<InventoryModel> updateItemList = new List<InventoryModel>();
        public List<long> removeItemList = new List<long>();
    }
}
