using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 교환소 재료 아이템
    /// </summary>
    [Serializable]
    public class ItemExchangeMeterialModel
    {
        /// <summary>
        /// A material needed for an exchange: item, amount and required enhance level.
        /// </summary>
        public string itemId;
        public int amount;
        public int enhanceLevel;
    }
}
