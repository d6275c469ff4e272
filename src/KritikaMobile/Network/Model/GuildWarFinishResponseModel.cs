/*
 * Guild war finish response: updated account and character data, overflowed item ids and changed
 * inventory entries.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 종료 응답
    /// </summary>
    public class GuildWarFinishResponseModel
    {
        public AccountModel accountModel;
        public CharacterModel updatedCharacterInfo;
        public List<string> overflowItemIdList;
        public List<InventoryModel> updateItemList;
    }
}
