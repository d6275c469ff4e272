/*
 * Describes a drop reward as an item level plus a list of item id, grade and count entries, and
 * wraps these records in a database that picks one table per stage. Get first tries a key built
 * from the stage id and the difficulty, then falls back to the stage id alone.
 */
using System.Collections.Generic;

namespace StaticData
{

    [System.Serializable]
    public class DropRewardInfo : IStaticData
    {
        public override void Postprocess()
        {
        }

        [System.Serializable]
        public class DropItemInfo
        {
            public string Id;
            public string Grade;
            public int Count;
        }
        public int RewardItemLevel;
        public List<DropItemInfo> DropInfos;
    }

    [System.Serializable]
    public class DropRewardInfoDatabase : StaticDatabase<DropRewardInfo>
    {
        public DropRewardInfoDatabase()
            : base()
        {
        }

        /// <summary>
        /// 該当するダンジョン報酬テーブルを取得する
        /// </summary>
        /// <param name="stageId">ステージID</param>
        /// <param name="difficulty">ダンジョン難易度</param>
        public DropRewardInfo Get(string stageId, StageData.StageDifficultyType difficulty)
        {
            // The char and the enum join the string as text, so stage id S01 with a difficulty
            // whose enum name is X gives the key S01_X.
            var dungeonRewardKey = stageId + '_' + difficulty;
            if (dic.ContainsKey(dungeonRewardKey))
            {
                return dic[dungeonRewardKey];
            }
            else
            {
                // When no difficulty-specific entry exists, the plain stage id is looked up
                // through the inherited indexer.
                return this[stageId];
            }
        }
    }
}
