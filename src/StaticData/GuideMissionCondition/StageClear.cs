/*
 * Counts clears of one stage toward Max. A clear counts if the stage id matches StageId exactly
 * and the difficulty is ordered at or above Difficulty.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class StageClear : Base
    {
        public string StageId;
        /// <summary>
        /// With the default NULL, any difficulty ordered at or above NULL qualifies.
        /// </summary>
        public StageData.StageDifficultyType Difficulty = StageData.StageDifficultyType.NULL;
        public override bool IsDone(ref int current, string stageId, StageData.StageDifficultyType difficulty, int clearCount)
        {
            var previous = current;
            if (stageId == StageId && difficulty >= Difficulty)
            {
                current += clearCount;
                // Adds clearCount, but posts a message only if the count was below Max before the
                // event and clearCount is positive.
                if (previous < Max && clearCount > 0)
                {
                    SystemManager.Instance.AddSystemMessage(LocalizePrefix(current));
                    SystemManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
                }
            }
            return current >= Max;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Stage.Clear"), Max, current, Locale.Locale.Localize("Stage." + StageId + ".Name"), Locale.Locale.Localize("UI.Common." + Difficulty.ToString()));
        }
    }
}
