/*
 * Treats the player's level as the progress count and is done once it reaches Max.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class CharacterLevelup : Base
    {
        public override bool IsDone(ref int current)
        {
            // Overwrites the counter with the live level on every check.
            current = PlayerManager.Instance.level;
            return PlayerManager.Instance.level >= Max;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Character.Levelup"), Max, current);
        }
    }
}
