/*
 * Defines the quest completion conditions that QuestData reads polymorphically from XML. Every
 * condition derives from Base and inherits its Count. Subclasses add only the data their kind
 * needs, such as an NPC id, a stage clear type or a gamble box type. Many add nothing, so their
 * type alone says what is being counted. CommonCondition does not derive from Base; it holds the
 * level range, stage, difficulty and ratio settings that a quest carries in addition to its
 * conditions.
 */
using System.Xml.Serialization;

namespace StaticData.Quest.Condition
{
    /// <summary>
    /// 条件基底クラス
    /// </summary>
    [System.Serializable]
	public class Base
	{
		/// <summary>
		/// Count is the one field every condition has; for a subclass with no fields, such as
		/// Enchant, it is the condition's only data.
		/// </summary>
		public int Count;
	}

    #region 特定モンスター撃破
    /// <summary>
    /// 特定モンスター撃破条件
    /// </summary>
    [XmlType("KillNpc")]
    [System.Serializable]
    public class KillNpc : Base
    {
        public string NpcId;
    }
    #endregion

    #region ステージクリア
    /// <summary>
    /// ステージクリア条件
    /// </summary>
    [XmlType("StageClear")]
    [System.Serializable]
    public class StageClear : Base
    {
        /// <summary>
        /// XmlSerializer writes and reads enums by member name, so XML values must read StageClear,
        /// MonsterWave or DailyStage.
        /// </summary>
        public enum Type
        {
            StageClear,
            MonsterWave,
            DailyStage,
        }
        public Type ClearType;
    }
    #endregion

    #region 3Dバトル
    /// <summary>
    /// 3Dバトル条件
    /// </summary>
    [XmlType("WinOfArena")]
    [System.Serializable]
    public class WinOfArena : Base
    {
    }
    #endregion

    #region ガチャや作成
    /// <summary>
    /// ガチャや作成条件
    /// </summary>
    [XmlType("GambleOrMaking")]
    [System.Serializable]
    public class GambleOrMaking : Base
    {
        /// <summary>
        /// Limits the condition to one kind of gamble box.
        /// </summary>
        public GambleBox.GambleBoxType Type;
    }
    #endregion

    #region 特殊強化
    /// <summary>
    /// 特殊強化条件
    /// </summary>
    [XmlType("Enchant")]
    [System.Serializable]
    public class Enchant : Base
    {
    }
    #endregion

    #region チームアリーナに出場
    /// <summary>
	/// チームアリーナに出場条件
	/// </summary>
    [XmlType("AttendTeamArena")]
	[System.Serializable]
    public class AttendTeamArena : Base
    {
    }
    #endregion

    #region タワートライアルに出場
    /// <summary>
    /// タワートライアルに出場条件
    /// </summary>
    [XmlType("AttendTowerTrial")]
    [System.Serializable]
    public class AttendTowerTrial : Base
    {
    }
    #endregion

    #region スタミナ送信
    /// <summary>
    /// スタミナ送信条件
    /// </summary>
    [XmlType("SendStaminaToFriends")]
    [System.Serializable]
    public class SendStaminaToFriends : Base
    {
    }
    #endregion

    #region 同盟に参加
    /// <summary>
    /// 同盟に参加条件
    /// </summary>
    [XmlType("AttendGuild")]
    [System.Serializable]
    public class AttendGuild : Base
    {
    }
    #endregion
   
    #region メテオを貯める
    /// <summary>
    /// メテオを貯める条件
    /// </summary>
    [XmlType("LevelupMeteor")]
    [System.Serializable]
    public class LevelupMeteor : Base
    {
    }
    #endregion

    #region カード召喚
    /// <summary>
	/// カード召喚条件
	/// </summary>
	[XmlType("SummonPet")]
	[System.Serializable]
	public class SummonPet : Base
	{
	}
    #endregion

    #region ワールドレイド
    /// <summary>
    /// ワールドレイド条件
    /// </summary>
    [XmlType("PlayWorldRaid")]
    [System.Serializable]
    public class PlayWorldRaid : Base
    {
    }
    #endregion

    #region 共通条件
    /// <summary>
    /// 全クエスト共通の条件
    /// </summary>
    [System.Serializable]
    public class CommonCondition
    {
        /// <summary>
        /// AcceptMinLevel and AcceptMaxLevel give the level range within which the quest can be
        /// taken.
        /// </summary>
        public int AcceptMinLevel;
        public int AcceptMaxLevel;
        public string CompletableStageId;
        /// <summary>
        /// The lowest stage difficulty that counts toward completion, used together with
        /// CompletableStageId.
        /// </summary>
        public StageData.StageDifficultyType CompletableMinimumDifficulty;
        public float CompletableQuestRatio;
    }
    #endregion
}
