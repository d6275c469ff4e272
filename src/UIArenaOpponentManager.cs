/*
 * Drives the arena opponent-selection screen. Init reads the current arena type from ArenaManager
 * to decide which buttons, labels and reward tables appear, then asks the selection controller
 * under the "GameController" object to load opponents. Server results come back through the UI_
 * methods: they fill the opponent slots, start a countdown to the board's expiry and open the
 * revenge list. Button clicks are routed by GameObject name, and two-button popups store their
 * purpose in popupType so that SendPopupOk can act on the answer and then clear it. Enabling and
 * disabling the object adds it to or removes it from BackKeyManager's stack, and Update keeps
 * retrying the season countdown until a finish time is known.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using LitJson;
using System;


public class UIArenaOpponentManager : SingletonMonoBehaviour<UIArenaOpponentManager>, IBackKeyResponse {
	/// <summary>
	/// These names must match the button GameObject names exactly, because OnClickButtonEvent
	/// parses _go.name into this enum. A name that matches no member makes Enum.Parse throw.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby = 0,
		Button_Refresh = 1,
		Button_Reward = 2,
		Button_Ticket = 3,
		Button_SeasonRank = 4,
		Button_SelectTeamMember = 5,
		Button_Revenge = 6,
		Button_PreBattleInfo = 7,

	}

	/// <summary>
	/// Records which question the shared two-button popup is asking, so SendPopupOk knows what the
	/// OK button means.
	/// </summary>
	public enum PopupType
	{
		None,
		Error,
		RequestRefresh,
		NotEnoughRequestCash,
		NoneTeamMember,
		EndPreBattle,
		EmptyRevengeList,
		RequestRefreshRevengeCount,
		Confirm,
	}

	[HideInInspector] public static readonly string arenaMap = "Arena";

	public GameObject PopupArenaFinishPreBattle;
	public PopupSelectArenaRevengeList PopupSelectArenaRevengeList;		// 리벤지 팝업
	public PopupSelectTeamMemeber PopupSelectTeamMemeber;				// 팀원 선택 팝업
	public PopupArenaRewardInfo PopupArenaRewardInfo;					// 리워드 팝업
	public PopupArenaStartSeason PopupArenaStartSeason;					// 아레나 시즌 시작
	public PopupArenaChangeRank PopupArenaChangeRank;					// 아레나 승급

	public SeasonRewardInfoList SeasonRewardInfoList;
	public ArenaInfo ArenaInfo;
	public ArenaOpponentRefreshButtonController ArenaOpponentRefreshButtonController;

	public GameObject buttonSelectTeamMemeber;		// 팀 선택 버튼
	public GameObject buttonRevenge;				// 리벤지 버튼
	public GameObject iconNewRevenge;				// 리벤지 New 아이콘

	public UILabel labelTitle;
	public UILabel labelSeasonFinishTimen;			// 시즌 종료시간
	public UILabel labelTimer;						// 오늘 남은 시간
	public UILabel labelOwnedRevengePoint;			// 보유 리벤지 포인트

	public GameObject tooltipPreBattle;				// 프리배틀 툴팁
	public PopupDailyQuest popupDailyQuest;			// 데일리미션 팝업.

	/// <summary>
	/// Slots are indexed by each opponent's grade in UI_RequestArenaOppenent, so the list order
	/// must follow the grade values. A grade at or past Count throws.
	/// </summary>
	public List<ArenaOpponentContents> opponents = new List<ArenaOpponentContents>();
	/// <summary>
	/// Found in Init. It stays null if no object tagged "GameController" exists, and
	/// UpdateArenaOpponent skips the load in that case.
	/// </summary>
	private SelectArenaOpponentController selectArenaController;

	/// <summary>
	/// Set only in Init, for the Revenge arena type, just before the revenge list is requested.
	/// </summary>
	[HideInInspector] public bool isCheckNewRevengeList;
	/// <summary>
	/// Stays false until UI_UpdateRankingInfo sees a positive season finish time. Until then,
	/// Update calls it every frame.
	/// </summary>
	private bool isInit;

	[HideInInspector] public PopupType popupType = PopupType.None;

	/// <summary>
	/// Shared by the timer label and the season label. Each use clears it with Length = 0 before
	/// appending.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	/// <summary>
	/// For Arena, the revenge list is requested before opponents load. For Revenge, opponents load
	/// first, then the flag is set and the list is requested. TeamArena loads neither here, and it
	/// keeps its existing title. Reward info is set for every type.
	/// </summary>
	public override void Init() {
		buttonSelectTeamMemeber.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena);
		buttonRevenge.SetActive((SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) ||
			SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge);

		labelOwnedRevengePoint.gameObject.SetActive((SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) ||
			SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge);

		// The revenge coin count is written only when its label is shown, which means Arena or
		// Revenge mode.
		if (labelOwnedRevengePoint.gameObject.activeSelf) {
			labelOwnedRevengePoint.text = SingletonMonoBehaviour<PlayerManager>.Instance.arenaRevengeCoin.ToString();
		}

		GameObject go = GameObject.FindGameObjectWithTag("GameController");
		if (go) {
			selectArenaController = go.GetComponentInChildren<SelectArenaOpponentController>();
		}

		if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) {
			RequestArenaRevengeList();
			UpdateArenaOpponent(false);
			labelTitle.text = Locale.Locale.Localize("UI.ArenaMode.Arena");
		} else if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge) {
			UpdateArenaOpponent(false);
			labelTitle.text = Locale.Locale.Localize("UI.ArenaMode.Arena");

			isCheckNewRevengeList = true;
			RequestArenaRevengeList();
		}

		SetArenaRewardInfo();
	}

	void Start() {
		SoundManager.Instance.BGMHelper.PlayLobbyBGM();
	}

	/// <summary>
	/// Adds a UISoundController on first use, then points it at the click prefab and plays it.
	/// OnClickButtonEvent repeats these steps inline.
	/// </summary>
	private void OnPlaySound() {
		if (!gameObject.GetComponent<UISoundController>()) {
			gameObject.AddComponent<UISoundController>();
		}

		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
	}

	public void OnClickButtonEvent(GameObject _go) {
		if (!gameObject.GetComponent<UISoundController>()) {
			gameObject.AddComponent<UISoundController>();
		}

		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name)) {
			case ButtonType.Button_GoLobby:
		    SceneLoader.LoadBack();
				break;

			// Any positive cash is enough to ask. The refresh itself happens only when OK is
			// pressed, in SendPopupOk.
			case ButtonType.Button_Refresh:
				if (SingletonMonoBehaviour<AccountManager>.Instance.Cash > 0) {
					popupType = PopupType.RequestRefresh;
					string msg = string.Format(Locale.Locale.Localize("UI.Arena.RefreshOpponent"), "1").ToString();
					UI_OnShowPopup(Popup.PopupSetType.TwoButton, msg);
				} else {
					popupType = PopupType.NotEnoughRequestCash;
					UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash");
				}
				break;

			case ButtonType.Button_Reward:
				// Show runs before Init, and an already open popup is left untouched.
				if (!PopupArenaRewardInfo.gameObject.activeSelf) {
					PopupArenaRewardInfo.Show();
					PopupArenaRewardInfo.Init();
				}
				break;

			case ButtonType.Button_Ticket:
				if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena) {
					PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.TEAM_ARENA_TICKET, 100);
				} else if ((SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) ||
					SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge) {
					PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.ARENA_TICKET, 100);
				}
				break;

			case ButtonType.Button_SeasonRank:
				// Solo and revenge modes set character ranking data before Init. TeamArena goes
				// straight to Init with its own rank type.
				if (SeasonRewardInfoList != null && !SeasonRewardInfoList.gameObject.activeSelf) {
					SeasonRewardInfoList.Show();

					if ((SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) ||
						SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge) {
						// The solo arena and the revenge type pass character ranking data.
						SeasonRewardInfoList.OnSetCharacterData(ArenaInfo.rankingInfo);
						SeasonRewardInfoList.Init(RankingController.RankType.Arena);
					} else if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena) {
						SeasonRewardInfoList.Init(RankingController.RankType.TeamArena);
					}
				}
				break;

			case ButtonType.Button_SelectTeamMember:
				PopupSelectTeamMemeber.Show();
				PopupSelectTeamMemeber.Init(SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList);
				break;

			case ButtonType.Button_PreBattleInfo:
				tooltipPreBattle.SetActive(true);
				break;

			// The reply arrives in UI_RequestArenaRevengeList, which opens the revenge popup.
			case ButtonType.Button_Revenge:
				RequestArenaRevengeList();
				break;
		}
	}

	public void OnCloseTooltipPreBattle() {
		tooltipPreBattle.SetActive(false);
	}

	/// <summary>
	/// If the reward popup isn't assigned, it searches "Root Panel" and its inactive children. The
	/// search result is used only when exactly one popup is found. The reward table then depends on
	/// the arena type.
	/// </summary>
	public void SetArenaRewardInfo() {
		if (PopupArenaRewardInfo == null) {
			var go = GameObject.Find("Root Panel");

			if (go != null) {
				PopupArenaRewardInfo[] popupRewards = go.GetComponentsInChildren<PopupArenaRewardInfo>(true);

				if (popupRewards.Length == 1) {
					PopupArenaRewardInfo = popupRewards[0];
				}
			}
		}

		if ((SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) ||
			SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge) {
			PopupArenaRewardInfo.OnSetArenaPointRewardInfo(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ArenaPointRewardInfo.RewardList, -1);
		} else if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena) {
			PopupArenaRewardInfo.OnSetArenaPointRewardInfo(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.TeamArenaPointRewardInfo.RewardList, -1);
		}
	}

	/// <summary>
	/// Subtracts locally and refreshes the player info display. For example, cash 5 with value 1
	/// leaves 4.
	/// </summary>
	public void UI_RequestCashDecrement(int value) {
		SingletonMonoBehaviour<AccountManager>.Instance.Cash -= value;
		SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
	}

	// 아레나 오픈 - 매칭 상대 호출.
	public void UI_RequestArenaOppenent(OpponentModel arenaOpponentModel) {
		// A null model or list leaves the slots as they are. Otherwise every slot is hidden, and
		// each opponent shows the slot at its grade, with its list position stored as Index. For
		// example, opponentList[0] with grade 2 fills opponents[2] with Index 0. A repeated grade
		// overwrites the earlier entry.
		if (arenaOpponentModel == null || arenaOpponentModel.opponentList == null) {
			return;
		}

		OnResetOpponents();

		for (int i = 0; i < arenaOpponentModel.opponentList.Count; i++) {
			OpponentModel.Opponent opponent = arenaOpponentModel.opponentList[i];
			int rank = opponent.grade;
			opponents[rank].gameObject.SetActive(true);
			opponents[rank].Index = i;
			opponents[rank].OnSetData(opponent);
		}
	}

	private void OnResetOpponents() {
		for (int i = 0; i < opponents.Count; i++) {
			opponents[i].gameObject.SetActive(false);
		}
	}

	// Network - 매칭 게시판 만료시간
	public void UI_RequestArenaOpponentUpdateTime(int expireTime) {
		// Converts milliseconds to whole seconds by integer division, so 90500 becomes 90.
		int timeERS = expireTime / 1000;
		OnSetTimer(timeERS);
	}

	private void OnSetTimer(int _sec) {
		// Stops the previous countdown, and any other coroutine on this behaviour, so only one
		// timer runs. A zero or negative time only sets the label and starts no reload.
		StopAllCoroutines();

		OnSetTimeLabel(_sec);

		int sec = _sec;

		if (sec > 0) {
			StartCoroutine(UpdateDateTimer(_sec));
		}
	}

	/// <summary>
	/// The loop shows _sec down to 0 and then reloads opponents without a cash update. For example,
	/// 3 shows 3, 2, 1 and 0, then reloads about four seconds later.
	/// </summary>
	private IEnumerator UpdateDateTimer(int _sec) {
		int tempSec = _sec;

		while (tempSec > -1) {
			OnSetTimeLabel(tempSec);
			yield return new WaitForSeconds(1);
			tempSec--;
		}

		selectArenaController.LoadOpponent(false);
	}

	/// <summary>
	/// Only the minutes and seconds of the TimeSpan are shown, so hours are dropped. For example,
	/// 3725 seconds is 1h 2m 5s and displays as "02:05".
	/// </summary>
	private void OnSetTimeLabel(int _sec) {
		TimeSpan playTime = new TimeSpan(0, 0, _sec);

		builder.Length = 0;
		builder.Append(GetAddZero(Mathf.FloorToInt(playTime.Minutes)));
		builder.Append(":");
		builder.Append(GetAddZero(Mathf.FloorToInt(playTime.Seconds)));

		labelTimer.text = builder.ToString();
	}

	/// <summary>
	/// Pads single digits with a leading zero, so 7 becomes "07" and 12 stays "12".
	/// </summary>
	private string GetAddZero(int _num) {
		if (_num < 10) {
			return "0" + _num.ToString();
		}

		return _num.ToString();
	}


	// Arena Opponent 업데이트.
	public void UpdateArenaOpponent(bool isCashUpdate) {
		if (selectArenaController != null) {
			selectArenaController.LoadOpponent(isCashUpdate);
		}
	}

	// Arena Opponent 캐릭터를 선택하여 다음 화면으로 이동한다.
	// PUBLIC은 항상 사용처를 확인해야 한다.
	public void UI_SelectArenaOppenent(ArenaManager.OpponentRankType rank) {
		// Stores the rank, then takes the first opponent whose grade equals the rank's integer
		// value. List.Find gives null when none matches. The buff scene loads either way.
		SingletonMonoBehaviour<ArenaManager>.Instance.OpponentRank = rank;

		if (selectArenaController.arenaOpponentModel.opponentList != null) {
			SingletonMonoBehaviour<ArenaManager>.Instance.opponent = selectArenaController.arenaOpponentModel.opponentList.Find(obj => obj.grade == (int)rank);
		}

		LoadScene(StaticdataConstants.ARENA_BUFF);
	}

	public void UI_SetArenaResetTime(DateTime time) {
	}

	// 유니티 인게임에서 호출.
	public void OnSelectOpponent(int _index) {
		// Casts the slot index straight to the rank enum, so the index must follow its numeric
		// values.
		ArenaManager.OpponentRankType rankType = (ArenaManager.OpponentRankType)_index;
		UI_SelectArenaOppenent(rankType);
	}

	// 리벤지 오픈
	public void OnSelectArenaRevengeOpponent(UIRevengeModel _opponent) {
		// 남은 카운트가 없으면 팝업 띄우기
		if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaRevengeCount < 1) {
			OnRefreshArenaRevengeCount();
			return;
		}

		// Switches the arena type to Revenge and builds an opponent that carries only the id and
		// grade from the revenge entry.
		SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.Revenge;
		SingletonMonoBehaviour<ArenaManager>.Instance.revengeOpponent = _opponent;
		SingletonMonoBehaviour<ArenaManager>.Instance.opponent = new OpponentModel.Opponent();
		SingletonMonoBehaviour<ArenaManager>.Instance.opponent.id = _opponent.opponentCharacterId;
		SingletonMonoBehaviour<ArenaManager>.Instance.opponent.rank = _opponent.grade;

		LoadScene(StaticdataConstants.ARENA_BUFF);
	}

	public void UI_UpdateRankingInfo() {
		// Builds "<days>Day <hours>Hour <minutes>Minute" with localized units and inserts it into
		// the UntilReward text. Setting isInit stops the polling in Update after the first
		// success.
		if (SingletonMonoBehaviour<ArenaManager>.Instance.seasonFinishTime > 0) {
			TimeSpan remainTime = TimeUtil.GetPeriod(SingletonMonoBehaviour<ArenaManager>.Instance.seasonFinishTime);

			builder.Length = 0;
			builder.Append(remainTime.Days);
			builder.Append(Locale.Locale.Localize("UI.Common.Day"));
			string day = builder.ToString();

			builder.Length = 0;
			builder.Append(day);
			builder.Append(" ");
			builder.Append(remainTime.Hours);
			builder.Append(Locale.Locale.Localize("UI.Common.Hour"));
			builder.Append(" ");
			builder.Append(remainTime.Minutes);
			builder.Append(Locale.Locale.Localize("UI.Common.Minute"));
			string time = builder.ToString();

			string leftTime = string.Format(Locale.Locale.Localize("UI.Arena.UntilReward"), time);
			labelSeasonFinishTimen.text = leftTime;

			isInit = true;
		}
	}

	public void UI_UpdateArenaTicket() {
		ArenaInfo.UpdateArenaTicket();
	}

	// 리벤지 리스트 호출.
	private void RequestArenaRevengeList() {
		ArenaInfo.RequestRevengeList();
	}

	public void UI_RequestArenaRevengeList(List<UIRevengeModel> revengeList) {
		// An empty or null list reaches Init as null. The new-revenge icon is hidden once the list
		// is shown.
		if (!PopupSelectArenaRevengeList.gameObject.activeSelf) {
			PopupSelectArenaRevengeList.Show();
		}

		if (!revengeList.IsNullOrEmpty()) {
		    PopupSelectArenaRevengeList.Init(revengeList);
		} else {
		    PopupSelectArenaRevengeList.Init(null);
		}

		iconNewRevenge.SetActive(false);
	}

	// 리벤지 횟수 초기화 재구매
	public void OnRefreshArenaRevengeCount() {
		// The cost shown comes from Constants.ARENA_REVENGECOUNT_CASH, and the same constant is
		// checked in SendPopupOk.
		popupType = PopupType.RequestRefreshRevengeCount;
		string msg = string.Format(Locale.Locale.Localize("UI.Arena.RefreshRevengePointPopup"), Constants.ARENA_REVENGECOUNT_CASH.ToString());
		UI_OnShowPopup(Popup.PopupSetType.TwoButton, msg);
	}

	// 리벤지 횟수 리셋 이벤트
	private void onResetCount(string response) {
		// Inventory and cash are updated only when items were bought. The player display and the
		// revenge count refresh on every reply.
		ResultOfBuyModel model = JsonMapper.ToObject<ResultOfBuyModel>(response);

		if (!model.buyItemList.IsNullOrEmpty()) {
			SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.buyItemList);
			SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.cash;
		}

		SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
		PopupSelectArenaRevengeList.OnSetRevengeCount();
	}

	private bool onError(GeneralErrorModel errorModel) {
	    return true;
	}


	// 로딩씬 
	// 함수화한 이유는 하위 호환성을 위해 어쩔 수 없이 해줌.
	private void LoadScene(string sceneName) {
		// Always loads with the same fixed arguments, and only the scene name varies.
		SceneLoader.Load(sceneName, null, true, false, null);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str) {
		Popup.ShowPopup(_type, "Root Panel", 500, 300, _str, 20);
	}

	/// <summary>
	/// The finish panel is activated before the label search, because GetComponentsInChildren
	/// without includeInactive skips inactive objects. Every label with the matching name gets the
	/// message.
	/// </summary>
	public void UI_OnShowPopup(int arenaPoint) {
		string msg = string.Format(Locale.Locale.Localize("UI.Arena.TestEnd"), arenaPoint.ToString());
		PopupArenaFinishPreBattle.SetActive(true);

		var labels = PopupArenaFinishPreBattle.GetComponentsInChildren<UILabel>();

		for (int i = 0; i < labels.Length; i++) {
			if (labels[i].name == "Label_ArenaPreBattleFinishInfo") {
				labels[i].text = msg;
			}
		}
	}

	public void OnCloseArenaFinishPreBattle() {
		PopupArenaFinishPreBattle.SetActive(false);
	}

	private void LoadScence(string _scene) {
		SceneLoader.Load(_scene, null, true, false, null);
	}

	private void SendPopupOk() {
		switch (popupType) {
			case PopupType.Error:
				break;
			
			case PopupType.RequestRefresh:
				// Refreshing opponents on confirmation happens only in the solo Arena type.
				if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) {
					UpdateArenaOpponent(true);
				}
				break;

			case PopupType.NotEnoughRequestCash:
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
				break;

			case PopupType.RequestRefreshRevengeCount:
				// With too little cash, popupType switches to NotEnoughRequestCash and the method
				// returns before the reset. The next OK then opens the cash shop.
				if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < Constants.ARENA_REVENGECOUNT_CASH) {
					popupType = PopupType.NotEnoughRequestCash;
					UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash");
					return;
				}
				// The server reply is handled by onResetCount.
				NetworkManager.Instance.RequestAuto("Exstage/Revenge/ResetCount", MessageData.Data(), onResetCount, onError);
				break;

			case PopupType.Confirm:
				break;

		}

		// Clears the popup state, so a later OK without a new popup does nothing.
		popupType = PopupType.None;
	}

	private void SendPopupNo() {
		popupType = PopupType.None;
	}


	// 화면 Back키 관련 코드
	void OnEnable() {
		// Registers the screen for back-key handling while active. RemoveStack checks
		// BackKeyManager.IsInit before accessing the instance.
		PushStack();
	}

	void OnDisable() {
		RemoveStack();
	}

	void Update() {
		if (!isInit) {
			UI_UpdateRankingInfo();
		}
	}

	public void PushStack() {
		BackKeyManager.Instance.PushPopup(this);
	}

	public void RemoveStack() {
		if (BackKeyManager.IsInit) {
			BackKeyManager.Instance.RemovePopup(this);
		}
	}

	/// <summary>
	/// The back key behaves exactly like a click on the lobby button, found by name, which goes
	/// through SceneLoader.LoadBack.
	/// </summary>
	public void BackKeyResponse() {
		GameObject go = GameObject.Find("Button_GoLobby");
		OnClickButtonEvent(go);
	}
}
