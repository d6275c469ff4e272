/*
 * Connects each guild war request name to a URL template, and returns whatever data.ToHashTable()
 * yields without reading or checking any field. Every method here has the same body, so the
 * attribute's name key and URL are the only things that tell one entry from another. Each template
 * has {0} after account/ and {1} after character/, in the style string.Format fills, so it needs
 * two values. Changing a key or path here has no effect on the method body.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class GuildWarNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("GuildWar/Info", "account/{0}/character/{1}/guildWar/info")]
        public System.Collections.Hashtable Info(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildWar/CurrentRanking", "account/{0}/character/{1}/guildWar/currentRanking")]
        public System.Collections.Hashtable CurrentRanking(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildWar/SeasonRanking", "account/{0}/character/{1}/guildWar/seasonRanking")]
        public System.Collections.Hashtable SeasonRanking(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The URL segment is all lower case while the name key spells SendPushAttack, so one
        /// string cannot be built from the other.
        /// </summary>
        [NetworkHandlerMapping("GuildWar/SendPushAttack", "account/{0}/character/{1}/guildWar/sendpushattack")]
        public System.Collections.Hashtable SendPushAttack(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildWar/Lobby/Info", "account/{0}/character/{1}/guildWar/lobby/info")]
        public System.Collections.Hashtable LobbyInfo(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildWar/Lobby/StartBattle", "account/{0}/character/{1}/guildWar/lobby/startBattle")]
        public System.Collections.Hashtable StartBattle(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildWar/Lobby/FinishBattle", "account/{0}/character/{1}/guildWar/lobby/finishBattle")]
        public System.Collections.Hashtable FinishBattle(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildWar/Lobby/AttackerList", "account/{0}/character/{1}/guildWar/lobby/attackerList")]
        public System.Collections.Hashtable AttackerList(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildWar/Lobby/UpdateAttackerList", "account/{0}/character/{1}/guildWar/lobby/updateAttackerList")]
        public System.Collections.Hashtable UpdateAttackerList(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The method is WarLogList, but both the key and the path end in WarLog or warLog.
        /// </summary>
        [NetworkHandlerMapping("GuildWar/Lobby/WarLog", "account/{0}/character/{1}/guildWar/lobby/warLog")]
        public System.Collections.Hashtable WarLogList(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The name key contains Lobby but the URL path does not, so the key and the path cannot be
        /// derived from each other and must be kept as written.
        /// </summary>
        [NetworkHandlerMapping("GuildWar/Lobby/isGuildWarOnAir", "account/{0}/character/{1}/guildWar/isGuildWarOnAir")]
        public System.Collections.Hashtable IsGuildWarOnAir(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
