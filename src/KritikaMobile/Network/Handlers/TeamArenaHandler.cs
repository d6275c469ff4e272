/*
 * Maps team arena requests to routes under teamarena/ through NetworkHandlerMapping; each method
 * hands back its MessageData as a Hashtable unchanged.
 */
using System.Collections;
namespace KritikaMobile.Network.Handlers
{
	public class TeamArenaHandler : NetworkHandler
	{

		/// <summary>
		/// The key keeps the lower-case getopponents of its route, unlike the capitalised keys
		/// below, and the method name is singular.
		/// </summary>
		[NetworkHandlerMapping("TeamArena/getopponents", "account/{0}/character/{1}/teamarena/getopponents")]
		public Hashtable GetOpponent(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("TeamArena/Start", "account/{0}/character/{1}/teamarena/start")]
		public Hashtable Start(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("TeamArena/Finish", "account/{0}/character/{1}/teamarena/finish")]
		public Hashtable Finish(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("TeamArena/GetWarLog", "account/{0}/character/{1}/teamarena/getwarlog")]
		public Hashtable GetWarLog(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("TeamArena/GiveUp", "account/{0}/character/{1}/teamarena/giveup")]
		public Hashtable GiveUp(MessageData data)
		{
			return data.ToHashTable();
		}
	}
}
