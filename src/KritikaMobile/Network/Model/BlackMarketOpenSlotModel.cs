using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// Cash left and the open slot count after opening a black market slot.
    /// </summary>
    [Serializable]
    public class BlackMarketOpenSlotModel
    {
        public int cash;
        public int slotSize = 3;
    }
}
