/*
 * Describes one episode as XML-serializable static data: a localized name, an image path, an
 * ordered list of stage id strings, and a list of clear rewards in which each entry holds several
 * id and count reward items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 에피소드(월드) 한 개: 속한 스테이지 목록과 별 보상.
    /// </summary>
    [Serializable]
    [XmlType("EpisodeStaticData")]
    public class EpisodeStaticData : IStaticData
    {
        public Locale.Locale Name;

        public string EpImagePath;

        [XmlArray("StageList")]
        [XmlArrayItem("StageId")]
        public List<string> stageList = new List<string>();

        /// <summary>
        /// Each ClearReward element becomes one EpisodeClearRewardData holding any number of Reward
        /// items.
        /// </summary>
        [XmlArray("ClearRewardList")]
        [XmlArrayItem("ClearReward")]
        public List<EpisodeClearRewardData> clearRewardList = new List<EpisodeClearRewardData>();

        [Serializable]
        public class EpisodeClearRewardData
        {
            [XmlElement("Reward")]
            public List<RewardItem> reward = new List<RewardItem>();
        }

        [Serializable]
        public class RewardItem
        {
            [XmlAttribute("Id")]
            public string Id;

            [XmlAttribute("Count")]
            public int Count;
        }
    }
}
