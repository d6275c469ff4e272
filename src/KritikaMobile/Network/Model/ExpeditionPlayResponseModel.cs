/*
 * Expedition play reply: whether play goes on and whether it was cleared, the last floor, the
 * updated account and character, rewards with their exp, the npc group, each turn, and the
 * expedition state.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class ExpeditionPlayResponseModel
    {
        public bool playing;
        public bool cleared;
        public int lastFloor;
        public AccountModel accountModel;
        public List<ItemModel> rewardList;
        public CharacterModel updatedCharacterInfo;
        public List<int> rewardExpList;
        public ExpeditionGroupModel npcGroup;
        public List<ExpeditionTurnModel> turnList;
        public ExpeditionInfoModel expeditionInfo;
    }
}
