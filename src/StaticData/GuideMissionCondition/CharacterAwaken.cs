/*
 * Reports whether the current character is awakened. The counter becomes 1 or 0 to match, whatever
 * Max is set to.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class CharacterAwaken : Base
    {
        public override bool IsDone(ref int current)
        {
            // The counter is overwritten from state rather than accumulated.
            current = PlayerManager.Instance.currentCharacterInfo.isAwakened ? 1 : 0;
            return PlayerManager.Instance.currentCharacterInfo.isAwakened;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Character.Awaken"), current);
        }
    }
}
