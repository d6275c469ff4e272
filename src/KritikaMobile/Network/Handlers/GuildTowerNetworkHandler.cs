/*
 * Declares seven guild tower message handlers: the tower list of one's own guild and of other
 * guilds, tower info, open, start, finish and push sending. Each attribute pairs a route name with
 * an account/character path template that takes two values. Every method hands back
 * data.ToHashTable() with no checks and no shared state, so nothing in these handlers fixes an
 * order between the calls.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    /// <summary>
    /// 길드 타워: 목록(우리 길드, 다른 길드), 정보, 열기, 시작, 종료, 푸시
    /// </summary>
    public class GuildTowerNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("GuildTower/List", "account/{0}/character/{1}/guildtower/list")]
        public Hashtable List(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildTower/OtherList", "account/{0}/character/{1}/guildtower/otherlist")]
        public Hashtable OtherList(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildTower/Info", "account/{0}/character/{1}/guildtower/info")]
        public Hashtable Info(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildTower/Open", "account/{0}/character/{1}/guildtower/open")]
        public Hashtable Open(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildTower/Start", "account/{0}/character/{1}/guildtower/start")]
        public Hashtable Start(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("GuildTower/Finish", "account/{0}/character/{1}/guildtower/finish")]
        public Hashtable Finish(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The route name is mixed case (SendPush) while its path segment is all lower case
        /// (sendpush), so when renaming, edit the two strings as a pair and keep each spelling.
        /// </summary>
        [NetworkHandlerMapping("GuildTower/SendPush", "account/{0}/character/{1}/guildtower/sendpush")]
        public Hashtable SendPush(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
