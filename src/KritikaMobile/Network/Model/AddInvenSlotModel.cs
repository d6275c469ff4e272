/*
 * Cash left and the new inventory slot size after adding slots.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class AddInvenSlotModel
    {
        public int cash;
        public int inventorySlotSize;
    }
}
