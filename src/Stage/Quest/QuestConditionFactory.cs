/*
 * Builds the runtime condition for a static condition entry by reflection: it picks the
 * Stage.Quest class with the same name and passes it the entry and questData, and an unknown name
 * throws NotImplementedException.
 */
using System;
using StaticData;
using StaticData.Quest.Condition;

namespace Stage.Quest
{
    public static class QuestConditionFactory
    {
        public static ICondition Get(Base conditionBase, StaticData.QuestData questData)
        {
            Type classType = Type.GetType("Stage.Quest." + conditionBase.GetType().Name); // get class type
            if (classType == null)
            {
                throw new NotImplementedException("Quest Condition Name : " + conditionBase.GetType().Name);
            }

            return Activator.CreateInstance(classType, conditionBase, questData) as ICondition;
        }
    }
}
