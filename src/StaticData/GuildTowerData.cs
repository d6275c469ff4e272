using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 길드 거탑 한 개: 층별 데이터와 거탑이 올려주는 능력치.
    /// </summary>
    [Serializable]
    [XmlType("GuildTowerData")]
    public class GuildTowerData : IStaticData
    {
        public Locale.Locale Name;

        public string Bgm;

        public int OpenGuildLevel;

        // 길드전에서 이 탑을 지키는 전투의 씬 이름 (guildWarTowerData 의 Id)
        public string GuildWarSceneName;

        public Locale.Locale SkillTitle;

        public Locale.Locale SkillDesc;

        public ItemIdentify.StatusType Status;

        [XmlArray("GuildTowerFloorList")]
        public List<GuildTowerFloorData> FloorList = new List<GuildTowerFloorData>();
    }
}
