/*
 * Manages a gate between sectors. Init registers it with the tower stage's gate list, and
 * ActiveGate arms both it and its child trigger. Open is sent by that trigger when the player
 * walks in; it closes every registered gate, hides the navigation line and tells the owning sector
 * to enter its next sector.
 */
using UnityEngine;

public class TowerGateController : MonoBehaviour
{
    public bool isOpen = false;
    public int SectorID { get; set; }
    private TowerStageController currentStage = null;
    public TowerSectorController sectorController = null;
    private TowerGateTriggerController gate = null;

    public void Init()
    {
        gate = GetComponentInChildren<TowerGateTriggerController>();
        currentStage = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as TowerStageController;
        currentStage.gateList.Add(gameObject);
        isOpen = false; 
    }

    public void ActiveGate()
    { 
        isOpen = true; 
        gate.isOpen = true;
    }

    public void Open()
    {
        if (currentStage == null || currentStage.Equals(null))
        {
            return;
        }

        // The gate opens only when the stage's last cleared sector is this gate's own sector,
        // which the sector copies in its Awake.
        if (currentStage.lastClearedSector == SectorID && isOpen)
        {
            CloseAll(); 
            currentStage.ToggleNextGatePath(false, gameObject);
            
            if (sectorController)
            { 
                sectorController.EnterNext(); 
            }
        }
    }

    public void Close()
    {
        isOpen = false;
    }

    public void CloseAll()
    {
        foreach (var gate in currentStage.gateList)
        {
            gate.QuietSendMessage("Close");
        }
    }
}
