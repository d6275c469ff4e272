using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 교환 소 구입 결과
    /// </summary>
    [Serializable]
    public class ItemExchangeResultModel : ResultOfBuyModel
    {
        /// <summary>
        /// Adds the exchanged item and overflow ids to the base buy result.
        /// </summary>
        public ItemModel resultItem;
        /// <summary>
        /// Ids of items that could not fit in the inventory.
        /// </summary>
        public List<string> overflowItemIdList;     //초과 아이템 사유
    }
}
