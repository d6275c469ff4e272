/*
 * Gem socket enhancement result: the item, essence, gold, lapis and remaining stones.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class EnhanceGemSocketResultModel
    {
        public bool success;
        public InventoryModel resultItem;
        public InventoryModel essence;
        public int gold;
        public int lapis;
        public int remainEnhancementStoneCount;
    }
}
