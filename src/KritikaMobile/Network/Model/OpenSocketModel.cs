using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 소켓 인벤토리 확장
    /// </summary>
    [Serializable]
    public class OpenSocketModel
    {
        /// <summary>
        /// Cash spent to expand the socket inventory.
        /// </summary>
        public int cash;                // 소모된 캐쉬
        /// <summary>
        /// Socket inventory size after the expansion.
        /// </summary>
        public int socketInvenCount;    // 현재 소켓 인벤토리 개수
    }
}
