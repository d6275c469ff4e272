/*
 * Stage result: updated account and character data, rewarded items as ItemModel entries, and ids
 * of items that overflowed.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 스테이지 결과
    /// </summary>
    [Serializable]
    public class StageResultModel
    {
        public AccountModel accountModel;
        public CharacterModel updatedCharacterInfo;
        public List<ItemModel> rewardItemIdList;
        public List<string> overflowItemIdList;     //초과 아이템 사유
    }
}
