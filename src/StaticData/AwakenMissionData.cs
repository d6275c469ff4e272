/*
 * Describes one awaken mission read from XML: its MissionType, the items it rewards, its
 * completion conditions and a cash price for instant completion. CompleteCondition is polymorphic.
 * Each element name under CompleteCondition selects the matching
 * StaticData.AwakenMission.Condition subclass, so a new condition class needs its own XmlArrayItem
 * entry here before it can be read. The Condition property then exposes only the first entry of
 * that list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using StaticData.AwakenMission.Condition;

namespace StaticData
{
    /// <summary>
    /// ImmediatelyCompleteCash keeps its -1 initializer when its element is missing, since
    /// XmlSerializer only overwrites fields it finds. Its comment documents 0 as free.
    /// </summary>
    [System.Serializable]
    public class AwakenMissionData : IStaticData
    {
        /// <summary> ミッション種類 </summary>
        public MissionType Type;
        
        /// <summary> 報酬 </summary>
        public List<RewardItem> RewardItemList;

        /// <summary> クリア条件 </summary>
        [XmlArrayItemAttribute("MonsterWavePoint", typeof(StaticData.AwakenMission.Condition.MonsterWavePoint))]
        [XmlArrayItemAttribute("EquipExSuperiorLevel", typeof(StaticData.AwakenMission.Condition.EquipExSuperiorLevel))]
        [XmlArrayItemAttribute("GemCrafting", typeof(StaticData.AwakenMission.Condition.GemCrafting))]
        [XmlArrayItemAttribute("AchievePower", typeof(StaticData.AwakenMission.Condition.AchievePower))]
        [XmlArrayItemAttribute("AchieveStatus", typeof(StaticData.AwakenMission.Condition.AchieveStatus))]
        [XmlArrayItemAttribute("MonsterWaveClear", typeof(StaticData.AwakenMission.Condition.MonsterWaveClear))]
        [XmlArrayItemAttribute("EliteBoxOpen", typeof(StaticData.AwakenMission.Condition.EliteBoxOpen))]
        [XmlArrayItemAttribute("Equipment", typeof(StaticData.AwakenMission.Condition.Equipment))]
        [XmlArrayItemAttribute("Gamble", typeof(StaticData.AwakenMission.Condition.Gamble))]
        [XmlArrayItemAttribute("StageClear", typeof(StaticData.AwakenMission.Condition.StageClear))]
        [XmlArrayItemAttribute("EliteStageClear", typeof(StaticData.AwakenMission.Condition.EliteStageClear))]
        [XmlArrayItemAttribute("TeamArenaWin", typeof(StaticData.AwakenMission.Condition.TeamArenaWin))]
        [XmlArray("CompleteCondition")]
        [XmlArrayItemAttribute("TowerTrialClear", typeof(StaticData.AwakenMission.Condition.TowerTrialClear))]
        [XmlArrayItemAttribute("AwakenSkillLevelup", typeof(StaticData.AwakenMission.Condition.AwakenSkillLevelup))]
        [XmlArrayItemAttribute("ExpGain", typeof(StaticData.AwakenMission.Condition.ExpGain))]
        [XmlArrayItemAttribute("MonsterKill", typeof(StaticData.AwakenMission.Condition.MonsterKill))]
        [XmlArrayItemAttribute("ArenaWin", typeof(StaticData.AwakenMission.Condition.ArenaWin))]
        [XmlArrayItemAttribute("EliteStageClearCount", typeof(StaticData.AwakenMission.Condition.EliteStageClearCount))]
        [XmlArrayItemAttribute("WorldRaidPoint", typeof(StaticData.AwakenMission.Condition.WorldRaidPoint))]
        public List<Base> CompleteCondition = new List<Base>();

        /// <summary>
        /// 有償石で即時クリアできるならその価格
        /// 0 の場合は無料
        /// </summary>
        public int ImmediatelyCompleteCash = -1;

        /// <summary>
        /// クリア条件
        /// </summary>
        public Base Condition
        {
            get
            {
                // Returns null when IsNullOrEmpty reports no entries, so callers must check for
                // null before reading Count or subclass fields.
                if (CompleteCondition.IsNullOrEmpty())
                {
                    return null;
                }
                else
                {
                    // Only the first condition is returned. For a list of StageClear then ExpGain,
                    // Condition is the StageClear entry, and ExpGain is reachable only through
                    // CompleteCondition.
                    return CompleteCondition[0];
                }
            }
        }


        /// <summary>
        /// Nothing is derived after loading, so the object keeps the values exactly as
        /// deserialized.
        /// </summary>
        public override void Postprocess()
        {
        }

        /// <summary>
        /// 報酬情報
        /// </summary>
        [System.Serializable]
        public class RewardItem
        {
            /// <summary>
            /// アイテムID
            /// </summary>
            public string ItemId;

            /// <summary>
            /// 個数
            /// </summary>
            public int Count;
        }

        /// <summary>
        /// Type falls back to Awakening, value 0, when the XML omits it, so reordering these
        /// members changes that default.
        /// </summary>
        public enum MissionType
        {
            /// <summary> 覚醒 </summary>
            Awakening,
            /// <summary> 覚醒ポイント </summary>
            AwakeningPoint,
            /// <summary> 超越 </summary>
            SuperAwakening,
            /// <summary> 超越ポイント </summary>
            SuperAwakeningPoint,
        }
    }
}
