using System.Collections;

namespace KritikaMobile.Network.Handlers
{
	/// <summary>
	/// 엘리트 보상 상자 칸: 스테이지 선택 화면이 열릴 때 서버가 가진 칸을 받는다
	/// </summary>
	public class EliteSlotNetworkHandler : NetworkHandler
	{
		[NetworkHandlerMapping("Stage/Elite/Slot/List", "account/{0}/character/{1}/elite/slot/list")]
		public Hashtable EliteSlotList(MessageData data)
		{
			return data.ToHashTable();
		}
	}
}
