using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 교환소 정보 리스트
    /// </summary>
    [Serializable]
    public class ItemExchangeModelListModel
    {
        /// <summary>
        /// Every exchange entry from one lookup.
        /// </summary>
        public List<ItemExchangeModeModel> itemExchangeModelList;
    }
}
