/*
 * Runs the lobby screen as a singleton: Init fills the feature unlock table and sets music and
 * platform buttons, and the Start coroutine then refreshes friends, mail, trade, quests, guild,
 * packages and marks and starts repeating timers. Button presses reach OnClickButtonEvent, which
 * turns the object name into a ButtonType and opens a popup, loads a scene, or stops at
 * OnClickTutCloseButton for a locked feature. Other managers report back through the UI_ methods,
 * which feed the friend, mail and quest windows and toggle new marks with OnActiveNewIcon.
 * popupType records the open popup so the OK handlers know what to do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Locale;
using StaticData;
using Stage.Quest.UIStruct;
using UnityEngine;

public class UILobbyManager : SingletonMonoBehaviour<UILobbyManager>, IBackKeyResponse
{
	/// <summary>
	/// Each value is also the exact name of a lobby button GameObject. OnClickButtonEvent parses
	/// the clicked object's name with Enum.Parse, and OnActiveNewIcon finds the button by "Button_"
	/// plus the text after the first underscore. Renaming a value or a scene object therefore
	/// breaks both lookups.
	/// </summary>
	public enum ButtonType
	{
		Button_PGS,
		Button_PGS_Hide,
		Button_Record,
		Button_Achievement,
		Button_Leaderboard,
		Button_ReplayKit,
		Button_Guild,
		Button_Friend,
		Button_Mail,
		Button_Monthly,
		Button_Trade,
		Button_Event,
		Button_Mercury,
		Button_Shop,
		Button_BlackMarket,
		Button_ConnectingReward,
		Button_SuperSalePackage,
		Button_Inventory,
		Button_Skill,
		Button_Socket,
		Button_Pet,
		Button_Meteor,
		Button_Rank,
		Button_Knowhow,
		Button_DailyQuest,
		Button_Gamble,
		Button_Enhance,
		Button_Manufacture,
		Button_Combine,
		Button_Awaken,
		Button_SuperAwaken,
		Button_HideMenu,
		Button_Option,
		Button_Character,
		Button_VIP,
		Button_Attend,
		Button_FirstPurcahse_Close,
		Button_FirstPurchase_Purchase
	}

	public enum DailyQuestStatus
	{
		New,
		Working,
		Completable,
		AllCompleted
	}

	public enum ViewMode
	{
		LOBBY,
		STAGE
	}

	/// <summary>
	/// Success and Fail are used by the quest result callbacks. The five-digit values are friend
	/// error codes handled in UI_OnFriendError, where FriendNotFound, FriendCanNotFind and
	/// FriendNotFoundCharacter share one message. A code with no case there shows no popup, but
	/// popupType is still set to Error.
	/// </summary>
	public enum ErrorType
	{
		Success = 0,
		Fail = -1,
		FriendCommon = 20301,
		FriendAlreadyExist = 20302,
		FriendMaxSelf = 20303,
		FriendMaxTarget = 20304,
		FriendNotFound = 20305,
		FriendSameAccount = 20306,
		FriendDeleteSameDay = 20307,
		FriendInReject = 20308,
		FriendCanNotFind = 20310,
		FriendAlreadyRequest = 20311,
		FriendHaveRequestFromHim = 20312,
		FriendCanNotAdd = 20313,
		FriendNotFoundCharacter = 20013
	}

	/// <summary>
	/// Stored in popupType when a popup opens. SendPopupOk and SendPopupTitleOk branch on it and
	/// then reset it to None, so it must be set before Popup.ShowPopup whenever the OK action
	/// matters.
	/// </summary>
	public enum PopupType
	{
		None,
		Error,
		Confirm,
		OpenLevel,
		ClosetButton,
		OpenVip,
		QuitGame,
		DeleteFriend,
		ShowMonthlyPackageLastDays,
		ShowMonthlyPackageRemainDays,
		NotEnoughRequestCash
	}

	public PopupEnvironmentSettingWindow PopupEnvironmentSetting;

	public PopupFriendWindow PopupFriendWindow;

	public PopupMailWindow PopupMailWindow;

	public PopupDailyQuest PopupDailyQuest;

	public PopupLevelUp popupLevelUp;

	public GameObject PopupFirstPurchase;

	public ModeListController ModeListController;

	public PopupConnectingReward PopupConnectingReward;

	public GameObject modelDragPanel;

	public GameObject playerModel;

	public PetMeshController petMesh;

	public GameObject freeGambleBox;

	public GameObject iconGuildWarDefender;

	public GameObject iconGuildWarAttacker;

	public UILabel labelEventLimitCount;

	public GameObject iconEventEnhance;

	public GameObject iconEventSocket;

	public GameObject iconEventPet;

	public GameObject iconBuffEvent;

	public UILabel labelBuffEvent;

	public UILabel enhancementStone;

	public GameObject googleFullMenu;

	public GameObject hideMenu;

	public GameObject iconInvenUpgradeItem;

	public GameObject buttonPGS;

	public GameObject buttonReplayKit;

	public GameObject meteorLockCN;

	public GameObject objectBlackMarketButton;

	public LevelupPackageTimer levelupPackageTimer;

	public UILabel labelBonusPackageLeftTime;

	public UILabel EXPBonusLabel;

	public UILabel EXPBonusDescLabel;

	public UILabel GoldBonusLabel;

	public UILabel GoldBonusDescLabel;

	public GameObject eventCustomizedButton;

	public UIGrid rightBottomGrid;

	public UIGrid leftBottomGrid;

	public Transform hideButtonTransform;

	[SerializeField]
	private GameObject iconGuildBoss;

	[SerializeField]
	private UILabel guildWarLabel;

	[SerializeField]
	private UIGrid guildIconGrid;

	[SerializeField]
	private PopupUpdateAttendReward popupUpdateAttendReward;

	/// <summary>
	/// Maps a feature key to the player level that unlocks it. Each key is also used as the suffix
	/// of a button name ("Button_" + key) and of the localization keys "UI.Lobby.",
	/// "UI.Tutorial.CloseButton." and "UI.Tutorial.OpenLevel.", so a key only takes effect where it
	/// matches all of these.
	/// </summary>
	[HideInInspector]
	public Dictionary<string, int> dicTut = new Dictionary<string, int>();

	/// <summary>
	/// Shared scratch buffer for the period key and for the feature-name part of lock and unlock
	/// messages. Each user resets Length to 0 first, so it carries no state between calls.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	/// <summary>
	/// Scratch buffer for the level part of a lock message. Like builder, it is reset before each
	/// use.
	/// </summary>
	private StringBuilder levelBuilder = new StringBuilder();

	[HideInInspector]
	public GameObject MonsterWaveNewSeasonMark;

	[HideInInspector]
	public GameObject ArenaNewSeasonMark;

	/// <summary>
	/// Checked in purchaseFinished: the level-up package preferences are deleted only when this is
	/// true and the purchase succeeds, and the flag is then cleared.
	/// </summary>
	[HideInInspector]
	public bool isLevelupPackagePurchasing;

	/// <summary>
	/// Rebuilt by UpdateSaleEvent on every call, so it holds only the most recent controller, keyed
	/// by its type name.
	/// </summary>
	public Dictionary<string, IUIGameEvent> SaleEventDictionary = new Dictionary<string, IUIGameEvent>();

	private PlayerMeshController playerMeshController;

	/// <summary>
	/// Starts false, so the first OnShowHideMenu call shows the hide menu and each later call flips
	/// it.
	/// </summary>
	private bool isHideMenuOpen;

	/// <summary>
	/// Created on the first Knowhow button press and reused afterwards, so the help popup is built
	/// once per lobby instance.
	/// </summary>
	private GameObject knowhow;

	/// <summary>
	/// The running updateNoticeLabel iterator. It is kept so UpdateBuffEvent can stop it before
	/// starting one for a new event list; without that, two rotations would write the same label.
	/// </summary>
	private IEnumerator noticeLabelRoutine;

	[HideInInspector]
	public PopupType popupType;

	// STAGE: the lobby shows the stage view, so reading a mail goes back to the world map.
	public ViewMode currentViewMode;

	[HideInInspector]
	public Stage.Quest.UIStruct.QuestInfo mainQuestInfo;

	/// <summary>
	/// Set to the feature key when a lock or unlock popup opens. The same key is passed to the
	/// popup as its title.
	/// </summary>
	private string popupTitle = string.Empty;

	public override void Init()
	{
		// Awaken and SuperAwaken both use OPEN_AWAKEN_LEVEL. Dictionary.Add throws on a repeated
		// key, so these calls assume Init runs once per instance.
		dicTut.Add("Combine", Constants.OPEN_COMBINE_LEVEL);
		dicTut.Add("Gamble", Constants.OPEN_GAMBLE_LEVEL);
		dicTut.Add("Manufacture", Constants.OPEN_MANUFACTURE_LEVEL);
		dicTut.Add("Enhance", Constants.OPEN_ENHANCE_LEVEL);
		dicTut.Add("MonsterWave", Constants.OPEN_MONSTERWAVE_LEVEL);
		dicTut.Add("DailyQuest", Constants.OPEN_GUIDE_MISSION_LEVEL);
		dicTut.Add("Socket", Constants.OPEN_SOCKET_LEVEL);
		dicTut.Add("Arena", Constants.OPEN_ARENA_LEVEL);
		dicTut.Add("Pet", Constants.OPEN_PET_LEVEL);
		dicTut.Add("Meteor", Constants.OPEN_METEOR_LEVEL);
		dicTut.Add("Awaken", Constants.OPEN_AWAKEN_LEVEL);
		dicTut.Add("SuperAwaken", Constants.OPEN_AWAKEN_LEVEL);
		dicTut.Add("BlackMarket", Constants.OPEN_BLACKMARKET_LEVEL);
		dicTut.Add("Trade", Constants.OPEN_TRADE_LEVEL);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("Sound/Wave/BGM/bgm_Lobby");
		// The PGS button appears only on Android and in the Windows editor. The ReplayKit button
		// appears only on iPhone, and only when ReplayKit reports it is available.
		buttonPGS.SetActive(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor);
		buttonReplayKit.SetActive(Application.platform == RuntimePlatform.IPhonePlayer && UnityReplayKit.Instance.IsReplayKitAvailable);
		SingletonMonoBehaviour<RalratiaManager>.Instance.ReadyStore();
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Lobby");
		// isShownEvent lives on RalratiaManager, so the event display runs once per manager
		// lifetime, not on every lobby entry.
		if (!SingletonMonoBehaviour<RalratiaManager>.Instance.isShownEvent)
		{
			SingletonMonoBehaviour<RalratiaManager>.Instance.isShownEvent = true;
			SingletonMonoBehaviour<RalratiaManager>.Instance.ShowEvent(false);
		}
		// The coroutine belongs to SystemManager but is started on this object, so it stops if the
		// lobby object is destroyed.
		StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
		// The remaining package count is formatted into the localized text. UI_UpdatePackage
		// repeats this label update and the weekly button check when package data changes.
		labelEventLimitCount.text = string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCountLobby"), SingletonMonoBehaviour<AccountManager>.Instance.packageCnt);
		eventCustomizedButton.SetActive(PopupEventCustomized.IsAbleToPurchase(TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset), SingletonMonoBehaviour<AccountManager>.Instance.lastPurchaseWeeklyPackage));
		SingletonMonoBehaviour<AccountManager>.Instance.RequestGetTimeEventInfo();
	}

	/// <summary>
	/// Start runs as a coroutine. Lock states and the player model are set up on the first frame,
	/// and everything after the yield runs one frame later.
	/// </summary>
	private IEnumerator Start()
	{
		// Applies lock states and sorts and repositions the bottom grids before the yield, so the
		// button layout exists before the rest of the setup runs.
		OnSetTutCloseButton();
		StartCoroutine(LoadPlayerModel());
		yield return null;
		// Assigning onUpdated, rather than adding to it, replaces any earlier handler, so only
		// this lobby's UpdateBuffEvent reacts to game event updates.
		SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.onUpdated = UpdateBuffEvent;
		SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();
		LimitedPackageManager.LimitedPackageType popupType = SingletonMonoBehaviour<LimitedPackageManager>.Instance.GetPopupTypeToShow();
		SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(popupType, false);
		SingletonMonoBehaviour<LocalDatabaseManager>.Instance.InitUsedBuffItemList();
		// deleteOldFriendRequest returns true when it sent the bulk delete request, and that
		// request's callback refreshes the list. The direct refresh is skipped on that path so the
		// list is requested only once either way.
		if (!deleteOldFriendRequest())
		{
			ShowFriendList();
		}
		UpdateMailList();
		UpdateNewMarks();
		UpdateTrade();
		ShowDailyQuest();
		UpdateEnhancementStone();
		CheckLoginForbidden();
		// Black market info is cached per character name in LobbyCacheManager. A cached entry sets
		// the mark at once; otherwise Shop/BlackMarketInfo is requested, and OnBlackMarketInfo
		// caches the answer and sets the mark. A negative remainTime turns the mark on.
		BlackMarketListModel model = SingletonMonoBehaviour<LobbyCacheManager>.Instance.CheckBlackMarketInfo(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
		if (model != null)
		{
			OnActiveNewIcon(ButtonType.Button_BlackMarket, model.remainTime < 0);
		}
		else
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/BlackMarketInfo", MessageData.Data(), OnBlackMarketInfo, OnError);
		}
		CharInfo info = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
		// A pending level-up shows the level-up popup, and HideLevelUp may open the level-up
		// package from there. Only without a level-up does the "InGameLevelup" flag open the
		// package here, after the flag is removed and "LevelupPackage" is stamped with the current
		// time.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.CheckPlayerLevelUp())
		{
			StartCoroutine(HideLevelUp(2f));
		}
		else if (SingletonMonoBehaviour<PlayerManager>.Instance.IsShowLevelupPackage() && SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("InGameLevelup") == "true")
		{
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("InGameLevelup");
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set("LevelupPackage", DateTime.Now);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Save();
			SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventLevelup, true);
		}
		// The chat client registers only when it is not already connected. JoinGuildChat then
		// polls each second until the connection is up before it asks for guild status.
		if (info != null && !SingletonMonoBehaviour<MatriXClient>.Instance.connected)
		{
			SingletonMonoBehaviour<MatriXClient>.Instance.Regist(info.name);
			StartCoroutine(JoinGuildChat());
		}
		if (info.guildController.myGuild != null && info.guildController.myGuildMember != null)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestGuildTowerList();
		}
		info.guildController.myGuildRequestList = null;
		// A tower list already held by PlayerManager is applied at once, separate from the refresh
		// requested above.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.GuildTowerList != null && SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.GuildTowerList.Count > 0)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.OnRequestGuildTowerList(SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.GuildTowerList);
		}
		// EnhanceMaxOpenMailBox, showVipWindow and showFriendWindow are one-shot flags. Each opens
		// its window on this entry and is then cleared, so the next lobby entry does not reopen
		// it.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.EnhanceMaxOpenMailBox)
		{
			ShowMail();
			PopupMailWindow.Show();
			SingletonMonoBehaviour<PlayerManager>.Instance.EnhanceMaxOpenMailBox = false;
		}
		if (SingletonMonoBehaviour<PlayerManager>.Instance.showVipWindow)
		{
			PopupVIPWindow.ShowPopupVIPWindow("Root Panel");
			SingletonMonoBehaviour<PlayerManager>.Instance.showVipWindow = false;
		}
		if (SingletonMonoBehaviour<PlayerManager>.Instance.showFriendWindow)
		{
			ShowFriendWindowFromDailyQuest();
			SingletonMonoBehaviour<PlayerManager>.Instance.showFriendWindow = false;
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("BuffTab");
		// Awakening missions are requested only from the awaken opening level. UI_OnLevelUp
		// repeats this request when a level-up happens in the lobby.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.level >= Constants.OPEN_AWAKEN_LEVEL)
		{
			SingletonMonoBehaviour<AwakeningManager>.Instance.RequestAwakeningMissionList(true);
		}
		ClassData.ClassType currentClassType = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType;
		// Super awakening missions are fetched only for these awakened or super-awakened class
		// types, and only when the character's power reaches SUPER_AWAKENING_POWER.
		if (currentClassType == ClassData.ClassType.GradiberserkerAwakening || currentClassType == ClassData.ClassType.GradiberserkerSuperAwakening || currentClassType == ClassData.ClassType.DemonBladeAwakening || currentClassType == ClassData.ClassType.DemonBladeSuperAwakening || currentClassType == ClassData.ClassType.BurstBreakerAwakening || currentClassType == ClassData.ClassType.BurstBreakerSuperAwakening || currentClassType == ClassData.ClassType.RipperAwakening || currentClassType == ClassData.ClassType.RipperSuperAwakening || currentClassType == ClassData.ClassType.AssassinAwakening || currentClassType == ClassData.ClassType.AssassinSuperAwakening || currentClassType == ClassData.ClassType.Scythe_01Awakening || currentClassType == ClassData.ClassType.Scythe_01SuperAwakening || currentClassType == ClassData.ClassType.Scythe_03Awakening || currentClassType == ClassData.ClassType.Scythe_03SuperAwakening)
		{
			if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.power >= Constants.SUPER_AWAKENING_POWER)
			{
				SingletonMonoBehaviour<AwakeningManager>.Instance.RequestSuperAwakeningMissionList(true);
			}
		}
		// A guildId of -1 counts as no guild, so the guild war role is looked up only for a member
		// with a real guild id.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember != null && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildId != -1)
		{
			SetAttackerOrDefender();
		}
		SingletonMonoBehaviour<MissionNavigationMananger>.Instance.RefreshMissionData();
		// Guide mission data is rebuilt when none is set or when IsGuideMissionRefresh asks for a
		// refresh.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission == null || SingletonMonoBehaviour<PlayerManager>.Instance.IsGuideMissionRefresh())
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetGuideMissionData();
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateRankingReward();
		// Starts the once-a-second loop that keeps the bonus package time label current.
		StartCoroutine(UpdateTimeLimitPackageLeftTime());
		// At most one buy-again popup is shown per entry. The premium package is checked first,
		// and the normal package only when the premium case does not apply. A negative remainDays
		// together with a stored "true" preference triggers the popup.
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays < 0 && SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount("DailyPremiumKarat") == "true")
		{
			showDailyKaratBuyAgainPopup("UI.Event.TimeLimitPackage.PremiumPackage.Title");
		}
		else if (SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays < 0 && SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount("DailyNormalKarat") == "true")
		{
			showDailyKaratBuyAgainPopup("UI.Event.TimeLimitPackage.CaratPackage.Title");
		}
	}

	/// <summary>
	/// Clears the stored preference for every expired module before showing the popup, so a later
	/// lobby entry does not show it again. The Buy button opens the monthly package popup through
	/// ShowBonusDailyPopup; the No button gets no callback.
	/// </summary>
	private void showDailyKaratBuyAgainPopup(string packageTypeKey)
	{
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays < 0)
		{
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("DailyNormalKarat", string.Empty);
		}
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays < 0)
		{
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("DailyPremiumKarat", string.Empty);
		}
		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.Lobby.Bonus.Karat.BuyAgain"), Locale.Locale.Localize(packageTypeKey)), 95, string.Empty, Locale.Locale.Localize("UI.Common.Buy"), Locale.Locale.Localize("UI.Common.No"), delegate
		{
			ShowBonusDailyPopup();
		}, null);
	}

	/// <summary>
	/// Runs every frame and shows the free gamble box marker while GetFreeBoxRemainTime reports
	/// either free box available.
	/// </summary>
	private void Update()
	{
		freeGambleBox.SetActive(GetFreeBoxRemainTime());
	}

	/// <summary>
	/// A remainDays above -1 counts as an active package. When both are active, the one whose
	/// DailyKaratEndTime is earlier drives the label; when neither is, the label is hidden. Each
	/// run waits one second and then starts a fresh copy of itself, so the loop continues until
	/// this object's coroutines stop.
	/// </summary>
	private IEnumerator UpdateTimeLimitPackageLeftTime()
	{
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays > -1 && SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1)
		{
			if (SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.DailyKaratEndTime.CompareTo(SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.DailyKaratEndTime) < 0)
			{
				setBonusPackageRemainTime(SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays);
			}
			else
			{
				setBonusPackageRemainTime(SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays);
			}
		}
		else if (SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays > -1)
		{
			setBonusPackageRemainTime(SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays);
		}
		else if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1)
		{
			setBonusPackageRemainTime(SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays);
		}
		else
		{
			labelBonusPackageLeftTime.gameObject.SetActive(false);
		}
		yield return new WaitForSeconds(1f);
		StartCoroutine(UpdateTimeLimitPackageLeftTime());
	}

	/// <summary>
	/// The label shows remainDays - 1 as days, with hours taken from the local clock. Example:
	/// remainDays 3 at 10 o'clock gives (72 - 10 + 5) % 24 = 19, so the label shows 2 days and
	/// "19".
	/// </summary>
	private void setBonusPackageRemainTime(int remainDays)
	{
		DateTime now = DateTime.Now;
		int remainHours = (remainDays * 24 - now.Hour + 5) % 24;
		labelBonusPackageLeftTime.text = string.Format(Locale.Locale.Localize("UI.EventCustomized.TimeLeft"), remainDays - 1, remainHours.ToString("00"));
		labelBonusPackageLeftTime.gameObject.SetActive(true);
	}

	/// <summary>
	/// Builds the lobby character from the current character's class data, with the awakening look
	/// setting deciding whether base class data is used. It then loads the body and weapon meshes,
	/// the player effect and the avatar accessory effect. The drag and touch controllers are
	/// pointed at the loaded mesh, so these lines must follow LoadPlayerMesh. The pet is shown one
	/// end-of-frame later, on the same drag panel.
	/// </summary>
	private IEnumerator LoadPlayerModel()
	{
		playerMeshController = new PlayerMeshController(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString], false, false);
		playerMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
		playerMeshController.LoadPlayerMesh(playerModel, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentBodyMeshPath(), SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentWeaponMeshPath(), false);
		playerMeshController.LoadCurrentPlayerEffect(playerModel);
		playerMeshController.LoadEquipmentEffect(playerModel, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentAvatarAccessoryPath(), StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType == ClassData.ClassType.Lolita || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType == ClassData.ClassType.LolitaAwakening)
		{
			playerModel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		}
		modelDragPanel.GetComponent<MouseDragWheelController>().AddTarget(playerMeshController.PlayerMesh.PlayerMesh.transform);
		modelDragPanel.GetComponent<TouchCharacterController>().target = playerMeshController.PlayerMesh.PlayerMesh.transform;
		yield return new WaitForEndOfFrame();
		petMesh.ShowCurrentPetModel(petMesh.gameObject, modelDragPanel);
	}

	/// <summary>
	/// The clicked object's name must parse exactly to a ButtonType, or Enum.Parse throws.
	/// buttonKey is the text after the first underscore: "Button_DailyQuest" gives "DailyQuest",
	/// which is the dicTut key OnClickTutCloseButton checks. Lockable features return early while
	/// that check reports them closed. Values with no case, such as Button_Record, do nothing here.
	/// </summary>
	public void OnClickButtonEvent(GameObject _go)
	{
		string[] nameParts = _go.name.Split('_');
		string buttonKey = nameParts[1];
		switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
		{
		case ButtonType.Button_VIP:
			PopupVIPWindow.ShowPopupVIPWindow("Root Panel");
			break;
		case ButtonType.Button_Friend:
			// The (bool) cast uses Unity's object test, so a destroyed window counts as absent.
			if ((bool)PopupFriendWindow)
			{
				if (PopupFriendWindow.gameObject.activeSelf)
				{
					PopupFriendWindow.Hide();
				}
				else
				{
					PopupFriendWindow.Show();
				}
				// The friend list is requested on both open and close. UI_OnUpdateFriendList fills
				// the window only if it is active when the reply arrives.
				ShowFriendList();
			}
			break;
		case ButtonType.Button_Mail:
			if ((bool)PopupMailWindow)
			{
				// Closing the mail window also refreshes the new marks; opening it first requests
				// the mail list.
				if (PopupMailWindow.gameObject.activeSelf)
				{
					PopupMailWindow.Hide();
					UpdateNewMarks();
				}
				else
				{
					ShowMail();
				}
				PopupMailWindow.Show();
			}
			break;
		case ButtonType.Button_Option:
			if ((bool)PopupEnvironmentSetting)
			{
				if (PopupEnvironmentSetting.gameObject.activeSelf)
				{
					PopupEnvironmentSetting.Hide();
				}
				else
				{
					PopupEnvironmentSetting.Show();
				}
			}
			break;
		case ButtonType.Button_DailyQuest:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			if ((bool)PopupDailyQuest)
			{
				if (PopupDailyQuest.gameObject.activeSelf)
				{
					PopupDailyQuest.Hide();
				}
				else
				{
					PopupDailyQuest.Show();
				}
				ShowDailyQuest();
			}
			break;
		case ButtonType.Button_Character:
			// Leaving for character selection closes the chat client connection, so Start
			// registers again on the next lobby entry because it finds the client disconnected.
			SingletonMonoBehaviour<AccountManager>.Instance.OrderCharacterListByLastPlay();
			SingletonMonoBehaviour<MatriXClient>.Instance.Close(true);
			SceneLoader.Load(StaticdataConstants.SCENE_HALL, null, false, true, null);
			break;
		case ButtonType.Button_Inventory:
			LoadScence(StaticdataConstants.SCENE_INVENTORY);
			break;
		case ButtonType.Button_Skill:
			// Skill new marks are cleared on both the account and the character skill containers
			// before the scene loads.
			SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.SetNewSkill(false);
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.SetNewSkill(false);
			LoadScence(StaticdataConstants.SCENE_SKILL);
			break;
		case ButtonType.Button_Rank:
			LoadScence(StaticdataConstants.SCENE_RANK);
			break;
		case ButtonType.Button_Awaken:
		{
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			SingletonMonoBehaviour<PlayerManager>.Instance.IsAwakenQuestButtonClicked = true;
			PopupAwakenBase.GetAwakeningPopup().Show();
			// The "AwakenTab" preference picks the tab. With -1 (no saved tab), awakened
			// characters get the point tab and others the awaken tab. A saved 0 is switched to the
			// point tab once the character is awakened; any other saved value is cast straight to
			// AwakenTabType.
			int awakenTab = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("AwakenTab", -1);
			if (awakenTab == -1)
			{
				if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened)
				{
					PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.AwakenPoint;
				}
				else
				{
					PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.Awaken;
				}
			}
			else if (awakenTab == 0 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened)
			{
				PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.AwakenPoint;
			}
			else
			{
				PopupAwakenBase.GetAwakeningPopup().TabType = (PopupAwakenBase.AwakenTabType)awakenTab;
			}
			break;
		}
		case ButtonType.Button_SuperAwaken:
		{
			// Uses the same tab scheme as Awaken, with a saved value of 2 redirected to the
			// super-awaken point tab for super-awakened characters. Unlike Awaken, there is no
			// lock check here.
			PopupAwakenBase.GetAwakeningPopup().Show();
			int awakenTab = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("AwakenTab", -1);
			if (awakenTab == -1)
			{
				if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
				{
					PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.SuperAwakenPoint;
				}
				else
				{
					PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.SuperAwaken;
				}
			}
			else if (awakenTab == 2 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
			{
				PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.SuperAwakenPoint;
			}
			else
			{
				PopupAwakenBase.GetAwakeningPopup().TabType = (PopupAwakenBase.AwakenTabType)awakenTab;
			}
			break;
		}
		case ButtonType.Button_Shop:
			LoadScence(StaticdataConstants.SCENE_SHOP);
			break;
		case ButtonType.Button_BlackMarket:
			PopupBlackMarket.ShowPopupBlackMarket("Root Panel", 99);
			// Opening the black market clears its new mark now; the cached model decides the mark
			// again on the next lobby entry.
			OnActiveNewIcon(ButtonType.Button_BlackMarket, false);
			break;
		case ButtonType.Button_Manufacture:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			LoadScence(StaticdataConstants.SCENE_MANUFACTURE);
			break;
		case ButtonType.Button_Enhance:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			// Clears any item selected elsewhere, so the enhance scene starts with no selection.
			SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem = null;
			LoadScence(StaticdataConstants.SCENE_ENHANCE);
			break;
		case ButtonType.Button_Gamble:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			LoadScence(StaticdataConstants.SCENE_GAMBLE);
			break;
		case ButtonType.Button_Socket:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			LoadScence(StaticdataConstants.SCENE_SOCKET);
			break;
		case ButtonType.Button_PGS:
			// When not signed in, the PGS button starts the sign-in activity and connection; once
			// signed in, it opens the full menu.
			if (!SingletonMonoBehaviour<GooglePlayManager>.Instance.getGooglePlayServiceSigned())
			{
				SingletonMonoBehaviour<GooglePlayManager>.Instance.InitGooglePlayServiceActivity();
				SingletonMonoBehaviour<GooglePlayManager>.Instance.setGooglePlayServiceConnect();
			}
			else
			{
				googleFullMenu.SetActive(true);
			}
			break;
		case ButtonType.Button_ReplayKit:
			// The status panel's visibility is read from the first grandchild of the ReplayKit UI
			// object, so this check depends on that hierarchy.
			if (SingletonMonoBehaviour<ReplayKitManager>.Instance.uiReplayKit.transform.GetChild(0).transform.GetChild(0).gameObject.activeSelf)
			{
				SingletonMonoBehaviour<ReplayKitManager>.Instance.HideReplayKitStatus();
			}
			else
			{
				SingletonMonoBehaviour<ReplayKitManager>.Instance.ShowReplayKitStatus();
			}
			break;
		case ButtonType.Button_Mercury:
			SingletonMonoBehaviour<RalratiaManager>.Instance.ShowEvent(true);
			break;
		case ButtonType.Button_Event:
			// Marks the current half-month period as clicked, under the key from
			// getLimitedPackagePeriodKey.
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount(getLimitedPackagePeriodKey(), "Clicked");
			SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventDefault, true);
			break;
		case ButtonType.Button_HideMenu:
			OnShowHideMenu();
			break;
		case ButtonType.Button_Attend:
			popupUpdateAttendReward.Show();
			break;
		case ButtonType.Button_Combine:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			LoadScence(StaticdataConstants.SCENE_COMBINE);
			break;
		case ButtonType.Button_Pet:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			LoadScence(StaticdataConstants.SCENE_PET);
			break;
		case ButtonType.Button_Meteor:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			LoadScence(StaticdataConstants.SCENE_METEOR);
			break;
		case ButtonType.Button_Guild:
			if (OnClickTutCloseButton(buttonKey))
			{
				return;
			}
			LoadScence(StaticdataConstants.SCENE_GUILD);
			break;
		case ButtonType.Button_Trade:
			PopupTradeWindow.GetTradePopup().Show();
			OnActiveNewIcon(ButtonType.Button_Trade, false);
			break;
		case ButtonType.Button_Knowhow:
			if (knowhow == null)
			{
				knowhow = PopupKnowhow.CreateKnowhowPopup(PopupKnowhow.HelpType.Lobby);
			}
			knowhow.SetActive(true);
			break;
		case ButtonType.Button_FirstPurchase_Purchase:
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
			PopupFirstPurchase.SetActive(false);
			break;
		case ButtonType.Button_FirstPurcahse_Close:
			PopupFirstPurchase.SetActive(false);
			break;
		case ButtonType.Button_Monthly:
			ShowBonusDailyPopup();
			break;
		case ButtonType.Button_ConnectingReward:
			OnActiveNewIcon(ButtonType.Button_ConnectingReward, false);
			if ((bool)PopupConnectingReward)
			{
				PopupConnectingReward.gameObject.SetActive(true);
			}
			break;
		case ButtonType.Button_SuperSalePackage:
		{
			// Storing the current VERSION keeps UpdateSuperSalePackageIconNewMark's mark off until
			// the version string changes. The panel is loaded from Resources and parented under
			// "Root Panel". Its scale and position are then reset, because setting
			// transform.parent keeps the world transform.
			OnActiveNewIcon(ButtonType.Button_SuperSalePackage, false);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("LastTappedSuperSalePackage", StaticData.Constants.VERSION);
			GameObject superSalePanel = UnityEngine.Object.Instantiate(Resources.Load("UI/Panel_SuperSalePackage")) as GameObject;
			GameObject rootPanel = GameObject.Find("Root Panel");
			superSalePanel.transform.parent = rootPanel.transform;
			superSalePanel.transform.localScale = Vector3.one;
			superSalePanel.transform.localPosition = Vector3.zero;
			break;
		}
		}
	}

	/// <summary>
	/// Opens the monthly package popup and clears both the monthly product flag and the Monthly
	/// mark. ReupdateNewMarks also leaves the mark off until the flag is set again.
	/// </summary>
	public void ShowBonusDailyPopup()
	{
		SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventMonthly, true);
		SingletonMonoBehaviour<PlayerManager>.Instance.IsNewMonthlyProduct = false;
		OnActiveNewIcon(ButtonType.Button_Monthly, false);
	}

	/// <summary>
	/// Adds a UISoundController on first use and reuses it afterwards, setting the click sound
	/// prefab before each play.
	/// </summary>
	public void OnPressButtonEvent()
	{
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
	}

	private void IsGuildWarOnAir()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GuildWar/Lobby/isGuildWarOnAir", MessageData.Data("GuildId", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildId), OnIsGuildWarOnAir, OnGuildWarError);
	}

	private void OnIsGuildWarOnAir(string response)
	{
		GuildWarIsOnAirModel guildWarIsOnAirModel = JsonMapper.ToObject<GuildWarIsOnAirModel>(response);
	}

	private bool OnGuildWarError(GeneralErrorModel errorModel)
	{
		return false;
	}

	/// <summary>
	/// With a guild member record, this asks GuildWar/Info for that guild, and the answer arrives
	/// in OnSetAttackerOrDefender.
	/// </summary>
	private void SetAttackerOrDefender()
	{
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember != null)
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GuildWar/Info", MessageData.Data("GuildId", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildId), OnSetAttackerOrDefender, OnSetAttackerOrDefenderError);
		}
		else
		{
			if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember != null && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.status != GuildMember.StatusType.ACCEPT)
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildWarRole = CharInfo.GuildWarRole.NotAssgined;
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.lastUpdadtedGuildWar = TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
			}
			ShowAttackerOrDefender();
		}
	}

	/// <summary>
	/// Maps the two flags to a role: both true gives Both, one true gives that role, and neither
	/// gives NotAssgined. The role and update time are stored on the character before the icons are
	/// drawn. The score label shows "ours - theirs" only when warStatus and errorCode are both 0.
	/// The grid is repositioned because the label may have appeared or vanished.
	/// </summary>
	private void OnSetAttackerOrDefender(string response)
	{
		GuildWarInfoModel guildWarInfoModel = JsonMapper.ToObject<GuildWarInfoModel>(response);
		if (guildWarInfoModel.attacker && guildWarInfoModel.defender)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildWarRole = CharInfo.GuildWarRole.Both;
		}
		else if (guildWarInfoModel.attacker)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildWarRole = CharInfo.GuildWarRole.Attacker;
		}
		else if (guildWarInfoModel.defender)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildWarRole = CharInfo.GuildWarRole.Defender;
		}
		else
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildWarRole = CharInfo.GuildWarRole.NotAssgined;
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.lastUpdadtedGuildWar = TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
		ShowAttackerOrDefender();
		if (guildWarInfoModel.warStatus == 0 && guildWarInfoModel.errorCode == 0)
		{
			guildWarLabel.gameObject.SetActive(true);
			guildWarLabel.text = string.Format("{0} - {1}", guildWarInfoModel.ourScore.ToString(), guildWarInfoModel.theirScore.ToString());
		}
		else
		{
			guildWarLabel.gameObject.SetActive(false);
		}
		guildIconGrid.Reposition();
	}

	/// <summary>
	/// The war window runs from 12:00 to 23:30 server time, with both ends excluded. Inside it, the
	/// icons follow the stored role; outside it, they are left as they were.
	/// </summary>
	private void ShowAttackerOrDefender()
	{
		DateTime serverTime = TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
		DateTime warStart = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 12, 0, 0);
		DateTime warEnd = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 23, 30, 0);
		bool isWarTime = serverTime > warStart && serverTime < warEnd;
		if (isWarTime)
		{
			if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildWarRole == CharInfo.GuildWarRole.Both)
			{
				iconGuildWarAttacker.SetActive(true);
				iconGuildWarDefender.SetActive(true);
			}
			else if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildWarRole == CharInfo.GuildWarRole.Attacker)
			{
				iconGuildWarAttacker.SetActive(true);
				iconGuildWarDefender.SetActive(false);
			}
			else if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildWarRole == CharInfo.GuildWarRole.Defender)
			{
				iconGuildWarAttacker.SetActive(false);
				iconGuildWarDefender.SetActive(true);
			}
			else
			{
				iconGuildWarAttacker.SetActive(false);
				iconGuildWarDefender.SetActive(false);
			}
		}
	}

	private bool OnSetAttackerOrDefenderError(GeneralErrorModel errorModel)
	{
		return false;
	}

	public void OnShowHideMenu()
	{
		isHideMenuOpen = !isHideMenuOpen;
		hideMenu.SetActive(isHideMenuOpen);
	}

	/// <summary>
	/// Shows the level-up popup after two seconds and announces features whose opening level equals
	/// the new level. It then refreshes lock states and requests awakening missions once the awaken
	/// level is reached.
	/// </summary>
	public void UI_OnLevelUp()
	{
		StartCoroutine(latePopLevelup());
		OnShowTutOpenLevelPopup();
		OnSetTutCloseButton();
		if (SingletonMonoBehaviour<PlayerManager>.Instance.level >= Constants.OPEN_AWAKEN_LEVEL)
		{
			SingletonMonoBehaviour<AwakeningManager>.Instance.RequestAwakeningMissionList(true);
		}
	}

	/// <summary>
	/// Waits two seconds, after which HideLevelUp keeps the popup up for two more.
	/// </summary>
	private IEnumerator latePopLevelup()
	{
		yield return new WaitForSeconds(2f);
		StartCoroutine(HideLevelUp(2f));
	}

	/// <summary>
	/// Multiplying the delay by timeScale cancels the scaling in WaitForSeconds: at timeScale 0.5,
	/// a 2-second delay waits 1 scaled second, which is still 2 real seconds. After hiding, the
	/// level-up package may open with "LevelupPackage" stamped to now. A guide mission whose first
	/// condition is a character level-up gets a system message, and levelUpOnUpdate is cleared.
	/// </summary>
	private IEnumerator HideLevelUp(float _delay)
	{
		popupLevelUp.Show();
		yield return new WaitForSeconds(_delay * Time.timeScale);
		popupLevelUp.Hide();
		if (SingletonMonoBehaviour<PlayerManager>.Instance.IsShowLevelupPackage())
		{
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set("LevelupPackage", DateTime.Now);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Save();
			SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventLevelup, true);
		}
		GuideMissionModel currentMission = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission;
		if (currentMission != null && !currentMission.isDone && currentMission.guideMission.CompleteCondition[0] is StaticData.GuideMissionCondition.CharacterLevelup)
		{
			SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(currentMission.guideMission.CompleteCondition[0].LocalizePrefix(SingletonMonoBehaviour<PlayerManager>.Instance.level));
			StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.levelUpOnUpdate = false;
	}

	/// <summary>
	/// Before entering monster wave or arena modes, this stores the current season numbers in
	/// preferences. setNewSeasonMark compares against these stored values, so the new season marks
	/// turn on only after the server season changes again. Both modes stop at OnClickTutCloseButton
	/// while locked.
	/// </summary>
	public void UI_EnterModeType(ModeListController.StageModeType _type)
	{
		switch (_type)
		{
		case ModeListController.StageModeType.STAGEMODE:
			LoadScence(StaticdataConstants.SELECT_STAGE);
			break;
		case ModeListController.StageModeType.MONSTERWAVE:
			if (OnClickTutCloseButton("MonsterWave"))
			{
				return;
			}
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("MonsterWave", SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["MonsterWave"].season);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("WorldRaid", SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["WorldRaid"].season);
			LoadScence(StaticdataConstants.CHANLLENGE_MODE);
			break;
		case ModeListController.StageModeType.ARENA:
			if (OnClickTutCloseButton("Arena"))
			{
				return;
			}
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("Arena", SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["Arena"].season);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("TeamArena", SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["TeamArena"].season);
			LoadScence(StaticdataConstants.ARENA_MODE);
			break;
		}
	}

	/// <summary>
	/// When IsEqualsNow is false for the stored "FriendRequestDeleteDate", all pending friend
	/// requests are deleted and the date is reset to now. It returns true on that path, so Start
	/// leaves the list refresh to onFriendRequestDelete.
	/// </summary>
	private bool deleteOldFriendRequest()
	{
		DateTime dateTime = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<DateTime>("FriendRequestDeleteDate");
		if (!dateTime.IsEqualsNow())
		{
			requestFriendDelete();
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set("FriendRequestDeleteDate", DateTime.Now);
			return true;
		}
		return false;
	}

	private void requestFriendDelete()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/Delete/RequestsAll", MessageData.Data(), onFriendRequestDelete);
	}

	private void onFriendRequestDelete(string response)
	{
		ShowFriendList();
	}

	private void ShowFriendList()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.UpdateFriendList();
	}

	/// <summary>
	/// Results that arrive for a closed window are dropped; the next open requests the list again.
	/// </summary>
	public void UI_OnUpdateFriendList(List<FriendModel> friendList, List<FriendApplyModel> friendApplyList)
	{
		if (PopupFriendWindow.gameObject.activeSelf)
		{
			PopupFriendWindow.Init(friendList, friendApplyList);
		}
	}

	public void UI_UpdateRecommendedFriendList()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.Suggest(false);
	}

	public void FriendRequest(string friendCharacterId)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.RequestFriend(friendCharacterId);
	}

	/// <summary>
	/// A null or empty id counts as failure. On success, an open search panel is cleared; otherwise
	/// OnResultRquestFriend receives the id.
	/// </summary>
	public void UI_OnFriendRequest(string recommFriendId)
	{
		if (!string.IsNullOrEmpty(recommFriendId))
		{
			popupType = PopupType.Confirm;
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "6. Panel_Friend", 450, 300, Locale.Locale.Localize("UI.Friend.FriendRequestSuccess"), 15);
			if (PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
			else
			{
				PopupFriendWindow.OnResultRquestFriend(recommFriendId);
			}
		}
		else
		{
			popupType = PopupType.Error;
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "6. Panel_Friend", 450, 300, Locale.Locale.Localize("UI.Friend.FriendRequestFail"), 15);
			if (PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
		}
	}

	public void UI_OnRemoveContents(int index)
	{
		PopupFriendWindow.OnRemoveContents(index);
	}

	public void FriendAccept(string friendApplyId)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.AcceptFriend(friendApplyId);
	}

	public void CharacterDetailInfo(string charName)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", charName), OnRecvDetailInfo, OnDetailInfoError);
	}

	private bool OnDetailInfoError(GeneralErrorModel errorModel)
	{
		return false;
	}

	/// <summary>
	/// A null parse result is ignored, and the detail goes only to an open friend window.
	/// </summary>
	private void OnRecvDetailInfo(string data)
	{
		CharacterInfoModel model = JsonMapper.ToObject<CharacterInfoModel>(data);
		if (model == null)
		{
			return;
		}
		if (PopupFriendWindow.gameObject.activeSelf)
		{
			PopupFriendWindow.OnCharacterDetailInfo(model);
		}
	}

	public void UI_OnFriendAccept(string friendApplyId, FriendModel friend)
	{
		PopupFriendWindow.OnResultAcceptFriend(friendApplyId, friend);
	}

	public void FriendAcceptAll()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.AcceptAll();
	}

	/// <summary>
	/// OnResultAcceptAllFriend runs once per accepted id, without the id itself. Each failure whose
	/// apply record still exists opens its own popup, so several failures give several popups.
	/// </summary>
	public void UI_OnFriendAcceptAll(List<string> successFriendApplyList, List<string> failFriendApplyList, List<FriendModel> friendList)
	{
		foreach (string successFriendApplyId in successFriendApplyList)
		{
			PopupFriendWindow.OnResultAcceptAllFriend();
		}
		foreach (string failFriendApplyId in failFriendApplyList)
		{
			PopupFriendWindow.PopupType = "DontAcceptFriend";
			FriendApplyModel friendApply = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.GetFriendApply(failFriendApplyId);
			if (friendApply != null)
			{
				string message = string.Format(Locale.Locale.Localize("UI.Friend.DontAcceptFriend"), friendApply.characterName);
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "6. Panel_Friend", 450, 300, message, 15);
			}
		}
	}

	public void FriendDelete(string friendId)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.DeleteFriend(friendId);
	}

	public void FriendApplyDelete(string friendApplyId)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.DeleteFriendApply(friendApplyId);
	}

	public void UI_OnFriendDelete(string friendId)
	{
		PopupFriendWindow.OnResultDeleteFriend(friendId);
	}

	public void FriendFind(string friendCharacterName)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.FindFriend(friendCharacterName);
	}

	public void UI_OnFriendFind(FriendResponseModel model)
	{
		PopupFriendWindow.PopupFriendSearch.OnFriendFind(model.characterId, model.friend);
	}

	public int GetFriendGiftLeftCount()
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.staminaGiftLeft;
	}

	public int GetFriendGiftMaxCount()
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.MaxStaminaSendCount;
	}

	public void UI_OnFriendError(ErrorType errorType)
	{
		// popupType becomes Error for every code, including codes with no case below.
		popupType = PopupType.Error;
		switch (errorType)
		{
		case ErrorType.FriendCommon:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendCommon");
			break;
		case ErrorType.FriendAlreadyExist:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendAlreadyExist");
			if ((bool)PopupFriendWindow && (bool)PopupFriendWindow.PopupFriendSearch && PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
			break;
		case ErrorType.FriendMaxSelf:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendMaxSelf");
			break;
		case ErrorType.FriendMaxTarget:
		{
			string message;
			// The name comes from the search panel when it is open; otherwise from the selected
			// friend, then the selected applicant. With no name found, the popup gets an empty
			// message.
			if ((bool)PopupFriendWindow && (bool)PopupFriendWindow.PopupFriendSearch && PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				message = string.Format(Locale.Locale.Localize("UI.Friend.FriendMaxTarget"), PopupFriendWindow.PopupFriendSearch.GetSelectFriendName());
			}
			else
			{
				string friendName = PopupFriendWindow.GetSelectFriendName();
				if (friendName == null)
				{
					friendName = PopupFriendWindow.GetSelectFriendApplyName();
				}
				message = ((friendName == null) ? string.Empty : string.Format(Locale.Locale.Localize("UI.Friend.FriendMaxTarget"), friendName));
			}
			UI_OnShowPopup(Popup.PopupSetType.OneButton, message);
			break;
		}
		case ErrorType.FriendNotFound:
		case ErrorType.FriendCanNotFind:
		case ErrorType.FriendNotFoundCharacter:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendNotFound");
			if ((bool)PopupFriendWindow && (bool)PopupFriendWindow.PopupFriendSearch && PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
			break;
		case ErrorType.FriendAlreadyRequest:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendAlreadyRequest");
			if ((bool)PopupFriendWindow && (bool)PopupFriendWindow.PopupFriendSearch && PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
			break;
		case ErrorType.FriendHaveRequestFromHim:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendHaveRequestFromHim");
			if ((bool)PopupFriendWindow && (bool)PopupFriendWindow.PopupFriendSearch && PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
			break;
		case ErrorType.FriendSameAccount:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendSameAccount");
			if ((bool)PopupFriendWindow && (bool)PopupFriendWindow.PopupFriendSearch && PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
			break;
		case ErrorType.FriendInReject:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendInReject");
			break;
		case ErrorType.FriendDeleteSameDay:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendDeleteSameDay");
			if ((bool)PopupFriendWindow && (bool)PopupFriendWindow.PopupFriendSearch && PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
			break;
		case ErrorType.FriendCanNotAdd:
			UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Friend.FriendCanNotAdd");
			if ((bool)PopupFriendWindow && (bool)PopupFriendWindow.PopupFriendSearch && PopupFriendWindow.PopupFriendSearch.gameObject.activeSelf)
			{
				PopupFriendWindow.PopupFriendSearch.OnClearFriendSearch();
			}
			break;
		}
	}

	public void ShowMail()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.GetMailList();
	}

	public void UI_OnMailList()
	{
		PopupMailWindow.OnUpdateMailList();
	}

	private void UpdateMailList()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.UpdateMailList();
	}

	public void MailStaminaSend(string friendId)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.SendStamina(friendId);
	}

	/// <summary>
	/// Only stamina mails are handled: the gift count is refreshed and the sent mail is updated in
	/// the window. The bulk overload below does the same for every id in mailIdList.
	/// </summary>
	public void UI_OnMailSend(MailResponseModel model)
	{
		Mail.Type mailType = model.mailType;
		if (mailType == Mail.Type.STAMINA)
		{
			PopupFriendWindow.UpdateRemainGift();
			PopupMailWindow.OnMailSend(model.mailId);
		}
	}

	public void UI_OnMailSend(Mail.Type mailType, MailAllResponseModel model)
	{
		Mail.Type type = mailType;
		if (type != Mail.Type.STAMINA)
		{
			return;
		}
		PopupFriendWindow.UpdateRemainGift();
		foreach (string mailId in model.mailIdList)
		{
			PopupMailWindow.OnMailSend(mailId);
		}
	}

	public void UI_OpenMailGetItem(string mailId, Mail.Type type, List<Mail.MailItem> mailItems)
	{
		PopupMailWindow.PopupItemWindow.OnSetData(mailId, type, mailItems);
	}

	public void MailRead(string mailId, Mail.Type type)
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.Read(mailId, type);
	}

	public void UI_OnMailRead(Mail.Type type, string mailId, List<InventoryModel> gainItemList)
	{
		PopupMailWindow.OnMailRead(mailId, gainItemList);
	}

	public void UI_OnMailRead(Mail.Type type, string mailId)
	{
		PopupMailWindow.OnMailRead(mailId);
	}

	public void UI_OnMailDelete(Mail.Type type, string mailId)
	{
		PopupMailWindow.OnMailDelete(mailId);
	}

	/// <summary>
	/// Returns true for any id. MailIsAbleToSendStamina is the method that asks the mail container.
	/// </summary>
	public bool UI_MailStaminaIsSendable(string mailId)
	{
		return true;
	}

	public bool MailIsAbleToSendStamina(string friendID)
	{
		return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.IsAbleToSendStamina(friendID);
	}

	/// <summary>
	/// The list is requested only when "LastMissionTab" is 0 or unset, because 0 is the default.
	/// </summary>
	private void ShowDailyQuest()
	{
		if (SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("LastMissionTab", 0) == 0)
		{
			SingletonMonoBehaviour<QuestManager>.Instance.RequestDailyQuestList();
		}
	}

	/// <summary>
	/// On success, the data goes to the popup. The mark is updated only at or above the daily quest
	/// opening level, so players below that level never get it from here.
	/// </summary>
	public void UI_ResultDailyQuestList(ErrorType errorType, List<Stage.Quest.UIStruct.QuestInfo> list)
	{
		if (errorType == ErrorType.Success)
		{
			PopupDailyQuest.OnSetData(list);
			if (dicTut["DailyQuest"] <= SingletonMonoBehaviour<PlayerManager>.Instance.level)
			{
				OnActiveNewIcon(ButtonType.Button_DailyQuest, SingletonMonoBehaviour<PlayerManager>.Instance.IsDailyQuestNewMark || SingletonMonoBehaviour<PlayerManager>.Instance.IsGuideMissionNewMark);
			}
		}
	}

	/// <summary>
	/// New and Completable daily quests turn the mission mark on, as does a guide mission with a
	/// new mark. Like the list result, the mark changes only once daily quests are unlocked.
	/// </summary>
	public void UI_DailyQuestStatus(DailyQuestStatus status)
	{
		if (dicTut["DailyQuest"] <= SingletonMonoBehaviour<PlayerManager>.Instance.level)
		{
			OnActiveNewIcon(ButtonType.Button_DailyQuest, status == DailyQuestStatus.New || status == DailyQuestStatus.Completable || SingletonMonoBehaviour<PlayerManager>.Instance.IsGuideMissionNewMark);
		}
	}

	/// <summary>
	/// The lobby keeps the main quest that MainQuestController last sent.
	/// </summary>
	public void UI_OnGetMainQuestInfo(Stage.Quest.UIStruct.QuestInfo data)
	{
		mainQuestInfo = data;
	}

	/// <summary>
	/// Unlike the two methods above, this one does not check the opening level.
	/// </summary>
	public void SetLobbyMissionIconNewMark()
	{
		OnActiveNewIcon(ButtonType.Button_DailyQuest, SingletonMonoBehaviour<PlayerManager>.Instance.IsDailyQuestNewMark || SingletonMonoBehaviour<PlayerManager>.Instance.IsGuideMissionNewMark);
	}

	public void UI_ResultDailyQuestGo(ErrorType errorType)
	{
	}

	public void UI_RequestDailyQuestGetReward(string questId)
	{
	}

	/// <summary>
	/// On success, this resends the quest list and refreshes player info. The mode list is updated
	/// only when the lobby scene is the loaded level.
	/// </summary>
	public void UI_ResultDailyQuestGetReward(ErrorType errorType, string questId)
	{
		if (errorType == ErrorType.Success)
		{
			SingletonMonoBehaviour<QuestManager>.Instance.SendDailyQuestListToUI();
			SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
			if (Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY)
			{
				SingletonMonoBehaviour<UILobbyManager>.Instance.ModeListController.UpdateModeList();
			}
		}
	}

	public void UI_ChangeFinalDailyQuestStateToCompletable()
	{
		PopupDailyQuest.OnSetDataChangeFinalDailyQuest();
	}

	/// <summary>
	/// Any quest in COMPLETABLE state sets the awaken mark to TRUE; an empty list, or one with none
	/// completable, sets FALSE. ReupdateNewMarks then redraws all marks.
	/// </summary>
	public void UI_ResultAwakenQuestList(ErrorType errorType, List<AwakenQuest> list)
	{
		if (errorType == ErrorType.Success)
		{
			bool hasCompletable = false;
			foreach (AwakenQuest quest in list)
			{
				if (quest.questState == QuestState.COMPLETABLE)
				{
					hasCompletable = true;
				}
			}
			SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest = ((!hasCompletable) ? PlayerManager.NewMarkState.FALSE : PlayerManager.NewMarkState.TRUE);
			ReupdateNewMarks();
		}
	}

	public void UI_OnUpdateRecommendedFriendList(List<FriendModel> recommendedFriendList)
	{
		PopupFriendWindow.OnUpdateRecommendedFriendList(recommendedFriendList);
	}

	private void UpdateTrade()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/ExchangeItemList", MessageData.Data(), OnTradeProductList);
	}

	/// <summary>
	/// Turns the Trade mark on for each exchange id UINewListManager has not yet recorded, and
	/// records that id, so each product raises the mark once. This method never turns the mark off;
	/// opening the trade popup does.
	/// </summary>
	private void OnTradeProductList(string data)
	{
		if (string.IsNullOrEmpty(data))
		{
			return;
		}
		ItemExchangeModelListModel itemExchangeModelListModel = JsonMapper.ToObject<ItemExchangeModelListModel>(data);
		foreach (ItemExchangeModeModel itemExchangeModel in itemExchangeModelListModel.itemExchangeModelList)
		{
			if (!SingletonMonoBehaviour<UINewListManager>.Instance.Exist(UINewListManager.ItemExchangeTab, itemExchangeModel.itemExchangeId.ToString()))
			{
				OnActiveNewIcon(ButtonType.Button_Trade, true);
				SingletonMonoBehaviour<UINewListManager>.Instance.AddIfNewItem(UINewListManager.ItemExchangeTab, itemExchangeModel.itemExchangeId.ToString());
			}
		}
	}

	/// <summary>
	/// Shows the stone's level when at least one stone is held. With none, the label is left as it
	/// was.
	/// </summary>
	public void UpdateEnhancementStone()
	{
		if (SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount("SOCKET_ENHANCEMENT_STONE") > 0)
		{
			enhancementStone.gameObject.SetActive(true);
			enhancementStone.text = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketLevel("SOCKET_ENHANCEMENT_STONE").ToString();
		}
	}

	public void CheckLoginForbidden()
	{
		SingletonMonoBehaviour<AccountManager>.Instance.CheckLoginForbidden();
	}

	/// <summary>
	/// Sets the upgrade marker when the equipment or avatar tab holds a new upgrade item, then
	/// refreshes the button marks.
	/// </summary>
	public void UpdateNewMarks()
	{
		iconInvenUpgradeItem.SetActive(SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewUpgradeItem(StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB) || SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewUpgradeItem(StaticData.ItemData.InventoryTabType.AVATAR_TAB));
		ReupdateNewMarks();
	}

	/// <summary>
	/// Recomputes the button new marks from inventory, player and account state. Gamble is forced
	/// off below its opening level. ClearKeyAndTikcetNewItemList runs after the Gamble check, so
	/// that check still sees the new key items.
	/// </summary>
	public void ReupdateNewMarks()
	{
		bool newMark = true;
		OnActiveNewIcon(ButtonType.Button_Inventory, SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewItem(StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB));
		OnActiveNewIcon(ButtonType.Button_Meteor, SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewItem(StaticData.ItemData.InventoryTabType.METEOR_TAB));
		if (dicTut["Socket"] > SingletonMonoBehaviour<PlayerManager>.Instance.level)
		{
			OnActiveNewIcon(ButtonType.Button_Socket, false);
		}
		else
		{
			OnActiveNewIcon(ButtonType.Button_Socket, SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewItem(StaticData.ItemData.InventoryTabType.SOCKET_TAB));
		}
		if (dicTut["Gamble"] > SingletonMonoBehaviour<PlayerManager>.Instance.level)
		{
			OnActiveNewIcon(ButtonType.Button_Gamble, false);
		}
		else
		{
			OnActiveNewIcon(ButtonType.Button_Gamble, SingletonMonoBehaviour<InventoryManager>.Instance.HaveNewKeyItem());
		}
		OnActiveNewIcon(ButtonType.Button_Skill, SingletonMonoBehaviour<PlayerManager>.Instance.HaveNewSkill() || SingletonMonoBehaviour<AccountManager>.Instance.HaveNewSkill());
		OnActiveNewIcon(ButtonType.Button_Socket, SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSocketkey);
		SingletonMonoBehaviour<InventoryManager>.Instance.ClearKeyAndTikcetNewItemList();
		// The normal package's remainDays is replaced by the premium one when that is negative, so
		// the result is negative if either package has expired. Normal 5 and premium -1 give -1;
		// normal -1 and premium 3 keep -1; 5 and 3 give 5, and the mark stays off. The mark also
		// needs IsNewMonthlyProduct to be true.
		int remainDays = SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays;
		if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays < 0)
		{
			remainDays = SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays;
		}
		OnActiveNewIcon(ButtonType.Button_Monthly, remainDays < 0 && SingletonMonoBehaviour<PlayerManager>.Instance.IsNewMonthlyProduct == newMark);
		// Only one awaken button gets its mark. The super awaken button gets it when its icon is
		// active. Otherwise the awaken button gets it when nextMissionStart is not positive, the
		// awaken level is reached and AwakeningManager status is 0. GameObject.Find returns only
		// active objects, so hidden buttons are skipped.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakenIconActive)
		{
			GameObject superAwakenButton = GameObject.Find("Button_SuperAwaken");
			if (superAwakenButton != null)
			{
				if (SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSuperAwakenQuest == PlayerManager.NewMarkState.TRUE)
				{
					superAwakenButton.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(true);
				}
				else
				{
					superAwakenButton.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(false);
				}
			}
		}
		else if (SingletonMonoBehaviour<AwakeningManager>.Instance.nextMissionStart <= 0 && SingletonMonoBehaviour<PlayerManager>.Instance.level >= Constants.OPEN_AWAKEN_LEVEL && SingletonMonoBehaviour<AwakeningManager>.Instance.status == 0)
		{
			GameObject awakenButton = GameObject.Find("Button_Awaken");
			if (awakenButton != null)
			{
				if (SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest == PlayerManager.NewMarkState.TRUE)
				{
					awakenButton.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(true);
				}
				else
				{
					awakenButton.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(false);
				}
			}
		}
		UpdateTimeRewardIconNewMark();
		UpdateSuperSalePackageIconNewMark();
		// The Manufacture mark is on when any normal ingredient count reaches
		// SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT, or any hero ingredient count reaches
		// HERO_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT.
		bool canManufacture = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_WEAPONINGREDIENT_STRING) >= Constants.SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT || SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_ARMORINGREDIENT_STRING) >= Constants.SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT || SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_ACCESSORYINGREDIENT_STRING) >= Constants.SPECIAL_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT || SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_HERO_WEAPONINGREDIENT_STRING) >= Constants.HERO_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT || SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_HERO_ARMORINGREDIENT_STRING) >= Constants.HERO_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT || SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_HERO_ACCESSORYINGREDIENT_STRING) >= Constants.HERO_QUALITY_MAKING_REQUIRED_INGREDIENT_COUNT;
		OnActiveNewIcon(ButtonType.Button_Manufacture, canManufacture);
	}

	/// <summary>
	/// The mark stays on until the stored "LastTappedSuperSalePackage" equals the current VERSION,
	/// which the SuperSalePackage button writes. Nothing happens when the button is absent or
	/// inactive.
	/// </summary>
	public void UpdateSuperSalePackageIconNewMark()
	{
		GameObject button = GameObject.Find("Button_SuperSalePackage");
		if (button != null)
		{
			if (!SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount("LastTappedSuperSalePackage").Equals(StaticData.Constants.VERSION))
			{
				button.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(true);
			}
			else
			{
				button.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(false);
			}
		}
	}

	/// <summary>
	/// Counts rewards whose rewardTime is at most TodayTotalConnectingTick / 600000000 (integer
	/// division), and compares that with the number of set low bits in timeReward, where bit j
	/// means reward j was taken. Example: rewardTimes 10, 20 and 30 with a quotient of 25 give 2
	/// reached; timeReward 1 gives 1 received, so the mark turns on. forceOn skips the count. This
	/// method only turns the mark on.
	/// </summary>
	public void UpdateTimeRewardIconNewMark(bool forceOn = false)
	{
		GameObject button = GameObject.Find("Button_ConnectingReward");
		if (button != null)
		{
			if (forceOn)
			{
				button.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(true);
				return;
			}
			List<ConnectingTimeReward.RewardData> rewardDataList = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.connectingTimeReward.getRewardDataList(SingletonMonoBehaviour<AccountManager>.Instance.timeRewardListIdx);
			int reachedCount = 0;
			for (int i = 0; i < rewardDataList.Count; i++)
			{
				if (rewardDataList[i].rewardTime <= SingletonMonoBehaviour<AccountManager>.Instance.TodayTotalConnectingTick / 600000000)
				{
					reachedCount++;
				}
			}
			int receivedCount = 0;
			for (int j = 0; j < rewardDataList.Count; j++)
			{
				if ((SingletonMonoBehaviour<AccountManager>.Instance.timeReward & (1 << j)) != 0)
				{
					receivedCount++;
				}
			}
			if (reachedCount > receivedCount)
			{
				button.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(true);
			}
		}
	}

	/// <summary>
	/// Builds a key for the local half-month: days 1 to 15 map to 1, and day 16 onward maps to 16.
	/// Month and start day are appended without padding, so month 3, day 20 yields the year
	/// followed by "316".
	/// </summary>
	private string getLimitedPackagePeriodKey()
	{
		DateTime now = DateTime.Now;
		int month = now.Month;
		int day = now.Day;
		int periodStartDay = (day <= 15) ? 1 : 16;
		builder.Length = 0;
		builder.Append("LimitedPackagePeriod");
		builder.Append(now.Year);
		builder.Append(month);
		builder.Append(periodStartDay);
		return builder.ToString();
	}

	/// <summary>
	/// Caches the result under the character's name so later lobby entries skip the request, then
	/// sets the mark when remainTime is negative.
	/// </summary>
	public void OnBlackMarketInfo(string res)
	{
		BlackMarketListModel blackMarketListModel = JsonMapper.ToObject<BlackMarketListModel>(res);
		SingletonMonoBehaviour<LobbyCacheManager>.Instance.AddBlackMarketInfo(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name, blackMarketListModel);
		OnActiveNewIcon(ButtonType.Button_BlackMarket, blackMarketListModel.remainTime < 0);
	}

	private bool OnError(GeneralErrorModel errorModel)
	{
		return false;
	}

	/// <summary>
	/// Uses the second underscore-separated part of the type name, so Button_PGS_Hide maps to
	/// "Button_PGS". GameObject.Find returns only active objects, so the button must be active in
	/// the scene and carry a LobbyButtonStatusController.
	/// </summary>
	public void OnActiveNewIcon(ButtonType _type, bool _active)
	{
		string[] nameParts = _type.ToString().Split('_');
		GameObject button = GameObject.Find("Button_" + nameParts[1]);
		button.GetComponent<LobbyButtonStatusController>().OnActiveNewIcon(_active);
	}

	/// <summary>
	/// Installed as the game event container's onUpdated handler in Start. It shows the buff icon
	/// and rotating notice when any event exists, sets the enhance, socket and pet icons, and
	/// derives the exp and monster wave gold bonuses from event rates. Both bonus rates are reset
	/// to 0 first, so an event that has ended does not keep its bonus.
	/// </summary>
	private void UpdateBuffEvent()
	{
		iconBuffEvent.SetActive(false);
		List<GameEvent> gameEventList = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;
		iconBuffEvent.SetActive(gameEventList.Count > 0);
		if (iconBuffEvent.activeSelf)
		{
			if (noticeLabelRoutine != null)
			{
				StopCoroutine(noticeLabelRoutine);
			}
			noticeLabelRoutine = updateNoticeLabel(gameEventList);
			StartCoroutine(noticeLabelRoutine);
		}
		bool hasEnhanceEvent = false;
		bool hasSocketEvent = false;
		bool hasPetEvent = false;
		bool hasExpBonus = false;
		bool hasGoldBonus = false;
		StringBuilder stringBuilder = new StringBuilder();
		SingletonMonoBehaviour<PlayerManager>.Instance.ExpBonusEvent = 0f;
		SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate = 0f;
		foreach (GameEvent gameEvent in gameEventList)
		{
			if (gameEvent.type == GameEvent.GameEventType.EQUIPMENT_ENHANCEMENT_SUCCESS_RATE)
			{
				hasEnhanceEvent = true;
			}
			if (gameEvent.type == GameEvent.GameEventType.SOCKET_ENHANCEMENT_SUCCESS_RATE)
			{
				hasSocketEvent = true;
			}
			if (gameEvent.type == GameEvent.GameEventType.PET_ENHANCEMENT_SUCCESS_RATE || gameEvent.type == GameEvent.GameEventType.GAMBLE_PET_SUMMON_BOX_MIDDLE_CASH_DISCOUNT_RATE || gameEvent.type == GameEvent.GameEventType.PET_TICKET_FRAGMENT_DISCOUNT_RATE)
			{
				hasPetEvent = true;
			}
			if (gameEvent.type == GameEvent.GameEventType.EXP_BONUS)
			{
				// The rate is a percentage of the base: a rate of 150 gives +50%, the label "+50%"
				// and ExpBonusEvent 0.5. A later EXP_BONUS event in the list overwrites an earlier
				// one.
				int expBonus = gameEvent.rate - 100;
				hasExpBonus = true;
				SingletonMonoBehaviour<PlayerManager>.Instance.ExpBonusEvent = (float)expBonus / 100f;
				stringBuilder.Length = 0;
				stringBuilder.Append("+");
				stringBuilder.Append(expBonus);
				stringBuilder.Append("%");
				EXPBonusLabel.text = stringBuilder.ToString();
				EXPBonusDescLabel.text = string.Format(Locale.Locale.Localize("UI.Lobby.Buff.Tooltip.Exp"), expBonus);
			}
			if (gameEvent.type == GameEvent.GameEventType.MW_CLEAR_GOLD)
			{
				int goldBonus = gameEvent.rate - 100;
				hasGoldBonus = true;
				SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate = (float)goldBonus / 100f;
				stringBuilder.Length = 0;
				stringBuilder.Append("+");
				stringBuilder.Append(goldBonus);
				stringBuilder.Append("%");
				GoldBonusLabel.text = stringBuilder.ToString();
				GoldBonusDescLabel.text = string.Format(Locale.Locale.Localize("UI.Lobby.Buff.Tooltip.Gold"), goldBonus);
			}
		}
		// With only a gold bonus, its panel moves to the exp panel's position, so no gap is left
		// where the hidden exp panel would be.
		if (hasGoldBonus && !hasExpBonus)
		{
			GoldBonusLabel.transform.parent.localPosition = EXPBonusLabel.transform.parent.localPosition;
		}
		iconEventEnhance.SetActive(hasEnhanceEvent);
		iconEventSocket.SetActive(hasSocketEvent);
		iconEventPet.SetActive(hasPetEvent);
		EXPBonusLabel.transform.parent.gameObject.SetActive(hasExpBonus);
		GoldBonusLabel.transform.parent.gameObject.SetActive(hasGoldBonus);
		if (!hasExpBonus)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.ExpBonusEvent = 0f;
		}
		if (!hasGoldBonus)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate = 0f;
		}
	}

	/// <summary>
	/// Shows one event message every five seconds and wraps to the first after the last: with three
	/// events, the order is 0, 1, 2, 0. UpdateBuffEvent starts it only for a non-empty list, after
	/// stopping the previous one.
	/// </summary>
	private IEnumerator updateNoticeLabel(List<GameEvent> list)
	{
		int i = 0;
		while (true)
		{
			labelBuffEvent.text = getEventMessage(list[i]);
			i = ((i + 1 < list.Count) ? (i + 1) : 0);
			yield return new WaitForSeconds(5f);
		}
	}

	/// <summary>
	/// Looks up the event title. When it contains both {0} and {1}, the text is localized again and
	/// filled with the item's localized name and the event amount. The item id must exist in
	/// itemInfo for that lookup.
	/// </summary>
	private string getEventMessage(GameEvent evt)
	{
		string message = SingletonMonoBehaviour<LocaleManager>.Instance.Get(evt.title);
		if (message.Contains("{0}") && message.Contains("{1}"))
		{
			ItemData itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[evt.itemId];
			return string.Format(Locale.Locale.Localize(message), Locale.Locale.Localize(itemData.Name), evt.amount);
		}
		return message;
	}

	/// <summary>
	/// For each dicTut key with an active "Button_" + key object, this marks the button closed when
	/// the opening level is above the player's level, and passes that level as text. Pet compares
	/// against the highest level among all characters on the account. Awaken is hidden when the
	/// super awaken icon is active and shown from SHOW_AWAKEN_LEVEL otherwise. SuperAwaken is shown
	/// only with that icon and gets no lock state.
	/// </summary>
	private void OnSetTutCloseButton()
	{
		foreach (KeyValuePair<string, int> tut in dicTut)
		{
			GameObject button = GameObject.Find("Button_" + tut.Key);
			if (button == null)
			{
				continue;
			}
			LobbyButtonStatusController statusController = button.GetComponent<LobbyButtonStatusController>();
			if (tut.Key == "Pet")
			{
				int maxLevel = 0;
				foreach (CharInfo character in SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList)
				{
					if (maxLevel < character.level)
					{
						maxLevel = character.level;
					}
				}
				statusController.OnSetCloseButton(tut.Value > maxLevel, tut.Value.ToString());
			}
			else if (tut.Key == "Meteo")
			{
				statusController.OnSetCloseButton(tut.Value > SingletonMonoBehaviour<PlayerManager>.Instance.level, tut.Value.ToString());
			}
			else if (tut.Key == "Awaken")
			{
				if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakenIconActive)
				{
					button.SetActive(false);
				}
				else
				{
					button.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.level >= Constants.SHOW_AWAKEN_LEVEL);
				}
				if (button.activeSelf)
				{
					statusController.OnSetCloseButton(tut.Value > SingletonMonoBehaviour<PlayerManager>.Instance.level, tut.Value.ToString());
				}
			}
			else if (tut.Key == "SuperAwaken")
			{
				button.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakenIconActive);
			}
			else
			{
				statusController.OnSetCloseButton(tut.Value > SingletonMonoBehaviour<PlayerManager>.Instance.level, tut.Value.ToString());
			}
		}
		// Sorting and repositioning run after the visibility changes, so the grids lay out the
		// final set of buttons. hideInactive is set on the right grid only.
		rightBottomGrid.onCustomSort = LobbyButtonStatusController.LobbyButtonSort;
		rightBottomGrid.hideInactive = true;
		rightBottomGrid.Reposition();
		leftBottomGrid.onCustomSort = LobbyButtonStatusController.LobbyButtonSort;
		leftBottomGrid.Reposition();
	}

	/// <summary>
	/// Returns true while the feature named by _index is still locked, after showing a popup with
	/// the feature name and opening level. Pet compares against the highest level on the account;
	/// every other feature compares against the player level. BlackMarket and Trade return true
	/// with no popup. A key not in dicTut, or an open feature, returns false.
	/// </summary>
	public bool OnClickTutCloseButton(string _index)
	{
		foreach (KeyValuePair<string, int> tut in dicTut)
		{
			if (_index == tut.Key)
			{
				if (tut.Key == "MonsterWave" || tut.Key == "Arena")
				{
					if (tut.Value > SingletonMonoBehaviour<PlayerManager>.Instance.level)
					{
						popupType = PopupType.ClosetButton;
						popupTitle = tut.Key;
						builder.Length = 0;
						// The name and level are wrapped in a color tag closed by [-] and placed
						// into the "UI.Tutorial.CloseButton." text. ClosetButton has no case in
						// SendPopupOk or SendPopupTitleOk, which reset it to None.
						builder.Append("[e10702][");
						builder.Append(Locale.Locale.Localize("UI.Lobby." + tut.Key));
						builder.Append("][-]");
						levelBuilder.Length = 0;
						levelBuilder.Append("[e10702]");
						levelBuilder.Append(Locale.Locale.Localize("UI.Status.Level"));
						levelBuilder.Append(" ");
						levelBuilder.Append(tut.Value);
						levelBuilder.Append("[-]");
						string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton." + tut.Key), builder.ToString(), levelBuilder.ToString());
						UI_OnShowPopup(Popup.PopupSetType.OneButton, message, 20, tut.Key);
						return true;
					}
				}
				else if (tut.Key == "Pet")
				{
					int maxLevel = 0;
					foreach (CharInfo character in SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList)
					{
						if (maxLevel < character.level)
						{
							maxLevel = character.level;
						}
					}
					if (maxLevel < tut.Value)
					{
						popupType = PopupType.ClosetButton;
						popupTitle = tut.Key;
						builder.Length = 0;
						builder.Append("[e10702][");
						builder.Append(Locale.Locale.Localize("UI.Lobby." + tut.Key));
						builder.Append("][-]");
						levelBuilder.Length = 0;
						levelBuilder.Append("[e10702]");
						levelBuilder.Append(Locale.Locale.Localize("UI.Status.Level"));
						levelBuilder.Append(tut.Value);
						levelBuilder.Append("[-]");
						string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton." + tut.Key), builder.ToString(), levelBuilder.ToString());
						UI_OnShowPopup(Popup.PopupSetType.OneButton, message, 20, tut.Key);
						return true;
					}
				}
				else if (tut.Value > SingletonMonoBehaviour<PlayerManager>.Instance.level)
				{
					if (tut.Key == "BlackMarket" || tut.Key == "Trade")
					{
						return true;
					}
					popupType = PopupType.ClosetButton;
					popupTitle = tut.Key;
					builder.Length = 0;
					builder.Append("[e10702][");
					builder.Append(Locale.Locale.Localize("UI.Lobby." + tut.Key));
					builder.Append("][-]");
					levelBuilder.Length = 0;
					levelBuilder.Append("[e10702]");
					levelBuilder.Append(Locale.Locale.Localize("UI.Status.Level"));
					levelBuilder.Append(tut.Value);
					levelBuilder.Append("[-]");
					string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton." + tut.Key), builder.ToString(), levelBuilder.ToString());
					UI_OnShowPopup(Popup.PopupSetType.OneButton, message, 20, tut.Key);
					return true;
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Announces every feature whose opening level equals the current level exactly. depth rises by
	/// one per match, so several popups at the same level stack in order. Awaken, BlackMarket and
	/// Trade get no popup. MonsterWave and Arena also remove their close button in the mode list
	/// and refresh it.
	/// </summary>
	public void OnShowTutOpenLevelPopup()
	{
		int depth = 20;
		foreach (KeyValuePair<string, int> tut in dicTut)
		{
			if (tut.Value == SingletonMonoBehaviour<PlayerManager>.Instance.level)
			{
				depth++;
				popupType = PopupType.OpenLevel;
				popupTitle = tut.Key;
				builder.Length = 0;
				builder.Append("[FF0000][");
				builder.Append(Locale.Locale.Localize("UI.Lobby." + tut.Key));
				builder.Append("][-]");
				string message = string.Format(Locale.Locale.Localize("UI.Tutorial.OpenLevel." + tut.Key), builder.ToString());
				if (tut.Key != "Awaken" && tut.Key != "BlackMarket" && tut.Key != "Trade")
				{
					UI_OnShowPopup(Popup.PopupSetType.TwoButton, message, depth, tut.Key);
				}
				if (tut.Key == "MonsterWave" || tut.Key == "Arena")
				{
					ModeListController.OnHideMonsterWaveCloseBtn(tut.Key.ToUpper());
					UI_UpdateModeList();
				}
			}
		}
	}

	/// <summary>
	/// Repeats Init's package label and weekly button updates, with guards against missing
	/// references.
	/// </summary>
	public void UI_UpdatePackage()
	{
		if (labelEventLimitCount != null)
		{
			labelEventLimitCount.text = string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCountLobby"), SingletonMonoBehaviour<AccountManager>.Instance.packageCnt);
		}
		if (eventCustomizedButton != null)
		{
			eventCustomizedButton.SetActive(PopupEventCustomized.IsAbleToPurchase(TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset), SingletonMonoBehaviour<AccountManager>.Instance.lastPurchaseWeeklyPackage));
		}
	}

	public void UI_UpdateModeList()
	{
		ModeListController.UpdateModeList();
	}

	public void UI_OnUpdateNewMailMark()
	{
		OnActiveNewIcon(ButtonType.Button_Mail, SingletonMonoBehaviour<PlayerManager>.Instance.HaveNewMail());
	}

	public void UI_OnUpdateNewFriendMark()
	{
		OnActiveNewIcon(ButtonType.Button_Friend, SingletonMonoBehaviour<PlayerManager>.Instance.HaveNewFriendRequest());
	}

	/// <summary>
	/// Returns true when the gold box was last taken free more than three days ago, or the silver
	/// box more than one day ago, comparing against the current UTC time.
	/// </summary>
	public bool GetFreeBoxRemainTime()
	{
		if (SingletonMonoBehaviour<AccountManager>.Instance.lastGoldBoxFree.AddDays(3.0).Subtract(TimeUtil.NowUtc()).TotalMilliseconds < 0.0 || SingletonMonoBehaviour<AccountManager>.Instance.lastSilverBoxFree.AddDays(1.0).Subtract(TimeUtil.NowUtc()).TotalMilliseconds < 0.0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks the smallest positive remaining build time among towers whose floor is not -1. Floors
	/// are one-based, so floor n reads FloorList[n - 1]. Example: remaining times of 300 s, 120 s
	/// and -5 s select 120 s. With no positive time, the guild boss icon is hidden; otherwise its
	/// timer starts from that time.
	/// </summary>
	public void OnRequestGuildTowerList(List<GuildTowerModel> __guildTowerList)
	{
		TimeSpan remainTime = new TimeSpan(0, 0, 0);
		double minRemainSeconds = 0.0;
		if (__guildTowerList != null)
		{
			int i = 0;
			for (int count = __guildTowerList.Count; i < count; i++)
			{
				if (__guildTowerList[i].floor != -1)
				{
					TimeSpan towerRemainTime = GuildTowerInfo.RemainTime(__guildTowerList[i].battleTime, SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildTowerData[__guildTowerList[i].strTowerId].FloorList[__guildTowerList[i].floor - 1].BuildTowerTime);
					if (towerRemainTime.TotalSeconds > 0.0 && ((minRemainSeconds != 0.0 && minRemainSeconds > towerRemainTime.TotalSeconds) || minRemainSeconds == 0.0))
					{
						minRemainSeconds = towerRemainTime.TotalSeconds;
						remainTime = towerRemainTime;
					}
				}
			}
		}
		if (minRemainSeconds <= 0.0)
		{
			iconGuildBoss.SetActive(false);
		}
		else
		{
			iconGuildBoss.SetActive(true);
			iconGuildBoss.GetComponent<GuildTowerTimerController>().SetTimer(remainTime);
		}
		guildIconGrid.Reposition();
	}

	public void UI_OnShowPopupEvent()
	{
		PopupVIPWindow.ShowPopupVIPWindow("Root Panel");
	}

	/// <summary>
	/// Both overloads place the popup under "Root Panel". This one is 500 wide at depth 20; the
	/// other is 550 wide and takes the caller's depth and title.
	/// </summary>
	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
	{
		Popup.ShowPopup(_type, "Root Panel", 500, 300, _str, 20);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _depth, string _title)
	{
		Popup.ShowPopup(_type, "Root Panel", 550, 300, _str, _depth, _title);
	}

	/// <summary>
	/// Acts on popupType for QuitGame, NotEnoughRequestCash and ShowMonthlyPackageLastDays, then
	/// resets it to None whatever the type.
	/// </summary>
	private void SendPopupOk()
	{
		switch (popupType)
		{
		case PopupType.QuitGame:
			Application.Quit();
			break;
		case PopupType.NotEnoughRequestCash:
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 31);
			break;
		case PopupType.ShowMonthlyPackageLastDays:
			SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventMonthly, true);
			break;
		}
		popupType = PopupType.None;
	}

	/// <summary>
	/// For OpenLevel, index is the feature key that OnShowTutOpenLevelPopup passed as the popup
	/// title, and it picks the scene or window to open; DailyQuest toggles the window the same way
	/// its button does. Other keys open nothing. popupType is reset to None afterwards.
	/// </summary>
	private void SendPopupTitleOk(string index)
	{
		switch (popupType)
		{
		case PopupType.OpenLevel:
			if (index == "Gamble")
			{
				LoadScence(StaticdataConstants.SCENE_GAMBLE);
			}
			else if (index == "Enhance")
			{
				LoadScence(StaticdataConstants.SCENE_ENHANCE);
			}
			else if (index == "MonsterWave")
			{
				LoadScence(StaticdataConstants.SCENE_MONSTERWAVE);
			}
			else if (index == "Manufacture")
			{
				LoadScence(StaticdataConstants.SCENE_MANUFACTURE);
			}
			else if (index == "DailyQuest")
			{
				if ((bool)PopupDailyQuest)
				{
					if (PopupDailyQuest.gameObject.activeSelf)
					{
						PopupDailyQuest.Hide();
					}
					else
					{
						PopupDailyQuest.Show();
					}
					ShowDailyQuest();
				}
			}
			else if (index == "Socket")
			{
				LoadScence(StaticdataConstants.SCENE_SOCKET);
			}
			else if (index == "Arena")
			{
				LoadScence(StaticdataConstants.ARENA_MODE);
			}
			break;
		case PopupType.ShowMonthlyPackageLastDays:
			SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventMonthly, true);
			break;
		}
		popupType = PopupType.None;
	}

	public void UpdateCharacterInfo()
	{
		if (ModeListController != null)
		{
			ModeListController.UpdateStamina();
		}
	}

	private void SendPopupNo()
	{
		popupType = PopupType.None;
	}

	/// <summary>
	/// Subscribed to RalratiaManager.OnPurchase in OnEnable. A successful purchase while the
	/// level-up package flag is set deletes both level-up preferences, so Start no longer opens the
	/// package from "InGameLevelup". The timer is reinitialized after any purchase result.
	/// </summary>
	private void purchaseFinished(bool isSuccess)
	{
		if (isSuccess && isLevelupPackagePurchasing)
		{
			isLevelupPackagePurchasing = false;
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("LevelupPackage");
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("InGameLevelup");
		}
		levelupPackageTimer.Init();
	}

	/// <summary>
	/// All feature scenes load through here with the same flags; character selection calls
	/// SceneLoader.Load directly with different flags.
	/// </summary>
	private void LoadScence(string _scene)
	{
		SceneLoader.Load(_scene, null, true, false, null);
	}

	/// <summary>
	/// Waits delay seconds, then opens the world map (stage selection).
	/// </summary>
	public IEnumerator GotoWorldMapScence(float delay)
	{
		yield return new WaitForSeconds(delay);
		LoadScence(StaticdataConstants.SELECT_STAGE);
	}

	/// <summary>
	/// Rechecks once a second until the chat client is connected, starting a new copy each time,
	/// and then requests guild status once.
	/// </summary>
	private IEnumerator JoinGuildChat()
	{
		yield return new WaitForSeconds(1f);
		if (SingletonMonoBehaviour<MatriXClient>.Instance.connected)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.GetMyGuildStatus();
		}
		else
		{
			StartCoroutine(JoinGuildChat());
		}
	}

	/// <summary>
	/// Keeps only the given controller, keyed by its type name, then hands it every
	/// BLACK_MARKET_REFRESH_CASH_DISCOUNT_RATE event. The indexer throws KeyNotFoundException if
	/// such an event exists and the controller's type name differs from that event type's name.
	/// </summary>
	public void UpdateSaleEvent(CaratSaleEventController controller)
	{
		SaleEventDictionary.Clear();
		SaleEventDictionary.Add(controller.type.ToString(), controller);
		List<GameEvent> gameEventList = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;
		foreach (GameEvent gameEvent in gameEventList)
		{
			if (gameEvent.type == GameEvent.GameEventType.BLACK_MARKET_REFRESH_CASH_DISCOUNT_RATE)
			{
				SaleEventDictionary[gameEvent.type.ToString()].SetGameEvent(gameEvent);
			}
		}
	}

	/// <summary>
	/// Closes the daily quest popup if it is open, then opens the friend window and requests the
	/// friend list.
	/// </summary>
	public void ShowFriendWindowFromDailyQuest()
	{
		if (PopupDailyQuest.gameObject.activeSelf)
		{
			PopupDailyQuest.OnPressedButtonClosed();
		}
		PopupFriendWindow.Show();
		ShowFriendList();
	}

	/// <summary>
	/// Turns on the monster wave mark for a changed MonsterWave or WorldRaid season, and the arena
	/// mark for a changed Arena or TeamArena season, comparing against the seasons UI_EnterModeType
	/// stores. It only turns marks on, and other keys are ignored.
	/// </summary>
	private void setNewSeasonMark(RewardInfoModel model)
	{
		foreach (string key in model.stageRewardInfo.Keys)
		{
			if (model.stageRewardInfo[key].season != SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt(key))
			{
				if (key == "MonsterWave" || key == "WorldRaid")
				{
					if (MonsterWaveNewSeasonMark != null)
					{
						MonsterWaveNewSeasonMark.SetActive(true);
					}
				}
				else if ((key == "Arena" || key == "TeamArena") && ArenaNewSeasonMark != null)
				{
					ArenaNewSeasonMark.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// A reset value of 1 turns the connecting reward mark on.
	/// </summary>
	private void connectingTimeInitialized(TimeEventInfo timeInfo)
	{
		if (timeInfo.reset == 1)
		{
			OnActiveNewIcon(ButtonType.Button_ConnectingReward, true);
		}
	}

	/// <summary>
	/// Every subscription here has a matching removal in OnDisable; without it, the singletons
	/// would keep calling into a disabled lobby. OnDisable skips the RalratiaManager and
	/// BackKeyManager removals when those singletons are not initialized.
	/// </summary>
	private void OnEnable()
	{
		PushStack();
		SingletonMonoBehaviour<RalratiaManager>.Instance.OnPurchase += purchaseFinished;
		SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfoUpdated += setNewSeasonMark;
		SingletonMonoBehaviour<AccountManager>.Instance.HandlerResetTimeEvent += connectingTimeInitialized;
	}

	private void OnDisable()
	{
		RemoveStack();
		if (SingletonMonoBehaviour<RalratiaManager>.IsInit)
		{
			SingletonMonoBehaviour<RalratiaManager>.Instance.OnPurchase -= purchaseFinished;
		}
		SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfoUpdated -= setNewSeasonMark;
		SingletonMonoBehaviour<AccountManager>.Instance.HandlerResetTimeEvent -= connectingTimeInitialized;
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	/// <summary>
	/// Registered with BackKeyManager through PushStack. It sets popupType to QuitGame before
	/// showing the quit prompt, so SendPopupOk quits the application.
	/// </summary>
	public void BackKeyResponse()
	{
		popupType = PopupType.QuitGame;
		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Back.QuitGame"), 100);
	}
}
