/*
 * Result of equipping gems: the updated item and its socket items.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class EquipGemSocketResultModel
    {
        public InventoryModel resultItem;
        public List<InventoryModel> socketItemList;
    }
}
