/*
 * Drives the world raid boss screen. It shows the boss from static data and asks the server for
 * the ranking list and the player's own record whenever a ranking tab becomes active, then pages
 * through that list four rows at a time. A current-season response also starts a once-per-second
 * countdown and copies boss HP, player damage, a remaining-time ratio and the boss name into
 * PlayerManager.temporarySceneInitValues. It may also chain two more requests that end in a boss
 * kill success or fail popup. Buttons are dispatched by GameObject name, and two-button popups
 * record a PopupType first so that SendPopupOk and SendPopupNo know which follow-up to run.
 */
using UnityEngine;
using Lobby;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using System.Linq;
using Lobby.Item;
using System;
using System.Text;
using Locale;
using KritikaMobile.Network;
using LitJson;

/// <summary>
/// Singleton screen controller that also registers itself with BackKeyManager while enabled, so the
/// device back key behaves like the lobby button.
/// </summary>
public class UISelectWorldRaidManager : SingletonMonoBehaviour<UISelectWorldRaidManager>, IBackKeyResponse
{

    /// <summary>
    /// Members must match the buttons' GameObject names exactly, because OnClickButtonEvent turns
    /// the clicked object's name into this enum with Enum.Parse.
    /// </summary>
    public enum ButtonType
    {
        Button_GoLobby,
        Button_GameStart,      // 게임 시작하기
        Button_Info,           // help 
        Button_Card,           // + 버튼
        Button_SeasonRank,     // 시즌 보상
    }

    /// <summary>
    /// Records which popup is open so the shared SendPopupOk and SendPopupNo handlers can choose
    /// the follow-up action; both reset it to None after handling, except the pet level branch of
    /// SendPopupNo.
    /// </summary>
    public enum PopupType
    {
        None,
        Error,
        RequestOpenSlot,
        RequestOpenSocketSlot,
        RequestMonsterWaveTicket,
    }

    /// <summary>
    /// Member names are also stored as strings in each TabButtonController.Type and parsed back in
    /// OnSelectTab, so renaming a member changes both sides.
    /// </summary>
    public enum TabMenuType
    { 
        TotalRank,
        LeagueRank
    }

    public GameObject page;
    public GameObject buttonForward;
    public GameObject buttonBack;

    public UILabel labelPage;

    public GameObject PopupHelp;
    public PopupCharDetailInfo PopupCharDetailInfo;
    public List<UIToggle> tabs = new List<UIToggle>();
    public PopupWorldRaidBossKillResult PopupWorldRaidBossKillSuccess;
    public PopupWorldRaidBossKillResult PopupWorldRaidBossKillFail;
    public SeasonRewardInfoList SeasonRewardInfoList;

    public WorldRaidInfo WorldRaidInfo;

    public UISprite iconBoss;
    public UILabel labelBossName;
    public UILabel labelBossDescTitle;
    public UILabel labelBossDesc;
    public UILabel labelBossHpPer;
    public UILabel labelBossHpValue;
    public IncreaseprogressBar gaugeBosshp;

    public UILabel labelRemainTime;
    public UILabel labelFinishRemainTime;
    public UILabel labelGameStart;
    public GameObject iconCear;

    /// <summary>
    /// Row widgets for one page; this list must hold at least onePageNum entries, since ResultList
    /// and OnChangePageList index ranks[0] to ranks[onePageNum - 1] directly.
    /// </summary>
    public List<RankListContents> ranks = new List<RankListContents>( );

    public RankListContents myRank = new RankListContents();

    #region Info popup variables
    /// <summary>
    /// Number of tickets one entry needs. GameStart compares the ticket count against 1 * this
    /// value, so with the default 5, a player holding 4 tickets gets the ticket purchase popup.
    /// </summary>
    [HideInInspector]
    public int selectedUseTicketIndex = 5;
    #endregion

    #region inventoty is full variables
    /// <summary>
    /// Refreshed by UI_ResultInventoryInfo; GameStart refuses entry while any of these three flags
    /// is true.
    /// </summary>
    [HideInInspector]
    public bool isInvenFull;
    [HideInInspector]
    public bool isSocketFull;
    [HideInInspector]
    public bool isMeteorFull;
    #endregion

    /// <summary>
    /// Rows per ranking page; it drives the paging math in ResultList, OnChangePageList and
    /// OnSetPageNum.
    /// </summary>
    private int onePageNum = 4;

    private WorldRaidController WorldRaidController;
    /// <summary>
    /// Full ranking list from the latest response; OnChangePageList takes each page as a slice of
    /// it.
    /// </summary>
    private List<KritikaMobile.Network.Model.RankingModel> worldRaidRankList = new List<KritikaMobile.Network.Model.RankingModel>();

    private StaticData.WorldRaidData bossData;
    /// <summary>
    /// Both values are zero-based, so totalPage is the index of the last page, not a page count.
    /// </summary>
    private int currentPage;
    private int totalPage;

    [HideInInspector]
    public TabMenuType selectedType;

    [HideInInspector]
    public PopupType popupType;

    /// <summary>
    /// Display name passed to WorldRaidInfo; it starts as the static name and may be replaced by
    /// the server name.
    /// </summary>
    private string bossName;
    /// <summary>
    /// Server-supplied boss name from the previous-season ranking reply; it is used only when the
    /// boss data enables useServerSetting.
    /// </summary>
    private string userBossName = string.Empty;
    /// <summary>
    /// Shared scratch buffer for GameStart, OnSetPageNum and SendPopupNo; each use clears it with
    /// Length = 0 first.
    /// </summary>
    private StringBuilder builder = new StringBuilder();
    private KritikaMobile.Network.Model.RankingModel lastMyRankInfo;
    /// <summary>
    /// Milliseconds left on the displayed countdown; ActivatedTimer lowers it by 1000 on each tick.
    /// </summary>
    private long remainTime;
    /// <summary>
    /// True while the server reports a negative season finish time. It blocks game entry and
    /// switches the timer to the damage-calculation format.
    /// </summary>
    private bool isDamageCalculation;
    private bool isCurrnetSeason;
    /// <summary>
    /// Handle to the live tick coroutine, so StartTimer can stop it before starting another one.
    /// </summary>
    private Coroutine timerRoutine;
 

    /// <summary>
    /// Wires the tabs before any data arrives. Each tab's Type string is what OnSelectTab parses
    /// back, and the localized class name fills the second tab's title. OnSetWorldBossInfo must run
    /// here because the later server handlers read bossData. isCurrnetSeason is fixed once here
    /// from StageManager, and the inventory flags are captured for GameStart.
    /// </summary>
    public override void Init()
	{
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("Sound/Wave/BGM/bgm_Lobby");

        SingletonMonoBehaviour<TutorialManager>.Instance.OnEnterMonsterWaveMode();

        string classType = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());

        tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.TotalRank.ToString();
        tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.LeagueRank.ToString();

        tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.Rank." + TabMenuType.TotalRank.ToString());
        tabs[1].gameObject.GetComponent<TabButtonController>().Title = string.Format(Locale.Locale.Localize("UI.Rank.ClassRank"), classType);

        foreach (UIToggle tab in tabs)
        {
            if (tab != null)
            {
                // OnSelectTab is called on every toggle change, including the toggle being
                // switched off.
                EventDelegate.Add(tab.onChange, OnSelectTab);
            }
        }

        OnSetWorldBossInfo();

        isCurrnetSeason = SingletonMonoBehaviour<StageManager>.Instance.CurrentWorldRaidSeason == SingletonMonoBehaviour<StageManager>.Instance.SelectWorldRaidSeason;

        UI_ResultInventoryInfo();

        // Created last; only GameStart uses it.
        this.WorldRaidController = new WorldRaidController();
    }

	private void Start()
	{
		// Hosting the coroutine on this behaviour ties its life to this object: it ends when the
		// object is disabled or destroyed.
		StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
	}

    #region TAB
    /// <summary>
    /// 이벤트에 의해 유니버셜 - 레그 탭 전환시 실행됨
    /// </summary>
    private void OnSelectTab()
    {
        // Only the newly selected toggle has value true; the toggle switched off in the same
        // change is skipped, so one request goes out per switch.
        if (UIToggle.current.value)
        {
            string type = UIToggle.current.GetComponent<TabButtonController>().Type;
            selectedType = (TabMenuType)System.Enum.Parse(typeof(TabMenuType), type);
            // In the current season the request carries only the league flag. For a past season it
            // adds the selected season and boss id, and the countdown label is blanked because
            // OnGetLastWorldRaidMyRankingInfo shows the finish time instead.
            if (isCurrnetSeason)
            {
                NetworkManager.Instance.RequestAuto(
                 "Scene/SelectWorldRaid",
                 MessageData.Data(
                     "isLeague", selectedType == TabMenuType.LeagueRank ? true : false
                 ),
                 OnGetLastWorldRaidMyRankingAll
             );
            }
            else
            {
                labelRemainTime.text = "-";
                labelFinishRemainTime.gameObject.SetActive(true);
                NetworkManager.Instance.RequestAuto(
                 "Scene/SelectWorldRaid",
                 MessageData.Data(
                     "Season", SingletonMonoBehaviour<StageManager>.Instance.SelectWorldRaidSeason,
                     "BossId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
                     "isLeague", selectedType == TabMenuType.LeagueRank ? true : false
                 ),
                 OnGetLastWorldRaidMyRankingAll
             );
            }

        }
    }

    #endregion TAB


    #region BUTTON
    /// <summary>
    /// 게임시작 이벤트
    /// </summary>
    private void GameStart()
    {
        // Adds the sound component on first use and reuses it after that. The checks below run in
        // priority order: ticket shortage, then full equipment, socket and meteor inventories. The
        // start request is sent only when all of them pass.
        if (!gameObject.GetComponent<UISoundController>())
        { gameObject.AddComponent<UISoundController>(); }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_StageStart";
        gameObject.GetComponent<UISoundController>().Play();
        // 스테이지 입장권 부족
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount < (1 * selectedUseTicketIndex))
        {
            // The message receives the ticket name twice: once plain and once wrapped in a colour
            // tag built in builder. SendPopupOk then opens the ticket shop list.
            popupType = PopupType.RequestMonsterWaveTicket;

            builder.Length = 0;
            builder.Append("[7c0000][");
            builder.Append(Locale.Locale.Localize("UI.Common.MONSTER_WAVE_TICKET"));
            builder.Append("][-]");

            string msg = string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), Locale.Locale.Localize("UI.Common.MONSTER_WAVE_TICKET"), builder.ToString());
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, msg, 16);

        }
        // 인벤토리 공간 없음
        else if (isInvenFull)
        {
            Popup.ShowPopupInventoryFull("Root Panel");
            // The inventory-full popup needs no follow-up, so popupType is cleared.
            popupType = PopupType.None;
        }
        // 소켓 공간 없음
        else if (isSocketFull)
        {
            popupType = PopupType.RequestOpenSocketSlot;
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 16);
        }
        // 메테오 공간 없음
        else if (isMeteorFull)
        {
            // The meteor popup passes its own Yes callback to load the meteor scene instead of
            // setting popupType, so popupType keeps whatever value it had before.
            Popup.ShowPopup(
               Popup.PopupSetType.TwoButton,
               "Root Panel",
               500,
               300,
               "UI.Meteor.RequestOpenSlot",
               16,
               string.Empty,
               Locale.Locale.Localize("UI.Common.Yes"),
               Locale.Locale.Localize("UI.Common.No"),
               () => { LoadScence(StaticdataConstants.SCENE_METEOR); },
               null
               );
        }
        // 게임 입장
        else
        {
            // Sends the current stage id and the main weapon info; WorldRaidController handles the
            // response.
            WorldRaidController.RequestStartWorldRaid(
             SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
             SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo()
         );
        }
    }

    /// <summary>
    /// Handles every button on the screen. The GameObject name is parsed into ButtonType, so a name
    /// outside the enum makes Enum.Parse throw ArgumentException.
    /// </summary>
    private void OnClickButtonEvent(GameObject _go)
    {
        if (!gameObject.GetComponent<UISoundController>())
        { gameObject.AddComponent<UISoundController>(); }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();
        switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_GoLobby:
                SceneLoader.LoadBack();
                break;
            case ButtonType.Button_GameStart:
                   // Entry checks in order. A past season gets NoEnter. In the current season, a
                   // damage calculation whose countdown has already run out also gets NoEnter, and
                   // a running calculation gets NoEnterDamageCalculation. Only otherwise does
                   // GameStart run its own checks.
                   if (StageManager.Instance.CurrentWorldRaidSeason != StageManager.Instance.SelectWorldRaidSeason)
                {
                    popupType = PopupType.Error;
                    UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.SelectWorldRaid.NoEnter"));
                }
                else
                {
                    if (isDamageCalculation && remainTime < 0)
                    {
                        popupType = PopupType.Error;
                        Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 550, 300, "UI.SelectWorldRaid.NoEnter", 16);
                        return;
                    }
                    if (isDamageCalculation)
                    {
                        popupType = PopupType.Error;
                        UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.SelectWorldRaid.NoEnterDamageCalculation"));
                    }
                    else
                    {
                        GameStart();
                    }
                }
                break;
            case ButtonType.Button_Info:
                PopupHelp.SetActive(true);
                break;
            case ButtonType.Button_Card:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.MONSTER_WAVE_TICKET, 100);
                break;
            case ButtonType.Button_SeasonRank:
                // Opens the reward list only while it is hidden, so repeated presses do not run
                // Init again on a list that is already open.
                if(SeasonRewardInfoList != null && !SeasonRewardInfoList.gameObject.activeSelf)
                {
                    SeasonRewardInfoList.Show();
                    SeasonRewardInfoList.Init(RankingController.RankType.WorldRaid);
                }
                break;
        }
    }

    #endregion BUTTON

    #region BOSSINFO
    /// <summary>
    /// Reads the static boss record for the current stage id and fills the icon, name and
    /// description. The icon name is built from the one-based index, so Index 0 gives
    /// bossicon_WR_St01. MakePixelPerfect resets the sprite size before the fixed 1.48 scale is
    /// applied.
    /// </summary>
    private void OnSetWorldBossInfo()
    {
                   
        bossData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.worldRaidData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];

        int boss = bossData.Index;

        iconBoss.spriteName = "bossicon_WR_St0" + (boss + 1);
        iconBoss.MakePixelPerfect();
        iconBoss.transform.localScale = new Vector3(1.48f, 1.48f, 1.0f);

        labelBossName.text = bossData.Name;
        labelBossDescTitle.text = string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.BossDescTitle"), labelBossName.text.ToString());
        labelBossDesc.text = bossData.Desc;
        bossName = labelBossName.text;

    }

    /// <summary>
    /// Used only in the current season. It starts the countdown, publishes values for the next
    /// scene through temporarySceneInitValues, and may start the previous-season result popup
    /// chain.
    /// </summary>
    private void OnGetWorldRaidMyRankingInfo(KritikaMobile.Network.Model.WRRankingInfoModel model, double bossMaxhp, double bossHp)
    {
        lastMyRankInfo = model.lastRankingInfo;
        iconCear.SetActive(false);

        // A negative finish time switches to damage-calculation mode. The countdown then covers
        // what is left of a 1,800,000 ms (30 minute) window; for example, a finish time of
        // -600,000 leaves 1,200,000 ms.
        isDamageCalculation = model.seasonFinishTime < 0 ? true : false;
        if (isDamageCalculation)
        {
            remainTime = 1800000 + model.seasonFinishTime;
        }
        else
        {
            remainTime = model.seasonFinishTime;
        }
        StartTimer(labelRemainTime, isDamageCalculation);
        labelFinishRemainTime.gameObject.SetActive(false);
        labelGameStart.gameObject.SetActive(true);

        // 내 데미지 추가.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("MyWorldRaidDamage"))
        {
            // Each key is removed before it is added, so every response replaces the earlier value
            // instead of adding a second one.
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("MyWorldRaidDamage");
        }
        if (model.rankingInfo != null)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("MyWorldRaidDamage", model.rankingInfo.point.ToString());
        }
        else
        {
            // Without a ranking record, the player's damage is stored as zero.
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("MyWorldRaidDamage", "0");
        }

        // 보스 홀피 추가.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidBossHP"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("WorldRaidBossHP");
        }
        // Convert.ToInt64 rounds the HP to a whole number. The value can be negative when recorded
        // damage exceeds max HP.
        SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("WorldRaidBossHP", Convert.ToInt64(bossHp).ToString());

        // 보스 최대 hp 추가
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidBossMaxHP"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("WorldRaidBossMaxHP");
        }
        SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("WorldRaidBossMaxHP", Convert.ToInt64(bossMaxhp).ToString());

        // 보스 시간
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidRemainTime"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("WorldRaidRemainTime");
        }
        // Stores the fraction of the season left: the finish time in seconds divided by (period
        // hours in seconds minus 1800). With period 24 and 43,200,000 ms left, that is 43200 /
        // (86400 - 1800), about 0.51. During damage calculation the finish time is negative, so
        // the fraction is negative too.
        SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.
            Add("WorldRaidRemainTime", (model.seasonFinishTime / 1000f / (model.period * 3600f - 1800f)).ToString());

        //보스 이름.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidBossName"))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("WorldRaidBossName");
        }
        SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("WorldRaidBossName", labelBossName.text);


        // 랭킹 변화 정보 생성 부 추가.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.showBRRankChange == true)
        {
            // Runs once per showBRRankChange flag. Previous-season results are fetched when a
            // stored season exists (-1 means none) and differs from the response's season, or when
            // the WorldRaid stage reward status is 0. Both branches send the same request for
            // SelectWorldRaidSeason - 1.
            int preSeason = RankingController.GetInfo(RankingController.RankType.WorldRaid, RankingController.InfoType.Season);
            if (preSeason != -1 && preSeason != model.season)
            {
                NetworkManager.Instance.RequestAuto(
                     "WorldRaid/RankingInfo",
                     MessageData.Data(
                         "Season", StageManager.Instance.SelectWorldRaidSeason - 1,
                         "BossId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID
                     ),
                     OnGetPrevWorldRaidRankingInfo
                 );
            }
            else if (PlayerManager.Instance.RewardInfo.stageRewardInfo["WorldRaid"].status == 0)
            {
                NetworkManager.Instance.RequestAuto(
                     "WorldRaid/RankingInfo",
                     MessageData.Data(
                         "Season", StageManager.Instance.SelectWorldRaidSeason - 1,
                         "BossId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID
                     ),
                     OnGetPrevWorldRaidRankingInfo
                 );
            }
            // Saves this season and, when present, the player's rank and total rank count, so the
            // next comparison sees the new season.
            RankingController.SetInfo(RankingController.RankType.WorldRaid, RankingController.InfoType.Season, model.season);
            if (model.rankingInfo != null)
            {
                RankingController.SetInfo(RankingController.RankType.WorldRaid, RankingController.InfoType.TotalRank, model.rankingInfo.rank);
                RankingController.SetInfo(RankingController.RankType.WorldRaid, RankingController.InfoType.TotalCount, model.rankingInfo.cntRank);
            }
            // Cleared so this ranking-change work happens only once until the flag is set again.
            PlayerManager.Instance.showBRRankChange = false;
        }
    }

    /// <summary>
    /// Single handler for both tab requests. It splits the combined reply: ranking rows go to the
    /// paged list, and the player's record goes to the boss panel and timer.
    /// </summary>
    private void OnGetLastWorldRaidMyRankingAll(string response)
    {
        var model = JsonMapper.ToObject<KritikaMobile.Network.Model.SceneSelectWorldRaidModel>(response);
        OnGetLastWorldRaidRankingList(model.listRanking);
        OnGetLastWorldRaidMyRankingInfo(model.myRanking);
    }

    /// <summary>
    /// Fills the info panel, the player's rank row and the reward list, then picks the boss name.
    /// The server name wins only when the boss data allows it and the name is non-empty.
    /// </summary>
    private void OnGetLastWorldRaidMyRankingInfo(KritikaMobile.Network.Model.WRRankingInfoModel model)
    {
        WorldRaidInfo.OnSetData(model, bossName);
        myRank.OnSetWorldRaidRank(model);
        this.SeasonRewardInfoList.OnSetCharacterData(model.rankingInfo);

        string strBossName = bossData.Name;
        this.labelBossName.text = bossData.useServerSetting == true && !string.IsNullOrEmpty(model.bossName) ? model.bossName : strBossName;


        this.labelBossDescTitle.text = string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.BossDescTitle"), this.labelBossName.text.ToString());
        bossName = labelBossName.text.ToString();

        double bossMaxhp = model.bossMaxHp;
        // Remaining HP is max HP minus total damage. For example, max 1,000,000 with damage
        // 1,200,000 gives -200,000, which the gauge shows as a kill.
        double bossHp = bossMaxhp - model.damage;
        OnSetBossHpGauge(Convert.ToInt64(bossHp), Convert.ToInt64(bossMaxhp));

        // For a past season there is no season countdown. The clear icon and the finish label
        // appear, showing the server's finish time, and the start label is hidden.
        if (StageManager.Instance.CurrentWorldRaidSeason == StageManager.Instance.SelectWorldRaidSeason)
        {
            OnGetWorldRaidMyRankingInfo(model, bossMaxhp, bossHp);
        }
        else
        {
            labelRemainTime.text = "-";
            iconCear.SetActive(true);
            remainTime = model.seasonFinishTime;
            labelFinishRemainTime.gameObject.SetActive(true);
            System.TimeSpan remain = System.TimeSpan.FromMilliseconds(remainTime);
            labelFinishRemainTime.text = GetTimerStr(remain);
            StartTimer(labelFinishRemainTime, false);
            labelGameStart.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Second step of the previous-season popup chain. It keeps any server boss name for display,
    /// then requests the top damage list. The stage id from this reply is passed on so the matching
    /// static boss record is used.
    /// </summary>
    private void OnGetPrevWorldRaidRankingInfo(string res)
    {
        KritikaMobile.Network.Model.WRRankingInfoModel model = JsonMapper.ToObject<KritikaMobile.Network.Model.WRRankingInfoModel>(res);

        if (model.bossName != null)
        {
            userBossName = model.bossName;
        }

        NetworkManager.Instance.RequestAuto(
             "WorldRaid/PrevTotalDamageTopRankingList",
             MessageData.Data(),
             (s) => { OnSetPopupWorldRaidBossKillResult(s, model.stageId); }
        );
    }

    /// <summary>
    /// Final step of the chain. It compares total damage against boss max HP as a float to choose
    /// the success or fail popup. Only the success popup receives the top damage list; the fail
    /// popup gets an empty list. Both show season CurrentWorldRaidSeason - 1 and the player's
    /// record saved in lastMyRankInfo.
    /// </summary>
    private void OnSetPopupWorldRaidBossKillResult(string res, string stageId)
    {
        KritikaMobile.Network.Model.RankingInfoListModel model = JsonMapper.ToObject<KritikaMobile.Network.Model.RankingInfoListModel>(res);

        List<KritikaMobile.Network.Model.RankingModel> list = new List<KritikaMobile.Network.Model.RankingModel>();

        int boss = StageManager.Instance.CurrentWorldRaidSeason % 5 - 1;

        boss = boss < 0 ? StaticData.Constants.WORLDRAID_COUNT - 1 : boss;

        string strBossName = SingletonMonoBehaviour<StaticDataManager>.Instance.worldRaidData[stageId].Name;
        // The server name wins only when the boss data sets useServerSetting and
        // OnGetPrevWorldRaidRankingInfo stored a non-empty name.
        string finalBossName = SingletonMonoBehaviour<StaticDataManager>.Instance.worldRaidData[stageId].useServerSetting == true && userBossName != string.Empty ? userBossName : strBossName;
        float ddd = model.bossMaxHp;

        if (model.damage >= ddd)
        {
            list = model.rankingInfoList;
            this.PopupWorldRaidBossKillSuccess.Init(true, StageManager.Instance.CurrentWorldRaidSeason - 1, finalBossName, lastMyRankInfo, list);
        }
        else
        {
            this.PopupWorldRaidBossKillFail.Init(false, StageManager.Instance.CurrentWorldRaidSeason - 1, finalBossName, lastMyRankInfo, list);
        }
    }

    /// <summary>
    ///  보스 hp게이지 셋팅
    /// </summary>
    private void OnSetBossHpGauge(long _current, long _max)
    {
        // In the current season, the label shows the floored percentage of HP left; 250,000 of
        // 1,000,000 gives 25%. Zero or negative HP, or a zero max, shows 0% followed by the attack
        // text instead of the computed value.
        if (StageManager.Instance.CurrentWorldRaidSeason == StageManager.Instance.SelectWorldRaidSeason)
        {
            // 잡은 %
            double per = (double)_current / (double)_max * 100;

            labelBossHpPer.text = (_current == 0 || _max == 0 || _current < 0) ? string.Format("0% {0}", Locale.Locale.Localize("UI.SelectWorldRaid.AvailableAttack")) : Mathf.FloorToInt((float)per) + "%";
        }
        else
        {
            // A past season shows only an outcome marker: negative HP, meaning damage went over
            // max, gets the red success text, and anything else gets the yellow fail text. The
            // shared buffer is cleared before use.
            StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
            sb.Length = 0;
            if(_current < 0)
            {
                sb.Append("[FF1A1A]");
                sb.Append(Locale.Locale.Localize("UI.SelectWorldRaid.BossKillSuccessIcon"));    
            }
            else
            {
                sb.Append("[F3F521]");
                sb.Append(Locale.Locale.Localize("UI.SelectWorldRaid.BossKillFailIcon"));
            }
            sb.Append("[-]");
            labelBossHpPer.text = sb.ToString();
        }

        // Negative HP is clamped to 0 for both the value label and the gauge.
        labelBossHpValue.text = string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.BossHpValue"), (_current < 0) ? "0":  Locale.Locale.GetFormattedNumber(_current));
        gaugeBosshp.OnSetGauege( _current < 0 ? 0 : _current, _max);
    }

    private void OnGetWorldRaidRankingList(string res)
    {
        KritikaMobile.Network.Model.RankingInfoListModel model = JsonMapper.ToObject<KritikaMobile.Network.Model.RankingInfoListModel>(res);

        this.worldRaidRankList = model.rankingInfoList;

        ResultList(worldRaidRankList);
    }

    private void OnGetLastWorldRaidRankingList(KritikaMobile.Network.Model.RankingInfoListModel list)
    {

        this.worldRaidRankList = list.rankingInfoList;

        ResultList(worldRaidRankList);
    }


    /// <summary>
    /// 유저 월드레이드 랭킹 리스트 셋팅
    /// </summary>
    private void ResultList(List<KritikaMobile.Network.Model.RankingModel> list)
    {
        // 랭킹정보가 없을경우
        if (list == null)
        {
            // A null list hides every row and leaves the page state and page label as they were.
            for (var i = 0; i < onePageNum; i++)
            {
                ranks[i].gameObject.SetActive(false);
            }
            return;
        }

        // Draws the first page and hides any row past the end of the list.
        for (var i = 0; i < onePageNum; i++)
        {
            // 몇위까지 있는지 고려하여 해당 이미지 오브젝트와 lanel오브젝트 삭제처리
            if (i >= list.Count)
            {
                ranks[i].gameObject.SetActive(false);
            }
            else
            {
                ranks[i].gameObject.SetActive(true);
                ranks[i].OnSetWorldRaidRank(list[i]);
            }
        }

        // Resets to the first page. totalPage is the last page index: 9 entries give 9 / 4 = 2
        // (three pages), 8 entries give 2 minus 1 = 1 (two pages), and 0 entries stay at 0, shown
        // as 1 / 1.
        currentPage = 0;
        totalPage = Mathf.FloorToInt((float)(list.Count / onePageNum));
        if (list.Count > 0 && list.Count % onePageNum == 0) totalPage--;

        OnSetPageNum();
    }

    /// <summary>
    /// 월드레이드 화살표 '>','<' 이벤트
    /// </summary>
    /// <param name="_go"></param>
    private void OnChangePage(GameObject _go)
    {
        if (!gameObject.GetComponent<UISoundController>())
        { gameObject.AddComponent<UISoundController>(); }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();
        // The forward button is identified by name, and any other sender counts as back. The new
        // page is clamped to 0..totalPage, and nothing is redrawn when the page does not change.
        int temp = _go.name == "Button_ItemList_Forward" ? (currentPage < totalPage) ? currentPage + 1 : currentPage : (currentPage > 0) ? currentPage - 1 : currentPage;
        if (currentPage != temp)
        {
            currentPage = temp;
            OnSetPageNum();
            OnChangePageList();
        }
    }

    /// <summary>
    /// 순위내 페이지 변경에 따라 랭킹정보 데이터 셋팅
    /// </summary>
    private void OnChangePageList()
    {

        // Row i on page p shows entry p * 4 + i. For example, page 2 of 9 entries shows entry 8 in
        // the first row and hides the other three.
        for (int i = 0; i < onePageNum; i++)
        {
            // 해당 페이지에서 순위가 없는 경우
            if (currentPage * onePageNum + i >= worldRaidRankList.Count)
            {
                ranks[i].gameObject.SetActive(false);
            }
            else
            {
                ranks[i].gameObject.SetActive(true);
                ranks[i].OnSetWorldRaidRank(worldRaidRankList[currentPage * onePageNum + i]);
            }
        }
    }

    /// <summary>
    /// 월드레이드 페이지 셋팅 1/4, 2/4, 3/4, 4/4
    /// </summary>
    private void OnSetPageNum()
    {
        // Shows one-based page numbers from the zero-based state, e.g. 1 / 3.
        builder.Length = 0;
        builder.Append(currentPage + 1);
        builder.Append(" / ");
        builder.Append(totalPage + 1);
        labelPage.text = builder.ToString();

        // Arrow visibility: a single page hides both, the first page shows only forward, the last
        // page shows only back, and a middle page shows both.
        if (totalPage == 0)
        {
            buttonForward.SetActive(false);
            buttonBack.SetActive(false);
        }
        else if (currentPage == 0 && totalPage > 0)
        {
            buttonForward.SetActive(currentPage < totalPage);
            buttonBack.SetActive(false);
        }
        else if (currentPage == totalPage && totalPage >= 0)
        {
            buttonForward.SetActive(false);
            buttonBack.SetActive(true);
        }
        else
        {
            buttonForward.SetActive(true);
            buttonBack.SetActive(true);
        }
    }

    /// <summary>
    /// 입장권 갱신
    /// </summary>
    public void UI_UpdateArenaTicket()
    {
        // Refreshes only the ticket display in WorldRaidInfo.
        WorldRaidInfo.UpdateMonsterWaveTicket();
    }

    private void StartTimer(UILabel _label, bool _isDamageCalculation)
    {
        // Stops the running tick chain first so only one coroutine lowers remainTime.
        if (timerRoutine != null)
        {
            StopCoroutine(timerRoutine);
        }
        timerRoutine = StartCoroutine(ActivatedTimer(_label, _isDamageCalculation));
    }

    IEnumerator ActivatedTimer(UILabel _label, bool _isDamageCalculation)
    {
        // Each tick lowers remainTime by one second before formatting, so the first text shown is
        // already one second below the value the caller set.
        isDamageCalculation = _isDamageCalculation;
        remainTime = remainTime - 1000;
        System.TimeSpan remain = System.TimeSpan.FromMilliseconds(remainTime);
        // In the current season, a damage calculation that has dropped below zero shows its final
        // text and starts no further tick, which ends the chain.
        if (isCurrnetSeason && isDamageCalculation && remainTime < 0)
        {
            _label.text = GetDamageCalculationTimerStr(remain);
            StopCoroutine("ActivatedTimer");
        }
        else
        {
            // When the normal countdown passes zero in the current season, the timer switches to
            // damage-calculation mode and adds the 1,800,000 ms window to the overshoot, so -1000
            // becomes 1,799,000.
            if (isCurrnetSeason && !isDamageCalculation && remainTime < 0)
            {
                isDamageCalculation = true;
                remainTime = 1800000 + remainTime;
            }
            _label.text = isDamageCalculation ? GetDamageCalculationTimerStr(remain) : GetTimerStr(remain);
            yield return new WaitForSeconds(1f);
            // The timer runs by each tick starting a fresh coroutine after a one-second wait.
            // Outside callers go through StartTimer, which stops the running chain first, so
            // only one chain decrements the shared remainTime.
            timerRoutine = StartCoroutine(ActivatedTimer(_label, isDamageCalculation));
        }          
    }

    private string GetTimerStr(System.TimeSpan remain)
    {
        // Fills the localized timer text with the Days, Hours and Minutes components; seconds are
        // not shown.
        return string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.WorldRaidTimer"), remain.Days.ToString(), remain.Hours.ToString(), remain.Minutes.ToString());
    }

    private string GetActivatedTimerStr(System.TimeSpan remain)
    {
        // Builds H:MM:SS from the TimeSpan components. Zero or negative components print as 0 or
        // 00, and days are not folded into hours, so 1 h 5 min 3 s gives 1:05:03. It uses the
        // shared UIStringBuilder buffer, cleared first, and returns a new string through ToString.
        StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        sb.Length = 0;
        if (remain.Hours > 0)
        {
            sb.Append(remain.Hours.ToString());
        }
        else
        {
            sb.Append("0");
        }
        sb.Append(":");
        if (remain.Minutes > 0)
        {
            sb.Append(remain.Minutes.ToString("d2"));
        }
        else
        {
            sb.Append("00");
        }
        sb.Append(":");
        if (remain.Seconds > 0)
        {
            sb.Append(remain.Seconds.ToString("d2"));
        }
        else
        {
            sb.Append("00");
        }

        return sb.ToString();
    }

    private string GetDamageCalculationTimerStr(System.TimeSpan remain)
    {
        // Wraps the H:MM:SS text in the localized damage-calculation message.
        return string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.DamageCalculation"), GetActivatedTimerStr(remain));
    }

    public void UI_ResultInventoryInfo()
    {
        // Sets each full flag when that inventory's item count has reached its size; for example,
        // 100 items in a 100-slot equipment inventory sets isInvenFull. An inventory type missing
        // from the list leaves its flag unchanged.
        List<Lobby.Inventory.AbstractInventoryController> infoList = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories();

        foreach (var info in infoList)
        {
            if (info.InvenType == StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB)
            {
                isInvenFull = info.ItemCount >= info.Size;
            }
            else if (info.InvenType == StaticData.ItemData.InventoryTabType.SOCKET_TAB)
            {
                isSocketFull = info.ItemCount >= info.Size;
            }
            else if (info.InvenType == StaticData.ItemData.InventoryTabType.METEOR_TAB)
            {
                isMeteorFull = info.ItemCount >= info.Size;
            }                
        }
    }

    /// <summary>
    /// 다른 유저 캐릭터 정보를 요청
    /// </summary>
    /// <param name="charName"></param>
    public void CharacterDetailInfo(string charName)
    {
        // Asks the server for another character by name. OnRecvDetailInfo opens the detail popup
        // with the reply, and errors go to OnDetailInfoError.
        NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", charName), OnRecvDetailInfo, OnDetailInfoError);
    }

    private bool OnDetailInfoError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
    {
        return false;
    }

    private void OnRecvDetailInfo(string data)
    {
        KritikaMobile.Network.Model.CharacterInfoModel model = JsonMapper.ToObject<KritikaMobile.Network.Model.CharacterInfoModel>(data);
        // A reply that parses to null is ignored, and the popup opens only when one is assigned.
        if (model == null)
        {
            return;
        }

        if (PopupCharDetailInfo != null)
        {
            PopupCharDetailInfo.gameObject.SetActive(true);
            PopupCharDetailInfo.OnSetCharacterStatusInfo(model);
        }
    }

    /// <summary>
    /// 인벤토리 팝업창 띄우기/ 팝업창의 버튼 세팅
    /// </summary> 
    public void UI_OnShowPopup(Popup.PopupSetType _buttonType, string _type)
    {
        // Shows a popup of the given button type under Root Panel at 550 by 300. Callers set
        // popupType first so the OK or No handler knows what to do.
        Popup.ShowPopup(_buttonType, "Root Panel", 550, 300, _type, 15);
    }

    private void SendPopupOk()
    {
        // Runs the follow-up chosen by popupType: the inventory scene, the socket scene, or the
        // ticket shop list. Error and None do nothing further. popupType is reset to None after
        // every case.
        switch (popupType)
        {
            case PopupType.Error:
                break;
            case PopupType.RequestOpenSlot:
                LoadScence(StaticdataConstants.SCENE_INVENTORY);
                break;
            case PopupType.RequestOpenSocketSlot:
                LoadScence(StaticData.StaticdataConstants.SCENE_SOCKET);
                break;
            case PopupType.RequestMonsterWaveTicket:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.MONSTER_WAVE_TICKET, 100);
                break;
            default:
                break;
        }
        popupType = PopupType.None;
    }

    private void SendPopupNo()
    {
        // Only RequestOpenSlot has a No action. Below the pet level, a one-button level message is
        // shown and the early return skips the reset, so popupType stays Error for that message.
        // Otherwise the pet scene loads.
        switch (popupType)
        {
            case PopupType.RequestOpenSlot:
                if (SingletonMonoBehaviour<PlayerManager>.Instance.accountMaxLevel < Constants.OPEN_PET_LEVEL)
                {
                    popupType = PopupType.Error;
                    builder.Length = 0;
                    builder.Append("[e10702]");
                    builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
                    builder.Append(Constants.OPEN_PET_LEVEL);
                    builder.Append("[-]");
                    string msg = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", builder.ToString());
                    UI_OnShowPopup(Popup.PopupSetType.OneButton, msg);
                    return;
                }
                else
                {
                    LoadScence(StaticdataConstants.SCENE_PET);
                }
                break;
        }
        popupType = PopupType.None;
    }
         
    private void LoadScence(string _scene)
    {
        SceneLoader.Load(_scene);
    }

    #endregion
    #region BackKey_Event
    /// <summary>
    /// Registering on enable and removing on disable keeps this screen in the back key stack only
    /// while it is active.
    /// </summary>
    private void OnEnable()
    {
        PushStack();
    }

    private void OnDisable()
    {
        RemoveStack();
    }
    #endregion

    /// <summary>
    /// 메일에서 아이템 받고 갱신될 경우
    /// </summary>
    /// <param name="itemList"></param>
    public void UpdateByMail(List<KritikaMobile.Network.Model.InventoryModel> itemList)
    {
        // Only LAPIS entries refresh the display, once for each matching entry.
        foreach (var item in itemList)
        {
            if (item.itemId == "LAPIS")
            {
                WorldRaidInfo.UpdateLapis();
            }
        }
    }

    #region IBackKeyResponse
    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Skips removal when BackKeyManager has not been set up, so Instance is not used in that
        // case.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }

    public void BackKeyResponse()
    {
        // Reuses the lobby button path, so the back key plays the click sound and calls
        // SceneLoader.LoadBack. It depends on an active object named Button_GoLobby, since
        // GameObject.Find only finds active objects.
        GameObject _go = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(_go);
    }
    #endregion
}
