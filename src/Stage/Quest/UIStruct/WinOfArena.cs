/*
 * Display data for an arena win condition: wins so far against the target.
 */
using UnityEngine;

namespace Stage.Quest.UIStruct
{
    public class WinOfArena : IObject
    {
        public WinOfArena(int currentCount, int desiredCount)
        {
            Current = currentCount;
            Desired = desiredCount;
        }
    }
}
