/*
 * Purchase result of a black market buy, plus a list of overflow item ids.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class BlackMarketBuyModel : ResultOfBuyModel
    {
        public List<string> overflowItemIdList;
    }
}
