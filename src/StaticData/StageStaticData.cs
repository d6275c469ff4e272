/*
 * Describes one stage as XML-loaded static data. It covers name and description, available
 * difficulties with per-difficulty clear rewards, monster counts and levels, time limits, drop
 * rules, flat rewards, BGM names, camera animations and license settings. Several settings exist
 * both as a stage-wide field and as a per-difficulty list keyed by StageDifficultyType, for
 * example MonsterLevel next to DifficultySettings and ItemDropRule next to
 * DifficultyItemDropRules.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// XmlInclude on the base type lets the serializer accept an element marked with xsi:type
    /// StageEliteStaticData where a StageStaticData is declared, so one list can hold both kinds.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(StageEliteStaticData))]
    [XmlInclude(typeof(StageStaticData))]
    [XmlType("StageStaticData")]
    public class StageStaticData : IStaticData
    {
        public Locale.Locale Name;

        [XmlArray("DifficultyList")]
        [XmlArrayItem("Difficulty", typeof(StageData.StageDifficultyType))]
        public List<StageData.StageDifficultyType> stageDifficultyList;

        public List<DifficultyClearInfo> DifficultyClearInfoList;

        [XmlElement("StageDesc")]
        public Locale.Locale stageDesc;

        [XmlElement("DropRewardInfoId")]
        public string DropRewardInfoId;

        [XmlElement("StageBossType")]
        public StageBossType stageBossType;

        public string ItemDropRule;

        [XmlElement("MinimumLevelToGetLicense")]
        public int MinimumLevelToGetLicense;

        [XmlElement("MonsterLevel")]
        public int MonsterLevel;

        [XmlElement("ChampionEnemyCount")]
        public int ChampionEnemyCount;

        [XmlElement("BossEnemyCount")]
        public int BossEnemyCount;

        [XmlElement("EpBossEnemyCount")]
        public int EpBossEnemyCount;

        public List<DifficultySetting> DifficultySettings;

        [XmlElement("Fatigue")]
        public int Fatigue;

        [XmlElement("NormalBGM")]
        public string NormalBGM;

        [XmlElement("BossBGM")]
        public string BossBGM;

        [XmlElement("EasiestRageModeDifficulty")]
        public StageData.StageDifficultyType EasiestRageModeDifficulty;

        public List<TimeAttackInfo> TimeAttackInfoList;

        public int ClearExp;
        public int ClearGold;

        public int RewardItemLevel;

        public string BaseRewardDropRuleId;
        public string CashRewardDropRuleId;
        public string AdditionalRewardDropRuleId;

        /// <summary>
        /// Starts as an empty string, so an entry that omits this element leaves the field empty
        /// rather than null.
        /// </summary>
        [XmlElement("NpcDifficultyStatusRatePostFix")]
        public string npcDifficultyStatusRatePostFix = string.Empty;

        [XmlArray("CameraAnimationInfoList")]
        [XmlArrayItem("CameraAnimationInfo")]
        public List<CameraAnimationInfo> CameraAnimationInfoList;

        public string Weekdays;

        public List<DifficultyItemDropRule> DifficultyItemDropRules;

        /// <summary>
        /// Defaults to true, so a stage requires a license unless its XML sets this element to
        /// false explicitly.
        /// </summary>
        public bool IsRequireLicense = true;

        /// <summary>
        /// One entry per difficulty. The recommended power is read from the RecommandedPowerPoint
        /// element into the field named power, so the XML name and the field name differ.
        /// </summary>
        [Serializable]
        public class DifficultyClearInfo
        {
            [XmlElement("Difficulty")]
            public StageData.StageDifficultyType difficulty;

            [XmlElement("ClearRewardInfoId")]
            public string clearRewardInfoId;

            [XmlElement("RecommandedPowerPoint")]
            public int power;
        }

        /// <summary>
        /// Per-difficulty monster levels, kept alongside the stage-wide MonsterLevel field.
        /// </summary>
        [Serializable]
        public class DifficultySetting
        {
            [XmlElement("Difficulty")]
            public StageData.StageDifficultyType difficulty;

            [XmlElement("MonsterLevel")]
            public int monsterLevel;

            [XmlElement("MonsterStatusLevel")]
            public int monsterStatusLevel;
        }


        [Serializable]
        public class TimeAttackInfo
        {
            [XmlElement("Difficulty")]
            public StageData.StageDifficultyType difficulty;

            [XmlElement("TimeLimit")]
            public float timeLimit;
        }

        /// <summary>
        /// Per-difficulty drop rule and reward item level, kept alongside the stage-wide
        /// ItemDropRule and RewardItemLevel fields.
        /// </summary>
        [Serializable]
        public class DifficultyItemDropRule
        {
            [XmlElement("Difficulty")]
            public StageData.StageDifficultyType difficulty;

            [XmlElement("ItemDropRule")]
            public string itemDropRule;

            [XmlElement("RewardItemLevel")]
            public int rewardItemLevel;
        }

        /// <summary>
        /// The members take implicit values 0 to 3, so NORMAL is the value a stage gets when
        /// StageBossType is omitted.
        /// </summary>
        public enum StageBossType
        {
            NORMAL,
            BOSS,
            EPBOSS,
            DEMIEPBOSS,
        }

        public StageStaticData()
            : base()
        {
        }

        /// <summary>
        /// Does nothing for plain stages; no lookup tables are built after loading.
        /// </summary>
        public override void Postprocess()
        {
        }

        /// <summary>
        /// Returns true for BOSS, EPBOSS and DEMIEPBOSS; only NORMAL gives false.
        /// </summary>
        public bool isBossStage()
        {
            return stageBossType == StageBossType.BOSS || 
                stageBossType == StageStaticData.StageBossType.EPBOSS ||
                stageBossType == StageStaticData.StageBossType.DEMIEPBOSS;
        }

        /// <summary>
        /// Returns null when this is a plain StageStaticData, so callers must check the result
        /// before reading elite fields such as dropPart.
        /// </summary>
        public StageEliteStaticData AsElite()
        {
            return this as StageEliteStaticData;
        }
    }
}
