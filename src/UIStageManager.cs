/*
 * Runs the in-stage battle HUD as a singleton MonoBehaviour. Init finds scene objects by name,
 * hides optional widgets, styles the auto-play toggle and binds the skill and potion slots; after
 * that, Update replays joystick movement and refreshes the score labels and time-attack timer
 * every frame. Button and pad input becomes commands sent to the tagged Player object, with pad
 * vectors turned into world directions through the camera. Gauge, damage, EXP and gold events
 * arrive as scaled screen positions and go to the gauge and text fields. A normal-stage clear is
 * posted to the server once, and OnUpdateCharacter copies the reply into the account, player and
 * inventory managers before updating missions and quests; five other stage types hand their clear
 * and fail screens to their own UI managers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using KritikaMobile.Network.Model;
using KritikaMobile.Network;
using LitJson;
using Stage.Quest;
using Lobby.Inventory;
using System.Text;
using AwakenMission = StaticData.AwakenMission;
using UIStruct = Stage.Quest.UIStruct;

public class UIStageManager : SingletonMonoBehaviour<UIStageManager> 
{
	/// <summary>
	/// Used in two ways: as the tag that finds the on-screen stick in Init, and as the input-type
	/// string OnMove compares against. Update passes it with the stored padDir so a held stick
	/// keeps driving movement every frame.
	/// </summary>
	private const string joystickMethod = "joystick";
	
	/// <summary>
	/// Indexed by position. Slot 0 is the normal attack and slot 5 the super-awaken skill; every
	/// other slot reads the equipped skill at its controller's own index minus one (see
	/// SetSkillSlot). SetSuperAwakenSkillSlotEnable and Disable index 5 directly, so this list
	/// needs at least six entries.
	/// </summary>
	public List<SkillButtonController> skillSlotList = new List<SkillButtonController>();
	public bool keyboardMode = true;
	
	/// <summary>
	/// Seconds the stage-enter panel takes to fade in. animateStageEnter also uses it as the hold
	/// time before the fade-out and as the fade-out length.
	/// </summary>
	private const float SHOW_STRIKER_DELAY = 1.5f;
	private const float SHOW_EX_DELAY = 0f;

	[SerializeField]
	private GameObject superAwakenSlotEffect;
	public GameObject GaugeField;
	public TextFieldController expField;
	public TextFieldController goldField;
	public ClearController clearController;
	public EliteStageClearController EliteStageClearController;
	public PopupChattingWindow chattingWindow;
	public SelectRewardController selectRewardController;
	public PopupPause popupPause;
	public PopupDie popupDie;
	public IncreaseprogressBar bossGauge;
	public GameObject ingameUIController; 
	public LowHpWarningController lowHpWarningController;
	public UI3DEffectController exButtonReady;
	public UI3DEffectController evadeButtonEffect;
	public static int[] EliteStageOrder = new int[] {1, 2, 12, 3, 4, 13, 5, 6, 14, 7, 8, 9, 10, 11};
	
	/// <summary>
	/// When false, OnMove sends no movement commands to the player. SetEnablePlayerController sets
	/// it.
	/// </summary>
	private bool enablePlayerController = true;
	/// <summary>
	/// True while the reconnect notice opened by OnUpdateCharacterError is on screen; the notice's
	/// retry callback clears it before calling GoSelectReward again.
	/// </summary>
	public bool reconnectPopupShown 
	{ 
		get; 
		set; 
	}

	private GameObject player;
	private UIJoystick joystick;
	/// <summary>
	/// Last normalized movement direction on the ground plane, written by OnMove. It is zero when
	/// the stick is released.
	/// </summary>
	public Vector3 dirc = new Vector3(0f, 0f, 0f);
	private bool isMoving = false;
	/// <summary>
	/// Last raw stick vector from joystick-type input. Update replays it every frame, and skill and
	/// ex-skill directions fall back to it when no UIJoystick was found.
	/// </summary>
	private Vector2 padDir = Vector2.zero;

	// Auto Play
	private bool isAutoPlay = false;
	/// <summary>
	/// Mirrors the last value OnApplicationPause received, so it is true while the app is paused.
	/// </summary>
	public bool DidEnterBackground
	{
		get { return didEnterBackground; }
	}

	public GameObject TempTimer;
	public UILabel Label_Timer;
	/// <summary>
	/// Set by UI_OnShowStageClear. Once it is true, OnUseItem refuses any further item use.
	/// </summary>
	[HideInInspector] public bool isClear = false;

	public UILabel bossPhaseTitleLabel;
	public UILabel bossPhaseDescriptionLabel;
	public PetBuffIconController petBuffController;

	public AutoStartButtonController AutoStart;
	[SerializeField]
	private SpecialButtonController buttonEvadeSkill;
	[HideInInspector]
	public bool rewardReceivedFromServer = false;
	
	/// <summary>
	/// Parsed server reply to the clear request. ShowSelectRewardController reads its reward lists,
	/// so that method must not run before OnUpdateCharacter has stored a result.
	/// </summary>
	private StageResultModel resultModel;

	private GameObject playerInfo;
	private UIPanel stageEnter;
	private GameObject buttonStageClear;
	private GameObject buttonStageFail;
	private GameObject buttonAuto;
	private GameObject combo;
	private GameObject bossDeathTop;
	private GameObject bossDeathBottom;
	private GameObject bossEncounter;
	private GameObject topLeftOffset;
	private GameObject topRightOffset;
	private GameObject topOffset;
	private GameObject bottomRightOffset;
	private GameObject bottomLeftOffset;
	private GameObject characterBuff;
	private GameObject stageBuffList;
	private GameObject maoBuff;
	private ItemSlot hpSlot;
	private ItemSlot mpSlot;

	private GameObject tex_exCut;
	private UILabel label_score;
	private UILabel label_maxCombo;
	private UILabel label_currentCombo;
	private UILabel label_hitDamage;
	private UILabel label_attackDamage;
	private UILabel label_hitCount;
	
	private string playerInstanceId;
	private string bossInstanceId;
	/// <summary>
	/// Last combo value seen from ScoreManager. UpdateScoreInfo compares against it so the combo
	/// popup fires only on frames where the combo changes.
	/// </summary>
	private int currentCombo;
	/// <summary>
	/// Guard against sending the clear request twice. It is set when a request goes out and reset
	/// only on a network error, which lets the reconnect retry send it again.
	/// </summary>
	private bool goSelectRewarding;
	
	/// <summary>
	/// Set by UI_OnShowStageClear and UI_OnShowStageFail. GoSelectReward sends a request only when
	/// this is NORMAL.
	/// </summary>
	private StageData.StageType stageType;
	private Transform cameraTr;
	private UISoundController soundController;

	private bool didEnterBackground;
	/// <summary>
	/// START while hideFilmScreen's tweens are running; onHideFilmScreen returns it to IDLE.
	/// UI_HideFilmScreen checks it so a second hide cannot start mid-tween.
	/// </summary>
	private HideFilmState hideFilmState = HideFilmState.IDLE;
	public List<CaratSaleEventController> SaleEventList = new List<CaratSaleEventController>();
	/// <summary>
	/// Shared by the timer, skill-slot, analytics and stage-buff code. Each use sets Length to 0
	/// first, so a caller must read its result with ToString before any other method uses the
	/// builder.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	public bool maoSupportActivated { get; set; }
	/// <summary>
	/// These names must match the clicked GameObject names exactly. OnClickButtonEvent parses
	/// _go.name into this enum with Enum.Parse, which throws ArgumentException for any name not
	/// listed.
	/// </summary>
	public enum ButtonType
	{
		Button_DefaultAttack,
		Button_Skill_1,
		Button_Skill_2,
		Button_Skill_3,
		Button_Skill_4,
		Button_Skill_SuperAwaken,
		Button_ExSkill,
		Button_EvadeSkill,
		Button_DashSkill,
		Button_StageClear,
		Button_GoSelectReward,
		Button_Pause
	}
    /// <summary>
    /// The first three members take the implicit values 0, 1 and 2, so RAGE (1) comes before
    /// BEFORE_RAGE (2) numerically. TOWER_ANGRY is pinned to 100.
    /// </summary>
    public enum BossPhase
    {
        ANGRY,
        RAGE,
        BEFORE_RAGE,
        TOWER_ANGRY = 100,
    }
	private enum HideFilmState
	{
		IDLE,
		START
	}
	/// <summary>
	/// Outside a stage this only hides the in-game UI root and returns. Inside a stage it runs
	/// every lookup below, and any object that is used right away (StageEnter, both item slots, the
	/// auto toggle, the camera tag) throws if it is missing from the scene. It also reads
	/// StageManager's current stage ID, type and difficulty, so those must already be set.
	/// </summary>
	public override void Init()
	{
		if(isStage)
		{
			ingameUIController.SetActive(isStage);
		}else
		{
			if(ingameUIController)
			{
				ingameUIController.SetActive(isStage);
			}
			return;
		}

		stageEnter = GameObject.Find("StageEnter").GetComponent<UIPanel>();
		playerInfo = GameObject.Find("InGamePlayerInfo");
		combo = GameObject.Find("Combo");
		buttonStageClear = GameObject.Find("Button_StageClear");
		buttonAuto = GameObject.Find("Toggle_Auto");
		bossDeathTop = GameObject.Find("Ani_BossDeath_Top");
		bossDeathBottom = GameObject.Find("Ani_BossDeath_Bottom");
		bossEncounter = GameObject.Find("BossEncounter");
		topLeftOffset = GameObject.Find("TopLeftOffset");
		topRightOffset = GameObject.Find("TopRightOffset");
		topOffset = GameObject.Find("TopOffset");
		bottomRightOffset = GameObject.Find("BottomRightOffset");
		bottomLeftOffset = GameObject.Find("BottomLeftOffset");
		characterBuff = GameObject.Find("CharacterBuff");
		stageBuffList = GameObject.Find("StageBuffList");
		maoBuff = GameObject.Find("MaoBuff");
		hpSlot = GameObject.Find("ItemSlot_0").GetComponent<ItemSlot>();
		mpSlot = GameObject.Find("ItemSlot_1").GetComponent<ItemSlot>();

		// Both potion slots start hidden. UI_SetPotionSlot reveals them once the inventory manager
		// reports slot data.
		hpSlot.gameObject.SetActive(false);
		mpSlot.gameObject.SetActive(false);

		// OnCheckAutoPlayState now runs on every value change of the toggle, including changes
		// made through UI_ToggleAutoPlayer.
		EventDelegate.Add(buttonAuto.GetComponent<UIToggle>().onChange, OnCheckAutoPlayState);

		stageEnter.gameObject.SetActive(false);
		buttonStageClear.SetActive(false);
		bossEncounter.SetActive(false);
		characterBuff.SetActive(false);
		stageBuffList.SetActive(false);

		// Elite status comes only from the stage ID containing the substring "ELITE". When it
		// does, the ID is also saved to player prefs under "SelectedEliteStageId".
		SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage = SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID.Contains("ELITE");
		
		if(SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage) {
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("SelectedEliteStageId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
		}

		// The MaoBuff icon and maoSupportActivated turn on only for normal, non-daily stages on an
		// account with isUsingMaoSupport set. Every other case turns both off.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL && !StaticFunctions.IsDailyStage(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID) && SingletonMonoBehaviour<AccountManager>.Instance.isUsingMaoSupport)
		{
			maoBuff.SetActive(true);
			maoSupportActivated = true;
		}
		else
		{
			maoBuff.SetActive(false);
			maoSupportActivated = false;
		}


		// The auto toggle's sprites follow the auto-play difficulty for this stage: EASY, NORMAL
		// and HARD each pick a normal and a selected sprite. The normal sprite is also written to
		// the UIButton, when one exists, so its state changes return to the same look.
		if(buttonAuto.activeSelf) {
			UISprite backgroundAutoSprite = GameObject.Find("Background_Auto").GetComponent<UISprite>();
			UISprite checkMarkAutoSprite = GameObject.Find("Checkmark_Auto").GetComponent<UISprite>();
			PlayerManager.AutoDifficulty currentAutoDifficulty = SingletonMonoBehaviour<PlayerManager>.Instance.AutoPlayDifficulty(
					SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
					SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty,
					SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType
					);
			string backGroundNormalSprite = string.Empty;
			string backGroundActiveSprite = string.Empty;
			
			if(currentAutoDifficulty == PlayerManager.AutoDifficulty.EASY) {
                backGroundNormalSprite = "button_auto_green";
                backGroundActiveSprite = "button_auto_green_selected";
			} else if (currentAutoDifficulty == PlayerManager.AutoDifficulty.NORMAL) {
				backGroundNormalSprite = "button_auto_blue";
				backGroundActiveSprite = "button_auto_blue_selected";
			} else if (currentAutoDifficulty == PlayerManager.AutoDifficulty.HARD) {
				backGroundNormalSprite = "button_red";
				backGroundActiveSprite = "button_auto_red_selected";
			}
			
			backgroundAutoSprite.spriteName = backGroundNormalSprite;
			checkMarkAutoSprite.spriteName = backGroundActiveSprite;
			if(buttonAuto.gameObject.GetComponent<UIButton>() != null)
			{
				buttonAuto.gameObject.GetComponent<UIButton>().normalSprite = backGroundNormalSprite;
			}
		}
			
		// Collapses both film bars to zero width. UI_ShowFilmScreen plays its opening tween only
		// while the top bar's scale differs from Vector3.one.
		bossDeathTop.transform.localScale = new Vector3(0f, 1f, 1f);
		bossDeathBottom.transform.localScale = new Vector3(0f, 1f, 1f);
		
		player = GameObject.FindGameObjectWithTag("Player");

		// joystick stays null when nothing carries the stick tag. OnClickSkillButtonEvent and
		// UI_OnUseExSkill then fall back to padDir for direction.
		GameObject lstick = GameObject.FindGameObjectWithTag(joystickMethod);
		if (lstick)
		{
			joystick = lstick.GetComponent<UIJoystick>();
		}

		// Score labels and skill slots are bound here, before Update and the button handlers start
		// reading them.
		InitScoreInfo();
		SetSkillSlot();

		// Potion slot data is requested only for stage types outside this list. For team arena,
		// tower trial, guild tower, world raid and guild war, the HP and MP backgrounds are hidden
		// instead, and hpSlot and mpSlot stay inactive.
		if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.TEAM_ARENA && 
		   SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.TOWER_TRIAL && 
		   SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_TOWER &&
		   SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.WORLD_RAID &&
		   SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_WAR) {
			UI_RequestPotionSlots();
		}else {
			GameObject HpInfo = GameObject.Find("Bg_hp");
			HpInfo.SetActive(false);
			GameObject MpInfo = GameObject.Find("Bg_mp");
			MpInfo.SetActive(false);
		}

		// If no object carries this tag, .transform on the null result throws.
		// GetWorldDirectionFromPad needs cameraTr to turn pad input into camera-relative
		// directions.
		cameraTr = GameObject.FindGameObjectWithTag("CameraController").transform;
		TempTimer.SetActive(false);

		// The UISoundController on this object is shared. It is preset to the boss-encounter clip
		// here, but the click handlers reassign prefabName to the click sound before each Play,
		// and ShowBossEncounter calls Play without setting prefabName again.
		soundController = this.gameObject.GetComponent<UISoundController>();
		if(soundController == null)
		{
			soundController = this.gameObject.AddComponent<UISoundController>();
		}
		soundController.prefabName = "Sound/Prefab/UI/System_BossEncounter";
	}
	
	/// <summary>
	/// Greys out the super-awaken slot so it only becomes tappable once
	/// SetSuperAwakenSkillSlotEnable runs. The timer appears only when the current stage is a
	/// StageController with time-attack mode on.
	/// </summary>
	private void Start()
	{
		//Check Ex Skill Usable
		UI_OnSetExSkillState(false);
		SetSuperAwakenSkillSlotDisable();

		StageController mController = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as StageController;
		if(mController != null &&
		   mController.UseTimeAttackMode) {
			TempTimer.SetActive(true);
		}

		GaugeField.GetComponent<GaugeHpController>().Init();
		// With auto-start on, the auto-start button is turned on for normal stages and turned off
		// for every other stage type.
		if(SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart) {
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
				AutoStart.TurnOn();
			else
				AutoStart.TurnOff();
		}
	}
	
	/// <summary>
	/// Re-applies padDir through the joystick path each frame, so a held stick keeps issuing Run
	/// even when no new move message arrives. It then refreshes the score labels and the timer
	/// text.
	/// </summary>
	private void Update()
	{
		if(!SingletonMonoBehaviour<UIInGameManager>.Instance.isStage)
			return;
		
		this.OnMove (padDir, joystickMethod);
		
		UpdateScoreInfo();
		Label_Timer.text = UI_GetTimeAttackRemainTime();
	}

	/// <summary>
	/// Formats TimeRemain as minutes and seconds with one decimal, padding seconds below 10 with a
	/// leading zero. For example, 75.34 gives 75.34 % 60 = 15.34, shown as "15.3", with minutes
	/// floor(1.2557) = 1, so the result is "1:15.3"; 65.2 gives 5.2, padded to "05.2", so "1:05.2".
	/// It returns null when the current stage is not a StageController. Under 10 seconds it also
	/// triggers the per-second warning pulse.
	/// </summary>
	public string UI_GetTimeAttackRemainTime()
	{
		string TimeAttackRemainTime = null;
		StageController mController = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as StageController;
		
		if(mController) {
			float SecRemainTime = mController.TimeRemain % 60;
			float MinRemainTime = mController.TimeRemain / 60;
			int CalcMinRemainTime = Mathf.FloorToInt(MinRemainTime);

			string CalcSecRemainTime;
			if(SecRemainTime < 10f) {
				builder.Length = 0;
				builder.Append("0");
				builder.Append(SecRemainTime.ToString("f1"));
				CalcSecRemainTime = builder.ToString();
			} else {
				CalcSecRemainTime = SecRemainTime.ToString("f1");
			}

			if(SecRemainTime < 0f) {
				TimeAttackRemainTime = "0:00.0";
			}
			builder.Length = 0;
			builder.Append(CalcMinRemainTime.ToString());
			builder.Append(":");
			builder.Append(CalcSecRemainTime);
			TimeAttackRemainTime = builder.ToString();

			if(mController.TimeRemain < 10f) {
				lowTimeWarningEffect(mController.TimeRemain);
			}
		}

		return TimeAttackRemainTime;
	}

	/// <summary>
	/// Fires once per whole-second boundary: int(time) and int(time + deltaTime) differ only when a
	/// boundary lies between them. For example, time 4.98 with deltaTime 0.03 gives 4 and 5. On
	/// that frame the label turns red at double scale and tweens back to normal size over 0.1 s.
	/// </summary>
	private void lowTimeWarningEffect(float time)
	{
		int IntTime = (int)time;
		int nextIntTime = (int)(time + Time.deltaTime);

		if(IntTime != nextIntTime) {
			Label_Timer.color = new Color(1f, 0.09f, 0.23f);
			Label_Timer.transform.localScale = Vector3.one * 2f;
			TweenScale.Begin(Label_Timer.gameObject, 0.1f, Vector3.one);
		}
	}
	
	/// <summary>
	/// Shakes the timer's parent and flashes every child sprite and the label green. After a 0.2 s
	/// delay, sprites tween back to white and the label to (0, 0.79, 1), each over 0.1 s.
	/// </summary>
	public void TimeAttackAddEffect() {
		GameObject ParentObj = Label_Timer.transform.parent.gameObject;
		iTween.ShakePosition(ParentObj, Vector3.one * 0.05f, 0.2f);
		
		UISprite[] sprites = Label_Timer.transform.parent.gameObject.GetComponentsInChildren<UISprite>();
		foreach(var sprite in sprites) {
			sprite.color = new Color(0f, 1f, 0.3f);
			TweenColor tweenColor = TweenColor.Begin(sprite.gameObject, 0.1f, Color.white);
			tweenColor.delay = 0.2f;
		}
		
		Label_Timer.color = new Color(0f, 1f, 0.3f);
		TweenColor tweenColor2 = TweenColor.Begin(Label_Timer.gameObject, 0.1f, new Color(0.0f, 0.79f, 1f));
		tweenColor2.delay = 0.2f;

	}

	/// <summary>
	/// The score labels are bound only when "Label_Score_Score" exists. In that case the other five
	/// objects must exist too, since GetComponent is called on each without a check.
	/// </summary>
	private void InitScoreInfo()
	{
		GameObject score = GameObject.Find ("Label_Score_Score");
		GameObject hit = GameObject.Find ("Label_Score_HitDamage");
		GameObject cur = GameObject.Find ("Label_Score_CurrentCombo");
		GameObject max = GameObject.Find ("Label_Score_MaxCombo");
		GameObject atk = GameObject.Find ("Label_Score_AttackDamage");
		GameObject cnt = GameObject.Find ("Label_Score_HitCount");
		if (score) {
			label_score = score.GetComponent<UILabel>();
			label_hitDamage = hit.GetComponent<UILabel>();
			label_currentCombo = cur.GetComponent<UILabel>();
			label_maxCombo = max.GetComponent<UILabel>();
			label_attackDamage = atk.GetComponent<UILabel>();
			label_hitCount = cnt.GetComponent<UILabel>();
		}
	}

	/// <summary>
	/// Each label is null-checked, so unbound labels are simply skipped. The combo popup is
	/// suppressed in guild tower and world raid, but currentCombo is still updated there, so
	/// leaving those modes never replays an old combo.
	/// </summary>
	private void UpdateScoreInfo()
	{
		if (label_score) {
			label_score.text = "Score: " + ScoreManager.Instance.score;
		}
		if (label_maxCombo) {
			label_maxCombo.text = "MaxCombo: " + ScoreManager.Instance.maxCombo;
		}
		if (label_attackDamage) {
			label_attackDamage.text = "AtkDamage: " + ScoreManager.Instance.attackDamage;
		}
		if (currentCombo != ScoreManager.Instance.currentCombo) {
			if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_TOWER &&
			   SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.WORLD_RAID) {
				OnShowCurrentCombo(ScoreManager.Instance.currentCombo);
			}
			currentCombo = ScoreManager.Instance.currentCombo;
		}
		if (label_currentCombo) {
			label_currentCombo.text = "CurrCombo: " + ScoreManager.Instance.currentCombo;
		}
		if (label_hitDamage) {
			label_hitDamage.text = "HitDamage: " + ScoreManager.Instance.hitDamage;
		}
		if (label_hitCount) {
			label_hitCount.text = "HitCount: " + ScoreManager.Instance.hitCount;
		}
	}

	/// <summary>
	/// Message-based entry point. It unboxes "direction" as a Vector2, which throws if the payload
	/// holds another type, then forwards both values to the main overload.
	/// </summary>
	private void OnMove(MessageData data)
	{
		Vector2 inputDirc = (Vector2) data.Get("direction");
		string type = data.Get("type") as string;
		this.OnMove(inputDirc, type);
	}

	/// <summary>
	/// Commands are sent only inside a stage, with the controller enabled and a player found. Any
	/// non-zero direction sends Run; releasing the stick sends Stand. In auto-play, Stand is
	/// withheld and only Run is forwarded. The auto-play block below runs even when those
	/// conditions fail: moving pauses the auto player and stopping resumes it, and since Update
	/// calls this every frame, ToggleAutoPlayer is called every frame during auto-play.
	/// </summary>
	private void OnMove(Vector2 inputDirc, string type)
	{
		if(isStage && enablePlayerController && player != null)
		{
			this.dirc = inputDirc.ToVector3XZ().normalized;
			
			string command = "Stand";
			
			if(type == joystickMethod){
				padDir = inputDirc;
			}
			
			if (this.dirc.magnitude > 0){
				this.isMoving = true;
				command =  "Run";
			} else if (this.isMoving) {
				this.isMoving = false;
				command = "Stand";
			}
			if(!isAutoPlay || command != "Stand")
				player.GetComponent<ActionCommandController>().HandleCommand(command, GetWorldDirectionFromPad(inputDirc));
		}
		if(isAutoPlay) {
			if(isMoving) {
				PlayerManager.Instance.ToggleAutoPlayer(false);
			}else {
				PlayerManager.Instance.ToggleAutoPlayer(true);
			}
			
		}
	}

	/// <summary>
	/// Hides the clear screen and builds the reward picker from the last server result. resultModel
	/// must already be set by OnUpdateCharacter, or this dereferences null.
	/// </summary>
	public void ShowSelectRewardController()
	{
		clearController.gameObject.SetActive(false);
		selectRewardController.Init(resultModel.rewardItemIdList, resultModel.overflowItemIdList);
	}

	/// <summary>
	/// Only NORMAL stages send anything here, and the goSelectRewarding guard blocks repeat sends
	/// until a network error resets it. Elite stages post to the elite finish endpoint and all
	/// others to the character update endpoint; both payloads have identical keys and both replies
	/// go to OnUpdateCharacter. The cast below yields null, and then throws, if the current stage
	/// is not a StageController.
	/// </summary>
	public void GoSelectReward(){
		if(stageType == StageData.StageType.NORMAL)
		{
			if (goSelectRewarding)
				return;

			goSelectRewarding = true;

			PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo (Lobby.Inventory.PetInventoryController.PetEquipType.NORMAL);
			PlayerManager.PowerInfo inStagePowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo();

			if((SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as StageController).IsEliteStage) {
				MessageData elite = MessageData.Data(new object[] {
					"Clear", true,
					"Exp", ScoreManager.Instance.primitiveExp,
					"Gold", ScoreManager.Instance.rawGold,
					"Power", powerInfo.Power,
					"StageId", StageManager.Instance.CurrentStageID,
					"StageDifficulty", (int)StageManager.Instance.CurrentDifficulty,
					"ItemList", ItemManager.Instance.GetAcquiredItemsToServer(),
					"UsedItemList", ItemManager.Instance.GetComsumedItemsToServer(),
					"NormalDropItemList", SingletonMonoBehaviour<PlayerManager>.Instance.normalDropList,
					"ChampionDropItemList", SingletonMonoBehaviour<PlayerManager>.Instance.champDropList,
					"BossDropItemList", SingletonMonoBehaviour<PlayerManager>.Instance.bossDropList,
					"EpbossDropItemList", SingletonMonoBehaviour<PlayerManager>.Instance.epBossDropList,
					"PowerInfo", powerInfo,
					"InStagePowerInfo", inStagePowerInfo,
					"MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
					"Level", SingletonMonoBehaviour<PlayerManager>.Instance.level,
					"BattleReport", BattleManager.Instance.GetBattleReport()
				});
				
				NetworkManager.Instance.RequestAuto("Stage/Elite/Finish",
				                                    elite,
				                                    OnUpdateCharacter,
				                                    OnUpdateCharacterError);
			} else {
				MessageData m = MessageData.Data(new object[]{
					"Clear", true,
					"Exp", ScoreManager.Instance.primitiveExp,
					"Gold", ScoreManager.Instance.rawGold,
					"Power", powerInfo.Power,
					"StageId", StageManager.Instance.CurrentStageID,
					"StageDifficulty", (int)StageManager.Instance.CurrentDifficulty,
					"ItemList", ItemManager.Instance.GetAcquiredItemsToServer(),
					"UsedItemList", ItemManager.Instance.GetComsumedItemsToServer(),
					"NormalDropItemList", SingletonMonoBehaviour<PlayerManager>.Instance.normalDropList,
					"ChampionDropItemList", SingletonMonoBehaviour<PlayerManager>.Instance.champDropList,
					"BossDropItemList", SingletonMonoBehaviour<PlayerManager>.Instance.bossDropList,
					"EpbossDropItemList", SingletonMonoBehaviour<PlayerManager>.Instance.epBossDropList,
					"PowerInfo", powerInfo,
					"InStagePowerInfo", inStagePowerInfo,
					"MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
					"Level", SingletonMonoBehaviour<PlayerManager>.Instance.level,
					"BattleReport", BattleManager.Instance.GetBattleReport()
				});
				
				NetworkManager.Instance.RequestAuto ("Player/Character/Update",
				                                     m,
				                                     OnUpdateCharacter,
				                                     OnUpdateCharacterError);
			}
		}
		else if(stageType == StageData.StageType.ARENA)
		{

		}
	}

	/// <summary>
	/// Routes a click by the button's object name. Skill buttons use their SkillButtonController
	/// index, and the super-awaken button always uses index 5. The clear button plays the click
	/// sound, runs OnClear, then deactivates itself so it cannot fire twice. Pause opens the pause
	/// popup. ExSkill, EvadeSkill and GoSelectReward names parse but match no case, so they do
	/// nothing here.
	/// </summary>
	public void OnClickButtonEvent(GameObject _go)
	{
		switch((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name)) {
		case ButtonType.Button_DefaultAttack:
		case ButtonType.Button_Skill_1:
		case ButtonType.Button_Skill_2:
		case ButtonType.Button_Skill_3:
		case ButtonType.Button_Skill_4:
		case ButtonType.Button_DashSkill:
			OnClickSkillButtonEvent(_go.GetComponent<SkillButtonController>().index);
			break;
		case ButtonType.Button_Skill_SuperAwaken:
			OnClickSkillButtonEvent(5);
			break;
		case ButtonType.Button_StageClear:
			if(!base.gameObject.GetComponent<UISoundController>())
				base.gameObject.AddComponent<UISoundController>();
			
			base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
			base.gameObject.GetComponent<UISoundController>().Play();

			OnClear();
			_go.SetActive(false);
			break;
		case ButtonType.Button_Pause:
			if(!base.gameObject.GetComponent<UISoundController>())
				base.gameObject.AddComponent<UISoundController>();
			
			base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
			base.gameObject.GetComponent<UISoundController>().Play();

			popupPause.Show();
			popupPause.Init();
			break;
		}
	}

	/// <summary>
	/// A network error clears the send guard and shows a reconnect notice whose callback retries
	/// GoSelectReward. Three specific server error codes send the player straight to the lobby.
	/// Both paths return true to mark the error as handled; any other code returns false, leaving
	/// it unhandled here.
	/// </summary>
	private bool OnUpdateCharacterError(GeneralErrorModel errorModel)
	{
		if(errorModel.ErrorCode == WWWNetworkConnector.ERROR_NETWORK) {
			goSelectRewarding = false;
			reconnectPopupShown = true;
			PopupNotice.Open (PopupNotice.type.Reconnect,
			                  () => {
				reconnectPopupShown = false;
				GoSelectReward();
				});
			return true;
		} else if (errorModel.ErrorCode == 20032 ||
					errorModel.ErrorCode == 20034 ||
					errorModel.ErrorCode == 20501) {
			SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the clear response. The support-ticket count is read before the inventory update so
	/// the difference afterward can be detected. lastTodayStage is parsed from the "yyyyMMddHHmmss"
	/// format, so a malformed string throws FormatException; timezoneRawOffset is then added as
	/// milliseconds. The pet, pet-ticket and meteor lists are applied only when the response
	/// includes them.
	/// </summary>
	private void OnUpdateCharacter(string response)
	{
		rewardReceivedFromServer = true;
		StageResultModel m = JsonMapper.ToObject<StageResultModel>(response);
		
		resultModel = m;
		
		string stageId = StageManager.Instance.CurrentStageID;

		int currentMaoSupportTicketCount = InventoryManager.Instance.GetAccountKeyOrTicketCount(StaticData.Constants.ITEM_MAO_SUPPORT_TICKET);
		
		AccountManager.Instance.UpdateAccountLevel(m.accountModel);

		AccountManager.Instance.Cash = m.accountModel.cash;
		AccountManager.Instance.todayStageCount = m.accountModel.todayStageCount;
		AccountManager.Instance.lastTodayStage = System.DateTime.ParseExact(m.accountModel.lastTodayStage, "yyyyMMddHHmmss", null).AddMilliseconds(AccountManager.Instance.timezoneRawOffset);
		AccountManager.Instance.enableTodayStage = m.accountModel.enableTodayStage;
		
		PlayerManager.Instance.UpdateAll(m.updatedCharacterInfo);
		InventoryManager.Instance.UpdateInventory(m.updatedCharacterInfo.inventorySlotSize, m.updatedCharacterInfo.socketCount, m.updatedCharacterInfo.inventorySocketSlotSize, m.updatedCharacterInfo.inventory, m.updatedCharacterInfo.itemSlots);
		InventoryManager.Instance.UpdateInventory(StaticData.ItemData.InventoryTabType.STAGE_BUFF_TAB, m.updatedCharacterInfo.inventory);
		if (m.accountModel.petList != null)
			InventoryManager.Instance.UpdateInventory (m.accountModel.petList);
		if (m.accountModel.petTicketList != null)
			InventoryManager.Instance.UpdateInventory (m.accountModel.petTicketList);
		if (m.accountModel.meteorList != null)
			InventoryManager.Instance.UpdateInventory (m.accountModel.meteorList);

		int afterMaoSupportTicketCount = InventoryManager.Instance.GetAccountKeyOrTicketCount(StaticData.Constants.ITEM_MAO_SUPPORT_TICKET);

		// If the ticket count grew, an acquisition message shows the gain; for example, going from
		// 2 to 3 reports 1 acquired. Otherwise, when any ticket is held and this is a normal,
		// non-elite, non-daily stage, the ticket is listed as an overflow item instead.
		if(afterMaoSupportTicketCount > currentMaoSupportTicketCount)
		{
			var item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MAO_SUPPORT_TICKET];
			var msg = StaticFunctions.GetAcquiredItemMessage(item, item.Grade, 0, currentMaoSupportTicketCount, afterMaoSupportTicketCount - currentMaoSupportTicketCount);
			SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(msg);
			StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage(0));

		}
		else if(afterMaoSupportTicketCount > 0 &&
		        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL &&
		        !SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage && 
		        !StaticFunctions.IsDailyStage(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID))
		{
			var item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[StaticData.Constants.ITEM_MAO_SUPPORT_TICKET];
			var overFlowInfo = new List<string>();
			overFlowInfo.Add(item.Id);
			UISystemMessage.UI_OnSetOverflowItemList("Root Panel", overFlowInfo);
			SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), item.Name.Localize()));
		}

		// Stage buffs are reset and the acquired and consumed item containers cleared only after
		// the server has accepted the payload that was built from them.
		PlayerManager.Instance.InitStageBuff();
		
		ItemManager.Instance.ClearItemContainers();

		// Elite stages show the elite reward panel. A normal stage whose response has no reward
		// list returns to the lobby with the stage ID. Otherwise the normal clear screen stays up,
		// and the reward picker can read resultModel later.
		if(StageManager.Instance.IsSelectEliteStage) {
			EliteStageClearController.OnSetClearReward(resultModel.rewardItemIdList);
		}else if(m.rewardItemIdList == null) {
			SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY, StageManager.Instance.CurrentStageID);
		}
		
		GoogleAnalytics.Instance.SetPlayerCustomDimension();
		// Builds the analytics page path "/Stage/" + stage ID + "_" + the difficulty's ToString +
		// "/Clear".
		builder.Length = 0;
		builder.Append("/Stage/");
		builder.Append(stageId);
		builder.Append("_");
		builder.Append(StageManager.Instance.CurrentDifficulty);
		builder.Append("/Clear");
		GoogleAnalytics.Instance.analytics.TrackPageView(builder.ToString());

		GooglePlayManager.Instance.OnStageClear(PlayerManager.Instance.StageLicenseDic);
		
		// Mission Update
		if (StaticFunctions.IsDailyStage(stageId)) 
		{
			int gainExp;
			int needExp;
			int maxExp;
			int curLvIndex;
			
			if(PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.MAXIMUM_LEVEL)
			{
				gainExp = AccountManager.Instance.exp - AccountManager.Instance.prevExp;	
				
				maxExp = SingletonMonoBehaviour<StaticDataManager>.Instance.expTable.ExpTableList[StaticData.Constants.MAXIMUM_LEVEL - 2] - PlayerManager.Instance.prevExp;
				if(maxExp > 0 && PlayerManager.Instance.prevExp != 0)
				{
					gainExp += maxExp;
				}
				
				curLvIndex = AccountManager.Instance.level - 2 <= 0 ? 0 : AccountManager.Instance.level - 2;
				needExp = SingletonMonoBehaviour<StaticDataManager>.Instance.accountExpTable.ExpTableList[curLvIndex];
				
			}else
			{
				gainExp = m.updatedCharacterInfo.exp - PlayerManager.Instance.prevExp;
				
				curLvIndex = PlayerManager.Instance.level - 2 <= 0 ? 0 : PlayerManager.Instance.level - 2;
				needExp = SingletonMonoBehaviour<StaticDataManager>.Instance.expTable.ExpTableList[curLvIndex];
			}
			
			if(needExp <= 0)
			{
				needExp = 0;
			}
			// A negative gain gets needExp added back. For example, prevExp 900, new EXP 100 and
			// needExp 1000 give -800 + 1000 = 200.
			if(gainExp < 0)
			{
				gainExp += needExp;
			}
			PlayerManager.Instance.UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType.ExpGain, gainExp);
			PlayerManager.Instance.UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType.MonsterKill, 0);
			PlayerManager.Instance.UpdateDailyQuestList(UIStruct.ConditionType.DailyStage);
		}
		else 
		{
			// Every non-daily clear reports StageClear with the score key factor, MonsterKill with
			// 0, and both elite clear conditions with 1, whether or not the stage is elite.
			PlayerManager.Instance.UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType.StageClear, ScoreManager.Instance.keyFactor);
			PlayerManager.Instance.UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType.MonsterKill, 0);
			PlayerManager.Instance.UpdateAwakeningMissionList (AwakenMission.Condition.ConditionType.EliteStageClear, 1);
			PlayerManager.Instance.UpdateAwakeningMissionList (AwakenMission.Condition.ConditionType.EliteStageClearCount, 1);
			
			int gainExp;
			int needExp;
			int maxExp;
			int curLvIndex;
			
			if(PlayerManager.Instance.currentCharacterInfo.level >= StaticData.Constants.MAXIMUM_LEVEL)
			{
				gainExp = AccountManager.Instance.exp - AccountManager.Instance.prevExp;	
				
				maxExp = SingletonMonoBehaviour<StaticDataManager>.Instance.expTable.ExpTableList[StaticData.Constants.MAXIMUM_LEVEL - 2] - PlayerManager.Instance.prevExp;
				if(maxExp > 0 && PlayerManager.Instance.prevExp != 0)
				{
					gainExp += maxExp;
				}
				
				curLvIndex = AccountManager.Instance.level - 2 <= 0 ? 0 : AccountManager.Instance.level - 2;
				needExp = SingletonMonoBehaviour<StaticDataManager>.Instance.accountExpTable.ExpTableList[curLvIndex];
				
			}else
			{
				gainExp = m.updatedCharacterInfo.exp - PlayerManager.Instance.prevExp;
				
				curLvIndex = PlayerManager.Instance.level - 2 <= 0 ? 0 : PlayerManager.Instance.level - 2;
				needExp = SingletonMonoBehaviour<StaticDataManager>.Instance.expTable.ExpTableList[curLvIndex];
			}
			
			if(needExp <= 0)
			{
				needExp = 0;
			}
			if(gainExp < 0)
			{
				gainExp += needExp;
			}
			PlayerManager.Instance.UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType.ExpGain, gainExp);
			PlayerManager.Instance.UpdateDailyQuestList(UIStruct.ConditionType.StageClear);
		}
	}
	
	/// <summary>
	/// Opens the elite or normal clear screen, then always sends the stage result through
	/// GoSelectReward.
	/// </summary>
	public void OnClear()
	{
		if(StageManager.Instance.IsSelectEliteStage) {
			EliteStageClearController.Init(StageManager.Instance.IsCleared(), StageManager.Instance.CurrentStageID);
		}else {
			clearController.Init(StageManager.Instance.CurrentStageID);
		}
		GoSelectReward ();
	}
	
	/// <summary>
	/// Slot 0 always gets the base class name followed by "_NormalAttack". Slot 5 is shown only for
	/// super-awakened characters and is filled from equipped skill 4 only when exactly five skills
	/// are equipped. Every other slot uses equipped[index - 1], where index comes from the slot's
	/// controller rather than the loop position; an index past the equipped count throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void SetSkillSlot()
	{
		List<string> skillSlotList = PlayerManager.Instance.currentCharacterInfo.skillContainer.skillSlotList;
		
		for (int i = 0, count = this.skillSlotList.Count; i < count; i++)
		{
			if(i == 0)
			{
				CharInfo charInfo = PlayerManager.Instance.currentCharacterInfo;
				builder.Length = 0;
				builder.Append(charInfo.classData.GetBaseClassTypeName().ToString());
				builder.Append("_NormalAttack");
				this.skillSlotList[i].OnSetData(builder.ToString(), default(ClassData.Status));
			}
			else if(i == 5)
			{
				this.skillSlotList[i].gameObject.SetActive(PlayerManager.Instance.currentCharacterInfo.isSuperAwakened);
				if(skillSlotList.Count == 5) {
					this.skillSlotList[i].OnSetData(skillSlotList[4], default(ClassData.Status));
				}
			} else
			{
				this.skillSlotList[i].OnSetData(skillSlotList[this.skillSlotList[i].index - 1], default(ClassData.Status));
			}
		}
	}

	/// <summary>
	/// Same slot mapping as the parameterless overload, except that only the slots other than 0 and
	/// 5 receive the given status; those two still get the default status.
	/// </summary>
	public void SetSkillSlot(StaticData.ClassData.Status status)
	{
		List<string> skillSlotList = PlayerManager.Instance.currentCharacterInfo.skillContainer.skillSlotList;
		
		for (int i = 0, count = this.skillSlotList.Count; i < count; i++)
		{
			if(i == 0)
			{
				CharInfo charInfo = PlayerManager.Instance.currentCharacterInfo;
				builder.Length = 0;
				builder.Append(charInfo.classData.GetBaseClassTypeName().ToString());
				builder.Append("_NormalAttack");
				this.skillSlotList[i].OnSetData(builder.ToString(), default(ClassData.Status));
			}
			else if(i == 5)
			{
				this.skillSlotList[i].gameObject.SetActive(PlayerManager.Instance.currentCharacterInfo.isSuperAwakened);
				if(skillSlotList.Count == 5) {
					this.skillSlotList[i].OnSetData(skillSlotList[4], default(StaticData.ClassData.Status));
				}
			} else
			{
				this.skillSlotList[i].OnSetData(skillSlotList[this.skillSlotList[i].index - 1], status);
			}
		}
	}
	
	/// <summary>
	/// Resolves the skill name. The dash index reads the skill name from the "Button_DashSkill"
	/// object, the escape index uses the evade controller's default escape ID, index 0 is the
	/// normal attack, and any other index uses equipped skill index - 1. If the dash button or
	/// evade controller is missing, skillName stays string.Empty and is still sent. Direction comes
	/// from the joystick's previous position, or padDir when there is no joystick, and is converted
	/// to world space.
	/// </summary>
	private void OnClickSkillButtonEvent(int index)
	{
		string skillName = string.Empty;
		
		if(index == StaticData.Constants.DASH_SKILL_INDEX) {
			GameObject dashSkillButton = GameObject.Find("Button_DashSkill");
			if(dashSkillButton != null) {
				skillName = dashSkillButton.GetComponent<SkillButtonController>().skillname;
			}
			
		} 
		else if(index == StaticData.Constants.EMERGENCYESCAPE_SKILL_INDEX) {
			if(buttonEvadeSkill != null) {
				skillName = buttonEvadeSkill.skillController.defaultEscapeId;
			}
		}
		else {
			skillName = index == 0 ? 
				StaticData.Constants.NORMAL_ATTACK : PlayerManager.Instance.GetSkill(index - 1);
		}
		
		Vector2 dirc = joystick == null ? padDir : joystick.prevPosition;
		
		player.QuietSendMessage(MessageConstants.HANDLE_COMMAND,
		                        MessageData.Data(new object[]{
			"command", skillName,
			"direction", GetWorldDirectionFromPad(dirc)
		}));
	}

	public void UI_OnSetPlayerInfo (PlayerController _playerController)
	{
		playerInfo.GetComponent<InGamePlayerInfoController>().OnSetPlayerInfo(_playerController);
	}
	
	//hp게이지 추가
	public void UI_OnAddHpGauge (string _index, string _type, float _max, float _current, string _npcName)
	{
		// Routes by _type. "Player" records its ID and updates both the info panel and the
		// floating gauge; "ArenaMate" gets only a floating gauge. "Boss_Enter" records the boss
		// ID, shows the large boss gauge with its name and plays the encounter effect except in
		// guild tower and world raid; "GuildWar_Opponent" does the same without the effect. Any
		// other type gets a floating gauge. The percent is current / max * 100, so 3000 of 12000
		// gives 25, and a zero max or current gives 0 with no division.
		if(_type == "Player"){
			playerInstanceId = _index;
			playerInfo.GetComponent<InGamePlayerInfoController>().OnUpdateHpGauge(_max, _current);
			GaugeField.GetComponent<GaugeHpController>().OnAddHpGauge(_index, _type, _max, _current);
		}
		else if(_type == "ArenaMate")
		{
			GaugeField.GetComponent<GaugeHpController>().OnAddHpGauge(_index, _type, _max, _current);
		}
		else if(_type == "Boss_Enter"){
			bossInstanceId = _index;
			float percent = _current == 0f || _max == 0f ? 0f : _current / _max * 100f;
			
			bossGauge.gameObject.SetActive(true);
			bossGauge.OnInitGaugeValue(percent);
			GameObject go = GameObject.Find("Label_BossName");
			if(go != null)
			{
				UILabel bossname = go.GetComponent<UILabel>();
				bossname.text = _npcName;
			}
			if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_TOWER &&
			   SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.WORLD_RAID) {
				ShowBossEncounter();
			}
			
		}
		else if(_type == "GuildWar_Opponent"){
			bossInstanceId = _index;
			float percent = _current == 0f || _max == 0f ? 0f : _current / _max * 100f;
			
			bossGauge.gameObject.SetActive(true);
			bossGauge.OnInitGaugeValue(percent);
			GameObject go = GameObject.Find("Label_BossName");
			if(go != null)
			{
				UILabel bossname = go.GetComponent<UILabel>();
				bossname.text = _npcName;
			}
			
		}
		else
		{
			GaugeField.GetComponent<GaugeHpController>().OnAddHpGauge(_index, _type, _max, _current);
		}
		
	}
	//hp게이지 삭제
	public void UI_OnRemoveHpGauge (string _index)
	{
		GaugeField.GetComponent<GaugeHpController>().OnRemoveHpGauge(_index);
	}
	//hp게이지 바꾸기
	public void UI_OnUpdateHpGaugePos (string _index, float _posx, float _posy)
	{
		// Positions are multiplied into a 1280x720 layout; for example, (0.5, 0.25) becomes (640,
		// 180).
		Vector3 gPos = new Vector3(_posx * 1280f, _posy * 720f, 0f);
		GaugeField.GetComponent<GaugeHpController>().OnUpdateHpGaugePos(_index, gPos);
	}
	//hp게이지 값 수정
	public void UI_OnUpdateHpGaugeValue (string _index, float _max, float _current)
	{
		// Only the boss's ID drives the large gauge. At zero or negative HP it is hidden, except
		// in world raid where it stays up. Otherwise it receives the percent and the 0–1 ratio.
		// Before any boss enters, bossInstanceId is null and no string ID matches it.
		if(_index == bossInstanceId)
		{
			if(_current <= 0)
			{
				if(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.WORLD_RAID) {
					bossGauge.gameObject.SetActive (false);
				}
			}
			else
			{
				bossGauge.OnSetGaugeValue(_current / _max * 100f);
				bossGauge.bossGaugeEffect(_current / _max);
			}
		}
		
		GaugeField.GetComponent<GaugeHpController>().OnUpdateHpGaugeValue(_index, _max, _current);
		
		if(_index == playerInstanceId){
			playerInfo.GetComponent<InGamePlayerInfoController>().OnUpdateHpGauge(_max, _current);
		}
		
	}
	
	public void UI_OnUpdateMpGaugeValue (string _type, float _max, float _current)
	{
		// Only "Player" MP is displayed; other types are ignored.
		if(_type == "Player"){
			playerInfo.GetComponent<InGamePlayerInfoController>().OnUpdateMpGauge(_max, _current);
		}
		
	}
	public void UI_OnUpdateExpGaugeValue (float _max, float _current)
	{
		playerInfo.GetComponent<InGamePlayerInfoController>().OnUpdateExpGauge(_max, _current);
	}
	
	public void UI_OnShowDamage (float _value, float _posx, float _posy, FloatingHeader.HeaderType damageType, FloatingHeader.DefType attackType)
	{
		// The damage value is truncated by the int cast, so 123.9 is shown as 123.
		Vector3 gPos = new Vector3(_posx * 1280f, _posy * 720f, 0f);
		GaugeField.GetComponent<GaugeHpController>().OnShowDamage((int)_value, gPos, damageType, attackType);
	}
	
	public void UI_OnShowExp (int _value, float _posx, float _posy)
	{
		Vector3 pos = new Vector3(_posx * 1280f, _posy * 720f, 0f);
		expField.Add(pos, _value, 1f);
	}
	
	public void UI_OnShowGold (int _value, float _posx, float _posy)
	{
		Vector3 pos = new Vector3(_posx * 1280f, _posy * 720f, 0f);
		goldField.Add(pos, _value, 1f);
	}

	public void UI_OnSetExSkillState (bool _isEnabled)
	{
	}
	
	public void UI_OnUseDashSkill()
	{
		OnClickSkillButtonEvent(StaticData.Constants.DASH_SKILL_INDEX);
	}

	/// <summary>
	/// Reads the ex skill from GetSkill(99) and returns early on null or "NONE". The ready effect
	/// is cleared before the command is sent. In auto-play the skill is aimed along the player's
	/// current facing; otherwise it follows the pad, converted to world space.
	/// </summary>
	public void UI_OnUseExSkill()
	{
		string skillName = PlayerManager.Instance.GetSkill(99);
		if(skillName == null || skillName == "NONE")
			return;
		Vector2 dirc = joystick == null ? padDir : joystick.prevPosition;
		SetExButtonEffect(false);
		if(isAutoPlay) {
			player.QuietSendMessage(MessageConstants.HANDLE_COMMAND,
			                        MessageData.Data(new object[]{
				"command", skillName,
				"direction",player.transform.forward
			}));
		} else {
			player.QuietSendMessage(MessageConstants.HANDLE_COMMAND,
			                        MessageData.Data(new object[]{
				"command", skillName,
				"direction", GetWorldDirectionFromPad(dirc)
			}));
		}
		
	}

	public void SetExButtonEffect(bool isActive)
	{
		exButtonReady.gameObject.SetActive(isActive);
	}

	public void SetEvadeButtonEffect(bool isActive)
	{
		evadeButtonEffect.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Activates the evade button and its effect, then starts HideEvadeObj to deactivate both after
	/// hideDelay seconds.
	/// </summary>
	public void UI_OnShowEventSkillButton(float hideDelay, float skillCoolTime)
	{
		buttonEvadeSkill.IsActiveButton = true;
		SetEvadeButtonEffect(true);
		StartCoroutine(HideEvadeObj(buttonEvadeSkill.gameObject, hideDelay));
	}
	
	/// <summary>
	/// Starts the evade cooldown, hides the effect, and fires the skill through the button's own
	/// index, which OnClickSkillButtonEvent resolves as the escape skill when it equals that
	/// constant.
	/// </summary>
	public void UI_OnUseEvadeSkill()
	{
		buttonEvadeSkill.SetEvadeSkillCooldown();
		SetEvadeButtonEffect(false);
		OnClickSkillButtonEvent(buttonEvadeSkill.index);
	}
	
	private IEnumerator HideEvadeObj(GameObject _obj, float delay)
	{
		if(!_obj.gameObject.GetComponent<SpecialButtonController>().IsActiveButton) {
			SingletonMonoBehaviour<UIInGameManager>.Instance.StopCoroutine("HideEvadeObj");
		}
		// After the delay, the button is marked inactive and the effect hidden, whether or not it
		// was used in the meantime.
		yield return new WaitForSeconds(delay);
		_obj.gameObject.GetComponent<SpecialButtonController>().IsActiveButton = false;
		SetEvadeButtonEffect(false);
	}
	
	private void OnShowCurrentCombo(int _currnetCombo)
	{
		combo.GetComponent<ComboController>().OnShowCombo(_currnetCombo);
	}
	
	public int UI_GetKillCount()
	{
		return ScoreManager.Instance.killCount;
	}
	
	/// <summary>
	/// Throws a NullReferenceException with an explicit message when the current stage is not a
	/// MonsterWaveController.
	/// </summary>
	public float UI_GetMonsterWaveRemainTime()
	{
		MonsterWaveController mController = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as MonsterWaveController;
		
		if(mController == null)
			throw new NullReferenceException("MonsterWaveController is NULL.");
		
		return mController.TotalWaveTime;
	}
	
	public void UI_OnGetStartCount(string text)
	{
	}

	public void UI_RequestPotionSlots() {
		InventoryManager.Instance.GetPotionSlotInfo();
	}

	/// <summary>
	/// Expects at least two entries: index 0 for HP and index 1 for MP. A slot is shown only when
	/// its entry is non-null, its UniqueId is not -1 and its StackCount is non-zero; only a shown
	/// slot gets its info updated.
	/// </summary>
	public void UI_SetPotionSlot(List<SlotData> list)
	{
		hpSlot.gameObject.SetActive (!(list[0] == null || list[0].UniqueId == -1 || list[0].StackCount == 0));
		if (hpSlot.gameObject.activeSelf) {
			hpSlot.SetItemSlotInfo (list [0]);
		}
		mpSlot.gameObject.SetActive (!(list[1] == null || list[1].UniqueId == -1 || list[1].StackCount == 0));
		if (mpSlot.gameObject.activeSelf) {
			mpSlot.SetItemSlotInfo (list[1]);
		}
	}

	public void OnUseItem(long itemId)
	{
		// Item use is refused once the stage has been cleared.
		if (isClear)
			return;

		InventoryManager.Instance.Use (itemId);
	}

	public void OnResetPotionSlot()
	{
		hpSlot.ResetCooldown();
		mpSlot.ResetCooldown();
	}
	
	public void UI_OnGetMainQuestInfo(Stage.Quest.UIStruct.QuestInfo data)
	{
	}

	/// <summary>
	/// Plays the click sound, then copies the toggle value into isAutoPlay and into PlayerManager,
	/// so OnMove and UI_OnUseExSkill see the same state as the auto player.
	/// </summary>
	private void OnCheckAutoPlayState()
	{
		if(!base.gameObject.GetComponent<UISoundController>())
			base.gameObject.AddComponent<UISoundController>();
		
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();

		isAutoPlay = buttonAuto.GetComponent<UIToggle>().value;
		PlayerManager.Instance.ToggleAutoPlayer (buttonAuto.GetComponent<UIToggle>().value);
	}
	
	/// <summary>
	/// "MaoSupportBuff" is ignored here. The icon sprite is "STAGEBUFF_S_" plus the skill ID in
	/// upper case; for super-awaken buffs "_BUFF" becomes "_SUPERBUFF", so a skill ID "x_buff"
	/// gives "STAGEBUFF_S_X_BUFF" and then "STAGEBUFF_S_X_SUPERBUFF". Turning any other buff off
	/// also clears the super-awaken buff flag and greys out slot 5.
	/// </summary>
	private void OnSetCharacterBuff(string _id, bool _isOnOff)
	{
		if(_id != "MaoSupportBuff") {
			characterBuff.SetActive(_isOnOff);
			
			if(characterBuff.activeSelf) {
				StaticData.Skill skill = PlayerManager.Instance.currentCharacterInfo.skillContainer.GetBaseSkillStaticData(_id);
				characterBuff.GetComponent<UISprite>().spriteName = "STAGEBUFF_S_" + (skill != null ? skill.id.ToUpper() : string.Empty);
				if(_id.Contains(StaticData.Constants.SUPER_AWAKEN)) {
					string result = characterBuff.GetComponent<UISprite>().spriteName.Replace("_BUFF", "_SUPERBUFF");
					characterBuff.GetComponent<UISprite>().spriteName = result;
				}
			}else {
				PlayerManager.Instance.IsSuperAwakenBuff = false;
				SetSuperAwakenSkillSlotDisable();
			}
		}


	}

	/// <summary>
	/// Turns on the slot effect and collider so taps register, and restores full alpha to every
	/// sprite and label under slot 5.
	/// </summary>
	public void SetSuperAwakenSkillSlotEnable()
	{
		superAwakenSlotEffect.SetActive(true);
		skillSlotList[5].GetComponent<BoxCollider>().enabled = true;
		UISprite[] sprites = skillSlotList[5].GetComponentsInChildren<UISprite>();
		foreach(var sprite in sprites) {
			sprite.alpha = 1f;
		}
		
		UILabel[] labels = skillSlotList[5].GetComponentsInChildren<UILabel>();
		
		foreach(var label in labels) {
			label.alpha = 1f;
		}

	}
	
	/// <summary>
	/// Disables the collider so slot 5 ignores taps and dims its sprites and labels to 0.3 alpha.
	/// When the slot holds a skill, its number label is hidden entirely.
	/// </summary>
	public void SetSuperAwakenSkillSlotDisable()
	{
		superAwakenSlotEffect.SetActive(false);
		skillSlotList[5].GetComponent<BoxCollider>().enabled = false;
		UISprite[] sprites = skillSlotList[5].GetComponentsInChildren<UISprite>();
		foreach(var sprite in sprites) {
			sprite.alpha = 0.3f;
		}
		
		UILabel[] labels = skillSlotList[5].GetComponentsInChildren<UILabel>();
		
		foreach(var label in labels) {
			label.alpha = 0.3f;
		}
		
		if(!string.IsNullOrEmpty(skillSlotList[5].skillname)) {
			skillSlotList[5].labelNum.alpha = 0f;
		}
	}
	
	/// <summary>
	/// Buffs in the "Pet_Buff" category go to the pet buff controller, which needs the level on
	/// activation. Every other buff goes to the character buff icon by ID.
	/// </summary>
	public void OnSetBuff(BuffData buffData, int _buffLevel, bool _isOnOff)
	{
		if(buffData.Category == "Pet_Buff") {
			if(_isOnOff) {
				petBuffController.OnActivatedBuff(buffData, _buffLevel);
			} else {
				petBuffController.OnDeactivatedBuff(buffData);
			}
		}else {
			OnSetCharacterBuff(buffData.Id, _isOnOff);
		}
	}

	public void OnActivatedSkill(StaticData.Skill skill)
	{
		petBuffController.OnActivatedSkill(skill);
	}
	
	public void OnDeactivatedSkill(StaticData.Skill skill)
	{
		petBuffController.OnDeactivatedSkill(skill);
	}

	/// <summary>
	/// For each active stage buff, finds "StageBuff_" plus the upper-case ID and its "Background"
	/// child, then keeps the first three underscore-separated parts of the sprite name, so
	/// "A_B_C_D" becomes "A_B_C". A missing object throws NullReferenceException, and a name with
	/// fewer than three parts throws IndexOutOfRangeException.
	/// </summary>
	public void OnSetStageBuffStage()
	{
		stageBuffList.SetActive(true);

		List<StageBuffModel> items = PlayerManager.Instance.UseStageBuffList;
		string data = string.Empty;
		
		foreach(var item in items) {
			data += item.id + " , ";
			UISprite sprite = GameObject.Find("StageBuff_" + item.id.ToString().ToUpper()).transform.FindChild("Background").GetComponent<UISprite>();
			if(sprite) {
				string[] result = sprite.spriteName.Split('_');
				builder.Length = 0;
				builder.Append(result[0]);
				builder.Append("_");
				builder.Append(result[1]);
				builder.Append("_");
				builder.Append(result[2]);
				sprite.spriteName = builder.ToString();
			}
		}
	}
	
	public void UI_ShowStageEnter()
	{
		// Team arena skips the stage-enter banner; UI_ShowFloorEnter plays the same animation
		// without that check.
		if(stageEnter == null || StageManager.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
			return;
		
		StartCoroutine(animateStageEnter());
	
	}
	
	public void UI_ShowFloorEnter()
	{
		if(stageEnter == null)
			return;

		StartCoroutine(animateStageEnter());
	}

	/// <summary>
	/// Waits for the end of the frame, then fades the panel in over 1.5 s while its start animation
	/// plays. After 1.5 s it fades out over 1.5 s. The panel is left active at zero alpha rather
	/// than disabled.
	/// </summary>
	private IEnumerator animateStageEnter()
	{
		yield return new WaitForEndOfFrame();
		
		stageEnter.gameObject.SetActive(true);
		stageEnter.alpha = 0f;
		TweenAlpha.Begin(stageEnter.gameObject, SHOW_STRIKER_DELAY, 1f);
		stageEnter.GetComponent<StageStartInfoController>().StartAnimation();
		
		yield return new WaitForSeconds(SHOW_STRIKER_DELAY);
		TweenAlpha.Begin(stageEnter.gameObject, SHOW_STRIKER_DELAY, 0f);
	}

	private IEnumerator HideObj(GameObject _obj)
	{
		// Holds for 3.5 s, fades out over 1 s, then deactivates the object once the fade is done.
		yield return new WaitForSeconds(3.5f);
		TweenAlpha.Begin(_obj, 1f, 0f);
		
		yield return new WaitForSeconds(1f);
		_obj.SetActive(false);
	}
	
	private IEnumerator HideObj(GameObject _obj, float delay)
	{
		// Deactivates after the delay and starts a tween back to full alpha, so the object is
		// opaque again the next time it is enabled.
		yield return new WaitForSeconds(delay);
		_obj.SetActive(false);
		TweenAlpha.Begin(_obj.gameObject, 0.1f, 1f).method = UITweener.Method.EaseInOut;
	}

	/// <summary>
	/// Marks the stage cleared, so item use stops, and hands the victory screen to the matching
	/// manager for five stage types. NORMAL and any other type do nothing here; their clear path
	/// runs through the Button_StageClear handler and OnClear.
	/// </summary>
	public void UI_OnShowStageClear(StageData.StageType stageType)
	{
		isClear = true;
		this.stageType = stageType;
		
		if(stageType == StageData.StageType.MONSTER_WAVE)
		{
			StartCoroutine(UIMonsterWaveManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.CLEAR));
		}
		else if(stageType == StageData.StageType.GUILD_TOWER)
		{
			StartCoroutine(UIGuildTowerInGameManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.CLEAR));
		}
		else if(stageType == StageData.StageType.GUILD_WAR)
		{
			StartCoroutine(UIGuildWarInGameManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.CLEAR));
		}
		else if(stageType == StageData.StageType.TOWER_TRIAL)
		{
			StartCoroutine(UITowerTrialManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.CLEAR));
		}else if(stageType == StageData.StageType.WORLD_RAID) {
			StartCoroutine(UIRaidInGameManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.CLEAR));
		}
	}
	
	/// <summary>
	/// Mirrors the clear handler with the FAIL state for the same five stage types, but leaves
	/// isClear untouched so items remain usable.
	/// </summary>
	public void UI_OnShowStageFail(StageData.StageType stageType)
	{
		this.stageType = stageType;

		if(stageType == StageData.StageType.MONSTER_WAVE)
		{
			StartCoroutine(UIMonsterWaveManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.FAIL));
		}
		else if(stageType == StageData.StageType.GUILD_TOWER)
		{
			StartCoroutine(UIGuildTowerInGameManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.FAIL));
		}
		else if(stageType == StageData.StageType.GUILD_WAR)
		{
			StartCoroutine(UIGuildWarInGameManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.FAIL));
		}
		else if(stageType == StageData.StageType.TOWER_TRIAL)
		{
			StartCoroutine(UITowerTrialManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.FAIL));
		}else if(stageType == StageData.StageType.WORLD_RAID) {
			StartCoroutine(UIRaidInGameManager.Instance.UI_OnShowStageRewardAfterVictory(StageManager.StageState.FAIL));
		}
	}

	private IEnumerator HideComponent(Behaviour component, float delay)
	{
		yield return new WaitForSeconds(delay);
		component.enabled = false;
	}

	public void UI_ShowPlayerDie()
	{ 
		// With auto-start on, its button is hidden on death; UI_OnPlayerResurrect brings it back.
		// Elite stages show the elite result instead of the death popup. Otherwise, the
		// first-death tutorial starts only if it is not done and no tutorial is running.
		if(SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart) {
			AutoStart.gameObject.SetActive(false);
		}
		if(StageManager.Instance.IsSelectEliteStage) {
			EliteStageClearController.Init(StageManager.Instance.IsCleared(), StageManager.Instance.CurrentStageID);
		}else {
			if(!TutorialManager.Instance.IsTutorialDone(TutorialManager.FirstDeathTutorial) &&
			   TutorialManager.Instance.CurrentTutorial == null)
			{
				StageManager.Instance.firstDeathTutorial = true;
				TutorialManager.Instance.OnPlayerDie();
			}
			popupDie.Init();
			popupDie.Show();
		}
	}

	/// <summary>
	/// Same death popup as a normal stage, plus the extra popup opened by ShowKnowhowPopup, and no
	/// tutorial or auto-start handling.
	/// </summary>
	public void UI_ShowDayDungeonPlayerDie()
	{
		popupDie.Init();
		popupDie.Show();
		popupDie.ShowKnowhowPopup();
	}

	/// <summary>
	/// Passes the result to the pet buffs and the death popup. On resurrection with auto-start on,
	/// the button reappears but starts switched off.
	/// </summary>
	public void UI_OnPlayerResurrect(bool isResurrect)
	{
		petBuffController.OnPlayerResurrect(isResurrect);
		popupDie.OnPressedButtonOkResult(isResurrect);
		if(isResurrect && SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart) {
			AutoStart.gameObject.SetActive(true);
			AutoStart.TurnOff();
		}
	}

	public List<CharInfo.Skill> GetCharacterSkillInfo()
	{
		return PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList;
	}
	/// <summary>
	/// Reads the current value from UIInGameManager on every access rather than caching it.
	/// </summary>
	private bool isStage
	{
		get { return SingletonMonoBehaviour<UIInGameManager>.Instance.isStage; }
	}

	/// <summary>
	/// Does nothing when the bars are missing or the top bar is already at full scale. Otherwise it
	/// collapses both bars and tweens them open over 0.2 s, while sliding the HUD groups off
	/// screen: sides by 700 horizontally, the top group 70 up, and the auto-start button 700 down.
	/// </summary>
	public void UI_ShowFilmScreen()
	{
		if(bossDeathTop == null ||
		   bossDeathBottom == null)
			return;
		
		if(bossDeathTop.transform.localScale != Vector3.one)
		{
			bossDeathTop.transform.localScale = new Vector3(0f, 1f, 1f);
			bossDeathBottom.transform.localScale = new Vector3(0f, 1f, 1f);
			
			TweenScale.Begin(bossDeathTop, 0.2f, Vector3.one);
			TweenScale.Begin(bossDeathBottom, 0.2f, Vector3.one);

			TweenPosition.Begin(topLeftOffset, 0.2f, Vector3.right * -700);
			TweenPosition.Begin(topRightOffset, 0.2f, Vector3.right * 700);
			TweenPosition.Begin(topOffset, 0.2f, Vector3.up * -70);
			TweenPosition.Begin(bottomRightOffset, 0.2f, Vector3.right * 700);
			TweenPosition.Begin(bottomLeftOffset, 0.2f, Vector3.right * -700);
			TweenPosition.Begin(AutoStart.gameObject, 0.2f, Vector3.down * 700);
		}
	}

	/// <summary>
	/// Starts hiding only when the top-left group has moved off its resting x of 0 and no hide is
	/// already running.
	/// </summary>
	public void UI_HideFilmScreen()
	{
		if(bossDeathTop == null ||
		   bossDeathBottom == null)
			return;

		if(topLeftOffset.transform.localPosition.x != 0f && hideFilmState == HideFilmState.IDLE)
		{
			hideFilmState = HideFilmState.START;
			hideFilmScreen();
		}
	}

	/// <summary>
	/// Reverses the film-screen tweens over 0.2 s. The auto-start button returns to clearPos when
	/// its state is DISAPPEAR and to stagePos otherwise, and the boss gauge is snapped into place.
	/// The top-left tween's finish callback resets hideFilmState to IDLE.
	/// </summary>
	private void hideFilmScreen()
	{
		TweenScale.Begin(bossDeathTop, 0.2f, new Vector3(0f, 1f, 1f));
		TweenScale.Begin(bossDeathBottom, 0.2f, new Vector3(0f, 1f, 1f));
		TweenPosition tween = TweenPosition.Begin(topLeftOffset, 0.2f, Vector3.zero);
		TweenPosition.Begin(topRightOffset, 0.2f, Vector3.zero);
		TweenPosition.Begin(topOffset, 0.2f, Vector3.zero);
		TweenPosition.Begin(bottomRightOffset, 0.2f, Vector3.zero);
		TweenPosition.Begin(bottomLeftOffset, 0.2f, Vector3.zero);
		TweenPosition.Begin(AutoStart.gameObject, 0.2f, (AutoStart.ButtonState == AutoStartButtonController.State.DISAPPEAR)? AutoStart.clearPos : AutoStart.stagePos);
		bossGauge.transform.localPosition = new Vector3(-162, -40, 0);
		EventDelegate.Add(tween.onFinished, onHideFilmScreen);
	}

	private void onHideFilmScreen()
	{
		hideFilmState = HideFilmState.IDLE;
	}

	/// <summary>
	/// Plays only while the encounter banner is hidden, so repeated calls during its 1.6 s display
	/// are ignored.
	/// </summary>
	public void ShowBossEncounter()
	{
		if(!bossEncounter.activeSelf)
		{
			soundController.Play();
			bossEncounter.SetActive(true);
			StartCoroutine(HideBossEncounter());
		}
	}

	private IEnumerator HideBossEncounter()
	{
		yield return new WaitForSeconds(1.6f);
		bossEncounter.SetActive(false);
	}

	/// <summary>
	/// Hides the timer. Elite stages show the elite result; otherwise the death popup opens and its
	/// close handler runs immediately.
	/// </summary>
	public void UI_TimeOut()
	{
		TempTimer.SetActive(false);
		if(StageManager.Instance.IsSelectEliteStage) {
			EliteStageClearController.Init(StageManager.Instance.IsCleared(), StageManager.Instance.CurrentStageID);
		}else {
			popupDie.Init();
			popupDie.Show();
			popupDie.OnPressedButtonClosed();
		}
	}

	/// <summary>
	/// Setting the toggle value fires the onChange callback registered in Init when the value
	/// changes, which runs OnCheckAutoPlayState. Nothing happens when the toggle is inactive.
	/// </summary>
	public void UI_ToggleAutoPlayer(bool active)
	{
		if(buttonAuto.activeSelf) {
			buttonAuto.GetComponent<UIToggle>().value = active;
		}
	}
	
	/// <summary>
	/// With a camera, the pad vector is converted relative to the player's transform and the
	/// camera. Without one, the raw ground-plane vector is used.
	/// </summary>
	private Vector3 GetWorldDirectionFromPad(Vector2 padDir)
	{
		Vector3 result;
		if(cameraTr != null)
		{
			result = CameraUtil.GetWorldDirection(padDir.ToVector3XZ(), PlayerManager.Instance.Player.PlayerGameObject.transform, cameraTr);
		}else {
			result = padDir.ToVector3XZ();
		}
		return result;
	}
	
	/// <summary>
	/// Pausing inside a stage opens the pause popup unless the pause, clear or reward screens are
	/// already up. Otherwise an active clear or reward screen recovers its state; that branch runs
	/// on resume as well as on pause.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		didEnterBackground = pause;
		if(pause && isStage && 
		   !popupPause.gameObject.activeSelf && 
		   !clearController.gameObject.activeSelf && 
		   !selectRewardController.gameObject.activeSelf) {
			popupPause.Show();
			popupPause.Init();
		} else if(clearController.gameObject.activeSelf) {
			clearController.RecoverState();
		} else if(selectRewardController.gameObject.activeSelf){
			selectRewardController.RecoverState();
		}
	}

	public void Log(string msg)
	{
	}
	
	/// <summary>
	/// Sets localization keys for the boss phase and refreshes the labels. BEFORE_RAGE instead
	/// formats its title string with the fixed value 15. Whatever the phase, both labels are then
	/// shown at full alpha and fade to zero over 1 s after a 2 s delay.
	/// </summary>
	public void UI_BossAngryMode(BossPhase phase) 
	{
		if(phase == BossPhase.ANGRY) {
			bossPhaseTitleLabel.GetComponent<Locale.Localize>().key = "UI.Stage.Angry.Title";
			bossPhaseDescriptionLabel.GetComponent<Locale.Localize>().key = "UI.Stage.Angry.Description";
			bossPhaseTitleLabel.GetComponent<Locale.Localize>().Do();
			bossPhaseDescriptionLabel.GetComponent<Locale.Localize>().Do();
		}
		else if(phase == BossPhase.BEFORE_RAGE) {
			string messageString = Locale.Locale.Localize("UI.Stage.BeforeRage.Title");
			string resultMsg = string.Format(messageString, 15);
			bossPhaseTitleLabel.text = resultMsg;
			bossPhaseDescriptionLabel.GetComponent<Locale.Localize>().key = "UI.Stage.BeforeRage.Description";
			bossPhaseDescriptionLabel.GetComponent<Locale.Localize>().Do();
		}
		else if(phase == BossPhase.RAGE) {
			bossPhaseTitleLabel.GetComponent<Locale.Localize>().key = "UI.Stage.Rage.Title";
			bossPhaseDescriptionLabel.GetComponent<Locale.Localize>().key = "UI.Stage.Rage.Description";
			bossPhaseTitleLabel.GetComponent<Locale.Localize>().Do();
			bossPhaseDescriptionLabel.GetComponent<Locale.Localize>().Do();
		}
        else if (phase == BossPhase.TOWER_ANGRY) {
            bossPhaseTitleLabel.GetComponent<Locale.Localize>().key = "";
            bossPhaseDescriptionLabel.GetComponent<Locale.Localize>().key = "UI.Stage.Rage.Title02";
            bossPhaseTitleLabel.GetComponent<Locale.Localize>().Do();
            bossPhaseDescriptionLabel.GetComponent<Locale.Localize>().Do();
        }
		bossPhaseTitleLabel.gameObject.SetActive(true);
		bossPhaseTitleLabel.alpha = 1f;
		TweenAlpha.Begin(bossPhaseTitleLabel.gameObject, 1f, 0f).delay = 2f;
		
		bossPhaseDescriptionLabel.gameObject.SetActive(true);
		bossPhaseDescriptionLabel.alpha = 1f;
		TweenAlpha.Begin(bossPhaseDescriptionLabel.gameObject, 1f, 0f).delay = 2f;
	}

	/// <summary>
	/// Read by OnMove, so false stops manual movement commands without affecting button skills.
	/// </summary>
	public void SetEnablePlayerController(bool value)
	{
		this.enablePlayerController = value;
	}

	public void UI_OnShowMsgAcquiredItem(Item _item, int inGameAcquiredItemCount)
	{
		// Shows the acquisition message in the root panel using the item's grade, its current
		// stack count and the in-game acquired count.
		var msg = StaticFunctions.GetAcquiredItemMessage(_item.itemData, _item.itemData.Grade, 0, _item.StackCount, inGameAcquiredItemCount);
		UISystemMessage.UI_OnSetMessage("Root Panel", msg);
	}

	/// <summary>
	/// Rebuilt on every UpdateSaleEvent call, keyed by each controller's type name.
	/// </summary>
	private Dictionary<string, IUIGameEvent> SaleEventDictionary = new Dictionary<string, IUIGameEvent>();
	/// <summary>
	/// Add throws on two controllers with the same type. Only RESURRECT_CASH_DISCOUNT_RATE events
	/// are forwarded, and the indexer throws KeyNotFoundException if no sale controller of that
	/// type is in SaleEventList.
	/// </summary>
	public void UpdateSaleEvent()
	{
		SaleEventDictionary.Clear();
		foreach(var saleEvent in SaleEventList) {
			SaleEventDictionary.Add(saleEvent.type.ToString(), saleEvent);
		}
		var list = AccountManager.Instance.gameEventContainer.gameEventList;
		foreach(var gameEvent in list) {
			if(GameEvent.GameEventType.RESURRECT_CASH_DISCOUNT_RATE == gameEvent.type) {
				SaleEventDictionary[gameEvent.type.ToString()].SetGameEvent(gameEvent);
			}
		}
	}
}
