/*
 * Shows the end-of-match arena result: win or lose icons, four rows comparing player and opponent
 * damage from ScoreManager, reward amounts and multipliers, and, in team arena, the members on
 * each side with awakened and dead markers. Init drives the popup. It reads the arena type from
 * ArenaManager to choose which parts appear, fills the team slots through OnSetTeamMembers, and
 * starts coroutines that reveal the damage rows one by one and pop the multiplier labels after two
 * seconds. The caller sets WinPoint and isPointUp before Init and supplies names, reward text and
 * a delayed score-reward popup through the OnSet methods. OnHide picks the next scene from the
 * current stage type.
 */
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Locale;
using StaticData;
using GuideMissionCondition = StaticData.GuideMissionCondition;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupArenaResult : PopupWindow, IBackKeyResponse {
    public UIButton buttonBlack;
    public PopupArenaScoreRewardInfo PopupArenaScoreRewardInfo;
    public GameObject teamMembers;
    public GameObject reward;
    public GameObject rewardArena;
    public GameObject iconWin;
    public GameObject iconLose;
    public GameObject labelCashx;
    public GameObject labelScorex;
    public UISprite iconCash;
    public UILabel labelPlayerName;
    public UILabel labelOpponentName;
    public UILabel labelWinRewardCash;
    public UILabel labelWinRewardScore;
    public UILabel labelWinRewardTeamArena;
    public UILabel labelRewardDesc;
    private int winpoint;
    [HideInInspector]
    public bool useWinPointBuff;
    [HideInInspector]
    public bool isPointUp;
    /// <summary>
    /// Slot 0 is the current character and slots 1 and 2 hold teammates; the awaken-effect and die
    /// lists use the same slot indices.
    /// </summary>
    public List<GameObject> playerMembers = new List<GameObject>();
    public List<GameObject> playerMembersAwakenEffect = new List<GameObject>();
    public List<GameObject> playerDies = new List<GameObject>();
    /// <summary>
    /// Opponent slots are filled in reverse data order, see OnSetTeamMembers.
    /// </summary>
    public List<GameObject> opponentMembers = new List<GameObject>();
    public List<GameObject> opponentMembersAwakenEffect = new List<GameObject>();
    public List<GameObject> opponentDies = new List<GameObject>();
    /// <summary>
    /// One row per damage type. Init indexes four entries and SetDamageData walks every row against
    /// the four-entry damage lists, so the count has to be exactly four.
    /// </summary>
    public List<ArenaResultDamageList> damageList = new List<ArenaResultDamageList>();
    /// <summary>
    /// Entry i lines up with damageTypes[i] and opponentDamages[i].
    /// </summary>
    private List<int> playerDamages = new List<int>();
    private List<int> opponentDamages = new List<int>();
    private List<string> damageTypes = new List<string>();
    /// <summary>
    /// Base reward amount shown in labelWinRewardCash; its multiplier is shown separately through
    /// labelCashx.
    /// </summary>
    private int winCash = 1;
    private List<KritikaMobile.Network.Model.OpponentModel.Opponent> opponentTeamMemberDataList;
    private List<CharInfo> playerTeamMemberDataList = new List<CharInfo>();

    /// <summary>
    /// Points won, inserted into the localized reward text for arena, revenge and team arena wins,
    /// so it has to be set before Init reads it.
    /// </summary>
    public int WinPoint
    {
        get
        {
            return this.winpoint;
        }
        set
        {
            this.winpoint = value;
        }
    }

	// Use this for initialization
    private void Start()
    {
    }
	
	// Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Orders opponents by ascending power in the Comparison form that List.Sort accepts; a
    /// negative result puts a before b.
    /// </summary>
    public static int SortOpponentPower(KritikaMobile.Network.Model.OpponentModel.Opponent a, KritikaMobile.Network.Model.OpponentModel.Opponent b)
    {
        return a.power.CompareTo(b.power);
    }

    public void Init(bool _isWin)
    {
        // Member slots appear only in team arena. The reward description is hidden in rival
        // battles, where OnSetReward writes to labelWinRewardTeamArena instead.
        this.teamMembers.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena);
        this.labelRewardDesc.gameObject.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.arenaType != ArenaManager.ArenaType.RivalBattle);

        this.iconWin.SetActive(_isWin);
        this.iconLose.SetActive(!_isWin);
        // The reward block shows only on a win; on a loss both multipliers below stay 1, so no
        // multiplier labels appear.
        this.reward.SetActive(_isWin);

        // Each damage row pairs the player's value at an index with the opponent's value at the
        // same index, in the order normal, skill, critical bonus, reduced, read from ScoreManager
        // at this moment. The reduced row pairs reducedHitDamage for the player with reducedDamage
        // for the opponent.
        int playerNormalDamage = SingletonMonoBehaviour<ScoreManager>.Instance.normalAttackDamage;
        int playerSkillDamage = SingletonMonoBehaviour<ScoreManager>.Instance.skillAttackDamage;
        int playerCriticalDamage = SingletonMonoBehaviour<ScoreManager>.Instance.criticalBonusDamage;
        int playerReducedDamage = SingletonMonoBehaviour<ScoreManager>.Instance.reducedHitDamage;
        this.playerDamages.Add(playerNormalDamage);
        this.playerDamages.Add(playerSkillDamage);
        this.playerDamages.Add(playerCriticalDamage);
        this.playerDamages.Add(playerReducedDamage);

        int opponentNormalDamage = SingletonMonoBehaviour<ScoreManager>.Instance.normalHitDamage;
        int opponentSkillDamage = SingletonMonoBehaviour<ScoreManager>.Instance.skillHitDamage;
        int opponentCriticalDamage = SingletonMonoBehaviour<ScoreManager>.Instance.criticalBonusHitDamage;
        int opponentReducedDamage = SingletonMonoBehaviour<ScoreManager>.Instance.reducedDamage;
        this.opponentDamages.Add(opponentNormalDamage);
        this.opponentDamages.Add(opponentSkillDamage);
        this.opponentDamages.Add(opponentCriticalDamage);
        this.opponentDamages.Add(opponentReducedDamage);

        // These keys name the rows in order and have to line up with the two damage lists.
        this.damageTypes.Add("NormalAttackDamage");
        this.damageTypes.Add("SkillAttackDamage");
        this.damageTypes.Add("CriticalDamage");
        this.damageTypes.Add("ReducedDamage");

        // activeSelf reflects the SetActive call at the top of Init, so this runs only in team
        // arena.
        if (this.teamMembers.activeSelf)
        {
            this.OnSetTeamMembers();
        }

        int len = this.damageTypes.Count;
        for (int i = 0; i < len; ++i)
        {
            // This first pass sets only each row's type; the numbers arrive later from
            // SetDamageData.
            this.damageList[i].OnSetDamage(this.damageTypes[i]);
        }

        base.StartCoroutine(SetDamageData());

        // Both multipliers stay 1 unless a win in a qualifying arena type raises them, and only
        // values above 1 are displayed.
        int winCashx = 1;
        int winPointx = 1;
        if (_isWin)
        {
            this.rewardArena.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge);
            if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge)
            {
                // Arena pays cash and revenge pays revenge coins.
                this.iconCash.spriteName = (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena) ? "icon_CASH" : "icon_revengecoin";
                this.labelWinRewardCash.text = this.winCash.ToString();
                this.labelWinRewardScore.text = string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), this.WinPoint.ToString());
                this.labelWinRewardTeamArena.text = "/";
                // Example: lastArenaKeyFactor 3 with isPointUp gives winCashx 3 and winPointx 6,
                // shown as x3 and x6.
                winCashx = SingletonMonoBehaviour<StageManager>.Instance.lastArenaKeyFactor;
                winPointx = SingletonMonoBehaviour<StageManager>.Instance.lastArenaKeyFactor * ((this.isPointUp) ? 2 : 1);

                // Guide mission progress advances only for normal arena wins, and only when the
                // current mission is unfinished and its first completion condition is an arena
                // condition.
                if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena &&
                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission != null &&
                    !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.isDone &&
                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0] is GuideMissionCondition.Arena)
                {
                    int tmp = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.current;
                    int previous = tmp;

                    // Progress grows by the key factor, not by one. IsDone takes tmp by reference,
                    // so the value written back is whatever IsDone leaves there.
                    tmp += winCashx;
                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].IsDone(ref tmp);

                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.current = tmp;
                    // Both the current mission and its entry in guideMissionModelList, matched by
                    // Id, receive the new count. Find returns null when no entry matches, and the
                    // next line would then throw.
                    GuideMissionModel currentGMModel = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guideMissionModelList.Find((obj) => { return (obj.guideMission.Id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id); });
                    currentGMModel.current = tmp;

                    // A progress message is queued only if the mission was below Max and the count
                    // actually changed. Example: with Max 5, previous 4 and factor 2, tmp is 6
                    // before IsDone and a message is shown; with previous 5, nothing is shown.
                    if (previous < SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].Max && previous != tmp)
                    {
                        SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].LocalizePrefix(tmp));
                        SingletonMonoBehaviour<SystemManager>.Instance.StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
                    }
                }
            }
            else if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena)
            {
                // Team arena has no key factor, so only the point-up flag can raise the
                // multiplier, to 2.
                winPointx = ((this.isPointUp) ? 2 : 1);
                this.labelWinRewardTeamArena.text = string.Format(Locale.Locale.Localize("UI.Arena.TeamBattleRewardPoint"), this.WinPoint.ToString());
            }
        }

        if (winCashx > 1)
        {
            // Both labels pop in after two seconds, the same delay that ShowScoreRewardInfo uses
            // for the score reward popup.
            this.StartCoroutine(this.ShowLabelX(2f, this.labelCashx, winCashx));
        }

        if (winPointx > 1)
        {
            this.StartCoroutine(this.ShowLabelX(2f, this.labelScorex, winPointx));
        }
    }

    /// <summary>
    /// Fills the team arena slots. On the player side, slot 0 is the current character from
    /// PlayerManager and slots 1 and 2 are the first two entries of ArenaManager.teamMate. On the
    /// opponent side, entries are placed right to left: with three opponents, data 0 lands in slot
    /// 2 and data 2 in slot 0. Dead markers come from name matches in the die lists.
    /// </summary>
    public void OnSetTeamMembers()
    {
        // Children are found by GameObject name; only those named IconClassType and LabelLevel are
        // changed.
        UISprite[] sprites = this.playerMembers[0].GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            if (sprite.name == "IconClassType")
            {
                sprite.spriteName = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.ingameSpriteName;
            }
        }

        UILabel[] labels = this.playerMembers[0].GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            if (label.name == "LabelLevel")
            {
                label.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level.ToString());
            }
        }

        // Deaths are matched by character name, so two members with the same name would both be
        // marked.
        foreach (CharInfo die in SingletonMonoBehaviour<UITeamArenaManager>.Instance.teamMemberDieList)
        {
            if (die.name == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name)
            {
                this.playerDies[0].SetActive(true);
            }
        }

        // Fresh copies of the team lists replace any left from an earlier call.
        this.playerTeamMemberDataList = new List<CharInfo>();
        this.playerTeamMemberDataList.AddRange( SingletonMonoBehaviour<ArenaManager>.Instance.teamMate);

        this.opponentTeamMemberDataList = new List<KritikaMobile.Network.Model.OpponentModel.Opponent>();
        this.opponentTeamMemberDataList.AddRange(SingletonMonoBehaviour<UITeamArenaManager>.Instance.opponentMembersDataList);

        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened)
        {
            this.playerMembersAwakenEffect[0].SetActive(true);
        }

        // Teammate i uses awaken slot i + 1, so playerMembersAwakenEffect needs one more entry
        // than there are teammates.
        for (int i = 0; i < this.playerTeamMemberDataList.Count; ++i)
        {
            if (StaticFunctions.IsAwakenedClassType(this.playerTeamMemberDataList[i].classType))
            {
                this.playerMembersAwakenEffect[i + 1].SetActive(true);
            }
        }

        for (int i = 0; i < this.opponentTeamMemberDataList.Count; ++i)
        {
            if (StaticFunctions.IsAwakenedClassType(this.opponentTeamMemberDataList[i].classType))
            {
                // Uses the same reversed slot mapping as the member slots below.
                this.opponentMembersAwakenEffect[this.opponentTeamMemberDataList.Count - i - 1].SetActive(true);
            }
        }

        // Every opponent slot is hidden first, so slots without data stay hidden.
        foreach (GameObject opponent in this.opponentMembers)
        {
            opponent.SetActive(false);
        }

        // Three passes cover at most two teammates and three opponents.
        for (int i = 0; i < 3; ++i)
        {
            // player info
            if (i < 2)
            {
                // Teammate slots beyond the list count are turned off.
                this.playerMembers[i + 1].SetActive((i < this.playerTeamMemberDataList.Count));
                if (this.playerMembers[i + 1].activeSelf)
                {
                    UISprite[] spriteMembers = this.playerMembers[i + 1].GetComponentsInChildren<UISprite>();
                    foreach (UISprite sprite in spriteMembers)
                    {
                        if (sprite.name == "IconClassType")
                        {
                            // The class icon is looked up in ClassInfo by the class type's string
                            // name.
                            sprite.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[this.playerTeamMemberDataList[i].classType.ToString()].ingameSpriteName;
                        }
                    }

                    UILabel[] labelMembers = this.playerMembers[i + 1].GetComponentsInChildren<UILabel>();
                    foreach (UILabel label in labelMembers)
                    {
                        if (label.name == "LabelLevel")
                        {
                            label.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), this.playerTeamMemberDataList[i].level.ToString());
                        }
                    }

                    foreach (CharInfo die in SingletonMonoBehaviour<UITeamArenaManager>.Instance.teamMemberDieList)
                    {
                        if (die.name == this.playerTeamMemberDataList[i].name)
                        {
                            this.playerDies[i + 1].SetActive(true);
                        }
                    }
                }
            }

            // opponent info
            if (this.opponentTeamMemberDataList.Count - i - 1 >= 0)
            {
                // This branch runs only while i is below Count, so the slot is always set active
                // here; data i goes to slot Count - i - 1.
                this.opponentMembers[this.opponentTeamMemberDataList.Count - i - 1].SetActive((i < this.opponentTeamMemberDataList.Count));
                if (this.opponentMembers[this.opponentTeamMemberDataList.Count - i - 1].activeSelf)
                {
                    UISprite[] spriteMembers = this.opponentMembers[this.opponentTeamMemberDataList.Count - i - 1].GetComponentsInChildren<UISprite>();
                    foreach (UISprite sprite in spriteMembers)
                    {
                        if (sprite.name == "IconClassType")
                        {
                            sprite.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[this.opponentTeamMemberDataList[i].classType.ToString()].ingameSpriteName;
                        }
                    }

                    UILabel[] labelMembers = this.opponentMembers[this.opponentTeamMemberDataList.Count - i - 1].GetComponentsInChildren<UILabel>();
                    foreach (UILabel label in labelMembers)
                    {
                        if (label.name == "LabelLevel")
                        {
                            label.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), this.opponentTeamMemberDataList[i].level.ToString());
                        }
                    }

                    foreach (KritikaMobile.Network.Model.OpponentModel.Opponent die in SingletonMonoBehaviour<UITeamArenaManager>.Instance.opponentDieList)
                    {
                        if (die.name == this.opponentTeamMemberDataList[i].name)
                        {
                            this.opponentDies[this.opponentTeamMemberDataList.Count - i - 1].SetActive(true);
                        }
                    }
                }
            }
        }
    }

    public void OnSetPlayerName(string _pName, string _oName)
    {
        this.labelPlayerName.text = _pName;
        this.labelOpponentName.text = _oName;
    }

    /// <summary>
    /// Rival battles hide labelRewardDesc in Init, so here the hidden label is cleared and the
    /// description goes to labelWinRewardTeamArena.
    /// </summary>
    public void OnSetReward(string rewardDesc)
    {
        if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType != ArenaManager.ArenaType.RivalBattle)
        {
            this.labelRewardDesc.text = rewardDesc;
        }
        else
        {
            this.labelRewardDesc.text = string.Empty;
            this.labelWinRewardTeamArena.text = rewardDesc;
        }
    }

    public void OnSetScoreReward(string _score, string _reward)
    {
        // The reward name is wrapped in NGUI colour markup so it shows tinted inside the localized
        // sentence.
        string info = string.Format(Locale.Locale.Localize("UI.Arena.ScoreRewardInfo").ToString(), _score, "[f3e374][ " + _reward + " ][-]");
        this.PopupArenaScoreRewardInfo.OnSetScoreRewardInfo(info);

        // The text is set now, and the popup is shown two seconds later.
        StartCoroutine(ShowScoreRewardInfo());
    }

    IEnumerator ShowScoreRewardInfo()
    {
        yield return new WaitForSeconds(2f);
        this.PopupArenaScoreRewardInfo.Show();
    }

    /// <summary>
    /// Arena and team arena both go to the ARENA_OPPONENT scene and rival battle goes to
    /// ARENA_RIVALBATTLEOPPONENT; other stage types load nothing.
    /// </summary>
    private void OnHide()
    {
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
        {
            LoadStage(StaticdataConstants.ARENA_OPPONENT);
        }
        else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE)
        {
            LoadStage(StaticdataConstants.ARENA_RIVALBATTLEOPPONENT);
        }
    }

    /// <summary>
    /// Reveals one damage row every 0.4 s, so four rows take 1.6 s; buttonBlack stays disabled
    /// until the last row is filled.
    /// </summary>
    private IEnumerator SetDamageData()
    {
        this.buttonBlack.isEnabled = false;

        int i = 0;
        int imax = this.damageList.Count;
        while (i < imax)
        {
            yield return new WaitForSeconds(0.4f);
            this.damageList[i].OnSetDamage(this.damageTypes[i], this.playerDamages[i], this.opponentDamages[i]);
            ++i;
        }

        this.buttonBlack.isEnabled = true;
    }

    /// <summary>
    /// Pops a multiplier label: after the delay it appears at six times its size and bounces down
    /// to 1.4 over 0.3 s. _index is the multiplier shown as x followed by the number and also picks
    /// the gradient; values without a case, such as 7, keep the label's current gradient.
    /// </summary>
    private IEnumerator ShowLabelX(float _delay, GameObject _go, int _index)
    {
        yield return new WaitForSeconds(_delay);

        _go.SetActive(true);
        _go.transform.localScale = new Vector3(6f, 6f, 1f);

        UILabel label = _go.GetComponent<UILabel>();
        label.text = "x" + _index.ToString();
        switch (_index)
        {
            case 2:
                {
                    label.gradientTop = new Color(1f, 1f, 0.19607843f);
                    label.gradientBottom = new Color(0.6666667f, 1f, 0f);
                }
                break;

            case 3:
                {
                    label.gradientTop = new Color(1f, 1f, 0.10980392f);
                    label.gradientBottom = new Color(0.9372549f, 0.65882355f, 0.05882353f);
                }
                break;

            case 4:
                {
                    label.gradientTop = new Color(0.078431375f, 0.99607843f, 0.99607843f);
                    label.gradientBottom = new Color(0f, 0.74509805f, 0.99607843f);
                }
                break;

            case 5:
            case 8:
                {
                    label.gradientTop = new Color(1f, 0.44313726f, 0.16470589f);
                    label.gradientBottom = new Color(1f, 0.14509805f, 0.05490196f);
                }
                break;

            case 6:
                {
                    label.gradientTop = new Color(1f, 0.47058824f, 0.47058824f);
                    label.gradientBottom = new Color(1f, 0.0627451f, 0.627451f);
                }
                break;

            case 10:
            case 16:
                {
                    label.gradientTop = new Color(1f, 0.08235294f, 0.627451f);
                    label.gradientBottom = new Color(0.9882353f, 0.26666668f, 0.9882353f);
                }
                break;
        }

        TweenScale tween = TweenScale.Begin(_go, 0.3f, new Vector3(1.4f, 1.4f, 1f));
        tween.method = UITweener.Method.BounceIn;
    }

    private void LoadStage(string sceneName)
    {
        // The scene is loaded with the current stage ID.
        SceneLoader.Load(sceneName, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
    }

    private void OnPressedButtonClosed()
    {
        this.Hide();
    }

    public void PushStack()
    {
    }

    public void RemoveStack()
    {
    }

    public void BackKeyResponse()
    {
    }
}
