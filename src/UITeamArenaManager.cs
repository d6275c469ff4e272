/*
 * Runs the in-stage HUD for the three-versus-three team arena: a timer label updated every frame,
 * round-by-round portraits for both sides, the countdown and round banner, the round win or lose
 * marker, and the final result popup. Unity callbacks return early unless StageManager reports a
 * TEAM_ARENA stage. Init switches the arena controller on only in that case. Portrait data comes
 * from ArenaManager, while the timer value, the current round and the round results come from
 * teamArenaStageController, which must be assigned before Update runs or the timer getter throws.
 * The clearUIShown flag lets only the first of a win or a loss show the result.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using static KritikaMobile.Network.Model.OpponentModel;
using System.Text;

public class UITeamArenaManager : SingletonMonoBehaviour<UITeamArenaManager>
{
    public PopupTeamArenaResult teamArenaResultPopup;
    public TeamArenaStageController teamArenaStageController;

    private List<CharInfo> teamMemberDataList;
    private string playerInstanceId;
    private string opponentInstanceId;
    private string playerNameValue;
    private string opponentNameValue;

    [HideInInspector]
    public List<CharInfo> teamMemberDieList = new List<CharInfo>();
    [HideInInspector]
    public List<Opponent> opponentMembersDataList = new List<Opponent>();
    [HideInInspector]
    public List<Opponent> opponentDieList = new List<Opponent>();

    public GameObject teamArenaController;
    public UILabel Label_Timer;
    public UILabel CountDown;

    public GameObject Timer;

    public GameObject winIcon;
    public GameObject loseIcon;
    public GameObject arenaBuffList;

    public SpecialButtonController emergencyButton;

    public List<TeamArenaIconController> playerList;
    public List<TeamArenaIconController> roundPlayerList;
    public List<TeamArenaIconController> opponentList;
    public List<TeamArenaIconController> roundOpponentList;
    private bool clearUIShown;
    private string[] teamMembersIndex = new string[3];
    private string[] opponentMembersIndex = new string[3];

    private StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Ascending comparison for List.Sort, so the weakest opponent by power comes first.
    /// </summary>
    public static int SortOpponentPower(Opponent a, Opponent b)
    {
        return a.power.CompareTo(b.power);
    }

    public override void Init()
    {
        if (StageManager.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
        {
            teamArenaController.SetActive(StageManager.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA);
            arenaBuffList.SetActive(false);
        }
    }

    void Start()
    {
        if (StageManager.Instance.CurrentStageType != StageData.StageType.TEAM_ARENA) return;
        teamMemberDieList = new List<CharInfo>();
        opponentDieList = new List<Opponent>();
    }

    void Update()
    {
        if (StageManager.Instance.CurrentStageType != StageData.StageType.TEAM_ARENA) return;
        Label_Timer.text = UI_GetTeamBattleRemainTime();
    }

    /// <summary>
    /// UI slots 0 and 1 both bind to the character's skill slot 0, and UI slot i binds to i-1 after
    /// that, so four UI slots use character slots 0, 0, 1, 2. The character needs at least one
    /// fewer skill slot than the UI has.
    /// </summary>
    public void SetSkillSlotList(CharInfo player, GameObject playerGameObject)
    {
        for (int i = 0; i < UIStageManager.Instance.skillSlotList.Count; i++)
        {
            UIStageManager.Instance.skillSlotList[i].TargetCharInfo = player;
            UIStageManager.Instance.skillSlotList[i].skillController = playerGameObject.GetComponent<SkillController>();

            if (i == 0)
                UIStageManager.Instance.skillSlotList[i].OnSetData(player.skillContainer.skillSlotList[i], new StaticData.ClassData.Status());
            else UIStageManager.Instance.skillSlotList[i].OnSetData(player.skillContainer.skillSlotList[i - 1], new StaticData.ClassData.Status());
        }
    }

    /// <summary>
    /// Hides every icon first, then shows the round variant for the member fighting this round and
    /// the regular icon for the others. For round 1, playerList[0], roundPlayerList[1] and
    /// playerList[2] end up visible. The lists and teamMate need three entries, and roundResultList
    /// can hold at most three results.
    /// </summary>
    public void SetTeamMember(int round, List<bool> roundResultList)
    {
        foreach (var player in playerList)
            player.gameObject.SetActive(false);
        foreach (var roundPlayer in roundPlayerList)
            roundPlayer.gameObject.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            playerList[i].SetIcon(ArenaManager.Instance.teamMate[i]);
            roundPlayerList[i].SetIcon(ArenaManager.Instance.teamMate[i]);
            if (round == i)
            {
                playerList[i].gameObject.SetActive(false);
                roundPlayerList[i].gameObject.SetActive(true);
            }
            else
            {
                playerList[i].gameObject.SetActive(true);
                roundPlayerList[i].gameObject.SetActive(false);
            }
        }
        if (!roundResultList.IsNullOrEmpty())
        {
            for (int i = 0; i < roundResultList.Count; i++)
            {
                playerList[i].SetResult(roundResultList[i]);
                roundPlayerList[i].SetResult(roundResultList[i]);
            }
        }
    }

    public void SetOpponentMember(int round, List<bool> roundResultList)
    {
        foreach (var opponent in opponentList)
            opponent.gameObject.SetActive(false);
        foreach (var roundOpponent in roundOpponentList)
            roundOpponent.gameObject.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            opponentList[i].SetIcon(ArenaManager.Instance.teamOpponent.teamMembers[i]);
            roundOpponentList[i].SetIcon(ArenaManager.Instance.teamOpponent.teamMembers[i]);
            if (round == i)
            {
                opponentList[i].gameObject.SetActive(false);
                roundOpponentList[i].gameObject.SetActive(true);
            }  
            else
            {
                opponentList[i].gameObject.SetActive(true);
                roundOpponentList[i].gameObject.SetActive(false);
            }
                
        }
        if (!roundResultList.IsNullOrEmpty())
        {
            for (int i = 0; i < roundResultList.Count; i++)
            {
                // roundResultList holds the player's outcome per round, so it is negated here: the
                // opponent lost every round the player won.
                opponentList[i].SetResult(!roundResultList[i]);
                roundOpponentList[i].SetResult(!roundResultList[i]);
            }
        }
    }

    public string UI_GetTeamBattleRemainTime()
    {
        if (teamArenaStageController == null) throw new System.NullReferenceException("TeamArenaController is NULL.");

        // TimeLimit 75.3 gives remainTime 15.3 and minute "1", so "1:15.3". TimeLimit 68.4 gives
        // 8.4, padded to "08.4", so "1:08.4". A negative TimeLimit keeps its sign under C# %, so
        // the check below returns "0:00.0".
        float remainTime = teamArenaStageController.TimeLimit % 60;
        float minuteIm = teamArenaStageController.TimeLimit / 60;
        string minute = Mathf.FloorToInt(minuteIm).ToString();
        string second;

        if (remainTime < 10)
        {
            builder.Length = 0;
            builder.Append("0");
            builder.Append(remainTime.ToString("f1"));
            second = builder.ToString();
        }
        else second = (remainTime.ToString("f1"));

        // Runs every frame once under ten seconds. lowTimeWarningEffect itself works out when a
        // whole second has passed.
        if (teamArenaStageController.TimeLimit < 10) lowTimeWarningEffect(teamArenaStageController.TimeLimit);

        if (remainTime < 0) return "0:00.0";

        builder.Length = 0;
        builder.Append(minute);
        builder.Append(":");
        builder.Append(second);
        return builder.ToString();
    }

    void lowTimeWarningEffect(float time)
    {
        GameObject go = Label_Timer.transform.parent.gameObject;

        // The timer counts down, so time plus deltaTime approximates the previous frame's value.
        // With time 2.98 and deltaTime 0.03, th is 3 and time_int is 2, so a second boundary was
        // crossed this frame.
        int time_int = (int)time;
        int th = (int)(time + Time.deltaTime);

        if (time_int != th)
        {
            Label_Timer.color = new Color(1, 0.09f, 0.23f);
            Label_Timer.transform.localScale = Vector3.one * 2;
            TweenScale.Begin(Label_Timer.gameObject, 0.1f, Vector3.one);

            // In the last three seconds the timer panel is hidden and the big countdown shows
            // time_int + 1, so crossing into 2.x, 1.x and 0.x shows 3, 2 and 1.
            if (time_int <= 2)
            {
                time_int++;
                go.SetActive(false);
                UIInGameManager.Instance.UI_OnGetStartCount(time_int.ToString());
            }
            else
                go.SetActive(true);
        }
    }

    /// <summary>
    /// Restores the visible timer, its normal blue color and font size 100, which the
    /// single-character countdown raises to 200.
    /// </summary>
    public void InitUI()
    {
        Timer.SetActive(true);
        Label_Timer.color = new Color(0, 0.79f, 1f);
        CountDown.fontSize = 100;
    }

    /// <summary>
    /// Stops running coroutines and destroys leftover tweeners so a new banner does not fight the
    /// previous animation. The bracketed hex prefixes are NGUI color markup. "START!" and single
    /// characters are red, and texts containing ROUND are yellow. Any other text hides the label.
    /// </summary>
    public void UI_OnGetStartCount(string text)
    {
        StopAllCoroutines();

        UITweener[] tweeners = CountDown.GetComponents<UITweener>();
        if (tweeners != null)
        {
            foreach (UITweener tweener in tweeners)
            {
                Destroy(tweener);
            }
        }

        CountDown.alpha = 1f;

        StringBuilder sd = new StringBuilder();
        if (text == "START!")
        {
            sd.Append("[E92929]");
            sd.Append(text);
            CountDown.text = sd.ToString();
            StartCoroutine(countAnimation(CountDown.gameObject));

            // The sound controller is added on first use and reused on later calls.
            if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDownFight";
            gameObject.GetComponent<UISoundController>().Play();
            UIArenaManager.Instance.buttonPause.gameObject.SetActive(true);


        }
        else if (text.Contains("ROUND") || (text.Length == 1))
        {
            sd.Append(text.Length == 1 ? "[E92929]" : "[FFF010]");
            sd.Append(text);
            CountDown.gameObject.SetActive(true);
            CountDown.text = sd.ToString();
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

        UIArenaManager.Instance.SetSuperAwakenSkillSlotDisable();
    }

    /// <summary>
    /// Scales the label from five times size down to normal over 0.2 seconds and holds it until 0.4
    /// seconds. It then removes the scale tween and fades the label out over 0.5 seconds.
    /// </summary>
    private System.Collections.IEnumerator countAnimation(GameObject go)
    {
        go.transform.localScale = Vector3.one * 5;
        go.GetComponent<UILabel>().alpha = 1;

        TweenScale.Begin(go, 0.2f, Vector3.one);
        yield return new WaitForSeconds(0.4f);
        Destroy(go.GetComponent<TweenScale>());
        TweenAlpha.Begin(go, 0.5f, 0);
    }

    /// <summary>
    /// Takes the name from PlayerManager's current character and stores it in playerNameValue.
    /// </summary>
    public void UI_OnSetPlayerInfo(PlayerController _playerController)
    {
        CharInfo playerInfo = PlayerManager.Instance.currentCharacterInfo;
        playerNameValue = playerInfo.name;
    }

    /// <summary>
    /// Hides the timer, then goes through the same guarded path as an ordinary win.
    /// </summary>
    public void OnClear()
    {
        Timer.SetActive(false);
        UI_OnShowArenaWin();
    }

    public void UI_OnShowArenaWin()
    {
        // A later win or loss call is ignored once either result has been shown.
        if (clearUIShown)
            return;
        clearUIShown = true;
        ShowGameSet(true);
    }

    public void UI_OnShowArenaLose()
    {
        if (clearUIShown)
            return;
        clearUIShown = true;
        ShowGameSet(false);
    }

    /// <summary>
    /// Clears buffs on the teammate object for CurrentRound, which must be a valid index, and on
    /// the first BuffController found in the scene. The marker then shrinks from five times size to
    /// 1.4 over 0.4 seconds.
    /// </summary>
    public void RoundFinished(bool isPlayerWon)
    {
        teamArenaStageController.TeamArenaMateObjects[teamArenaStageController.CurrentRound].GetComponent<BuffController>().RemoveAllBuff();
        GameObject.FindObjectOfType<BuffController>().RemoveAllBuff();
        GameObject resultMarker = isPlayerWon ? winIcon : loseIcon;
        resultMarker.SetActive(true);
        resultMarker.transform.localScale = Vector3.one * 5;

        TweenScale.Begin(resultMarker, 0.4f, new Vector3(1.4f, 1.4f));
    }

    /// <summary>
    /// Plain holder of base, bonus and total values for points and gold.
    /// </summary>
    public class ResultModel
    {
        public int ConquerPoint;
        public int ConquerPointBonus;
        public int ConquerPointTotal;
        public int Gold;
        public int GoldBonus;
        public int GoldTotal;
    }

    /// <summary>
    /// The popup builds its display from the per-round result list held by the stage controller.
    /// </summary>
    private void ShowGameSet(bool _isWin)
    {
        teamArenaResultPopup.SetResult(teamArenaStageController.RoundResultList);
    }

    /// <summary>
    /// Passes the win points and round count straight to the result popup.
    /// </summary>
    public void SetWinPoint(int winPoint, int roundCount)
    {
        teamArenaResultPopup.SetWinPoint(winPoint, roundCount);
    }
}
