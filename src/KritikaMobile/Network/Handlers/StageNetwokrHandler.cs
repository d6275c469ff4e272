using System.Collections;
namespace KritikaMobile.Network.Handlers
{
	/// <summary>
	/// Stage start and revive routes have no stage segment, only account and character.
	/// </summary>
	public class StageNetwokrHandler : NetworkHandler
	{

		[NetworkHandlerMapping("Stage/Start", "account/{0}/character/{1}/start")]
		public Hashtable Start(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Stage/Resurrect", "account/{0}/character/{1}/revive")]
		public Hashtable Resurrect(MessageData data)
		{
			return data.ToHashTable();
		}
	}
}
