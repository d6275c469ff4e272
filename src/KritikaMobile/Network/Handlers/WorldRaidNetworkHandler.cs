/*
 * Maps world raid ranking, start and finish requests to routes under worldraid/ through
 * NetworkHandlerMapping; every method returns its MessageData as a Hashtable unchanged.
 */
using System.Collections;
namespace KritikaMobile.Network.Handlers
{
	public class WorldRaidNetworkHandler : NetworkHandler
	{
		[NetworkHandlerMapping("WorldRaid/RankingInfo", "account/{0}/character/{1}/worldraid/ranking/info")]
		public Hashtable Info(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("WorldRaid/RankingList", "account/{0}/character/{1}/worldraid/ranking/list")]
		public Hashtable List(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// This route extends the ranking list route with prev/total, so its template is the
		/// ranking/list one plus two segments.
		/// </summary>
		[NetworkHandlerMapping("WorldRaid/PrevTotalDamageTopRankingList", "account/{0}/character/{1}/worldraid/ranking/list/prev/total")]
		public Hashtable PrevTotalDamageTopRankingList(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("WorldRaid/Start", "account/{0}/character/{1}/worldraid/start")]
		public Hashtable Start(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("WorldRaid/Finish", "account/{0}/character/{1}/worldraid/finish")]
		public Hashtable Finish(MessageData data)
		{
			return data.ToHashTable();
		}
	}
}
