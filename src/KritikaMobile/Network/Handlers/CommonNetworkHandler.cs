using System.Collections;

namespace KritikaMobile.Network.Handlers
{
    /// <summary>
    /// 여러 화면에서 쓰는 조회: 다른 캐릭터 정보, 현재 상태 새로 받기
    /// </summary>
    public class CommonNetworkHandler : NetworkHandler
    {
        [NetworkHandlerMapping("Common/CharacterInfo", "account/{0}/character/{1}/common/characterinfo")]
        public Hashtable CharacterInfo(MessageData data)
        {
            return data.ToHashTable();
        }

        [NetworkHandlerMapping("Common/RefreshInfo", "account/{0}/character/{1}/common/refreshinfo")]
        public Hashtable RefreshInfo(MessageData data)
        {
            return data.ToHashTable();
        }
    }
}
