/*
 * Runs one tower floor: it collects the wave controllers beneath it, counts their enemies, spawns
 * waves once entered and tracks kills until the floor is clear. A sector calls Enter, which
 * activates the floor, starts a coroutine that waits two seconds and then for InitData, spawns the
 * first waves and sets isStart, after which Update calls StartWave every frame. Two counters move
 * separately: RemoveEnemy lowers currentEnemyCnt, which decides IsClear, while DieInternalEnemy
 * lowers liveEnemyCnt. A positive time limit in the current floor data turns on a countdown that
 * kills the player when it reaches zero.
 */
using UnityEngine;
using StaticData;
using SecureTypeForUnity;
using System.Collections;
using System.Collections.Generic;

public class TowerFloorController : MonoBehaviour
{
    private const string FloorName = "Floor "; 

    /// <summary>
    /// Assigned by the owning sector's Awake; InitFloor copies it onto every enemy, and Enter skips
    /// the BGM change while it is 0.
    /// </summary>
    [HideInInspector] public int sectorId = 0; 
    public TowerSectorController nextSector; 

    /// <summary>
    /// Sectors sort their floors ascending by this number to get the play order.
    /// </summary>
    public int floorNumber; 
    public bool isBossFloor = false; 
    /// <summary>
    /// Enemies not yet passed to RemoveEnemy; IsClear is true once this is 0 or below.
    /// </summary>
    private int currentEnemyCnt = 0; 
    private int liveEnemyCnt = 0;
    /// <summary>
    /// Total enemies across all waves, counted once in InitFloor.
    /// </summary>
    private int maxEnemyCnt = 0; 
    /// <summary>
    /// Makes InitData run only once, and StartFloorInternal waits for it to become true.
    /// </summary>
    private bool isInitData = false;
	
    public bool useTimeAttackMode { get; set; }
    public float timeRemain { get { return _timeRemain; } set { _timeRemain = value; } }
	public float currentTime { get { return _currentTime; } set { _currentTime = value; } }
	
    private SecureFloat _timeRemain = 0f; 
	private SecureFloat _currentTime = 0f; 
	
	private List<TowerWaveController> waveList = new List<TowerWaveController>(); 

    private EnemyController boss = null; 
	
	/// <summary>
	/// Stays false until StartFloorInternal has spawned the first waves, so Update does nothing
	/// before that.
	/// </summary>
	private bool isStart = false; 

    void Awake()
    {
        useTimeAttackMode = false;
        timeRemain = 0f;
		currentTime = 0f;
    }

    // Use this for initialization
    void Start()
    {
        InitFloor();
    }

    // Update is called once per frame
    void Update()
    {

        // Update works only while the stage is playing, the floor is not yet clear and the floor
        // has started.
        if (!SingletonMonoBehaviour<StageManager>.Instance.IsPlaying() || IsClear() || !isStart)
            return; 

        if (useTimeAttackMode && timeRemain > 0f)
        { 
            timeRemain -= SingletonMonoBehaviour<TimeManager>.Instance.deltaTime; 
            // The value is clamped at zero and the mode is turned off, so the player is killed
            // once. For example 0.01 left with a deltaTime of 0.02 gives -0.01, which is clamped
            // to 0.
            if (timeRemain <= 0f)
            {
                timeRemain = 0f;
                useTimeAttackMode = false; 
                SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.SendMessage("DieInternal"); 
                // Returns before StartWave, so no wave spawns in the frame the player dies.
                return; 
            }
        }
		
		// Accumulated play time; RemoveEnemy adds it to TowerStageManager's clearTimeInSeconds
		// when the floor clears.
		currentTime += SingletonMonoBehaviour<TimeManager>.Instance.deltaTime; 
		
        StartWave();
    }

    private void InitFloor()
    {
        waveList.Clear();
        currentEnemyCnt = 0;
        liveEnemyCnt = 0;
        maxEnemyCnt = 0;
        // The true argument also finds waves on inactive children. Each wave gets a back-reference
        // to this floor and each enemy gets this floor's sector id.
        foreach (var wave in GetComponentsInChildren<TowerWaveController>(true))
        {
            if (wave != null)
            {
                wave.floorController = this; 
                waveList.Add(wave);

                if (wave.enemyList != null) 
                {
                    foreach (var enemy in wave.enemyList)
                    {
                        maxEnemyCnt++; 
                        enemy.SectorID = sectorId;
                    }
                }
            }
        }

        // Sorted by order, so StartWave visits the waves in that order.
        waveList.Sort((TowerWaveController wave1, TowerWaveController wave2) =>
        {
            return wave1.order.CompareTo(wave2.order);
        });

        // Both counters start at the total; for example 3 waves of 4 enemies start both at 12.
        currentEnemyCnt = maxEnemyCnt;
        liveEnemyCnt = maxEnemyCnt; 

        // A floor without enemies is clear at once and reported straight away.
        if (IsClear())
        {
            SingletonMonoBehaviour<TowerStageManager>.Instance.ClearFloor(this);
        }
    }

    // Called On Enter
    public void Enter()
    {
        if (sectorId != 0)
        {
           SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.PlayBgm(isBossFloor); 
        }
        
        // The object is activated before StartCoroutine because Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(StartFloorInternal());
        InitData();
    }

    private void InitData()
    {
        if (isInitData) return;
        isInitData = true;

        var floorData = SingletonMonoBehaviour<TowerStageManager>.Instance.currentFloorData;
        // With no floor data, isInitData still stays true, so the start coroutine continues, with
        // no timer or floor UI.
        if (floorData == null) return; 

        if (floorData.FloorIndex > 0)
        {
            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnSetTowerTrialFloor(floorData.FloorIndex); 
        }

        // TimeLimit is taken as seconds; any value of 0 or below hides the timer UI.
        if (floorData.TimeLimit > 0)
        { 
            useTimeAttackMode = true;
            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnSetTimerOnOff(true); 
            timeRemain = floorData.TimeLimit;
        }
        else
            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnSetTimerOnOff(false); 
 
        SingletonMonoBehaviour<ItemManager>.Instance.NextItemDropList(); 

        // The angry-boss UI appears only when rage mode is set and this floor holds a boss enemy.
        if (floorData.RageMode && bossEnemey)
            SingletonMonoBehaviour<UIStageManager>.Instance.UI_BossAngryMode(UIStageManager.BossPhase.TOWER_ANGRY);
    }

    /// <summary>
    /// Finds and caches the first enemy whose rank is a boss type, breaking out of both loops. If
    /// none exists it returns null, and the search runs again on every later call.
    /// </summary>
    private EnemyController bossEnemey
    {
        get
        {
            if (boss)
            {
                return boss; 
            }
            foreach (var wave in GetComponentsInChildren<TowerWaveController>(true))
            {
                if (wave.enemyList != null)
                {
                    foreach (var enemy in wave.enemyList)
                    {
                        if (NpcData.IsBossType(enemy.npcData.Rank))
                        {
                            boss = enemy; 
                            break;
                        }
                    }
                }
                if (boss)
                    break;
            }
            return boss; 
        }
    }

    private void KillPlayer()
    {
        UISystemMessage.UI_OnSetMessage("Root Panel", Locale.Locale.Localize("UI.Stage.Warning.Message01"));
        if (SingletonMonoBehaviour<PlayerManager>.Instance.Player.stateController)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.Player.stateController.AddState(
                MessageData.Data("Id", gameObject.name,
                    "stateList", new List<StateBase>()
					{
						new StaticData.KillPlayer()
					}
                )
            );
        }
    }

    IEnumerator StartFloorInternal()
    { 
        // The two-second wait is scaled by baseTimeScale, and WaitForSeconds is also affected by
        // Time.timeScale.
        yield return new WaitForSeconds(2f * SingletonMonoBehaviour<TimeManager>.Instance.baseTimeScale);

        // Waits one frame at a time until InitData has run through Enter.
        while (!isInitData)
            yield return null;

        if (isBossFloor && bossEnemey)
        { 
            SingletonMonoBehaviour<PlayerManager>.Instance.OnEnterBossSector();
        }

        // The first spawn happens before isStart is set, and Update's per-frame spawning follows
        // it.
        StartWave();
        isStart = true;

        SingletonMonoBehaviour<GameUtilManager>.Instance.StopCameraFadeEffect(false);
    }

    private void StartWave()
    {
        if (waveList != null)
        {
            foreach (var wave in waveList)
            {
                wave.CheckAndSpwan();
            }
        }
    }

    public bool IsAllEnemyDied()
    {
        // True once one or no enemy is left by the DieInternalEnemy count.
        return liveEnemyCnt <= 1;
    }

    public bool IsClear()
    {
        return currentEnemyCnt <= 0;
    }

    public int deadEnemyCnt
    { 
        // For example 12 total with 9 remaining gives 3.
        get { return maxEnemyCnt - currentEnemyCnt; } 
    }

    // Kill
    public void RemoveEnemy(EnemyController enemy)
    {
        // The counter drops even for a null enemy; only a non-null enemy is passed on to the
        // waves.
        currentEnemyCnt--;

        if (enemy && waveList != null)
        {
            foreach (var wave in waveList)
            {
                wave.RemoveEnemy(enemy);
            }
        }

        // This runs on every call while the count is at or below zero, so each extra call adds to
        // clearedFloorCount again. The gold is a snapshot of ScoreManager's total at that moment.
        if (IsClear())
        { 
            SingletonMonoBehaviour<TowerStageManager>.Instance.clearedFloorCount++;
            SingletonMonoBehaviour<TowerStageManager>.Instance.enemyGold = SingletonMonoBehaviour<ScoreManager>.Instance.gold; 
            SingletonMonoBehaviour<TowerStageManager>.Instance.clearTimeInSeconds += currentTime; 
			
			useTimeAttackMode = false; 
        }  
    }

    public void DieInternalEnemy(EnemyController enemy)
    {
        liveEnemyCnt--;
        // Once one or no enemy is left alive by this count, any living box enemy stops the
        // countdown.
        if (liveEnemyCnt <= 1)
        {
            for (int i = 0; i < waveList.Count; ++i)
            {
                var wave = waveList[i];
                foreach (var enemyClass in wave.enemyList)
                {
                    if (enemyClass.isDead == false && enemyClass.IsBox)
                    {
                        useTimeAttackMode = false; 
                        return; 
                    }
                }
            }
        }
    }

    // Time Attack Effect
    private void AddTime()
    {
        timeRemain += 2f; 
        if (useTimeAttackMode)
        { 
            SingletonMonoBehaviour<UIStageManager>.Instance.TimeAttackAddEffect(); 
        }
    }

    /// <summary>
    /// Passes the clear request on to every wave.
    /// </summary>
    public void ClearEnemy()
    {
        foreach (var wave in waveList)
        {
            wave.ClearEnemy();
        }
    }

    public void EnterNext()
    {
        // Does nothing when no next sector is assigned.
        if (nextSector)
        {
            nextSector.Enter();
        }
    }

    public void RemoveTimer()
    {
        useTimeAttackMode = false; 
        SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnSetTimerOnOff(false);
    }
}
