using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    /// <summary>
    /// 이벤트 정보; 접속 시간 이벤트는 계정 단위라 캐릭터 없이 보낸다.
    /// </summary>
    public class EventNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Event/Time/Info", "account/{0}/event/time/info")]
        public Hashtable TimeInfo(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
