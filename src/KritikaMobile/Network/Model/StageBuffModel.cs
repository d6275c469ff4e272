using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 스테이지 버프
    /// </summary>
    [Serializable]
    public class StageBuffModel
    {
        /// <summary>
        /// Buff id and level.
        /// </summary>
        public string id;
        public int level;
    }

    /// <summary>
    /// 스테이지 버프 구입
    /// </summary>
    public class StageBuffPurchaseModel
    {
        /// <summary>
        /// Result of buying a stage buff, with gold left afterwards.
        /// </summary>
        public InventoryModel resultItem;
        public int gold;
    }
}
