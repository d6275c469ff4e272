/*
 * Shared base for quest controllers, holding quest records in a dictionary keyed by quest id.
 * UpdateState merges incoming states so a stored state only moves to a higher value or from
 * COMPLETABLE to COMPLETED. It also promotes a quest to COMPLETABLE when its completion condition
 * is already met. ObjectUpdated takes a gameplay event and filters quests in IsHaveToCheck by
 * state, stage and difficulty. It forwards the event to each remaining quest's condition and marks
 * newly satisfied ones COMPLETABLE. Subclasses add SendQuestInfo and may extend Clear and
 * ChangeState.
 */
using System.Collections.Generic;
using Stage.Quest;
using Stage.Quest.UIStruct;
using StaticData;
using UnityEngine;
using LogUtil = FenberixLogger;

public abstract class IQuestController
{
    protected Dictionary<string, QuestInfo> questContainer = new Dictionary<string, QuestInfo>();

    public bool Contain(string questId)
    {
        return this.questContainer.ContainsKey(questId);
    }

    public virtual void Clear()
    {
        this.questContainer.Clear();
    }

    public bool IsCompletable(string questId)
    {
        // Logs and returns false for an unknown id or for any state other than COMPLETABLE.
        if(this.questContainer.ContainsKey(questId) == false)
        {
            LogUtil.LogError("IQuestController.IsCompletable] Target quest(" + questId + ") was not exist.");
            return false;
        }

        if(this.questContainer[questId].State != QuestState.COMPLETABLE)
        {
            LogUtil.LogError("IQuestController.IsCompletable] Target quest(" + questId + ") was not COMPELETABLE.");
            return false;
        }

        return true;
    }

    public virtual void UpdateState(string questId, QuestState state)
    {
        if(this.questContainer.ContainsKey(questId))
        {
            // The final daily sub-quest is excluded here from condition-based promotion.
            if(questId != Constants.DAILY_FINAL_SUB_QUEST)
			{
                if(state != QuestState.COMPLETABLE && state != QuestState.COMPLETED 
                    && this.questContainer[questId].CompleteCondition.IsConditionSatisfied())
	            {
	                state = QuestState.COMPLETABLE;
	            }
			}
			
			// && binds tighter than ||, so this means COMPLETABLE-to-COMPLETED or any higher state
			// value; a lower or equal incoming state is ignored, e.g. a stale ACCEPTED never
			// overwrites COMPLETABLE.
			if(this.questContainer[questId].State == QuestState.COMPLETABLE && state == QuestState.COMPLETED || this.questContainer[questId].State < state)
            {
                this.questContainer[questId].State = state;
            }
        }
        else
        {
            // An unknown id is created from static quest data with the incoming state, then gets
            // the same promotion check as an existing entry.
            var questData = SingletonMonoBehaviour<StaticDataManager>.Instance.questInfo[questId];
            this.questContainer.Add(questId, new QuestInfo(questData, state));

            if(questId != Constants.DAILY_FINAL_SUB_QUEST)
			{
	            if (state != QuestState.COMPLETABLE && state != QuestState.COMPLETED
	                && this.questContainer[questId].CompleteCondition.IsConditionSatisfied())
	            {
	                this.questContainer[questId].State = QuestState.COMPLETABLE;
	            }
			}
        }
    }

    public virtual void ChangeState(string questId, StaticData.QuestState state)
    {
        this.UpdateState(questId, state);
    }

    public abstract void SendQuestInfo ();

    /// <summary>
    /// Decides whether a quest should see an event: every listed type needs ACCEPTED; KillNpc and
    /// TimeAttack also need the current stage and at least the minimum difficulty; unlisted types
    /// always pass.
    /// </summary>
    private bool IsHaveToCheck(QuestInfo questInfo, QuestManager.ObjectType objectType, params object[] updatedData)
    {
        switch (objectType)
        {
            case QuestManager.ObjectType.KillNpc:
            case QuestManager.ObjectType.TimeAttack:
                if(questInfo.State != QuestState.ACCEPTED 
                    || questInfo.QuestData.CommonCondition.CompletableStageId != SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID 
                    || questInfo.QuestData.CommonCondition.CompletableMinimumDifficulty > SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty)
                {
                    return false;
                }
                break;

            case QuestManager.ObjectType.StageClear:
                if(questInfo.State != QuestState.ACCEPTED)
                {
                    return false;
                }

                // For StageClear the first argument must be a boxed int; zero means the stage and
                // difficulty must match, and any other value skips that check.
                if((int) updatedData[0] == 0)
                {
                    if (questInfo.QuestData.CommonCondition.CompletableStageId != SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID 
                        || questInfo.QuestData.CommonCondition.CompletableMinimumDifficulty > SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty)
                    {
                        return false;
                    }
                }
                break;

            case QuestManager.ObjectType.Combo:
            case QuestManager.ObjectType.GambleOrMaking:
            case QuestManager.ObjectType.WinOfArena:
            case QuestManager.ObjectType.Enchant:
                if(questInfo.State != QuestState.ACCEPTED)
                {
                    return false;
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Returns true if any quest's condition changed; a quest whose condition is then satisfied is
    /// set to COMPLETABLE directly, not through UpdateState.
    /// </summary>
    public virtual bool ObjectUpdated(QuestManager.ObjectType objectType, params object[] updatedData)
    {
        bool isUpdated = false;
        foreach (var questInfo in this.questContainer.Values)
        {
            if(this.IsHaveToCheck(questInfo, objectType, updatedData) == false)
                continue;

            var updated = questInfo.CompleteCondition.ObjectUpdated(objectType, updatedData);
            if(updated)
            {
                isUpdated = true;
                if(questInfo.CompleteCondition.IsConditionSatisfied())
                {
                    questInfo.State = QuestState.COMPLETABLE;
                }
            }
        }

        return isUpdated;
    }

    /// <summary>
    /// Writes the quest's stage id and minimum difficulty to the preference keys below; an unknown
    /// id is logged and returns false.
    /// </summary>
    public virtual bool SetStageData(string questId)
    {
        if(this.questContainer.ContainsKey(questId) == false)
        {
            LogUtil.LogError("DailyQuestController.SetStageData] Target quest(" + questId + ") was not found.");
            return false;
        }

        var quest = this.questContainer [questId].QuestData;
                
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString ("SelectedStageId", quest.CommonCondition.CompletableStageId);
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt ("SelectedStageDifficulty", (int)quest.CommonCondition.CompletableMinimumDifficulty);

        return true;
    }
}
