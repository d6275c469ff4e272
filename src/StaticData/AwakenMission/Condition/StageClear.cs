using System.Collections.Generic;
namespace StaticData.AwakenMission.Condition
{
    /// <summary>
    /// 条件：ステージをクリアした
    /// </summary>
    [System.Serializable()]
    public class StageClear : Base
    {
        /// <summary>
        /// ステージID
        /// </summary>
        public string StageId;
        /// <summary>
        /// 難易度
        /// </summary>
        public StageData.StageDifficultyType Difficulty = StageData.StageDifficultyType.NULL;
        /// <summary>
        /// リトライさせる
        /// </summary>
        public bool UseRevival = true;
    }

    /// <summary>
    /// 条件：エリートステージをクリアした
    /// </summary>
    [System.Serializable()]
    public class EliteStageClear : Base
    {
        /// <summary>
        /// ステージID
        /// </summary>
        public string StageId;
    }

    /// <summary>
    /// 条件：エリートステージをクリアした累計回数
    /// </summary>
    [System.Serializable()]
    public class EliteStageClearCount : Base
    {
    }

    /// <summary>
    /// 条件：エリートボックスを開けた
    /// </summary>
    [System.Serializable()]
    public class EliteBoxOpen : Base
    {
        /// <summary>
        /// BoxID
        /// </summary>
        public string BoxId;
    }
    
    /// <summary>
    /// アリーナで勝利した
    /// </summary>
    [System.Serializable]
    public class ArenaWin : Base
    {
        /// <summary>
        /// 勝利した相手の種類
        /// </summary>
        public ArenaOpponentType OpponentType = ArenaOpponentType.NONE;
        /// <summary>
        /// 勝利した相手のクラス名
        /// </summary>
        public ClassData.ClassType ClassType = ClassData.ClassType.None;
        
        /// <summary>
        /// NONE is -2 rather than -1, so it stays apart from the real levels, which start at 0.
        /// </summary>
        public enum ArenaOpponentType
        {
            NONE = -2,
            EASY = 0,
            NORMAL,
            HARD,
        }
    }

    [System.Serializable]
    public class TeamArenaWin : Base
    {
        public TeamArenaWin()
        {
        }
    }

    [System.Serializable]
    public class Equipment : Base
    {
        /// <summary>
        /// 装備のレアリティ
        /// </summary>
        public ItemData.ItemGrade Grade;
        /// <summary>
        /// 装備部位
        /// </summary>
        public ItemData.Equip.PartType Part = ItemData.Equip.PartType.NONE;
        /// <summary>
        /// 装備の強化値
        /// </summary>
        public int EnhancementLevel = -1;
    }
    
    /// <summary>
    /// Counts equipped items of grade A or above that reach the given extra level.
    /// </summary>
    [System.Serializable]
    public class EquipExSuperiorLevel : Base
    {
        /// <summary>
        /// 超越値
        /// </summary>
        public int MinimumExLevel;

        /// <summary>
        /// 条件を満たす装備中アイテムの数
        /// </summary>
        public int CountTotal()
        {
            int count = 0;
            // Only the EQUIPMENT_TAB items are counted.
            var levelList = InventoryManager.Instance.GetEquippedItems(ItemData.InventoryTabType.EQUIPMENT_TAB);
            // A null or empty list gives a count of 0.
            if (levelList.IsNullOrEmpty() == false)
            {    
                foreach (var slotData in levelList)
                {
                    // This relies on the order of the ItemGrade values: grades declared after ExSuperior
                    // also pass.
                    if (slotData.itemData.Grade >= ItemData.ItemGrade.ExSuperior
                     && slotData.exLevel >= MinimumExLevel)
                    {
                        count++;
                    }
                }
            }

            return count;
        }
    }
    
    /// <summary>
    /// Counts equipped sockets whose reidentify count reaches the minimum.
    /// </summary>
    [System.Serializable]
    public class GemCrafting : Base
    {
        /// <summary>
        /// 再鑑定数
        /// </summary>
        public int MinimumGemCraftingLevel;

        /// <summary>
        /// 条件を満たす装備中ソケットの数
        /// </summary>
        public int CountTotal()
        {
            int count = 0;
            var socketList = InventoryManager.Instance.GetEquippedSocketList();
            // A null or empty socket list gives 0.
            if (socketList.IsNullOrEmpty() == false)
            {
                foreach (var gemSlotData in socketList)
                {
                    if (gemSlotData.reidentifyCount >= MinimumGemCraftingLevel)
                    {
                        count++;
                    }
                }
            }

            return count;
        }
    }
    
    /// <summary>
    /// ウェーブポイント
    /// </summary>
    [System.Serializable]
    public class MonsterWavePoint : Base
    {
        
    }
    
    /// <summary>
    /// モンスターウェーブの同じモンスターを指定の数倒した時
    /// </summary>
    [System.Serializable]
    public class MonsterWaveClear : Base
    {
        /// <summary>
        /// モンスターウェーブID
        /// </summary>
        public string MwId;
        /// <summary>
        /// 倒す数
        /// </summary>
        public int KillCount = -1;
    }
    
    /// <summary>
    /// ワールドレイドポイント
    /// </summary>
    [System.Serializable]
    public class WorldRaidPoint : Base
    {
        
    }

    /// <summary>
    /// ガチャ
    /// </summary>
    [System.Serializable]
    public class Gamble : Base
    {
        /// <summary>
        /// ガチャID
        /// </summary>
        public string GambleBoxId;
    }
    
    [System.Serializable]
    public class AchievePower : Base
    {
    }
    
    [System.Serializable]
    public class AchieveStatus : Base
    {
        /// <summary>
        /// ステータス名
        /// </summary>
        public ItemIdentify.StatusType StatusName;
        /// <summary>
        /// ステータスのValue
        /// </summary>
        public float Value;
        /// <summary>
        /// クラス
        /// </summary>  
        public ClassData.ClassType ClassType = ClassData.ClassType.None;
    }
    
    [System.Serializable]
    public class MonsterKill : Base
    {
        /// <summary>
        /// 倒した敵の種類
        /// </summary>
        public NpcData.NPCRankType NpcType;
        /// <summary>
        /// 倒した敵の種類2
        /// </summary>
        public StageTypeEnum StageType = StageTypeEnum.None;

        /// <summary>
        /// The explicit values (-1, 0, 5) are kept. TowerTrial is 5, not 1, so the values need not
        /// be contiguous.
        /// </summary>
        public enum StageTypeEnum
        {
            /// <summary> 設定なし </summary>
            None = -1,
            /// <summary> 通常クエスト(ノマクエ含む) </summary>
            Normal = 0,
            /// <summary> 塔の試練 </summary>
            TowerTrial = 5,
        }
    }

    /// <summary>
    /// 経験値を獲得した時
    /// </summary>
    [System.Serializable]
    public class ExpGain : Base
    {

    }
    
    /// <summary>
    /// スキルのレベルアップ条件
    /// </summary>
    [System.Serializable()]
    public class AwakenSkillLevelup : Base
    {
        /// <summary>
        /// The minimum level an awakened skill must reach to be counted.
        /// </summary>
        public int MinimumSkillLevel;

        public int CountTotal()
        {
            int count = 0;
            // There is no null check, so the current character and its skill container must
            // already be loaded.
            foreach (var skill in PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList)
            {
                // Only awakened skills are counted. For example, three awakened skills at levels
                // 5, 3 and 7 with a minimum of 5 give 2.
                if (skill.IsAwaken && skill.skillLevel >= MinimumSkillLevel)
                {
                    count++;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// 塔の試練のクリア条件
    /// </summary>
    [System.Serializable()]
    public class TowerTrialClear : Base
    {
        /// <summary>
        /// 塔の試練のフロア
        /// </summary>
        public int MinimumTowerFloor;
    }
}
