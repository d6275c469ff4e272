/*
 * Purchase result plus the guild shop point balance.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class GuildShopBuyModel : ResultOfBuyModel
    {
        public int gsp;
    }
}
