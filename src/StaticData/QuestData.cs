/*
 * Quest record: dialog text and NPCs for accepting and completing the quest, a completion reward,
 * common conditions and a list of completion conditions. Inside the CompleteCondition wrapper,
 * each child's element name picks the Base subclass, so a KillNpc element becomes a KillNpc. A new
 * condition class needs its own XmlArrayItem entry before it can be read. Postprocess derives
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using StaticData.Quest.Condition;

using CommonCondition = StaticData.Quest.Condition.CommonCondition;

namespace StaticData
{
    [Serializable]
    public class QuestNpc
    {
        public string NpcName;
        public string PortraitPath;
    }

    [System.Serializable]
    public class QuestData : IStaticData
    {
        public override void Postprocess()
        {
        }

        /// <summary>
        /// These five fields are marked NonSerialized, so serializers that honor that attribute
        /// skip them, unlike CompleteReward and the condition fields below.
        /// </summary>
        [NonSerialized]
        public string MainTitle;

        [NonSerialized]
        public List<string> BeginDialog;

        [NonSerialized]
        public List<string> EndDialog;

        [NonSerialized]
        public QuestNpc AcceptNpc;

        [NonSerialized]
        public QuestNpc CompleteNpc;

        /// <summary>
        /// Reward granted on completion: exp, gold, cash, items and the id of the next quest.
        /// </summary>
        public Reward CompleteReward;

        /// <summary>
        /// 全クエスト共通のクリア条件
        /// </summary>
        public CommonCondition CommonCondition;

        /// <summary>
        /// 達成条件リスト
        /// </summary>
        [XmlArray("CompleteCondition")]
        [XmlArrayItem("StageClear",          typeof(StageClear))]
        [XmlArrayItem("WinOfArena",          typeof(WinOfArena))]
        [XmlArrayItem("GambleOrMaking",      typeof(GambleOrMaking))]
        [XmlArrayItem("Enchant",             typeof(Enchant))]
        [XmlArrayItem("AttendTowerTrial",    typeof(AttendTowerTrial))]
        [XmlArrayItem("AttendTeamArena",     typeof(AttendTeamArena))]
        [XmlArrayItem("SendStaminaToFriends",typeof(SendStaminaToFriends))]
        [XmlArrayItem("AttendGuild",         typeof(AttendGuild))]
        [XmlArrayItem("LevelupMeteor",       typeof(LevelupMeteor))]
        [XmlArrayItem("SummonPet",           typeof(SummonPet))]
        [XmlArrayItem("PlayWorldRaid",       typeof(PlayWorldRaid))]
        [XmlArrayItem("KillNpc",             typeof(KillNpc))]
        public Base[] CompleteCondition;
    }
}
