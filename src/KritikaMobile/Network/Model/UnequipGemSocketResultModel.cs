/*
 * Serializable result of removing a socketed gem: the resulting item, socket items and gold.
 */
using System.Collections.Generic;
using KritikaMobile.Network.Model;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class UnequipGemSocketResultModel 
    {
        public InventoryModel resultItem;
        public List<InventoryModel> socketItemList;
        public InventoryModel socketItem;
        public int gold;
    }
}
