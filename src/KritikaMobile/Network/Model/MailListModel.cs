using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 메일 리스트 모델
    /// </summary>
    public class MailListModel
    {
        /// <summary>
        /// Mail list; null when the response omits it.
        /// </summary>
        public List<Mail> mailList;
    }
}
