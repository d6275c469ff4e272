/*
 * Maps stage requests to server routes with NetworkHandlerMapping, and each method returns its
 * MessageData as a Hashtable unchanged. Start, revive and the elite routes sit under the
 * character's path, and the elite box slot routes share elite/slot/.
 */
using System.Collections;
namespace KritikaMobile.Network.Handlers
{
	public class StageNetwokrHandler : NetworkHandler
	{

		[NetworkHandlerMapping("Stage/Start", "account/{0}/character/{1}/start")]
		public Hashtable Start(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// The key says Resurrect while the route ends in revive.
		/// </summary>
		[NetworkHandlerMapping("Stage/Resurrect", "account/{0}/character/{1}/revive")]
		public Hashtable Resurrect(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Stage/Elite/Finish", "account/{0}/character/{1}/elite/finish")]
		public Hashtable EliteFinish(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// Unlike the other keys in this class, this one has no Stage/ prefix, and its route is
		/// support/start.
		/// </summary>
		[NetworkHandlerMapping("StartSupport", "account/{0}/character/{1}/support/start")]
		public Hashtable StartSupport(MessageData data)
		{
			return data.ToHashTable();
		}

		// 스테이지 선택 화면이 열릴 때 서버가 가진 엘리트 보상 상자 칸을 받는다
		[NetworkHandlerMapping("Stage/Elite/Slot/List", "account/{0}/character/{1}/elite/slot/list")]
		public Hashtable EliteSlotList(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Stage/Elite/Slot/Open", "account/{0}/character/{1}/elite/slot/open")]
		public Hashtable EliteSlotOpen(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Stage/Elite/Slot/SealedOff", "account/{0}/character/{1}/elite/slot/sealedoff")]
		public Hashtable EliteSlotSealedOff(MessageData data)
		{
			return data.ToHashTable();
		}
	}
}
