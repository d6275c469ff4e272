using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

/// <summary>
/// Daily quest entry, or a main-line quest held by its state alone; a server state is raised to
/// COMPLETABLE when the counter already meets the goal.
/// </summary>
public class QuestInfo
{
    public QuestData questData;
    public QuestStateModel questStateModel;
    public QuestState questState = QuestState.ACCEPTED;

    public QuestInfo(QuestData questData, QuestStateModel questStateModel)
    {
        this.questData = questData;
        this.questStateModel = questStateModel;
        this.questState = (QuestState)questStateModel.questStatus;

        if (IsCompletable() == true && questState == QuestState.ACCEPTED)
            this.questState = QuestState.COMPLETABLE;
    }

    private Stage.Quest.QuestCompleteCondition completeCondition;

    /// <summary>
    /// A quest held by its state alone (main quest line, IQuestController): no server progress yet.
    /// </summary>
    public QuestInfo(QuestData questData, QuestState questState)
    {
        this.questData = questData;
        this.questStateModel = new QuestStateModel();
        this.questStateModel.questId = questData.Id;
        this.questStateModel.questStatus = (int)questState;
        this.questState = questState;
    }

    public QuestData QuestData
    {
        get { return questData; }
    }

    public QuestState State
    {
        get { return questState; }
        set { questState = value; }
    }

    // 클라이언트가 세는 완료 조건 (처음 쓸 때 만든다)
    public Stage.Quest.QuestCompleteCondition CompleteCondition
    {
        get
        {
            if (completeCondition == null)
            {
                completeCondition = new Stage.Quest.QuestCompleteCondition(questData);
            }
            return completeCondition;
        }
    }

    /// <summary>
    /// The objective text, as the quest list shows it (Stage.Quest.UIStruct.QuestInfo builds it).
    /// </summary>
    public string GetQuestObjectString(ref Stage.Quest.UIStruct.ConditionType conditionType)
    {
        Stage.Quest.UIStruct.QuestInfo uiInfo = new Stage.Quest.UIStruct.QuestInfo();
        uiInfo.QuestData = questData;
        uiInfo.State = questState;
        uiInfo.QuestStateModel = questStateModel;
        return uiInfo.GetQuestObjectString(ref conditionType);
    }

    public System.Collections.Generic.List<Stage.Quest.UIStruct.IObject> GetUIConditionData()
    {
        return CompleteCondition.GetDisplayInfo(questState);
    }

    public bool IsCompletable()
    {
        if (this.questState == QuestState.COMPLETED)
            return false;
        if (this.questState == QuestState.COMPLETABLE)
            return true;

        // Only the first complete condition is checked; no conditions means never completable.
        if ((this.questData.CompleteCondition == null || this.questData.CompleteCondition.Length < 1) || this.questData.CompleteCondition[0].Count > this.questStateModel.count)
            return false;

        return true;
    }
}
