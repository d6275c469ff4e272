/*
 * Two expedition calls. Each maps a name to an account/character path and passes the received
 * message back as a Hashtable through ToHashTable, adding no checks and keeping no state of its
 * own.
 */
using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    /// <summary>
    /// 원정: 시작 (대원 4명), 다음 지역 진행
    /// </summary>
    public class ExpeditionNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Expedition/Start", "account/{0}/character/{1}/expedition/start")]
        public Hashtable Start(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Expedition/Play", "account/{0}/character/{1}/expedition/play")]
        public Hashtable Play(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
