/*
 * Serializable exchange entry: an item (itemId, amount, enhanceLevel), the materials it needs, an
 * enable flag, a start and end date held as strings and an inventory tab index.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 교환소 정보
    /// </summary>
    [Serializable]
    public class ItemExchangeModeModel
    {
        public long itemExchangeId;
        public string itemId;
        public int amount;
        public int enhanceLevel;
        public string dropRuleId;
        public List<ItemExchangeMeterialModel> materialList;
        public bool enable;
        public string startDate;
        public string endDate;
        public int tabIndex;                        //인벤토리 탭 번호(0: 일반 1: 재료/소모품)
    }
}
