/*
 * Display data for a combo condition: the combo size to reach, plus current and desired counts.
 */
using UnityEngine;

namespace Stage.Quest.UIStruct
{
    public class Combo : IObject
    {
        public int DesiredCombo;
        
        public Combo(int desiredCombo, int currentCount, int desiredCount)
        {
            DesiredCombo = desiredCombo;
            Desired = desiredCount;
            Current = currentCount;
        }
    }
}
