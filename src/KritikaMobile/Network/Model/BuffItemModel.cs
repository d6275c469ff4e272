/*
 * A buff item id with its count.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class BuffItemModel
    {
        public string buffItemId;
        public int count;
    }
}
