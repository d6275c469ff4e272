/*
 * Maps tower start and finish requests to routes under tower/, with keys prefixed Exstage/Tower/,
 * and returns each MessageData as a Hashtable unchanged.
 */
using System.Collections;
namespace KritikaMobile.Network.Handlers
{
	public class TowerHandler : NetworkHandler
	{
		[NetworkHandlerMapping("Exstage/Tower/Start", "account/{0}/character/{1}/tower/start")]
		public Hashtable Start(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Exstage/Tower/Finish", "account/{0}/character/{1}/tower/finish")]
		public Hashtable Finish(MessageData data)
		{
			return data.ToHashTable();
		}
	}
}
