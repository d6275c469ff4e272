/*
 * Runs a timed world raid stage on top of MonsterWaveController. Setup spawns the boss as
 * enemyList[0] without AI, then plays its entrance and the intro camera path. After a delay it
 * activates the boss and the player's controls. Update counts down totalWaveTime and spawns at
 * most one enemy per frame within each wave's cap. When time runs out or the boss is removed, the
 * other enemies are cleared and the boss is reported.
 */
using UnityEngine;
using System.Collections;
using StaticData;

using SecureTypeForUnity;
using KritikaMobile.Behavior;

public class WorldRaidStageController : MonsterWaveController
{	
	private EnemyController raidBoss;
	protected CameraController cameraController;
	protected GameObject mainCam;
	public bool isCameraAnimationCompleted;
	
	protected WorldRaidData wwd;
	
	public float cameraDistance = 4.9f;
	public float cameraHeight = 4.9f;
	
	/// <summary>
	/// Stored as SecureLong; the property converts to and from long.
	/// </summary>
	private SecureLong _bossDamage = 0L;
	public long BossDamage { get { return (long) _bossDamage; } set { _bossDamage = value; } }
	
	public override void InitStaticStageData()
	{
		this.wwd = StaticDataManager.Instance.worldRaidData[StageManager.Instance.CurrentStageID];
		
		this.data.MonsterLevel = this.wwd.MonsterLevel;
		this.data.NormalBGM = this.wwd.Bgm;
		this.data.BossBGM = this.wwd.Bgm;
		
		// BattleLimitTime becomes the countdown that Update consumes.
		this.totalWaveTime = this.wwd.BattleLimitTime;
	}
	
	public override void InitAfterLoadingComplete()
	{
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage = this;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.WORLD_RAID;
		SingletonMonoBehaviour<StageManager>.Instance.canCameraAnimationBeTurnedOff = false;
		
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = false;
		// The list is built before spawnEnemy runs, and the boss is then read from enemyList[0].
		this.initSpawnEnemyList();
		
		SetMainCamera();
		
		this.spawnEnemy(false); 
		
		raidBoss = enemyList[0] as EnemyController;
		
		// The three coroutines run side by side, and only startDelay gates play through
		// isLoadingComplete.
		StartCoroutine(startDelay());
		StartCoroutine(startAction());
		StartCoroutine(startCameraAnimation());
	}
	
	IEnumerator startDelay()
	{
		yield return new WaitForSeconds(2);
		
		// PC 카메라 이동
		yield return StartCoroutine(StartDelay());
		
		raidBoss.ActivateEnemy();
		raidBoss.SetBossGauge();
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = true;
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAggressiveMode();
		isLoadingComplete = true;
		
		currentWave++;
	}
	
	IEnumerator startAction()
	{
		yield return null;
		
		AppearAction.Action(raidBoss.gameObject);
	}
	
	/// <summary>
	/// Plays the first WorldRaid camera path that is flagged isStage, matches this stage ID and has
	/// waveNpcIndex 0. It marks completion even when no path matches.
	/// </summary>
	protected IEnumerator startCameraAnimation()
	{
		yield return null;
		
		foreach(var _camInfo in StaticDataManager.Instance.stageInfo["WorldRaid"].CameraAnimationInfoList)
		{
			if(_camInfo.isStage && _camInfo.stageId.Equals(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID) && _camInfo.waveNpcIndex == 0)
			{
				CameraAnimationInfo camInfo = _camInfo;
				cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_ON_PATH, MessageData.Data("info", camInfo));
				
				AnimationState camAnimation = mainCam.GetComponent<Animation>()[camInfo.cameraAnimationPath];
				
				if(camAnimation != null && camAnimation.length > 0.1f && camAnimation.length < 5f)
					yield return new WaitForSeconds(camAnimation.length);

				mainCam.GetComponent<CameraAnimationController>().TurnOff(false);
				
				break;
			}
		}
		
		isCameraAnimationCompleted = true;
	}
	
	/// <summary>
	/// Each frame while playing, time is spent and one spawn is tried. At zero or below, the other
	/// enemies die, the boss is reported, the stage is cleared and the player's AI is turned off.
	/// </summary>
	public void Update()
	{
		if(isLoadingComplete && StageManager.Instance.IsPlaying())
		{
			if(this.totalWaveTime > 0)
			{
				this.totalWaveTime -= Time.deltaTime;
				this.spawnEnemy(true);
			}
			else
			{
				UIInGameManager.Instance.UI_OnGetStartCount(string.Empty);
				this.killEnemyOnClearExceptBoss();
				
				this.ReportBoss();
				
				StageManager.Instance.SetClear();
				PlayerManager.Instance.Player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().DeactivateAI();
			}
		}
	}
	
	protected virtual void killEnemyOnClearExceptBoss()
	{
		for (int i = 1; i < enemyList.Count; i++)
		{
			var enemy = enemyList[i] as EnemyController;

			if(enemy != null)
			{
				enemy.DieOnClear();
			}
		}
		
		raidBoss.DeactivateEnemy();
	}

	protected virtual void ReportBoss()
	{
		SingletonMonoBehaviour<BattleManager>.Instance.DieNpc(raidBoss.GetInstanceID(), raidBoss.npcData.Id, NpcData.NPCRankType.WORLD_RAID, raidBoss.Level);
	}
	
	/// <summary>
	/// Adds a PlayerCamera when the fighter has none, then applies the stage angle plus the
	/// default, the inspector height and distance, and syncs the camera.
	/// </summary>
	public override void InitCamera(GameObject player)
	{
		if(!player)
			return;

		playerCamera = player.GetComponent<PlayerCamera>();

		if(playerCamera == null)
		{
			playerCamera = player.AddComponent<PlayerCamera>();
		}
				
		if(playerCamera)
		{
			playerCamera.cameraAngle = this.data.CameraRotation + DEFAULT_CAMERA_ROTATION;
			playerCamera.Height = cameraHeight;
			playerCamera.Distance = cameraDistance;
			playerCamera.SyncCamera();
			playerCamera.SetMoveView();
		}
	}
	
	protected void SetMainCamera()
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
	/// Spawns an enemy with its AI off and then sets the boss gauge; the opening boss spawn goes
	/// through here.
	/// </summary>
	private IEnumerator SpawnDeactivatedEnemy(EnemyController enemy)
	{
		yield return StartCoroutine(enemy.SpawnDeactivatedEnemy());

		enemy.SetBossGauge();
		
		yield return null;
	}

	/// <summary>
	/// Every removal lowers the live count that caps spawning, but only a boss-rank enemy clears
	/// the stage.
	/// </summary>
	public override void RemoveEnemy(GameObject enemyObject)
	{
		EnemyController enemy = enemyObject.GetComponent<EnemyController>();
		
		remainEnemyCount--;
		
		if(NpcData.IsBossType(enemy.npcData.Rank))
		{
			killEnemyOnClearExceptBoss();

			onSetClear();
		}
	}

	public override void PlayerDie()
	{
		StageFail();
	}

	/// <summary>
	/// The boss is reported even on failure, before the stage is set to fail.
	/// </summary>
	public override void StageFail()
	{
		ReportBoss();
		StageManager.Instance.SetFail();
	}
	
	public override bool CanApplyExGauge()
	{
		return true;
	}

	/// <summary>
	/// Spawns at most one enemy per call. It does so only while the current wave exists, its
	/// MaxEnemyCount exceeds the live count and unspawned entries remain. With a cap of 3 and 3
	/// alive, nothing spawns until RemoveEnemy lowers the count.
	/// </summary>
	private void spawnEnemy(bool isActivateAi)
	{
		if(WaveList.Count > currentWave && WaveList[currentWave].MaxEnemyCount > remainEnemyCount && spawnCounter < enemyList.Count)
		{		
			EnemyController enemy = enemyList[spawnCounter] as EnemyController;
			
			spawnCounter++;
			remainEnemyCount++;

			// An enemy from a different wave than the last one spawned moves currentWave forward
			// by one.
			if(lastSpawnEnemyWave != enemy.Wave)
			{
				levelupWaveData();
			}

			if(isActivateAi)
			{
				StartCoroutine(enemy.SpawnCoroutine());
			}
			else
			{
				StartCoroutine(SpawnDeactivatedEnemy(enemy));
			}
			
			lastSpawnEnemyWave = enemy.Wave;
		}
	}

	/// <summary>
	/// Advances currentWave unless it is already the last index of WaveList, and returns whether it
	/// moved.
	/// </summary>
	private bool levelupWaveData()
	{
		if(currentWave < WaveList.Count - 1)
		{
			currentWave++;
			return true;
		}

		return false;
	}
}
