/*
 * Client-side guild tower state and request handling: it sends GuildTower requests through
 * NetworkManager, parses the JSON replies with LitJson, caches towers, the current tower, the
 * player's battle entry and battle members, and forwards results to the UI manager that is active.
 * The usual call order is List, then Info, then Start, then Finish. Info stores the stage id and
 * floor on StageManager, and Start reads them to choose the scene. The tower list is also saved in
 * PlayerPrefs under "GuildTowerList", so the next list reply can be compared with the previous one
 * to raise build-result popups and alarms.
 */
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Locale;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using StaticData;

public class GuildTowerInfo
{
    /// <summary>
    /// Set by the Info reply and passed into the Finish result screen.
    /// </summary>
    private GuildTowerModel _currentTower;
    /// <summary>
    /// The player's own battle entry. Info, Start and Finish replies each overwrite it, and
    /// GetRewardGSP reads its rank.
    /// </summary>
    private GuildTowerBattleMemberModel _myInfo;
    private List<GuildTowerBattleMemberModel> _battleMemberList = new List<GuildTowerBattleMemberModel>();
    private List<GuildTowerModel> _guildTowerList = new List<GuildTowerModel>();
    /// <summary>
    /// Towers that qualify for an alarm. isNewAlarmTowerList adds to it, and SetGuildTowerList
    /// clears it only after showing an alarm.
    /// </summary>
    private List<GuildTowerModel> _alarmList = new List<GuildTowerModel>();
    /// <summary>
    /// Filled by the Start reply and held until Finish passes it to the result screen.
    /// </summary>
    private List<string> overflowItemIdList = new List<string>();
    /// <summary>
    /// Shared scratch buffer. Each user resets Length to 0 before appending.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    public List<GuildTowerBattleMemberModel> BattleMemberList
    {
        get { return _battleMemberList; }
    }

    public List<GuildTowerModel> GuildTowerList
    {
        get { return _guildTowerList; }
    }

    public GuildTowerBattleMemberModel MyInfo
    {
        get { return _myInfo; }
    }

    public GuildTowerModel CurrentTower
    {
        get { return _currentTower; }
    }

    /// <summary>
    /// Clears cached towers and battle state, but leaves the PlayerPrefs copy of the tower list and
    /// the builder untouched.
    /// </summary>
    public void Reset()
    {
        _battleMemberList.Clear();
        _guildTowerList.Clear();
        _alarmList.Clear();
        _currentTower = null;
        _myInfo = null;
        overflowItemIdList.Clear();
    }

    /// <summary>
    /// Subtracts each member's damage from the total and floors the result at zero. For example,
    /// 1000 with damages 300 and 500 gives 200, while 800 with damages 400 and 600 gives -200,
    /// clamped to 0. When IsNullOrEmpty reports true, the total is returned unchanged.
    /// </summary>
    public static long RemainBossHP(long totalHP, List<GuildTowerBattleMemberModel> damageMemberList)
    {
        if (!damageMemberList.IsNullOrEmpty())
        {
            foreach (var item in damageMemberList)
            {
                totalHP -= item.damage;
            }
        }

        if (totalHP < 0)
        {
            totalHP = 0;
        }

        return totalHP;
    }

    public static long GetTotalBossHP(string towerId, int floor)
    {
        // Floors and monster levels are 1-based, hence the -1 indexes: floor 3 reads FloorList[2],
        // and monster level 12 reads StatusList[11] of the "RAID" table.
        int level = StaticDataManager.Instance.guildTowerData[towerId].FloorList[floor - 1].MonsterLevel;
        float npcHp = StaticDataManager.Instance.npcLevelStatusInfo["RAID"].StatusList[level - 1].HealthPoint;

        // The cast truncates any fraction, so 1234.9 becomes 1234.
        return (long)npcHp;
    }

    /// <summary>
    /// limitTime is in hours. The result is negative once the limit has passed: a 24-hour limit
    /// with a start 10 hours ago gives 14 hours, and a start 30 hours ago gives -6 hours.
    /// </summary>
    public static TimeSpan RemainTime(string startTime, int limitTime)
    {
        TimeSpan limitSpan = new TimeSpan(limitTime, 0, 0);
        // startTime must be exactly 14 digits in yyyyMMddHHmmss form, or ParseExact throws. It is
        // compared against UtcNow as if it were UTC.
        TimeSpan gapSpan = DateTime.UtcNow - DateTime.ParseExact(startTime, "yyyyMMddHHmmss", null);

        return limitSpan - gapSpan;
    }

    public int GetRewardGSP(RankingRewardStaticData.RankingType type)
    {
        // Without a ranking entry, the two ranking types return fixed amounts and every other type
        // returns 0.
        if (_myInfo == null)
        {
            if (type == RankingRewardStaticData.RankingType.GuildTowerBattleExtend)
            {
                return 100;
            }
            else if (type == RankingRewardStaticData.RankingType.GuildTowerBattleRepeat)
            {
                return 25;
            }

            return 0;
        }

        // Returns the first reward of the first bracket whose inclusive Min..Max contains the
        // player's rank, or 0 when no bracket matches.
        foreach (var item in StaticDataManager.Instance.GuildTowerBattleRankingRewardInfo[type.ToString()].RewardItemList)
        {
            if (_myInfo.rank >= item.Min && _myInfo.rank <= item.Max)
            {
                return item.RankingRewardList[0].Count;
            }
        }

        return 0;
    }

    public void RequestGuildTowerList()
    {
        NetworkManager.Instance.RequestAuto("GuildTower/List", MessageData.Data(), OnRequestGuildTowerList, OnError);
    }

    public void RequestOtherGuildTowerList(long guildId)
    {
        NetworkManager.Instance.RequestAuto("GuildTower/OtherList", MessageData.Data("GuildId", guildId), OnRequestOtherGuildTowerList, OnError);
    }

    /// <summary>
    /// SetGuildTowerResult must run before SetGuildTowerList. It reads the previous list from
    /// PlayerPrefs, and isNewAlarmTowerList, reached through SetGuildTowerList, overwrites that
    /// stored list with the new one.
    /// </summary>
    void OnRequestGuildTowerList(string data)
    {
        GuildTowerListModel model = JsonMapper.ToObject<GuildTowerListModel>(data);

        SetGuildTowerResult(model.guildTowerList);
        SetGuildTowerList(model.guildTowerList);
        PlayerManager.Instance.UpdatePlayerPower ();
        UpdateGuildTowerListUI(model);

        // Copies clones of the new list into the account entry for the current character, so that
        // entry does not share tower objects with this cache.
        foreach (var item in AccountManager.Instance.characterInfoList)
        {
            if (item.id == PlayerManager.Instance.currentCharacterInfo.id)
            {
                item.guildTowerList.Clear();

                if (!GuildTowerList.IsNullOrEmpty())
                {
                    foreach (var towerItem in PlayerManager.Instance.guildTowerInfo.GuildTowerList)
                    {
                        item.guildTowerList.Add(towerItem.Clone());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only refreshes the UI; the reply for another guild does not touch this player's cached
    /// towers or PlayerPrefs.
    /// </summary>
    void OnRequestOtherGuildTowerList(string data)
    {
        GuildTowerListModel model = JsonMapper.ToObject<GuildTowerListModel>(data);

        UpdateGuildTowerListUI(model);
    }

    /// <summary>
    /// Only the first initialized target in this priority order receives the list. A visible
    /// shortcut panel takes precedence over the lobby, guild and tower screens.
    /// </summary>
    void UpdateGuildTowerListUI(GuildTowerListModel guildTowerModel)
    {
        if (ShortCutController.IsInit && ShortCutController.Instance.gameObject.activeSelf)
        {
            ShortCutController.Instance.OnUpdateGuildTower(guildTowerModel.guildTowerList);
        }
        else if (UILobbyManager.IsInit)
        {
            UILobbyManager.Instance.OnRequestGuildTowerList(guildTowerModel.guildTowerList);
        }
        else if (UIGuildManager.IsInit)
        {
            UIGuildManager.Instance.OnRequestGuildTowerList(guildTowerModel);
        }
		else if (UIGuildTowerManager.IsInit)
        {
            UIGuildTowerManager.Instance.OnRequestGuildTowerList(guildTowerModel);
        }
    }

    public void RequestGuildTowerInfo(string id)
    {
        NetworkManager.Instance.RequestAuto("GuildTower/Info", MessageData.Data("TowerId", id), OnRequestGuildTowerInfo, OnError);
    }

    /// <summary>
    /// Besides caching, this sets the StageManager stage id and floor that OnRequestStartGuildTower
    /// later reads, so Info must complete before Start.
    /// </summary>
    void OnRequestGuildTowerInfo(string data)
    {
        GuildTowerInfoModel model = JsonMapper.ToObject<GuildTowerInfoModel>(data);

        _myInfo = model.myInfo;
        _currentTower = model.towerInfo;

        UIGuildTowerManager.Instance.OnRequestGuildTowerInfo(model);

        StageManager.Instance.CurrentStageType = StageData.StageType.GUILD_TOWER;
        StageManager.Instance.CurrentStageID = model.towerInfo.strTowerId;
        StageManager.Instance.guildTowerFloor = model.towerInfo.floor;
        StageManager.Instance.CurrentDifficulty = StageData.StageDifficultyType.EASY;
    }

    public void RequestOpenGuildTower(string id, int floor)
    {
        NetworkManager.Instance.RequestAuto("GuildTower/Open", MessageData.Data("TowerId", id, "Floor", floor), OnRequestOpenGuildTower, OnError);
    }

    /// <summary>
    /// Replaces any cached tower with the same strTowerId, or adds it, then saves the list to
    /// PlayerPrefs so later comparisons start from the opened state.
    /// </summary>
    void OnRequestOpenGuildTower(string data)
    {
        GuildTowerOpenModel guildTowerOpen = JsonMapper.ToObject<GuildTowerOpenModel>(data);

        if (guildTowerOpen.guildInfo != null)
        {
            PlayerManager.Instance.currentCharacterInfo.guildController.myGuild = guildTowerOpen.guildInfo;
        }

        UIGuildTowerManager.Instance.OnRequestGuildTowerOpen(guildTowerOpen);

        if (_guildTowerList.Find(obj => obj.strTowerId == guildTowerOpen.guildTowerInfo.strTowerId) != null)
        {
            _guildTowerList.Remove(_guildTowerList.Find(obj => obj.strTowerId == guildTowerOpen.guildTowerInfo.strTowerId));
        }

        _guildTowerList.Add(guildTowerOpen.guildTowerInfo);

        PlayerPrefsManager.Instance.Set("GuildTowerList", _guildTowerList);
        if (guildTowerOpen.guildTowerInfo.strTowerId == UIGuildTowerManager.TowerType.Raid_TW_ADD.ToString())
        {
            PlayerManager.Instance.UpdatePlayerPower();
        }
    }

    public void RequestStartGuildTower(string id)
    {
        NetworkManager.Instance.RequestAuto("GuildTower/Start", MessageData.Data("TowerId", id), OnRequestStartGuildTower, OnError);
    }

    /// <summary>
    /// The member list and overflow ids stored here are what the expired-battle path and the Finish
    /// result screen use afterward.
    /// </summary>
    void OnRequestStartGuildTower(string data)
    {
        GuildTowerStartModel startGuildTower = JsonMapper.ToObject<GuildTowerStartModel>(data);

        _battleMemberList.Clear();
        _battleMemberList = startGuildTower.guildTowerBattleMemberList;
        _myInfo = startGuildTower.myInfo;

        PlayerManager.Instance.clearDropList();

        if (startGuildTower.updateItemList != null)
        {
            InventoryManager.Instance.UpdateInventory(startGuildTower.updateItemList);
        }

        if (startGuildTower.overflowItemIdList != null)
        {
            overflowItemIdList = startGuildTower.overflowItemIdList;
        }
        else
        {
            // A null overflow list from the server is replaced by an empty one, so SetResult
            // always receives a list.
            overflowItemIdList = new List<string>();
        }

        GoogleAnalytics.Instance.SetPlayerCustomDimension ();

        // Builds an analytics page path such as "/Guild/Tower/<towerId>/3" from the stage id and
        // floor set by the Info reply.
        builder.Length = 0;
        builder.Append("/Guild/Tower/");
        builder.Append(StageManager.Instance.CurrentStageID);
        builder.Append("/");
        builder.Append(StageManager.Instance.guildTowerFloor);
        GoogleAnalytics.Instance.analytics.TrackPageView(builder.ToString());

        // The floor is 1-based, so floor 3 loads the scene named in FloorList[2].
        string scene = StaticDataManager.Instance.guildTowerData[StageManager.Instance.CurrentStageID].FloorList[StageManager.Instance.guildTowerFloor - 1].SceneName;
        
        SceneLoader.Load(scene, null);
    }
    
    /// <summary>
    /// Errors go to the caller's handler instead of OnError, along with the battle report taken
    /// from BattleManager.
    /// </summary>
    public void RequestFinishGuildTower(string id, long damage, NetworkManager.OnError onErrorHandler)
    {
        NetworkManager.Instance.RequestAuto("GuildTower/Finish", MessageData.Data("TowerId", id, "Damage", damage,
                                                                                    "BattleReport", BattleManager.Instance.GetBattleReport()),
                                            OnRequestFinishGuildTower, onErrorHandler);
    }

    void OnRequestFinishGuildTower(string data)
    {
        GuildTowerFinishModel model = JsonMapper.ToObject<GuildTowerFinishModel>(data);

        _myInfo = model.myInfo;

        UIGuildTowerInGameManager.Instance.SetResult(
            StageManager.Instance.IsCleared(),
            model, 
            _currentTower,
            Constants.GUILD_TOWER_BATTLE_DEFAULT_GSP,
            overflowItemIdList);
    }

    /// <summary>
    /// Reached from OnError when the battle has expired. It builds a result from the cached entry
    /// and members so the result screen still appears.
    /// </summary>
    void OnRequestFinishGuildTowerBattleClosed()
    {
        GuildTowerFinishModel info = new GuildTowerFinishModel();
        info.myInfo = _myInfo; 
        info.guildTowerBattleMemberList = _battleMemberList;

        UIGuildTowerInGameManager.Instance.SetResult(
            StageManager.Instance.IsCleared(),
            info, 
            _currentTower,
            Constants.GUILD_TOWER_BATTLE_DEFAULT_GSP,
            overflowItemIdList);
    }

    /// <summary>
    /// The condition short-circuits: outside the "GuildTower" scene, or while showGuildWar is set,
    /// isNewAlarmTowerList never runs, so neither the alarm list nor the saved PlayerPrefs list
    /// changes here.
    /// </summary>
    public void SetGuildTowerList(List<GuildTowerModel> newList)
    {
        if (Application.loadedLevelName == "GuildTower" && PlayerManager.Instance.showGuildWar == false && isNewAlarmTowerList(newList))
        {
            // Starts from the first queued tower and keeps whichever has the latest battleTime, so
            // only that tower's alarm is shown.
            GuildTowerModel model = _alarmList[0];

            foreach (var item in _alarmList)
            {
                if ((DateTime.ParseExact(item.battleTime, "yyyyMMddHHmmss", null) -
                    DateTime.ParseExact(model.battleTime, "yyyyMMddHHmmss", null)).TotalSeconds > 0)
                {
                    model = item;
                }
            }

            UIGuildTowerManager.Instance.AlarmGuildTower(model);
            _alarmList.Clear();
        }


        if (_guildTowerList == null)
        {
            _guildTowerList = new List<GuildTowerModel>();
        }
        _guildTowerList.Clear();
        // The cache now holds the caller's list object itself, not a copy.
        _guildTowerList = newList;
    }
	
    /// <summary>
    /// Plain string comparison, which orders fixed-width yyyyMMddHHmmss stamps chronologically.
    /// </summary>
    public static int SortBattleTime(GuildTowerModel a, GuildTowerModel b)
    {
        return a.battleTime.CompareTo(b.battleTime);
    }

    /// <summary>
    /// Compares the new list with the one last saved in PlayerPrefs. It reports a finished build
    /// (floor below 0 with finishFloor above 0) as a success. It reports a failure when a tower is
    /// still on the same floor and its build deadline passed since the last check. At most one
    /// popup is shown.
    /// </summary>
    public void SetGuildTowerResult(List<GuildTowerModel> newList)
    {
        if (UIGuildTowerManager.IsInit && PlayerManager.Instance.showGuildWar == false && !newList.IsNullOrEmpty())
        {
            // Falls back to the epoch stamp when no check has been recorded, so any elapsed
            // deadline counts as new.
            string lastTimeString = PlayerPrefsManager.Instance.GetString("GuildTowerLastUpdateTime", "19700101000000");
            DateTime lastTime = DateTime.ParseExact(lastTimeString, "yyyyMMddHHmmss", null);
            DateTime nowTime = TimeUtil.NowUtc();

            List<GuildTowerModel> oldList = PlayerPrefsManager.Instance.Get<List<GuildTowerModel>>("GuildTowerList");

            List<GuildTowerModel> BuildSuccess = new List<GuildTowerModel>();
            List<GuildTowerModel> BuildFail = new List<GuildTowerModel>();

            // With nothing saved yet, no popup can result, but the check time is still recorded
            // below.
            if (oldList != null)
            {            
                foreach (GuildTowerModel newTower in newList)
                {
                    GuildTowerModel oldTower = oldList.Find(obj => obj.strTowerId == newTower.strTowerId);
                    GuildTowerData towerData = StaticDataManager.Instance.guildTowerData[newTower.strTowerId];

                    if (oldTower == null)
                    {
                        if (newTower.floor < 0 && newTower.finishFloor > 0)
                        {
                            BuildSuccess.Add(newTower);
                        }
                    }
                    else if (oldTower.floor > 0)
                    {
                        GuildTowerFloorData floorData = towerData.FloorList[oldTower.floor - 1];
                        // The deadline is the new battleTime plus the old floor's BuildTowerTime
                        // in hours.
                        DateTime buildtime = DateTime.ParseExact(newTower.battleTime, "yyyyMMddHHmmss", null).AddHours(floorData.BuildTowerTime);

                        if (newTower.floor < 0 && newTower.finishFloor > 0)
                        {
                            BuildSuccess.Add(newTower);
                        }
                        else if (newTower.floor == oldTower.floor)
                        {
                            // Example with a build time of 6 hours and a battle that started 8
                            // hours ago: the deadline passed 2 hours ago. That counts as a failure
                            // if the last check was 3 hours ago, but not if it was 1 hour ago,
                            // since it was then already reported.
                            if (buildtime.Subtract(nowTime).TotalSeconds < 0)
                            {
                                if (buildtime.Subtract(lastTime).TotalSeconds > 0)
                                {
                                    BuildFail.Add(newTower);
                                }
                            }
                        }
                    }
                }
            }

            PlayerPrefsManager.Instance.SetString("GuildTowerLastUpdateTime", nowTime.ToString("yyyyMMddHHmmss"));

            PlayerManager.Instance.updatePlayerStatus = true;

            // A success takes precedence over a failure. Within either list, the earliest
            // battleTime is shown.
            if (!BuildSuccess.IsNullOrEmpty())
            {
                BuildSuccess.Sort(SortBattleTime);
                UIGuildTowerManager.Instance.UI_ShowBuildGuildTowerResult(true, BuildSuccess[0]);
            }
            else if (!BuildFail.IsNullOrEmpty())
            {
                BuildFail.Sort(SortBattleTime);
                UIGuildTowerManager.Instance.UI_ShowBuildGuildTowerResult(false, BuildFail[0]);
            }
        }
    }

    /// <summary>
    /// Adds towers still inside their build window that are either absent from the saved list or on
    /// a higher floor than saved. It skips towers whose floor equals finishFloor or is -1. It then
    /// overwrites the saved list and returns whether any alarm is queued, including entries left
    /// from earlier calls.
    /// </summary>
    bool isNewAlarmTowerList(List<GuildTowerModel> newList)
    {
        List<GuildTowerModel> oldList = PlayerPrefsManager.Instance.Get<List<GuildTowerModel>>("GuildTowerList");

        foreach (var newTower in newList)
        {
            if (newTower.floor == newTower.finishFloor)
            {
                continue;
            }
            else if (newTower.floor == -1)
            {
                continue;
            }

            // The current floor's BuildTowerTime is used as the hour limit given to RemainTime.
            int myTowerFloorIndex = StaticDataManager.Instance.guildTowerData[newTower.strTowerId].FloorList[newTower.floor - 1].BuildTowerTime;
            GuildTowerModel oldTower = null;

            if (!oldList.IsNullOrEmpty())
            {
                oldTower = oldList.Find(obj => obj.strTowerId == newTower.strTowerId);
            }

            if (RemainTime(newTower.battleTime, myTowerFloorIndex).TotalSeconds > 0)
            {
                if (oldTower == null)
                {
                    _alarmList.Add(newTower);
                }
                else if (newTower.floor > oldTower.floor)
                {
                    int battleTimeLimit = -1;

                    if (oldTower.floor == -1)
                    {
                        battleTimeLimit = StaticDataManager.Instance.guildTowerData[oldTower.strTowerId].FloorList[oldTower.finishFloor - 1].BuildTowerTime;
                    }
                    else
                    {
                        battleTimeLimit = StaticDataManager.Instance.guildTowerData[oldTower.strTowerId].FloorList[oldTower.floor - 1].BuildTowerTime;
                    }

                    _alarmList.Add(newTower);
                }
            }
        }

        PlayerPrefsManager.Instance.Set<List<GuildTowerModel>>("GuildTowerList", newList);
        return _alarmList.Count > 0 ? true : false ;
    }

    /// <summary>
    /// Always returns true for every code; unlisted codes take no action here.
    /// </summary>
    bool OnError(GeneralErrorModel errorModel)
    {
        switch (errorModel.ErrorCode)
        {
            case 30250:
                UIGuildTowerManager.Instance.isSendPush = false;
                UIGuildTowerManager.Instance.UI_OnError("GuildTowerOpenFail");
                break;
            case 30251:
                UIGuildTowerManager.Instance.isSendPush = false;
                UIGuildTowerManager.Instance.UI_OnError("GuildTowerAlreadyOpen");
                break;
            case (int)ErrorCode.Stage.GUILD_TOWER_BATTLE_EXPIRED:
                OnRequestFinishGuildTowerBattleClosed();
                break;
            case (int)ErrorCode.Stage.GUILD_TOWER_PLAY_LIMIT:
                UIGuildTowerManager.Instance.UI_OnError("GuildTowerBattleOverBattleCount");
                break;
            case 30210:
                UIGuildTowerManager.Instance.UI_OnError("GuildPermissionDenied");
                break;
            case 20032:
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GUILDTOWER, null);
                break;
            case WWWNetworkConnector.ERROR_NETWORK:
                // On a network error, the tower scene reloads only when the tower UI is already
                // initialized.
                if (UIGuildTowerManager.IsInit)
                {
                    SceneLoader.Load(StaticData.StaticdataConstants.SCENE_GUILDTOWER, null);
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// The localization key is the prefix plus the type, so type 2 gives
    /// "UI.GuildTower.PushTitle02". The localized text then has the guild name substituted for {0}.
    /// Both title and message are sent to the server already localized.
    /// </summary>
    public void RequestGuildTowerPush(string id, int type)
    {
        builder.Length = 0;
        builder.Append("UI.GuildTower.PushTitle0");
        builder.Append(type);
        string localizedTitle = string.Format(Locale.Locale.Localize(builder.ToString()), PlayerManager.Instance.currentCharacterInfo.guildController.myGuild.guildName);

        builder.Length = 0;
        builder.Append("UI.GuildTower.PushMessage0");
        builder.Append(type);

        string localizedString = string.Format(Locale.Locale.Localize(builder.ToString()), PlayerManager.Instance.currentCharacterInfo.guildController.myGuild.guildName);

        NetworkManager.Instance.RequestAuto("GuildTower/SendPush", MessageData.Data("TowerId", id, "Type", type,
            "Title", localizedTitle, "Message", localizedString), OnRequestGuildTowerPush, OnError);
    }

    void OnRequestGuildTowerPush(string data)
    {
        GuildTowerInfoModel model = JsonMapper.ToObject<GuildTowerInfoModel>(data);
    }

    /// <summary>
    /// A set bit turns a push type off. For example, pushFlag 5 (binary 101) disables the types at
    /// indexes 0 and 2 and enables the one at index 1.
    /// </summary>
    public static bool EnablePush(int pushFlag, Guild.PushType type)
    {
        int index = (int)type;
        if (((pushFlag >> index) & 1) == 0)
        {
            return true;
        }

        return false;
    }
}
