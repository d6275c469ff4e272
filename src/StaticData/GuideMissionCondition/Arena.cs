/*
 * Guide-mission condition that only compares a count kept by the caller against Max.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
namespace StaticData.GuideMissionCondition
{
	[Serializable]
	public class Arena : Base
	{	
		// methods
		public Arena()
		{

		}
        /// <summary>
        /// The counter passed in is neither read from game state nor changed here; only the caller
        /// advances it.
        /// </summary>
        public override bool IsDone(ref int current)
        {
            return current >= Max;
        }

        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Arena.Clear"), Max, current);
        }
    }
}
