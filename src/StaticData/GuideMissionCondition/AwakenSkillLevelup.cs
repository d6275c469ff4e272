/*
 * Counts the current character's awakened skills whose level is at least MinimumSkillLevel. The
 * count is rebuilt from the skill list on every check rather than accumulated.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class AwakenSkillLevelup : Base
    {
        public int MinimumSkillLevel;
        /// <summary>
        /// Overwrites the caller's counter with the fresh count, so any earlier value is discarded.
        /// </summary>
        public override bool IsDone(ref int current)
        {
            int result = CountTotal();
            current = result;
            return result >= Max;
        }
        public int CountTotal()
        {
            int result = 0;
            foreach (var skill in PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList)
            {
                // Only awakened skills count here; SkillLevelup counts the skills that are not
                // awakened.
                if (skill.IsAwaken == true && skill.skillLevel >= MinimumSkillLevel)
                {
                    result++;
                }
            }
            return result;
        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Skill.AwakenLevelup"), Max, current, MinimumSkillLevel);
        }
    }
}
