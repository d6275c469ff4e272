/*
 * Runs the tower stage. After loading, it registers itself as the current stage, sends INIT to
 * every GATE-tagged object, picks the sector with the lowest SectorID as the start, enters it and
 * arms its gate. Enemy removals go through the current sector; once that sector is clear, the
 * stage either runs the clear sequence, when TowerStageManager reports the run clear, or points
 * the navigation line at the sector's gate. Player death ends in StageFail. playerCamera is set by
 * InitCamera and is used by view changes and by the victory action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerStageController : StageBase
{ 

    public override void InitStaticStageData()
    {
        // Both BGM entries are copied from TowerStageManager's current floor data.
        StaticData.OrdealTowerFloorData floorData = SingletonMonoBehaviour<TowerStageManager>.Instance.currentFloorData;

        data.BossBGM = floorData.BossBgm;
        data.NormalBGM = floorData.NormalBgm;
    }

    /// <summary>
    /// Gates open only when this equals their SectorID; it holds the start sector's id after
    /// loading and the last cleared sector's id afterwards.
    /// </summary>
    [HideInInspector] public int lastClearedSector = 0; 

    /// <summary>
    /// Filled by the gates' Init; CloseAll on any gate sends Close to every entry.
    /// </summary>
    [HideInInspector] public List<GameObject> gateList = new List<GameObject>();

    public override void InitAfterLoadingComplete()
    {
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage = this;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.TOWER_TRIAL;

        StaticData.OrdealTowerFloorData floorData = SingletonMonoBehaviour<TowerStageManager>.Instance.currentFloorData;
        SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnSetTowerTrialArea(floorData.Name);
 
        var gates = GameObject.FindGameObjectsWithTag("GATE");
        foreach (var gate in gates)
        {
            gate.QuietSendMessage(INIT); 
        }

        // Only a starting value; it is replaced by the lowest sector id below.
        lastClearedSector = int.MaxValue;
        var sectors = GameObject.FindGameObjectsWithTag("Sector");
        var multiIdCheck = new HashSet<int>(); 
        TowerSectorController minIndexSector = null; 
        foreach(var s in sectors)
        {
            var sec = s.GetComponent<TowerSectorController>(); 
            if (sec)
            {
                if (!multiIdCheck.Contains(sec.SectorID))
                {
                    multiIdCheck.Add(sec.SectorID); 
                }
                // Keeps the lowest SectorID, and on a tie the first one found; ids 2, 0, 5 pick
                // the sector with 0.
                if (!minIndexSector || sec.SectorID < minIndexSector.SectorID)
                {
                    minIndexSector = sec; 
                }
            }
        }

        // At least one Sector-tagged object with a TowerSectorController must exist, since
        // minIndexSector is read here.
        lastClearedSector = minIndexSector.SectorID; 
        
        SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector = minIndexSector;
        SetWorldParticle();

        OpenFirstGate(minIndexSector); 

        isLoadingComplete = true;
    }

    private void OpenFirstGate(TowerSectorController startSector)
    {
        if (!startSector)
        {
            return; 
        }

        // Enter moves the sector to its first floor; the gate is armed after that.
        startSector.Enter(); 

        var gateController = startSector.towerGateController; 
        if (gateController)
        {
            gateController.ActiveGate(); 
        }
    }

    PlayerCamera playerCamera;
    public override void InitCamera(GameObject player)
    {
        if (!player)
        {
            return; 
        }
        playerCamera = player.GetComponent<PlayerCamera>();
        if (playerCamera)
            playerCamera.cameraAngle = data.CameraRotation + DEFAULT_CAMERA_ROTATION;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void RemoveEnemy(GameObject enemyObject)
    {
        EnemyController enemy = enemyObject.GetComponent<EnemyController>();
        // The current sector is updated before the clear check, so the check sees this removal.
        // The enemy's SectorID comes from its floor's InitFloor.
        SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.RemoveEnemy(enemy); 
        int sectorId = enemy.SectorID;

        CheckAndClearSector(sectorId); 
    }

    public override void DieInternalEnemy(GameObject enemyObject)
    {
        EnemyController enemy = enemyObject.GetComponent<EnemyController>();
        SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.DieInternalEnemy(enemy); 
    }

    private void CheckAndClearSector(int sectorId)
    {
        // Nothing happens until the current sector reports clear; the camera then switches to move
        // view and the gate is looked up.
        if (SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector && SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.IsClear())
        {
            lastClearedSector = sectorId;
            ChangeToMoveView();

            GameObject gate = null; 
            if (SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.towerGateController)
            {
                gate = SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.towerGateController.gameObject; 
            }

            // A clear tower run starts the clear sequence; otherwise the navigation line is shown
            // toward the gate, which may be null.
            if (SingletonMonoBehaviour<TowerStageManager>.Instance.isClear)
            {
                StartCoroutine(ClearStage(gate)); 
            }
            else
            {
                ToggleNextGatePath(true, gate);
            }
        }
    }

    IEnumerator ClearStage(GameObject gate)
    {
        // The remaining enemies are cleared, the line hidden and auto AI stopped before the
        // 1-second wait. That wait uses Time.timeScale, which is not reset here.
        SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.ClearEnemy();

        ToggleNextGatePath(false, gate);
        AutoPlayerAiScript aiScript = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<AutoPlayerAiScript>(); 
        if (aiScript)
            aiScript.DeactivateAI(); 

        SingletonMonoBehaviour<TowerStageManager>.Instance.playerStandAction.Action(SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject);
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = 1f;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.ResetEnemyTimeScale();
        yield return new WaitForSeconds(1f);

        // After the wait the stage is marked clear and the camera object gets the Victory action
        // facing forward.
        SingletonMonoBehaviour<StageManager>.Instance.SetClear();

        playerCamera.gameObject.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data(
            "action", "Victory",
            "direction", Vector3.forward
            ));
    }

    public void ChangeToMoveView()
    {
        // Requires InitCamera to have found a PlayerCamera.
        playerCamera.SetMoveView();
    }

    NaviLineController nlc;
    private void GetNaviLineController()
    {
        // Looked up once on the player and cached; it stays unset while the player object is
        // missing.
        if (!nlc && SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject)
            nlc = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<NaviLineController>();
    }

    public void ToggleNextGatePath(bool show, GameObject gate)
    {
        GetNaviLineController();
        // Does nothing when the player has no NaviLineController.
        if (nlc)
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

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(data.PlayerPosition, 1f);

        Gizmos.color = Color.red;
        // Editor gizmos: a sphere at the player start, and a 3-unit line along transform.forward
        // turned PlayerRotation degrees around the up axis.
        Gizmos.DrawLine(data.PlayerPosition, data.PlayerPosition + Quaternion.AngleAxis(data.PlayerRotation, Vector3.up) * (transform.forward * 3f));
    }

    public override void PlayerDie()
    {
        StageFail();
    }

    public override void StageFail()
    {
        // Failing still passes the stage id to ScoreManager.OnClear, stops the BGM and removes the
        // timer if time ran out before SetFail.
        SingletonMonoBehaviour<ScoreManager>.Instance.OnClear(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
        SingletonMonoBehaviour<SoundManager>.Instance.StopBgm();
        if (SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.timeOut)
        { 
            SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.RemoveTimer();
        }
        SingletonMonoBehaviour<StageManager>.Instance.SetFail();
    }

    public override int CurrentSectorId()
    {
        if (SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector == null)
        {
            // 0 when there is no current sector.
            return 0; 
        }
        return SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.SectorID; 
    }

    public override GameObject GetCurrentGate()
    {
        // A gate is returned only once the current sector is clear and it has one.
        if (SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector && SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.IsClear())
        {  
            var gate = SingletonMonoBehaviour<TowerStageManager>.Instance.currentSector.towerGateController; 
            if (gate)
            {
                return gate.gameObject; 
            }
            return null; 
        }
        return null; 
    }

    public override void SetView(PlayerCamera.State state)
    {
        // The camera is looked up on first use when InitCamera has not run; states other than the
        // three listed are ignored.
        if (!playerCamera)
        {
            InitCamera(SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject); 
        }

        if (!playerCamera)
        {
            return; 
        }

        switch (state)
        {
            case PlayerCamera.State.BATTLE:
                playerCamera.SetBattleView(); 
                break;
            case PlayerCamera.State.BOSS:
                playerCamera.SetTowerBossView(0f);
                break;
            case PlayerCamera.State.MOVE:
                playerCamera.SetMoveView(); 
                break;
        }
    }

    public override bool CanApplyExGauge()
    { 
        return true; 
    }
}
