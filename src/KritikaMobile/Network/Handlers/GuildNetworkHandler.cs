/*
 * Declares four guild message handlers for guild info, the guild shop's product list, buying a
 * product and supply. Each attribute pairs a route name with a path template whose {0} and {1}
 * take two values, and each method returns data.ToHashTable() with no work of its own.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    /// <summary>
    /// 길드: 정보, 길드 상점, 보급
    /// </summary>
    public class GuildNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Guild/Info", "account/{0}/character/{1}/guild/info")]
        public Hashtable Info(MessageData data)
        {
            // All four bodies are this one call, so any change to how a guild reply becomes a
            // Hashtable has to be made in ToHashTable rather than here.
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/ProductList", "account/{0}/character/{1}/guild/product/list")]
        public Hashtable ProductList(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/ProductBuy", "account/{0}/character/{1}/guild/product/buy")]
        public Hashtable ProductBuy(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Supply", "account/{0}/character/{1}/guild/supply")]
        public Hashtable Supply(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
