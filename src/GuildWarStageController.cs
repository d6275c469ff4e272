/*
 * Runs a timed duel against one opponent object, plus any enemies under a WaveController child.
 * Static data is found by the loaded scene name; after loading, the player's commands are
 * disabled, the opponent is set up, all enemies are spawned and an optional camera animation
 * plays. When the start delay ends, the opponent's AI, the player, delayed skills and start buffs
 * are started in that order, and only then is isLoadingComplete set, so Update begins counting
 * time. When time runs out, the result depends on opponentDamage against the opponent's hp.
 */
using UnityEngine;
using System.Collections;
using SecureTypeForUnity;
using StaticData;
using Stage.NPC;

public class GuildWarStageController : MonsterWaveController
{
	public struct DefenderInfo
	{
		public GameObject go;
		public GuildWarOpponentController controller;
	}

	public GameObject opponentObject;
	private GuildWarTowerData towerData;
	private DefenderInfo _opponent;

	public int opponentDamage = 0;  //現在は総ダメージではなく累計ダメージ

	// 2014-02-13 アクションビュー切り替えのタイミングによる違和感の対策処理を追加
	protected CameraController cameraController;
	protected GameObject mainCam;
	// 2014-02-20 カメラの距離と高さを動的に変える仕様に変更
	public float cameraDistance = 13f;
	public float cameraHeight = 13f;

	/// <summary>
	/// DefenderInfo is a struct, so callers get a copy; setting its fields does not change
	/// _opponent.
	/// </summary>
	public DefenderInfo opponent {
		get {
			return _opponent;
		}
	}
	
	public override void InitStaticStageData()
	{
		currentWave = 0;
		// The scene name overwrites CurrentStageID before it is used as the key into
		// guildWarTowerData.
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = Application.loadedLevelName;
		towerData = SingletonMonoBehaviour<StaticDataManager>.Instance.guildWarTowerData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];
		data.MonsterLevel = towerData.MonsterLevel;
		data.NormalBGM = towerData.Bgm;
		data.BossBGM = towerData.Bgm;
		
		totalWaveTime = Constants.MAX_GUILD_WAR_TIME;
		
		opponentDamage = 0;
	}
	
	private void InitOpponent()
	{
		_opponent.go = opponentObject;
		_opponent.controller = opponentObject.GetComponent<GuildWarOpponentController>();
		_opponent.controller.ignoreCrach = true;
		// The object is activated before it receives INIT.
		opponentObject.SetActive(true);
		
		opponentObject.QuietSendMessage(MessageConstants.INIT);

		// Gives GuildWarManager the same opponent object.
		SingletonMonoBehaviour<GuildWarManager>.Instance.opponentObject = _opponent.go;
	}
		
	public override void InitAfterLoadingComplete()
	{
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStage = this;
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.GUILD_WAR;
		// Set true below only when the tower has no camera animation list.
		SingletonMonoBehaviour<StageManager>.Instance.canCameraAnimationBeTurnedOff = false;
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = false;
		InitOpponent();
		SetMainCamera();
		
		// 2014-02-18 仕様変更対応
		initSpawnEnemyList();
		// Starts every enemy in enemyList at once, each with its own SpawnCoroutine.
		spawnEnemy(true);
		StartCoroutine (startDelay());

		if(towerData.CameraAnimationInfoList != null){
			StartCoroutine(startCameraAnimation());
		}
		else {
			SingletonMonoBehaviour<StageManager>.Instance.canCameraAnimationBeTurnedOff = true;
		}
	}
	
	public override void StartAI()
	{
		// The AI type from tower data is applied before the AI is activated.
		_opponent.controller.playerAi.SetAiData (towerData.AiType);
		_opponent.controller.playerAi.ActivateAI();
		_opponent.controller.playerAi.ActivateAggressiveMode();
	}
	
	//開始直後の遅延後に呼ばれます
	private void StartPlayer()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = true;
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.playerAi.ActivateAggressiveMode();
		
		// 試練ゲート用開始時アクションスキル
		// 無敵
		if (towerData.PlayerShiledType == SetShieldState.ShieldType.UNHITABLE) {
			SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.UnhitableFlag++;
		}
		// ノックバックでけず
		else if(towerData.PlayerShiledType == SetShieldState.ShieldType.SUPERARMOR) {
			SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.SuperArmorFlag++;
		}
		// ノックアップでもけず
		else if(towerData.PlayerShiledType == SetShieldState.ShieldType.SSUPERARMOR) {
			SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.SSuperArmorFlag++;
		}
		// 投げでもけず
		else if(towerData.PlayerShiledType == SetShieldState.ShieldType.SSSUPERARMOR) {
			SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.SSSuperArmorFlag++;
		}
		//被ダメージ0
		else if(towerData.PlayerShiledType == SetShieldState.ShieldType.HIT_NODAMANGE) {
			SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.HitNoDamage++;
		}
		//エリートデスマッチではプレイヤーとのコリジョンを無視する
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.ignoreCrach = true;
	}
	
	private void UseDelayedSkills()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.skillController.UseDelayedSkillList();
		_opponent.controller.skillController.UseDelayedSkillList();
	}

	private void UseBuff()
	{
		var playerBuff = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<BuffController>();
		// A missing BuffController tests false and is skipped. The player gets the stage and start
		// buffs, the opponent only the start buff.
		if (playerBuff) {
			playerBuff.UseStageBuff();
			playerBuff.UseStartBuff();
		}
		
		var enemyBuff = _opponent.go.GetComponent<BuffController>();
		if (enemyBuff) {
			enemyBuff.UseStartBuff();
		}
	}

	//遅延処理の後に呼ばれるコルーチン
	private IEnumerator startDelay()
	{
		yield return StartCoroutine(StartDelay());
		StartAI();
		StartPlayer();								//クライマックスゲートの試練ゲートの無敵があるので、スタートの遅延後のみ
		UseDelayedSkills();
		UseBuff();
		//エリートデスマッチ専用の始まりフラグがなくなったので、共通のフラグを使用します
		isLoadingComplete = true;
	}
	
	private void Update()
	{
		if (!isLoadingComplete || !SingletonMonoBehaviour<StageManager>.Instance.IsPlaying()) {
			return;
		}
		
		totalWaveTime -= Time.deltaTime;
		if (totalWaveTime < 0) {
			// Reaching the hp exactly counts as a clear: 4800 damage against 4800 hp clears, while
			// 4799 fails.
			if (opponentDamage >= SingletonMonoBehaviour<GuildWarManager>.Instance.opponentModel.hp) {
				StageClear();
			} else {
				StageFail();
			}
		}
	}
	
	// 2014-02-15 エネミーリストの作成処理に関しては、MonsterWaveController側と仕様を統一した。
	protected override void initSpawnEnemyList()
	{
		var enemyWave = GetComponentInChildren<WaveController>();
		// Without a WaveController child, the list is left as it was, not cleared.
		if (!enemyWave) {
			return;
		}
		
		enemyList.Clear();
		foreach ( EnemyController enemy in enemyWave.EnemyList ) {
			enemyList.Add(enemy);
		}
	}
	
	private void spawnEnemy(bool isActivateAi)
	{
		foreach (EnemyController enemy in enemyList)
		{
			StartCoroutine(enemy.SpawnCoroutine());
		}
	}
		
	public override void RemoveEnemy (GameObject enemyObject)
	{
		// Enemy removals only lower the count; they do not end the stage.
		remainEnemyCount--;
	}
	
	public override void PlayerDie()
	{
		StageFail();
	}
	
	public override void StageFail()
	{
		// Stops all AI and input first, then reports the opponent with PVP rank before marking the
		// stage failed.
		DeactivateAll ();
		ReportBoss();
		SingletonMonoBehaviour<StageManager>.Instance.SetFail();
	}
	
	protected void ReportBoss()
	{
		SingletonMonoBehaviour<BattleManager>.Instance.DieNpc(opponent.controller.GetInstanceID(), opponent.controller.id, NpcData.NPCRankType.PVP, opponent.controller.Level);
	}
	
	public void StageClear()
	{
		// Unlike StageFail, no DieNpc report is sent on clear.
		DeactivateAll();
		
		SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount (string.Empty);
		SingletonMonoBehaviour<StageManager>.Instance.SetClear();
	}
	
	private void DeactivateAll()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<ActionCommandController>().enabled = false;
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.playerAi.StopAI();
		_opponent.controller.playerAi.StopAI();
		// Player and opponent AI are stopped before this check, so they stay stopped even when
		// enemyList is null.
		if (enemyList == null) {
			return;
		}
		foreach ( EnemyController enemy in enemyList ) {
			IAiScript ai = enemy.gameObject.GetComponent<IAiScript>();
			if (ai) {
				ai.DeactivateAI();
			}
		}
	}
	
	public override bool CanApplyExGauge()
	{
		return false;
	}
	
	// 2014-02-22 試練ゲートの発光エフェクト OAに対応
	public override bool CanUseExSkillState()
	{
		return true;
	}
	
	// 2014-03-21 試練ゲートの対戦相手が使った場合のペットスキルはスタンになるレアを追加。
	public override bool OnlyUsePetStun()
	{
		return true;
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
			// Height and distance come from the public fields, 13 by default, instead of fixed
			// numbers.
			playerCamera.Height = cameraHeight;
			playerCamera.Distance = cameraDistance;
			playerCamera.SyncCamera();
			playerCamera.SetMoveView ();
		}
	}

	/// <summary>
	/// メインカメラの設定
	/// 2014-02-14 カメラ挙動の制御用にカメラ関連のコンポーネントを取得する
	/// </summary>
	protected void SetMainCamera()
	{
		var cameraObject = GameObject.FindGameObjectWithTag("CameraController");
		if (cameraObject) {
			cameraController = cameraObject.GetComponent<CameraController>();
			if (cameraController) {
				// The main camera is looked up only when a CameraController is found; otherwise
				// both fields stay null.
				mainCam = GameObject.FindGameObjectWithTag("MainCamera");
			}
		}
	}
	
	/// <summary>
	/// カメラの挙動と挙動開始までの時間を初期化する処理
	/// </summary>
	protected IEnumerator startCameraAnimation()
	{
		foreach(CameraAnimationInfo a in towerData.CameraAnimationInfoList){
			if(a != null){
				// Waits run one after another, so each AnimationStartTime counts from the previous
				// animation's start: times 2 and 3 start the second animation about 5 seconds in.
				// Null entries are skipped without waiting.
				yield return new WaitForSeconds(a.AnimationStartTime);

				cameraController.PlayerSet(SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject);
				mainCam.SetActive(true);
				cameraController.AnimationStart(a.CameraAnimation);
			}
		}
		// After the last entry, the player camera returns to its move view.
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<PlayerCamera>().SetMoveView();
	}
}
