/*
 * Enhancement result: success flag, the resulting inventory item, and gold, cash, ticket and
 * maoCoin counts.
 */
using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 강화
    /// </summary>
    [Serializable]
    public class ItemEnhanceModel
    {
        public bool success;
        public InventoryModel resultItem;
        public int gold;
        public int cash;
        public int ticketCount;
        public int maoCoin;
    }
}
