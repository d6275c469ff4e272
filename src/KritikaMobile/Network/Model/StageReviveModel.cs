using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 스테이지 부활
    /// </summary>
    [Serializable]
    public class StageReviveModel
    {
        /// <summary>
        /// Cash spent to revive.
        /// </summary>
        public int cash;// 소모된 캐쉬
    }
}
