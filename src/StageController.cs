/*
 * Runs a sector-based stage. It loads the per-stage static settings and registers itself with the
 * stage manager once loading completes. Each frame it counts down an optional time-attack limit
 * and the delay before the next enemy wave. Each removed enemy can start the next wave of its
 * sector, and a sector with no enemies and no waves left opens its gates, moves the current sector
 * forward and draws a path to the exit gate. Boss sectors switch camera and music and show a boss
 * gauge, and a boss clear runs a timed effect sequence before the stage is marked clear. Death,
 * time-out and failure go through UI popups and server requests, and the responses refresh
 * account, character and inventory state.
 */
using System.Collections;
using System.Collections.Generic;

using LitJson;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

using UnityEngine;

using StaticData;

using SecureTypeForUnity;

public class StageController : StageBase
{
    /// <summary>
    /// Id of the most recently cleared sector. Sector ids start at 1, so 0 means none cleared yet
    /// and lastClearedSector + 1 is the sector being fought.
    /// </summary>
    [HideInInspector]
	public int lastClearedSector;

	GameObject mainCam = null;
	GameObject striker = null; // 스트라이커를 멤버변수로 보관, 여기서 카메라와 연출을 조율한다.

	/// <summary>
	/// Seconds until the next wave of the current sector spawns. Update counts it down only while
	/// it is positive, so 0 means no timed wave is pending.
	/// </summary>
	float waveRemainTime;
	/// <summary>
	/// Number of waves already spawned in the current sector. SpawnEnemy starts the enemies whose
	/// Wave equals currentWave + 1, and the count resets to 0 on each sector change.
	/// </summary>
	int currentWave;

	/// <summary>
	/// Sector whose WaveList is consumed from the front. GetCurrentWaveData reads WaveList[0] and
	/// removeWaveList drops it.
	/// </summary>
	SectorController currentSector;
	/// <summary>
	/// Highest sector id, set to the number of "Sector"-tagged objects minus one; five tagged
	/// objects give 4.
	/// </summary>
	int maxSector;

	[HideInInspector]
	public List<GameObject> gateList = new List<GameObject>();

	StageStaticData stageStaticData;

	public bool UseTimeAttackMode { get { return useTimeAttackMode; } }
	/// <summary>
	/// Remaining time-attack seconds, held as a SecureFloat and read through TimeRemain as a plain
	/// float.
	/// </summary>
	SecureFloat timeRemain = 0.0f;
	public float TimeRemain { get { return timeRemain; } }

	PlayerCamera playerCamera = null;

	NaviLineController nlc = null;
	
	string CLEAR_SOUND = "Sound/Prefab/Common/Boss_DeadSound.prefab";

	/// <summary>
	/// True only when the static data has a time-attack entry for the current difficulty; cleared
	/// on boss clear and on time-out.
	/// </summary>
	bool useTimeAttackMode = false;

	GameObject clearSoundInstance = null;

    /// <summary>
    /// Set when the static data is a StageEliteStaticData. It selects the elite camera views and
    /// the elite finish request.
    /// </summary>
    bool _isEliteStage = false;
    public bool IsEliteStage { get { return _isEliteStage; } }

    /// <summary>
    /// Copies the settings for the loaded scene into the shared stage data, using the scene name as
    /// the stage id key. If the lookup throws a UnityException, a default object with monster level
    /// 1, fatigue 1 and fixed BGM paths is used.
    /// </summary>
    public override void InitStaticStageData()
    {
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = Application.loadedLevelName;
        try
        {
            stageStaticData = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];
        }
        catch (UnityException)
        {
            stageStaticData = new StageStaticData();
            stageStaticData.MonsterLevel = 1;
            stageStaticData.Fatigue = 1;
            stageStaticData.NormalBGM = "Sound/Wave/BGM/bgm_Ep01";
            stageStaticData.BossBGM = "Sound/Wave/BGM/bgm_Boss";
        }

        _isEliteStage = (stageStaticData is StageEliteStaticData);

        StageStaticData.DifficultySetting difficultySetting = stageStaticData.DifficultySettings.Find(obj => obj.difficulty == SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty);
        if (stageStaticData.DifficultySettings != null && difficultySetting != null)
        {
            data.MonsterLevel = difficultySetting.monsterLevel;
            // A monsterStatusLevel of 0 falls back to monsterLevel; monsterLevel 30 with status
            // level 0 gives status level 30.
            data.MonsterStatusLevel = (difficultySetting.monsterStatusLevel == 0) ? difficultySetting.monsterLevel : difficultySetting.monsterStatusLevel;
        }
        else
        {
            // With no entry for the current difficulty, both levels come from the base
            // MonsterLevel.
            data.MonsterLevel = stageStaticData.MonsterLevel;
            data.MonsterStatusLevel = stageStaticData.MonsterLevel;
        }

        data.NpcDifficultyStatusRatePostFix = stageStaticData.npcDifficultyStatusRatePostFix;
        data.Fatigue = stageStaticData.Fatigue;

        data.NormalBGM = stageStaticData.NormalBGM;
        data.BossBGM = stageStaticData.BossBGM;

        // The time limit applies only to difficulties listed in TimeAttackInfoList, and its
        // timeLimit becomes the starting remaining time.
        StageStaticData.TimeAttackInfo timeAttackInfo = stageStaticData.TimeAttackInfoList.Find(obj => obj.difficulty == SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty);
        if (timeAttackInfo != null)
        {
            useTimeAttackMode = true;
            timeRemain = (SecureFloat)timeAttackInfo.timeLimit;
        }
    }

	/// <summary>
	/// Finishes setup after the scene loads. isLoadingComplete is set last, so Update and the boss
	/// shortcut in RemoveEnemy stay idle until every field here is assigned.
	/// </summary>
	public override void InitAfterLoadingComplete()
	{
		// 스테이지 매니저에 스테이지 등록
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage = this;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.NORMAL;
		
		// 스트라이커 등록
		SingletonMonoBehaviour<StageManager>.Instance.InitStriker();

		mainCam = GameObject.FindGameObjectWithTag("MainCamera");

        // 드랍아이템 정보 초기화
        if (stageStaticData.DifficultyItemDropRules != null && stageStaticData.DifficultyItemDropRules.Find(obj => obj.difficulty == SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty) != null)
        {
            // The drop rule for the current difficulty wins when one exists; otherwise the base
            // ItemDropRule is used.
            SingletonMonoBehaviour<ItemManager>.Instance.InitManager(stageStaticData.DifficultyItemDropRules.Find(obj => obj.difficulty == SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty).itemDropRule);
        }
        else
        {
            SingletonMonoBehaviour<ItemManager>.Instance.InitManager(stageStaticData.ItemDropRule);
        }

		GameObject[] gates = GameObject.FindGameObjectsWithTag("GATE");
		foreach (GameObject gate in gates)
		{
			// Every GATE-tagged object receives INIT, whatever its sector.
			gate.QuietSendMessage(MessageConstants.INIT);
		}

		GameObject[] sectors = GameObject.FindGameObjectsWithTag("Sector");
		maxSector = sectors.Length - 1;

		// 스테이지를 처음 시작할 때는 현재 섹터가 0이 아닌 0+1 번째 섹터이다.
		currentSector = GameObject.Find("Sector " + (lastClearedSector + 1)).GetComponent<SectorController>();

		SetWorldParticle();

		// The progress counters are reset only after currentSector is resolved. The timer then
		// loads from that sector's first wave, so a first wave with StartSecond 5 spawns five
		// seconds in.
		lastClearedSector = 0;
		waveRemainTime = 0;
		currentWave = 0;
		
		setWaveRemainTime();

		CheckRestartTutorial();

		// Loaded and instantiated once; if the resource is missing, the boss clear plays no sound.
		GameObject clearSound = SingletonMonoBehaviour<AssetBundleManagerInternal>.Instance.LoadResource<GameObject>(CLEAR_SOUND);
		if (clearSound != null)
		{
			clearSoundInstance = Instantiate(clearSound) as GameObject;
		}

		isLoadingComplete = true;
	}

	/// <summary>
	/// Does nothing when there is no player. Otherwise it stores the player's PlayerCamera, which
	/// the later view messages use, and sets its angle to the stage rotation plus the default
	/// offset.
	/// </summary>
	public override void InitCamera(GameObject player)
	{
		if ((bool)!player) return;

		playerCamera = player.GetComponent<PlayerCamera>();

		if ((bool)playerCamera)
		{
			playerCamera.cameraAngle = data.CameraRotation + DEFAULT_CAMERA_ROTATION;
		}
	}

	/// <summary>
	/// Handles a tutorial already in progress when a stage starts. Character creation resumes only
	/// in its own stage and only past step 0, and ends in any other stage. Stage selection resumes
	/// from step 20 only in its own stage at step 20 or later, and ends elsewhere.
	/// </summary>
	private void CheckRestartTutorial()
	{
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.CreateTutorial))
		{
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID == "RG01_St01")
			{
				if (SingletonMonoBehaviour<TutorialManager>.Instance.currentStep > 0)
				{
					TutoCreateCharacter tutoCreateCharacter = SingletonMonoBehaviour<TutorialManager>.Instance.GetComponent<TutoCreateCharacter>();
					if (tutoCreateCharacter != null)
					{
						tutoCreateCharacter.RestartTutorial();
					}
				}
			} else {
				SingletonMonoBehaviour<TutorialManager>.Instance.TutorialDoneByEscapeButton();
			}
		}
		else if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.SelectStage))
		{
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID == "RG01_St02")
			{
				if (SingletonMonoBehaviour<TutorialManager>.Instance.currentStep >= 20)
				{
					TutoSelectStage tutoSelectStage = SingletonMonoBehaviour<TutorialManager>.Instance.GetComponent<TutoSelectStage>();
					if (tutoSelectStage != null)
					{
						tutoSelectStage.RestartTutorialFromStep20();
					}
				}
			} else {
				SingletonMonoBehaviour<TutorialManager>.Instance.TutorialDoneByEscapeButton();
			}
		}
	}

	/// <summary>
	/// Ends the creation tutorial if it is still before step 14. If no tutorial is running and
	/// creation was never marked done, it force-finishes it.
	/// </summary>
	private void checkCreateTutoError()
	{
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.CreateTutorial))
		{
			if (SingletonMonoBehaviour<TutorialManager>.Instance.currentStep < 14)
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.TutorialDoneByEscapeButton();
			}
		}
		else if (SingletonMonoBehaviour<TutorialManager>.Instance.CurrentTutorial == null && !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialDone(TutorialManager.CreateTutorial))
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.ForceFinishTutorial(TutorialManager.CreateTutorial);
		}
	}

	/// <summary>
	/// Runs only after loading and while the stage manager reports playing.
	/// </summary>
	void Update()
	{
		if (isLoadingComplete && SingletonMonoBehaviour<StageManager>.Instance.IsPlaying())
		{
			if (useTimeAttackMode)
			{
				if (timeRemain > 0)
				{
					// The drain is scaled by both the player and enemy time scales; with both at
					// 0.5, one second of frame time costs 0.25 seconds.
					timeRemain -= Time.deltaTime * playerTimeScale * GetEnemyTimeScale();
					if (timeRemain < 0)
					{
						// Crossing zero clears the count display and kills the player through
						// DieInternal, and the return skips wave timing this frame. PlayerDie then
						// sees timeRemain <= 0 and shows the time-out popup.
						timeRemain = 0.0f;
						SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(string.Empty); // 카운트를 종료시킨다.
						SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.SendMessage("DieInternal");
						return;
					}
				}
			}

			if (waveRemainTime > 0)
			{
				// The wave timer ignores the stage's player and enemy scales. At zero the wave
				// spawns, and SpawnEnemy reloads the timer from the following wave.
				waveRemainTime -= Time.deltaTime;
				if (waveRemainTime <= 0)
				{
					SpawnEnemy();
				}
			}
		}
	}

	/// <summary>
	/// Called on entering a sector. Music and AI start before the camera view changes; the elite or
	/// normal boss or battle view is chosen by IsEliteStage.
	/// </summary>
	public void OnSectorChange(bool isBossSector)
	{		
		PlayBgm(isBossSector);
		StartAI();

		if (isBossSector)
		{            
            if (IsEliteStage)
            {
                playerCamera.SendMessage("SetEliteBossView");
            }
            else
            {
                playerCamera.SendMessage("SetBossView");
            }

            SingletonMonoBehaviour<PlayerManager>.Instance.OnEnterBossSector(); // SP 회복

			// 스트라이커 활성화
			striker = SingletonMonoBehaviour<StageManager>.Instance.CallStriker();

			//보스의 어굴을 띄우기 위해
			float delay = (striker == null ? 0 : 3.5f);

			// 보스 게이지 처리가 필요한 보스
			foreach (EnemyController target in SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.enemyList)
			{
				// Only the first boss-rank enemy in enemyList gets a gauge, after 3.5 seconds when
				// a striker was called and at once otherwise.
				if (StaticData.NpcData.IsBossType(target.npcData.Rank))
				{
					StartCoroutine(setBossGauge(target, delay));
					break;
				}
			}                
		}
		else
		{
            if (IsEliteStage)
            {
                playerCamera.SendMessage("SetEliteBattleView");
            }
            else
            {
                playerCamera.SendMessage("SetBattleView");
            }
		}
	}

	IEnumerator setBossGauge(EnemyController enemy, float delay)
	{
		yield return new WaitForSeconds(delay);

		enemy.SetBossGauge();
	}

	public override void StartAI()
	{
		// Starts AI only in currentSector.
		currentSector.StartAI();


		// 튜토리얼 중일 경우 2, 3번 섹터에 들어오면 다음스탭으로 넘어가도록 처리 
		if (SingletonMonoBehaviour<TutorialManager>.Instance.CurrentTutorial != null && SingletonMonoBehaviour<TutorialManager>.Instance.CurrentTutorial.id == "TutoCreateCharacter")
		{
			// Only sectors 2 and 3 advance the creation tutorial here; sector 1 advances it on
			// clear in CheckAndClearSector.
			if (currentSector.SectorID == 2 || currentSector.SectorID == 3)
			{
				// enemy가 stageController에서 사라진 다음 다음 섹터를 지울때 데이터가 초기화되어 처리 할 수 없어 
				//튜토스탭 넘어가도록 처리 
				SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
			}
		}
	}

	/// <summary>
	/// Removes the enemy from the list, then drives wave and sector progress for the sector that
	/// enemy belonged to.
	/// </summary>
	public override void RemoveEnemy(GameObject enemyObject)
	{
		EnemyController enemyController = enemyObject.GetComponent<EnemyController>();
		enemyList.Remove(enemyController);

		// Every removal adds 2 seconds to timeRemain whether or not time attack is on; only the UI
		// effect depends on the mode.
		timeRemain += 2.0f;
		if (useTimeAttackMode)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.TimeAttackAddEffect();
		}

		int sectorID = enemyController.SectorID;

		// After at least one sector is cleared, removing a boss only decrements bossCount and
		// skips the wave and clear checks.
		if (lastClearedSector > 0 && isLoadingComplete && StaticData.NpcData.IsBossType(enemyController.npcData.Rank)) //  명예의 전당 같은것 에서 무한대로 몬스터가 뜨는것을 방지하기 위해
		{
			bossCount--;

			return;
		}

		// The wave check runs first, so a wave popped here is already gone when the clear check
		// reads GetCurrentWaveData.
		CheckSpawnEnemy(sectorID);
		CheckAndClearSector(sectorID);
	}

	/// <summary>
	/// A sector clears only when no enemy with its id is left in enemyList, active or not, and the
	/// current sector has no waves left.
	/// </summary>
	void CheckAndClearSector(int sectorId)
	{
		if (RemainEnemiesInSector(sectorId) <= 0)
		{
			if (GetCurrentWaveData() == null)
			{
				if (sectorId == 1 &&
				   SingletonMonoBehaviour<TutorialManager>.Instance.CurrentTutorial != null &&
				   SingletonMonoBehaviour<TutorialManager>.Instance.CurrentTutorial.id == "TutoCreateCharacter")
				{
					SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
				}

				// Also advances currentSector and resets the wave state before the view and path
				// change.
				GameObject nextGate = OpenGatesToGoNextSector(sectorId);

				ChangeToMoveView();

				// The gate may be null when no gate named Exit or Boss was opened.
				ToggleNextGatePath(true, nextGate);

				ShowNextSectorNPC(sectorId);
			}
		}
	}

	/// <summary>
	/// Acts only when a next sector exists; with maxSector 4, clearing sector 4 shows nothing.
	/// </summary>
	public void ShowNextSectorNPC(int sectorId)
	{
		if (sectorId + 1 <= maxSector)
		{
			SectorController nextSectorController = GameObject.Find("Sector " + (sectorId + 1)).GetComponent<SectorController>();
			if (nextSectorController != null)
			{
				nextSectorController.ShowInitNPC();
			}
		}
	}

	public void ChangeToMoveView()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.SendMessage("SetMoveView");
	}

	/// <summary>
	/// Caches the NaviLineController from the player object, and only once that object exists.
	/// </summary>
	private void GetNaviLineController()
	{
		if (!(bool)nlc && (bool)SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject)
		{
			nlc = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<NaviLineController>();
		}
	}

	public void ToggleNextGatePath(bool show, GameObject gate)
	{
		GetNaviLineController();

		// Without a NaviLineController, showing or hiding the path does nothing.
		if ((bool)nlc)
		{
			if (show)
			{
				nlc.ShowLine(NaviLineController.LineType.Gate, gate);
			}
			else
			{
				nlc.HideLine();
			}
		}
	}

	/// <summary>
	/// Turns time attack off before the effect, so the clock can no longer drain or trigger a
	/// time-out during the clear.
	/// </summary>
	private void OnBossClear()
	{
		useTimeAttackMode = false;

		StartCoroutine(bossClearEffect());
	}

	/// <summary>
	/// Runs the boss-clear sequence: path off, film screen and the boss-kill camera in slow time.
	/// After 4 seconds it removes the striker, marks the stage clear, restores the camera and time
	/// scales and kills the remaining enemies. One second later it plays the victory action.
	/// </summary>
	IEnumerator bossClearEffect()
	{
		CameraController cameraController = GameObject.FindGameObjectWithTag("CameraController").GetComponent<CameraController>();

		if ((bool)cameraController)
		{
			cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_OFF_PATH);
		}

		SingletonMonoBehaviour<UIStageManager>.Instance.isClear = true;
		SingletonMonoBehaviour<UIStageManager>.Instance.UI_ShowFilmScreen();

		BossKillCameraPosition cam = SingletonMonoBehaviour<StaticDataManager>.Instance.bossKillCameraPosition;
		playerCamera.gameObject.QuietSendMessage(
			MessageConstants.START_ACTION,
			MessageData.Data(
				"action", "BossKillCamera",
				"direction", Vector3.forward
			)
		);

		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = cam.TimeScale;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.SetEnemyTimeScale(cam.TimeScale);

		if (clearSoundInstance != null)
		{
			clearSoundInstance.SetActive(true);
			clearSoundInstance.GetComponent<FenberixEffectSystem>().Attach(gameObject);
		}

		yield return new WaitForSeconds(4);

		if (striker != null)
		{
			striker.GetComponent<StrikerController>().DeactivateStriker();
		}

		SingletonMonoBehaviour<StageManager>.Instance.SetClear();
		SingletonMonoBehaviour<UIStageManager>.Instance.UI_HideFilmScreen();

		playerCamera.SetCameraPosition(data.CameraRotation + DEFAULT_CAMERA_ROTATION, 4.9f, 4.9f, 60.0f);
		mainCam.transform.localPosition = Vector3.zero;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = 1;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.ResetEnemyTimeScale();

		KillEnemyOnClear();

		yield return new WaitForSeconds(1);
		playerCamera.gameObject.QuietSendMessage(
			MessageConstants.START_ACTION,
			MessageData.Data(
				"action", "Victory",
				"direction", Vector3.forward
			)
		);

		// 클리어는 다했는데 메세지 안떳을 경우 메세지 
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID == "RG01_St01")
		{
			// Runs only in the stage whose id matches this one.
			checkCreateTutoError();
		}
	}

	/// <summary>
	/// Counts only active enemies of the sector, so enemies waiting for their wave do not hold back
	/// the next wave.
	/// </summary>
	int aliveEnemiesInSector(int sectorID)
	{
		int remainEnemy = 0;
		foreach (EnemyController enemy in enemyList)
		{
			if (enemy.SectorID == sectorID && enemy.gameObject.activeSelf)
			{
				remainEnemy++;
			}
		}

		return remainEnemy;
	}

	/// <summary>
	/// Counts every listed enemy of the sector, including inactive ones waiting for a wave, so such
	/// a sector never counts as cleared.
	/// </summary>
	int RemainEnemiesInSector(int sectorID)
	{
		int remainEnemy = 0;
		foreach (EnemyController enemy in enemyList)
		{
			if (enemy.SectorID == sectorID)
			{
				remainEnemy++;
			}
		}

		return remainEnemy;
	}

	/// <summary>
	/// Starts the next wave early once the active count drops to StartEnemyCount; with
	/// StartEnemyCount 2 and two active enemies left, it spawns now.
	/// </summary>
	void CheckSpawnEnemy(int sectorID)
	{
		StageData.WaveData waveData = GetCurrentWaveData();
		if (waveData != null && aliveEnemiesInSector(sectorID) <= waveData.StartEnemyCount)
		{
			SpawnEnemy();
		}
	}

	/// <summary>
	/// Starts every enemy of sector lastClearedSector + 1 whose wave is next, then always pops the
	/// wave even if none matched.
	/// </summary>
	void SpawnEnemy()
	{
		foreach (EnemyController enemy in enemyList)
		{
			if (enemy.SectorID == lastClearedSector + 1 && enemy.Wave == currentWave + 1)	// 시작 줄 때 lastClearedSector를 0으로 초기화하기 때문에 1을 더한다.
			{
				StartCoroutine(enemy.SpawnCoroutine());
			}
		}

		removeWaveList();
	}

	/// <summary>
	/// Pops the front wave and counts it only when one exists, then reloads the timer from the new
	/// front, or 0 when none is left.
	/// </summary>
	void removeWaveList()
	{
		if (currentSector.WaveList.Count > 0)
		{
			currentSector.WaveList.RemoveAt(0);
			currentWave++;
		}
		
		setWaveRemainTime();
	}

	void setWaveRemainTime()
	{
		StageData.WaveData data = GetCurrentWaveData();
		if (data != null)
		{
			waveRemainTime = data.StartSecond;
		}
		else 
		{
			waveRemainTime = 0;
		}
	}

	StageData.WaveData GetCurrentWaveData()
	{
		if (currentSector.WaveList.Count > 0)
		{
			return currentSector.WaveList[0];
		}
		return null;
	}
	
	/// <summary>
	/// Opens every listed gate whose SectorID matches the cleared sector. It returns the last of
	/// these whose name contains "Exit" or "Boss", or null if none does.
	/// </summary>
	private GameObject OpenGatesToGoNextSector(int clearedSectorId)
	{
		GameObject nextGate = null;
		
		foreach (GameObject gate in gateList)
		{
			// 현재 섹터에 해당하는 게이트를 통해 다음 섹터로 이동할 수 있게 한다.
			if (gate.GetComponent<GateController>().SectorID == clearedSectorId)
			{
				gate.SendMessage("Open");

				if (gate.name.Contains("Exit") || gate.name.Contains("Boss"))
				{
					nextGate = gate;
				}
			}
		}


        lastClearedSector = clearedSectorId;

        // On the last sector currentSector stays put, and the timer reload then reads its emptied
        // wave list.
        if (lastClearedSector + 1 <= maxSector)
        {            
            currentSector = GameObject.Find("Sector " + (lastClearedSector + 1)).GetComponent<SectorController>();
        }
		
		currentWave = 0;
		waveRemainTime = 0;

		setWaveRemainTime();


		return nextGate;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(data.PlayerPosition, 1);

		Gizmos.color = Color.red;
		Gizmos.DrawLine(data.PlayerPosition, data.PlayerPosition + (Quaternion.AngleAxis(data.PlayerRotation, Vector3.up) * (transform.forward * 3)));
	}

    /// <summary>
    /// Pauses the stage. A finished time limit shows the time-out popup; otherwise a non-empty
    /// Weekdays value picks the day-dungeon death popup over the normal one.
    /// </summary>
    public override void PlayerDie()
    {
        SingletonMonoBehaviour<StageManager>.Instance.SetState(StageManager.StageState.PAUSE);

        if (useTimeAttackMode && timeRemain <= 0)
        {
            useTimeAttackMode = false;
            SingletonMonoBehaviour<UIStageManager>.Instance.UI_TimeOut();
        }
        else
        {
            if (string.IsNullOrEmpty(stageStaticData.Weekdays))
            {
                SingletonMonoBehaviour<UIStageManager>.Instance.UI_ShowPlayerDie();
            }
            else
            {
                SingletonMonoBehaviour<UIStageManager>.Instance.UI_ShowDayDungeonPlayerDie();
            }
        }
    }

    /// <summary>
    /// Marks the stage failed, stops the BGM and reports the run with Clear false. Elite stages use
    /// the elite finish request and others the character update request, and both responses go to
    /// OnPlayerDie.
    /// </summary>
    public override void StageFail()
    {
        SingletonMonoBehaviour<StageManager>.Instance.SetFail();

        SingletonMonoBehaviour<SoundManager>.Instance.StopBgm();


        PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo(Lobby.Inventory.PetInventoryController.PetEquipType.NORMAL);
        PlayerManager.PowerInfo inStagePowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo();
        if (IsEliteStage)
        {
            var message = MessageData.Data(
                "Clear", false,
                "Exp", SingletonMonoBehaviour<ScoreManager>.Instance.primitiveExp,
                "Gold", SingletonMonoBehaviour<ScoreManager>.Instance.rawGold,
                "Power", powerInfo.Power,
                "StageId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
                "StageDifficulty", (int)SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty,
                "ItemList", SingletonMonoBehaviour<ItemManager>.Instance.GetAcquiredItemsToServer(),	// 본섭 (SKILLBOOK, OPTION_CHIP)
                "UsedItemList", SingletonMonoBehaviour<ItemManager>.Instance.GetComsumedItemsToServer(),
                "PowerInfo", powerInfo,	// 본섭
                "InStagePowerInfo", inStagePowerInfo,
                "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),	// 본섭
                "Level", SingletonMonoBehaviour<PlayerManager>.Instance.level);

            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Stage/Elite/Finish", message, OnPlayerDie);

        }
        else
        {
            var message = MessageData.Data(
                "Clear", false,
                "Exp", SingletonMonoBehaviour<ScoreManager>.Instance.primitiveExp,
                "Gold", SingletonMonoBehaviour<ScoreManager>.Instance.rawGold,
                "Power", powerInfo.Power,
                "StageId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
                "StageDifficulty", (int)SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty,
                "ItemList", SingletonMonoBehaviour<ItemManager>.Instance.GetAcquiredItemsToServer(),	// 본섭 (SKILLBOOK, OPTION_CHIP)
                "UsedItemList", SingletonMonoBehaviour<ItemManager>.Instance.GetComsumedItemsToServer(),
                "PowerInfo", powerInfo,	// 본섭
                "InStagePowerInfo", inStagePowerInfo,
                "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),	// 본섭
                "Level", SingletonMonoBehaviour<PlayerManager>.Instance.level);

            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Player/Character/Update", message, OnPlayerDie);
        }
    }

    /// <summary>
    /// Applies the failure response to the account, the character and the inventory, refreshing
    /// first the full inventory and then the stage buff tab. It then resets stage buffs and item
    /// containers.
    /// </summary>
    void OnPlayerDie(string response)
    {
        SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = false;

        StageResultModel stageResultModel = JsonMapper.ToObject<StageResultModel>(response);
        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel(stageResultModel.accountModel);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(stageResultModel.updatedCharacterInfo);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(stageResultModel.updatedCharacterInfo.inventorySlotSize,
            stageResultModel.updatedCharacterInfo.socketCount,
            stageResultModel.updatedCharacterInfo.inventorySocketSlotSize,
            stageResultModel.updatedCharacterInfo.inventory,
            stageResultModel.updatedCharacterInfo.itemSlots);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(StaticData.ItemData.InventoryTabType.STAGE_BUFF_TAB,
            stageResultModel.updatedCharacterInfo.inventory, false);

        SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();
        SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

        // Returns to the lobby only when no elite stage is selected; the analytics page view is
        // sent in both cases.
        if (SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage == false)
        {
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
        }

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView(
            "/Stage/" + SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID + "_"
            + SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty.ToString() + "/Fail"
        );
    }

    /// <summary>
    /// Each resurrection adds STAGE_REVIVE_ADD_TIME to the limit before the player revives and the
    /// state returns to NORMAL.
    /// </summary>
    public override void ResurrectPlayer()
    {
        timeRemain += Constants.STAGE_REVIVE_ADD_TIME;		// 부활 횟수만큼 제한 시간을 늘려준다.

        SingletonMonoBehaviour<PlayerManager>.Instance.Resurrect();
        SingletonMonoBehaviour<StageManager>.Instance.SetState(StageManager.StageState.NORMAL);
    }

    /// <summary>
    /// Asks the server only with enough cash or during the first-death tutorial. Otherwise it shows
    /// a message and tells the UI the resurrection failed.
    /// </summary>
    public override void CheckResurrectPlayer()
    {
        bool isPlay = false;
        if (SingletonMonoBehaviour<AccountManager>.Instance.Cash >= PopupDie.GetResurrectCash() ||
            SingletonMonoBehaviour<StageManager>.Instance.firstDeathTutorial)
        {
            var message = MessageData.Data();

            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Stage/Resurrect", message, OnCheckResurrectPlayer, OnCheckResurrectPlayerError);
        }
        else
        {
            SingletonMonoBehaviour<UITestPopup>.Instance.ShowBox("Not enough cash");
            SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnPlayerResurrect(isPlay);
        }
    }

    void OnCheckResurrectPlayer(string response)
    {
        // A tutorial resurrection clears the flag instead of counting; paid ones increase
        // resurrectCount. Cash then comes from the server response.
        if (!SingletonMonoBehaviour<StageManager>.Instance.firstDeathTutorial)
        {
            resurrectCount++;
        }
        else
        {
            SingletonMonoBehaviour<StageManager>.Instance.firstDeathTutorial = false;
        }

        StageReviveModel model = JsonMapper.ToObject<StageReviveModel>(response);
        SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.cash;

        SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnPlayerResurrect(true);
    }

    /// <summary>
    /// Reports the failed request to the UI as a resurrection that did not happen.
    /// </summary>
    private bool OnCheckResurrectPlayerError(GeneralErrorModel errorModel)
    {
        SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnPlayerResurrect(false);

        return true;
    }
    
    public override int CurrentSectorId()
    {
        // Returns 0 before any sector has been resolved.
        if(currentSector == null)
        {
            return 0;
        }

        return currentSector.SectorID;
    }

    public override bool CanApplyExGauge()
    {
        return true;
    }
}

public partial class StageData
{
    /// <summary>
    /// Maps the stage type to the pet equipment set used there. Guild war uses the attack set for
    /// the player and GUILDWAR otherwise, and any unlisted type gets NORMAL.
    /// </summary>
    public static Lobby.Inventory.PetInventoryController.PetEquipType StageTypeToPetEquipType(StageData.StageType stageType, bool isPlayer = true)
    {
        if (stageType == StageData.StageType.TOWER_TRIAL)
        {
            return Lobby.Inventory.PetInventoryController.PetEquipType.TOWER_TRIAL;
        }

        if (stageType == StageData.StageType.ARENA)
        {
            return Lobby.Inventory.PetInventoryController.PetEquipType.ARENA;
        }

        if (stageType == StageData.StageType.TEAM_ARENA)
        {
            return Lobby.Inventory.PetInventoryController.PetEquipType.TEAMARENA;
        }

        if (stageType == StageData.StageType.WORLD_RAID)
        {
            return Lobby.Inventory.PetInventoryController.PetEquipType.WORLDRAID;
        }

        if (stageType == StageData.StageType.GUILD_WAR)
        {
            if (isPlayer)
            {
                return Lobby.Inventory.PetInventoryController.PetEquipType.GUILDWAR_ATTACK;
            }
            else
            {
                return Lobby.Inventory.PetInventoryController.PetEquipType.GUILDWAR;
            }
        }

        return Lobby.Inventory.PetInventoryController.PetEquipType.NORMAL;
    }
}
