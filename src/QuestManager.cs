/*
 * Holds the daily quest list the server sends, keyed by quest id, and passes it to PlayerManager,
 * the lobby and shortcut UIs, and mission navigation. When a quest is completed it is first
 * checked locally, then sent to the server. The response updates the character, the inventory and
 * the quest state, and rechecks whether the final daily quest can now be completed. It also
 * derives the exp gained, which feeds the awakening ExpGain missions. Separately, it keeps
 * per-quest, per-event progress values cached in memory and saved to PlayerPrefs on every update.
 */
using System;
using System.Collections.Generic;

using KritikaMobile.Network;
using LitJson;
using StaticData;
using Lobby.Inventory;
using UnityEngine;
using KritikaMobile.Network.Model;
using Reward = StaticData.Reward;

public class QuestManager : SingletonMonoBehaviour<QuestManager>
{
    [HideInInspector]
    public PopupDailyQuest guideMissionCompletePopup;

    public delegate void UpdateNewMark();
    public event UpdateNewMark onUpdateNewMark;

    /// <summary>
    /// Rebuilt as a whole on each list response, and the same dictionary instance is handed to
    /// PlayerManager.InitDailyQuestList.
    /// </summary>
    protected Dictionary<string, QuestInfo> questContainer = new Dictionary<string, QuestInfo>();

    bool isNew = false;    

    /// <summary>
    /// Kinds of play events that quest conditions count.
    /// </summary>
    public enum ObjectType
    {
        KillNpc,
        Combo,
        StageClear,
        GambleOrMaking,
        WinOfArena,
        TimeAttack,
        Enchant,
    }

    // 조건 진행 값 (퀘스트 id + 이벤트 종류 -> 값 목록). 캐릭터마다 PlayerPrefs 에 남는다.
    private Dictionary<string, List<string>> savedQuestInfo;

    /// <summary>
    /// Loaded from PlayerPrefs on first access, or started empty when nothing was stored. Every
    /// later read and write goes through this cached instance.
    /// </summary>
    private Dictionary<string, List<string>> SavedQuestInfo
    {
        get
        {
            if (savedQuestInfo == null)
            {
                savedQuestInfo = PlayerPrefsManager.Instance.Get<Dictionary<string, List<string>>>(PlayerPrefsManager.SavedQuestInfo) ?? new Dictionary<string, List<string>>();
            }
            return savedQuestInfo;
        }
    }

    /// <summary>
    /// Quest id "Q1" with KillNpc gives the key "Q1:KillNpc", so one quest can keep separate values
    /// per event kind.
    /// </summary>
    private static string SaveKey(string questId, ObjectType objectType)
    {
        return questId + ":" + objectType.ToString();
    }

    /// <summary>
    /// The progress values saved for a quest condition, or defaultValues when none were saved.
    /// </summary>
    public List<string> GetSaveQuestInfo(string questId, ObjectType objectType, List<string> defaultValues)
    {
        List<string> values;
        if (SavedQuestInfo.TryGetValue(SaveKey(questId, objectType), out values))
        {
            // Returns a copy, so a caller's edits do not reach the cache until it passes them back
            // through UpdateSaveQuestInfo. The default list is returned as it was given.
            return new List<string>(values);
        }
        return defaultValues;
    }

    public void UpdateSaveQuestInfo(string questId, ObjectType objectType, List<string> values)
    {
        // A copy is stored, and the whole dictionary is written to PlayerPrefs on each call.
        SavedQuestInfo[SaveKey(questId, objectType)] = new List<string>(values);
        PlayerPrefsManager.Instance.Set(PlayerPrefsManager.SavedQuestInfo, SavedQuestInfo);
    }

    public override void Init()
    {
        // The manager outlives scene loads, including the stage-select load started from a direct
        // join.
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
    }

    public void RequestDailyQuestList()
    {
        // Both requests hit the same endpoint and differ only in the handler. This one also
        // rechecks the final quest and pushes the list to the UIs.
        NetworkManager.Instance.RequestAuto("Quest/DailyQuests", MessageData.Data(), OnDailyQuestList);
    }

    public void RefreshDailyQuestList()
    {
        NetworkManager.Instance.RequestAuto("Quest/DailyQuests", MessageData.Data(), OnRefreshDailyQuestList);
    }

    private void setQuestContainer(string data)
    {
        // Clearing first drops quests missing from the new list. Dictionary.Add throws if the
        // response repeats a quest id.
        questContainer.Clear();

        List<QuestStateModel> questlist = JsonMapper.ToObject<List<QuestStateModel>>(data);

        // 받아온 퀘스트 리스트를 처리한다.
        foreach (QuestStateModel questStateModel in questlist)
        {
            QuestData questData = StaticDataManager.Instance.questInfo[questStateModel.questId];

            questContainer.Add(questStateModel.questId, new QuestInfo(questData, questStateModel));
        }
    }

    private void OnRefreshDailyQuestList(string data)
    {
        setQuestContainer(data);

        // The refresh path skips the final-quest recheck and the UI push, and passes true to
        // navigation.
        PlayerManager.Instance.InitDailyQuestList(questContainer);
        MissionNavigationMananger.Instance.OnRefreshDailyMissionData(true);
    }

    private void OnDailyQuestList(string data)
    {
        setQuestContainer(data);

        // The final quest is settled before the UI is fed, so the pushed list already shows it as
        // completable.
        UpdateDailyFinalQuestState();

        // send questData to UI
        SendDailyQuestListToUI();

        // update player daily quest list
        PlayerManager.Instance.InitDailyQuestList(questContainer);
        MissionNavigationMananger.Instance.OnRefreshDailyMissionData(false);
    }

    private void UpdateDailyFinalQuestState()
    {
        // update final quest state
        if (questContainer.ContainsKey(Constants.DAILY_FINAL_SUB_QUEST))
        {
            QuestInfo finalQuestInfo = questContainer[Constants.DAILY_FINAL_SUB_QUEST];
            // A completed final quest is never recounted.
            if (finalQuestInfo.questState == QuestState.COMPLETED)
                return;

            int completeQuestCount = 0;
            foreach (QuestInfo questInfo in questContainer.Values)
            {
                if (questInfo.questData.Id.Equals(Constants.DAILY_FINAL_SUB_QUEST)) // final quest 제외
                    continue;

                if (questInfo.questState == QuestState.COMPLETED)
                    completeQuestCount++;
            }

            // The final quest is left out of both counts. With 5 quests, including the final one,
            // and 3 completed, the ratio is 3/4 = 0.75. With only the final quest present the
            // ratio is 0/0, which is NaN, so the comparison fails and the state stays.
            float questRatio = ((float)completeQuestCount / (float)(questContainer.Count - 1));
            if (questRatio >= finalQuestInfo.questData.CommonCondition.CompletableQuestRatio)
            {
                // The state is only ever raised here, never lowered.
                finalQuestInfo.questState = QuestState.COMPLETABLE;
                if (ShortCutController.IsInit)
                    ShortCutController.Instance.ChangeFinalDailyQuestStateToCompletable();

                if (UILobbyManager.IsInit)
                {
                    UILobbyManager.Instance.UI_ChangeFinalDailyQuestStateToCompletable();
                }

                if (guideMissionCompletePopup != null && guideMissionCompletePopup.gameObject.activeSelf)
                {
                    guideMissionCompletePopup.OnSetDataChangeFinalDailyQuest();
                }
            }
        }
    }

    public void SendDailyQuestListToUI()
    {
        // No list is built when none of the three receivers exists.
        if (!(UILobbyManager.IsInit || ShortCutController.IsInit || guideMissionCompletePopup != null))
            return;

        List<Stage.Quest.UIStruct.QuestInfo> dailyQuests = new List<Stage.Quest.UIStruct.QuestInfo>();
        foreach (QuestInfo data in questContainer.Values)
        {
            Stage.Quest.UIStruct.QuestInfo tmpQuestInfo = new Stage.Quest.UIStruct.QuestInfo();

            tmpQuestInfo.QuestData = data.questData;
            tmpQuestInfo.State = data.questState;

            tmpQuestInfo.RewardItemInfo = new List<SlotData>();
            // Each reward resolves against the static item table into a SlotData carrying its
            // count.
            foreach (Reward.Item itemInfo in data.questData.CompleteReward.Items)
            {
                ItemData tmpItemData = StaticDataManager.Instance.itemInfo[itemInfo.ItemId];
                SlotData tmpReward = new SlotData();
                tmpReward.itemData = tmpItemData;
                tmpReward.StackCount = itemInfo.Count;

                tmpQuestInfo.RewardItemInfo.Add(tmpReward);
            }

            // The UI entry shares the same state model object as the container entry.
            tmpQuestInfo.QuestStateModel = data.questStateModel;

            dailyQuests.Add(tmpQuestInfo);
        }

        if (UILobbyManager.IsInit)
        {
            UILobbyManager.Instance.UI_ResultDailyQuestList(UILobbyManager.ErrorType.Success, dailyQuests);
        }
        if (ShortCutController.IsInit)
        {
            ShortCutController.Instance.ResultDailyQuestList(dailyQuests);
        }
        if (guideMissionCompletePopup != null && guideMissionCompletePopup.gameObject.activeSelf == true)
        {
            guideMissionCompletePopup.OnSetData(dailyQuests);
        }

    }

    public void Complete(string questId, QuestCategory category)
    {
        // Unknown or not-yet-completable quests send no request.
        if (questContainer.ContainsKey(questId) == false || questContainer[questId].IsCompletable() == false)
            return;

        // set prevExp 
        AccountManager.Instance.prevExp = (int)AccountManager.Instance.exp;
        PlayerManager.Instance.prevExp = PlayerManager.Instance.exp;

        // call packet
        NetworkManager.Instance.RequestAuto("Quest/Complete", MessageData.Data("QuestId", questId), (response) => ResponseComplete(questId, response));
    }
    private void ResponseComplete(string questId, string data)
    {
        // An empty response stops all handling, so nothing below runs and the quest stays as it
        // was.
        if (string.IsNullOrEmpty(data))
            return;

        QuestCompleteModel achievementResult = JsonMapper.ToObject<QuestCompleteModel>(data);
        QuestData questData = StaticDataManager.Instance.questInfo[questId];

        PlayerManager.Instance.UpdateCharacterInfo(achievementResult.updatedCharacterInfo);
        PlayerManager.Instance.UpdateStageLicense(achievementResult.updatedCharacterInfo);
        AccountManager.Instance.Cash = achievementResult.updatedCharacterInfo.cash;
        AccountManager.Instance.UpdateAccountLevel(achievementResult.accountModel);

        InventoryManager.Instance.UpdateInventory(achievementResult.updatedCharacterInfo.inventorySlotSize, achievementResult.updatedCharacterInfo.socketCount, achievementResult.updatedCharacterInfo.inventorySocketSlotSize, achievementResult.addedItemList, achievementResult.updatedCharacterInfo.itemSlots);
        // Added items are applied a second time to the stage buff tab.
        InventoryManager.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, achievementResult.addedItemList, true);

        if (questContainer.ContainsKey(questId))
        {
            QuestInfo tmpQuestInfo = questContainer[questId];
            tmpQuestInfo.questState = QuestState.COMPLETED;
            // 완료 데이터 만들어서 주기 
            PlayerManager.Instance.dailyQuestList.Find(obj => obj.QuestData.Id == questId).State = tmpQuestInfo.questState;
            // Only one receiver gets the result: the popup if it is open, otherwise the shortcut
            // UI, otherwise the lobby.
            if (guideMissionCompletePopup != null && guideMissionCompletePopup.gameObject.activeSelf)
            {
                SendDailyQuestListToUI();
                PlayerInfoController.Instance.UpdateAll();
            }
            else if (ShortCutController.IsInit)
            {
                ShortCutController.Instance.ResultDailyQuestGetReward(questId, achievementResult);
            }
            else if (UILobbyManager.IsInit)
            {
                UILobbyManager.Instance.UI_ResultDailyQuestGetReward(UILobbyManager.ErrorType.Success, questId);
            }
        }
        // This completion may lift the completed ratio over the final quest's threshold.
        UpdateDailyFinalQuestState();

        if (achievementResult.addedItemList != null)
        {
            // One analytics event is sent per static reward item, and only when the response
            // listed added items.
            foreach (Reward.Item rewardItem in questData.CompleteReward.Items)
            {
                GoogleAnalytics.Instance.TrackItemGetInfo(rewardItem.ItemId, rewardItem.Count, "/Lobby", "Item-Quest");
            }
        }

        if (UILobbyManager.IsInit && PlayerManager.Instance.CheckPlayerLevelUp() == true)
        {
            UILobbyManager.Instance.UI_OnLevelUp();
            UILobbyManager.Instance.ReupdateNewMarks();
            TutorialManager.Instance.OnEnterLobby();
        }

        if (onUpdateNewMark != null)
            onUpdateNewMark();

        // 가방이 넘처서 받지 못한 아이템 메시지 띄우기.
        if (achievementResult.overflowItemIdList.IsNullOrEmpty() == false)
            UISystemMessage.UI_OnSetOverflowItemList("Root Panel", achievementResult.overflowItemIdList);

        //update DailyAwakening
        {
            int gainExp, awakenMaxExp;
            // At maximum level the gain is measured on account exp. Character exp still missing up
            // to the table entry at MAXIMUM_LEVEL - 2 is added when it is positive and a previous
            // value exists. For example, an entry of 1000 with prevExp 900 adds 100.
            if (PlayerManager.Instance.currentCharacterInfo.level >= Constants.MAXIMUM_LEVEL)
            {
                gainExp = (int)AccountManager.Instance.exp - AccountManager.Instance.prevExp;

                int additionalAccountLevelExpPoint = StaticDataManager.Instance.expTable.ExpTableList[Constants.MAXIMUM_LEVEL - 2] - PlayerManager.Instance.prevExp;

                if (additionalAccountLevelExpPoint > 0 && PlayerManager.Instance.prevExp != 0)
                {
                    gainExp += additionalAccountLevelExpPoint;
                }

                // The table index is the level minus 2, floored at 0, so level 5 reads index 3 and
                // levels 1 and 2 read index 0.
                int accountLevel = ((int)AccountManager.Instance.level - 2) <= 0 ? 0 : ((int)AccountManager.Instance.level - 2);

                awakenMaxExp = StaticDataManager.Instance.accountExpTable.ExpTableList[accountLevel];
            }
            else
            {
                gainExp = achievementResult.updatedCharacterInfo.exp - PlayerManager.Instance.prevExp;
                int level = PlayerManager.Instance.level - 2 <= 0 ? 0 : PlayerManager.Instance.level - 2;
                awakenMaxExp = StaticDataManager.Instance.expTable.ExpTableList[level];
            }
            if (awakenMaxExp <= 0)
                awakenMaxExp = 0;

            // A negative difference is offset by the table value. For example, prevExp 900, new
            // exp 100 and a table value of 1000 give -800 + 1000 = 200.
            if (gainExp < 0)
                gainExp += awakenMaxExp;

            PlayerManager.Instance.UpdateAwakeningMissionList(StaticData.AwakenMission.Condition.ConditionType.ExpGain, gainExp);
        }

        // Runs the system message display as a coroutine on this manager.
        StartCoroutine(SystemManager.Instance.ShowSystemMessage());
    }

    public void RequestDailyQuestDirectJoin(Stage.Quest.UIStruct.QuestInfo questInfo, Stage.Quest.UIStruct.ConditionType conditionType)
    {
        string questId = questInfo.QuestData.Id;
        if (questContainer.ContainsKey(questId))
        {
            QuestData questData = questContainer[questId].questData;

            // Cleared first so the flag from an earlier join does not carry over.
            PlayerManager.Instance.IsQuestDayDungeon = false;

            // 일일 스테이지
            if (conditionType == Stage.Quest.UIStruct.ConditionType.DailyStage)
            {
                PlayerManager.Instance.IsQuestDayDungeon = true;
                PlayerPrefsManager.Instance.SetString("SelectedStageId", questData.CommonCondition.CompletableStageId);
                PlayerPrefsManager.Instance.SetInt("SelectedStageDifficulty", (int)questData.CommonCondition.CompletableMinimumDifficulty);
            }
            else if (questInfo.QuestData.CommonCondition.CompletableStageId == string.Empty)
            {
                PlayerManager.Instance.IsQuestRepeatClear = true;

                // 기존 콘텐츠 던전 값 삭제
                if (PlayerPrefsManager.Instance.GetString("SelectedStageId").Contains("Daily_St"))
                {
                    PlayerPrefsManager.Instance.SetString("SelectedStageId", string.Empty);
                }
            }
            else
            {
                PlayerPrefsManager.Instance.SetString("SelectedStageId", questData.CommonCondition.CompletableStageId);
                PlayerPrefsManager.Instance.SetInt("SelectedStageDifficulty", (int)questData.CommonCondition.CompletableMinimumDifficulty);
                PlayerManager.Instance.IsQuestStage = true;
            }

            // The scene loads only when the quest is in the container.
            LoadSelectStage();
        }
    }

    public void OnStartLobby()
    {
        UILobbyManager.DailyQuestStatus dailyQuestStatus;

        if (isNew)
        {
            dailyQuestStatus = UILobbyManager.DailyQuestStatus.New;
        }
        else
        {
            bool allCompleted = true;
            bool existsCompletable = false;
            // A completable quest ends the loop, and allCompleted is already false by then. An
            // empty container counts as all completed.
            foreach (QuestInfo tmp in questContainer.Values)
            {
                if (tmp.questState != QuestState.COMPLETED)
                    allCompleted = false;
                if (tmp.questState == QuestState.COMPLETABLE)
                {
                    existsCompletable = true;
                    break;
                }
            }

            if (allCompleted)
                dailyQuestStatus = UILobbyManager.DailyQuestStatus.AllCompleted;
            else if (existsCompletable)
                dailyQuestStatus = UILobbyManager.DailyQuestStatus.Completable;
            else
                dailyQuestStatus = UILobbyManager.DailyQuestStatus.Working;
        }
    }

    private void LoadSelectStage()
    {
        SceneLoader.Load(StaticdataConstants.SELECT_STAGE, null, true);
    }
}
