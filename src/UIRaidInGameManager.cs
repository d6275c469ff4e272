/*
 * Drives the world raid in-game HUD. It reads the previous best damage and the remaining time from
 * PlayerManager's temporarySceneInitValues, adds boss damage to the current score, and redraws the
 * timer every frame from the WorldRaidStageController. In the last seconds it pulses the timer and
 * passes the count to UIInGameManager. When the stage ends, it waits for the player's current
 * action, plays a result sound and sends the score once. SetReward then fills the clear panel, and
 * OnWorldRaidUpdateError handles the listed failure codes.
 */
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Locale;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIRaidInGameManager : SingletonMonoBehaviour<UIRaidInGameManager>
{
    public GameObject raidUI;
    /// <summary>
    /// 최고 기록 갱신시 보여지는 마크
    /// </summary>
    public GameObject newMark;
    public UILabel labelHighScore;
    public UILabel labelCurrentScore;
    public UILabel labelTimer;
    public UILabel CountDown;
    public IncreaseprogressBar timeGauge;
        
    public GameObject bossRageDirecting;
    public WorldRaidClearController clearController;

    /// <summary>
    /// Latches true the first time currentScore passes highScore and stays true for the rest of the
    /// stage.
    /// </summary>
    public bool newScore { get; set; }
    public long highScore;
    public long currentScore;    

    private WorldRaidController worldRaidController;
    private StringBuilder builder = new StringBuilder();
    private bool isRewardInit;

    private StaticData.WorldRaidData raidData;

    /// <summary>
    /// The raid UI is shown only on WORLD_RAID stages. Stored values, when present, must be text
    /// that long.Parse and float.Parse accept, and the remaining time is scaled by 100 before it
    /// reaches the gauge.
    /// </summary>
    public override void Init()
    {
        raidUI.SetActive(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID);

        newMark.SetActive(false);
        newScore = false;
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("MyWorldRaidDamage"))
        {
            highScore = long.Parse(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["MyWorldRaidDamage"]);
            labelHighScore.text = Locale.Locale.GetFormattedNumber(highScore);
        }
        else
        {
            labelHighScore.text = "0";
            highScore = 0;
        }
        labelCurrentScore.text = "0";

        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("WorldRaidRemainTime"))
        {
            timeGauge.OnSetGaugeValue(float.Parse(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["WorldRaidRemainTime"]) * 100);
        }
        else
        {
            timeGauge.OnSetGaugeValue(0);
        }

        worldRaidController = new WorldRaidController();
    }

    public void BossRaged()
    {
        bossRageDirecting.SetActive(true);
    }

    /// <summary>
    /// Example: with highScore 1000, hits of 600 and then 500 give 1100. That flips newScore, shows
    /// newMark and from then on writes the current score into the high score label as well. The
    /// highScore field itself stays unchanged.
    /// </summary>
    public void BossDamaged(long realDamage)
    {
        currentScore += realDamage;
        if (!newScore && highScore < currentScore)
        {
            newScore = true;
            newMark.SetActive(true);
        }
        labelCurrentScore.text = Locale.Locale.GetFormattedNumber(currentScore);
        if (newScore)
        {
            labelHighScore.text = Locale.Locale.GetFormattedNumber(currentScore);
        }
    }

    /// <summary>
    /// START! is shown in red with the animation and the fight sound. READY appears in yellow, and
    /// any single character appears in red at size 200 with the animation; both play the countdown
    /// sound. Any other text hides the label. The START! branch does not activate the label itself.
    /// </summary>
    public void UI_OnGetStartCount(string text)
    {
        StringBuilder sb = new StringBuilder();

        if (text == "START!")
        {
            sb.Append("[E92929]");
            sb.Append(text);
            CountDown.text = sb.ToString();
            StartCoroutine(countAnimation(CountDown.gameObject));
            if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDownFight";
            gameObject.GetComponent<UISoundController>().Play();
        }
        else if (text == "READY" || text.Length == 1)
        {
            sb.Append(text.Length == 1 ? "[E92929]" : "[FFF010]");
            sb.Append(text);
            CountDown.gameObject.SetActive(true);
            CountDown.text = sb.ToString();
            if (text.Length == 1)
            {
                CountDown.fontSize = 200;
                StartCoroutine(countAnimation(CountDown.gameObject));
            }
            if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDown";
            gameObject.GetComponent<UISoundController>().Play();
        }
        else
        {
            CountDown.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scales the label from five times its size down to normal over 0.2 s, then fades it out from
    /// 0.4 s. Alpha is reset to 1 first so that a faded label shows again.
    /// </summary>
    private IEnumerator countAnimation(GameObject go)
    {
        go.transform.localScale = Vector3.one * 5f;
        go.GetComponent<UILabel>().alpha = 1;
        TweenScale.Begin(go, 0.2f, Vector3.one);
        yield return new WaitForSeconds(0.4f);
        TweenAlpha.Begin(go, 0.5f, 0);
    }

    public void OnClear()
    {

    }

    private void Update()
    {
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.WORLD_RAID) return;

        labelTimer.text = UI_GetWorldRaidRemainTime();
    }

    /// <summary>
    /// Formats TotalWaveTime as minutes:seconds with one decimal. For example, 75.3 gives 1:15.3,
    /// and 65.4 leaves a remainder of 5.4, which is padded to 1:05.4. A negative time keeps a
    /// negative remainder under % and returns 0:00.0.
    /// </summary>
    private string UI_GetWorldRaidRemainTime()
    {
        WorldRaidStageController CurrentStageController = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as WorldRaidStageController;
        if (CurrentStageController == null)
        {
            throw new System.NullReferenceException("GuildTowerStageController is NULL.");
        }

        float second = CurrentStageController.TotalWaveTime % 60;       // 나머지 시간(초)
        float minutes = CurrentStageController.TotalWaveTime / 60;     // 분
        string number = Mathf.FloorToInt(minutes).ToString();

        string scoond;
        if (second < 10)
        {
            builder.Length = 0;
            builder.Append("0");
            builder.Append(second.ToString("f1"));
            scoond = builder.ToString();
        }
        else
        {
            scoond = second.ToString("f1");
        }

        if (CurrentStageController.TotalWaveTime < 10)
        {
            LowTimeWarningEffect(CurrentStageController.TotalWaveTime);
        }

        if (second < 0)
        {
            return "0:00.0";
        }
        else
        {
            builder.Length = 0;
            builder.Append(number);
            builder.Append(":");
            builder.Append(scoond);
            return builder.ToString();
        }
    }

    /// <summary>
    /// Pulses once per whole second, because the integer parts of time and of time plus deltaTime
    /// differ only right after a second boundary (4.98 and 5.01 give 4 and 5). Below three seconds
    /// it hides the timer's parent and sends current plus one to UIInGameManager, so 2.98 shows 3.
    /// At higher times the parent is shown.
    /// </summary>
    private void LowTimeWarningEffect(float time)
    {
        GameObject lobyObj = labelTimer.transform.parent.gameObject;
        int current = (int)time;
        int next = (int)(time + Time.deltaTime);
        if (current != next)
        {
            labelTimer.color = new Color(1f, 0.09f, 0.23f);
            labelTimer.transform.localScale = Vector3.one * 2f;
            TweenScale.Begin(labelTimer.gameObject, 0.1f, Vector3.one);
            if (current <= 2)
            {
                current++;
                lobyObj.SetActive(false);
                SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(current.ToString());
            }
            else
            {
                lobyObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Waits for the PlayTime of the player's current action before showing the result. The player
    /// object must have an ActionController.
    /// </summary>
    public IEnumerator UI_OnShowStageRewardAfterVictory(StageManager.StageState _state)
    {
        // For victory delay timing
        GameObject player = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject;

        ActionController actionController = player.GetComponent<ActionController>();

        yield return new WaitForSeconds(actionController.GetActionData(actionController.CurrentActionId).PlayTime);

        UI_OnShowStageReward(_state);
    }

    private void UI_OnShowStageReward(StageManager.StageState _state)
    {
        // isRewardInit makes the result sound and the finish request happen only once per manager
        // instance.
        if (isRewardInit) return;
        isRewardInit = true;

        bool _isVictory = _state == StageManager.StageState.CLEAR ? true : false;
            
        //  여기서 승리 패배 사운드 재생
        if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
        if (_isVictory)
        {
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/MonsterWave_Cleared";
            gameObject.GetComponent<UISoundController>().Play();
        }
        else
        {
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/MonsterWave_Failed";
            gameObject.GetComponent<UISoundController>().Play();
        }

        // Request
        worldRaidController.RequestFinishWorldRaid(currentScore, OnWorldRaidUpdateError);
    }

    public void SetReward(MonsterWaveRewardModel result)
    {
        if (!clearController.gameObject.activeSelf)
        {
            clearController.gameObject.SetActive(true);
        }

        raidData = SingletonMonoBehaviour<StaticDataManager>.Instance.worldRaidData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];

        WorldRaidStageController stage = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as WorldRaidStageController;

        int rewardByDamageGold = 0;
        // Takes the gold of the last threshold the score reaches and stops at the first one it
        // misses, so the list must be in ascending damage order. For example, thresholds 1000,
        // 5000 and 20000 paying 10, 50 and 200 give 50 for a score of 7000, and 0 below 1000.
        foreach (WorldRaidData.DamgeToReward iter in raidData.DamgeToGoldRewardList)
        {
            if (currentScore >= iter.Damage)
            {
                rewardByDamageGold = iter.Gold;
            }
            else break;
        } 
        // Elapsed time is the limit minus the remaining time cut to whole seconds: a limit of 180
        // with 42.7 left gives 138.
        clearController.SetReward(result, currentScore, raidData.BattleLimitTime - (long)stage.TotalWaveTime, rewardByDamageGold);
    }

    /// <summary>
    /// Codes 30800 to 30802 reload the world raid scene and 20032 goes to the lobby. Code 10000
    /// opens the reconnect popup, whose callback resends the same finish request with this same
    /// handler. Any other code returns false.
    /// </summary>
    private bool OnWorldRaidUpdateError(GeneralErrorModel errorModel)
    {
        switch (errorModel.ErrorCode)
        {
            case 30800:
            case 30801:
            case 30802:
                SceneLoader.Load(StaticdataConstants.SCENE_WORLDRAID);
                break;

            case 20032:
                SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
                break;

            case 10000:
                PopupNotice.Open(PopupNotice.type.Reconnect, () =>
                {
                    worldRaidController.RequestFinishWorldRaid(currentScore, OnWorldRaidUpdateError);
                });
                break;

            default:
                return false;
        }
        return true;
    }
}
