/*
 * Keeps the current main quest in the inherited questContainer, keyed by currentQuestId. A quest
 * is set up in one of two ways: SetStartQuest seeds the fixed starting quest as ACCEPTABLE, or
 * UpdateState adopts the first quest id it receives. Accept sends a server request, and
 * ResponseAccept then marks the quest ACCEPTED. Complete marks a COMPLETABLE quest COMPLETED, and
 * NextQuestChangeToAcceptable swaps it for its follow-up quest when the character level fits.
 * SendQuestInfo pushes each change to the lobby or stage-select UI, and the property getters throw
 * until a quest id is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.Inventory;
using StaticData;
using Stage.Quest;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using LogUtil = FenberixLogger;

public class MainQuestController : IQuestController
{
    /// <summary>
    /// Null before any setup and string.Empty after Clear; every member tests IsNullOrEmpty, so
    /// both values mean that no quest is set.
    /// </summary>
    private string currentQuestId = null;
    /// <summary>
    /// Id of the first main quest; SetStartQuest looks it up in the static questInfo table.
    /// </summary>
    private string startMainQuest = "RG01_St01_001";

    /// <summary>
    /// This getter and the ones below it throw UnityException while no quest id is set; otherwise
    /// they read the current entry of questContainer.
    /// </summary>
    public StaticData.QuestState State
    {
        get
        {
            if (string.IsNullOrEmpty(currentQuestId) == true)
            {
                throw new UnityEngine.UnityException("MainQuestController.State] quest info was not initailized.");
            }
            return questContainer[currentQuestId].State;
        }
    }

    public string QuestId
    {
        get
        {
            if (string.IsNullOrEmpty(currentQuestId) == true)
            {
                throw new UnityEngine.UnityException("MainQuestController.QuestId] quest info was not initailized.");
            }
            return currentQuestId;
        }
    }

    public string CompletableStageId
    {
        get
        {
            if (string.IsNullOrEmpty(currentQuestId) == true)
            {
                throw new UnityEngine.UnityException("MainQuestController.CompletableStageId] quest info was not initailized.");
            }
            return questContainer[currentQuestId].QuestData.CommonCondition.CompletableStageId;
        }
    }

    public StageData.StageDifficultyType CompletableMinimumDifficulty
    {
        get
        {
            if (string.IsNullOrEmpty(currentQuestId) == true)
            {
                throw new UnityEngine.UnityException("MainQuestController.CompletableMinimumDifficulty] quest info was not initailized.");
            }
            return questContainer[currentQuestId].QuestData.CommonCondition.CompletableMinimumDifficulty;
        }
    }

    public StaticData.QuestData QuestData
    {
        get
        {
            if (string.IsNullOrEmpty(currentQuestId) == true)
            {
                throw new UnityEngine.UnityException("MainQuestController.QuestData] quest info was not initailized.");
            }
            return questContainer[currentQuestId].QuestData;
        }
    }

    public bool IsSet()
    {
        // True only when questContainer holds exactly one entry. It ignores currentQuestId, so an
        // empty container or one with extra entries reports not set.
        return (questContainer.Count == 1);
    }

    public void SetStartQuest()
    {
        // Expected to run on an empty container, after which IsSet reports true and every getter
        // resolves to the start quest.
        StaticData.QuestData questData = SingletonMonoBehaviour<StaticDataManager>.Instance.questInfo[startMainQuest];
        questContainer.Add(startMainQuest, new QuestInfo(questData, StaticData.QuestState.ACCEPTABLE));
        currentQuestId = startMainQuest;
    }

    public override void Clear()
    {
        base.Clear();
        // An empty id sends later calls into their "not set" branches, and UpdateState then adopts
        // the next quest id it receives as current.
        currentQuestId = string.Empty;
    }

    /// <summary>
    /// Moves on to the quest named by CompleteReward.NextQuestId when the character level falls
    /// inside that quest's inclusive accept range. For example, with AcceptMinLevel 10 and
    /// AcceptMaxLevel 20, level 20 switches and level 21 does not. On a switch, the finished entry
    /// is removed and the next one is added as ACCEPTABLE before currentQuestId moves to it.
    /// </summary>
    private void NextQuestChangeToAcceptable()
    {
        if (string.IsNullOrEmpty(currentQuestId) == true)
        {
            LogUtil.LogError("MainQuestController.NextQuextChangeToAcceptable] questInfo is null.");
            return;
        }

        StaticData.QuestData questData = questContainer[currentQuestId].QuestData;
        StaticData.QuestData nextQuest = SingletonMonoBehaviour<StaticDataManager>.Instance.questInfo[questData.CompleteReward.NextQuestId];

        // LV Limit
        int characterLv = (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level;

        if ((nextQuest.CommonCondition.AcceptMinLevel <= characterLv)
            && (characterLv <= nextQuest.CommonCondition.AcceptMaxLevel))
        {
            questContainer.Remove(currentQuestId);
            questContainer.Add(questData.CompleteReward.NextQuestId, new QuestInfo(nextQuest, StaticData.QuestState.ACCEPTABLE));
            currentQuestId = questData.CompleteReward.NextQuestId;
        }

        // After a switch, the new quest is ACCEPTABLE and the UI is refreshed. If the level
        // blocked the switch, the current quest is still COMPLETED and nothing is sent.
        if (questContainer[currentQuestId].State != StaticData.QuestState.COMPLETED)
        {
            SendQuestInfo();
        }
    }

    /// <summary>
    /// With no quest set, the base records the reported state, and the reported id becomes current;
    /// a COMPLETED report advances at once. With a quest already set, the reported state is not
    /// written here: only a satisfied complete condition promotes the entry to COMPLETABLE, and a
    /// COMPLETED report advances.
    /// </summary>
    public override void UpdateState(string questId, StaticData.QuestState state)
    {
        if (string.IsNullOrEmpty(currentQuestId) == true)
        {
            base.UpdateState(questId, state);
            currentQuestId = questId;

            if (state == StaticData.QuestState.COMPLETED)
            {
                NextQuestChangeToAcceptable();
            }
        }
        else
        {
            // The reported quest's own static data, used below to read its NextQuestId.
            StaticData.QuestData questData = SingletonMonoBehaviour<StaticDataManager>.Instance.questInfo[questId];

            // 일일 퀘스트 최종 서브퀘는 진행 불가로 Complete불가 체크 패스한다
            if ((questId != StaticData.Constants.DAILY_FINAL_SUB_QUEST)
            && (state != StaticData.QuestState.COMPLETABLE)
            && (state != StaticData.QuestState.COMPLETED))
            {
                // Assumes questId already has an entry in questContainer. The daily final sub
                // quest, and reports that are already COMPLETABLE or COMPLETED, skip this
                // promotion.
                if (questContainer[questId].CompleteCondition.IsConditionSatisfied() == true)
                {
                    questContainer[questId].State = StaticData.QuestState.COMPLETABLE;
                }
            }

            if (state == StaticData.QuestState.COMPLETED)
            {
                // If the reported quest's follow-up is already current, the advance has happened,
                // and returning here stops a second advance.
                if (questData.CompleteReward.NextQuestId == currentQuestId)
                {
                    return;
                }

                NextQuestChangeToAcceptable();
            }
        }
    }

    public override bool ObjectUpdated(QuestManager.ObjectType objectType, params object [] updatedData)
    {
        // The UI is refreshed only when the base reports that some condition changed.
        if (base.ObjectUpdated(objectType, updatedData) == true)
        {
            SendQuestInfo();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sends the accept request only for an ACCEPTABLE quest with the character level inside the
    /// inclusive accept range. Each failed check logs an error and returns without a request.
    /// </summary>
    public void Accept()
    {
        if (string.IsNullOrEmpty(currentQuestId) == true)
        {
            LogUtil.LogError("MainQuestController.Accept] quest information was not set.");
            return;
        }

        QuestInfo questInfo = questContainer[currentQuestId];
        if (questInfo.State != StaticData.QuestState.ACCEPTABLE)
        {
            LogUtil.LogError("MainQuestController.Accept] Quest state was not ACCEPTABLE.");
            return;
        }

        // 레벨 오류
        int characterLv = (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level;
        if ((characterLv < questInfo.QuestData.CommonCondition.AcceptMinLevel)
            || (questInfo.QuestData.CommonCondition.AcceptMaxLevel < characterLv))
        {
            LogUtil.LogError("Quest.Validator.Accept] Player level( " + characterLv + " ) was out of range to accept quest(" 
                            + questInfo.QuestData.Id + "). Level Condition " + questInfo.QuestData.CommonCondition.AcceptMinLevel 
                            + "~" + questInfo.QuestData.CommonCondition.AcceptMaxLevel);
            return;
        }

        // The server reply comes back as JSON to ResponseAccept.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/Accept", MessageData.Data("QuestId", questInfo.QuestData.Id, "QuestType", QuestCategory.MAIN), ResponseAccept);
    }

    /// <summary>
    /// Parses the reply first, then applies ACCEPTED only when the echoed quest id matches the
    /// current quest and the server status is ACCEPTED. On any mismatch it logs and leaves the
    /// local state unchanged.
    /// </summary>
    public void ResponseAccept(string data)
    {
        QuestStateModel response = JsonMapper.ToObject<QuestStateModel>(data);

        if (string.IsNullOrEmpty(currentQuestId) == true)
        {
            LogUtil.LogError("MainQuestController.ResponseAccept] quest information was not set.");
            return;
        }

        QuestInfo questInfo = questContainer[currentQuestId];
        if (questInfo.QuestData.Id != response.questId)
        {
            LogUtil.LogError("MainQuestController.ResponseAccept] Quest id was not equal.");
            return;
        }

        if (response.questStatus != (int)QuestState.ACCEPTED)
        {
            LogUtil.LogError("MainQuestController.ResponseAccept] Quest state was not accepted. Server state was " + ((StaticData.QuestState)response.questStatus).ToString());
            return;
        }

        questInfo.State = StaticData.QuestState.ACCEPTED;

        SendQuestInfo();
    }
    
    /// <summary>
    /// Requires questId to be the current quest and that quest to be COMPLETABLE. After marking it
    /// COMPLETED, the UI is refreshed only if NextQuestChangeToAcceptable switches to a follow-up
    /// quest.
    /// </summary>
    public void Complete(string questId)
    {
        if (string.IsNullOrEmpty(currentQuestId) == true)
        {
            LogUtil.LogError("MainQuestController.Complete] quest information was not set.");
            return;
        }

        QuestInfo questInfo = questContainer[currentQuestId];
        if (questInfo.QuestData.Id != questId)
        {
            LogUtil.LogError("MainQuestController.Complete] quest id was not equal.");
            return;
        }

        if (questInfo.State != StaticData.QuestState.COMPLETABLE)
        {
            LogUtil.LogError("MainQuestController.Complete] quest was not COMPLETABLE.");
            return;
        }

        questInfo.State = StaticData.QuestState.COMPLETED;

        NextQuestChangeToAcceptable();
    }

    /// <summary>
    /// Copies the current quest's data and state into a UI struct and hands it to whichever UI
    /// manager matches the loaded scene.
    /// </summary>
    public override void SendQuestInfo()
    {
        if (string.IsNullOrEmpty(currentQuestId) == true)
        {
            LogUtil.LogError("MainQuestController.SendMainQuestInfo] quest information was not set.");
            return;
        }

        QuestInfo questInfo = questContainer[currentQuestId];

        Stage.Quest.UIStruct.QuestInfo uiData = new Stage.Quest.UIStruct.QuestInfo();
        uiData.QuestData = questInfo.QuestData;
        uiData.State = questInfo.State;

        foreach (StaticData.Reward.Item item in uiData.QuestData.CompleteReward.Items)
        {
            SlotData slotData = new SlotData();
            slotData.ItemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[item.ItemId];
            slotData.StackCount = item.Count;
        }

        // ObjectList is filled only when the quest has completion conditions; otherwise it keeps
        // the struct's default.
        if (questInfo.CompleteCondition.IsEmpty() == false)
        {
            uiData.ObjectList = questInfo.GetUIConditionData();
        }

        // The UI receiver is chosen by the loaded scene name. In any other scene, the data is
        // built but not delivered.
        if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_LOBBY)
        {
            SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnGetMainQuestInfo(uiData);
        }

        if (Application.loadedLevelName == StaticData.StaticdataConstants.SELECT_STAGE)
        {
            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetMainQuestInfo(uiData);
        }
    }
}
