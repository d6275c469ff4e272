/*
 * Runs a timed monster-wave stage. Enemies from child WaveControllers are spawned one at a time
 * whenever fewer than the current wave's limit are alive. The waves from RepeatStartWave on are
 * looped until totalWaveTime runs out, and the stage is then cleared. Setup happens in two steps:
 * InitStaticStageData reads scene data, and InitAfterLoadingComplete builds the spawn list and
 * starts a countdown that gates Update. When the player dies, the result is posted to the server
 * and the response updates the character and shows the result or returns to the lobby.
 */
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using UnityEngine;

public class MonsterWaveController : StageBase
{
    protected const string WAVE = "Wave";
    public GameObject WavePrefab;
    public int RepeatStartWave = 1;
    /// <summary>
    /// Indexed by currentWave; each entry's MaxEnemyCount caps how many enemies are alive at once.
    /// </summary>
    public List<StageData.MonsterWaveData> WaveList = new List<StageData.MonsterWaveData>();

    protected PlayerCamera playerCamera;
    protected int currentWave = 0;
    protected string sceneName;

    /// <summary>
    /// Number of spawned enemies not yet removed; SpawnEnemy raises it and RemoveEnemy lowers it.
    /// </summary>
    protected int remainEnemyCount = 0;
    protected int spawnCounter;
    /// <summary>
    /// Count of enemies that belong to waves at or after RepeatStartWave; this is the size of the
    /// block that the spawn loop repeats.
    /// </summary>
    protected int repeatListCount = 0;

    /// <summary>
    /// Counts down in Update, scaled by the enemy time scale; the stage clears when it drops below
    /// zero.
    /// </summary>
    protected SecureTypeForUnity.SecureFloat totalWaveTime = Constants.MAX_MONSTER_WAVE_TIME;
    public float TotalWaveTime { get { return totalWaveTime; } }
    protected int lastSpawnEnemyWave = 1;

    /// <summary>
    /// Collects effect paths for every child wave enemy's actions that have an animation file,
    /// including effects of projectiles those actions create. Action effect paths are de-duplicated
    /// but projectile paths are not. Both lists are preloaded into the effect pool at the user's
    /// pool size.
    /// </summary>
    protected override void LoadNPCEffect()
    {
        List<string> ePathList = new List<string>();
        List<string> rEPathList = new List<string>();
        WaveController[] componentsInChildren = GetComponentsInChildren<WaveController>(true);
        if (!componentsInChildren.IsNullOrEmpty())
        {
            for (int i = 0; i < componentsInChildren.Length; ++i)
            {
                foreach (var enemy in componentsInChildren[i].EnemyList)
                {
                    StaticData.NpcData npcData = SingletonMonoBehaviour<StaticDataManager>.Instance.npcInfo[enemy.npcIdStr];
                    foreach (var action in SingletonMonoBehaviour<StaticDataManager>.Instance.Action[npcData.ActionListId].values)
                    {
                        if (!string.IsNullOrEmpty(action.AnimationFilePath))
                        {
                            foreach (string effPath in action.EffectPath)
                            {
                                if (!ePathList.Contains(effPath))
                                {
                                    ePathList.Add(effPath);
                                }
                            }
                            foreach (StaticData.StateBase stateBase in action.StateList)
                            {
                                if (stateBase.GetType() == typeof(CreateProjectile))
                                {
                                    StaticData.Projectile projectile = SingletonMonoBehaviour<StaticDataManager>.Instance.projectile[(stateBase as CreateProjectile).ProjectileId];
                                    foreach (string effectPath in projectile.effectPath)
                                    {
                                        ePathList.Add(effectPath);
                                    }
                                    foreach (string runtimeEffectPath in projectile.runtimeEffectPath)
                                    {
                                        rEPathList.Add(runtimeEffectPath);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        FenberixEffectPool.instance.Preload(ePathList, SingletonMonoBehaviour<UserSettingManager>.Instance.visualEffectPoolSize);
        FenberixEffectPool.instance.Preload(rEPathList, SingletonMonoBehaviour<UserSettingManager>.Instance.visualEffectPoolSize);
    }

    public override void InitStaticStageData()
    {
        // The scene name is both the stage id and the key into monsterWaveGroupInfo used
        // throughout this class.
        sceneName = Application.loadedLevelName;
        currentWave = 0;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = sceneName;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = StageData.StageDifficultyType.EASY;

        initWaveData();
    }

    protected virtual void initSpawnEnemyList()
    {
        // Sorted by Wave so that enemyList is in wave order and the repeat block sits at the end.
        WaveController[] componentsInChildren = GetComponentsInChildren<WaveController>(true);
        Array.Sort(componentsInChildren, (x, y) => x.Wave.CompareTo(y.Wave));

        enemyList.Clear();
        if (!componentsInChildren.IsNullOrEmpty())
        {
            for (int i = 0; i < componentsInChildren.Length; ++i)
            {
                foreach (var enemy in componentsInChildren[i].EnemyList)
                {
                    this.enemyList.Add(enemy);

                    // Waves are zero-based here, so RepeatStartWave 2 counts enemies from the
                    // second sorted wave onward.
                    if (i >= this.RepeatStartWave - 1)
                        repeatListCount++;
                }
            }

            if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
            {
                // Appends a second copy of the repeat block. For N original enemies and repeat
                // size R, enemyList ends with N+R entries, and SpawnEnemy alternates between the
                // two copies.
                for (var i = this.RepeatStartWave - 1; i < componentsInChildren.Length; ++i)
                {
                    foreach (var enemy in componentsInChildren[i].EnemyList)
                    {
                        GameObject duplicatedObject = Instantiate(enemy.gameObject);
                        duplicatedObject.transform.parent = enemy.gameObject.transform.parent;
                        duplicatedObject.gameObject.SetActive( true );

                        duplicatedObject.transform.localPosition = enemy.transform.localPosition;
                        this.enemyList.Add(duplicatedObject.GetComponent<EnemyController>());
                    }
                }
            }
        }
    }

    public override void InitAfterLoadingComplete()
    {
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage = this;
        // The stage type must be set before initSpawnEnemyList, because that type is what makes it
        // add the duplicated repeat block.
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.MONSTER_WAVE;
        // Drops use the first wave's drop rule for the whole stage.
        SingletonMonoBehaviour<ItemManager>.Instance.InitManager(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo[sceneName].MonsterWaveList[0].ItemDropRule);
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey(Constants.MONSTERWAVE_TRY_AGAIN))
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues[Constants.MONSTERWAVE_TRY_AGAIN] = "false";
        }
        initSpawnEnemyList();
        // Moves currentWave off 0 before spawning starts (to 1 when WaveList has more than one
        // entry).
        levelupWaveData();
        StartCoroutine(StartDelay());
    }

    public override void InitCamera(GameObject player)
    {
        if (!player)
        {
            return;
        }
        playerCamera = player.GetComponent<PlayerCamera>();
        if (playerCamera)
        {
            // Camera angle is the stage's configured rotation plus the default offset.
            playerCamera.cameraAngle = this.data.CameraRotation + DEFAULT_CAMERA_ROTATION;
        }
    }

    public bool IsNewScore(string mwId, int score)
    {
        // A score counts as new only when it is strictly above the stored one; with nothing
        // stored, the baseline is 0.
        return SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt(mwId + "_Score", 0) < score;
    }

    public void SetNewScore(string mwId, int score)
    {
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt(mwId + "_Score", score);
    }

    /// <summary>
    /// Shows "READY" for three one-second ticks, then "START!" for one second, then clears the
    /// text. Only then is isLoadingComplete set, which lets Update start spawning and counting
    /// down.
    /// </summary>
    protected IEnumerator StartDelay()
    {
        int wait = 3;

        while (wait > 0)
        {
            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount("READY");
            yield return new WaitForSeconds(1f);
            wait--;
        }

        SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount("START!");
        yield return new WaitForSeconds(1f);
        SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(string.Empty);
        isLoadingComplete = true;
    }

    void Update()
    {
        if (isLoadingComplete == false || SingletonMonoBehaviour<StageManager>.Instance.IsPlaying() == false)
            return;

        totalWaveTime -= Time.deltaTime * GetEnemyTimeScale();

        // No new enemies spawn while a boss is active; RemoveEnemy switches back to normal when
        // the boss is removed.
        if (SingletonMonoBehaviour<StageManager>.Instance.IsBoss() == false)
        {
            SpawnEnemy();
        }

        if (totalWaveTime < 0)
        {
            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(string.Empty);
            KillEnemyOnClear();
            onSetClear();
        }
    }

    #region Override Methods
    protected void onSetClear()
    {
        playerCamera.gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action", "Victory", "direction", Vector3.forward));
        SingletonMonoBehaviour<StageManager>.Instance.SetClear();
    }

    #region Event functions
    public override void RemoveEnemy(GameObject enemyObject)
    {
        var enemyController = enemyObject.GetComponent<EnemyController>();
        remainEnemyCount--;

        // Removing a boss sets the stage back to normal, which lets Update resume spawning.
        if (NpcData.IsBossType(enemyController.npcData.Rank))
        {
            SingletonMonoBehaviour<StageManager>.Instance.SetNormal();
        }
    }
    #endregion

    #region Spawn Methods
    private void SpawnEnemy()
    {
        if (WaveList[currentWave].MaxEnemyCount > remainEnemyCount)
        {
            // Takes the next enemy in list order, whatever its wave; the wave limit only decides
            // whether a spawn happens this frame.
            EnemyController enemyController = enemyList[spawnCounter++] as EnemyController;
            remainEnemyCount++;

            if (spawnCounter == enemyList.Count)
            {
                // Wraps back to the first original repeat entry. Example: N=10, R=4, 14 entries;
                // after index 13 spawns, spawnCounter 14 becomes 6. The duplicate block then takes
                // the original block's local positions.
                spawnCounter -= repeatListCount * 2;

                for (int i = enemyList.Count - repeatListCount; i < enemyList.Count; i++)
                {
                    enemyList[i].transform.localPosition = enemyList[i - repeatListCount].transform.localPosition;
                }
            }
            else if (spawnCounter == enemyList.Count - repeatListCount)
            {
                // Reaching the duplicate block (counter 10 in the example) gives the original
                // block the duplicates' local positions before the duplicates spawn.
                for (int i = spawnCounter - repeatListCount; i < spawnCounter; i++)
                {
                    enemyList[i].transform.localPosition = enemyList[i + repeatListCount].transform.localPosition;
                }
            }

            // An enemy from a different wave advances currentWave, which updates MonsterLevel for
            // the spawns that follow.
            if (lastSpawnEnemyWave != enemyController.Wave)
            {
                levelupWaveData();
            }

            StartCoroutine(enemyController.SpawnCoroutine());

            lastSpawnEnemyWave = enemyController.Wave;

            if (NpcData.IsBossType(enemyController.npcData.Rank))
            {
                SingletonMonoBehaviour<StageManager>.Instance.SetBoss();
                enemyController.SetBossGauge();
            }
        }
    }

    #endregion

    #endregion

    #region Data Functions

    private void initWaveData()
    {
        data.Fatigue = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[sceneName].Ticket;
        data.NormalBGM = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[sceneName].NormalBgm;
        data.BossBGM = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[sceneName].BossBgm;
        
        data.MonsterLevel = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[sceneName].MonsterWaveList[0].MonsterLevel;
    }


    private void levelupWaveData()
    {
        // Advances through WaveList and wraps to RepeatStartWave after the last entry. Example: 5
        // waves, RepeatStartWave 2: 4 wraps to 2.
        if (currentWave < WaveList.Count - 1)
        {
            currentWave++;
        }
        else
        {
            currentWave = RepeatStartWave;
        }

        string waveId = WAVE + currentWave;

        // The level comes from the wave entry whose Id is "Wave" followed by the index.
        data.MonsterLevel = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[sceneName].MonsterWaveList.Find(obj => obj.Id == waveId).MonsterLevel;
    }
    #endregion

    #region Property

    public int GetCurrentWave()
    {
        return currentWave;
    }
    public string GetSceneName()
    {
        return sceneName;
    }
    #endregion

    public override void PlayerDie()
    {
        var playerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo(Lobby.Inventory.PetInventoryController.PetEquipType.NORMAL);
        var inStage = SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo();
        
        // Failure report: Clear is false, and it carries raw score values, consumed items and
        // power info for the character update request.
        var result = MessageData.Data(
            "Clear", false,
            "StageId", sceneName,
            "Point", SingletonMonoBehaviour<ScoreManager>.Instance.rawConquerPoint,
            "KillCount", SingletonMonoBehaviour<ScoreManager>.Instance.killCount,
            "Gold", SingletonMonoBehaviour<ScoreManager>.Instance.rawGold,
            "Power", playerInfo.Power,
            "UsedItemList", SingletonMonoBehaviour<ItemManager>.Instance.GetComsumedItemsToServer(),
            "PowerInfo", playerInfo,
            "InStagePowerInfo", inStage,
            "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
            "Level", SingletonMonoBehaviour<PlayerManager>.Instance.level);

        SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto("MonsterWave/CharacterUpdate", result, OnPlayerDie, OnError);
    }

    void OnPlayerDie(string response)
    {
        MonsterWaveRewardModel model = LitJson.JsonMapper.ToObject<MonsterWaveRewardModel>(response);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(model.updatedCharacterInfo);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.updatedCharacterInfo.inventory);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, model.updatedCharacterInfo.inventory, false);
        SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();
        // Tallies are cleared only after the server has answered, because the request above read
        // the consumed list.
        SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/MonsterWave/" + SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID + "/" + "Fail");

        // With a reward list the fail result screen is shown; without one the game goes straight
        // back to the lobby.
        if (model.rewardList != null)
        {
            SingletonMonoBehaviour<UIMonsterWaveManager>.Instance.SetResult(StageManager.StageState.FAIL, false, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, SingletonMonoBehaviour<ScoreManager>.Instance.conquerPoint, SingletonMonoBehaviour<ScoreManager>.Instance.gold, model);
        }
        else
        {
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
        }
    }

    bool OnError(GeneralErrorModel errorModel)
    {
        // For these two server error codes the game returns to the lobby and reports the error as
        // handled; other codes return false.
        if (errorModel.ErrorCode == 20032 || errorModel.ErrorCode == 20501)
        {
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY, null);
            return true;
        }

        return false;
    }

    IEnumerator onSetFail()
    {
        // Waits three seconds before marking the stage failed.
        yield return new WaitForSeconds(3f);
        SingletonMonoBehaviour<StageManager>.Instance.SetFail();
    }

    public override bool CanApplyExGauge()
    {
        return true;
    }
}
