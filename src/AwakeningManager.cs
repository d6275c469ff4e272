/*
 * A lobby singleton that persists across scenes fetches awakening and super-awakening mission
 * lists from the server, keeps them in one dictionary keyed by quest id, and handles the responses
 * for completing one mission or all of them. Each request goes through NetworkManager.RequestAuto
 * with a callback. Each callback parses the JSON with LitJson, replaces the container entries of
 * the mission types it reloads, and pushes the container to PlayerManager before refreshing new
 * marks, popups and mission navigation. Both list families write the shared _status and
 * _missionCount, so whichever list arrived last decides them; only the next-start times are kept
 * apart. Completing a single mission is checked against the container, so a list must be loaded
 * before RequestAwakeningMissionComplete can send anything.
 */
using System.Collections.Generic;
using UnityEngine;
using Lobby;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Random = UnityEngine.Random;
using System;

public class AwakeningManager : SingletonMonoBehaviour<AwakeningManager>
{
	/// <summary>
	/// Keeps this GameObject alive across scene loads, so the mission container and start times
	/// survive a scene change.
	/// </summary>
	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Parsed from the status string of the most recent list response, whether that was the
	/// awakening or the super-awakening list.
	/// </summary>
	public AwakenMissionListStatus status { get { return _status; } }
    public int missionCount { get { return _missionCount; } }
    /// <summary>
    /// Set only from awakening list responses. OnResponseAwakeningNextStartTime treats a value
    /// above zero as "no new mark" when it decides the awakening new mark.
    /// </summary>
    public long nextMissionStart { get { return _nextMissionStart; } }
    /// <summary>
    /// Set only from super-awakening list responses and reset by OnCharacterSelect; nothing else in
    /// this class reads it.
    /// </summary>
    public long superAwakenNextMissionStart { get { return _superAwakenNextMissionStart; } }

    protected AwakenMissionListStatus _status;
    protected int _missionCount;
    protected long _nextMissionStart;
    protected long _superAwakenNextMissionStart;

    /// <summary>
    /// Holds the entries of all four mission types together, keyed by quest id. Each list refresh
    /// clears only the two types it reloads, so the other family's entries stay in place.
    /// </summary>
    protected Dictionary<string, AwakeningMissionInfo> _missionContainer = new Dictionary<string, AwakeningMissionInfo>();

    /// <summary>
    /// Copies only the cash balance from a completion response; only the single-mission completion
    /// path calls it.
    /// </summary>
    private void UpdateAccount(QuestCompleteModel questCompleteModel)
    {            
        SingletonMonoBehaviour<AccountManager>.Instance.Cash = questCompleteModel.accountModel.cash;
    }

    /// <summary>
    /// Replaces the character info, then looks up ClassData again by the returned class type's
    /// name, so the player's class data follows the class type sent by the server.
    /// </summary>
    private void UpdateCharacter(QuestCompleteModel questCompleteModel)
    {            
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(questCompleteModel.updatedCharacterInfo);
        SingletonMonoBehaviour<PlayerManager>.Instance.Player.ClassData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[questCompleteModel.updatedCharacterInfo.classType.ToString()];
    }

    private void UpdateInventory(QuestCompleteModel questCompleteModel)
    {
        // Passes the slot sizes, socket data, inventory and item slots from the updated character
        // info straight to InventoryManager.
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(questCompleteModel.updatedCharacterInfo.inventorySlotSize, questCompleteModel.updatedCharacterInfo.socketCount, questCompleteModel.updatedCharacterInfo.inventorySocketSlotSize, questCompleteModel.updatedCharacterInfo.inventory, questCompleteModel.updatedCharacterInfo.itemSlots);
    }

    /// <summary>
    /// Reports the reward items listed in static data for the quest, not the items carried in the
    /// response, and does so only when the response includes an inventory.
    /// </summary>
    private void TrackGoogleAnalytics(string questId, QuestCompleteModel questCompleteModel)
    {
        StaticData.AwakenMissionData mData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.awakenMissionData[questId];

        if (questCompleteModel.updatedCharacterInfo.inventory != null)
        {
            foreach (var reward in mData.RewardItemList)
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.TrackItemGetInfo(reward.ItemId, reward.Count, "/Lobby", "Item-Quest");
            }
        }
    }

    /// <summary>
    /// With isListForNewMark true, the response only recalculates the awakening new mark and does
    /// not open the popup; otherwise it rebuilds the list UI and shows the popup.
    /// </summary>
    public void RequestAwakeningMissionList(bool isListForNewMark = false)
    {
        if(isListForNewMark)
        {
            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/AwakenMission", MessageData.Data(), OnResponseAwakeningNextStartTime);
        }
        else
        {
            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/AwakenMission", MessageData.Data(), OnResponseAwakeningMissionList);
        }
    }

    /// <summary>
    /// The new-mark path hands the response straight to setSuperAwakenMissionData, which already
    /// updates the super-awaken new mark. The other path also builds the list UI and opens the
    /// popup.
    /// </summary>
    public void RequestSuperAwakeningMissionList(bool isListForNewMark = false)
    {
        if(isListForNewMark)
        {
            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/SuperAwakenMission", MessageData.Data(), setSuperAwakenMissionData);
        }
        else
        {
            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/SuperAwakenMission", MessageData.Data(), OnResponseSuperAwakeningMissionList);
        }
    }

    /// <summary>
    /// Reloads the awakening data and notifies mission navigation without building the list UI or
    /// opening the popup.
    /// </summary>
    public void RefreshAwakeningMissionList()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/AwakenMission", MessageData.Data(), OnRefreshAwakeningMissionList);
    }

    /// <summary>
    /// Sends nothing when the quest is not in the container, or when it is not completable and cash
    /// was not chosen. For example, a loaded but incomplete quest is sent only with completeByCash
    /// true.
    /// </summary>
    public void RequestAwakeningMissionComplete(string questId, bool completeByCash = false)
    {
        if(_missionContainer.ContainsKey(questId) == false || (_missionContainer[questId].IsCompletable() == false && completeByCash == false))
        {
            return;
        }

        // The lambda captures questId because the response callback receives only the data string.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/Complete", MessageData.Data("QuestId", questId, "CompleteByCash", completeByCash)
    	, (data) => { OnResponseAwakeningMissionComplete(questId, data); });
    }

    /// <summary>
    /// Uses the same endpoint as RequestAwakeningMissionCompleteAll but routes the response to
    /// OnResponseAwakenCharacter, which passes the new class type to the popups instead of
    /// switching the popup tab or starting a tutorial.
    /// </summary>
    public void RequestAwakenCharacter()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/Complete/All/AwakenMission", MessageData.Data(), OnResponseAwakenCharacter, OnResponseAwakeningMissionCompleteAllError);
    }

    public void RequestSuperAwakenCharacter()
    {
        // Super-awakening counterpart of RequestAwakenCharacter; it shares the same response and
        // error handlers.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/Complete/All/SuperAwakenMission", MessageData.Data(), OnResponseAwakenCharacter, OnResponseAwakeningMissionCompleteAllError);
    }

    public void RequestAwakeningMissionCompleteAll()
    {
		// The response switches the popup tab and logs analytics; this call does not rebuild the
		// mission list.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/Complete/All/AwakenMission", MessageData.Data(), OnResponseAwakeningMissionCompleteAll, OnResponseAwakeningMissionCompleteAllError);
    }

    public void RequestSuperAwakeningMissionCompleteAll()
    {
		// Shares its response handler with the awakening variant, which branches on the returned
		// class type rather than on which request was made.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Quest/Complete/All/SuperAwakenMission", MessageData.Data(), OnResponseAwakeningMissionCompleteAll, OnResponseAwakeningMissionCompleteAllError);
    }

    private void OnRefreshAwakeningMissionList(string data)
    {
        setAwakenMissionData(data);
        SingletonMonoBehaviour<MissionNavigationMananger>.Instance.OnRefreshAwakenMissionData();
    }

    /// <summary>
    /// The data is set first so that the UI builder and navigation read the freshly loaded
    /// container.
    /// </summary>
    private void OnResponseAwakeningMissionList(string data)
    {
        setAwakenMissionData(data);
        UpdateUIRequestAwakeningMissionList();
        SingletonMonoBehaviour<MissionNavigationMananger>.Instance.OnRefreshAwakenMissionData();
    }

    private void OnResponseSuperAwakeningMissionList(string data)
    {
        setSuperAwakenMissionData(data);
        // The UI builder lists every entry in the container, so the awakening entries still held
        // are shown alongside the super-awakening ones.
        UpdateUIRequestAwakeningMissionList();
        SingletonMonoBehaviour<MissionNavigationMananger>.Instance.OnRefreshAwakenMissionData();
    }

    /// <summary>
    /// Removes both awakening types, parses the response and adds one entry per listed quest,
    /// pairing it with its static data. Super-awakening entries are left untouched. The container
    /// is handed to PlayerManager at the end.
    /// </summary>
    private void setAwakenMissionData(string data)
    {
        clearMissionContainer(StaticData.AwakenMissionData.MissionType.Awakening);
        clearMissionContainer(StaticData.AwakenMissionData.MissionType.AwakeningPoint);

        AwakenMissionListModel awakenMissionListModel = LitJson.JsonMapper.ToObject<AwakenMissionListModel>(data);

        // Enum.Parse is case-sensitive and throws if the status string matches no
        // AwakenMissionListStatus member name.
        _status = (AwakenMissionListStatus)Enum.Parse(typeof(AwakenMissionListStatus), awakenMissionListModel.status);
        _missionCount = awakenMissionListModel.missionCount;
        _nextMissionStart = awakenMissionListModel.nextMissionStart;

        foreach (QuestStateModel questState in awakenMissionListModel.missionList)
        {
            StaticData.AwakenMissionData data1 = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.awakenMissionData[questState.questId];

            // The two awakening types were just cleared, so this mainly skips a quest id that
            // appears again in the same response; the first state received for that id is kept.
            if (_missionContainer.ContainsKey(questState.questId) == false)
            {
                _missionContainer.Add(questState.questId, new AwakeningMissionInfo(data1, questState));
            }
        }

        SingletonMonoBehaviour<PlayerManager>.Instance.InitAwakeningMissionList(_missionContainer);
    }

    /// <summary>
    /// Reloads the super-awakening entries like setAwakenMissionData and also sets the super-awaken
    /// new mark. The mark is TRUE when any listed mission is COMPLETABLE and FALSE otherwise.
    /// </summary>
    private void setSuperAwakenMissionData(string data)
    {
        bool isNew = false;
        clearMissionContainer(StaticData.AwakenMissionData.MissionType.SuperAwakening);
        clearMissionContainer(StaticData.AwakenMissionData.MissionType.SuperAwakeningPoint);

        SuperAwakenMissionListModel superAwakenMissionListModel = LitJson.JsonMapper.ToObject<SuperAwakenMissionListModel>(data);

        // Writes the same _status and _missionCount fields as the awakening list, overwriting
        // whatever that list last stored.
        _status = (AwakenMissionListStatus)Enum.Parse(typeof(AwakenMissionListStatus), superAwakenMissionListModel.status);
        _missionCount = superAwakenMissionListModel.missionCount;
        _superAwakenNextMissionStart = superAwakenMissionListModel.nextMissionStart;

        // With a null or empty list, no super-awakening entries are added and the new mark ends up
        // FALSE.
        if (!superAwakenMissionListModel.missionList.IsNullOrEmpty())
        {
            foreach (QuestStateModel questState in superAwakenMissionListModel.missionList)
            {
                StaticData.AwakenMissionData missionData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.superAwakenMissionData[questState.questId];

                // For these three condition kinds, only the first condition is checked, and the
                // quest count is overwritten with the condition's CountTotal before the entry is
                // built. For example, a GemCrafting total of 3 makes the count 3 whatever the
                // server sent.
                if (missionData.CompleteCondition[0] is StaticData.AwakenMission.Condition.GemCrafting)
                {
                    StaticData.AwakenMission.Condition.GemCrafting task = missionData.CompleteCondition[0] as StaticData.AwakenMission.Condition.GemCrafting;
                    questState.count = task.CountTotal();
                }
                else if (missionData.CompleteCondition[0] is StaticData.AwakenMission.Condition.AwakenSkillLevelup)
                {
                    StaticData.AwakenMission.Condition.AwakenSkillLevelup task = missionData.CompleteCondition[0] as StaticData.AwakenMission.Condition.AwakenSkillLevelup;
                    questState.count = task.CountTotal();
                }
                else if (missionData.CompleteCondition[0] is StaticData.AwakenMission.Condition.EquipExSuperiorLevel)
                {
                    StaticData.AwakenMission.Condition.EquipExSuperiorLevel task = missionData.CompleteCondition[0] as StaticData.AwakenMission.Condition.EquipExSuperiorLevel;
                    questState.count = task.CountTotal();
                }

                if (_missionContainer.ContainsKey(questState.questId) == false)
                {
                    _missionContainer.Add(questState.questId, new AwakeningMissionInfo(missionData, questState));
                }

                // This reads the stored entry, which for a repeated id is the first one added, not
                // necessarily the current questState.
                if (_missionContainer[questState.questId].questState == StaticData.QuestState.COMPLETABLE)
                {
                    isNew = true;
                }
            }
        }

        SingletonMonoBehaviour<PlayerManager>.Instance.InitAwakeningMissionList(_missionContainer);
        SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSuperAwakenQuest = isNew ? PlayerManager.NewMarkState.TRUE : PlayerManager.NewMarkState.FALSE;
        // UILobbyManager may not be initialised outside the lobby, so the mark refresh is skipped
        // then.
        if(SingletonMonoBehaviour<UILobbyManager>.IsInit)
        {
            SingletonMonoBehaviour<UILobbyManager>.Instance.ReupdateNewMarks();
        }
    }

    /// <summary>
    /// Reloads the awakening entries like setAwakenMissionData, then works out the awakening new
    /// mark, refreshes the lobby and shortcut marks, and only then hands the container to
    /// PlayerManager.
    /// </summary>
    void OnResponseAwakeningNextStartTime(string data)
    {
        clearMissionContainer(StaticData.AwakenMissionData.MissionType.Awakening);
        clearMissionContainer(StaticData.AwakenMissionData.MissionType.AwakeningPoint);

        AwakenMissionListModel awakenMissionListModel = LitJson.JsonMapper.ToObject<AwakenMissionListModel>(data);

        _status = (AwakenMissionListStatus)Enum.Parse(typeof(AwakenMissionListStatus), awakenMissionListModel.status);
        _missionCount = awakenMissionListModel.missionCount;
        _nextMissionStart = awakenMissionListModel.nextMissionStart;

        bool isNewQuestMember = false;

        foreach (QuestStateModel questState in awakenMissionListModel.missionList)
        {
            StaticData.AwakenMissionData missionData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.awakenMissionData[questState.questId];

            if (_missionContainer.ContainsKey(questState.questId) == false)
            {
                _missionContainer.Add(questState.questId, new AwakeningMissionInfo(missionData, questState));
            }

            // Any completable mission sets the mark to TRUE at once and records that this response
            // had one.
            if (_missionContainer[questState.questId].questState == StaticData.QuestState.COMPLETABLE)
            {
                isNewQuestMember = true;
                SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest = PlayerManager.NewMarkState.TRUE;
            }
        }

        // NONE means no completable mission was found and no mark was set before; the start time
        // then decides. For example, nextMissionStart 0 gives TRUE and 5000 gives FALSE.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest == PlayerManager.NewMarkState.NONE)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest = _nextMissionStart > 0 ? PlayerManager.NewMarkState.FALSE : PlayerManager.NewMarkState.TRUE;
        }
        else if (SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest == PlayerManager.NewMarkState.TRUE
                && isNewQuestMember == false)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest = PlayerManager.NewMarkState.FALSE;
        }

        // Until the awakening quest button has been clicked, this replaces everything decided
        // above with the start-time rule alone. A completable mission with nextMissionStart above
        // zero therefore still ends as FALSE.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.IsAwakenQuestButtonClicked == false)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest = (_nextMissionStart > 0) ? PlayerManager.NewMarkState.FALSE : PlayerManager.NewMarkState.TRUE;
        }

        if(SingletonMonoBehaviour<UILobbyManager>.IsInit)
        {
            SingletonMonoBehaviour<UILobbyManager>.Instance.ReupdateNewMarks();
        }

        // The shortcut controller is only refreshed when it has been initialised.
        if(SingletonMonoBehaviour<ShortCutController>.IsInit)
        {
            SingletonMonoBehaviour<ShortCutController>.Instance.OnUpdateNewAwakeningMark();
        }
        SingletonMonoBehaviour<PlayerManager>.Instance.InitAwakeningMissionList(_missionContainer);
    }

    /// <summary>
    /// An empty response returns before any local state changes. Otherwise the quest is looked up
    /// in the awakening static table first and in the super-awakening table second.
    /// </summary>
    private void OnResponseAwakeningMissionComplete(string questId, string data)
    {
        if(string.IsNullOrEmpty(data))
        {
            return;
        }
        QuestCompleteModel questCompleteModel = LitJson.JsonMapper.ToObject<QuestCompleteModel>(data);
        
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();

        StaticData.AwakenMissionData awakenMissionData = null;
        if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.awakenMissionData.ContainKey(questId))
            awakenMissionData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.awakenMissionData[questId];
        else if(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.superAwakenMissionData.ContainKey(questId))
            awakenMissionData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.superAwakenMissionData[questId];

        // The point types add the response's missionCount to the action; for example, missionCount
        // 3 is logged as "COMPLETE-3".
        if (awakenMissionData.Type == StaticData.AwakenMissionData.MissionType.Awakening)
        {
            SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "Awaken", "COMPLETE", questId);
        }
        else if (awakenMissionData.Type == StaticData.AwakenMissionData.MissionType.AwakeningPoint)
        {
            SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "Awaken-Point", "COMPLETE-" + questCompleteModel.missionCount, questId);
        }
        else if (awakenMissionData.Type == StaticData.AwakenMissionData.MissionType.SuperAwakening)
        {
            SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "SuperAwaken", "COMPLETE", questId);
        }
        else if (awakenMissionData.Type == StaticData.AwakenMissionData.MissionType.SuperAwakeningPoint)
        {
            SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "SuperAwaken-Point", "COMPLETE-" + questCompleteModel.missionCount, questId);
        }
        // Marks the stored entry complete, then works out the super-awaken mark again. isNew can
        // become true only when the completed quest is a SuperAwakeningPoint one and another
        // SuperAwakeningPoint entry is still COMPLETABLE. Completing any other type therefore sets
        // the super-awaken mark to FALSE.
        if (_missionContainer.ContainsKey(questId))
        {
            AwakeningMissionInfo missionInfo = _missionContainer[questId];
            missionInfo.Complete();
            bool isNew = false;
            if(awakenMissionData.Type == StaticData.AwakenMissionData.MissionType.SuperAwakeningPoint)
            {
                foreach(AwakeningMissionInfo info in _missionContainer.Values)
                {
                    if(info.missionType == StaticData.AwakenMissionData.MissionType.SuperAwakeningPoint
                        && info.questState == StaticData.QuestState.COMPLETABLE)
                    {
                        isNew = true;
                    }
                }
            }
            SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSuperAwakenQuest = (isNew ? PlayerManager.NewMarkState.TRUE : PlayerManager.NewMarkState.FALSE);
            if(SingletonMonoBehaviour<UILobbyManager>.IsInit)
            {
                SingletonMonoBehaviour<UILobbyManager>.Instance.ReupdateNewMarks();
            }
        }

        // Only cash and inventory are refreshed on this path; the character info is not, unlike
        // the bulk handlers.
        UpdateAccount(questCompleteModel);
        UpdateInventory(questCompleteModel);

        // Updates the popups and the PlayerManager list before navigation is told to refresh.
        UpdateUIRequestAwakeningMissionComplete(questId, questCompleteModel);

        SingletonMonoBehaviour<MissionNavigationMananger>.Instance.OnRefreshAwakenMissionData();
    }
    /// <summary>
    /// Parses the response without an empty check, updates the character and inventory, refreshes
    /// the guide mission and registers a local push for the returned nextMissionStart.
    /// </summary>
    private void OnResponseAwakeningMissionCompleteAll(string data)
    {
        QuestCompleteModel questCompleteModel = LitJson.JsonMapper.ToObject<QuestCompleteModel>(data);

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();

        UpdateCharacter(questCompleteModel);
        UpdateInventory(questCompleteModel);

        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateGuideMission();

        SingletonMonoBehaviour<LocalPushManager>.Instance.RegisterAwakeningMission(questCompleteModel.nextMissionStart);
                        
        // A class type whose name contains SUPER_AWAKEN switches the popup to the super-awaken
        // point tab. Otherwise the awaken point tab is chosen and the awaken point tutorial is
        // started.
        if (questCompleteModel.updatedCharacterInfo.classType.ToString().Contains(StaticData.Constants.SUPER_AWAKEN))
        {
            PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.SuperAwakenPoint;
            // A negative missionCount is logged as a full awakening; zero or more is logged as a
            // point completion with the count added, for example "COMPLETE-ALL-2".
            if (questCompleteModel.missionCount < 0)
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "SuperAwaken", "COMPLETE-ALL");
            }
            else
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "SuperAwaken-Point", "COMPLETE-ALL-" + questCompleteModel.missionCount);
            }
        }
        else
        {
            PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.AwakenPoint;
            SingletonMonoBehaviour<TutorialManager>.Instance.StartAwakenPointTutorial();

            if (questCompleteModel.missionCount < 0)
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "Awaken", "COMPLETE-ALL");
            }
            else
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "Awaken-Point", "COMPLETE-ALL-" + questCompleteModel.missionCount);
            }
        }
    }

    /// <summary>
    /// Shows the server's error code in a test popup box; the returned true goes back to
    /// NetworkManager.
    /// </summary>
    private bool OnResponseAwakeningMissionCompleteAllError(GeneralErrorModel error)
    {
        SingletonMonoBehaviour<UITestPopup>.Instance.ShowBox("AwakenComplete Error. Code = " + error.ErrorCode);
        return true;
    }

    /// <summary>
    /// Logs analytics with the same branching as the bulk handler, but before updating the
    /// character. It then updates the character and inventory, the guide mission and the local
    /// push, and finally passes the new class type to every popup component.
    /// </summary>
    private void OnResponseAwakenCharacter(string data)
    {
        QuestCompleteModel questCompleteModel = LitJson.JsonMapper.ToObject<QuestCompleteModel>(data);

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();

        if (questCompleteModel.updatedCharacterInfo.classType.ToString().Contains(StaticData.Constants.SUPER_AWAKEN))
        {
            if (questCompleteModel.missionCount < 0)
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "SuperAwaken", "COMPLETE-ALL");
            }
            else
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "SuperAwaken-Point", "COMPLETE-ALL-" + questCompleteModel.missionCount);
            }
        }
        else
        {
            if (questCompleteModel.missionCount < 0)
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "Awaken", "COMPLETE-ALL");
            }
            else
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("Lobby/Awaken", "Awaken-Point", "COMPLETE-ALL-" + questCompleteModel.missionCount);
            }
        }

        UpdateCharacter(questCompleteModel);
        UpdateInventory(questCompleteModel);

        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateGuideMission();

        SingletonMonoBehaviour<LocalPushManager>.Instance.RegisterAwakeningMission(questCompleteModel.nextMissionStart);

        UpdateUIRequestAwakeningMissionCompleteAll(questCompleteModel);
    }

    #region Awakening Function

    // 각성
    public bool IsAwakeningUIShown()
    {
        // Both conditions must hold: the character meets the show level and is flagged as
        // awakenable.
        return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level >= StaticData.Constants.AWAKENING_UI_SHOW_MIN_LEVEL && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakenable;
    }

    public bool IsAwakeningUIUnlocked()
    {
        // Same test as IsAwakeningUIShown but with the unlock level threshold.
        return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level >= StaticData.Constants.AWAKENING_UI_UNLOCK_MIN_LEVEL && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakenable;
    }

    /// <summary>
    /// Counts completed entries across both mission families together. An empty container gives 0
    /// == 0 and so returns true; 5 entries with 4 completed returns false.
    /// </summary>
    public bool IsAwakeningMissionCompleteAll()
    {
        int count = 0;

        foreach (AwakeningMissionInfo missionInfo in _missionContainer.Values)
        {
            if (missionInfo.IsCompleted())
            {
                count++;
            }
        }

        return count == _missionContainer.Values.Count;
    }

    /// <summary>
    /// Calls IsCompletable on every entry that is not yet completed, discarding the result, and
    /// then calls the state UI update.
    /// </summary>
    public void CheckAwakeningMissionState()
    {
        foreach (AwakeningMissionInfo missionInfo in _missionContainer.Values)
        {
            if (missionInfo.IsCompleted())
                continue;

            missionInfo.IsCompletable();
        }

        UpdateUICheckAwakeningMissionState();
    }
    #endregion

    void UpdateUICheckAwakeningMissionState()
    {
        if (SingletonMonoBehaviour<UILobbyManager>.IsInit == false)
            return;
    }

    /// <summary>
    /// Builds one AwakenQuest per container entry of either family and turns each reward into a
    /// SlotData with the reward count as its stack. The list is sent to the lobby UI only when it
    /// is initialised, but the popup is always shown and every PopupAwakenBase component on it
    /// receives the list.
    /// </summary>
    void UpdateUIRequestAwakeningMissionList()
    {
        List<AwakenQuest> missionList = new List<AwakenQuest>();

        foreach (AwakeningMissionInfo missionInfo in _missionContainer.Values)
        {
            AwakenQuest aq = new AwakenQuest();
            aq.condition = missionInfo.condition;
            aq.questId = missionInfo.questId;
            aq.questState = missionInfo.questState;
            aq.currentCount = missionInfo.currentCount;
            aq.immediatelyCompleteCash = missionInfo.immediatelyCompleteCash;
            aq.missionType = missionInfo.missionType;
            foreach (StaticData.AwakenMissionData.RewardItem item in missionInfo.rewardItemList)
            {
                Lobby.Inventory.SlotData slotData = new Lobby.Inventory.SlotData(item.ItemId);
                slotData.StackCount = item.Count;
                aq.rewardItemList.Add(slotData);
            }
            missionList.Add(aq);
        }
        
        if(SingletonMonoBehaviour<UILobbyManager>.IsInit)
        {
            SingletonMonoBehaviour<UILobbyManager>.Instance.UI_ResultAwakenQuestList(UILobbyManager.ErrorType.Success, missionList);
        }
        
        PopupAwakenBase.GetAwakeningPopup().Show();
        // All PopupAwakenBase components on the popup's GameObject get the data, not just the
        // first one.
        PopupAwakenBase[] popups = PopupAwakenBase.GetAwakeningPopup().GetComponents<PopupAwakenBase>();

        if (!popups.IsNullOrEmpty())
        {
            foreach (PopupAwakenBase popup in popups)
            {
                popup.OnSetData(missionList);
            }
        }

    }

    /// <summary>
    /// Refreshes the player info display, tells every popup component which quest changed, then
    /// marks the matching AwakenQuest in PlayerManager's list as COMPLETED. That list holds
    /// separate AwakenQuest objects, so it needs its own update; when no match is found it is left
    /// alone.
    /// </summary>
    void UpdateUIRequestAwakeningMissionComplete(string questId, QuestCompleteModel questCompleteModel)
    {
        SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();        

        //Update PopupAwaken
        PopupAwakenBase[] popups = PopupAwakenBase.GetAwakeningPopup().GetComponents<PopupAwakenBase>();

        if (!popups.IsNullOrEmpty())
        {
            foreach (PopupAwakenBase popup in popups)
            {
                popup.OnSetDataChange(questId);
            }
        }

        AwakenQuest missionItem = SingletonMonoBehaviour<PlayerManager>.Instance.awakeningMissionList.Find((obj) => { return obj.questId == questId; });
        if (missionItem != null)
        {
            missionItem.questState = StaticData.QuestState.COMPLETED;
        }
    }

    /// <summary>
    /// Passes the class type returned by the server to each popup component so it can show the
    /// awakening result.
    /// </summary>
    void UpdateUIRequestAwakeningMissionCompleteAll(QuestCompleteModel questCompleteModel)
    {
        PopupAwakenBase[] popups = PopupAwakenBase.GetAwakeningPopup().GetComponents<PopupAwakenBase>();

        if (!popups.IsNullOrEmpty())
        {
            foreach (PopupAwakenBase popup in popups)
            {
                popup.OnAwakenResult(questCompleteModel.updatedCharacterInfo.classType);
            }
        }
    }

    /// <summary>
    /// Collects the matching keys first and removes them afterwards, because removing from a
    /// Dictionary while enumerating its Keys throws an InvalidOperationException.
    /// </summary>
    private void clearMissionContainer(StaticData.AwakenMissionData.MissionType type)
    {
        List<string> removeList = new List<string>();

        if (_missionContainer.Count > 0)
        {
            foreach (string questId in _missionContainer.Keys)
            {
                if (_missionContainer[questId].missionType == type)
                {
                    removeList.Add(questId);
                }
            }
        }

        if (removeList.IsNullOrEmpty() == false)
        {
            foreach (string questId in removeList)
            {
                _missionContainer.Remove(questId);
            }
        }
    }

    /// <summary>
    /// Drops every entry of both families and resets the count and both start times when the
    /// character changes. _status is left as it is until the next list response overwrites it.
    /// </summary>
    public void OnCharacterSelect()
    {
        _missionContainer.Clear();
        _missionCount = 0;
        _nextMissionStart = 1;
        _superAwakenNextMissionStart = 1;
    }
}
