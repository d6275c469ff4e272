/*
 * Display data for an enchant condition: current and desired counts.
 */
using UnityEngine;

namespace Stage.Quest.UIStruct
{
    public class Enchant : IObject
    {
        public Enchant(int currentCount, int desiredCount)
        {
            Current = currentCount;
            Desired = desiredCount;
        }
    }
}
