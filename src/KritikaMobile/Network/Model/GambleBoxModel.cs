/*
 * Gamble box models: a result with gold, cash, the items won and the updated inventory, and the
 * box state with gold, level and exp.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ResultOfGambleBoxModel
    {
        /// <summary>
        /// Each won item with its count and enhance level.
        /// </summary>
        public class Item
        {
            public string itemId;
            public int count;
            public int enhanceLevel;
        }

        public int gold;
        public int cash;
        public List<Item> getItemList;
        public List<InventoryModel> updatedInventory;
    }

    [Serializable]
    public class GambleBoxModel
    {
        public int gold;
        public int gambleBoxLevel;
        public int gambleBoxExp;
    }
}
