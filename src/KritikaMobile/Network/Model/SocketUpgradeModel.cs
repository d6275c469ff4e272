/*
 * Socket upgrade result with result items and gold and cash counts.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 소켓 강화 결과
    /// </summary>
    [Serializable]
    public class SocketUpgradeModel
    {
        public int successCount;
        public List<InventoryModel> resultItemList;
        public int gold;
        public int cash;

        /// <summary>
        /// True when successCount is at least 1; zero or a negative count gives false.
        /// </summary>
        public bool success
        {
            get { return successCount > 0; }
        }
    }
}
