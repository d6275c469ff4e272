/*
 * A guild shop order: product id and purchase date.
 */
using System;

namespace KritikaMobile.Network.Model
{
    [Serializable]
	public class GuildMemberOrderModel
    {
        public string productId;
        public string purchasedDate;
    }
}
