/*
 * Serializable tower finish result: account, updated character, reward items, overflowed item ids.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class TowerFinishModel
    {
        public AccountModel accountModel;
        public CharacterModel updatedCharacterInfo;
        public List<ItemModel> rewardItemIdList;
        public List<string> overflowItemIdList;
    }
}
