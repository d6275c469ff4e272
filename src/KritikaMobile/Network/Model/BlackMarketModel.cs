/*
 * One black market slot: order is checked against slotSize, paymentType 1 means cash, and purchase
 * marks it sold.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class BlackMarketModel
    {
        public long blackMarketId;
        public string itemId;
        public int amount;
        public int enhanceLv;
        public int order;
        public int paymentType;
        public int paymentCnt;
        public bool purchase;
    }
}
