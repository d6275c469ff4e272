/*
 * Holds the logged-in player's account-wide state and fills it in one pass from the server's
 * account model in OnGetAccount. Later server replies patch parts of it: level and skill points,
 * game events, character order, deletions and class purchases. Character lookups, mesh and effect
 * paths and main-character checks all read the character list built there. Daily connection time
 * is counted by a self-restarting coroutine that follows application focus and is stored in
 * PlayerPrefs under uid-prefixed keys. OnLogin is expected before OnGetAccount, and OnGetAccount
 * before anything that reads the character list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Locale;
using SecureTypeForUnity;
using StaticData;
using UnityEngine;

/// <summary>
/// A singleton kept across scene loads that other managers reach through
/// SingletonMonoBehaviour&lt;AccountManager&gt;.Instance.
/// </summary>
public class AccountManager : SingletonMonoBehaviour<AccountManager>
{
    /// 계정의 ID
    private string _id = "0";

    private SecureInt _cash = 0;

    /// <summary>
    /// Set only by OnLogin; it prefixes every PlayerPrefs key for connection time and event update
    /// time.
    /// </summary>
    private string _uid;
    /// <summary>
    /// Null until OnGetAccount runs, so AddCharacter and the lookup methods depend on that call
    /// having happened first.
    /// </summary>
    private List<CharInfo> _characterInfoList = null;

    public int characterSlotSize = 12;
    private int inventorySlotSize = 0;

    public int attendCount = 0;
    public bool isAttend = false;

    public int returnAttendCount = 0;
    public bool isReturnAttend = false;

    public SecureInt vipLevel = (SecureInt)0;
    public SecureInt level = (SecureInt)0;
    public SecureInt exp = (SecureInt)0;

    /// <summary>
    /// When true, ExistMainCharacter reports true without checking character levels.
    /// </summary>
    private bool unlockOrder = false;

    public bool nmBooster = false;
    public bool mwBooster = false;
    public bool arBooster = false;

    public int vipExp = 0;

    public AccountSkillContainer skillContainer = new AccountSkillContainer();

    public DailyKaratModule dailyNormalKaratModule = new DailyKaratModule();
    public DailyKaratModule dailyPremiumKaratModule = new DailyKaratModule();
    public DailyKaratModule dailyKaratModuleWeek = new DailyKaratModule();

    public ProductPackageController productPackageController = new ProductPackageController();

    /// <summary>
    /// A one-shot flag set by UpdateAccountLevel when the level rises, and read and cleared by
    /// CheckLevelUp.
    /// </summary>
    private bool levelUpOnUpdate = false;

    /// <summary>
    /// 메인 캐릭터가 변경된시간
    /// </summary>
    public long lastMainCharacterChanged = 0;

    public int avatarWeaponCount;
    public int avatarBodyCount;
    public int avatarWingCount;

    public int InventorySlotSize
    {
        get { return inventorySlotSize; }
    }

    /// <summary>
    /// Class type ids the server lists as opened; IsOpenClassType and GetNewOpenClassType search
    /// it, and OnBuyOpenClassType appends to it.
    /// </summary>
    private List<int> openClassTypeList = null;

    public int Cash
    {
        get { return _cash; }
        set { _cash = value; }
    }

    public List<CharInfo> characterInfoList
    {
        get { return _characterInfoList; }
    }

    public string id
    {
        get { return _id; }
    }

    public string uid
    {
        get
        {
            return _uid;
        }
    }

    public DateTime lastPurchase = DateTime.MinValue;

    public DateTime lastSilverBoxFree = DateTime.MinValue;

    public DateTime lastGoldBoxFree = DateTime.MinValue;

    public DateTime mwSweepStart = DateTime.MinValue;

    public DateTime maoSupportStart = DateTime.MinValue;

    public int expeditionMaxArea = 0;

    public DateTime expeditionLastClear = DateTime.MinValue;

    /// <summary>
    /// A fallback value that OnGetAccount replaces with the server's count.
    /// </summary>
    public int packageCnt = 10;

    /// <summary>
    /// A bit mask read by IsPurchasableFirstPackage, one bit per package index.
    /// </summary>
    public int firstPackage = 0;

    public int prevExp = 0;

    public int point = 0;

    /// <summary>
    /// Taken from the product package whose id is 5, and 0 when that package is absent.
    /// </summary>
    public int petPackageCnt = 0;

    public bool fbInviteReward = false;
    
    public AttendUIEvent attendUIEvent { get; set; }

    public GameEventContainer gameEventContainer { get; set; }

	public int EventAttendCount { get; set;}
    
    public int spendDayDungeonStamina = 10;

    /// <summary>
    /// A server offset in milliseconds, added to UTC times to get server-local times. OnGetAccount
    /// keeps the previous value when the model sends 0.
    /// </summary>
    public int timezoneRawOffset = 0;

    public int totalStageCount = 3;

    public int todayStageCount = 0;

    public DateTime lastTodayStage = DateTime.MinValue;

    public DateTime lastDaydungeonTime = DateTime.MinValue;

    public bool enableTodayStage;

    public long currentServerTimeStamp { get { return _currentServerTimeStamp; } }

    private long _currentServerTimeStamp = 0;

    /// <summary>
    /// Connection time for today in DateTime ticks (10,000,000 per second). It is loaded from
    /// PlayerPrefs at login and advanced by UpdateConnectingTime.
    /// </summary>
    private long todayTotalConnectingTick = 0;

    public long TodayTotalConnectingTick { get { return todayTotalConnectingTick; } }
                                            
    /// <summary>
    /// Tracks application focus so the connecting-time coroutine stops while the app is in the
    /// background.
    /// </summary>
    private bool isFocus = true;

    /// <summary>
    /// The server time from which the next connecting-time increment is measured. It is reset on
    /// login, on focus regain and on a server-driven reset.
    /// </summary>
    private DateTime lastLoginTime;

    /// <summary>
    /// Cleared at login and filled from the time event reply through HandlerResetTimeEvent.
    /// </summary>
    public int timeReward = 0;

    public string timeRewardListIdx;

    public override void Init()
    {
        // Keeps the account object alive across scene loads, so state filled at login stays
        // available in later scenes.
        DontDestroyOnLoad(gameObject);
        attendUIEvent = new AttendUIEvent();
        gameEventContainer = new GameEventContainer();
        // The default handler for time event replies copies the reward fields. Because the field
        // is public, callers can replace it.
        HandlerResetTimeEvent = new DelegateHandler<TimeEventInfo>(ResetTimeEventInfo);
    }

    public delegate void GameEventHandler();

    public GameEventHandler GameEventUpdated;
    
    public void ResetState()
    {
        // Drops every subscriber of the event container's update callback, so listeners from a
        // previous session are not called again.
        gameEventContainer.onUpdated = null;
    }

    public void OnLogin(string uid)
    {
        // Both ids take the login uid here. OnGetAccount later overwrites _id with the server's
        // account id but leaves _uid alone.
        _id = uid;

        _uid = uid;
    }

    /// <summary>
    /// Appends a newly created character without rebuilding the list. Order, inventory and skills
    /// are not copied here, so those keep CharInfo's defaults.
    /// </summary>
    public void AddCharacter(CharacterModel newCharacter)
    {
        CharInfo charInfo = new CharInfo();
        charInfo.name = newCharacter.name;
        charInfo.level = newCharacter.level;
        charInfo.classType = newCharacter.classType;
        charInfo.id = newCharacter.id;
        charInfo.exp = newCharacter.exp;
        charInfo.gold = newCharacter.gold;

        charInfo.stamina = newCharacter.stamina;
        charInfo.monsterWaveCount = newCharacter.monsterWaveCount;
        charInfo.rivalBattleCount = newCharacter.rivalBattleCount;
        charInfo.power = newCharacter.power;
        charInfo.nextStaminaUpdateTime = newCharacter.nextStaminaUpdateTime;

        if (newCharacter.guildTowerList.IsNullOrEmpty() == false)
        {
            charInfo.guildTowerList.AddRange(newCharacter.guildTowerList);
        }
        charInfo.meteorSet = newCharacter.meteorSet;

        // Requires the list already built by OnGetAccount; before that it is null.
        _characterInfoList.Add(charInfo);
    }

    /// <summary>
    /// Rebuilds all account state from a full server snapshot. It also resets time rewards and
    /// product packages, registers attendance pushes and starts connection-time tracking.
    /// </summary>
    public void OnGetAccount(AccountModel accountModel)
    {
        _id = accountModel.id;
        // Skill points start equal to the account level here; UpdateAccountLevel and SetSkillList
        // later subtract spent skill levels.
        point = accountModel.level;
        Cash = accountModel.cash;
        inventorySlotSize = accountModel.inventorySlotSize;
        attendCount = accountModel.attendCnt;
        isAttend = accountModel.attend;
        EventAttendCount = accountModel.eventAttendCount;
        returnAttendCount = accountModel.returnAttendCnt;
        isReturnAttend = accountModel.returnAttend;
        characterSlotSize = accountModel.characterSlotSize;

        vipLevel = accountModel.vipLevel;
        // Both durations grow by 3 minutes per VIP level, for example VIP 5 gives 60 + 15 = 75
        // minutes. isUsingMaoSupport reads this value.
        StaticData.Constants.MAOSUPPORT_DURATION_IN_MIN = StaticData.Constants.MONSTERWAVE_SWEEP_DURATION_IN_MIN = 60 + ((int)vipLevel * 3);
        vipExp = accountModel.vipExp;

        level = accountModel.level;
        exp = accountModel.exp;
        unlockOrder = accountModel.unlockOrder;
        nmBooster = accountModel.nmBooster;
        mwBooster = accountModel.mwBooster;

        skillContainer.skillList = accountModel.skillList;
        skillContainer.SetNewSkill(accountModel.skillList);

        lastMainCharacterChanged = accountModel.lastMainCharacterChanged;

        openClassTypeList = accountModel.openClassTypeList;

        // A zero offset from the server is treated as absent, so an earlier non-zero offset stays
        // in effect.
        if (accountModel.timezoneRawOffset != default(int))
        {
            timezoneRawOffset = accountModel.timezoneRawOffset;
            
        }

        if (accountModel.currentServerTimeStamp != default(long))
        {
            _currentServerTimeStamp = accountModel.currentServerTimeStamp;
        }

        // Every server time string is parsed with the 14-digit format yyyyMMddHHmmss. A string
        // that does not match makes ParseExact throw and stops the rest of this method.
        lastPurchase = DateTime.ParseExact(accountModel.lastPurchaseTime, "yyyyMMddHHmmss", null);

        dailyNormalKaratModule.Update(accountModel.dailyKaratCount, DateTime.ParseExact(accountModel.dailyKaratPurchaseTime, "yyyyMMddHHmmss", null), DailyKaratModule.DailyKaratType.MONTH);
        // When the monthly pass still runs past local now, a per-account flag is stored as "true".
        // Nothing here sets it back when the pass has ended.
        if (dailyNormalKaratModule.DailyKaratEndTime.CompareTo(DateTime.Now) > 0)
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("DailyNormalKarat", "true");
        }

        dailyPremiumKaratModule.Update(accountModel.dailyPremiumKaratCount, DateTime.ParseExact(accountModel.dailyPremiumKaratPurchaseTime, "yyyyMMddHHmmss", null), DailyKaratModule.DailyKaratType.MONTH);
        if (dailyPremiumKaratModule.DailyKaratEndTime.CompareTo(DateTime.Now) > 0)
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("DailyPremiumKarat", "true");
        }

        lastSilverBoxFree = DateTime.ParseExact(accountModel.lastFreeSilverBoxTime, "yyyyMMddHHmmss", null);
        lastGoldBoxFree = DateTime.ParseExact(accountModel.lastFreeGoldBoxTime, "yyyyMMddHHmmss", null);

        avatarWeaponCount = accountModel.avatarWeaponCount;
        avatarBodyCount = accountModel.avatarBodyCount;
        avatarWingCount = accountModel.avatarWingCount;

        mwSweepStart = DateTime.ParseExact(accountModel.mwSweepStart, "yyyyMMddHHmmss", null);
        maoSupportStart = DateTime.ParseExact(accountModel.maoSupportStart, "yyyyMMddHHmmss", null);

        expeditionMaxArea = accountModel.expeditionMaxArea;
        expeditionLastClear = DateTime.ParseExact(accountModel.expeditionLastClear, "yyyyMMddHHmmss", null);

        packageCnt = accountModel.packageCnt;
        firstPackage = accountModel.firstPackage;
        // petPackageCnt changes only when the package list has entries; with a null or empty list
        // the previous value stays.
        if (false == accountModel.productPackageList.IsNullOrEmpty())
        {
            ProductPackageModel ppm = accountModel.productPackageList.Find(o => o.packageId == 5);
            petPackageCnt = ppm == null ? 0 : ppm.count;

        }
        fbInviteReward = accountModel.fbInviteReward;

        dailyKaratModuleWeek.Update(accountModel.dailyKaratCount2, DateTime.ParseExact(accountModel.dailyKaratPurchaseTime2, "yyyyMMddHHmmss", null), DailyKaratModule.DailyKaratType.WEEK);

        todayStageCount = accountModel.todayStageCount;
        // The parsed stage time is moved by the timezone offset in milliseconds, so it matches the
        // server-local clock used by other time checks.
        lastTodayStage = DateTime.ParseExact(accountModel.lastTodayStage, "yyyyMMddHHmmss", null).AddMilliseconds(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
        // Set to the current server-local time, not to a value from the model.
        lastDaydungeonTime = TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
        enableTodayStage = accountModel.enableTodayStage;

        // Time rewards are cleared until RequestGetTimeEventInfo brings fresh values through
        // HandlerResetTimeEvent.
        timeReward = 0;
        timeRewardListIdx = string.Empty;

        // The controller is emptied before it is loaded, so packages from an earlier login do not
        // remain.
        productPackageController.ResetDic();
        productPackageController.Set(accountModel.productPackageList);

        // The list is built separately and swapped in at the end. Callers holding the old list
        // keep the old contents.
        List<CharInfo> tempCharacterInfoList = new List<CharInfo>();

        foreach (CharacterModel characterModel in accountModel.characters)
        {
            CharInfo charInfo = new CharInfo();
            charInfo.name = characterModel.name;
            charInfo.level = characterModel.level;
            charInfo.classType = characterModel.classType;
            charInfo.id = characterModel.id;
            charInfo.exp = characterModel.exp;
            charInfo.gold = characterModel.gold;
            charInfo.order = characterModel.order;

            charInfo.stamina = characterModel.stamina;
            charInfo.monsterWaveCount = characterModel.monsterWaveCount;
            charInfo.power = characterModel.power;
            charInfo.nextStaminaUpdateTime = characterModel.nextStaminaUpdateTime;

            charInfo.inventory.AddRange(characterModel.inventory);
            charInfo.skillContainer.SetSkillList(characterModel.skillList);
            charInfo.skillContainer.skillSlotList = characterModel.skillSlots;
            charInfo.guildMember = characterModel.guildMember;

            if (characterModel.guildTowerList.IsNullOrEmpty() == false)
            {
                charInfo.guildTowerList.AddRange(characterModel.guildTowerList);
            }
            charInfo.seasonClassList = characterModel.seasonClassList;
            charInfo.staminaMax = characterModel.staminaMax;
            charInfo.meteorSet = characterModel.meteorSet;
            charInfo.skillContainer.lastSkillSlot = characterModel.lastSkillSlot;
            charInfo.skillContainer.skillSlotLists = characterModel.skillSlotLists;
            tempCharacterInfoList.Add(charInfo);
        }

        // From here on characterInfoList returns the new list.
        _characterInfoList = tempCharacterInfoList;

        // Replacing the event list also invokes GameEventUpdated if it has subscribers.
        SetGameEventList(accountModel.gameEvents);
    
        SingletonMonoBehaviour<TutorialManager>.Instance.SetTutorialDone(accountModel.tutorialList);

        // Must run after the attend fields above are set, because the UI event depends on the same
        // model.
        ProcessAttend(accountModel);

        // Attendance pushes are scheduled only while attendCount is below 28, the range used to
        // index the monthly reward list.
        if (attendCount < 28)
        {
            SetLoginRewardLocalPush();
        }
    
        //inventory load
        SingletonMonoBehaviour<InventoryManager>.Instance.InitInventoryAccount(accountModel.petSlotSize, accountModel.petTicketList, accountModel.petList, accountModel.meteorList);

        // On a first login for this uid, the event update time is seeded with DateTime's default
        // value as text.
        if (PlayerPrefs.HasKey(uid + StaticData.Constants.LAST_EVENT_UPDATE_TIME) == false)
        {
            PlayerPrefs.SetString(uid + StaticData.Constants.LAST_EVENT_UPDATE_TIME, new DateTime().ToString());
        }

        // Seeded as "0" so the Int64.Parse below always finds a number for a new uid.
        if (PlayerPrefs.HasKey(uid + StaticData.Constants.TODAY_TOTAL_CONNECTING_TIME) == false)
        {
            PlayerPrefs.SetString(uid + StaticData.Constants.TODAY_TOTAL_CONNECTING_TIME, "0");
        }

        // The starting point for the first connecting-time increment, so time before login is not
        // counted.
        lastLoginTime = TimeUtil.GetServerTime();

        todayTotalConnectingTick = Int64.Parse(PlayerPrefs.GetString(_uid + StaticData.Constants.TODAY_TOTAL_CONNECTING_TIME));
        
        // Begins a one-second tracking loop; OnApplicationFocus restarts it after focus returns.
        StartCoroutine(UpdateConnectingTime(1));
    }

    /// <summary>
    /// Each run adds the server time passed since lastLoginTime, saves the total and waits
    /// delaySec. It then starts a fresh coroutine instead of looping. When focus has been lost, the
    /// next run adds nothing and ends the chain.
    /// </summary>
    IEnumerator UpdateConnectingTime(int delaySec)
    {
        if (isFocus)
        {
            DateTime curTime = TimeUtil.GetServerTime();
            // Ticks are added, for example 1.2 seconds since the last run adds 12,000,000.
            todayTotalConnectingTick += (curTime.Ticks - lastLoginTime.Ticks);
            lastLoginTime = curTime;
            PlayerPrefs.SetString(uid + StaticData.Constants.TODAY_TOTAL_CONNECTING_TIME, todayTotalConnectingTick.ToString());
            yield return new WaitForSeconds(delaySec);
            StartCoroutine(UpdateConnectingTime(delaySec));
        }
    }

    /// <summary>
    /// Called when the server reports a reset. It zeroes the stored and in-memory totals and stamps
    /// the event update time with the current server time.
    /// </summary>
    private void resetLoginTime() 
    {
        DateTime curTime = TimeUtil.GetServerTime();
        PlayerPrefs.SetString(uid + StaticData.Constants.LAST_EVENT_UPDATE_TIME, curTime.ToString());
        PlayerPrefs.SetString(uid + StaticData.Constants.TODAY_TOTAL_CONNECTING_TIME, "0");
        todayTotalConnectingTick = 0;
        // Moving the start point to now stops time from before the reset counting toward the new
        // total.
        lastLoginTime = curTime;
    }

    public DelegateHandler<TimeEventInfo> HandlerResetTimeEvent = null;
    public delegate void DelegateHandler<T>(T arg);
    
    public void RequestGetTimeEventInfo()
    {
        // The reply is handed to OnGetTimeEventInfo, and errors go to OnGetTimeEventInfoError.
        SingletonMonoBehaviour<NetworkManager>.Instance.Request(
           "Event/Time/Info",
           MessageData.Data(),
           OnGetTimeEventInfo,
           OnGetTimeEventInfoError,
           id
       );
    }

    void OnGetTimeEventInfo(string response)
    {
        // A reset value of 1 clears connection time before the handler sees the reply.
        TimeEventInfo model = JsonMapper.ToObject<TimeEventInfo>(response);
        if (model.reset == 1)
        {
            resetLoginTime();
        }
        // Calls whatever handler is assigned; Init sets it to ResetTimeEventInfo.
        HandlerResetTimeEvent((TimeEventInfo)model);
    }

    bool OnGetTimeEventInfoError(GeneralErrorModel error)
    {
        return true;
    }

    void ResetTimeEventInfo(TimeEventInfo timeInfo)
    {
        timeReward = timeInfo.timeReward;
        timeRewardListIdx = timeInfo.timeRewardListIdx;
    }

    /// <summary>
    /// Reacts only to real focus changes. On regain, lastLoginTime moves to now so background time
    /// is not counted, and tracking starts again.
    /// </summary>
    void OnApplicationFocus(bool focus) 
    {
        if (isFocus != focus) 
        {
            isFocus = focus;
            if (focus)
            {
                lastLoginTime = TimeUtil.GetServerTime();
                StartCoroutine(UpdateConnectingTime(1));
            }
        }
    }

    /// <summary>
    /// Replaces the attendance local pushes: ids 100 and 101 are always removed first. 102 is
    /// removed and nothing is added when the per-account notice setting is "false".
    /// </summary>
    private void SetLoginRewardLocalPush()
    {
        SingletonMonoBehaviour<RalratiaManager>.Instance.UnregisterLocalPush(100);
        SingletonMonoBehaviour<RalratiaManager>.Instance.UnregisterLocalPush(101);

        bool onNotice = bool.Parse(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount("LocalPushNoticeSetting", "true"));

        if (onNotice == false)
        {
            SingletonMonoBehaviour<RalratiaManager>.Instance.UnregisterLocalPush(102);
            return;
        }

        string message = string.Empty;

        // The month of server-local now, as text such as "3". Months missing from the reward data
        // fall back to the default reward month key.
        string i_currentMonth = DateTime.UtcNow.AddMilliseconds(timezoneRawOffset).Month.ToString();
        i_currentMonth = SingletonMonoBehaviour<StaticDataManager>.Instance.loginRewardData.ContainKey(i_currentMonth) ? i_currentMonth : Constants.DEFAULT_REWARD_MONTH;
                                          
        // attendCount is used as the index into the month's reward list, so the push describes the
        // reward at that position.
        ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[SingletonMonoBehaviour<StaticDataManager>.Instance.loginRewardData[i_currentMonth].LoginRewardList[attendCount].RewardItem.Id];

        // Gold and cash show a localized amount, socket parts show the item name plus its enhance
        // level, and other items show the localized name and count.
        if (itemData.Id == StaticdataConstants.GOLD)
        {
            message = string.Format(Locale.Locale.Localize("UI.Shop.GoldValue"), SingletonMonoBehaviour<StaticDataManager>.Instance.loginRewardData[i_currentMonth].LoginRewardList[attendCount].RewardItem.Count.ToString());
        }
        else if (itemData.Id == StaticdataConstants.CASH)
        {
            message = string.Format(Locale.Locale.Localize("UI.Shop.CashValue"), SingletonMonoBehaviour<StaticDataManager>.Instance.loginRewardData[i_currentMonth].LoginRewardList[attendCount].RewardItem.Count.ToString());
        }
        else if (itemData.EquipInfo.Part == ItemData.Equip.PartType.SOCKET)
        {
            message = itemData.Name + " +" + SingletonMonoBehaviour<StaticDataManager>.Instance.loginRewardData[i_currentMonth].LoginRewardList[attendCount].RewardItem.EnhanceLevel.ToString();
        }
        else
        {
            message = string.Format(Locale.Locale.Localize("UI.Event.AttendValue"), Locale.Locale.Localize(itemData.Name), SingletonMonoBehaviour<StaticDataManager>.Instance.loginRewardData[i_currentMonth].LoginRewardList[attendCount].RewardItem.Count.ToString());
        }

        // Push 100 fires after 86400 seconds, one day from now.
        SingletonMonoBehaviour<RalratiaManager>.Instance.RegisterLocalPush(
            100,
            string.Format(Locale.Locale.Localize("UI.Event.AttendLocalPushTitle"), message),
            Locale.Locale.Localize("UI.Event.AttendLocalPush"),
            86400);

        // Push 101 fires after 259200 seconds, three days from now.
        SingletonMonoBehaviour<RalratiaManager>.Instance.RegisterLocalPush(
            101,
            string.Format(Locale.Locale.Localize("UI.Event.AttendLocalPushTitle"), message),
            Locale.Locale.Localize("UI.Event.AttendLocalPush"),
            259200);

        DateTime now = TimeUtil.Now();
        // Targets 20:00 seven days ahead. For example, at 15:30 the delay is 7 days plus 4.5
        // hours, 621000 seconds.
        DateTime nextPushTime = now.AddDays(7).Date + new TimeSpan(20, 0, 0);
        TimeSpan timeDifference = nextPushTime.Subtract(now);
        SingletonMonoBehaviour<RalratiaManager>.Instance.UnregisterLocalPush(102);
        SingletonMonoBehaviour<RalratiaManager>.Instance.RegisterLocalPush(
            102,
            Locale.Locale.Localize("UI.Event.LocalPush.NotAttend7_Title"),
            Locale.Locale.Localize("UI.Event.LocalPush.NotAttend7"),
            (long)timeDifference.TotalSeconds);
    }

    /// <summary>
    /// Recomputes skill points as the account level minus one for each skill level that has level
    /// data. With level 10 and skills at levels 2 and 3 whose data all exist, point ends at 5.
    /// </summary>
    public void SetSkillList()
    {
        point = level;

        int grpLevel = 1;

        if (skillContainer.skillList != null)
        {
            foreach (var v in skillContainer.skillList)
            {
                for (int i = 0; i < v.skillLevel; i++)
                {
                    grpLevel = i + 1;
                    // Levels with no data are not counted, so they do not reduce the points.
                    var masterSkillPerLevelData = skillContainer.GetSkillLevelData(v.skillId, grpLevel);

                    if (masterSkillPerLevelData != null)
                    {
                        point--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first AttendUIEvent argument is true when the model is null or attend is false. A null
    /// model uses a count of 1.
    /// </summary>
    private void ProcessAttend(AccountModel model)
    {
        if (model == null || !model.attend)
        {
            attendUIEvent = new AttendUIEvent(true, model == null ? 1 : model.attendCnt);
        }
        else
        {
            attendUIEvent = new AttendUIEvent(false, model.attendCnt);
        }
    }

    /// <summary>
    /// 정보 갱신 Player/Account/Update
    /// </summary>
    public void UpdateAccount()
    {
        // Skips the request when the id is empty; the initial "0" does not count as empty.
        if (String.IsNullOrEmpty(this.id))
        {
            return;
        }

        SingletonMonoBehaviour<NetworkManager>.Instance.Request(
            "Player/Account/Update",
            MessageData.Data(),
            OnUpdate,
            this.id);
    }

    private void SetGameEventList(List<GameEvent> gameEventList)
    {
        gameEventContainer.gameEventList = gameEventList;

        if (GameEventUpdated != null)
        {
            GameEventUpdated();
        }
    }
    
    /// <summary>
    /// An empty response changes nothing. Otherwise the tutorial lobby hook runs if the lobby UI
    /// exists, and the game event list is replaced.
    /// </summary>
    private void OnUpdate(string response)
    {
        if (string.IsNullOrEmpty(response))
        {
            return;
        }

        if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
        {
            SingletonMonoBehaviour<TutorialManager>.Instance.OnEnterLobby();
        }

        AccountUpdateModel accountModel = JsonMapper.ToObject<AccountUpdateModel>(response);

        SetGameEventList(accountModel.gameEvents);
    }

    /// <summary>
    /// Applies level, experience, cash and booster values from the server and recomputes skill
    /// points. A null model changes nothing.
    /// </summary>
    public void UpdateAccountLevel(AccountModel model)
    {
        if (model == null)
        {
            return;
        }

        // New skills are marked only when the level rises, and CheckLevelUp later reports that
        // rise once.
        if (model.level > level)
        {
            levelUpOnUpdate = true;

            skillContainer.SetNewSkill(model.skillList);
        }

        level = model.level;
        exp = model.exp;

        Cash = model.cash;

        // Points are the level minus the sum of skill levels, for example level 12 with skills at
        // 4 and 3 gives 5.
        int ptr = model.level;
        if (skillContainer.skillList != null)
        {
            foreach (CharInfo.Skill v in skillContainer.skillList)
            {
                ptr -= v.skillLevel;
            }
        }
        point = ptr;

        openClassTypeList = model.openClassTypeList;

        nmBooster = model.nmBooster;
        mwBooster = model.mwBooster;
    }

    /// <summary>
    /// Collects class types that are open and have not been announced yet. Each check marks its
    /// key, so a type is returned only once per account.
    /// </summary>
    public List<StaticData.ClassData.ClassType> GetNewOpenClassType()
    {
        List<StaticData.ClassData.ClassType> result = new List<StaticData.ClassData.ClassType>();

        result = GetNewOpenClassTypeInternal("OpenClassTypeScythe_03",  StaticData.ClassData.ClassType.Scythe_03, result);
        result = GetNewOpenClassTypeInternal("OpenClassTypeShadowMage", StaticData.ClassData.ClassType.ShadowMage, result);
        result = GetNewOpenClassTypeInternal("OpenClassTypeAssassin",  StaticData.ClassData.ClassType.Assassin,   result);
        result = GetNewOpenClassTypeInternal("OpenClassTypeAssassin",  StaticData.ClassData.ClassType.DemonBlade, result);

        return result;
    }

    /// <summary>
    /// A stored value of 0 means not yet announced. Finding the class in openClassTypeList adds it
    /// to result and sets the key to 1, so later calls skip it.
    /// </summary>
    private List<StaticData.ClassData.ClassType> GetNewOpenClassTypeInternal(string key, StaticData.ClassData.ClassType classType, List<StaticData.ClassData.ClassType> result)
    {
        int value = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetIntAccount(key, 0);

        if (value == 0)
        {
            foreach (int i in this.openClassTypeList)
            {
                if (i == (int)classType)
                {
                    result.Add(classType);
                    SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetIntAccount(key, 1);
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Class type values from 0 to 99 are always open. Other values, such as 150, are open only
    /// when openClassTypeList contains them.
    /// </summary>
    public bool IsOpenClassType(StaticData.ClassData.ClassType classType)
    {
        bool result = false;
        if ((int)classType >= 0 && (int)classType < 100)
        {
            result = true;
        }
        else
        {
            foreach (int i in this.openClassTypeList)
            {
                if (i == (int)classType)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true once after a level rise seen by UpdateAccountLevel, then false until the next
    /// rise.
    /// </summary>
    public bool CheckLevelUp()
    {
        if (levelUpOnUpdate)
        {
            levelUpOnUpdate = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    public void CheckLoginForbidden()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.Request(
            "CheckLoginForbidden",
            MessageData.Data(),
            OnCheckLoginForbidden,
            OnCheckLoginForbiddenError,
            id);
    }

    private void OnCheckLoginForbidden(string response)
    {
        // A null response leaves the game running; otherwise the text must parse as a bool.
        if (response == null)
        {
            return;
        }
        bool checkLoginForbidden = bool.Parse(response);

        if (checkLoginForbidden)
        {//계정 차단 됐으니 게임 종료
            PopupNotice.Open(PopupNotice.type.LoginForbidden);
        }
    }

    private bool OnCheckLoginForbiddenError(GeneralErrorModel error)
    {
        // 에러인 경우에도 계속 진행 되도록 한다
        return true;
    }

    /// <summary>
    /// order 수정
    /// </summary>
    public void UpdateOrder(string characterId, int order)
    {
        // The reply goes to OnUpdateOrder, and errors are mapped to UI error types by
        // OnUpdateOrderError.
        SingletonMonoBehaviour<NetworkManager>.Instance.Request(
            "UpdateOrder",
            MessageData.Data(
                "characterId", characterId,
                "order", order),
            OnUpdateOrder,
            OnUpdateOrderError,
            id);
    }

    private void OnUpdateOrder(string response)
    {
        // Nothing changes without a response or before the character list exists.
        if (response == null || characterInfoList == null)
        {
            return;
        }

        AccountOrderModel accountOrderModel = JsonMapper.ToObject<AccountOrderModel>(response);
        this.lastMainCharacterChanged = accountOrderModel.lastMainCharacterChanged;
        {
            // Every character's order is rewritten from the reply: a matching id takes the
            // server's order, and an unlisted character or a null list gives 0.
            foreach (CharInfo v in _characterInfoList)
            {
                CharInfo o = v;
                if (accountOrderModel.characterOrderList == null)
                {
                    o.order = 0;
                    continue;
                }
                CharacterOrderModel a = accountOrderModel.characterOrderList.Find((CharacterOrderModel obj) => obj.id == o.id);
                if (a != null)
                {
                    o.order = a.order;
                    continue;
                }
                o.order = 0;
            }
        }

        if (SingletonMonoBehaviour<UICharacterManager>.IsInit)
        {
            SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultUpdateOrder(UICharacterManager.ErrorType.Success);
        }
    }

    /// <summary>
    /// Maps known server error codes to UI error types, with other codes mapping to Fail. The UI is
    /// told only when its manager is initialized.
    /// </summary>
    private bool OnUpdateOrderError(GeneralErrorModel error)
    {
        if (SingletonMonoBehaviour<UICharacterManager>.IsInit)
        {
            UICharacterManager.ErrorType errType = UICharacterManager.ErrorType.Fail;
 
            if (error.ErrorCode == (int)ERROR_CODE.ALREADY_USED_SLOT)
            {
                errType = UICharacterManager.ErrorType.InvalidSlot;
            }
            else if (error.ErrorCode == (int)ERROR_CODE.NO_CHARACTER)
            {
                errType = UICharacterManager.ErrorType.NoCharacter;
            }
            else if (error.ErrorCode == (int)ERROR_CODE.ALREADY_USED_CLASS)
            {
                errType = UICharacterManager.ErrorType.OutOfClass;
            }
            else if (error.ErrorCode == (int)ERROR_CODE.LEVEL_IS_TOO_LOW)
            {
                errType = UICharacterManager.ErrorType.InvalidLevel;
            }
            else if (error.ErrorCode == (int)ERROR_CODE.MAIN_ALREADY_CHANGED)
            {
                errType = UICharacterManager.ErrorType.MainAlreadyChanged;
            }
            else
            {
                errType = UICharacterManager.ErrorType.Fail;
            }
            SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultUpdateOrder(errType);
        }

        return true;
    }

    /// <summary>
    /// Returns the first character whose order GameUtilManager treats as main, or null when none
    /// matches.
    /// </summary>
    public CharInfo GetMainCharacter()
    {
        foreach (CharInfo v in _characterInfoList)
        {
            if (SingletonMonoBehaviour<GameUtilManager>.Instance.IsMainCharacter(v.order))
            {
                return v;
            }
        }
        return null;
    }

    /// <summary>
    /// True when unlockOrder is set or any character has reached the main-character unlock level.
    /// It is false when the list is not built yet.
    /// </summary>
    public bool ExistMainCharacter()
    {
        if (unlockOrder)
        {
            return true;
        }
        if (_characterInfoList == null) 
        {
            return false;
        }
        bool retVal = false;
        foreach (var v in _characterInfoList)
        {
            if (v.level >= SingletonMonoBehaviour<GameUtilManager>.Instance.mainCharacterUnlockLevel)
            {
                retVal = true;
                break;
            }
        }
        return retVal;
    }

    public void DeleteCharacter(string characterId)
    {
        // The lambda captures characterId, so the reply handler knows which character to remove.
        SingletonMonoBehaviour<NetworkManager>.Instance.Request(
            "Player/Character/Delete",
            MessageData.Data(),
            (string response) =>
            {
                this.OnDeleteCharacter(response, characterId);
            },
            _id, characterId);
    }
    
    /// <summary>
    /// On success it removes the character locally, moves the main role if needed and applies
    /// returned meteor items. It then tells the character UI the result.
    /// </summary>
    private void OnDeleteCharacter(string response, string id)
    {
        DeleteCharacterModel model = JsonMapper.ToObject<DeleteCharacterModel>(response);

        if (model.success)
        {
            CharInfo charInfo = characterInfoList.Find(obj => obj.id == id);
            if (charInfo != null)
            {
                characterInfoList.Remove(charInfo);
            }

            // When the deleted character was main, the new main id gets order 1 and every other
            // character gets 0.
            if (model.wasMain)
            {
                foreach (CharInfo info in characterInfoList)
                {
                    if (info.id == model.newMainId)
                    {
                        info.order = 1;
                    }
                    else
                    {
                        info.order = 0;
                    }
                }
            }

            if (!model.meteorList.IsNullOrEmpty())
            {
                SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.meteorList);
            }
        }

        if (SingletonMonoBehaviour<UICharacterManager>.IsInit)
        {
            if (model.success)
            {
                SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultCharacterDelete(model.success, UICharacterManager.ErrorType.Success);
                SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultUpdateOrder(UICharacterManager.ErrorType.Success);
            }
            else
            {
                if (model.errorCode == 0)
                {//created in two days
                    SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultCharacterDelete(model.success, UICharacterManager.ErrorType.CannotDeleteCharacterWithin2Days);
                }
                else if (model.errorCode == 1)
                {//guild exist
                    SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultCharacterDelete(model.success, UICharacterManager.ErrorType.GuildExist);
                }
                else
                {
                    SingletonMonoBehaviour<UICharacterManager>.Instance.UI_ResultCharacterDelete(model.success, UICharacterManager.ErrorType.Fail);
                }
            }
        }
    }

    /// <summary>
    /// Returns the enhance level of the first weapon found in the equipment tab, or 0 when the
    /// character, its inventory or a weapon is missing.
    /// </summary>
    public int GetEquipedWeaponEnhanceLevel(string characterName)
    {
        CharInfo charInfo = characterInfoList.Find(obj => obj.name == characterName);

        if (charInfo == null || charInfo.inventory == null)
        {
            return 0;
        }

        foreach (InventoryModel v in charInfo.inventory)
        {
            if (v.tabIndex != (int)ItemData.InventoryTabType.EQUIPMENT_TAB)
            {
                continue;
            }
            if (v.equipPart == (int)ItemData.Equip.PartType.WEAPON)
            {
                return v.enhanceLevel;
            }
        }
        return 0;
    }

    /// <summary>
    /// Starts from the class default mesh. When GetAvatarHideSetting(name, 0) returns true, the
    /// first avatar body item's mesh is used instead. An unknown name gives null.
    /// </summary>
    public string GetCurrentBodyMeshPath(string characterName)
    {
        CharInfo charInfo = characterInfoList.Find((CharInfo obj) => obj.name == characterName);
        if (charInfo == null)
        {
            return null;
        }

        bool awakeningLookHide = StaticFunctions.GetAwakeningLookHideSetting(characterName);

        string result = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[charInfo.classTypeString].GetDefaultMeshPath(awakeningLookHide);

        if (!StaticFunctions.GetAvatarHideSetting(characterName, 0))
        {
            return result;
        }

        foreach (var v in charInfo.inventory)
        {
            ItemData itemdata = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[v.itemId];
            if ((ItemData.Equip.PartType)v.equipPart == ItemData.Equip.PartType.AVATAR_BODY)
            {
                result = itemdata.EquipInfo.MeshPath;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Starts from the class default weapon mesh.
    /// </summary>
    public string GetCurrentWeaponMeshPath(string characterName)
    {
        CharInfo charInfo = characterInfoList.Find((CharInfo obj) => obj.name == characterName);

        bool awakeningLookHide = StaticFunctions.GetAwakeningLookHideSetting(characterName);

        string result = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[charInfo.classTypeString].GetDefaultWeaponMeshPath(awakeningLookHide);

        // With setting 1 false, the last weapon with a non-empty mesh path wins.
        if (!StaticFunctions.GetAvatarHideSetting(characterName, 1))
        {
            foreach (InventoryModel v in charInfo.inventory)
            {
                ItemData itemdata = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[v.itemId];

                if (v.equipPart == (int)ItemData.Equip.PartType.WEAPON)
                {
                    if (string.IsNullOrEmpty(itemdata.EquipInfo.MeshPath) == false)
                    {
                        result = itemdata.EquipInfo.MeshPath;
                    }
                }
            }

            return result;
        }

        // Otherwise the first avatar weapon, when avatar weapons are shown, replaces the result
        // and ends the search. A weapon seen earlier in the loop sets the result until then.
        foreach (var v in charInfo.inventory)
        {
            ItemData itemdata = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[v.itemId];

            if (SingletonMonoBehaviour<UserSettingManager>.Instance.showWeaponAvatar && (ItemData.Equip.PartType)v.equipPart == ItemData.Equip.PartType.AVATAR_WEAPON)
            {
                result = itemdata.EquipInfo.MeshPath;
                break;
            }

            if ((ItemData.Equip.PartType)v.equipPart == ItemData.Equip.PartType.WEAPON)
            {
                result = itemdata.EquipInfo.MeshPath;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the enhance level of the last weapon entry, from any inventory tab, or 0 when there
    /// is none.
    /// </summary>
    public int GetCurrentWeaponEnhanceValue(string characterName)
    {
        CharInfo charInfo = characterInfoList.Find((CharInfo obj) => obj.name == characterName);

        Int32 value = 0;
        foreach (var v in charInfo.inventory)
        {
            if ((ItemData.Equip.PartType)v.equipPart == ItemData.Equip.PartType.WEAPON)
            {
                value = v.enhanceLevel;
            }
        }

        return value;
    }

    /// <summary>
    /// Returns an empty string unless GetAvatarHideSetting(name, 2) is true. Otherwise it returns
    /// the effect path of the first avatar accessory, or empty when there is none.
    /// </summary>
    public string GetCurrentAvatarAccesoryEffectPath(string characterName)
    {
        CharInfo charInfo = characterInfoList.Find((CharInfo obj) => obj.name == characterName);

        String result = string.Empty;

        if (!StaticFunctions.GetAvatarHideSetting(characterName, 2))
        {
            return result;
        }

        foreach (var v in charInfo.inventory)
        {
            ItemData itemdata = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[v.itemId];
            if ((ItemData.Equip.PartType)v.equipPart == ItemData.Equip.PartType.AVATAR_ACCESSORY)
            {
                result = itemdata.EquipInfo.EffectPath;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first character with that order, or null.
    /// </summary>
    public CharInfo GetCharInfoByOrder (int order)
    {
        return characterInfoList.Find((CharInfo obj) => obj.order == order);
    }

    public CharInfo GetCharInfo(string name)
    {
        return characterInfoList.Find((CharInfo obj) => obj.name == name);
    }

    public void BuyOpenClassType(StaticData.ClassData.ClassType classType)
    {
        // The reply goes to OnBuyOpenClassType, which updates cash and the open class list.
        SingletonMonoBehaviour<NetworkManager>.Instance.Request(
            "Shop/BuyOpenClassType",
            MessageData.Data("ClassType", (int)classType),
            OnBuyOpenClassType,
            _id);
    }

    /// <summary>
    /// Moves the current player character to the front and keeps the others in their order, for
    /// example [A, B, C] with C current becomes [C, A, B]. Nothing changes when no name matches.
    /// </summary>
    public void OrderCharacterListByLastPlay()
    {
        List<CharInfo> sortList = new List<CharInfo>();
        CharInfo tCharInfo = this._characterInfoList.Find((CharInfo charInfo)=> { return charInfo.name == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name; });

        if (tCharInfo == null)
        {
            return;
        }

        sortList.Add(tCharInfo);
        for (int i = 0; i < this._characterInfoList.Count; i++)
        {
            if (tCharInfo.name == this._characterInfoList[i].name)
            {
                continue;
            }

            sortList.Add(this._characterInfoList[i]);
        }

        // The old list object is emptied before the field points at the new one, so references
        // taken earlier see an empty list.
        this._characterInfoList.Clear();
        this._characterInfoList = sortList;

    }
    private void OnBuyOpenClassType(string response)
    {
        BuyOpenClassTypeModel buyOpenClassType = JsonMapper.ToObject<BuyOpenClassTypeModel>(response);

        Cash = buyOpenClassType.cash;
        // The list may be null if no account snapshot carried one, so it is created before the
        // purchased type is added.
        if (openClassTypeList == null)
        {
            openClassTypeList = new List<int>();
        }
        openClassTypeList.Add(buyOpenClassType.openClassType);
    }

    public bool HaveNewSkill ()
    {
        return SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.IsExistNewSkill();
    }
    
    /// <summary>
    /// The highest level among all characters, 0 for an empty list.
    /// </summary>
    public int highestCharacterLevel
    {
        get
        {
            int retVal = 0;

            CharInfo charInfo = null;
            for (int i = 0; i < this._characterInfoList.Count; i++)
            {
                charInfo = this._characterInfoList[i];
                if (retVal < charInfo.level)
                {
                    retVal = charInfo.level;
                }
            }
            return retVal;
        }
    }

    /// <summary>
    /// A base of 10 plus the skill's parameter, for example "5" gives 15. It stays 10 when the
    /// skill has no level data.
    /// </summary>
    public float GetSubCharacterAddedExp()
    {
        MasterSkillInfoPerLevel masterSkillInfoPerLevel = this.skillContainer.GetSkillLevelData("MT_SUBEXP_UP");

        if (masterSkillInfoPerLevel != null)
        {
            return 10f + float.Parse(masterSkillInfoPerLevel.descParam.value);
        }

        return 10f;
    }

    public bool isUsingMaoSupport
    {
        get
        {
            // Support is active while its start time plus the VIP-based duration set in
            // OnGetAccount is later than UTC now.
            return this.maoSupportStart.AddMinutes(Constants.MAOSUPPORT_DURATION_IN_MIN) > TimeUtil.NowUtc();
        }
    }

    /// <summary>
    /// The expedition resets daily at 06:00 server-local time. It is available when the last clear
    /// is earlier than the most recent 06:00.
    /// </summary>
    public bool isEnableExpedition
    {
        get
        {
            DateTime nowTimeStamp = TimeUtil.GetServerTime(timezoneRawOffset);

            // Before 06:00 the latest reset belongs to the previous day, so at 04:00 the boundary
            // is yesterday's 06:00.
            if (nowTimeStamp.Hour < 06)
            {
                nowTimeStamp = nowTimeStamp.AddDays(-1);
            }

            DateTime updateTimeStamp = new DateTime(nowTimeStamp.Year, nowTimeStamp.Month, nowTimeStamp.Day, 06, 00, 00);

            if (updateTimeStamp > this.expeditionLastClear)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Each index maps to one bit. With firstPackage 5 (binary 101), index 1 is purchasable and
    /// index 2 is not.
    /// </summary>
    public bool IsPurchasableFirstPackage(int firstPackageIndex)
    {
        if ((firstPackage & (1 << firstPackageIndex)) == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the last purchase time held by the product package controller.
    /// </summary>
    public DateTime lastPurchaseWeeklyPackage
    {
        get { return productPackageController.lastPurchase; }
    }
}
