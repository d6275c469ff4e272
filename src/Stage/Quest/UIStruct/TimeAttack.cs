/*
 * Display data for a time-attack condition. Current holds the clear time and Desired holds the
 * limit, both in seconds, and the condition is met when Current is not above Desired.
 */
using UnityEngine;
using StaticData;
using StaticData.Quest.Condition;

namespace Stage.Quest.UIStruct
{
    public class TimeAttack : IObject
    {
        public string StageId;
        public string StageName;
        public StageData.StageDifficultyType Difficulty;

        public TimeAttack(string stageId, string stageName, StageData.StageDifficultyType difficulty, int clearSeconds, int desiredSeconds)
        {
            StageId = stageId;
            StageName = stageName;
            Difficulty = difficulty;
            Current = clearSeconds;
            Desired = desiredSeconds;
        }
    }
}
