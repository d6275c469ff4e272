/*
 * A character id with its order.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class CharacterOrderModel
    {
        public int order;
        public string id;
    }
}
