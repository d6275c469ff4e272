/*
 * Turns a quest's static definition and its progress record into the one-line objective text shown
 * in the quest UI. GetQuestObjectString reads only the first completion condition and picks a
 * localized template by the condition's runtime type, and for stage clears by its clear type. It
 * fills in the required and current counts and reports the matched category back through its ref
 * argument. QuestData and QuestStateModel must both be set before the text is requested, because
 * the current count comes from the state model.
 */
namespace Stage.Quest.UIStruct
{
    using KritikaMobile.Network.Model;
    using Lobby.Inventory;
    using Locale;
    using StaticData;
    using StaticData.Quest.Condition;
    using System.Collections.Generic;

    /// <summary>
    /// Quest data wrapper for Display
    /// </summary>
    public class QuestInfo
    {
        /// <summary>
        /// Static quest definition; its Id, completion conditions and common conditions decide
        /// every branch of the objective text.
        /// </summary>
        public QuestData QuestData;

        public QuestState State;

        /// <summary>
        /// Progress record from the network model; its count is the progress shown against the
        /// required count.
        /// </summary>
        public QuestStateModel QuestStateModel;

        /// <summary>
        /// Starts as an empty list, so callers can add reward slots without a null check.
        /// </summary>
        public List<SlotData> RewardItemInfo = new List<SlotData>();

        // 진행 중인 완료 조건들의 표시용 데이터 (QuestInfo.GetUIConditionData)
        public List<IObject> ObjectList;

        /// <summary>
        /// Returns the localized objective text and sets conditionType to the matched category.
        /// When QuestData is null, there is no completion condition, or the condition type or clear
        /// type matches no branch, it returns an empty string and leaves conditionType as the
        /// caller passed it.
        /// </summary>
        public string GetQuestObjectString(ref ConditionType conditionType)
        {
            string objectString = string.Empty;

            if (QuestData != null)
            {
                // The final daily sub quest has its own fixed text with no counts, so it returns
                // before any condition is read.
                if (QuestData.Id == Constants.DAILY_FINAL_SUB_QUEST)
                {
                    conditionType = ConditionType.FinalDailyQuest;
                    return Locale.Localize("UI.Quest.FinalDailyQuest").ToString();
                }

                if (QuestData.CompleteCondition != null && QuestData.CompleteCondition.Length > 0)
                {
                    // Only the first completion condition feeds the text; any later ones are
                    // ignored here.
                    Base condition = QuestData.CompleteCondition[0];
                    long currentCount = QuestStateModel.count;

                    // Progress is capped at the requirement so the text never shows more than
                    // needed, e.g. a count of 7 against a requirement of 5 shows 5.
                    if (currentCount > condition.Count)
                    {
                        currentCount = condition.Count;
                    }

                    if (condition is StaticData.Quest.Condition.GambleOrMaking)
                    {
                        StaticData.Quest.Condition.GambleOrMaking quest = condition as StaticData.Quest.Condition.GambleOrMaking;

                        if (quest.Type == StaticData.GambleBox.GambleBoxType.GAMBLE)
                        {
                            // Each template gets the required count as argument 0 and the capped
                            // current count as argument 1, so the localized strings must use that
                            // order.
                            objectString += string.Format(Locale.Localize("UI.Quest.GambleBox").ToString(), quest.Count, currentCount);
                            conditionType = ConditionType.Gamble;
                        }
                        else
                        {
                            objectString += string.Format(Locale.Localize("UI.Quest.Making").ToString(), quest.Count, currentCount);
                            conditionType = ConditionType.Making;
                        }
                    }
                    else if (condition is StaticData.Quest.Condition.StageClear)
                    {
                        StaticData.Quest.Condition.StageClear quest = condition as StaticData.Quest.Condition.StageClear;

                        // Stage-clear conditions share one type and differ by ClearType; a
                        // ClearType outside the three branches below yields no text.
                        if (quest.ClearType == StaticData.Quest.Condition.StageClear.Type.StageClear)
                        {
                            // 일일 일괄 퀘스트 일 때
                            if (QuestData.CommonCondition.CompletableStageId == string.Empty)
                            {
                                // An empty stage id means any stage counts, so this template
                                // carries no stage name.
                                objectString += string.Format(Locale.Localize("UI.Quest.StageClearRepeat").ToString(), quest.Count, currentCount);
                            }
                            else
                            {
                                // The stage name comes from the static stage table, and the
                                // difficulty comes from a localized key built from UI.Common and
                                // the difficulty name. The template then gets four arguments:
                                // name, difficulty, required count and current count.
                                string stageName = (string)SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[QuestData.CommonCondition.CompletableStageId].Name;

                                objectString += string.Format(
                                    Locale.Localize("UI.Quest.StageClear").ToString(),
                                    stageName,
                                    Locale.Localize("UI.Common." + QuestData.CommonCondition.CompletableMinimumDifficulty.ToString()),
                                    quest.Count,
                                    currentCount);
                            }

                            // Both stage-clear variants report the same category to the caller.
                            conditionType = ConditionType.StageClear;
                        }
                        else if (quest.ClearType == StaticData.Quest.Condition.StageClear.Type.MonsterWave)
                        {
                            objectString += string.Format(Locale.Localize("UI.Quest.MosterWave").ToString(), quest.Count, currentCount);
                            conditionType = ConditionType.MonsterWave;
                        }
                        else if (quest.ClearType == StaticData.Quest.Condition.StageClear.Type.DailyStage)
                        {
                            objectString += string.Format(Locale.Localize("UI.Quest.DailyStageClear").ToString(), quest.Count, currentCount);
                            conditionType = ConditionType.DailyStage;
                        }
                    }
                    else if (condition is StaticData.Quest.Condition.WinOfArena)
                    {
                        StaticData.Quest.Condition.WinOfArena quest = condition as StaticData.Quest.Condition.WinOfArena;
                        objectString += string.Format(Locale.Localize("UI.Quest.Arena").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.WinOfArena;
                    }
                    else if (condition is StaticData.Quest.Condition.Enchant)
                    {
                        StaticData.Quest.Condition.Enchant quest = condition as StaticData.Quest.Condition.Enchant;
                        objectString += string.Format(Locale.Localize("UI.Quest.Enchant").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.Enchant;
                    }
                    else if (condition is AttendTeamArena)
                    {
                        AttendTeamArena quest = condition as AttendTeamArena;
                        objectString += string.Format(Locale.Localize("UI.Quest.AttendTeamArena").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.AttendTeamArena;
                    }
                    else if (condition is AttendTowerTrial)
                    {
                        AttendTowerTrial quest = condition as AttendTowerTrial;
                        objectString += string.Format(Locale.Localize("UI.Quest.AttendTowerTrial").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.AttendTowerTrial;
                    }
                    else if (condition is SendStaminaToFriends)
                    {
                        SendStaminaToFriends quest = condition as SendStaminaToFriends;
                        objectString += string.Format(Locale.Localize("UI.Quest.SendStamina").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.SendStaminaToFriends;
                    }
                    else if (condition is AttendGuild)
                    {
                        AttendGuild quest = condition as AttendGuild;
                        objectString += string.Format(Locale.Localize("UI.Quest.AttendGuild").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.AttendGuild;
                    }
                    else if (condition is LevelupMeteor)
                    {
                        LevelupMeteor quest = condition as LevelupMeteor;
                        objectString += string.Format(Locale.Localize("UI.Quest.LevelupMeteor").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.LevelupMeteor;
                    }
                    else if (condition is SummonPet)
                    {
                        SummonPet quest = condition as SummonPet;
                        objectString += string.Format(Locale.Localize("UI.Quest.SummonPet").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.SummonPet;
                    }
                    else if (condition is PlayWorldRaid)
                    {
                        PlayWorldRaid quest = condition as PlayWorldRaid;
                        objectString += string.Format(Locale.Localize("UI.Quest.PlayWorldRaid").ToString(), quest.Count, currentCount);
                        conditionType = ConditionType.PlayWorldRaid;
                    }
                }
            }

            // Non-empty only when one of the branches above matched.
            return objectString;
        }
    }
}
