using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 아이템 기본 정보
    /// </summary>
    [Serializable]
    public class ItemModel
    {
        /// <summary>
        /// Base item data: id, count and enhance level.
        /// </summary>
        public string itemId;
        public int count;
        public int enhanceLevel;
    }
}
