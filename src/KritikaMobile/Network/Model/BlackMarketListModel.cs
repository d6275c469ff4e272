/*
 * Black market stock reply; the defaults match the mock's three free slots and its -1 for expired
 * stock.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class BlackMarketListModel
    {
        public List<BlackMarketModel> itemList;
        public int cash;
        public int slotSize = 3;
        public long remainTime = -1L;
    }
}
