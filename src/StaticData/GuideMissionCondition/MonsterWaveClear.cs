/*
 * Counts wave clears toward Max. A cleared wave counts if its id contains "MW_St", sorts at or
 * after MonsterwaveId, and was finished with at least KillCount kills.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class MonsterWaveClear : Base
    {
        public string MonsterwaveId;
        public int KillCount;
        public override bool IsDone(ref int current, string monsterWaveId, int killCount, int clearCount)
        {
            var previous = current;
            // CompareTo orders the ids by text, so clearing a wave whose id sorts later than
            // MonsterwaveId also counts.
            if (monsterWaveId.Contains("MW_St") && monsterWaveId.CompareTo(MonsterwaveId) >= 0 && killCount >= KillCount)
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
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.MonsterWave.Clear"), Max, current, Locale.Locale.Localize("Stage." + MonsterwaveId + ".Name"), KillCount.ToString());
        }
    }
}
