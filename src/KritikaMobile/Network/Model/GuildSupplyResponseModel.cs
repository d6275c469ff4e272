using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드 보급 (Guild/Supply) 응답
    /// </summary>
    [Serializable]
    public class GuildSupplyResponseModel
    {
        /// <summary>
        /// The field names must match the response keys, because JsonMapper fills fields by name.
        /// </summary>
        public bool success;                            //성공 여부
        public Guild guild;                             //보급 후 길드 정보
        public GuildMember guildMember;                 //보급한 길드원
        public List<InventoryModel> modifiedItemList;   //바뀐 아이템 (보급품)
    }
}
