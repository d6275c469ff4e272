/*
 * Display data for a gamble-or-making condition: the gamble box type, plus current and desired
 * counts.
 */
using UnityEngine;
using StaticData;

namespace Stage.Quest.UIStruct
{
    public class GambleOrMaking : IObject
    {
        public StaticData.GambleBox.GambleBoxType Type;

        public GambleOrMaking(StaticData.GambleBox.GambleBoxType type, int currentCount, int desiredCount)
        {
            Type = type;
            Current = currentCount;
            Desired = desiredCount;
        }
    }
}
