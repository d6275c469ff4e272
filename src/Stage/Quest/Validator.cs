/*
 * Decides whether a quest may be accepted, using a category fixed at construction. Sub quests are
 * always accepted; other quests are accepted only while still uncleared and while the current
 * character's level lies within the quest's accept range. The completion, give-up and basic checks
 * accept every request.
 */
namespace Stage.Quest
{
    using StaticData;
    using UIStruct;
    using UnityEngine;

    /// <summary>
    /// 퀘스트의 분류에 따라 퀘스트의 획득가능여부 판단 등을 대리하는 validate단위 클래스.
    /// </summary>
    public class Validator
    {
        private QuestCategory category;

        public Validator(QuestCategory category)
        {
            this.category = category;
        }

        /// <summary>
        /// Both level bounds are inclusive: with a range of 10 to 20, a level-20 character is
        /// accepted and a level-21 character is rejected.
        /// </summary>
        public bool Accept(QuestInfo targetQuest)
        {
            // In the case of sub quest
            if (this.category == QuestCategory.SUB)
            {
                // Sub quests skip both the state check and the level check.
                return true;
            }

            if (targetQuest.State != QuestState.UnCleared)
            {
                return false;
            }

            int myLevel = (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level;

            if (myLevel < targetQuest.QuestData.CommonCondition.AcceptMinLevel ||
                targetQuest.QuestData.CommonCondition.AcceptMaxLevel < myLevel)
            {
                return false;
            }

            return true;
        }

        public bool Complete(string questId)
        {
            return true;
        }

        public bool GiveUp(string questId)
        {
            return true;
        }

        public bool ResponseGiveUp(string questId)
        {
            return true;
        }

        public bool BasicValidate(string questId, QuestState state)
        {
            return true;
        }
    }
}
