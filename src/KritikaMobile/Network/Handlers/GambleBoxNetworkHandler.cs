using System.Collections;

namespace KritikaMobile.Network.Handlers
{
	/// <summary>
	/// Gamble box, manufacture and pet summon boxes: the box level of a kind (GambleType), opening
	/// boxes, and raising the box level with gold.
	/// </summary>
	public class GambleBoxNetworkHandler : NetworkHandler
	{
		[NetworkHandlerMapping("GambleBox/Info", "account/{0}/character/{1}/gamble/info")]
		public Hashtable Info(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("GambleBox/Open", "account/{0}/character/{1}/gamble/open")]
		public Hashtable Open(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("GambleBox/ExpUp", "account/{0}/character/{1}/gamble/exp")]
		public Hashtable ExpUp(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("GambleBox/LevelUp", "account/{0}/character/{1}/gamble/level")]
		public Hashtable LevelUp(MessageData data)
		{
			return data.ToHashTable();
		}
	}
}
