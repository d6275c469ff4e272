/*
 * Runs the stage-select screen. Init restores the saved stage and difficulty, finds the episode
 * that holds the stage, draws that episode's icon map, loads the character's buffs and asks the
 * server for the elite reward slots. Start then either relaunches a run at once or reopens a stage
 * popup. The stage, elite and day-dungeon popups read and change the shared choice fields here
 * (stageId, selectedDiffType, selectedUseStaminaIndex, selectedBuffList, isDayDungeon, stricker),
 * and launches go through OnGameStart or OnEliteStageStart to SelectStageController.OnStage. Elite
 * box requests keep the pending slot in fields until the server reply arrives, and the shared
 * yes/no popup reports back through popupType, which is set before the popup opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StaticData;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.GambleBox.UIStruct;
using Hall.Friend.UIStruct;
using Lobby.Inventory;

/// <summary>
/// The stage-select screen ("SelectStageMode"): the stage map of one episode, the stage popup
/// (difficulty, stamina multiplier, buffs), the helper popup, the day dungeon and the elite
/// stages. It keeps what the player has chosen and starts the run through SelectStageController.
/// </summary>
public class UISelectStageModeManager : SingletonMonoBehaviour<UISelectStageModeManager>, IBackKeyResponse
{
	/// <summary>
	/// Says what the shared popup's Yes leads to. SendPopupOk acts only on NotEnoughStamina, the
	/// three RequestOpen slot values, RequestEnterDayDungeon and RequestSealedOffEliteSlot. Any
	/// other value only returns popupType to None.
	/// </summary>
	public enum PopupType
	{
		None,
		Error,
		NotEnoughStamina,
		NotHaveStageLicense,
		MinimumLevelToGetLicense,
		RequestOpenSlot,
		RequestOpenSocketSlot,
		RequestOpenMeteorSlot,
		RequestEnterDayDungeon,
		AutoStartStop,
		ClosetButtonStricker,
		RequestSealedOffEliteSlot,
	}

	// 한 줄에 놓이는 스테이지 아이콘 수 (StageListIconContents 가 지그재그 배치에 쓴다)
	public int numPerGroup = 6;

	/// <summary>
	/// The refresh methods below push data only into those popups whose GameObject is active.
	/// OnShowPopupSelectStricker starts the run directly when PopupSelectStriker is unset.
	/// </summary>
	public PopupSelectStage PopupSelectStage;
	public PopupSelectEliteStage PopupSelectEliteStage;
	public PopupDayDungeonSelect PopupDayDungeonSelect;
	public PopupSelectStriker PopupSelectStriker;
	public UseStaminaController UseStaminaController;
	public StaminaController staminaController;
	/// <summary>
	/// May be unset. Opening an elite box then skips the animation and sends the open request
	/// straight away.
	/// </summary>
	public GambleRandomBoxAniController gambleBoxAniController;
	/// <summary>
	/// Init shows it while the player's level is below Constants.OPEN_AUTOSTART_LEVEL.
	/// </summary>
	public GameObject closeAutoStart;

	// 에피소드 지도: 아이콘이 놓일 곳과 아이콘 프리팹
	public GameObject stageListRoot;
	/// <summary>
	/// New icons are made only when both this prefab and stageListRoot are set. Otherwise
	/// SetEpisode skips any stage that has no icon yet.
	/// </summary>
	public GameObject stageIconPrefab;
	/// <summary>
	/// These labels and addedExp may be left unset; every method that writes to them checks for
	/// null first.
	/// </summary>
	public UILabel labelEpisodeName;
	public UILabel labelPower;
	public UILabel labelGold;
	public UILabel labelCash;
	public UILabel labelAddedExp;
	public GameObject addedExp;
	/// <summary>
	/// Box i shows slot i of the server's list. OnSetEliteStageSlots gives it null when the list is
	/// shorter or missing.
	/// </summary>
	public List<EliteStageRewardBox> eliteRewardBoxList = new List<EliteStageRewardBox>();

	/// <summary>
	/// Set by whoever opens the shared popup. SendPopupOk and SendPopupNo reset it to None.
	/// </summary>
	[HideInInspector] public PopupType popupType = PopupType.None;
	/// <summary>
	/// The stage the next normal launch uses. It holds an elite stage's id after
	/// OnShowEliteStagePopup or OnEliteStageStart. When it is empty, OnGameStart does nothing.
	/// </summary>
	[HideInInspector] public string stageId;
	/// <summary>
	/// Init loads it from the prefs key "SelectedStageDifficulty", stored as the enum's int; a
	/// missing key gives EASY.
	/// </summary>
	[HideInInspector] public StageData.StageDifficultyType selectedDiffType = StageData.StageDifficultyType.EASY;
	/// <summary>
	/// When true, OnGameStart sends a key factor of 1 and leaves the episode's remembered
	/// multiplier untouched. Opening the normal or elite popup clears it.
	/// </summary>
	[HideInInspector] public bool isDayDungeon;
	/// <summary>
	/// The helper passed with a normal or day-dungeon launch; an elite launch passes null instead.
	/// </summary>
	[HideInInspector] public Striker stricker;
	/// <summary>
	/// After OnBackNormalStageUseStaminaIndex runs, this is one of the values in
	/// openUseStaminaIndex.
	/// </summary>
	[HideInInspector] public int selectedUseStaminaIndex = 1;
	/// <summary>
	/// The multipliers the player may pick: {1}, or {1, 2, 3} once the selected stage's license
	/// shows an easy clear.
	/// </summary>
	[HideInInspector] public List<int> openUseStaminaIndex = new List<int>();
	/// <summary>
	/// Set true when any stage popup opens and false once a launch is sent.
	/// </summary>
	[HideInInspector] public bool isOnCotrolStageBuff;
	/// <summary>
	/// Cleared when a buff error is reported or the shared popup is declined.
	/// </summary>
	[HideInInspector] public bool FastStartFSM;
	/// <summary>
	/// These three flags are recomputed by UpdateInventoryState in Init and after mail.
	/// </summary>
	[HideInInspector] public bool isInvenFull;
	[HideInInspector] public bool isSocketInvenFull;
	[HideInInspector] public bool isMeteorInvenFull;
	/// <summary>
	/// One UI model per buff item the character holds, in the character's order.
	/// UI_OnCotrolStageBuff addresses it by index.
	/// </summary>
	[HideInInspector] public List<StageBuffUiModel> buffListData = new List<StageBuffUiModel>();

	/// <summary>
	/// Unique ids of the checked buffs, with no duplicates. UI_SetStageBuffList does not clear it,
	/// so checks survive a rebuild of buffListData. Only Init starts it fresh.
	/// </summary>
	private List<string> selectedBuffList = new List<string>();
	/// <summary>
	/// Set by SelectBuffError. The next OnGameStart clears it and sends no launch.
	/// </summary>
	private bool buffError;
	private SelectStageController selectStageController;
	private EpisodeStaticData currentEpisode;
	/// <summary>
	/// Icons are reused from one episode to the next. The list only grows, and icons past the
	/// current episode's stage count are hidden.
	/// </summary>
	private List<StageListIconContents> stageIconList = new List<StageListIconContents>();

	// 열고 있는 엘리트 보상 상자
	private int openingSlotIndex = -1;
	/// <summary>
	/// openingSlotItemId and openingBoxId describe the box being opened, from the start of the
	/// animation until the server reply. openingSlotIndex is -1 when nothing is pending.
	/// </summary>
	private string openingSlotItemId;
	private GambleBoxController.BoxId openingBoxId;
	/// <summary>
	/// The slot, price and currency of a pending early finish. They are stored when the confirm
	/// popup opens and read only if the player says yes. Bronze boxes are paid in gold, the others
	/// in cash.
	/// </summary>
	private int sealedOffSlotIndex = -1;
	private int sealedOffCash;
	private bool sealedOffIsBronze;

	/// <summary>
	/// The episode that holds the stage; an unknown or empty id gives the first episode.
	/// </summary>
	public static EpisodeStaticData CurrentEpisodeData(string stageId)
	{
		return StaticFunctions.GetEpisodeData(stageId);
	}

	public override void Init()
	{
		// The launch controller comes from the GameController-tagged object when one exists.
		// Otherwise one is added to this object, so launches and the back key always have a
		// target.
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		if (gameController)
			selectStageController = gameController.GetComponentInChildren<SelectStageController>();
		if (selectStageController == null)
			selectStageController = gameObject.AddComponent<SelectStageController>();

		// The last stage chosen, from a previous visit or from the reward screen.
		stageId = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString(PlayerPrefsManager.SelectedStageId);
		currentEpisode = CurrentEpisodeData(stageId);
		// If the stage is empty or its episode does not list it, the episode's first stage is
		// used. An episode with no stages keeps the saved id.
		if (currentEpisode != null && (string.IsNullOrEmpty(stageId) || !currentEpisode.stageList.Contains(stageId)))
			stageId = currentEpisode.stageList.Count > 0 ? currentEpisode.stageList[0] : stageId;

		selectedDiffType = (StageData.StageDifficultyType)SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("SelectedStageDifficulty", (int)StageData.StageDifficultyType.EASY);
		// Must come after the stageId fix-up and after currentEpisode is set. The open multipliers
		// depend on this stage's license, and the remembered multiplier is looked up by the
		// episode's id.
		OnBackNormalStageUseStaminaIndex();

		// A fresh selection, so only buffs flagged UsedBefore start checked.
		selectedBuffList = new List<string>();
		buffListData.Clear();
		UI_SetStageBuffList(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.buffItemList);

		UpdateInventoryState();
		SetEpisode(currentEpisode);
		// Power includes the checked buffs, so it is computed after the buff list has filled
		// selectedBuffList.
		UpdatePlayerPower();
		UpdateAddedExpPercent();
		UI_OnResetBuffGoldCash();

		if (closeAutoStart != null)
			closeAutoStart.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.level < Constants.OPEN_AUTOSTART_LEVEL);

		// The screen opens on normal stages, so the elite selection flag is cleared.
		SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage = false;

		// 서버가 가진 엘리트 보상 상자 칸
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Stage/Elite/Slot/List", MessageData.Data(), OnEliteStageSlotResponse);
	}

	/// <summary>
	/// Runs as a coroutine so the post-run messages finish before any relaunch or popup.
	/// </summary>
	IEnumerator Start()
	{
		// Reward and system messages from the finished run are shown first.
		yield return StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());

		// What the reward screen (SelectRewardController) asked for, once: fast start starts the stored stage again at once,
		// try again and next stage open the stored stage's popup.
		Dictionary<string, string> values = SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues;
		// Dictionary.Remove returns whether the key existed and deletes it, so each request is
		// acted on only once. The non-short-circuit | removes both keys even when "StageTryAgain"
		// is found first.
		bool fastStart = values.Remove("StageFastStart");
		bool openPopup = values.Remove("StageTryAgain") | values.Remove("NextStage");

		// Coming back with auto start on: the same stage starts again.
		if (SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart && !string.IsNullOrEmpty(stageId))
		{
			// Auto start takes priority over fast start and the popup. When IsStopPopup reports
			// true, auto start is switched off instead of relaunching.
			if (SingletonMonoBehaviour<InventoryOverflowManager>.Instance.IsStopPopup())
				SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = false;
			else
				OnGameStart();
		}
		else if (fastStart)
		{
			// Fast start relaunches the stored stage with the restored difficulty and multiplier,
			// without opening any popup.
			OnGameStart();
		}
		else if (openPopup && UI_OnGetSelectedStageIndex() != -1)
		{
			// Opens only when the stored stage lies in the current episode (index not -1). The
			// name is read from the static stage table.
			OnShowStagePopup(UI_OnGetSelectedStageIndex(), stageId, (string)SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[stageId].Name);
		}
	}

	#region episode map
	/// <summary>
	/// Fills one icon per stage in episode order, reusing earlier icons and creating more only when
	/// needed. Example: 8 icons from a previous episode and 5 stages now means icons 0–4 are filled
	/// and shown and 5–7 are hidden. A null episode only clears currentEpisode and leaves the icons
	/// as they were.
	/// </summary>
	private void SetEpisode(EpisodeStaticData episode)
	{
		currentEpisode = episode;
		if (episode == null)
			return;

		if (labelEpisodeName != null)
			labelEpisodeName.text = (string)episode.Name;

		int count = episode.stageList.Count;
		for (int i = 0; i < count; i++)
		{
			StageListIconContents icon = null;
			if (i < stageIconList.Count)
			{
				icon = stageIconList[i];
			}
			else if (stageIconPrefab != null && stageListRoot != null)
			{
				GameObject go = Instantiate(stageIconPrefab) as GameObject;
				go.transform.parent = stageListRoot.transform;
				// Assigning transform.parent keeps the world transform, so the scale is reset to
				// one in the parent's space.
				go.transform.localScale = Vector3.one;
				icon = go.GetComponent<StageListIconContents>();
				stageIconList.Add(icon);
			}
			if (icon == null)
				continue;

			icon.gameObject.SetActive(true);
			icon.Index = i;
			string id = episode.stageList[i];
			// Every id in the episode's stage list must be present in stageInfo; indexing it
			// directly relies on that.
			StageStaticData stage = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[id];
			icon.OnSetData(id, (string)stage.Name, episode.EpImagePath);
			// The episode's last stage gets the end-of-line look.
			if (i == count - 1)
				icon.OnSetEndLine();
			// The highlight follows stageId, so after an episode change the first stage is
			// highlighted.
			icon.IsSelected = id == stageId;
		}
		for (int i = count; i < stageIconList.Count; i++)
			stageIconList[i].gameObject.SetActive(false);
	}

	public void OnChangeEpsode(string epId)
	{
		// An unknown episode id, or the episode already shown, does nothing.
		if (!SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.ContainKey(epId))
			return;
		EpisodeStaticData episode = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo[epId];
		if (episode == currentEpisode)
			return;

		// The new episode starts on its first stage, or on an empty id when it has no stages. The
		// choice is saved right away.
		stageId = episode.stageList.Count > 0 ? episode.stageList[0] : string.Empty;
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString(PlayerPrefsManager.SelectedStageId, stageId);
		OnBackNormalStageUseStaminaIndex();
		SetEpisode(episode);
	}

	/// <summary>
	/// Pages to the previous (-1) or next (+1) episode in table order; the ends do not wrap.
	/// </summary>
	public void OnMoveStageList(int _dir)
	{
		// Paging follows the order of episodeInfo.Values. Example: with episodes A, B, C and B
		// shown, any negative _dir moves one step to A. From A, -1 gives index -1 and nothing
		// happens. With no current episode, IndexOf returns -1, so +1 opens the first episode.
		List<EpisodeStaticData> episodes = new List<EpisodeStaticData>(SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo.Values);
		int index = episodes.IndexOf(currentEpisode) + (_dir < 0 ? -1 : 1);
		if (index < 0 || index >= episodes.Count)
			return;
		OnChangeEpsode(episodes[index].Id);
	}

	public int UI_OnGetSelectedStageIndex()
	{
		// Returns -1 when no episode or stage is set, or when the stage is not in the current
		// episode.
		if (currentEpisode == null || string.IsNullOrEmpty(stageId))
			return -1;
		return currentEpisode.stageList.IndexOf(stageId);
	}

	public void OnShowStagePopup(int index, string _stageId, string stageName)
	{
		// Picking a stage saves it at once and re-evaluates the multipliers for that stage's
		// license. The highlight then moves by icon index.
		stageId = _stageId;
		isDayDungeon = false;
		SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage = false;
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString(PlayerPrefsManager.SelectedStageId, _stageId);
		OnBackNormalStageUseStaminaIndex();

		foreach (StageListIconContents icon in stageIconList)
			icon.IsSelected = icon.Index == index;

		isOnCotrolStageBuff = true;
		PopupSelectStage.Show();
		PopupSelectStage.Init(index, _stageId, stageName);
	}

	/// <summary>
	/// The day dungeon button: the popup opens on today's dungeon, with the character's buffs.
	/// </summary>
	public void OnShowDayDungeonPopup()
	{
		// The buff list is rebuilt after Show. If the popup is active by then,
		// UI_SetStageBuffList's activeSelf check pushes the list into it.
		isOnCotrolStageBuff = true;
		SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage = false;
		PopupDayDungeonSelect.Show();
		UI_SetStageBuffList(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.buffItemList);
		PopupDayDungeonSelect.Init();
	}

	public void OnShowEliteStagePopup(int index, StageEliteStaticData eliteStageData)
	{
		// Unlike the normal popup, this leaves the saved stage and the multipliers alone; only
		// stageId changes, to the elite id.
		stageId = eliteStageData.Id;
		isDayDungeon = false;
		isOnCotrolStageBuff = true;
		PopupSelectEliteStage.Show();
		PopupSelectEliteStage.Init(index, eliteStageData);
	}
	#endregion

	#region stamina multiplier
	/// <summary>
	/// The normal stages remember the last multiplier per episode; the day dungeon forces 1, and
	/// leaving it restores the remembered one.
	/// </summary>
	public void OnBackNormalStageUseStaminaIndex()
	{
		// With no current episode, the multiplier is looked up under an empty episode id.
		string epId = currentEpisode != null ? currentEpisode.Id : string.Empty;
		selectedUseStaminaIndex = SingletonMonoBehaviour<StageManager>.Instance.GetLastNormalKeyFactor(epId);

		// Multipliers 2 and 3 open once the stage has been cleared on its easiest difficulty.
		openUseStaminaIndex = new List<int>();
		// Multiplier 1 is always open.
		openUseStaminaIndex.Add(1);
		if (!string.IsNullOrEmpty(stageId) && SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic.ContainsKey(stageId)
			&& SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic[stageId].clearEasy)
		{
			openUseStaminaIndex.Add(2);
			openUseStaminaIndex.Add(3);
		}
		// Example: a remembered 3 on a stage with no easy clear leaves the open set at {1}, so the
		// index falls back to 1.
		if (!openUseStaminaIndex.Contains(selectedUseStaminaIndex))
			selectedUseStaminaIndex = 1;

		if (UseStaminaController != null)
			UseStaminaController.OnSetUseStaminaToggle(openUseStaminaIndex);
	}
	#endregion

	#region stage buffs
	/// <summary>
	/// Rebuilds buffListData by joining each held item with its buffShop row. A null list leaves
	/// buffListData empty and pushes nothing to the popups.
	/// </summary>
	public void UI_SetStageBuffList(List<BuffItem> _buffItemList)
	{
		buffListData.Clear();
		if (_buffItemList == null)
			return;

		foreach (BuffItem item in _buffItemList)
		{
			// Each item's BuffItemId must exist in buffShop.
			BuffShopData data = SingletonMonoBehaviour<StaticDataManager>.Instance.buffShop[item.BuffItemId];
			StageBuffUiModel uiModel = new StageBuffUiModel();
			uiModel.UniqueId = data.Id;
			uiModel.BuffId = data.BuffId;
			uiModel.BuffTitle = (string)data.BuffTitle;
			uiModel.BuffDescription = data.BuffDescription;
			uiModel.Price = data.Price;
			uiModel.PaymentType = data.PaymentType;
			uiModel.BuffLevel = data.BuffLevel;
			uiModel.Count = item.Count;
			uiModel.UsedBefore = item.UsedBefore;

			// A buff used in the previous run starts checked again.
			if (uiModel.UsedBefore && !selectedBuffList.Contains(uiModel.UniqueId))
				selectedBuffList.Add(uiModel.UniqueId);

			buffListData.Add(uiModel);
		}

		// Only popups that are currently active receive the new list.
		if (PopupSelectStage != null && PopupSelectStage.gameObject.activeSelf)
			PopupSelectStage.OnSetStageBuffList(buffListData);
		if (PopupDayDungeonSelect != null && PopupDayDungeonSelect.gameObject.activeSelf)
			PopupDayDungeonSelect.OnSetStageBuffList(buffListData);
		if (PopupSelectEliteStage != null && PopupSelectEliteStage.gameObject.activeSelf)
			PopupSelectEliteStage.OnSetStageBuffList(buffListData);
	}

	public List<string> GetSelectedBuffList()
	{
		// This is the live list, not a copy; a caller that changes it changes the selection.
		return selectedBuffList;
	}

	public void UI_OnCotrolStageBuff(int _index, bool _isChecked)
	{
		// The index is the buff's position in buffListData and out-of-range values are ignored.
		// Checking the same buff twice adds its id once.
		if (_index < 0 || _index >= buffListData.Count)
			return;

		string id = buffListData[_index].UniqueId;
		if (_isChecked)
		{
			if (!selectedBuffList.Contains(id))
				selectedBuffList.Add(id);
		}
		else
		{
			selectedBuffList.Remove(id);
		}
	}

	public void SelectBuffError()
	{
		// Drops the next launch and also stops fast start and auto start.
		buffError = true;
		FastStartFSM = false;
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = false;
	}

	/// <summary>
	/// Shows the gold and cash the player holds, before any buff in the popup is paid for.
	/// </summary>
	public void UI_OnResetBuffGoldCash()
	{
		if (labelGold != null)
			labelGold.text = SingletonMonoBehaviour<PlayerManager>.Instance.gold.ToString();
		if (labelCash != null)
			labelCash.text = SingletonMonoBehaviour<AccountManager>.Instance.Cash.ToString();
	}

	public void UpdatePlayerPower()
	{
		// Power includes the checked buffs. The result goes to the screen label and to every
		// active popup.
		int power = SingletonMonoBehaviour<PlayerManager>.Instance.GetBuffedPower(selectedBuffList);
		if (labelPower != null)
			labelPower.text = power.ToString();
		if (PopupSelectStage != null && PopupSelectStage.gameObject.activeSelf)
			PopupSelectStage.ChangePowerOfMine(power);
		if (PopupDayDungeonSelect != null && PopupDayDungeonSelect.gameObject.activeSelf)
			PopupDayDungeonSelect.ChangePowerOfMine(power);
		if (PopupSelectEliteStage != null && PopupSelectEliteStage.gameObject.activeSelf)
			PopupSelectEliteStage.ChangePowerOfMine(power);
	}

	public void UpdateAddedExpPercent()
	{
		// The bonus is a multiplier: 1.25 is shown as 25.00 percent. At 1 or less the display is
		// hidden and the label keeps its old text.
		float bonus = SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus();
		if (addedExp != null)
			addedExp.SetActive(bonus > 1f);
		if (labelAddedExp != null && bonus > 1f)
			labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), (bonus * 100f - 100f).ToString("f2"));
		if (PopupSelectStage != null && PopupSelectStage.gameObject.activeSelf)
			PopupSelectStage.UpdateAddedExp();
		if (PopupSelectEliteStage != null && PopupSelectEliteStage.gameObject.activeSelf)
			PopupSelectEliteStage.UpdateAddedExp();
	}
	#endregion

	#region rewards
	/// <summary>
	/// Works out the clear reward of a stage at a difficulty from the static tables (the stage's
	/// clear exp and gold scaled by the difficulty's reward ratio, the clear-reward items and the
	/// recommended power) and hands it to the popup that asked.
	/// </summary>
	public void RequestStageDifficultyRewardInfo(bool _isDayDungeon, string _stageId, StageData.StageDifficultyType _diff)
	{
		// An empty or unknown stage sends no reply to either popup.
		if (string.IsNullOrEmpty(_stageId) || !SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo.ContainKey(_stageId))
			return;
		StageStaticData stage = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[_stageId];

		float ratio = 1f;
		DifficultyReward difficultyReward = SingletonMonoBehaviour<StaticDataManager>.Instance.difficultyRewardInfo;
		// The difficulty's enum name is the table key. A missing row leaves the ratio at 1.
		if (difficultyReward != null && difficultyReward.Contains(_diff.ToString()))
			ratio = difficultyReward[_diff.ToString()].RewardRatio;

		// Example: ClearExp 120 and ClearGold 55 at ratio 1.5 give exp 180 and gold 82, since 82.5
		// is floored.
		int exp = Mathf.FloorToInt(stage.ClearExp * ratio);
		int gold = Mathf.FloorToInt(stage.ClearGold * ratio);
		int recommendedPower = 0;
		List<Lobby.Inventory.SlotData> items = new List<Lobby.Inventory.SlotData>();

		if (stage.DifficultyClearInfoList != null)
		{
			// The first clear info for this difficulty. If there is none, power stays 0 and the
			// item list stays empty.
			StageStaticData.DifficultyClearInfo clearInfo = stage.DifficultyClearInfoList.Find(o => o.difficulty == _diff);
			if (clearInfo != null)
			{
				recommendedPower = clearInfo.power;
				// An empty or unknown reward id gives no items.
				ClearRewardInfo reward = string.IsNullOrEmpty(clearInfo.clearRewardInfoId) || !SingletonMonoBehaviour<StaticDataManager>.Instance.clearRewardInfo.ContainKey(clearInfo.clearRewardInfoId)
					? null : SingletonMonoBehaviour<StaticDataManager>.Instance.clearRewardInfo[clearInfo.clearRewardInfoId];
				if (reward != null && reward.Items != null)
				{
					foreach (ClearRewardInfo.Item item in reward.Items)
					{
						Lobby.Inventory.SlotData slot = new Lobby.Inventory.SlotData(item.ItemId);
						slot.StackCount = item.Count;
						items.Add(slot);
					}
				}
			}
		}

		// The result goes only to the popup that matches _isDayDungeon.
		if (_isDayDungeon)
		{
			if (PopupDayDungeonSelect != null)
				PopupDayDungeonSelect.OnSetStageDifficultyRewardInfo(exp, gold, items, recommendedPower);
		}
		else if (PopupSelectStage != null)
		{
			PopupSelectStage.OnSetStageDifficultyRewardInfo(exp, gold, items, recommendedPower);
		}
	}
	#endregion

	#region start
	public void OnShowPopupSelectStricker()
	{
		// With no helper popup, the run starts directly with whatever stricker is currently held.
		if (PopupSelectStriker == null)
		{
			OnGameStart();
			return;
		}
		PopupSelectStriker.Show();
		PopupSelectStriker.Init(GetStrikerList());
	}

	private List<Striker> GetStrikerList()
	{
		List<Striker> list = new List<Striker>();
		// Below Constants.OPEN_STRICKER the list is empty. Otherwise every friend not marked
		// deleted becomes a candidate.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.level < Constants.OPEN_STRICKER)
			return list;

		foreach (FriendModel model in SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.friendList)
		{
			if (!model.deleted)
				list.Add(new Striker(model));
		}
		return list;
	}

	/// <summary>
	/// Starts the chosen stage: the day dungeon and normal stages run with the chosen helper and
	/// buffs; the stamina multiplier is remembered per episode.
	/// </summary>
	public void OnGameStart()
	{
		// An empty stage or a pending buff error aborts the launch. The error flag is cleared
		// either way, so each error drops only one launch.
		if (string.IsNullOrEmpty(stageId) || buffError)
		{
			buffError = false;
			return;
		}

		// Example: multiplier 3 on a normal stage sends 3 and remembers 3 for the episode. The day
		// dungeon sends 1 and remembers nothing.
		int keyFactor = isDayDungeon ? 1 : selectedUseStaminaIndex;
		if (!isDayDungeon && currentEpisode != null)
			SingletonMonoBehaviour<StageManager>.Instance.SetLastNormalKeyFactor(currentEpisode.Id, selectedUseStaminaIndex);

		isOnCotrolStageBuff = false;
		// The last argument is false here and true in OnEliteStageStart.
		selectStageController.OnStage(selectedDiffType, stageId, GetSelectedBuffList(), StageData.StageType.NORMAL, stricker, keyFactor, false);
	}

	public void OnEliteStageStart(StageStaticData stageInfo)
	{
		stageId = stageInfo.Id;
		isOnCotrolStageBuff = false;
		// Elite runs use EASY, no helper and a key factor of 1, but they do carry the checked
		// buffs.
		selectStageController.OnStage(StageData.StageDifficultyType.EASY, stageId, GetSelectedBuffList(), StageData.StageType.NORMAL, null, 1, true);
	}
	#endregion

	#region elite reward slots
	public void OnSetEliteStageSlots(List<StageSlotModel> slotList)
	{
		for (int i = 0; i < eliteRewardBoxList.Count; i++)
		{
			// Boxes past the end of the server list, or every box when the list is null, get null.
			StageSlotModel model = (slotList != null && i < slotList.Count) ? slotList[i] : null;
			eliteRewardBoxList[i].OnSetData(model);
		}
	}

	/// <summary>
	/// Asks whether to spend cash (gold for a bronze box) to finish the slot's timer now.
	/// </summary>
	public void OnRequestEliteStageSlotSealedOff(int index, int cashValue, bool isBronze)
	{
		// Kept for RequestEliteStageSlotSealedOff, which runs only when SendPopupOk sees
		// RequestSealedOffEliteSlot.
		sealedOffSlotIndex = index;
		sealedOffCash = cashValue;
		sealedOffIsBronze = isBronze;
		popupType = PopupType.RequestSealedOffEliteSlot;
		string message = string.Format(Locale.Locale.Localize("UI.SelectStage.EliteSlot.SealedOff"), cashValue);
		// "Root Panel" is the same name as UIManager.RootPanelName.
		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, message, 20);
	}

	private void RequestEliteStageSlotSealedOff()
	{
		// The balance is checked locally first: gold for bronze boxes, cash for the others. If it
		// is short, an error popup is shown and nothing is sent.
		if ((sealedOffIsBronze ? SingletonMonoBehaviour<PlayerManager>.Instance.gold : SingletonMonoBehaviour<AccountManager>.Instance.Cash) < sealedOffCash)
		{
			popupType = PopupType.Error;
			UI_OnShowPopup(sealedOffIsBronze ? "UI.SelectStage.NotEnoughGold" : "UI.SelectStage.NotEnoughCash");
			return;
		}
		// The price is sent with the request. The reply refreshes the slots and balances through
		// OnEliteStageSlotResponse.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Stage/Elite/Slot/SealedOff",
			MessageData.Data("SlotIndex", sealedOffSlotIndex, "Cash", sealedOffCash),
			OnEliteStageSlotResponse);
	}

	/// <summary>
	/// Opening plays the box animation first; when it reaches its end the box is asked for
	/// (UI_OpenMotionEnd_RequestOpen) and the reply fills in the item shown.
	/// </summary>
	public void OnRequestEliteStageSlotOpen(int index, string itemId, GambleBoxController.BoxId boxId)
	{
		// Kept in fields because UI_OpenMotionEnd_RequestOpen and OnEliteStageSlotOpen run later,
		// after the animation and the reply, without these arguments.
		openingSlotIndex = index;
		openingSlotItemId = itemId;
		openingBoxId = boxId;

		if (gambleBoxAniController != null)
		{
			gambleBoxAniController.Show();
			gambleBoxAniController.Init(boxId.ToString());
		}
		else
		{
			// With no animation controller, the open request is sent at once.
			UI_OpenMotionEnd_RequestOpen();
		}
	}

	public void UI_OpenMotionEnd_RequestOpen()
	{
		// With nothing pending (-1), an animation end sends no request.
		if (openingSlotIndex < 0)
			return;

		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Stage/Elite/Slot/Open",
			MessageData.Data("SlotIndex", openingSlotIndex, "ItemId", openingSlotItemId),
			OnEliteStageSlotOpen);
	}

	private void OnEliteStageSlotOpen(string response)
	{
		// The reply is applied first (currency, character, inventory, slots). Then the won item is
		// handed to the animation to show.
		StageSlotResponseModel model = LitJson.JsonMapper.ToObject<StageSlotResponseModel>(response);
		ApplyEliteStageSlotResponse(model);

		if (gambleBoxAniController != null && model.resultItem != null)
		{
			List<ResultOfGambleBox> results = new List<ResultOfGambleBox>();
			results.Add(new ResultOfGambleBox(model.resultItem.itemId, model.resultItemCount, model.resultItem.enhanceLevel));
			gambleBoxAniController.OnSetData(openingBoxId, results);
		}
		// Cleared so a second animation end cannot send the open request again.
		openingSlotIndex = -1;
	}

	private void OnEliteStageSlotResponse(string response)
	{
		ApplyEliteStageSlotResponse(LitJson.JsonMapper.ToObject<StageSlotResponseModel>(response));
	}

	/// <summary>
	/// Every part of the reply is optional. The slot list is always reapplied, so a null list
	/// clears every box, and the gold and cash labels are refreshed.
	/// </summary>
	private void ApplyEliteStageSlotResponse(StageSlotResponseModel model)
	{
		if (model.accountModel != null)
			SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.accountModel.cash;
		if (model.updatedCharacterInfo != null)
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(model.updatedCharacterInfo);
		if (model.resultItem != null)
			SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(new List<InventoryModel> { model.resultItem });
		// A system message is queued only for items known to itemInfo.
		if (model.resultItem != null && SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo.ContainKey(model.resultItem.itemId))
			SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[model.resultItem.itemId]);
		OnSetEliteStageSlots(model.stageSlotList);
		UI_OnResetBuffGoldCash();
	}
	#endregion

	#region refresh
	private void UpdateInventoryState()
	{
		// Example: an equipment tab with 100 items at size 100 is not full, but 101 is. A socket
		// tab at 50 of 50 is full.
		isInvenFull = false;
		isSocketInvenFull = false;
		isMeteorInvenFull = false;
		foreach (AbstractInventoryController inven in SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories())
		{
			// The main inventory is full only when over capacity; socket and meteor tabs when at
			// capacity.
			if (inven.InvenType == ItemData.InventoryTabType.EQUIPMENT_TAB)
				isInvenFull = inven.ItemCount > inven.Size;
			else if (inven.InvenType == ItemData.InventoryTabType.SOCKET_TAB)
				isSocketInvenFull = inven.ItemCount >= inven.Size;
			else if (inven.InvenType == ItemData.InventoryTabType.METEOR_TAB)
				isMeteorInvenFull = inven.ItemCount >= inven.Size;
		}
	}

	private void UpdateStamina()
	{
		if (staminaController != null)
			staminaController.Set(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina,
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.nextStaminaUpdateTime);
	}

	/// <summary>
	/// Mail can bring stamina, buff items and inventory items: all of them are read again.
	/// </summary>
	public void UpdateByMail()
	{
		// The current checks are saved before the buff list is rebuilt from the character's
		// updated items. Power is recomputed last because it reads both the selection and the
		// character data.
		SingletonMonoBehaviour<LocalDatabaseManager>.Instance.SaveUsedBuffItemList(selectedBuffList);
		UI_SetStageBuffList(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.buffItemList);
		SingletonMonoBehaviour<LocalDatabaseManager>.Instance.InitUsedBuffItemList();
		UpdateInventoryState();
		UpdateStamina();
		UI_OnResetBuffGoldCash();
		UpdatePlayerPower();
	}

	public void UpdateByDailyQuest(string questId)
	{
		UpdateStamina();
		UI_OnResetBuffGoldCash();
		// Redraws the current episode's map in place, keeping the selected stage.
		SetEpisode(currentEpisode);
	}
	#endregion

	#region popup
	public void UI_OnShowPopup(string _type)
	{
		// A one-button popup. popupType is not changed here, so callers set it first, as
		// RequestEliteStageSlotSealedOff does with Error.
		Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, _type, 15);
	}

	/// <summary>
	/// The follow-up of the shared popup's Yes, by the popupType set when it opened.
	/// </summary>
	private void SendPopupOk()
	{
		// The type is read and cleared before acting. An action that opens another popup, such as
		// the sealed-off request setting Error, can then leave its own popupType in place.
		PopupType type = popupType;
		popupType = PopupType.None;
		switch (type)
		{
		case PopupType.NotEnoughStamina:
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.STAMINA, 100);
			break;
		case PopupType.RequestOpenSlot:
			SceneLoader.Load(StaticdataConstants.SCENE_INVENTORY);
			break;
		case PopupType.RequestOpenSocketSlot:
			SceneLoader.Load(StaticdataConstants.SCENE_SOCKET);
			break;
		case PopupType.RequestOpenMeteorSlot:
			SceneLoader.Load(StaticdataConstants.SCENE_METEOR);
			break;
		case PopupType.RequestEnterDayDungeon:
			// Confirming day dungeon entry launches with the current choices.
			OnGameStart();
			break;
		case PopupType.RequestSealedOffEliteSlot:
			RequestEliteStageSlotSealedOff();
			break;
		}
	}

	private void SendPopupNo()
	{
		popupType = PopupType.None;
		// Declining also cancels a pending fast start.
		FastStartFSM = false;
	}
	#endregion

	#region BACK_KEY
	void OnEnable()
	{
		// The screen answers the back key while it is enabled.
		PushStack();
	}

	void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		// The popup is removed only when BackKeyManager has been initialised.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
	}

	public void BackKeyResponse()
	{
		// Back leaves for the lobby through the launch controller.
		selectStageController.OnGoLobby();
	}
	#endregion
}
