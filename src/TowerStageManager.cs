/*
 * Keeps the state of one tower trial run in a singleton that survives scene loads. Prepare resets
 * that state and sets the stage type, InitData loads the map and records the player's power, and
 * floor controllers register through AddFloor and leave through ClearFloor until none remain. The
 * tower type selects which floor table, character progress fields and saved last-try key the other
 * accessors read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SecureTypeForUnity;

public class TowerStageManager : SingletonMonoBehaviour<TowerStageManager>
{
    public enum TowerType
    {
        PHYSICAL,
        MAGICAL,
    }

    public TowerSectorController currentSector = null;
    public TowerType currentTowerType;
    [HideInInspector] public StaticData.TowerMapData mapData = null;
    [HideInInspector] public string currentMapId = null;

    [HideInInspector] public SecureInt clearedFloorCount = 0;
    [HideInInspector] public SecureInt lastClearedFloor = 0;
    [HideInInspector] public int playerPower = 0;
    [HideInInspector] public SecureFloat clearTimeInSeconds = 0.0f;

    [HideInInspector] public int enemyGold = 0;

    [HideInInspector] public KritikaMobile.Network.Model.ItemDropModel itemDropModel = new KritikaMobile.Network.Model.ItemDropModel();

    /// <summary>
    /// Floors not yet cleared, keyed by floor number; isClear is derived from this dictionary
    /// becoming empty.
    /// </summary>
    private Dictionary<int, TowerFloorController> floorDic = new Dictionary<int, TowerFloorController>();

    public KritikaMobile.Behavior.PlayerStandAction playerStandAction = new KritikaMobile.Behavior.PlayerStandAction();

    private Dictionary<int, StaticData.TowerFloorData> floorDataDic = new Dictionary<int, StaticData.TowerFloorData>();

    public const float FloorStartDelayInSeconds = 2.0f;
    public const float SectorExitDelayInSeconds = 3.0f;

    public override void Init()
    {
        // The manager persists across scenes, so Prepare has to be called before each run to reset
        // what the previous run left behind.
        DontDestroyOnLoad(this.gameObject);
    }

    public void Prepare()
    {
        currentSector = null;
        floorDic.Clear();

        mapData = null;
        floorDataDic.Clear();

        clearedFloorCount = 0;
        lastClearedFloor = 0;

        playerPower = 0;

        clearTimeInSeconds = 0.0f;

        enemyGold = 0;

        itemDropModel = null;

        // Each run that enters through Prepare is recorded on the shared stage manager as a tower
        // trial.
        StageManager.Instance.CurrentStageType = StageData.StageType.TOWER_TRIAL;
    }

    public void InitData( string stageId )
    {
        // Power is captured once here, so it reflects the character only at the moment InitData is
        // called.
        playerPower = PlayerManager.Instance.GetTotalPower();

        mapData = StaticData.StaticDataManager.Instance.towerMapDataList[stageId];
    }

    public void AddFloor( TowerFloorController floor )
    {
        if( floor ) {
            // Dictionary.Add throws on a repeated key, so each floor number may be registered only
            // once per run; null floors are ignored.
            floorDic.Add( floor.floorNumber, floor );
        }
    }

    public void ClearFloor( TowerFloorController floor )
    {
        if( floor ) {
            floorDic.Remove( floor.floorNumber );
            // Keeps the highest floor number cleared, whatever the order: clearing floor 3 and
            // then floor 2 leaves lastClearedFloor at 3. Removing an unregistered floor changes
            // nothing in the dictionary but still updates this value.
            lastClearedFloor = Mathf.Max( lastClearedFloor, floor.floorNumber );
        }
    }

    public bool isClear
    {
        // Also true before any floor has been added.
        get { return floorDic.Count == 0; }
    }

    public StaticData.OrdealTowerFloorData GetFloorData(int floorNumber) {
    // Scans the current tower's table for the first entry whose FloorIndex matches and returns
    // null when none does.
    foreach(var item in towerFloorList.Values) {
      if(item.FloorIndex == floorNumber) {
        return item;
      }
    }
    return null;
  }

  public StaticData.OrdealTowerFloorData currentFloorData {
    get { 
      foreach(var item in towerFloorList.Values) {
        // Matches on the entry Id against the current stage ID, not on the floor index.
        if(item.Id == StageManager.Instance.CurrentStageID) {
          return item;
        }
      }
    
      return null;
    }
  }

  public StaticData.StaticDatabase<StaticData.OrdealTowerFloorData> towerFloorList {
    get { 
      // Any type other than PHYSICAL falls through to the magical data; towerMaxFloor,
      // towerFloorFlags and lastTryFloor use the same split.
      if(currentTowerType == TowerType.PHYSICAL) {
        return StaticData.StaticDataManager.Instance.physicalTowerFloorList;
      }
      else {
        return StaticData.StaticDataManager.Instance.magicalTowerFloorList;
      }
    }
  }
  
  public int towerMaxFloor {
    get {
      if(this.currentTowerType == TowerType.PHYSICAL) {
        return PlayerManager.Instance.currentCharacterInfo.physicalTowerMaxFloor;
      }
      else {
        return PlayerManager.Instance.currentCharacterInfo.magicalTowerMaxFloor;
      }
    }
  }
  
  public List<bool> towerFloorFlags {
    get {
      if(this.currentTowerType == TowerType.PHYSICAL) {
        return PlayerManager.Instance.currentCharacterInfo.physicalTowerFloorFlags;
      }
      else {
        return PlayerManager.Instance.currentCharacterInfo.magicalTowerFloorFlags;
      }
    }
  }

 
  public bool useTimeAttackMode {
    get {
      // Time attack applies only while a sector exists, is not cleared and has a current floor;
      // otherwise the result is false.
      if (currentSector) {
        if (currentSector.IsClear())
          return false;

        if (!currentSector.currentFloor)
          return false;

        return currentSector.currentFloor.useTimeAttackMode;
      }

      return false;
    }
  }

  public float timeRemain {
    get {
      // Returns 0 when there is no active sector or floor.
      if (!currentSector)
        return 0.0f;

      if (!currentSector.currentFloor)
        return 0.0f;

      return currentSector.currentFloor.timeRemain;
    }
  }

  public int lastTryFloor {
    get {
      if(this.currentTowerType == TowerType.PHYSICAL) {
        // Each tower type has its own key in player prefs, with 1 returned when nothing has been
        // saved.
        return PlayerPrefsManager.Instance.GetInt("PhysicalOrdealTowerLastTryFloor", 1);
      }
      else {
        return PlayerPrefsManager.Instance.GetInt("MagicalOrdealTowerLastTryFloor", 1);
      }
    }
    set {
      if(this.currentTowerType == TowerType.PHYSICAL) {
        PlayerPrefsManager.Instance.SetInt("PhysicalOrdealTowerLastTryFloor", value);
      }
      else {
        PlayerPrefsManager.Instance.SetInt("MagicalOrdealTowerLastTryFloor", value);
      }
    }
  }
}
