/*
 * Selected reward response: the chosen item, gold and cash, monster wave and team arena counts,
 * overflowed item ids and inventory entries; rewardItem and inventoryList start non-null,
 * overflowItemIdList does not.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class SelectedRewardModel
    {
        public ItemModel rewardItem = new ItemModel();

        /// <summary>
        /// [응답] 골드
        /// </summary>
        public int gold;

        /// <summary>
        /// [응답] 캐쉬
        /// </summary>
        public int cash;

        public int monsterWaveCount;
        public int teamArenaCount;

        public List<string> overflowItemIdList;     //초과 아이템 사유

        public List<InventoryModel> inventoryList = new List<InventoryModel>();
    }
}
