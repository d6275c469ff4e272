/*
 * Counts box openings toward Max as open events arrive. Each matching event adds openCount to the
 * caller's counter and may post a progress system message.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class GambleBox : Base
    {
        public string BoxId;
        public override bool IsDone(ref int current, string boxKeyId, int openCount)
        {
            var previous = current;
            // The nine per-part box ids are folded into "SpecialBox", so a condition whose BoxId
            // is "SpecialBox" counts openings of any of them.
            if (boxKeyId == "WeaponBox" ||
                boxKeyId == "HeadBox" ||
                boxKeyId == "UpperBox" ||
                boxKeyId == "LowerBox" ||
                boxKeyId == "GloveBox" ||
                boxKeyId == "ShoeBox" ||
                boxKeyId == "EarringBox" ||
                boxKeyId == "NecklaceBox" ||
                boxKeyId == "RingBox")
            {
                boxKeyId = "SpecialBox";
            }
            if (boxKeyId == BoxId)
            {
                current += openCount;
                // A message is queued and shown only if the count was below Max before this event
                // and at least one box was opened. With Max 3, current 2 and openCount 2, the
                // count becomes 4 and the message shows 3; later openings post nothing.
                if (previous < Max && openCount > 0)
                {
                    SystemManager.Instance.AddSystemMessage(LocalizePrefix(current));
                    SystemManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
                }
            }
            return current >= Max;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.GambleBox.Open"), Max, current, Locale.Locale.Localize("UI.GambleBox.boxName." + BoxId));
        }
    }
}
