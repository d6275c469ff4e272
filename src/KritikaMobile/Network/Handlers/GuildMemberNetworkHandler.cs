/*
 * Guild membership calls for one character, covering lookup of its own guild, search, joining,
 * creating, leaving, disbanding and managing members. Every method is the same pass-through: the
 * attribute binds a mapping name to a path template with {0} after account and {1} after
 * character, and the body returns the message as a Hashtable from ToHashTable. The class holds no
 * fields, so the calls share no state on this side.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    /// <summary>
    /// 길드 가입과 관리 (GuildController): 내 길드 상태, 찾기, 가입 신청, 생성, 탈퇴, 해체, 설정, 출석, 길드원 관리
    /// </summary>
    public class GuildMemberNetworkHandler : NetworkHandler
    {
        /// <summary>
        /// The method name GetMyStatus, the mapping name Guild/MyStatus and the path segment
        /// guild/my are all different, so search by the exact mapping string when tracing this
        /// call.
        /// </summary>
        [NetworkHandlerMapping("Guild/MyStatus", "account/{0}/character/{1}/guild/my")]
        public Hashtable GetMyStatus(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/DailyAP", "account/{0}/character/{1}/guild/dailyap")]
        public Hashtable DailyAP(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Recommend", "account/{0}/character/{1}/guild/recommend")]
        public Hashtable Recommend(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Search", "account/{0}/character/{1}/guild/search")]
        public Hashtable Search(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Request", "account/{0}/character/{1}/guild/request")]
        public Hashtable Request(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Request/Cancel", "account/{0}/character/{1}/guild/request/cancel")]
        public Hashtable CancelRequest(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// RequestList is a single word in the mapping name but request/list in the path, and it
        /// sits under the same guild/request prefix as Request and CancelRequest.
        /// </summary>
        [NetworkHandlerMapping("Guild/RequestList", "account/{0}/character/{1}/guild/request/list")]
        public Hashtable RequestList(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// CheckName and Create map to separate paths, and nothing in this class makes Create wait
        /// for CheckName or reuse its result.
        /// </summary>
        [NetworkHandlerMapping("Guild/CheckName", "account/{0}/character/{1}/guild/checkname")]
        public Hashtable CheckName(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Create", "account/{0}/character/{1}/guild/create")]
        public Hashtable Create(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Leave", "account/{0}/character/{1}/guild/leave")]
        public Hashtable Leave(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Disband", "account/{0}/character/{1}/guild/disband")]
        public Hashtable Disband(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/AutoAccept", "account/{0}/character/{1}/guild/autoaccept")]
        public Hashtable AutoAccept(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Message", "account/{0}/character/{1}/guild/message")]
        public Hashtable Message(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Attend", "account/{0}/character/{1}/guild/attend")]
        public Hashtable Attend(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// Accept and Decline here are guild calls. FriendNetworkHandler has its own Accept, so
        /// only the class and the mapping prefix tell the two apart.
        /// </summary>
        [NetworkHandlerMapping("Guild/Accept", "account/{0}/character/{1}/guild/accept")]
        public Hashtable Accept(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/Decline", "account/{0}/character/{1}/guild/decline")]
        public Hashtable Decline(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/ChangeMaster", "account/{0}/character/{1}/guild/changemaster")]
        public Hashtable ChangeMaster(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Guild/SetManager", "account/{0}/character/{1}/guild/setmanager")]
        public Hashtable SetManager(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// Like ChangeMaster and SetManager, Ban does nothing with the message beyond ToHashTable,
        /// so any check on the named member is left to other code.
        /// </summary>
        [NetworkHandlerMapping("Guild/Ban", "account/{0}/character/{1}/guild/ban")]
        public Hashtable Ban(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
