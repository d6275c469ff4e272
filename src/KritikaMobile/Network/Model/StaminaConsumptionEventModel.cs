/*
 * Two item-update holders: only the serializable one starts with an empty list, the other stays
 * null.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class StaminaConsumptionEventModel
    {
        public List<InventoryModel> updateItemList = new List<InventoryModel>();
    }
    public class StaminaEventRewardModel
    {
        public List<InventoryModel> updateItemList;
    }
}
