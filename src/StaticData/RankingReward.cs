/*
 * Rewards for teams that hold a secret stage, read from XML. ExstageRewardStaticData holds lists
 * keyed by their Id attribute, and each list is an ItemList of Item elements that pair a MinPoint
 * with a drop rule id. PostProcess copies the lists into a dictionary that the indexer and
 * Contains read, so it must run before either of them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    #region 秘境所有チーム報酬リストの項目
    [Serializable]
    public class ExstageRewardItem
    {
        public int MinPoint;
        public string DropRuleId;
    }
    #endregion

    #region 秘境所有チーム報酬リスト
    [Serializable]
    public class ExstageRewardList
    {
        [XmlAttribute("Id")]
        public string Id;

        [XmlArray("ItemList")]
        [XmlArrayItem("Item")]
        public List<ExstageRewardItem> ItemList = new List<ExstageRewardItem>();
    }
    #endregion

    #region 秘境所有チーム報酬
    [Serializable]
    public class ExstageRewardStaticData
    {
        [Serializable]
        public enum RankingType
        {
            MonsterWave = 0,    // 戦場
            Arena       = 1,    // 試練の間
            /// <summary>
            /// Implicitly 2, one after Arena.
            /// </summary>
            TeamArena,          // チームアリーナ
        }

        [XmlElement("ExstageRewardList")]
        public List<ExstageRewardList> RewardList = new List<ExstageRewardList>();

        [XmlIgnore]
        private Dictionary<string, ExstageRewardList> dic;

        // リストで保持しているデータをキーを使い、
        // 外部から呼びやすいように、ディクショナリですぐに取得できるようにしておく。
        public void PostProcess()
        {
            // Rebuilt on each call; a duplicate or null Id makes Add throw.
            dic = new Dictionary<string, ExstageRewardList>();
            foreach (var data in RewardList)
            {
                dic.Add(data.Id, data);
            }
        }

        //ランキングタイプを指定すると
        public ExstageRewardList this[string rankingType]
        {
            get
            {
                // An unknown id raises an Exception that names the id rather than returning null.
                if (dic.ContainsKey(rankingType) == false)
                    throw new System.Exception("RankingType " + rankingType + " NotFound");
                return dic[rankingType];
            }
        }

        public bool Contains(string id)
        {
            return dic.ContainsKey(id);
        }
    }
    #endregion
}
