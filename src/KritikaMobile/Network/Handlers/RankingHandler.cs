/*
 * Connects each ranking request name to a URL template under account/{0}/character/{1}/ranking/,
 * and each method returns data.ToHashTable() unchanged. Entries for one character use get paths,
 * and entries for lists use list paths, with tower and top3 added as extra segments.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    public class RankingHandler : NetworkHandler
    {
        /// <summary>
        /// The key says MyRanking, but the path is ranking/get.
        /// </summary>
        [NetworkHandlerMapping("Ranking/MyRanking", "account/{0}/character/{1}/ranking/get")]
        public System.Collections.Hashtable MyRanking(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// The key says MyTeamRanking, but the path shortens it to getteam.
        /// </summary>
        [NetworkHandlerMapping("Ranking/MyTeamRanking", "account/{0}/character/{1}/ranking/getteam")]
        public System.Collections.Hashtable MyTeamRanking(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Ranking/TotalRanking", "account/{0}/character/{1}/ranking/list")]
        public System.Collections.Hashtable TotalRanking(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Ranking/LeagueRanking", "account/{0}/character/{1}/ranking/list/league")]
        public System.Collections.Hashtable LeagueRanking(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// Method TowerRanking has a key under Ranking/MyRanking/ and the path get/tower.
        /// </summary>
        [NetworkHandlerMapping("Ranking/MyRanking/Tower", "account/{0}/character/{1}/ranking/get/tower")]
        public System.Collections.Hashtable TowerRanking(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Ranking/TotalRanking/Tower", "account/{0}/character/{1}/ranking/list/tower")]
        public System.Collections.Hashtable TowerTotalRanking(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Ranking/Top3", "account/{0}/character/{1}/ranking/list/top3")]
        public System.Collections.Hashtable Top3Ranking(MessageData data)
        {
            return data.ToHashTable();
        }

        /// <summary>
        /// This is the only key here in lower case, and it orders top3/tower, while the path orders
        /// tower/top3.
        /// </summary>
        [NetworkHandlerMapping("ranking/top3/tower", "account/{0}/character/{1}/ranking/list/tower/top3")]
        public System.Collections.Hashtable TowerTop3Ranking(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
