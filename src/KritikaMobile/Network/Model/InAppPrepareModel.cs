using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 인앱 구매 가능여부 체크
    /// </summary>
    [Serializable]
    public class InAppPrepareModel
    {
        /// <summary>
        /// 인앱 구매 가능여부 체크
        /// </summary>
        public bool purchasable;
        /// <summary>
        /// Package type returned with the purchasable check.
        /// </summary>
        public string packageType;
    }
}
