/*
 * Uses the player's power as the progress count and is done once it reaches Max. Localize formats
 * both numbers for display.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class CharacterPower : Base
    {
        public override bool IsDone(ref int current)
        {
            // GetPower is called twice; the counter takes the first result and the comparison uses
            // the second.
            current = PlayerManager.Instance.GetPower();
            return PlayerManager.Instance.GetPower() >= Max;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Character.Power"), Locale.Locale.GetFormattedNumber(Max), Locale.Locale.GetFormattedNumber(current));
        }
    }
}
