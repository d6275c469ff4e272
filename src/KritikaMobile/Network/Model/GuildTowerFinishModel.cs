/*
 * Guild tower result: the battle members, the player's own entry, and the tower.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class GuildTowerFinishModel
    {
        public List<GuildTowerBattleMemberModel> guildTowerBattleMemberList;
        public GuildTowerBattleMemberModel myInfo;
        public GuildTowerModel towerInfo;
    }
}
