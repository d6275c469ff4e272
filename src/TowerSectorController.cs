/*
 * Groups a sector's floors and gate and forwards stage events to the current floor. Awake tags the
 * object, pushes SectorID into its gates and floors, and keys the floors by play order after
 * sorting them on floorNumber. currentOrder starts at -1, so no floor is current until the first
 * Enter. Each Enter moves on one floor and hides all floors. It then either enters at once, when
 * the current floor is clear or missing, or fades the camera to black and enters when the fade
 * finishes, moving the player to entryPoint.
 */
using UnityEngine; 
using System.Collections.Generic;
using System.Linq;

public class TowerSectorController : MonoBehaviour 
{
    public int SectorID; 
    /// <summary>
    /// With several gate children, Awake keeps the last one found.
    /// </summary>
    public TowerGateController towerGateController { get; set; }

    private Dictionary<int, TowerFloorController> floorDic = new Dictionary<int, TowerFloorController>();

    /// <summary>
    /// Key into floorDic; at -1 or past the last floor there is no matching key, so currentFloor is
    /// null.
    /// </summary>
    private int currentOrder = -1;

    public const string SECTOR = "Sector ";

    public TowerFloorController currentFloor
    {
        get
        {
            if (floorDic.ContainsKey(currentOrder))
            {
                return floorDic[currentOrder]; 
            }
            return null;
        }
    }

    public Transform entryPoint; 

    void Awake()
    {
        // The tag lets the stage find sectors with FindGameObjectsWithTag("Sector").
        gameObject.tag = "Sector";
        var gates = GetComponentsInChildren<TowerGateController>(true);
        foreach(var gate in gates)
        {
            towerGateController = gate;
            gate.SectorID = SectorID; 
        }

        var floorList = GetComponentsInChildren<TowerFloorController>(true);
        if (floorList != null)
        { 
            var newFloorList = floorList.ToList(); 
            // Sorted ascending, so floorNumbers 3, 1, 2 become keys 0→1, 1→2, 2→3. List.Sort is
            // not stable, so floors with equal numbers have no fixed order.
            newFloorList.Sort((TowerFloorController floor1, TowerFloorController floor2) =>
                { 
                    return floor1.floorNumber.CompareTo(floor2.floorNumber); 
                });

            TowerFloorController floor = null;
            for (int i = 0; i < newFloorList.Count; ++i)
            { 
                floor = newFloorList[i];
                floor.sectorId = SectorID; 
                floorDic.Add(i, floor);
                SingletonMonoBehaviour<TowerStageManager>.Instance.AddFloor(floor);
            }
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Enter()
    {
        // Each call moves to the next floor key, starting from -1 to 0 on the first call.
        ++currentOrder;

        SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector = this; 
        // Every floor is hidden here; the floor being entered activates itself in its own Enter.
        HideFloor();
        ExitDisplay();
    }

    private void EnterInternal()
    {
        var player = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject; 
        if (player)
        {
            MoveToEntryPoint(player.transform);
            EnterDisplay(player);
        }

        if (currentFloor)
        {
            currentFloor.Enter();
        }
    }

    private void ExitDisplay()
    {
        // A clear or missing current floor skips the fade and enters at once. Otherwise an active
        // auto AI is retargeted and the player made to stand, then a 3-second fade to black,
        // scaled by baseTimeScale, calls EnterInternal when it ends.
        if (IsClear())
        {
			SingletonMonoBehaviour<GameUtilManager>.Instance.StopCameraFadeEffect(false); 
            EnterInternal();
        }
        else 
        {
            var player = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject;
            if (player)
            {
                var autoAi = player.GetComponent<AutoPlayerAiScript>();
                if(autoAi && autoAi.isActive)
                {
                    autoAi.UpdateTarget(); 
                    SingletonMonoBehaviour<TowerStageManager>.Instance.playerStandAction.Action(player); 
                }
            }
            SingletonMonoBehaviour<GameUtilManager>.Instance.CameraFadeEffect(Color.black, false, 3f * SingletonMonoBehaviour<TimeManager>.Instance.baseTimeScale, 0f, EnterInternal); 
        }
    }

    public void EnterNext()
    {
        if (currentFloor)
        {
            currentFloor.EnterNext();
        }
    }

    public void HideFloor()
    {
        foreach (var floor in floorDic)
        {
            floor.Value.gameObject.SetActive(false);
        }
    }

    // update player position and rotation
    private void MoveToEntryPoint(Transform targetTr)
    {
        if (targetTr && entryPoint)
        {
            SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.SetView(PlayerCamera.State.BOSS); 
            // Keeps the player's height and takes only x and z from the entry point, then faces
            // the player along its forward.
            targetTr.position = new Vector3(entryPoint.position.x, targetTr.position.y, entryPoint.position.z);
            targetTr.forward = entryPoint.forward; 
        }  
    }

    private void EnterDisplay(GameObject player)
    { 
        if (!player)
        {
            return; 
        }
        var autoAi = player.GetComponent<AutoPlayerAiScript>(); 
        if(autoAi && autoAi.isActive)
        {
            autoAi.UpdateTarget(); 
        }
       
        // Only a floor with enemies left gets the stand action and a 2-second fade back in.
        if (!IsClear())
        { 
            SingletonMonoBehaviour<TowerStageManager>.Instance.playerStandAction.Action(player);
            SingletonMonoBehaviour<GameUtilManager>.Instance.CameraFadeEffect(Color.black, true, 2f * SingletonMonoBehaviour<TimeManager>.Instance.baseTimeScale, 0f);
        }
    }

    public bool IsClear()
    {
        if (currentFloor)
        {
            return currentFloor.IsClear(); 
        }
        // A sector with no current floor counts as clear.
        return true;
    }

    public void RemoveEnemy(EnemyController enemy)
    {
        if (!currentFloor)
        {
            return; 
        }
        currentFloor.RemoveEnemy(enemy);
        // On clear, the floor is reported, and the gate is armed only while the whole tower run is
        // not yet clear.
        if (currentFloor.IsClear())
        {
            SingletonMonoBehaviour<TowerStageManager>.Instance.ClearFloor(currentFloor);
            if (!SingletonMonoBehaviour<TowerStageManager>.Instance.isClear)
                towerGateController.ActiveGate();
        }
    }

    public void DieInternalEnemy(EnemyController enemy)
    {
        if (!currentFloor)
        {
            return;
        }
        currentFloor.DieInternalEnemy(enemy);
    }

    public void ClearEnemy()
    {
        if (currentFloor)
        {
            currentFloor.ClearEnemy();
        }
    }

    public void RemoveTimer()
    {
        if (currentFloor)
        {
            currentFloor.RemoveTimer();
        }
    }

    public bool timeOut
    {
        get
        {
            if (currentFloor)
            {
                // True only while the timer mode is still on and no time is left.
                return currentFloor.useTimeAttackMode && currentFloor.timeRemain <= 0f; 
            }
            return false;  
        }
    }

    public int currentFloorNumber
    {
        get
        {
            if (currentFloor)
            {
                return currentFloor.floorNumber;
            }
            // 0 when no floor is current.
            return 0; 
        }
    }
}
