/*
 * Drives the day-dungeon selection popup, which has a toggle per weekday, difficulty toggles,
 * reward and power labels, and start and close buttons. Init takes today's weekday from server
 * time, marks the other days locked, and pushes this dungeon's stage id and stamina index into the
 * shared UISelectStageModeManager. It also restores the difficulty saved for that weekday.
 * Changing the day or the difficulty writes stageId and selectedDiffType to the manager and
 * requests reward info. OnSetStageDifficultyRewardInfo and OnSetStageBuffList fill the labels from
 * outside. Game start runs through a chain of checks before saving the difficulty and starting.
 */
using Lobby.Inventory;
using StaticData;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PopupDayDungeonSelect : PopupWindow
{
	/// <summary>
	/// Index i stands for the DayOfWeek value, Sunday = 0 through Saturday = 6, because Init and
	/// SelectedStage compare i with (int)dayOfWeek.
	/// </summary>
	public List<GameObject> dayDungeonButtonList;
	/// <summary>
	/// The lock and clear icon lists run parallel to dayDungeonButtonList and are indexed by the
	/// same i.
	/// </summary>
	public List<GameObject> iconLockList;
	public List<GameObject> iconClearList;
	public StageBuffListController StageBuffListController;
	public List<UIToggle> difficultyButtonList;
	public GameObject iconClear;
	public UILabel labelPowerRecoomend;
	public UILabel labelPowerMine;
	public UILabel labelRewardName;
	public UILabel labelRewardExp;
	public UILabel labelRewardGold;
	public UILabel labelTip;
	public UILabel labelSpendStamina;
	public UILabel labelStageCount;
	public List<ItemSlot> rewardItemList;

	/// <summary>
	/// Starts as the server's weekday and is changed by OnSelectDayDungeon when another day's
	/// toggle is switched on.
	/// </summary>
	private DayOfWeek dayOfWeek;
	private string selectedTodayStageDifficultyKey = String.Empty;
	/// <summary>
	/// These are the local y positions for a difficulty toggle when off (posy) and when on (sely),
	/// so the selected toggle sits 14 units higher.
	/// </summary>
	private float posy = -245f;
	private float sely = -231f;

	/// <summary>
	/// One builder is shared by several methods, and each use resets Length to 0 first.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	void Start()
	{
	}

	void Update()
	{
	}

	public void Init()
	{
		foreach (GameObject dayDungeonButton in dayDungeonButtonList)
		{
			EventDelegate.Add(dayDungeonButton.GetComponent<UIToggle>().onChange, OnSelectDayDungeon);
		}
		foreach (UIToggle button in difficultyButtonList)
		{
			EventDelegate.Add(button.onChange, OnSelectDifficulty);
		}

		// The lists are built only when not assigned. Each button's child sprites named Icon_Lock
		// and Icon_Clear are collected, so the indexes only line up if each button has exactly one
		// of each.
		if (iconLockList.IsNullOrEmpty())
		{
			iconLockList = new List<GameObject>();
			iconClearList = new List<GameObject>();

			for (int i = 0; i < dayDungeonButtonList.Count; i++)
			{
				var uisprites = dayDungeonButtonList[i].GetComponentsInChildren<UISprite>();

				foreach (var uisprite in uisprites)
				{
					if (uisprite.name == "Icon_Lock")
						iconLockList.Add(uisprite.gameObject);

					if (uisprite.name == "Icon_Clear")
						iconClearList.Add(uisprite.gameObject);
				}
			}
		}

		var serverTime = TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
		dayOfWeek = serverTime.DayOfWeek;

		for (int i = 0; i < dayDungeonButtonList.Count; i++)
		{
			// Every day except today gets a lock. The clear icon shows only on today's button, and
			// only when IsEnterTodayStage is false.
			iconLockList[i].SetActive(i != (int)dayOfWeek);

			iconClearList[i].SetActive(i == (int)dayOfWeek && !SingletonMonoBehaviour<PlayerManager>.Instance.IsEnterTodayStage());
		}

		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stricker = null;
		// 일반 던전의 소비 스테미나 설정. 1단계 고정.
		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedUseStaminaIndex = 1;
		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stageId = GetDayDungeonStageId();
		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isDayDungeon = true;

		labelSpendStamina.text = string.Empty + SingletonMonoBehaviour<AccountManager>.Instance.spendDayDungeonStamina;

		// 날짜가 변경되었을 때 오늘 클리어한 수를 초기화해준다.
		if (serverTime.Date > SingletonMonoBehaviour<AccountManager>.Instance.lastDaydungeonTime.Date)
		{
			SingletonMonoBehaviour<AccountManager>.Instance.todayStageCount = 0;
		}
		// The remaining count is clamped at zero. For example, total 3 with 5 done today shows
		// "0/3".
		int remainCount = SingletonMonoBehaviour<AccountManager>.Instance.totalStageCount - SingletonMonoBehaviour<AccountManager>.Instance.todayStageCount;
		if (remainCount < 0) remainCount = 0;
		labelStageCount.text = remainCount + "/" + SingletonMonoBehaviour<AccountManager>.Instance.totalStageCount;

		labelPowerMine.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetPower().ToString();

		SetTip();
		SelectedStage();

		// This is stored after the date comparison above, so the next Init compares against this
		// visit.
		SingletonMonoBehaviour<AccountManager>.Instance.lastDaydungeonTime = serverTime;

		// The key is built per weekday, for example "SelectedTodayStageDifficultyMonday", with
		// EASY as the default. It is fixed here from the server day, so later day switches do not
		// change which key SaveStageDifficulty writes.
		selectedTodayStageDifficultyKey = "SelectedTodayStageDifficulty" + dayOfWeek.ToString();
		var selectedTodayStageDifficulty = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt(selectedTodayStageDifficultyKey, (int)StageData.StageDifficultyType.EASY);
		OnSetDifficulty((StageData.StageDifficultyType)selectedTodayStageDifficulty);

		StageBuffListController.OnCheckStageBuffData(SingletonMonoBehaviour<UISelectStageModeManager>.Instance.GetSelectedBuffList());

		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdatePlayerPower();
	}

	/// <summary>
	/// All toggles are cleared first. EASY, NORMAL, HARD and HELL map to toggles 0 to 3; any other
	/// value leaves all off, but the reward label and request still update.
	/// </summary>
	public void OnSetDifficulty(StageData.StageDifficultyType difficulty)
	{
		foreach (UIToggle button in difficultyButtonList)
			button.value = false;

		if (difficulty == StageData.StageDifficultyType.EASY)
			difficultyButtonList[0].value = true;
		else if (difficulty == StageData.StageDifficultyType.NORMAL)
			difficultyButtonList[1].value = true;
		else if (difficulty == StageData.StageDifficultyType.HARD)
			difficultyButtonList[2].value = true;
		else if (difficulty == StageData.StageDifficultyType.HELL)
			difficultyButtonList[3].value = true;

		OnSetDifficultyButton(difficulty);
	}

	public void OnSetStageDifficultyRewardInfo(int _exp, int _gold, List<SlotData> _items, int _recommendedPower)
	{
		// The experience is scaled by the sub-character bonus and floored. For example, 150 × 1.1
		// shows 165, and the same value is stored in ScoreManager.clearExp.
		labelRewardExp.text = Mathf.FloorToInt(_exp * SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus()).ToString();
		SingletonMonoBehaviour<ScoreManager>.Instance.clearExp = Mathf.FloorToInt(_exp * SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus());
		labelRewardGold.text = _gold.ToString();

		// Reward slots beyond the number of items are cleared with null.
		for (int i = 0; i < rewardItemList.Count; i++)
		{
			if (i < _items.Count)
				rewardItemList[i].SetItemSlotInfo(_items[i]);
			else
				rewardItemList[i].SetItemSlotInfo(null);
		}

		labelPowerRecoomend.text = _recommendedPower.ToString();
	}

	public void OnSetStageBuffList(List<StageBuffUiModel> _buffList)
	{
		StageBuffListController.OnSetStageBuffData(_buffList);
	}

	public void ChangePowerOfMine(int power)
	{
		labelPowerMine.text = power.ToString();
	}

	public void SaveStageDifficulty()
	{
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt(selectedTodayStageDifficultyKey, (int)SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedDiffType);
	}

	// Click Event Handler
	void OnClickEvent(GameObject _go)
	{
		if (_go.GetComponent<UISoundController>() == null)
			_go.AddComponent<UISoundController>();
		_go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		_go.GetComponent<UISoundController>().Play();

		switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
		{
		case ButtonType.Button_GameStart:
			{
				var stageInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stageId];
				// 날짜 체크
				if (dayOfWeek != TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset).DayOfWeek)
				{
					// dayOfWeek is either the tab picked in this popup or the day taken at Init.
					// Any difference from the current server weekday blocks the start, whether
					// another tab was selected or midnight passed.
					Popup.ShowPopup(Popup.PopupSetType.OneButton,
						"Root Panel",
						500,
						300,
						Locale.Locale.Localize("UI.DayDungeon.Popup.NotCondition"),
						100
					);
				}
				else if (stageInfo == null || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina < stageInfo.Fatigue)
				{
					// Records in the shared manager which two-button prompt is being opened.
					SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.NotEnoughStamina;

					// Builds a dark-red NGUI colour-tagged stamina name in brackets and inserts it
					// into the ticket-request message.
					builder.Length = 0;
					builder.Append("[7c0000][");
					builder.Append(Locale.Locale.Localize("UI.Common.STAMINA"));
					builder.Append("][-]");
					string message = string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), Locale.Locale.Localize("UI.Common.STAMINA"), builder.ToString());

					Popup.ShowPopup(Popup.PopupSetType.TwoButton,
						"Root Panel",
						500,
						300,
						message,
						16
					);
				}
				else if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isMeteorInvenFull)
				{
					SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.RequestOpenMeteorSlot;
					Popup.ShowPopup(Popup.PopupSetType.TwoButton,
						"Root Panel",
						500,
						300,
						"UI.Meteor.RequestOpenSlot",
						16
					);
				}
				else if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isInvenFull)
				{
					// The inventory-full popup resets popupType to None instead of recording a
					// prompt.
					Popup.ShowPopupInventoryFull("Root Panel");
					SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.None;
				}
				else if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isSocketInvenFull)
				{
					SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.RequestOpenSocketSlot;
					Popup.ShowPopup(Popup.PopupSetType.TwoButton,
						"Root Panel",
						500,
						300,
						"UI.Socket.RequestOpenSlot",
						16
					);
				}
				else if (!SingletonMonoBehaviour<PlayerManager>.Instance.IsEnterTodayStage()) // 클리어한 경우
				{
					// The extra entry prompt shows the fee from GetTodayStageFee.
					SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.RequestEnterDayDungeon;

					var addMessage = string.Format(Locale.Locale.Localize("UI.DayDungeon.Popup.AdditionEnter"), SingletonMonoBehaviour<PlayerManager>.Instance.GetTodayStageFee());
					SalePopup.ShowPopup(Popup.PopupSetType.TwoButton,
						"Root Panel",
						500,
						300,
						addMessage,
						16
					);
				}
				else
				{
					// The difficulty is saved only when the game actually starts.
					SaveStageDifficulty();

					SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnGameStart();
				}
				break;
			}
		case ButtonType.Button_Close:
			{
				// On close, clears the stage-buff control flag and hides the popup. It then
				// restores the normal stamina index that Init forced to 1 and resets the buff
				// price UI.
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.isOnCotrolStageBuff = false;
				Hide();
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnBackNormalStageUseStaminaIndex();
				// 리셋될 버프 골드, 캐쉬 가격 UI 정보
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnResetBuffGoldCash();
				break;
			}
		}
	}

	void OnSetDifficultyButton(StageData.StageDifficultyType difficulty)
	{
		// selectedDiffType in the manager is the value later read by SaveStageDifficulty and
		// SelectedStage.
		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedDiffType = difficulty;

		builder.Length = 0;
		builder.Append("[");
		builder.Append(GetColorDifficulty(difficulty));
		builder.Append("]");
		// For EASY the label is the localized reward text wrapped as "[8dff1e]…[-]".
		builder.Append(string.Format(Locale.Locale.Localize("UI.DayDungeon.ClearReward"), Locale.Locale.Localize("UI.Common." + difficulty.ToString())));
		builder.Append("[-]");
		labelRewardName.text = builder.ToString();

		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.RequestStageDifficultyRewardInfo(true, SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stageId, difficulty);
	}

	void OnSelectDayDungeon()
	{
		// onChange fires for toggles turning off as well as on, so only the newly selected one is
		// handled. Its weekday comes from the DayDungeonContents index.
		if (UIToggle.current.value)
		{
			dayOfWeek = (DayOfWeek)UIToggle.current.gameObject.GetComponent<DayDungeonContents>().index;
			SetTip();
			SelectedStage();
		}
	}

	void OnSelectDifficulty()
	{
		if (UIToggle.current.value)
		{
			for (int i = 0; i < difficultyButtonList.Count; i++)
			{
				if (UIToggle.current == difficultyButtonList[i])
				{
					// Toggle index 3 is cast as value 4 rather than 3. OnSetDifficulty maps HELL
					// back to toggle 3.
					int diff = i == 3 ? 4 : i;
					OnSetDifficultyButton((StageData.StageDifficultyType)diff);
					break;
				}
			}
			// The selected toggle moves to sely and a deselected one drops to posy.
			UIToggle.current.gameObject.transform.localPosition = new Vector3(UIToggle.current.gameObject.transform.localPosition.x, sely, 0);
		}
		else
			UIToggle.current.gameObject.transform.localPosition = new Vector3(UIToggle.current.gameObject.transform.localPosition.x, posy, 0);
	}

	/// <summary>
	/// Returns the NGUI hex colour used in the reward label for each difficulty.
	/// </summary>
	string GetColorDifficulty(StageData.StageDifficultyType difficulty)
	{
		if (difficulty == StageData.StageDifficultyType.EASY)
			return "8dff1e";
		else if (difficulty == StageData.StageDifficultyType.NORMAL)
			return "1ef7ff";
		else if (difficulty == StageData.StageDifficultyType.HARD)
			return "f54b4b";
		else if (difficulty == StageData.StageDifficultyType.HELL)
			return "ff0202";

		return "fffff";
	}

	void SelectedStage()
	{
		// Turns on only the toggle for dayOfWeek. It then refreshes stageId and requests rewards
		// using the difficulty already held in the manager.
		for (int i = 0; i < dayDungeonButtonList.Count; i++)
		{
			if (i == (int)dayOfWeek)
			{
				dayDungeonButtonList[i].GetComponent<UIToggle>().value = true;
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stageId = GetDayDungeonStageId();
				OnSetDifficultyButton(SingletonMonoBehaviour<UISelectStageModeManager>.Instance.selectedDiffType);
			}
			else
			{
				dayDungeonButtonList[i].GetComponent<UIToggle>().value = false;
			}
		}
	}

	private string GetDayDungeonStageId()
	{
		// Returns the first today-stage whose parsed Weekdays include dayOfWeek, or an empty
		// string when none do. Each id is looked up in stageInfo.
		foreach (var todayStageInfoList in SingletonMonoBehaviour<StaticDataManager>.Instance.todayStageInfo.TodayStageList)
		{
			var WeekDays = TimeUtil.parseWeekdays(SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[todayStageInfoList].Weekdays);
			if (WeekDays.Contains(dayOfWeek))
				return todayStageInfoList;
		}
		return string.Empty;
	}

	private void SetTip()
	{
		var tip = string.Empty;
		// The tips cover all seven days: the weekend uses Tip2, and the weekdays fill the Tip
		// format with a PT or MT attack-power name.
		switch (dayOfWeek)
		{
		case DayOfWeek.Sunday:
		case DayOfWeek.Saturday:
			labelTip.text = Locale.Locale.Localize("UI.DayDungeon.Tip2");
			break;
		case DayOfWeek.Monday:
		case DayOfWeek.Wednesday:
		case DayOfWeek.Thursday:
			tip = Locale.Locale.Localize("UI.Status.PTAttackPowerRate");
			labelTip.text = string.Format(Locale.Locale.Localize("UI.DayDungeon.Tip"), tip);
			break;
		case DayOfWeek.Tuesday:
		case DayOfWeek.Friday:
			tip = Locale.Locale.Localize("UI.Status.MTAttackPowerRate");
			labelTip.text = string.Format(Locale.Locale.Localize("UI.DayDungeon.Tip"), tip);
			break;
		}
	}

	/// <summary>
	/// These member names must match the button GameObject names, since OnClickEvent parses the
	/// name.
	/// </summary>
	public enum ButtonType
	{
		Button_Close,
		Button_GameStart,
	}
}
