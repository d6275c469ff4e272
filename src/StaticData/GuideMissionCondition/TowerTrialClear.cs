/*
 * Counts tower clears at or above FloorLevel toward Max, adding one per qualifying clear event.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class TowerTrialClear : Base
    {
        public int FloorLevel;
        public override bool IsDone(ref int current, int floorLevel)
        {
            var previous = current;
            // Any floor at or above FloorLevel counts. Clearing floor 12 with FloorLevel 10 adds
            // one, just as floor 10 does.
            if (floorLevel >= FloorLevel)
            {
                current += 1;
                // Posts a message only while the count was still below Max before this clear.
                if (previous < Max)
                {
                    SystemManager.Instance.AddSystemMessage(LocalizePrefix(current));
                    SystemManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
                }
            }
            return current >= Max;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.TowerTrial.Clear"), Max, current, FloorLevel.ToString());
        }
    }
}
