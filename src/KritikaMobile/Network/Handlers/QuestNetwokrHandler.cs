/*
 * Connects each quest request name to a URL template under account/{0}/character/{1}/quest/, and
 * each method returns data.ToHashTable() unchanged. Keys often do not match paths: several Get
 * entries map to quest/get/<short word>, and the Complete/All entries map to
 * quest/complete/all/<short word>.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class QuestNetwokrHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Quest/Accept", "account/{0}/character/{1}/quest/accept")]
        public System.Collections.Hashtable Accept(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Quest/Complete", "account/{0}/character/{1}/quest/complete")]
        public System.Collections.Hashtable Complete(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The key says GiveUp, but the path ends in cancel.
        /// </summary>
        [NetworkHandlerMapping("Quest/GiveUp", "account/{0}/character/{1}/quest/cancel")]
        public System.Collections.Hashtable GiveUp(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The key says DailyQuests, but the path is get/sub.
        /// </summary>
        [NetworkHandlerMapping("Quest/DailyQuests", "account/{0}/character/{1}/quest/get/sub")]
        public System.Collections.Hashtable GetDailyQuests(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// AwakenMission in the key becomes awaken in the path; SuperAwakenMission follows the same
        /// pattern with superawaken.
        /// </summary>
        [NetworkHandlerMapping("Quest/AwakenMission", "account/{0}/character/{1}/quest/get/awaken")]
        public System.Collections.Hashtable GetAwakenMission(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// This path extends complete above with all/awaken, so the two entries share a prefix but
        /// have different paths.
        /// </summary>
        [NetworkHandlerMapping("Quest/Complete/All/AwakenMission", "account/{0}/character/{1}/quest/complete/all/awaken")]
        public System.Collections.Hashtable CompleteAllAwakenMission(MessageData data)
        {
            return data.ToHashTable();
        }
        /// <summary>
        /// The key says GuideMissions, but the path ends in get/guide.
        /// </summary>
        [NetworkHandlerMapping("Quest/GuideMissions", "account/{0}/character/{1}/quest/get/guide")]
        public System.Collections.Hashtable GetGuideMissions(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Quest/SuperAwakenMission", "account/{0}/character/{1}/quest/get/superawaken")]
        public System.Collections.Hashtable GetSuperAwakenMission(MessageData data)
        {
            return data.ToHashTable();
        }
        [NetworkHandlerMapping("Quest/Complete/All/SuperAwakenMission", "account/{0}/character/{1}/quest/complete/all/superawaken")]
        public System.Collections.Hashtable CompleteAllSuperAwakenMission(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
