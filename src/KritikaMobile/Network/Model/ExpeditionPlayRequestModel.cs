/*
 * Expedition play request: the area and four skill slot values.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ExpeditionPlayRequestModel
    {
        public int area;
        public int skillSlot1;
        public int skillSlot2;
        public int skillSlot3;
        public int skillSlot4;
    }
}
