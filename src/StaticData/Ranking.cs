/*
 * Ranking reward tables as read from XML. Each table has an Id and a list of items, and each item
 * spans Min to Max, measured by rank or by percent. An item lists its rewards, each with a type
 * and a count. PostProcess indexes the tables by Id for the indexer and Contains.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    #region ランキングの個別報酬
    /// <summary>
    /// ランキングの個別報酬
    /// </summary>
    [Serializable]
    public class RankingReward
    {
        public enum RewardType
        {
            NONE = -1,
            CASH = 0,
            GOLD = 1,
            DROP_RULE = 2,
            GSP  = 3, //ゴールデンスピリット
            LAPIS = 4,
        }
        public RewardType Type;
        public int Count;
        
        //ドロップの場合はドロップルールテーブルのIDを指定
        public string DropRuleId;
    }
    #endregion

    #region ランキングの報酬項目
    /// <summary>
    /// ランキングの報酬項目
    /// </summary>
    [Serializable]
    public class RankingRewardItem
    {
        public enum RankingOrder
        {
            COUNT,  //順位単位で判定
            RATE,    //％単位で判定
        }

        public int Min;
        public int Max;
        public RankingOrder Type;

        /// <summary>
        /// Each RankingReward child repeats directly under the item with no wrapper; thanks to the
        /// initializer, a newly constructed item never starts with a null list.
        /// </summary>
        [XmlElement("RankingReward")]
        public List<RankingReward> RankingRewardList = new List<RankingReward>();
    }
    #endregion

    #region ランキングの報酬テーブル
    /// <summary>
    /// ランキングの報酬テーブル
    /// </summary>
    [Serializable]
    public class RankingRewardData
    {
        // ID
        [XmlAttribute("Id")]
        public string Id;

        // さらにここに、以下の名前がリストとしてくっつく
        [XmlElement("RankingRewardItem")]
        public List<RankingRewardItem> RewardItemList = new List<RankingRewardItem>();

        /// <summary>
        /// ランキングの報酬テーブルの種類
        /// </summary>
        [Serializable]
        public enum RewardTableType
        {
            Ranking,        // ランキング報酬
            Point,          // ポイント報酬
            FirstClear,     // 初回クリア報酬
        }
    }
    #endregion

    #region ランキングの報酬静的データ
    /// <summary>
    /// ランキングの報酬静的データ
    /// </summary>
    [Serializable]
    public class RankingRewardStaticData
    {
        // ランキングの種類
        [Serializable]
        public enum RankingType
        {
            /// <summary>
            /// Members without a number continue from the previous member: MonsterWaveLeague is 2,
            /// MonsterWaveAll 3, ArenaLeague 4 and ArenaAll 5, so the explicit 6 on TeamArena
            /// follows without a gap. TeamArenaLeague is 7, TeamArenaAll 8, TowerTrialLeague 10 and
            /// TowerTrialAll 11.
            /// </summary>
            MonsterWave             = 0,    // 戦場
            Arena                   = 1,    // 試練の間
            MonsterWaveLeague,
            MonsterWaveAll,
            ArenaLeague,
            ArenaAll,
            TeamArena               = 6,    // チームアリーナ
            TeamArenaLeague,
            TeamArenaAll,
            TowerTrial              = 9,    // タワートライアル
            TowerTrialLeague,
            TowerTrialAll,

            GuildTowerBattleExtend  = 12,   // 巨塔延長ランキング
            GuildTowerBattleRepeat  = 13,   // 巨塔回数ランキング
            GuildWar                = 14,   // 群雄割拠ランキング

            WorldRaidRank           = 15,
            WorldRaidLeague         = 16,
            WorldRaidKill           = 17,

            GuildWarSeason          = 18,
        }

        [XmlElement("RankingRewardData")]
        public List<RankingRewardData> RewardList = new List<RankingRewardData>();
        /// <summary>
        /// Only PostProcess builds this dictionary; until then it is null, so the indexer and
        /// Contains cannot be used before PostProcess runs.
        /// </summary>
        [XmlIgnore]
        private Dictionary<string, RankingRewardData> dic;

        // リストで保持しているデータをキーを使い、
        // 外部から呼びやすいように、ディクショナリですぐに取得できるようにしておく。
        public void PostProcess()
        {
            // Each call starts a fresh dictionary; Add throws on a duplicate or null Id, so every
            // table needs an Id of its own.
            dic = new Dictionary<string, RankingRewardData>();
            foreach (var data in RewardList)
            {
                dic.Add(data.Id, data);
            }
        }

        //ランキングタイプを指定すると
        public RankingRewardData this[string rankingType]
        {
            // Keys are table Ids rather than RankingType values. A missing key raises an Exception
            // that names it, so call Contains first when the key may be absent.
            get
            {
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
