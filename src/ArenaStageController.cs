/*
 * Runs an arena stage in which the player fights one AI-driven opponent object. InitCamera caches
 * the camera objects, then InitAfterLoadingComplete activates the opponent, puts both fighters in
 * arena AI mode and starts the intro camera coroutine. That coroutine also launches the
 * READY/START countdown, which starts the AI, applies buffs and sets isLoadingComplete so that
 * Update can run the match clock. RemoveEnemy and PlayerDie end the match through ArenaManager's
 * finished flag, so only the first outcome counts. The isBattle flag is shared by the looping
 * camera coroutine and the end-of-battle coroutines, which clear it to stop the loop.
 */
using UnityEngine;
using System.Collections;
using KritikaMobile.Network.Model;
using System.Collections.Generic;

public class ArenaStageController : StageBase
{
    /// <summary>
    /// Pairs the opponent's GameObject with its controller component so the component is looked up
    /// once, in initOpponent.
    /// </summary>
    public struct ArenaOpponentInfo
    {
        public GameObject PlayerGameObject;
        public ArenaOpponentController arenaOpponentController;
    }
    /// <summary>
    /// Opponent object set in the scene; initOpponent activates it, and several methods use it
    /// directly rather than through Opponent.
    /// </summary>
    public GameObject ArenaOpponentObject;
    [HideInInspector]
    public ArenaOpponentInfo Opponent;
    [HideInInspector]
    public List<InventoryModel> inventory = new List<InventoryModel>();

    private PlayerCamera playerCamera;
    private CameraController cameraController;
    private GameObject mainCam;
    private bool isBattle;

    /// <summary>
    /// Asset path loaded in arenaClearEffect for the sound effect that is attached to this object.
    /// </summary>
    private string CLEAR_SOUND = "Sound/Prefab/Common/PVP_DeadSound.prefab";

    [HideInInspector]
    public int OpponentLevel;

    /// <summary>
    /// Remaining match time in seconds; Update counts it down and pushes it to the UI every frame
    /// while play is running.
    /// </summary>
    private float arenaTime = StaticData.Constants.MAX_ARENA_TIME;

    /// <summary>
    /// Registers this controller with StageManager and ArenaManager, then copies the stage's BGM
    /// from the static stage table keyed by the loaded scene name; the dictionary indexer throws if
    /// the scene has no entry.
    /// </summary>
    public override void InitStaticStageData()
    {
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = Application.loadedLevelName;
        SingletonMonoBehaviour<ArenaManager>.Instance.CurrentArenaController = this;

        StaticData.StageStaticData stageData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];

        data.NormalBGM = stageData.NormalBGM;
        data.BossBGM = stageData.BossBGM;
    }

    /// <summary>
    /// Fills Opponent from ArenaOpponentObject, activates the object, then sends INIT, and adds its
    /// controller to enemyList so the base stage treats it as the only enemy.
    /// </summary>
    private void initOpponent()
    {
        Opponent.PlayerGameObject = ArenaOpponentObject;
        Opponent.arenaOpponentController = Opponent.PlayerGameObject.GetComponent<ArenaOpponentController>();
        ArenaOpponentObject.SetActive(true);

        Opponent.PlayerGameObject.QuietSendMessage(MessageConstants.INIT);

        enemyList.Add(Opponent.arenaOpponentController);
    }

    public override void InitAfterLoadingComplete()
    {
        // Keeps camera animation locked on during the fight; both end-of-battle coroutines set
        // this back to true.
        SingletonMonoBehaviour<StageManager>.Instance.canCameraAnimationBeTurnedOff = false;

        initOpponent();
        // With the manual controller disabled, both fighters are driven by AutoPlayerAiScript in
        // arena mode.
        SingletonMonoBehaviour<UIInGameManager>.Instance.DisablePlayerController();

        SingletonMonoBehaviour<UIArenaManager>.Instance.UpdateArenaTime(arenaTime);

        SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<AutoPlayerAiScript>().arenaMode = true;
        Opponent.PlayerGameObject.GetComponent<AutoPlayerAiScript>().arenaMode = true;

        SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.AddComponent<FixObjectBase>();
        ArenaOpponentObject.AddComponent<FixObjectBase>();

        // The match clock does not start here: Update waits for StartDelay, launched from this
        // coroutine, to set isLoadingComplete.
        StartCoroutine(startCameraAnimation());
    }

    /// <summary>
    /// Counts the match down only after the countdown has finished and while ArenaManager reports
    /// play. When EX_timeScaleCount is positive the clock runs at a tenth of normal speed, so 1 s
    /// of real frame time removes 0.1 s. On passing below zero the value is clamped to 0 and shown
    /// once more, and the losing side is sent DieInternal; because arenaTime is then 0, the outer
    /// check fails and this happens only once.
    /// </summary>
    private void Update()
    {
        if (isLoadingComplete && SingletonMonoBehaviour<ArenaManager>.Instance.IsPlaying)
        {
            if (arenaTime > 0)
            {
                arenaTime -= Time.deltaTime * (EX_timeScaleCount > 0 ? 0.1f : 1f);
                SingletonMonoBehaviour<UIArenaManager>.Instance.UpdateArenaTime(arenaTime);
                if (arenaTime < 0)
                {
                    arenaTime = 0;
                    SingletonMonoBehaviour<UIArenaManager>.Instance.UpdateArenaTime(arenaTime);
                    // A timeout is decided by ArenaManager: if the player is winning the opponent
                    // dies, otherwise the player does.
                    if (SingletonMonoBehaviour<ArenaManager>.Instance.IsPlayerWinning)
                    {
                        ArenaOpponentObject.SendMessage("DieInternal");
                    }
                    else
                    {
                        SingletonMonoBehaviour<PlayerManager>.Instance.Player.playerController.SendMessage("DieInternal");
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame, starts the countdown alongside, then plays intro camera
    /// paths 0 and 1 from the "Arena" stage table, waiting on each for the length of the matching
    /// clip on the main camera's Animation. The battle camera loop follows only when the PvPEXSkill
    /// stage buff is not in use.
    /// </summary>
    IEnumerator startCameraAnimation()
    {
        yield return new WaitForEndOfFrame();
        StartCoroutine(StartDelay());

        for (int i = 0; i < 2; i++)
        {
            StaticData.CameraAnimationInfo camInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo["Arena"].CameraAnimationInfoList[i];
            cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_ON_PATH, MessageData.Data("info", camInfo));
            float delay = mainCam.GetComponent<Animation>()[camInfo.cameraAnimationPath].length;
            yield return new WaitForSeconds(delay);
        }

        if (!isExBuffOn())
        {
            StartCoroutine(startLoopCameraAnimation());
        }
    }

    /// <summary>
    /// Cycles camera paths 2 through 7 with "move" false for as long as isBattle stays true; the
    /// flag is checked after every clip, so the loop ends at most one clip after being stopped.
    /// Entries 8 and 9 are used for the lose and win shots in dieCameraAnimation.
    /// </summary>
    IEnumerator startLoopCameraAnimation()
    {
        isBattle = true;

        while (isBattle)
        {
            for (int i = 2; i < 8; i++)
            {
                StaticData.CameraAnimationInfo camInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo["Arena"].CameraAnimationInfoList[i];
                cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_ON_PATH, MessageData.Data("info", camInfo, "move", false));
                float delay = mainCam.GetComponent<Animation>()[camInfo.cameraAnimationPath].length;
                yield return new WaitForSeconds(delay);
                if (!isBattle) break;
            }
        }
    }

    /// <summary>
    /// Only clears the flag; a running loop notices it after its current wait.
    /// </summary>
    void stopLoopCameraAnimation()
    {
        isBattle = false;
    }

    /// <summary>
    /// Scans the player's active stage buffs for the id "PvPEXSkill"; an empty list gives false.
    /// </summary>
    private bool isExBuffOn()
    {
        var stageBuffs = SingletonMonoBehaviour<PlayerManager>.Instance.UseStageBuffList;
        foreach (var item in stageBuffs)
        {
            if (item.id.Equals("PvPEXSkill"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies a fixed arena framing to the player's PlayerCamera and syncs it, then caches the
    /// CameraController and main camera by tag. These caches are filled only when the player has a
    /// PlayerCamera, and the camera coroutines use them without null checks.
    /// </summary>
    public override void InitCamera(GameObject player)
    {
        if (!player) return;

        playerCamera = player.GetComponent<PlayerCamera>();
        if (playerCamera)
        {
            playerCamera.clampHeadPositionScreenSpace = 0.8f;
            playerCamera.Height = 0.8f;
            playerCamera.Distance = 2.6f;
            playerCamera.yOffset = 1.2f;
            playerCamera.xOffset = 0.3f;
            playerCamera.cameraAngle = 302;
            playerCamera.effectActive = false;
            playerCamera.SyncCamera();

            cameraController = GameObject.FindGameObjectWithTag("CameraController").GetComponent<CameraController>();
            mainCam = GameObject.FindGameObjectWithTag("MainCamera");
            mainCam.GetComponent<Camera>().fieldOfView = 55f;
        }
    }

    /// <summary>
    /// Shows "READY" three times one second apart, then "START!" for one second, then clears the
    /// text, so play begins about four seconds in. It then starts the opponent's AI, switches the
    /// player to auto play, applies stage and start buffs, and sets isLoadingComplete last, which
    /// is what lets Update run the clock.
    /// </summary>
    IEnumerator StartDelay()
    {
        for (int i = 3; i > 0; i--)
        {
            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount("READY");
            yield return new WaitForSeconds(1f);
        }
        SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount("START!");
        yield return new WaitForSeconds(1f);
        SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(string.Empty);
        StartAI();

        SingletonMonoBehaviour<PlayerManager>.Instance.ToggleAutoPlayer(true);
        SingletonMonoBehaviour<PlayerManager>.Instance.OnEnterBossSector();
        if (SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject)
        {
            BuffController buffController = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<BuffController>();
            buffController.UseStageBuff();
            buffController.UseStartBuff();
        }

        UseOpponentStartBuff();
        isLoadingComplete = true;
    }

    /// <summary>
    /// Applies only the start buff to the opponent, with no stage buff, and does nothing when the
    /// object or its BuffController is missing.
    /// </summary>
    private void UseOpponentStartBuff()
    {
        if (ArenaOpponentObject)
        {
            var buffController = ArenaOpponentObject.GetComponent<BuffController>();
            if (buffController)
            {
                buffController.UseStartBuff();
            }
        }
    }

    /// <summary>
    /// Win sequence: stops the camera loop, unlocks and turns off the camera path, shows the film
    /// screen, zooms in and slows the player and enemies to the static boss-kill time scale, and
    /// plays the clear sound. After 3 s it restores the camera and normal time scales, plays the
    /// win shot (entry 9), and finally starts the player's Victory action.
    /// </summary>
    IEnumerator arenaClearEffect()
    {
        isBattle = false;
        SingletonMonoBehaviour<StageManager>.Instance.canCameraAnimationBeTurnedOff = true;

        if (cameraController)
        {
            cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_OFF_PATH);
        }
        SingletonMonoBehaviour<UIStageManager>.Instance.UI_ShowFilmScreen();

        StaticData.BossKillCameraPosition cam = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.bossKillCameraPosition;

        playerCamera.Zoom(4, 4, 0.2f, 60, 0);
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = cam.TimeScale;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.SetEnemyTimeScale(cam.TimeScale);

        // When the resource fails to load, the sound is skipped and the sequence carries on.
        GameObject soundPrefab = AssetBundleManagerInternal.Instance.LoadResource<GameObject>(CLEAR_SOUND);
        if (soundPrefab != null)
        {
            var effect = GameObject.Instantiate(soundPrefab) as GameObject;
            effect.GetComponent<FenberixEffectSystem>().Attach(gameObject);
        }
        
        yield return new WaitForSeconds(3f);

        SingletonMonoBehaviour<UIStageManager>.Instance.UI_HideFilmScreen();
        playerCamera.gameObject.QuietSendMessage(MessageConstants.START_ACTION,
            MessageData.Data("action", "Stand", "direction", Vector3.forward));
        // Puts the camera back to the stage rotation plus the base default before the win shot
        // takes over.
        playerCamera.SetCameraPosition(data.CameraRotation + DEFAULT_CAMERA_ROTATION, 3, 3, 60);
        mainCam.transform.localPosition = Vector3.zero;

        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = 1f;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.ResetEnemyTimeScale();

        yield return StartCoroutine(dieCameraAnimationWin());

        playerCamera.gameObject.QuietSendMessage(MessageConstants.START_ACTION,
            MessageData.Data("action", "Victory", "direction", Vector3.forward));
    }
    
    /// <summary>
    /// Lose sequence with the same slow-motion opening as the win sequence but no sound; after 3 s
    /// it restores the time scales, makes the opponent stand, marks the battle finished and waits
    /// for the lose shot, whose coroutine then calls ArenaLose.
    /// </summary>
    IEnumerator arenaLoseEffect()
    {
        isBattle = false;
        SingletonMonoBehaviour<StageManager>.Instance.canCameraAnimationBeTurnedOff = true;

        if (cameraController)
        {
            cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_OFF_PATH);
        }
        SingletonMonoBehaviour<UIStageManager>.Instance.UI_ShowFilmScreen();

        StaticData.BossKillCameraPosition cam = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.bossKillCameraPosition;

        playerCamera.Zoom(4, 4, 0.2f, 60, 0);
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = cam.TimeScale;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.SetEnemyTimeScale(cam.TimeScale);

        yield return new WaitForSeconds(3f);

        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.playerTimeScale = 1f;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.ResetEnemyTimeScale();

        ArenaOpponentObject.gameObject.QuietSendMessage(MessageConstants.START_ACTION,
            MessageData.Data("action", "Stand", "direction", Vector3.forward));
        SingletonMonoBehaviour<ArenaManager>.Instance.SetBattleFinished();
        yield return StartCoroutine(dieCameraAnimationLose());
    }

    /// <summary>
    /// Turns on the opponent's AI in aggressive mode; the player's auto play is switched on
    /// separately in StartDelay.
    /// </summary>
    public override void StartAI()
    {
        Opponent.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAI();
        Opponent.PlayerGameObject.GetComponent<AutoPlayerAiScript>().ActivateAggressiveMode();
    }

    /// <summary>
    /// The arena has a single enemy, so any removal ends the match as a win. The IsFinished check
    /// makes a second removal, or one after the player has lost, do nothing.
    /// </summary>
    public override void RemoveEnemy(GameObject enemyObject)
    {
        if (SingletonMonoBehaviour<ArenaManager>.Instance.IsFinished)
        {
            return;
        }

        SingletonMonoBehaviour<ArenaManager>.Instance.SetBattleFinished();
        SingletonMonoBehaviour<ArenaManager>.Instance.ArenaWin();
    }

    /// <summary>
    /// The first death ends the match and runs the lose sequence; once IsFinished is set, later
    /// calls return at once, so a loss and a win cannot both be reported.
    /// </summary>
    public override void PlayerDie()
    {
        if (SingletonMonoBehaviour<ArenaManager>.Instance.IsFinished)
        {
            return;
        }

        SingletonMonoBehaviour<ArenaManager>.Instance.SetBattleFinished();
        StartCoroutine(arenaLoseEffect());
    }

    /// <summary>
    /// Stops the loop, restarts the camera path with the given entry of the "Arena" camera list,
    /// waits for that clip's length, then turns the camera animation controller off.
    /// </summary>
    IEnumerator dieCameraAnimation(int index)
    {
        isBattle = false;
        StaticData.CameraAnimationInfo camInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo["Arena"].CameraAnimationInfoList[index];
        cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_OFF_PATH);
        cameraController.gameObject.QuietSendMessage(MessageConstants.TURN_ON_PATH, MessageData.Data("info", camInfo));
        yield return new WaitForSeconds(mainCam.GetComponent<Animation>()[camInfo.cameraAnimationPath].length);
        mainCam.GetComponent<CameraAnimationController>().TurnOff(false);
    }

    /// <summary>
    /// The lose shot uses entry 8, and ArenaLose is reported only after it ends.
    /// </summary>
    IEnumerator dieCameraAnimationLose()
    {
        yield return StartCoroutine(dieCameraAnimation(8));
        SingletonMonoBehaviour<ArenaManager>.Instance.ArenaLose();
    }

    IEnumerator dieCameraAnimationWin()
    {
        yield return StartCoroutine(dieCameraAnimation(9));
    }

    /// <summary>
    /// Appends to the caller's list each inventory item whose equipPart is not -1; the list is not
    /// cleared first, so repeated calls add the same items again.
    /// </summary>
    public void GetEquipments(ref BetterList<InventoryModel> list)
    {
        foreach (InventoryModel model in inventory)
        {
            if (model.equipPart != -1)
                list.Add(model);
        }
    }
}
