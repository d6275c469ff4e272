/*
 * Display data for a kill condition: the object id and name, plus current and desired counts.
 */
using UnityEngine;

namespace Stage.Quest.UIStruct
{
    public class KillNpc : IObject
    {
        public string ObjectId;
        public string Name;

        public KillNpc(string objectId ,string name, int currentCount, int desiredCount)
        {
            ObjectId = objectId;
            Name = name;
            Current = currentCount;
            Desired = desiredCount;
        }
    }
}
