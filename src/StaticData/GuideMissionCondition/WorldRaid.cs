/*
 * Guide-mission condition that only compares a count kept by the caller against Max, and formats
 * both numbers for display.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


namespace StaticData.GuideMissionCondition
{
	[Serializable]
	public class WorldRaid : Base
	{	
		// methods
		public WorldRaid()
		{

		}

        /// <summary>
        /// The counter passed in is neither read from game state nor changed here.
        /// </summary>
        public override bool IsDone(ref int current)
        {
            return current >= Max;
        }

        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.WorldRaid.Clear"), Locale.Locale.GetFormattedNumber(Max), Locale.Locale.GetFormattedNumber(current));
        }
    }
}
