/*
 * Base display record for one quest condition: progress in Current against the target in Desired.
 */
using UnityEngine;

namespace Stage.Quest.UIStruct
{
    public abstract class IObject
    {
        public int Desired;
        public int Current;

        protected IObject() { }
    }
}
