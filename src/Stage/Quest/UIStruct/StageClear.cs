/*
 * Display data for a stage clear condition: the stage, its minimum difficulty, the clear type, and
 * the clear count against the target. The runtime StageClear condition passes the target as the
 * current count once the quest is COMPLETED.
 */
using UnityEngine;
using StaticData;
using StaticData.Quest.Condition;

namespace Stage.Quest.UIStruct
{
    public class StageClear : IObject
    {
        public string StageId;
        public string StageName;
        public StageData.StageDifficultyType Difficulty;
        public StaticData.Quest.Condition.StageClear.Type ClearType;

		public StageClear(string stageId, string stageName, StageData.StageDifficultyType difficulty, StaticData.Quest.Condition.StageClear.Type clearType
            , int currentCount, int desiredCount)
        {
            StageId = stageId;
            StageName = stageName;
            Difficulty = difficulty;
            ClearType = clearType;

			Current = currentCount;
            Desired = desiredCount;
        }
    }
}
