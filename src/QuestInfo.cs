using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

/// <summary>
/// Daily quest entry; its state starts from the server and is raised to COMPLETABLE when the
/// counter already meets the goal.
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
