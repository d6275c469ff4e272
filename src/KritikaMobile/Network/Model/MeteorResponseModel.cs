/*
 * Meteor operation result: deleted meteor ids, meteor inventory entries, and gold, cash, kCoin,
 * ticket and maoCoin counts.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 메테오
    /// </summary>
    [Serializable]
    public class MeteorResponseModel
    {
        public List<long> DeletedMeteorIdList;
        public List<InventoryModel> MeteorList;
        public int Gold;
        public int Cash;
        public int kCoin;
        public int TicketCount;
        public int MaoCoinCount;
    }
}
