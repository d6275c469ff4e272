/*
 * Shared guild reply: success defaults to true, and the other fields carry guilds, members, a
 * banned name, a status, gold, an ap change and daily ap as each action needs.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [Serializable]
	public class GuildResponseModel
    {
        public bool success = true;
        public int guildMemberCount;
        public List<Guild> guildList;
        public List<GuildMember> guildMemberList;
        public long guildMemberId;
        public string banCharacterName;
        public GuildMember.StatusType status;
        public int characterGold;
        public int apDelta;
        public GuildDailyAP guildDailyAP;
    }
}
