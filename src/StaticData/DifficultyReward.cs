/*
 * Reads DifficultyRewardData rows from XML and, once PostProcess has run, looks up each row's
 * RewardRatio by its difficulty Id.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
    [Serializable]
    public class DifficultyReward
    {
        /// <summary>
        /// This stays null until PostProcess runs, so the indexer and Contains both depend on that
        /// call.
        /// </summary>
        [XmlIgnore]
        private Dictionary<string, DifficultyRewardData> dic;

        public List<DifficultyRewardData> DifficultyRewardList = new List<DifficultyRewardData>();

        /// <summary>
        /// Throws a plain Exception naming the id when the difficulty is unknown; call Contains
        /// first to test without throwing.
        /// </summary>
        public DifficultyRewardData this[string difficultyId]
        {
            get
            {
                if (!dic.ContainsKey(difficultyId))
                {
                    throw new Exception("Difficulty " + difficultyId + " NotFound");
                }
                return dic[difficultyId];
            }
        }

        public bool Contains(string id)
        {
            return dic.ContainsKey(id);
        }

        public void PostProcess()
        {
            dic = new Dictionary<string, DifficultyRewardData>();
            foreach (DifficultyRewardData data in DifficultyRewardList)
            {
                // A repeated difficulty Id makes Dictionary.Add throw, so Ids must be unique
                // within the list.
                dic.Add(data.DifficultyId, data);
            }
        }
    }

    [Serializable]
    public class DifficultyRewardData
    {
        [XmlAttribute("Id")]
        public string DifficultyId;
        [XmlElement("RewardRatio")]
        public float RewardRatio;
    }
}
