/*
 * Runs a team arena match as a best-of-three series of AI-driven one-on-one rounds. Each round
 * activates the teammate and opponent objects at the round index, wires the UI and camera, plays
 * an intro camera path, then starts both AIs and a 30-second timer. A round ends on timeout,
 * decided by health ratio, or on an outside call to RoundFinished. Results collect in
 * roundResultList, which decides whether another round runs or the game ends; isPlaying gates both
 * the timer and RoundFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using StaticData;
using System;

public class TeamArenaStageController : StageBase
{
	public GameObject teamMatePointer;
	public GameObject opponentPointer;

	/// <summary>
	/// Indexed by round number, so each list needs an entry for every reachable round, indices 0 to
	/// 2.
	/// </summary>
	public List<GameObject> TeamArenaOpponentObjects = new List<GameObject>();
	public List<GameObject> TeamArenaMateObjects = new List<GameObject>();
	
	private CameraController cameraController;
	private GameObject mainCam;
	private PlayerCamera playerCamera;
	private int currentRound;
	private bool isPlaying;

	private string CLEAR_SOUND = "Sound/Prefab/Common/PVP_DeadSound.prefab";

	/// <summary>
	/// Indices into the Arena stage's CameraAnimationInfoList for the round-end and round-start
	/// camera paths.
	/// </summary>
	private const int DIE_CAMERA_INDEX = 8;
	private const int START_CAMERA_INDEX = 10;
	
	private float timeLimit = 30f;
	public float TimeLimit
	{
		get { return timeLimit; }
	}
	
	public struct TeamArenaCharacter
	{
		public GameObject PlayerGameObject;
		public TeamArenaCharacterController teamArenaCharacterController;
		public ClassData ClassData;
		public int level;
	}

	private TeamArenaCharacter player;
	public TeamArenaCharacter Player
	{
		get { return player; }
	}

	private TeamArenaCharacter opponent;
	public TeamArenaCharacter Opponent
	{
		get { return opponent; }
	}

	/// <summary>
	/// Holds one entry per finished round, true when the player's side won; its count is the
	/// zero-based index of the next round.
	/// </summary>
	private List<bool> roundResultList = new List<bool>();
	public List<bool> RoundResultList
	{
		get { return roundResultList; }
	}
	
	public int CurrentRound
	{
		get { return currentRound; }
	}
	
	public override void InitStaticStageData()
	{
		// StageManager
		StageManager.Instance.CurrentStageID = Application.loadedLevelName;
		ArenaManager.Instance.CurrentTeamArenaController = this;

		StageStaticData stageStaticData = StaticDataManager.Instance.stageInfo[StageManager.Instance.CurrentStageID];
		data.NormalBGM = stageStaticData.NormalBGM;
		data.BossBGM = stageStaticData.BossBGM;
	}
	
	public override void InitAfterLoadingComplete()
	{
		// The camera controller must be found before initRoundCharacter, which calls SetPlayerTr
		// on it.
		SetMainCamera();
		
		StageManager.Instance.canCameraAnimationBeTurnedOff = false;
		
		PlayerManager.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = false;

		UITeamArenaManager.Instance.teamArenaStageController = this;

		initRoundCharacter(0);

		StartCoroutine(startCameraAnimation());
	}
	
	/// <summary>
	/// Called with the number of finished rounds, so round-1 is the result just recorded and round
	/// is the next member index. After one loss it gets 1, passes false to the finishing character
	/// and loads the second pair.
	/// </summary>
	private IEnumerator startNewRound(int round)
	{	
		player.teamArenaCharacterController.roundFinished(roundResultList[round-1]);

		yield return StartCoroutine(dieCameraAnimation());

		destroyTeamArenaPlayers();
		initRoundCharacter(round);

		UITeamArenaManager.Instance.winIcon.SetActive(false);
		UITeamArenaManager.Instance.loseIcon.SetActive(false);

		yield return StartCoroutine(startCameraAnimation());
	}

	
	/// <summary>
	/// Builds the player and opponent pair for a round from the object lists and ArenaManager's
	/// member data, activates and initialises both objects, resets the timer, and refreshes the
	/// team, skill and HP/MP UI and the camera target.
	/// </summary>
	private void initRoundCharacter(int round)
	{
		timeLimit = 30f;
		currentRound = round;
		
		//set player
		TeamArenaCharacter _player = new TeamArenaCharacter();
		_player.PlayerGameObject = TeamArenaMateObjects[round];
		_player.ClassData = StaticDataManager.Instance.ClassInfo[ ArenaManager.Instance.teamMate[round].classType.ToString()];
		_player.level = (int) ArenaManager.Instance.teamMate[round].level;
		_player.PlayerGameObject.SetActive(true);
		_player.PlayerGameObject.tag = "ArenaMate";
		_player.teamArenaCharacterController =  _player.PlayerGameObject.GetComponent<TeamArenaCharacterController>();
		_player.teamArenaCharacterController.memberIndex = round;
		_player.PlayerGameObject.QuietSendMessage(MessageConstants.INIT);
		
		player = _player;

		//set opponent
		TeamArenaCharacter _opponent = new TeamArenaCharacter();
		_opponent.PlayerGameObject = TeamArenaOpponentObjects[round];
		_opponent.ClassData = StaticDataManager.Instance.ClassInfo[ ArenaManager.Instance.teamOpponent.teamMembers[round].classType.ToString()];
		_opponent.level = ArenaManager.Instance.teamOpponent.teamMembers[round].level;
		_opponent.PlayerGameObject.SetActive(true);
		_opponent.PlayerGameObject.tag = "ArenaOpponent";
		_opponent.teamArenaCharacterController = _opponent.PlayerGameObject.GetComponent<TeamArenaCharacterController>();
		_opponent.teamArenaCharacterController.memberIndex = round;
		_opponent.PlayerGameObject.QuietSendMessage(MessageConstants.INIT);
		
		opponent = _opponent;

		UITeamArenaManager.Instance.SetTeamMember(currentRound, roundResultList);
		UITeamArenaManager.Instance.SetOpponentMember(currentRound, roundResultList);

		UIArenaManager.Instance.SetTeamArenaSkillSlot();
		UIArenaManager.Instance.UI_OnSetPlayerInfo (player.teamArenaCharacterController);
		UIArenaManager.Instance.SetTeamArenaOpponent (opponent.teamArenaCharacterController, ArenaManager.Instance.teamOpponent.teamMembers [round]);
		UIArenaManager.Instance.InitHpMpGauge();
		
		InitCamera (_player.PlayerGameObject);
		cameraController.SetPlayerTr(_player.PlayerGameObject.transform);

		UITeamArenaManager.Instance.emergencyButton.InitCoolDownEmergencyButton();
	}

	/// <summary>
	/// Parents a new copy of the teammate or opponent pointer prefab to the given object, at unit
	/// scale and 2.2 units above its origin.
	/// </summary>
	private void setNPCPointer(GameObject go, bool isTeamMate)
	{
		GameObject pointer = isTeamMate ? (GameObject) Instantiate(teamMatePointer) : (GameObject) Instantiate(opponentPointer);
		
		pointer.transform.parent = go.transform;
		pointer.transform.localScale = Vector3.one;
		pointer.transform.localPosition = new Vector3(0f, 2.2f);
	}

	/// <summary>
	/// Each side's pet and avatar effect are destroyed before its object; a side whose object is
	/// already null is skipped.
	/// </summary>
	private void destroyTeamArenaPlayers()
	{
		if(player.PlayerGameObject != null)
		{
			player.teamArenaCharacterController.DestroyPet();
			player.teamArenaCharacterController.DestroyAvatarEffect();
			
			DestroyImmediate(player.PlayerGameObject);
		} 
		
		if(opponent.PlayerGameObject != null )
		{
			opponent.teamArenaCharacterController.DestroyPet();
			opponent.teamArenaCharacterController.DestroyAvatarEffect();

			DestroyImmediate(opponent.PlayerGameObject);
		}
	}
	
	/// <summary>
	/// mainCam is looked up only when a CameraController-tagged object with a CameraController
	/// exists; otherwise it stays unset.
	/// </summary>
	private void SetMainCamera()
	{		
		var camControllerObject = GameObject.FindGameObjectWithTag("CameraController");
		
		if(camControllerObject)
		{
			cameraController = camControllerObject.GetComponent<CameraController>();
			
			if(cameraController)
			{
				//Camera Animation Controller
				mainCam = GameObject.FindGameObjectWithTag("MainCamera");
			}
		}
	}
	
	/// <summary>
	/// Only caches the fighter's PlayerCamera and sets its angle to 0; rotateCamera applies the
	/// stage rotation after the intro.
	/// </summary>
	public override void InitCamera(GameObject player)
	{
		if(!player)
			return;
		
		playerCamera = player.GetComponent<PlayerCamera>();
		
		playerCamera.cameraAngle = 0;
	}
	
	private void rotateCamera()
	{	
		if(playerCamera)
		{
			playerCamera.cameraAngle = this.data.CameraRotation + DEFAULT_CAMERA_ROTATION;
		}
	}
	
	/// <summary>
	/// The round intro shows ROUND n, plays the start camera path, shows START! for half a second,
	/// then starts both AIs and the timer. Only after that are start buffs used on both fighters.
	/// </summary>
	private IEnumerator startCameraAnimation()
	{
		UITeamArenaManager.Instance.InitUI();
		// A pet entry above 0 is a UniqueId looked up in the inventory; 0 or below gives an empty
		// SlotData.
		UIArenaManager.Instance.petBuffController.SetSlotData( ArenaManager.Instance.TeamArenaPetList[currentRound] > 0 ? InventoryManager.Instance.GetAllPetList().Find( o => o.UniqueId == ArenaManager.Instance.TeamArenaPetList [currentRound]) : new Lobby.Inventory.SlotData() );

		StringBuilder builder = UIStringBuilder.Instance.buffer;
		builder.Length = 0;
		builder.Append("ROUND ");
		builder.Append(currentRound + 1);
		
		UIInGameManager.Instance.UI_OnGetStartCount(builder.ToString());
		
		CameraAnimationInfo camInfo = StaticDataManager.Instance.stageInfo[ "Arena"].CameraAnimationInfoList[START_CAMERA_INDEX];
		cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_ON_PATH, MessageData.Data("info", camInfo));
		
		AnimationState camAnimation = mainCam.GetComponent<Animation>()[camInfo.cameraAnimationPath];
		
		// The wait happens only for clips longer than 0.1 and shorter than 5 seconds; a missing
		// clip, or one outside that range, is not waited for.
		if(camAnimation != null && camAnimation.length > 0.1f && camAnimation.length < 5f)
			yield return new WaitForSeconds(camAnimation.length);

		rotateCamera();
		
		UIInGameManager.Instance.UI_OnGetStartCount("START!");
		StageManager.Instance.canCameraAnimationBeTurnedOff = true;
		
		yield return new WaitForSeconds(0.5f);
		UIInGameManager.Instance.UI_OnGetStartCount(string.Empty);

		StartAI();
		// Setting isPlaying and isLoadingComplete here starts the countdown in Update.
		isPlaying = true;
		
		isLoadingComplete = true;

		PlayerManager.Instance.OnEnterBossSector();

		BuffController playerBuffController = player.PlayerGameObject.GetComponent<BuffController>();
		playerBuffController.UseStartBuff();
		
		BuffController opponentBuffController = opponent.PlayerGameObject.GetComponent<BuffController>();
		opponentBuffController.UseStartBuff();
	}
	
	/// <summary>
	/// RoundFinished clears isPlaying, so this timeout branch acts only once per round.
	/// </summary>
	private void Update()
	{

		if(isLoadingComplete && isPlaying)
		{
			timeLimit -= Time.deltaTime;
			
			if(timeLimit < 0f)
			{
				UIInGameManager.Instance.UI_OnGetStartCount(string.Empty);
				RoundFinished(isPlayerHaveMoreHP());
			}
		}
	}

	/// <summary>
	/// Decides a timed-out round by health ratio and also kills the loser with DieInternal. Ties go
	/// to the player: 40/80 against 60/120 is 0.5 each, so the opponent dies and true is returned.
	/// </summary>
	private bool isPlayerHaveMoreHP()
	{

		float playerHpPercent = player.teamArenaCharacterController.CurrentHealthPoint / player.teamArenaCharacterController.TotalHealthPoint;
		float opponentHpPercent = opponent.teamArenaCharacterController.CurrentHealthPoint / opponent.teamArenaCharacterController.TotalHealthPoint;

		if(playerHpPercent >= opponentHpPercent)
		{
			opponent.PlayerGameObject.SendMessage("DieInternal");
			return true;
		}
		else
		{
			player.PlayerGameObject.SendMessage("DieInternal");
			return false;
		}
	}
	
	public override void StartAI()
	{
		player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAI();
		player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAggressiveMode();
		
		opponent.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAI();
		opponent.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAggressiveMode();
	}
	
	/// <summary>
	/// Only a fighter still above 0 health is put into the victory state.
	/// </summary>
	private void stopAI()
	{
		if(player.teamArenaCharacterController.CurrentHealthPoint > 0)
			player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().SetVictory();
		
		if(opponent.teamArenaCharacterController.CurrentHealthPoint > 0)
			opponent.PlayerGameObject.GetComponent<AutoPlayerAiScript>().SetVictory();
	}

	public override bool CanUseExSkillState()
	{		
		return true;
	}

	public override bool OnlyUsePetStun()
	{
		return true;
	}

	public override void RemoveEnemy(GameObject enemyObject)
	{	
	}

	public override void PlayerDie()
	{
	}


	/// <summary>
	/// Two wins end the game as a win, two losses end it as a loss, and anything else starts the
	/// next round. With [true, false], round index 2 starts; [false, true, false] ends the game
	/// lost.
	/// </summary>
	public void RoundFinished(bool isPlayerWon)
	{

		if(isPlaying)
		{
			isPlaying = false;
			stopAI();
			
			UITeamArenaManager.Instance.RoundFinished(isPlayerWon);

			roundResultList.Add(isPlayerWon);

			if(roundResultList.FindAll (o => {bool a = true; return o == a;}).Count >= 2)
			{
				StartCoroutine(GameEnd(true));
			}
			else if(roundResultList.FindAll ( o => {return o == false;}).Count >= 2)
			{
				StartCoroutine(GameEnd(false));
			}
			else
			{
				StartCoroutine(startNewRound(roundResultList.Count));
			}
		}
	}

	/// <summary>
	/// The outcome is applied only if the stage is neither cleared nor failed, so SetClear or
	/// SetFail and the ArenaManager report happen at most once.
	/// </summary>
	public IEnumerator GameEnd(bool isPlayerWon)
	{
		yield return StartCoroutine(dieCameraAnimation());

		if(!StageManager.Instance.IsCleared() && !StageManager.Instance.IsFailed())
		{
			if(isPlayerWon)
			{
				StageManager.Instance.SetClear();
				ArenaManager.Instance.ArenaWin();
			}
			else
			{
				StageManager.Instance.SetFail();
				ArenaManager.Instance.ArenaLose();
			}
		}
	}

	/// <summary>
	/// Stops the player camera from following and fixes its position along the stage rotation. It
	/// then swaps to the die camera path and waits 0.1 seconds less than its length before handing
	/// control back.
	/// </summary>
	private IEnumerator dieCameraAnimation()
	{
		playerCamera.isActive = false;
		playerCamera.SetCameraPosition(this.data.CameraRotation + DEFAULT_CAMERA_ROTATION, 3f, 3f, 60f);
		
		mainCam.transform.localPosition = Vector3.zero;
		CameraAnimationInfo camInfo = StaticDataManager.Instance.stageInfo[ "Arena"].CameraAnimationInfoList[DIE_CAMERA_INDEX];
		cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_OFF_PATH);
		cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_ON_PATH, MessageData.Data("info", camInfo));
		
		AnimationState camAnimation = mainCam.GetComponent<Animation>()[camInfo.cameraAnimationPath];
		
		if(camAnimation != null && camAnimation.length > 0.1f && camAnimation.length < 5f)
			yield return new WaitForSeconds(camAnimation.length - 0.1f);

		mainCam.GetComponent<CameraAnimationController>().TurnOff(false);
		playerCamera.isActive = true;
	}

	/// <summary>
	/// Reports an arena loss after 3 seconds if the round timed out; otherwise it reports after the
	/// death camera animation.
	/// </summary>
	private IEnumerator dieCameraAnimationLose()
	{

		if(timeLimit < 0f)
		{
			yield return new WaitForSeconds (3);
			ArenaManager.Instance.ArenaLose();
		}
		else
		{
			yield return StartCoroutine(dieCameraAnimation());
			ArenaManager.Instance.ArenaLose();
		}
	}
}
