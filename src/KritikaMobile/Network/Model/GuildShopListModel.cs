/*
 * Guild shop reply listing orders in guildMemeberOrderList.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class GuildShopListModel
    {
        public List<GuildMemberOrderModel> guildMemeberOrderList;
    }
}
