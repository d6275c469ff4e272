/*
 * Runs a timed guild tower floor on top of MonsterWaveController. Static data comes from the stage
 * id and the floor number; after loading, the first enemy in the list is spawned deactivated and
 * kept as the raid boss, and the player's commands stay off until the start delay ends. Each
 * playing frame, Update counts the time limit down and spawns at most one enemy. When the time
 * runs out or the boss is removed, the other enemies are cleared and the floor ends.
 */
using UnityEngine;
using System.Collections;
using SecureTypeForUnity;
using StaticData;
using Stage.NPC;

public class GuildTowerStageController : MonsterWaveController 
{
	private GuildTowerData guildTowerData;
	private GuildTowerFloorData currentFloorData;

	private EnemyController raidBoss = null;

	/// <summary>
	/// The value is kept in a SecureLong; the property relies on its conversions to and from long.
	/// </summary>
	private SecureLong _bossDamage = 0;
	public long BossDamage { 
		get{
			return _bossDamage;
		}
		set {
			_bossDamage = value;
		}
	}

	public override void InitStaticStageData()
	{
		guildTowerData = SingletonMonoBehaviour<StaticDataManager>.Instance.guildTowerData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];

		currentWave = 0;
		// Floor numbers start at 1, so floor 1 reads FloorList[0].
		currentFloorData = guildTowerData.FloorList[SingletonMonoBehaviour<StageManager>.Instance.guildTowerFloor - 1];
		data.MonsterLevel = currentFloorData.MonsterLevel;
		data.NormalBGM = guildTowerData.Bgm;
		data.BossBGM = guildTowerData.Bgm;

		totalWaveTime = Constants.MAX_GUILD_TOWER_TIME;
	}
	
	public override void InitAfterLoadingComplete()
	{
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage = this;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.GUILD_TOWER;
		
		//アイテム出現ルール初期化
		SingletonMonoBehaviour<ItemManager>.Instance.InitManager(currentFloorData.ItemDropRule);
		
		//プレイヤーのアクションコマンド無効化
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = false;
		
		initSpawnEnemyList();
		// Moves currentWave from 0 to 1 before the first spawn when WaveList has at least two
		// entries.
		levelupWaveData();
		spawnEnemy(false);
		// The boss must be enemyList[0]; killEnemyOnClearExceptBoss starts at index 1 for the same
		// reason.
		raidBoss = enemyList[0] as EnemyController;
		StartCoroutine (startDelay());
	}
		
	private IEnumerator startDelay()
	{
		yield return StartCoroutine(StartDelay());
		raidBoss.ActivateEnemy();
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = true;
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAggressiveMode();
	}
	
	
	private bool levelupWaveData()
	{
		// Stops at the last index and returns false, so the wave never runs past WaveList.
		if (currentWave < WaveList.Count - 1) {
			currentWave++;
			return true;
		}
		return false;
	}

	private void Update()
	{
		if (!isLoadingComplete)
			return;
			
		if (!SingletonMonoBehaviour<StageManager>.Instance.IsPlaying()) {
			return;
		}
		totalWaveTime -= Time.deltaTime;
		if (totalWaveTime < 0) {
			SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount (string.Empty);
			killEnemyOnClearExceptBoss ();
			ReportBoss ();
			SingletonMonoBehaviour<StageManager>.Instance.SetClear();
			SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().DeactivateAI();
		} else {
			spawnEnemy(true);
		}
	}

	// カメラの距離初期化
	public override void InitCamera (GameObject player)
	{
		if (!player) {
			return;
		}
		playerCamera = player.GetComponent<PlayerCamera> ();
		if (playerCamera) {
			playerCamera.cameraAngle = data.CameraRotation + this.DEFAULT_CAMERA_ROTATION;
			playerCamera.Height = 13;
			playerCamera.Distance = 13;
			playerCamera.SyncCamera();
			playerCamera.SetMoveView ();
		}
	}
	
	private void spawnEnemy(bool isActivateAi)
	{
		// Spawns only while the living count is under the current wave's MaxEnemyCount and
		// unspawned enemies remain; with a cap of 5 and 5 alive, nothing spawns until RemoveEnemy
		// lowers remainEnemyCount.
		if (WaveList[currentWave].MaxEnemyCount > remainEnemyCount && spawnCounter < enemyList.Count) {
			EnemyController enemy = enemyList[spawnCounter] as EnemyController;
			spawnCounter++;
			remainEnemyCount++;
			// A change of wave between consecutive spawns advances currentWave by one step, not
			// straight to enemy.Wave.
			if (lastSpawnEnemyWave != enemy.Wave) {
				levelupWaveData();
			}
			if (isActivateAi) {
				StartCoroutine(enemy.SpawnCoroutine());
			} else {
				StartCoroutine(SpawnDeactivatedEnemy(enemy));
			}
			lastSpawnEnemyWave = enemy.Wave;
		}
	}
		
	private IEnumerator SpawnDeactivatedEnemy(EnemyController enemy)
	{
		yield return StartCoroutine(enemy.SpawnDeactivatedEnemy());
		enemy.SetBossGauge();
		yield return null;
	}
	
	public override void RemoveEnemy (GameObject enemyObject)
	{
		EnemyController enemy = enemyObject.GetComponent<EnemyController>();
		remainEnemyCount--;
		// Any removal lowers the count; only a boss-rank removal ends the floor.
		if (NpcData.IsBossType(enemy.npcData.Rank)) {
			killEnemyOnClearExceptBoss();
			onSetClear();
		}
	}
	
	public override void PlayerDie()
	{
		StageFail();
	}
	
	public override void StageFail()
	{
		ReportBoss ();
		SingletonMonoBehaviour<StageManager>.Instance.SetFail();
	}

	private void killEnemyOnClearExceptBoss()
	{
		for (int i = 1; i < enemyList.Count; i++) {
			EnemyController myEnemy = enemyList[i] as EnemyController;
			if (myEnemy != null) {
				myEnemy.DieOnClear();
			}
		}
		raidBoss.DeactivateEnemy();
	}

	protected void ReportBoss()
	{
		// The boss is reported with WORLD_RAID rank whatever its own rank is.
		SingletonMonoBehaviour<BattleManager>.Instance.DieNpc(raidBoss.GetInstanceID(), raidBoss.npcData.Id, NpcData.NPCRankType.WORLD_RAID, raidBoss.Level);
	}
	
	public override bool CanApplyExGauge ()
	{
		return true;
	}
}
