/*
 * Drives the in-stage HUD for arena, rival battle and team arena stages. Init turns the UI on only
 * for those stage types, then fills names, levels, portraits and HP/MP gauges, wires the skill
 * slots and reacts to buffs, countdown text, timer ticks, combo changes and pause. HP updates
 * arrive keyed by instance id, which UI_OnAddHpGauge records. The bars they move also set
 * ArenaManager.IsPlayerWinning. A win or loss opens PopupArenaResult once with point and reward
 * text. For plain arena stages, UI_ExitStage posts the result to the server and loads the lobby.
 * Most state is read from singleton managers, and one StringBuilder is reused across methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using StaticData;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

/// <summary>
/// Arena controller.
/// </summary>
public partial class UIArenaManager : SingletonMonoBehaviour<UIArenaManager>
{
    /// <summary>
    /// Read by SendPopupOk's switch; the enum has a single member, so Error is the only case it can
    /// take.
    /// </summary>
    [HideInInspector]
    public PopupType popupType = PopupType.Error;

    public enum PopupType
    {
        Error,
    }
    
    /// <summary>
    /// hp bar script of player
    /// </summary>
    public IncreaseprogressBar playerHp;
    
    /// <summary>
    /// mp bar script of player
    /// </summary>
    public IncreaseprogressBar playerMp;
    
    /// <summary>
    /// hp bar script of arena opponent
    /// </summary>
    public IncreaseprogressBar opponentHp;
    
    /// <summary>
    /// mp bar script of arena opponent
    /// </summary>
    public IncreaseprogressBar opponentMp;
    
    /// <summary>
    /// all the skill slots information
    /// </summary>
    public List<SkillButtonController> skillSlotList = new List<SkillButtonController>();
    
    /// <summary>
    /// The pause button.
    /// </summary>
    public UIButton buttonPause;
    
    /// <summary>
    /// The play button.
    /// </summary>
    public UIButton buttonPlay;

    /// <summary>
    /// Player name
    /// </summary>
    public UILabel playerName;
    
    /// <summary>
    /// Player level
    /// </summary>
    public UILabel playerLevel;
    
    /// <summary>
    /// Opponent name
    /// </summary>
    public UILabel opponentName;
    
    /// <summary>
    /// Opponent level
    /// </summary>
    public UILabel opponentLevel;

    /// <summary>
    /// UpdateArenaTime writes it in the form minutes:seconds with one decimal. Its parent object is
    /// hidden for team arena in Init and toggled by lowTimeWarningEffect.
    /// </summary>
    public UILabel labelTimer;

    /// <summary>
    /// Hidden in Init and again at the start of ShowGameSet.
    /// </summary>
    public GameObject txtGameSet;

    /// <summary>
    /// The portrait sprite name comes from the class data's ingameSpriteName. The two effect
    /// objects below it are switched by class type ranges.
    /// </summary>
    public UISprite iconPlayer;
    public GameObject playerAwakenEffect;
    public GameObject playerSuperAwakenEffect;
    public UISprite iconOpponent;
    public GameObject opponentAwakenEffect;
    public GameObject opponentSuperAwakenEffect;
    
    /// <summary>
    /// Assigned in the inspector and not read anywhere in this class.
    /// </summary>
    public LowHpWarningController lowHpWarningController;

    /* TOP UI Structure */
    public GameObject GaugeField;

    /// <summary>
    /// Set by UI_OnAddHpGauge. UI_OnUpdateHpGaugeValue compares incoming ids against this and
    /// opponentInstanceId to choose which HP bar to move.
    /// </summary>
    private string playerInstanceId = string.Empty;
    private string opponentInstanceId = string.Empty;

    /// <summary>
    /// Cached names so ShowGameSet can pass both to PopupArenaResult.OnSetPlayerName after the
    /// stage ends.
    /// </summary>
    private string playerNameValue;
    private string opponentNameValue;

    /// <summary>
    /// Shared by UI_OnShowArenaWin and UI_OnShowArenaLose so only the first of them opens the
    /// result popup. Nothing in this class sets it back to false.
    /// </summary>
    private bool clearUIShown = false;
    
    public GameObject superAwakenSlotEffect;

    /// <summary>
    /// The last combo count shown. Update compares it with ScoreManager each frame and refreshes
    /// the combo display only on change.
    /// </summary>
    private int currentCombo = 0;

    /// <summary>
    /// Found in Init by the "Player" tag. It receives the evade command in UI_OnUseEvadeSkill.
    /// </summary>
    private GameObject player;
    private GameObject combo;
    private GameObject characterBuff;
    
    public UI3DEffectController evadeButtonEffect;
    [SerializeField]
    SpecialButtonController buttonEvadeSkill;
    /// <summary>
    /// Shared by OnSetArenaBuffStage and UpdateArenaTime, and cleared with Length = 0 before each
    /// use. UI_OnGetStartCount declares its own local builder instead.
    /// </summary>
    StringBuilder builder = new StringBuilder();
    public PetBuffIconController petBuffController;
    
    public UILabel CountDown;
    /// <summary>
    /// Assigned only in SetTeamArenaSkillSlot. In team arena, OnSetCharacterBuff and
    /// UI_OnSetPlayerInfo read CurrentRound from it, so SetTeamArenaSkillSlot must run before
    /// either of them.
    /// </summary>
    TeamArenaStageController teamArenaStageController;
    
    /// <summary>
    /// The object that containing any ingame UI.
    /// </summary>
    public GameObject ingameUIController;
    
    /// <summary>
    /// Result popup. It receives win points, the point-up flag, player names and reward text from
    /// several methods here.
    /// </summary>
    public PopupArenaResult PopupArenaResult;
    
    /// <summary>
    /// Call this instead of Awake(). This ensures the singleton instance is
    /// correctly set before other monobehaviours try to reference it in their
    /// own Awake() methods.
    /// </summary>
    public override void Init()
    {
        // Only these three stage types use this HUD. Any other type hides the container and
        // returns before the fields below are looked up.
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA ||
                SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE ||
                SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
            ingameUIController.SetActive(true);
        else
        {
            // The early return leaves combo, characterBuff and player null. Update also returns
            // early for types other than ARENA and RIVAL_BATTLE.
            ingameUIController.SetActive(false);
            return;
        }


        /* UIField Structure Init*/
        txtGameSet.SetActive(false);
        // Team arena hides the timer container and skips the single-character slot and buff setup.
        // Its slots are filled by SetTeamArenaSkillSlot instead.
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
            labelTimer.transform.parent.gameObject.SetActive(false);
        else
        {
            SetSkillSlot();
            OnSetArenaBuffStage();
        }

        // GameObject.Find only returns active objects, so CharacterBuff is looked up while active
        // and then hidden until OnSetCharacterBuff turns it on.
        combo = GameObject.Find("Combo");
        characterBuff = GameObject.Find("CharacterBuff");
        characterBuff.SetActive(false);

        player = GameObject.FindGameObjectWithTag("Player");

        // Starts all four bars full before any character info arrives.
        InitHpMpGauge();

        // The gauge controller is optional: if there is no GaugeField or no GaugeHpController on
        // it, the init step is skipped.
        if (GaugeField != null)
        {
            GaugeHpController gaugeHpController = GaugeField.GetComponent<GaugeHpController>();
            if (gaugeHpController != null)
                gaugeHpController.Init();
        }
    }

    /// <summary>
    /// Dims the fifth skill slot from the start. SetSuperAwakenSkillSlotEnable brightens it later.
    /// </summary>
    void Start()
    {
        SetSuperAwakenSkillSlotDisable();
    }

    /// <summary>
    /// Inits the hp/mp gauge scale.
    /// </summary>
    public void InitHpMpGauge()
    {
        // Running gauge coroutines are stopped first, so an animation still in progress cannot
        // overwrite the reset value of 100 set below.
        playerHp.StopAllCoroutines();
        playerMp.StopAllCoroutines();
        opponentHp.StopAllCoroutines();
        opponentMp.StopAllCoroutines();
        
        playerHp.OnSetGaugeValue(100);
        playerMp.OnSetGaugeValue(100);
        opponentHp.OnSetGaugeValue(100);
        opponentMp.OnSetGaugeValue(100);
    }
    
    /// <summary>
    /// Parses the clicked object's name into a UIStageManager.ButtonType. A name that is not an
    /// enum member makes Enum.Parse throw ArgumentException.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
        UIStageManager.ButtonType type = (UIStageManager.ButtonType)Enum.Parse(typeof(UIStageManager.ButtonType), _go.name);
    }
    
    /// <summary>
    /// Exits this instance.
    /// </summary>
    public void UI_ExitStage()
    {
        // Only plain ARENA stages report to the server here. For other stage types this method
        // does nothing.
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA)
        {
            // Stays -1 unless the match is a revenge match, in which case the revenge opponent's
            // id is sent.
            long revengeId = -1;
            if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge)
                revengeId = SingletonMonoBehaviour<ArenaManager>.Instance.revengeOpponent.revengeId;

            // Power is taken twice: the stored power with the ARENA pet equip set, and the power
            // measured inside the stage.
            PlayerManager.PowerInfo oldPowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo(Lobby.Inventory.PetInventoryController.PetEquipType.ARENA);
            PlayerManager.PowerInfo inStagePowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo();
			// MessageData takes alternating key/value arguments, and the keys are sent exactly as
			// spelled. "Clear" is always false on this exit path.
			MessageData data = MessageData.Data (
                            "Clear", false,
                            "StageId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
                "OppnentCharacterId", SingletonMonoBehaviour<ArenaManager>.Instance.opponent.id,
                                "OpponentDifficulty", (int)SingletonMonoBehaviour<ArenaManager>.Instance.OpponentRank,
                                "Power", oldPowerInfo.Power,
                "PowerInfo", oldPowerInfo,
                "InStagePowerInfo", inStagePowerInfo,
                "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo (),
                "Level", SingletonMonoBehaviour<PlayerManager>.Instance.level,
                                "RevengeId", revengeId
			);
            // The server response goes to OnExitStage, which applies it and loads the lobby.
            // Failures go to OnExitStageError.
            SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto("Exstage/Arena/Finish", data, 
                new KritikaMobile.Network.NetworkManager.OnResponse(OnExitStage),
                new KritikaMobile.Network.NetworkManager.OnError(OnExitStageError)
            );
        }
    }

    /// <summary>
    /// Returns true in both branches. A network error opens a reconnect popup whose confirm calls
    /// UI_ExitStage again and resends the same request. Any other error loads the lobby without
    /// applying a result.
    /// </summary>
    private bool OnExitStageError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
    {
        if (errorModel.ErrorCode == WWWNetworkConnector.ERROR_NETWORK)
        {
            PopupNotice.Open(PopupNotice.type.Reconnect, new PopupNotice.OnConfirm(UI_ExitStage));
            return true;
        }
        else
        {
            SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY);
            return true;
        }
    }

    /// <summary>
    /// Sets teh arena buff stage.
    /// </summary>
    public void OnSetArenaBuffStage()
    {
        // stageBuff works
        List<StageBuffModel> currentUseStageBuff = SingletonMonoBehaviour<PlayerManager>.Instance.UseStageBuffList;

        // Each buff in use has a GameObject named "ArenaBuff_" plus its uppercased id. If that
        // object is not found active, the lookup throws before reaching the sprite check.
        foreach (StageBuffModel buff in currentUseStageBuff)
        {
            // BackGround - WHITE to GRAY
            UISprite backGround = GameObject.Find("ArenaBuff_" + buff.id.ToString().ToUpper()).transform.FindChild("Background").GetComponent<UISprite>();
   
            // The sprite name is split on '_' and rebuilt from its first three parts, dropping
            // anything after them: "A_B_C_ON" becomes "A_B_C". A name with fewer than three parts
            // makes the index access throw.
            if (backGround)
            {
                string[] backGroundName = backGround.spriteName.Split('_');
                builder.Length = 0;
                builder.Append(backGroundName[0]);
                builder.Append("_");
                builder.Append(backGroundName[1]);
                builder.Append("_");
                builder.Append(backGroundName[2]);
                backGround.spriteName = builder.ToString();
            }

            // Owning the point-up buff sets the popup's isPointUp flag, separate from the sprite
            // change above.
            if (buff.id.ToString().ToUpper() == "PVPPOINTUP")
                PopupArenaResult.isPointUp = true;
        }

        // Point Up Buff 처리
        GameObject pointBuffObj = GameObject.Find("ArenaBuff_PVPPOINTUP");
        // The point-up buff object is shown in every arena type except RivalBattle. Find must
        // locate it while it is still active.
        pointBuffObj.SetActive(!(SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.RivalBattle));
    }

    /// <summary>
    /// Sets the character buff.
    /// </summary>
    void OnSetCharacterBuff(string _id, bool _isOnOff)
    {
        // Sets the active flag first and then reads activeSelf, so the skill lookup and sprite
        // change run only when the buff is being turned on.
        characterBuff.SetActive(_isOnOff);

        if (characterBuff.activeSelf)
        {
            // Team arena takes the skill from the current round's teammate, passing that
            // teammate's class string. Other stages use the current character's skill container.
            StaticData.Skill skill = SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA ? SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound].skillContainer.GetBaseSkillStaticData(SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound].classTypeString, _id) : SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetBaseSkillStaticData(_id);

            // The icon name is "STAGEBUFF_S_" plus the uppercased skill id. If no skill is found,
            // it becomes just the prefix.
            characterBuff.GetComponent<UISprite>().spriteName = "STAGEBUFF_S_" + (skill != null ? skill.id.ToUpper() : string.Empty);
            // For super awaken ids, "_BUFF" in the built name is replaced, so "STAGEBUFF_S_X_BUFF"
            // becomes "STAGEBUFF_S_X_SUPERBUFF".
            if (_id.Contains(StaticData.Constants.SUPER_AWAKEN))
            {
                string buffIconName = characterBuff.GetComponent<UISprite>().spriteName.Replace("_BUFF", "_SUPERBUFF");
                characterBuff.GetComponent<UISprite>().spriteName = buffIconName;
            }
        }
    }

    /// <summary>
    /// Pet buffs go to the pet icon controller, which also receives the level when activated. Every
    /// other category drives the single character buff icon, keyed by the buff id.
    /// </summary>
    public void OnSetBuff(StaticData.BuffData buffData, int _buffLevel, bool _isOnOff)
    {
        if (buffData.Category == "Pet_Buff")
        {
            if (_isOnOff)
                petBuffController.OnActivatedBuff(buffData, _buffLevel);
            else
                petBuffController.OnDeactivatedBuff(buffData);
        }
        else
            OnSetCharacterBuff(buffData.Id, _isOnOff);
        return;
    }

    /// <summary>
    /// Forwards skill activation to the pet buff controller; OnDeactivatedSkill below does the same
    /// for deactivation.
    /// </summary>
    public void OnActivatedSkill(StaticData.Skill skill)
    {
        petBuffController.OnActivatedSkill(skill);
    }

    public void OnDeactivatedSkill(StaticData.Skill skill)
    {
        petBuffController.OnDeactivatedSkill(skill);
    }

    /// <summary>
    /// Sets the player information to UI
    /// </summary>
    /// <param name="_playerController">Player controller.</param>
    public void UI_OnSetPlayerInfo(PlayerController _playerController)
    {
        // In team arena the shown character is the teammate for the current round, which needs
        // teamArenaStageController to be set.
        CharInfo currentCharacterInfo = SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA ? SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound] : SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;

        playerNameValue = currentCharacterInfo.name;
        playerName.text = currentCharacterInfo.name;
        playerLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), currentCharacterInfo.level.ToString());
        // Bars take a percentage of current over total. For example, 750 HP of 1000 sets the bar
        // to 75.
        playerHp.OnSetGaugeValue((_playerController.CurrentHealthPoint / _playerController.TotalHealthPoint * 100));
        playerMp.OnSetGaugeValue((_playerController.CurrentManaPoint / _playerController.Mana * 100));

        iconPlayer.spriteName = currentCharacterInfo.classData.ingameSpriteName;
        // Class type values 100 to 199 show the awaken effect, and 200 and above show the super
        // awaken effect. For example, 150 shows only the first and 210 only the second.
        playerAwakenEffect.SetActive ((int)currentCharacterInfo.classType >= 100 && (int)currentCharacterInfo.classType < 200);
        playerSuperAwakenEffect.SetActive ((int)currentCharacterInfo.classType >= 200);
    }
    
    /// <summary>
    /// Sets the arena opponent information to UI
    /// </summary>
    /// <param name="opponent">Opponent controller.</param>
    public void UI_OnSetArenaOpponentInfo(ArenaOpponentController opponent)
    {
        // Name and class come from ArenaManager.opponent, while level and HP/MP come from the
        // passed controller.
        opponentNameValue = SingletonMonoBehaviour<ArenaManager>.Instance.opponent.name;
        opponentName.text = SingletonMonoBehaviour<ArenaManager>.Instance.opponent.name;
        opponentLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), opponent.Level.ToString());
        opponentHp.OnSetGaugeValue((opponent.CurrentHealthPoint / opponent.TotalHealthPoint * 100));
        opponentMp.OnSetGaugeValue((opponent.CurrentManaPoint / opponent.Mana * 100));
        
        // A revenge match takes its win points from ARENA_REVENGE_SCORELIST, indexed by the
        // revenge opponent's grade. Other matches use the opponent's own winPoint.
        PopupArenaResult.WinPoint = SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge ? StaticData.Constants.ARENA_REVENGE_SCORELIST[SingletonMonoBehaviour<ArenaManager>.Instance.revengeOpponent.grade] : SingletonMonoBehaviour<ArenaManager>.Instance.opponent.winPoint;
        // Any nonzero pointBuff on the current stage counts as a win-point buff.
        PopupArenaResult.useWinPointBuff = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.pointBuff == 0 ? false : true;

        // The class info is looked up with classType.ToString() as the key, and its
        // ingameSpriteName is used as the portrait.
        iconOpponent.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<ArenaManager>.Instance.opponent.classType.ToString()].ingameSpriteName;
        opponentAwakenEffect.SetActive ((int)SingletonMonoBehaviour<ArenaManager>.Instance.opponent.classType >= 100 && (int)SingletonMonoBehaviour<ArenaManager>.Instance.opponent.classType < 200);
        opponentSuperAwakenEffect.SetActive ((int)SingletonMonoBehaviour<ArenaManager>.Instance.opponent.classType >= 200);
    }
    
    /// <summary>
    /// Team arena version: it fills the same opponent widgets from the given opponent model and
    /// controller but leaves PopupArenaResult's win points untouched.
    /// </summary>
    public void SetTeamArenaOpponent(PlayerController opponentController, TeamArenaOpponentsModel.TeamArenaOpponent opponent)
    {
        
        opponentNameValue = opponent.name;
        opponentName.text = opponent.name;
        opponentLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), opponent.level.ToString());
        opponentHp.OnSetGaugeValue((opponentController.CurrentHealthPoint / opponentController.TotalHealthPoint * 100));
        opponentMp.OnSetGaugeValue((opponentController.CurrentManaPoint / opponentController.Mana * 100));

        iconOpponent.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[opponent.classType.ToString()].ingameSpriteName;
        opponentAwakenEffect.SetActive ((int)opponent.classType >= 100 && (int)opponent.classType < 200);
        opponentSuperAwakenEffect.SetActive ((int)opponent.classType >= 200);
    }

    /// <summary>
    /// Add HP gauge in UI
    /// </summary>
    public void UI_OnAddHpGauge(string _index, string _type, float _max, float _current)
    {
        // The type strings "Player" and "ArenaMate" both feed the player bar, and the index is
        // kept as the player's instance id. Any other type string is ignored.
        if (_type == "Player" || _type == "ArenaMate")
        {
            playerInstanceId = _index;
            // A gap of 1 or less between max and current shows the bar full: 999.5 of 1000 gives
            // 100, while 990 of 1000 gives 99. The opponent bar gets no such rounding.
            playerHp.OnUpdateGaugeValue((((float)_max - _current <= 1) ?(float)_max : _current)/ (float)_max * 100);
        }
        else if (_type == "ArenaOpponent")
        {
            opponentInstanceId = _index;
            opponentHp.OnUpdateGaugeValue(_current/(float)_max*100);
        }
    }

    /// <summary>
    /// Removes the HP gauge in UI.
    /// </summary>
    public void UI_OnRemoveHpGauge(string _index)
    {
    }

    /// <summary>
    /// Updates the HP gauge position in UI.
    /// </summary>
    /// <param name="_index">instance ID</param>
    /// <param name="_posx">Position x.</param>
    /// <param name="_posy">Position y.</param>
    public void UI_OnUpdateHpGaugePos(string _index, float _posx, float _posy)
    {
    }

    /// <summary>
    /// Updates the HP gauge value in UI.
    /// </summary>
    public void UI_OnUpdateHpGaugeValue(string _index, float _max, float _current)
    {
        // Routes by the ids recorded in UI_OnAddHpGauge. An id matching neither bar moves nothing,
        // but the comparison below still runs.
        if (_index == playerInstanceId)
            playerHp.OnUpdateGaugeValue(_current/(float)_max*100);
        else if (_index == opponentInstanceId)
            opponentHp.OnUpdateGaugeValue(_current/(float)_max*100);

        // Compares the two bars' slider values after the update. A tie counts as the player
        // winning.
        if (playerHp.slider.value >=  opponentHp.slider.value)
        {
            SingletonMonoBehaviour<ArenaManager>.Instance.IsPlayerWinning = true;
        }
        else
        {
            SingletonMonoBehaviour<ArenaManager>.Instance.IsPlayerWinning = false;
        }
    }
    
    /// <summary>
    /// Updates the MP gauge value in UI.
    /// </summary>
    /// <param name="_type">type (PC or NPC</param>
    /// <param name="_max">max mp value</param>
    /// <param name="_current">current mp value</param>
    public void UI_OnUpdateMpGaugeValue(string _type, float _max, float _current)
    {
        // Unlike HP, MP is routed by type string, with no instance id. For example, 30 of 120
        // gives 25.
        if (_type == "Player" || _type == "ArenaMate")
            playerMp.OnUpdateGaugeValue(_current/_max*100);
        else if (_type == "ArenaOpponent")
            opponentMp.OnUpdateGaugeValue(_current/_max*100);
    }

    /// <summary>
    /// Shows the damage value in UI.
    /// </summary>
    /// <param name="_value">value</param>
    /// <param name="_posx">Position x.</param>
    /// <param name="_posy">Position y.</param>
    /// <param name="damageType">Type of damage</param>
    public void UI_OnShowDamage(float _value, float _posx, float _posy, FloatingHeader.HeaderType damageType, FloatingHeader.DefType defType)
    {
        // Scales the incoming coordinates by 1280 and 720: (0.5, 0.25) becomes (640, 180). The
        // result is passed to the gauge controller's damage popup with the value truncated to int.
        Vector3 position = new Vector3(_posx * 1280, _posy * 720, 0);
        GaugeField.GetComponent<GaugeHpController>().OnShowDamage((int)_value, position, damageType, defType);
    }

    /// <summary>
    /// Sets the skill slot data.
    /// </summary>
    public void SetSkillSlot()
    {
        // This local list of skill id strings hides the field of slot buttons with the same name,
        // so the field is reached through this.skillSlotList.
        List<string> skillSlotList = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotList;

        // The fifth button (position 4) is shown only for super awakened characters, and gets data
        // only when five ids exist. Other buttons use their 1-based index, so index 1 reads id 0.
        for (int i = 0, len = this.skillSlotList.Count; i < len; i++)
        {
            if (i == 4)
            {
                this.skillSlotList[i].gameObject.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened);
                if (skillSlotList.Count == 5)
                    this.skillSlotList[i].OnSetData(skillSlotList[i]);
            }
            else
                this.skillSlotList[i].OnSetData(skillSlotList[this.skillSlotList[i].index - 1]);
        }
    }

    /// <summary>
    /// Same mapping as SetSkillSlot(), but passes the class status on to each button's OnSetData.
    /// </summary>
    public void SetSkillSlot(StaticData.ClassData.Status status)
    {
        List<string> skillSlotList = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotList;
        
        for (int i = 0, len = this.skillSlotList.Count; i < len; i++)
        {
            if (i == 4)
            {
                this.skillSlotList[i].gameObject.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened);
                if (skillSlotList.Count == 5)
                    this.skillSlotList[i].OnSetData(skillSlotList[i], status);
            }
            else
                this.skillSlotList[i].OnSetData(skillSlotList[this.skillSlotList[i].index - 1], status);
         }
    }

    /// <summary>
    /// Unlike SetSkillSlot, this maps button i to id i directly. It points each button at the
    /// current round's teammate info and at the SkillController on that teammate's player object.
    /// </summary>
    public void SetTeamArenaSkillSlot()
    {
        for (int i = 0; i < skillSlotList.Count; i++)
        {
            // Re-read on every pass. If UITeamArenaManager has no stage controller yet, no button
            // is touched.
            teamArenaStageController = UITeamArenaManager.Instance.teamArenaStageController;
            if (teamArenaStageController)
            {
                if (i == 4)
                {
                    skillSlotList[i].gameObject.SetActive(SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound].isSuperAwakened);
                    if (SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound].skillContainer.skillSlotList.Count == 5)
                    {
                        skillSlotList[i].TargetCharInfo = SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound];
                        skillSlotList[i].TargetCharacterInfoModel = SingletonMonoBehaviour<ArenaManager>.Instance.teamMateInfoList[teamArenaStageController.CurrentRound];
                        skillSlotList[i].skillController = teamArenaStageController.Player.PlayerGameObject.GetComponent<SkillController>();
                        skillSlotList[i].OnSetData(SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound].skillContainer.skillSlotList[i]);
                    }
                }
                else
                {

                    skillSlotList[i].TargetCharInfo = SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound];
                    skillSlotList[i].TargetCharacterInfoModel = SingletonMonoBehaviour<ArenaManager>.Instance.teamMateInfoList[teamArenaStageController.CurrentRound];
                    skillSlotList[i].skillController = teamArenaStageController.Player.PlayerGameObject.GetComponent<SkillController>();
                    skillSlotList[i].OnSetData(SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[teamArenaStageController.CurrentRound].skillContainer.skillSlotList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Sets the super awaken skill slot enable.
    /// </summary>
    public void SetSuperAwakenSkillSlotEnable()
    {
        // Fully opaque sprites and labels under the fifth slot, plus its effect, mark the super
        // awaken skill as usable.
        superAwakenSlotEffect.SetActive(true);
        UISprite[] spriteArr = skillSlotList[4].GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in spriteArr)
            sprite.alpha = 1.0f;

        UILabel[] labelArr = skillSlotList[4].GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labelArr)
            label.alpha = 1.0f;
    }
    
    /// <summary>
    /// Sets the super awaken skill slot disable.
    /// </summary>
    public void SetSuperAwakenSkillSlotDisable()
    {
        // Dims every sprite and label under the fifth slot to 0.3 and hides its effect.
        superAwakenSlotEffect.SetActive(false);
        UISprite[] spriteArr = skillSlotList[4].GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in spriteArr)
            sprite.alpha = 0.3f;
                        
        UILabel[] labelArr = skillSlotList[4].GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labelArr)
            label.alpha = 0.3f;

        // CoolDown TextAlpha Setting
        if (string.IsNullOrEmpty(skillSlotList[4].skillname) == false)
            skillSlotList[4].labelNum.alpha = 0.0f;
    }

    /// <summary>
    /// Called when the pause button pushed.
    /// </summary>
    public void OnControlPause()
    {
        // Which button is active decides the direction. Pausing sets time scale 0 and tells
        // ArenaManager; resuming restores 1.
        if (buttonPause.gameObject.activeSelf)
        {
            buttonPause.gameObject.SetActive(false);
            buttonPlay.gameObject.SetActive(true);
            TimeUtil.ChangeTimeScale(0.0f);
            SingletonMonoBehaviour<ArenaManager>.Instance.SetArenaPause(true);
            // In team arena, pausing also offers a give-up popup. "Yes" calls OnGiveUpTeamArena,
            // "No" has no callback, and the game stays paused until play is pressed.
            if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
            {
                string message = string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.GivupInGame"), SingletonMonoBehaviour<ArenaManager>.Instance.playerLosePoint);
                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, message, 100, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
                                () => {
                    SingletonMonoBehaviour<ArenaManager>.Instance.OnGiveUpTeamArena();
                }, null);
            }
        }
        else if (buttonPlay.gameObject.activeSelf)
        {
            buttonPause.gameObject.SetActive(true);
            buttonPlay.gameObject.SetActive(false);
            TimeUtil.ChangeTimeScale(1.0f);
            SingletonMonoBehaviour<ArenaManager>.Instance.SetArenaPause(false);
        }
    }

    /// <summary>
    /// Gets the character skill information.
    /// </summary>
    /// <returns>The character skill info.</returns>
    public List<CharInfo.Skill> GetCharacterSkillInfo()
    {
        // Returns the current character's skill list itself, so changes made by callers affect
        // that container.
        return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillList;
    }

    public void UI_OnGetStartCount(string _text)
    {
        // This local builder hides the shared field, so countdown text never disturbs the timer's
        // builder.
        StringBuilder builder = new StringBuilder();

        // The sound component is added on first use and reused after that.
        if (!gameObject.GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();

        // "START!" shows the pause button, animates the label and plays the fight sound. It does
        // not activate the label, so an earlier "READY" or digit call is expected to have shown
        // it.
        if (_text == "START!")
        {
            buttonPause.gameObject.SetActive(true);
            builder.Append("[E92929]");
            builder.Append(_text);
            CountDown.text = builder.ToString();
            StartCoroutine(countAnimation(CountDown.gameObject));
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDownFight";
            gameObject.GetComponent<UISoundController>().Play();

        }
        else if (_text == "READY" || _text.Length == 1)
        {
            // Single characters get the larger 200 font and the scale animation. "READY" just
            // appears, with a different NGUI color prefix. Any other text hides the label.
            builder.Append(_text.Length == 1 ? "[E92929]" : "[FFF010]");
            builder.Append(_text);
            CountDown.gameObject.SetActive(true);
            CountDown.text = builder.ToString();
            if (_text.Length == 1)
            {
                CountDown.fontSize = 200;
                StartCoroutine(countAnimation(CountDown.gameObject));
            }
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDown";
            gameObject.GetComponent<UISoundController>().Play();

        }
        else
            CountDown.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pops the label in from 5x scale to normal over 0.2s, waits 0.4s, then fades it out over
    /// 0.5s. WaitForSeconds uses scaled time, so a time scale of 0 holds the wait.
    /// </summary>
    IEnumerator countAnimation(GameObject go)
    {
        go.transform.localScale = Vector3.one * 5;
        go.GetComponent<UILabel>().alpha = 1;
        TweenScale.Begin(go, 0.2f, Vector3.one);
        yield return new WaitForSeconds(0.4f);

        TweenAlpha.Begin(go, 0.5f, 0f);
    }

    /// <summary>
    /// Called when arena won.
    /// </summary>
    public void UI_OnShowArenaWin()
    {
        // The first win or lose call sets the flag. Any later call to either method returns here.
        if (clearUIShown)
            return;
        
        clearUIShown = true;
        
        ShowGameSet(true);
    }

    /// <summary>
    /// Called when arena lose.
    /// </summary>
    public void UI_OnShowArenaLose()
    {
        if (clearUIShown)
            return;
        
        clearUIShown = true;
        ShowGameSet(false);
    }
    
    /// <summary>
    /// Fills the result popup. For wins it also computes the new point total and picks one reward
    /// line to show.
    /// </summary>
    void ShowGameSet(bool _isWin)
    {
        txtGameSet.SetActive(false);

        PopupArenaResult.Show();
        PopupArenaResult.Init(_isWin);
        PopupArenaResult.OnSetPlayerName(playerNameValue, opponentNameValue);
        buttonPause.gameObject.SetActive(false);

        if (_isWin)
        {
            int maxPoint = SingletonMonoBehaviour<ArenaManager>.Instance.playerWinMaxPoint;
            // The opponent's win points are raised by the arena buff and truncated. For example,
            // 20 points with pointBuff 0.5 gives 30.
            int bonusPoint = (int)(SingletonMonoBehaviour<ArenaManager>.Instance.opponent.winPoint * (1 + SingletonMonoBehaviour<ArenaManager>.Instance.CurrentArenaController.pointBuff));
            // Arena and Revenge multiply the bonus by the last key factor; other types multiply by
            // 1. For example, 980 + 30 × 2 gives 1040.
            int totalPoint = SingletonMonoBehaviour<ArenaManager>.Instance.playerWinPoint + bonusPoint *
                                (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge ? SingletonMonoBehaviour<StageManager>.Instance.lastArenaKeyFactor : 1);

            if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge)
            {
                // Reward text appears only when the new total beats the stored maximum.
                if (totalPoint > maxPoint)
                {
                    // The first item in list order decides. With max 1000 and total 1040, an item
                    // at 900 is passed over (not above max). An item at 1050 is above the total,
                    // so it is shown as the next reward with 10 points remaining.
                    foreach (ExstageRewardItem reward in SingletonMonoBehaviour<StaticDataManager>.Instance.ArenaPointRewardInfo[ExstageRewardStaticData.RankingType.Arena.ToString()].ItemList)
                    {
                        if (reward.MinPoint > maxPoint && reward.MinPoint <= totalPoint)
                        {
                            PopupArenaResult.OnSetScoreReward(reward.MinPoint.ToString(), SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemDropRuleInfo[reward.DropRuleId].ItemDescription.Localize());
                            break;
                        }
                        else if (reward.MinPoint > totalPoint)
                        {
                            string reward1;
                            string rewardInfo = Locale.Locale.Localize("UI.Arena.RewardInfo");
                            reward1 = string.Format(rewardInfo, reward.MinPoint.ToString(), SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemDropRuleInfo[reward.DropRuleId].ItemDescription.Localize(), (reward.MinPoint - totalPoint).ToString());
                            PopupArenaResult.OnSetReward(reward1);
                            break;
                        }
                    }
                }
            }
            else if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.RivalBattle)
            {
                string reward;
                // Rival battle cash is read from the step list at the opponent's winCount, and
                // formatted into the reward text.
                int rewardCash = SingletonMonoBehaviour<StaticDataManager>.Instance.RivalBattleInfo.stepDataList[SingletonMonoBehaviour<ArenaManager>.Instance.opponent.winCount].rewardCash;
                string rewardInfo = Locale.Locale.Localize("UI.RivalBattle.RewardInfo");
                reward = string.Format(rewardInfo, rewardCash.ToString());
                PopupArenaResult.OnSetReward(reward);
            }
        }
    }

    /// <summary>
    /// Sets the system message.
    /// </summary>
    /// <param name="message">Message.</param>
    public void UI_SetSystemMessage(string message)
    {
    }

    /// <summary>
    /// Sets the arena count.
    /// </summary>
    /// <param name="count">Count.</param>
    public void UI_SetArenaCount(int count)
    {
    }

    /// <summary>
    /// Clearing the stage is handled exactly as a win, under the same show-once guard.
    /// </summary>
    public void OnClear()
    {
        UI_OnShowArenaWin();
    }
    
    /// <summary>
    /// Team arena returns early here, so neither the touch-to-finish check nor the combo display
    /// runs in that mode.
    /// </summary>
    void Update()
    {
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.ARENA &&
            SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.RIVAL_BATTLE)
            return;

        // After a win, a touch calls UIInGameManager's win handler, not this class's. This check
        // runs every frame while the win holds and a touch is down.
        if(SingletonMonoBehaviour<ArenaManager>.Instance.isWin && Input.touchCount > 0)
        {
            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowArenaWin();
        }

        // The combo widget is updated only when ScoreManager's count changes, and the new count is
        // then stored.
        if(currentCombo != SingletonMonoBehaviour<ScoreManager>.Instance.currentCombo)
        {
            OnShowCurrentCombo(SingletonMonoBehaviour<ScoreManager>.Instance.currentCombo);
            currentCombo = SingletonMonoBehaviour<ScoreManager>.Instance.currentCombo;
        }
    }

    void OnShowCurrentCombo(int _currnetCombo)
    {
        combo.GetComponent<ComboController>().OnShowCombo(_currnetCombo);
    }

    /// <summary>
    /// Raises the exit stage event.
    /// </summary>
    /// <param name="response">Response.</param>
    void OnExitStage(string response)
    {
        // The response is parsed as a StageResultModel. Player data, inventory, stage buff tab,
        // stage buffs and item containers are refreshed, in that order, before the lobby loads.
        StageResultModel data = JsonMapper.ToObject<StageResultModel>(response);

        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(data.updatedCharacterInfo);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(data.updatedCharacterInfo.inventorySlotSize,
                                                                          data.updatedCharacterInfo.socketCount,
                                                                          data.updatedCharacterInfo.inventorySocketSlotSize,
                                                                          data.updatedCharacterInfo.inventory,
                                                                          data.updatedCharacterInfo.itemSlots);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, data.updatedCharacterInfo.inventory, false);
        SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();
        SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

        ReturnToLobby();
    }

    /// <summary>
    /// Return to lobby
    /// </summary>
    void ReturnToLobby()
    {
        // Passes the current stage id along with the lobby scene to the loader.
        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY,SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
    }

    /// <summary>
    /// Show popup in UI
    /// </summary>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        // Every popup from this method uses the same root panel and a fixed 450 by 300 size.
        Popup.ShowPopup(_type, "Root Panel", 450, 300, _str, 20);
    }

    /// <summary>
    /// Sends the popup ok message.
    /// </summary>
    void SendPopupOk()
    {
        // Error is the only case, and its branch does nothing.
        switch (popupType)
        {
            case PopupType.Error:
                {
                } break;
        }
    }

    /// <summary>
    /// Sends the popup no message.
    /// </summary>
    void SendPopupNo()
    {

    }

    /// <summary>
    /// Activates the evade button and its effect. HideEvadeObj turns both off after hideDelay. The
    /// skillCoolTime argument is not used here.
    /// </summary>
    public void UI_OnShowEventSkillButton(float hideDelay, float skillCoolTime)
    {
        buttonEvadeSkill.IsActiveButton = true;

        evadeButtonEffect.gameObject.SetActive(true);

        StartCoroutine(HideEvadeObj(buttonEvadeSkill.gameObject, hideDelay));
    }

    /// <summary>
    /// After the delay, which runs on scaled time, the button is marked inactive and the effect is
    /// hidden.
    /// </summary>
    IEnumerator HideEvadeObj (GameObject _obj, float delay)
    {
        if (!_obj.gameObject.GetComponent<SpecialButtonController>().IsActiveButton)
            SingletonMonoBehaviour<UIInGameManager>.Instance.StopCoroutine("HideEvadeObj");

        yield return new WaitForSeconds(delay);

        _obj.gameObject.GetComponent<SpecialButtonController>().IsActiveButton = false;
        evadeButtonEffect.gameObject.SetActive(false);
    }

    public void UI_OnUseEvadeSkill()
    {
        // The command id is the skill controller's default escape id. It is sent to the player
        // object with a zero direction, and the button then starts its cooldown.
        string commandID = buttonEvadeSkill.skillController.defaultEscapeId;

        evadeButtonEffect.gameObject.SetActive(false);
        // hide evade button and use evade skill.

        player.QuietSendMessage(MessageConstants.HANDLE_COMMAND, MessageData.Data("command", commandID, "direction", Vector3.zero));
        buttonEvadeSkill.SetEvadeSkillCooldown();
    }

    /// <summary>
    /// Team arena version: it only hides the effect and starts the cooldown, without sending any
    /// command to a player object.
    /// </summary>
    public void UI_OnUseEvadeSkillTeamArena()
    {
        evadeButtonEffect.gameObject.SetActive(false);
        buttonEvadeSkill.SetEvadeSkillCooldown();
    }

    /// <summary>
    /// Formats time as minutes:seconds. For example, 75.3 gives seconds 15.3 and minutes 1.255,
    /// shown as "1:15.3"; 65.04 pads to "1:05.0".
    /// </summary>
    public void UpdateArenaTime(float time)
    {
        float seconds = time % 60;
        float minutes = time / 60;
        string M = Mathf.FloorToInt(minutes).ToString();
        string S;
        if(seconds < 10)
        {
            builder.Length = 0;
            builder.Append("0");
            builder.Append(seconds.ToString("f1"));
            S = builder.ToString();
        }
        else
        {
            S = seconds.ToString("f1");
        }


        // Under ten seconds, each call also runs the per-second warning pulse.
        if(time < 10)
        {
            //play low time warning object.
            lowTimeWarningEffect(time);
        }
        // A negative time gives negative seconds, so the label is clamped to "0:00.0".
        if(seconds < 0)
        {
            labelTimer.text = "0:" + "00.0";
        }
        else
        {
            builder.Length = 0;
            builder.Append(M);
            builder.Append(":");
            builder.Append(S);
            labelTimer.text = builder.ToString();
        }
    }


    /// <summary>
    /// Since the timer counts down, time plus deltaTime approximates the previous frame's value. If
    /// the integer parts differ, a whole second was just crossed. For example, 4.98 with a 0.03
    /// delta gives 4 against 5, so the timer pulses once.
    /// </summary>
    private void lowTimeWarningEffect(float time)
    {
        GameObject obj = labelTimer.transform.parent.gameObject;
        int currentTime = (int)time;
        int nextTime = (int)(time + Time.deltaTime);

        // Each crossing sets the label to a fixed warning color and shrinks it from 2x scale back
        // to normal over 0.1s.
        if (currentTime != nextTime)
        {
            labelTimer.color = new Color(1, 0.09f, 0.23f);
            labelTimer.transform.localScale = Vector3.one * 2;
            TweenScale.Begin(labelTimer.gameObject, 0.1f, Vector3.one);
            // In the last three seconds the timer container is hidden. The remaining count plus
            // one goes to UIInGameManager's countdown: crossing below 3 gives currentTime 2 and
            // shows "3".
            if (currentTime <= 2)
            {
                currentTime++;
                obj.SetActive(false);
                SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(currentTime.ToString());
            }
            else
                obj.SetActive(true);
        }
    }

    /// <summary>
    /// Pausing mirrors OnControlPause's pause branch but does not call ArenaManager.SetArenaPause.
    /// Resuming happens only when the result popup is active, through OnControlPause.
    /// </summary>
    void PauseArena(bool pause)
    {
        if(pause)
        {
            buttonPause.gameObject.SetActive(false);
            buttonPlay.gameObject.SetActive(true);
            TimeUtil.ChangeTimeScale(0.0f);
        }
        else if (PopupArenaResult.gameObject.activeSelf)
        {
            OnControlPause();
        }
    }

    /// <summary>
    /// Both branches pass the flag straight to PauseArena, so the app pausing or resuming is
    /// handled the same as PauseArena(pause).
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            PauseArena(pause);
        }
        else
        {
            PauseArena(pause);
        }
    }
}
