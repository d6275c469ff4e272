/*
 * Connects each meteor request name to a URL template under account/{0}/character/{1}/meteor/, and
 * each method returns data.ToHashTable() unchanged. Every path segment here is lower case, while
 * the keys use capitals, for example LevelUp against levelup.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class MeteorNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Meteor/LevelUp", "account/{0}/character/{1}/meteor/levelup")]
        public System.Collections.Hashtable LevelUp(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Meteor/Equip", "account/{0}/character/{1}/meteor/equip")]
        public System.Collections.Hashtable Equip(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Meteor/Combine", "account/{0}/character/{1}/meteor/combine")]
        public System.Collections.Hashtable Combine(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Meteor/Evolution", "account/{0}/character/{1}/meteor/evolution")]
        public System.Collections.Hashtable Evolution(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// Sell, Equip, Combine and Identify also appear as method names in
        /// InventoryNetworkHandler; only the Meteor key and the meteor/ path keep these entries
        /// apart.
        /// </summary>
        [NetworkHandlerMapping("Meteor/Sell", "account/{0}/character/{1}/meteor/sell")]
        public System.Collections.Hashtable Sell(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Meteor/Lock", "account/{0}/character/{1}/meteor/lock")]
        public System.Collections.Hashtable Lock(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Meteor/Identify", "account/{0}/character/{1}/meteor/identify")]
        public System.Collections.Hashtable Identify(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// SetGroup in the key becomes the single lower-case segment setgroup in the path.
        /// </summary>
        [NetworkHandlerMapping("Meteor/SetGroup", "account/{0}/character/{1}/meteor/setgroup")]
        public System.Collections.Hashtable SetGroup(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
