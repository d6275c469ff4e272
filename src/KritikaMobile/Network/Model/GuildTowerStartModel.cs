using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드타워 시작
    /// </summary>
    [Serializable]
    public class GuildTowerStartModel
    {
        /// <summary>
        /// Full list of battle members at start, with the local player's entry in myInfo.
        /// </summary>
        public List<GuildTowerBattleMemberModel> guildTowerBattleMemberList;    //전투원
        public GuildTowerBattleMemberModel myInfo;                              //나의 전투원 정보
        /// <summary>
        /// Inventory entries changed by the reward, to be written into the local store.
        /// </summary>
        public List<InventoryModel> updateItemList;                             //보상 수신 창고 반영
        /// <summary>
        /// Ids of reward items that could not fit; null or empty when everything fit.
        /// </summary>
        public List<string> overflowItemIdList;                                 //초과 아이템 사유
    }
}
