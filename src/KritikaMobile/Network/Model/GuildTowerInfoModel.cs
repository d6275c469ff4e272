/*
 * Serializable response holding one guild tower's state, its battle member list and the caller's
 * own battle member entry.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드타워 정보
    /// </summary>
    [Serializable]
    public class GuildTowerInfoModel
    {
        public GuildTowerModel towerInfo;                              //타워정보
        public List<GuildTowerBattleMemberModel> battleMemberList;      //전투원
        public GuildTowerBattleMemberModel myInfo;                      //내 정보
    }
}
