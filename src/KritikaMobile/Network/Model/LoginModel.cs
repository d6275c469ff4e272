using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 로그인 모델
    /// </summary>
    [Serializable]
    public class LoginModel
    {
        /// <summary>
        /// 로그인 식별 값
        /// </summary>
        public string id;
    }
}
