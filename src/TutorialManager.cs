/*
 * Runs guided tutorials: records finished ones, chooses which one to start, asks the server to
 * start it, then walks its steps over an overlay prefab. Finished tutorials are kept as 1-based
 * indices into the static tutorial data list. State moves from IDLE to WAITING while the start
 * request is in flight, then to PLAYING on success; a failed request returns it to IDLE.
 * LoadPrefab builds the overlay and applies step 0. NextStep forwards the tap to the step's
 * target, advances, and calls Remove after the last step. The step's touch target is moved under
 * the overlay and given back its original parent on the next step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Lobby;
using Lobby.Inventory;
using Locale;
using StaticData;
using KritikaMobile.Network;

/// <summary>
/// Only one tutorial runs at a time: CurrentTutorial and currentState together gate both
/// StartTutorial overloads.
/// </summary>
public class TutorialManager : SingletonMonoBehaviour<TutorialManager> {
	/// <summary>
	/// Resources path that LoadPrefab uses when tutorialPrefab has not been assigned.
	/// </summary>
	private const string tutorialPrefabName = "UI/Tutorial";
	
	public TutorialPrefabController currentPrefabController;
	public GameObject tutorialPrefab;
	public TutoShortCutRegister shortcutRegister;
	
	
	/// <summary>
	/// Component added to this GameObject in OnStartTutorial, found through the tutorial id used as
	/// a type name; Remove calls its Remove and then destroys it.
	/// </summary>
	private ITutorial tutorialController;
	/// <summary>
	/// Index into CurrentTutorial.tutorialStep; LoadPrefab resets it to 0 and NextStep increments
	/// it.
	/// </summary>
	public int currentStep;
	private State currentState;
	public StaticData.TutorialData CurrentTutorial { get; set; }
	/// <summary>
	/// Finished tutorials stored as index + 1 in tutorialDataList, so an id not found there
	/// (FindIndex gives -1) is stored as 0.
	/// </summary>
	private List<int> tutoList = new List<int>();
	
	/// <summary>
	/// UI object the current step points at, or null when the step uses the default touch layout.
	/// </summary>
	private GameObject touchTarget;
	/// <summary>
	/// Parent of touchTarget while it sits under the overlay; null when there is nothing to
	/// restore.
	/// </summary>
	private GameObject originalTouchTargetParent;
	
	
	/// <summary>
	/// Bits are set by game events and read by SetLobbyTutorialList; they combine, so a value of 5
	/// (1 | 4) means both the normal-difficulty and the awaken point tutorials are queued.
	/// </summary>
	[Flags]
	public enum PendingTutorial : int {
		NONE = 0,
		START_NORMAL_DIFFICULTY_TUTORIAL = 1 << 0,
		START_AVATAR_TUTORIAL = 1 << 1,
		START_AWAKEN_POINT_TUTORIAL = 1 << 2
	}
	
	/// <summary>
	/// OnClearStage, OnClearAvatarStage and StartAwakenPointTutorial set bits;
	/// StartNormalDifficultyTutorial is the only place in this class that clears one.
	/// </summary>
	private PendingTutorial pendingTutorial = PendingTutorial.NONE;
	
	
	/// <summary>
	/// IDLE allows a new start, WAITING means a start request is in flight, and PLAYING follows a
	/// successful response.
	/// </summary>
	public enum State {
		IDLE,
		WAITING,
		PLAYING,
	}
	
	/// <summary>
	/// The Tuto* values are matched against TutorialData.id and also name the component type added
	/// in OnStartTutorial; the RG* values are stage ids used as keys into StageLicenseDic and
	/// compared with CurrentStageID.
	/// </summary>
	public static readonly string FINISH = "Finish";
	public static readonly string CreateTutorial = "TutoCreateCharacter";
	public static readonly string EquipTutorial = "TutoEquipment";
	public static readonly string SkillTutorial = "TutoSkill";
	public static readonly string TrophyTutorial = "TutoTrophy";
	public static readonly string ManufactureTutorial = "TutoManufacture";
	public static readonly string EnhanceTutorial = "TutoEnhance";
	public static readonly string FirstDeathTutorial = "TutoFirstDeath";
	public static readonly string FriendTutorial = "TutoFriend";
	public static readonly string StrikerTutorial = "TutoStriker";
	public static readonly string SelectStage = "TutoSelectStage";
	public static readonly string IdentificationAndValuationLobbyTutorial = "TutoIdentificationAndValuationLobby";
	public static readonly string IdentificationAndValuationTutorial = "TutoIdentificationAndValuation";
	public static readonly string ArenaTutorial1 = "TutoArena1";
	public static readonly string ArenaTutorial2 = "TutoArena2";	
	public static readonly string EnhanceRemindTutorial1 = "TutoEnhanceRe1";
	public static readonly string EnhanceRemindTutorial2 = "TutoEnhanceRe2";	
	public static readonly string GambleBoxRemindTutorial1 = "TutoGambleBoxRe1";
	public static readonly string GambleBoxRemindTutorial2 = "TutoGambleBoxRe2";	
	public static readonly string SocketTutorial1 = "TutoSocket1";
	public static readonly string SocketTutorial2 = "TutoSocket2";
	public static readonly string MonsterWaveTutorial1 = "TutoMonsterWave1";
	public static readonly string MonsterWaveTutorial2 = "TutoMonsterWave2";
	public static readonly string MissionTutorial = "TutoMission";
	public static readonly string NormalDifficultyTutorial = "TutoNormalStage";
	public static readonly string StaminaRefillTutorial = "TutoRefillStamina";
	public static readonly string StaminaRefillTutorialItem = "TutoRefillStaminaItem";
	public static readonly string TeamArenaTutorial = "TutoTeamArena";
	public static readonly string MainCharacterStatTutorial = "TutoMainCharacterStat";
	public static readonly string MasterLevelTutorial = "TutoMasterLevel";
	public static readonly string EnhanceSuccessionTutorial = "TutoEnhanceSuccession";
	public static readonly string TowerTrialTutorial = "TutoTowerTrial";
	public static readonly string PetTutorial = "TutoPet";
	public static readonly string PetCombineTutorial = "TutoPetCombine";
	public static readonly string CombineTutorial = "TutoCombine";
	public static readonly string CombineTutorial2 = "TutoCombine2";
	public static readonly string MeteorTutorial = "TutoMeteor";
	public static readonly string MeteorCombineTutorial = "TutoMeteorCombine";
	public static readonly string AwakenCharacterTutorial = "TutoAwakenCharacter";
	public static readonly string AwakenPointTutorial = "TutoAwakenPoint";
	public static readonly string St1_3Tutorial = "TutoSt1_3";
	public static readonly string ChangeEpisodeTutorial = "TutoChangeEpisode";
	public static readonly string ExpeditionTutorial = "TutoExpedition";
	public static readonly string EliteStageTutorial = "TutoEliteStage";
	public static readonly string AvatarTutorial = "TutoAvatar";
	public static readonly string Chapter1Stage5Id = "RG01_St05";
	public static readonly string Chapter1Stage6Id = "RG01_St06";
	public static readonly string Chapter2Stage11Id = "RG02_St11";
	public static readonly string EliteStageOpenId = "RG10_St09";
	
	
	public override void Init() {
		// Kept alive across scene loads so the running tutorial and its step survive the scene
		// changes that LoadPrefab and WaitUntilLoadingComplete wait for.
		DontDestroyOnLoad(gameObject);
		currentState = State.IDLE;
	}
	
	
	/// <summary>
	/// Returns the live list rather than a copy, so a caller that edits it changes what
	/// IsTutorialDone reports.
	/// </summary>
	public List<int> GetTutorialList() {
		return tutoList;
	}
	
	/// <summary>
	/// Replaces the whole finished set with the given 1-based indices.
	/// </summary>
	public void SetTutorialDone(List<int> list) {
		tutoList.Clear();
		tutoList.AddRange(list);
	}
	
	public void SetTutorialDone(string tutoName) {		
		// Stores the position + 1; an unknown id adds 0, and calling it twice adds a duplicate,
		// which Contains tolerates.
		int index = StaticDataManager.Instance.tutorialInfo.tutorialDataList.FindIndex(obj => obj.id == tutoName);
		tutoList.Add(index + 1);
	}
	
	private List<string> lobbyTutorialList = new List<string>();
	
	/// <summary>
	/// Rebuilds the lobby candidates in priority order, because StartTutorial(List) starts the
	/// first one that is unfinished and fits the level range. Queued tutorials are appended after
	/// the fixed ones.
	/// </summary>
	public void SetLobbyTutorialList() {
		lobbyTutorialList.Clear();
		lobbyTutorialList.Add(CreateTutorial);
		lobbyTutorialList.Add(EquipTutorial);
		lobbyTutorialList.Add(SelectStage);
		lobbyTutorialList.Add(TrophyTutorial);
		lobbyTutorialList.Add(St1_3Tutorial);
		lobbyTutorialList.Add(SkillTutorial);
		lobbyTutorialList.Add(MonsterWaveTutorial1);
		lobbyTutorialList.Add(ManufactureTutorial);
		lobbyTutorialList.Add(CombineTutorial);
		lobbyTutorialList.Add(EnhanceTutorial);
		lobbyTutorialList.Add(FriendTutorial);
		lobbyTutorialList.Add(PetTutorial);
		lobbyTutorialList.Add(IdentificationAndValuationLobbyTutorial);
		lobbyTutorialList.Add(ArenaTutorial1);
		lobbyTutorialList.Add(EnhanceRemindTutorial1);
		lobbyTutorialList.Add(GambleBoxRemindTutorial1);
		lobbyTutorialList.Add(SocketTutorial1);
		lobbyTutorialList.Add(MissionTutorial);
		lobbyTutorialList.Add(MeteorTutorial);
		lobbyTutorialList.Add(EnhanceSuccessionTutorial);
		lobbyTutorialList.Add(TowerTrialTutorial);
		lobbyTutorialList.Add(TeamArenaTutorial);
		lobbyTutorialList.Add(MainCharacterStatTutorial);
		lobbyTutorialList.Add(ExpeditionTutorial);
		lobbyTutorialList.Add(MasterLevelTutorial);
		lobbyTutorialList.Add(AwakenCharacterTutorial);
		if ((pendingTutorial & PendingTutorial.START_NORMAL_DIFFICULTY_TUTORIAL) != PendingTutorial.NONE) {
			lobbyTutorialList.Add(NormalDifficultyTutorial);
		}
		if ((pendingTutorial & PendingTutorial.START_AWAKEN_POINT_TUTORIAL) != PendingTutorial.NONE) {
			lobbyTutorialList.Add(AwakenPointTutorial);
		}
		if ((pendingTutorial & PendingTutorial.START_AVATAR_TUTORIAL) != PendingTutorial.NONE) {
			lobbyTutorialList.Add(AvatarTutorial);
		}
		// ContainsKey is checked first so the indexer is never used for a stage the player has no
		// license for.
		if (PlayerManager.Instance.StageLicenseDic.ContainsKey(EliteStageOpenId) && PlayerManager.Instance.StageLicenseDic[EliteStageOpenId].IsClear(StageData.StageDifficultyType.HELL)) {
			lobbyTutorialList.Add(EliteStageTutorial);
		}
	}
	
	/// <summary>
	/// The two guards stop overlapping starts: one while a tutorial is running, one while a request
	/// is already WAITING.
	/// </summary>
	public void StartTutorial(List<string> ids) {
		if (CurrentTutorial != null) {
			return;
		}
		if (currentState != State.IDLE) {
			return;
		}
		
		// Walks the ids in order and stops at the first eligible one. For example, a level 5
		// character qualifies for requiredLevel 3 and maxLevel 10; at level 11 the loop moves on
		// to the next id.
		foreach (string id in ids) {
			if (!IsTutorialDone(id)) {
				// Each id needs an entry in tutorialDataList, because tuto is used without a null
				// check.
				StaticData.TutorialData tuto = StaticDataManager.Instance.tutorialInfo.tutorialDataList.Find(obj => obj.id == id);
				if (PlayerManager.Instance.currentCharacterInfo.level >= tuto.requiredLevel && PlayerManager.Instance.currentCharacterInfo.level <= tuto.maxLevel) {
					UILobbyManager.Instance.PopupDailyQuest.OnPressedButtonClosed();
					
					// WAITING is set before the request, so a second call made while it is in
					// flight returns at the guard.
					currentState = State.WAITING;
					NetworkManager.Instance.RequestAuto(
						"Player/Character/startTutorial",
						MessageData.Data("TutorialId", id),
						(string response) => {
							OnStartTutorial(response, tuto);
						},
						OnTutorialStartFail
					);
					
					// At most one start request is sent per call.
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Same guards and level check as the list form, but the daily quest popup is not closed before
	/// the request; OnStartTutorial still closes it if it is active.
	/// </summary>
	public void StartTutorial(string id) {
		if (CurrentTutorial != null) {
			return;
		}
		if (currentState != State.IDLE) {
			return;
		}		
		if (!IsTutorialDone(id)) {
			StaticData.TutorialData tuto = StaticDataManager.Instance.tutorialInfo.tutorialDataList.Find(obj => obj.id == id);
			if (PlayerManager.Instance.currentCharacterInfo.level >= tuto.requiredLevel && PlayerManager.Instance.currentCharacterInfo.level <= tuto.maxLevel) {
				currentState = State.WAITING;
				NetworkManager.Instance.RequestAuto(
					"Player/Character/startTutorial",
					MessageData.Data("TutorialId", id),
					(string response) => {
						OnStartTutorial(response, tuto);
					},
					OnTutorialStartFail
				);
			}
		}
	}
	
	private void OnStartTutorial(string response, StaticData.TutorialData data) {
		// The response is read as a purchase result; the server's gold, stamina, counts and cash
		// overwrite local values, and the current character is written back into the account list
		// so both agree.
		KritikaMobile.Network.Model.ResultOfBuyModel result = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.ResultOfBuyModel>(response);
		PlayerManager.Instance.currentCharacterInfo.gold = result.gold;
		PlayerManager.Instance.currentCharacterInfo.stamina = result.stamina;
		PlayerManager.Instance.currentCharacterInfo.monsterWaveCount = result.monsterWaveCount;
		PlayerManager.Instance.currentCharacterInfo.teamArenaCount = result.teamArenaCount;
		AccountManager.Instance.Cash = result.cash;
		
		for (int i = 0; i < AccountManager.Instance.characterInfoList.Count; ++i) {
			if (AccountManager.Instance.characterInfoList[i].id == PlayerManager.Instance.currentCharacterInfo.id) {
				AccountManager.Instance.characterInfoList[i] = PlayerManager.Instance.currentCharacterInfo.Clone();
				break;
			}
		}		
		
		if (result.buyItemList != null && result.buyItemList.Count != 0) {
			
			InventoryManager.Instance.UpdateInventory(result.buyItemList);
		}
		
		// CurrentTutorial and PLAYING are set before the tutorial component is created and
		// initialized.
		CurrentTutorial = data;
		currentState = State.PLAYING;
		
		// The id must match a type name that Type.GetType can resolve and that implements
		// ITutorial; GetComponent by that same string then fetches the new instance.
		gameObject.AddComponent(Type.GetType(CurrentTutorial.id));
		tutorialController = gameObject.GetComponent(CurrentTutorial.id) as ITutorial;
		tutorialController.Init();
		
		if (UILobbyManager.IsInit && UILobbyManager.Instance.PopupDailyQuest.gameObject.activeSelf) {
			UILobbyManager.Instance.PopupDailyQuest.OnPressedButtonClosed();
		}
		
		if (shortcutRegister != null) {
			// Shortcut buttons stay disabled during the tutorial; Remove and
			// TutorialDoneByEscapeButton turn them back on.
			shortcutRegister.SetShortcutButtonState(false);
		}
		if(PlayerManager.Instance.guideMissionComplete != null) {
			DestroyImmediate(PlayerManager.Instance.guideMissionComplete);
		}
	}
	
	/// <summary>
	/// Sends the same start request without the IDLE or CurrentTutorial guards; on success the
	/// tutorial is marked finished without running it, and on failure the state returns to IDLE.
	/// </summary>
	public void ForceFinishTutorial(string id) {
		currentState = State.WAITING;
		
		StaticData.TutorialData tuto = StaticDataManager.Instance.tutorialInfo.tutorialDataList.Find(obj => obj.id == id);
		NetworkManager.Instance.RequestAuto(
			"Player/Character/startTutorial",
			MessageData.Data("TutorialId", id),
			(string response) => {
				OnForceFinishTutorial(response, tuto);
			},
			OnTutorialStartFail
		);
	}
	
	private void OnForceFinishTutorial(string response, StaticData.TutorialData data) {
		CurrentTutorial = null;
		currentState = State.IDLE;
		SetTutorialDone(data.id);
	}
	
	/// <summary>
	/// After 0.1 s, marks the id finished and reruns lobby selection so the next eligible tutorial
	/// can start.
	/// </summary>
	IEnumerator cheatTutorial(string id) {
		yield return new WaitForSeconds(0.1f);
		CurrentTutorial = null;
		currentState = State.IDLE;
		SetTutorialDone(id);
		OnEnterLobby();
	}
	
	private bool OnTutorialStartFail(KritikaMobile.Network.Model.GeneralErrorModel errorModel) {
		// Any start error returns the state to IDLE, so later start calls are not blocked.
		currentState = State.IDLE;
		
		return true;
	}
	
	/// <summary>
	/// If the tutorial names a scene, polls every 0.1 s until no load is in progress and that scene
	/// is the loaded one. It then waits for the end of the frame before building the overlay under
	/// "Root Panel".
	/// </summary>
	public IEnumerator LoadPrefab() {
		if (!string.IsNullOrEmpty(CurrentTutorial.sceneName)) {
			while (Application.isLoadingLevel || !Application.loadedLevelName.Equals(CurrentTutorial.sceneName)) {
				yield return new WaitForSeconds(0.1f);	
			}
		}
		
		yield return new WaitForEndOfFrame();
		if (tutorialPrefab == null) {
			// Loaded once and cached; LoadDestroyedPrefab depends on this cached prefab.
			tutorialPrefab = Resources.Load(tutorialPrefabName) as GameObject;
		}
		GameObject go = GameObject.Instantiate(tutorialPrefab) as GameObject;
		GameObject root = GameObject.Find("Root Panel");
		// The local position and scale are reset after reparenting so the overlay sits at the
		// panel origin at unit scale.
		go.transform.parent = root.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		currentPrefabController = go.GetComponent<TutorialPrefabController>() as TutorialPrefabController;
		currentStep = 0;
		setStepData();
		
		StaticData.TutorialStep tutoStep = CurrentTutorial.tutorialStep[currentStep];
		if (!string.IsNullOrEmpty(tutoStep.startMethod)) {
			// SendMessage reaches methods on every component of this GameObject, including the
			// added tutorial component; with default options Unity logs an error if no receiver
			// has the method.
			gameObject.SendMessage(tutoStep.startMethod);
		}
	}
	
	/// <summary>
	/// Rebuilds the overlay only when currentPrefabController is null, which includes a Unity
	/// object destroyed by a scene change. It waits for "Root Panel", then reapplies the current
	/// step without resetting currentStep or sending its startMethod.
	/// </summary>
	public IEnumerator LoadDestroyedPrefab(bool isActiveSelf = true) {
		if (currentPrefabController == null) {
			GameObject root = GameObject.Find("Root Panel");
			while (root == null) {
				yield return new WaitForSeconds(0.1f);
				root = GameObject.Find("Root Panel");
			}
			GameObject go = GameObject.Instantiate(tutorialPrefab) as GameObject;
			go.transform.parent = root.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			currentPrefabController = go.GetComponent<TutorialPrefabController>() as TutorialPrefabController;
			setStepData();
			go.SetActive(isActiveSelf);
		}
	}
	
	/// <summary>
	/// Applies the current step: localized dialogue, an optional instructor sprite, and either the
	/// default touch layout or the touch point and collider moved onto the named target.
	/// </summary>
	private void setStepData() {
		StaticData.TutorialStep tutoStep = CurrentTutorial.tutorialStep[currentStep];
		TutorialPrefabController t = currentPrefabController;
		t.DialogueLabel.text = Locale.Locale.Localize(tutoStep.dialogue).ToString();
		if (!string.IsNullOrEmpty(tutoStep.instructorPath)) {
			t.Instructor.spriteName = tutoStep.instructorPath;
			t.Instructor.MakePixelPerfect();
			t.Instructor.transform.localScale = new Vector3(StaticData.Constants.ATLAS_SCALEUP_FACTOR, StaticData.Constants.ATLAS_SCALEUP_FACTOR);
		}
		if (string.IsNullOrEmpty(tutoStep.touchPrefabTargetName)) {
			// With no target, the pointer goes to (350, -285) and TouchCollider is zeroed, so only
			// DefaultCollider receives touches.
			t.TouchPoint.transform.localPosition = new Vector3(350f, -285f);
			t.TouchPoint.transform.localRotation = Quaternion.identity;
			t.DefaultCollider.gameObject.SetActive(true);
			t.TouchCollider.size = Vector3.zero;
			touchTarget = null;
		}
		else {
			// GameObject.Find returns only active objects. If the target is missing, the default
			// layout is used and touchTarget stays null, so NextStep forwards no click.
			touchTarget = GameObject.Find(tutoStep.touchPrefabTargetName);
			if (touchTarget == null) {
				t.TouchPoint.transform.localPosition = new Vector3(350f, -285f);
				t.TouchPoint.transform.localRotation = Quaternion.identity;
				t.DefaultCollider.gameObject.SetActive(true);
				t.TouchCollider.size = Vector3.zero;
			}
			else {
				t.TouchPoint.transform.localRotation = Quaternion.identity;
				// A target at world y 0.85 or above gets the pointer rotated 180° about z; y 0.9
				// flips it, y 0.5 does not.
				if (touchTarget.transform.position.y >= 0.85f) {
					t.TouchPoint.transform.localEulerAngles = Vector3.forward * 180;
				}
				t.TouchPoint.transform.position = touchTarget.transform.position;
				t.DefaultCollider.gameObject.SetActive(false);
				BoxCollider targetCollider = touchTarget.GetComponent<BoxCollider>();
				if (targetCollider == null) {
					// Without a BoxCollider on the target, a 100×100 touch area is used.
					t.TouchCollider.size = new Vector3(100, 100);
				}
				else {
					t.TouchCollider.size = targetCollider.size;
				}
				bringTouchTargetToFront(touchTarget);
			}
		}
	}
	
	/// <summary>
	/// Records the original parent so NextStep or SetCorrectTouchTarget can restore it; toggling
	/// active off and on re-enables the target under its new parent.
	/// </summary>
	private void bringTouchTargetToFront(GameObject target) {
		originalTouchTargetParent = target.transform.parent.gameObject;
		target.transform.parent = currentPrefabController.gameObject.transform;
		target.SetActive(false);
		target.SetActive(true);
	}
	
	/// <summary>
	/// Restores the target's parent first, then forwards the tap, advances, and either ends or
	/// applies the next step. With 3 steps, currentStep going from 2 to 3 makes 3 &lt;= 3 true, so
	/// Remove runs.
	/// </summary>
	public void NextStep() {
		if (CurrentTutorial == null) {
			return;
		}
		
		if (touchTarget != null) {
			if (originalTouchTargetParent != null) {
				touchTarget.transform.parent = originalTouchTargetParent.transform;
				originalTouchTargetParent = null;
				touchTarget.SetActive(false);
				touchTarget.SetActive(true);
			}
			if (touchTarget.GetComponent<UIButton>() != null && !touchTarget.GetComponent<UIButton>().onClick.IsNullOrEmpty()) {
				
				// Only the first onClick delegate is invoked. The OnClick message is sent only
				// when no delegate was invoked here.
				touchTarget.GetComponent<UIButton>().onClick[0].Execute();
			}
			else {
				touchTarget.QuietSendMessage("OnClick");
			}
			
		}
		currentStep ++;
		if (CurrentTutorial.tutorialStep.Count <= currentStep) {
			Remove();
			return;
		}
		
		setStepData();
		
		StaticData.TutorialStep tutoStep = CurrentTutorial.tutorialStep[currentStep];
		if (!string.IsNullOrEmpty(tutoStep.startMethod)) {
			gameObject.SendMessage(tutoStep.startMethod);
		}
	}
	
	/// <summary>
	/// Switches the highlighted target within a step: gives the old target back its parent, moves
	/// the pointer and moves the new object under the overlay; go must not be null.
	/// </summary>
	public void SetCorrectTouchTarget(GameObject go) {
		if (touchTarget != null && originalTouchTargetParent != null) {
			touchTarget.transform.parent = originalTouchTargetParent.transform;
			originalTouchTargetParent = null;
			touchTarget.SetActive(false);
			touchTarget.SetActive(true);
		}
		touchTarget = go;
		currentPrefabController.TouchPoint.transform.position = touchTarget.transform.position;
		bringTouchTargetToFront(touchTarget);
	}
	
	/// <summary>
	/// Returns false whenever nothing is running.
	/// </summary>
	public bool IsCurrentTutorial(string id) {
		if (CurrentTutorial == null) {
			return false;
		}
		if (CurrentTutorial.id == id) {
			return true;
		}
		return false;
	}
	
	public bool IsTutorialDone(string id) {
		// An unknown id looks for 0, which matches only if a 0 was stored earlier, for example by
		// SetTutorialDone with an unknown id.
		int index = StaticDataManager.Instance.tutorialInfo.tutorialDataList.FindIndex(obj => obj.id == id);
		return tutoList.Contains(index + 1);
	}
	
	/// <summary>
	/// Rebuilds the lobby list, then tries to start its first eligible entry.
	/// </summary>
	public void OnEnterLobby() {
		SetLobbyTutorialList();
		StartTutorial(lobbyTutorialList);
	}
	
	public void OnClearStage() {
		// Clearing RG01_St05 queues the normal-difficulty tutorial for the next lobby list.
		if (StageManager.Instance.CurrentStageID == Chapter1Stage5Id) {
			pendingTutorial |= PendingTutorial.START_NORMAL_DIFFICULTY_TUTORIAL;
		}
	}
	public void OnClearAvatarStage() {
		// Counts avatar weapons in the inventory; 2 queues the avatar tutorial, while 3 or more
		// does not.
		int avatarWeaponCount = 0;
		foreach (SlotData itemData in InventoryManager.Instance.GetAvatar()) {
			if (itemData.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON) {
				avatarWeaponCount++;
			}
		}
		if (avatarWeaponCount<3) {
			pendingTutorial |= PendingTutorial.START_AVATAR_TUTORIAL;
		}
	}
	
	public void StartNormalDifficultyTutorial() {
		// Clears only the queued bit; it starts nothing itself.
		pendingTutorial &= ~PendingTutorial.START_NORMAL_DIFFICULTY_TUTORIAL;
	}
	
	public void StartChangeEpisodeTutorial() {
		// Requires RG01_St06 to be cleared on EASY and the normal-difficulty tutorial to be
		// finished.
		if (PlayerManager.Instance.StageLicenseDic.ContainsKey(Chapter1Stage6Id)
			&& PlayerManager.Instance.StageLicenseDic[Chapter1Stage6Id].IsClear(StageData.StageDifficultyType.EASY)
			&& IsTutorialDone(NormalDifficultyTutorial)) {
			StartTutorial(TutorialManager.ChangeEpisodeTutorial);
		}
	}
	
	public void OnPlayerDie() {
		if (CurrentTutorial == null) {
			StartTutorial(FirstDeathTutorial);
		}
	}
	
	public void OnOpenStrikerWindow() {
		if (IsTutorialDone(FriendTutorial)) {
			StartTutorial(StrikerTutorial);
		}
	}
	
	/// <summary>
	/// Both checks run; if the first call sets WAITING, the second StartTutorial returns at its
	/// guard.
	/// </summary>
	public void OnEnterEnhance() {
		if (IsTutorialDone(IdentificationAndValuationLobbyTutorial)) {
			StartTutorial(IdentificationAndValuationTutorial);
		}
		if (IsTutorialDone(EnhanceRemindTutorial1)) {
			StartTutorial(EnhanceRemindTutorial2);
		}
	}
	
	public void OnEnterSocket() {
		if (IsTutorialDone(SocketTutorial1)) {
			StartTutorial(SocketTutorial2);
		}
	}
	
	public void OnEnterGambleBox() {
		if (IsTutorialDone(GambleBoxRemindTutorial1)) {
			StartTutorial(GambleBoxRemindTutorial2);
		}
	}
	
	public void OnEnterArenaMode() {
		if (IsTutorialDone(ArenaTutorial1)) {
			StartTutorial(ArenaTutorial2);
		}
	}
	
	public void OnEnterMonsterWaveMode() {
		if (IsTutorialDone(MonsterWaveTutorial1)) {
			StartTutorial(MonsterWaveTutorial2);
		}
	}
	
	public void OnEnterSelectStageMode() {
		// No precondition here; the done check and level range in StartTutorial decide.
		StartTutorial(StaminaRefillTutorial);
	}
	
	public void OnCreateCharacter() {
		// Treats the last entry in the account's character list as the new character, and starts
		// the creation tutorial only in the selection callback.
		string characterID = AccountManager.Instance.characterInfoList[AccountManager.Instance.characterInfoList.Count - 1].id;
		SceneInitializationManager.Instance.SelectCharacter(characterID, () => {
			StartTutorial(TutorialManager.CreateTutorial);
		});
	}
	
	public void StartPetCombineTutorial() {
		StartCoroutine(onStartPetCombineTutorial());
	}
	
	private IEnumerator onStartPetCombineTutorial() {
		// The start is deferred by 0.1 s.
		yield return new WaitForSeconds(0.1f);
		StartTutorial(TutorialManager.PetCombineTutorial);
	}
	
	public void StartCombineTutorial2() {
		StartTutorial(TutorialManager.CombineTutorial2);
	}
	
	public void StartMeteorCombineTutorial() {
		StartTutorial(TutorialManager.MeteorCombineTutorial);
	}
	
	public void StartAwakenPointTutorial() {
		// Only awakened characters qualify; if the lobby UI is not initialized yet, the tutorial
		// is queued as a pending bit for SetLobbyTutorialList.
		if (PlayerManager.Instance.currentCharacterInfo.isAwakened) {
			if (UILobbyManager.IsInit) {
				StartTutorial(TutorialManager.AwakenPointTutorial);
			} else {
				pendingTutorial |= PendingTutorial.START_AWAKEN_POINT_TUTORIAL;
			}
		}
	}
	
	/// <summary>
	/// Hides the overlay, waits frame by frame until sceneName is loaded, rebuilds the overlay if
	/// the load destroyed it, then advances with NextStep.
	/// </summary>
	public IEnumerator WaitUntilLoadingComplete(string sceneName) {
		if (currentPrefabController != null) {
			currentPrefabController.gameObject.SetActive(false);
		}
		
		yield return new WaitForEndOfFrame();
		while (!Application.loadedLevelName.Equals(sceneName)) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(LoadDestroyedPrefab());
		NextStep();
	}
	
	/// <summary>
	/// Marks the tutorial finished locally and tears it down without calling the controller's
	/// Remove and without a server request.
	/// </summary>
	public void TutorialDoneByEscapeButton() {
		if (CurrentTutorial != null) {
			currentState = State.IDLE;
			SetTutorialDone(CurrentTutorial.id);
			CurrentTutorial = null;
			if (currentPrefabController != null) {
				Destroy(currentPrefabController.gameObject);
			}
			if (tutorialController != null) {
				Destroy(tutorialController as MonoBehaviour);
			}
			tutorialController = null;
		}
		if (shortcutRegister != null) {
			shortcutRegister.SetShortcutButtonState(true);
		}
	}
	
	/// <summary>
	/// Clears state, destroys the overlay, calls the controller's Remove and destroys the
	/// component; unlike TutorialDoneByEscapeButton it does not record the tutorial as finished.
	/// </summary>
	public void Remove() {
		if (CurrentTutorial != null) {
			currentState = State.IDLE;
			
			CurrentTutorial = null;
			if (currentPrefabController != null) {
				Destroy(currentPrefabController.gameObject);
			}
			
			tutorialController.Remove();
			
			if (tutorialController != null) {
				Destroy(tutorialController as MonoBehaviour);
			}
			tutorialController = null;
		}
		if (shortcutRegister != null) {
			shortcutRegister.SetShortcutButtonState(true);
		}
	}
	
	/// <summary>
	/// Checks lobbyTutorialList as last built by SetLobbyTutorialList, using the same done and
	/// level test as StartTutorial(List) but no state guards; an empty list gives false.
	/// </summary>
	public bool IsTutorialPending() {
		foreach (string id in lobbyTutorialList) {
			if (!IsTutorialDone(id)) {
				StaticData.TutorialData tuto = StaticDataManager.Instance.tutorialInfo.tutorialDataList.Find(obj => obj.id == id);
				if (PlayerManager.Instance.currentCharacterInfo.level >= tuto.requiredLevel && PlayerManager.Instance.currentCharacterInfo.level <= tuto.maxLevel) {
					return true;
				}
			}
		}
		return false;
	}
}
