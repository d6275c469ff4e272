/*
 * Runs the in-game HUD for a guild tower stage. Each frame it writes the stage's remaining wave
 * time into the timer label. Under ten seconds it flashes the label red on every whole-second
 * change and passes the last three counts to UIInGameManager. It also shows READY, single-digit
 * and START! countdown text, each with its own animation and sound. When the stage ends,
 * UI_OnShowStageReward plays a clear or fail sound once and sends the boss damage through the
 * player's guild tower info. SetResult builds a ResultModel for the clear controller.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Locale;
using KritikaMobile.Network;
using StaticData;

public class UIGuildTowerInGameManager : SingletonMonoBehaviour< UIGuildTowerInGameManager >
{

    public GuildTowerClearController GuildTowerClearController;

    public GuildTowerInGameRankController rankController;
    public GameObject guildTowerController;
    public UILabel Label_Timer;
    public UILabel CountDown;

    private StageManager.StageState state;
    
    private StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Set by the first UI_OnShowStageReward call and never reset here, so later calls play no
    /// sound and send no second finish request.
    /// </summary>
    private bool isRewardInit;
    #region Result Data Model
    public class ResultModel
    {
        public Locale.Locale BossName;
        public long BossDamage;
        public long TotalDamage;
        public int BattleCount;
        public int Gsp;

        public long RemainHP;
        public long TotalHP;

        public TimeSpan RemainTime;
    }

    #endregion

    #region Public Methods

    public override void Init()
    {
        // The guild tower panel is active only while the current stage is a guild tower stage.
        guildTowerController.SetActive(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER);
    }


    void Update()
    {
        // UI_GetGuildTowerRemainTime throws when the current stage is not a
        // GuildTowerStageController, so this check must come first.
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_TOWER)
        {
            return;
        }

        Label_Timer.text = UI_GetGuildTowerRemainTime();
    }

    #region UI System Message Controls

    public string UI_GetGuildTowerRemainTime()
    {
        GuildTowerStageController stage = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as GuildTowerStageController;
        if (stage == null)
        {
            throw new System.NullReferenceException("GuildTowerStageController is NULL.");
        }

        // Example: TotalWaveTime 125.34 gives seconds 5.34 and minutes 2.089. The minutes floor to
        // "2", and because seconds is under 10 it is padded to "05.3", giving "2:05.3".
        var seconds = stage.TotalWaveTime % 60;
        var minutes = stage.TotalWaveTime / 60;

        var minutesText = Mathf.FloorToInt(minutes).ToString();
        string secondsText;
        if (seconds < 10f)
        {
            // The builder field is shared by both formatting steps, so it is cleared before each
            // use.
            builder.Length = 0;
            builder.Append('0');
            builder.Append(seconds.ToString("f1"));
            secondsText = builder.ToString();
        }
        else
        {
            secondsText = seconds.ToString("f1");
        }


        // This runs every frame under ten seconds, but the effect only acts on frames where the
        // whole second changes.
        if (stage.TotalWaveTime < 10f)
        {
            lowTimeWarningEffect(stage.TotalWaveTime);
        }

        // Float remainder keeps the sign of the dividend, so a negative TotalWaveTime gives
        // negative seconds and the fixed text "0:00.0".
        if (seconds < 0)
        {
            return "0:00.0";
        }

        builder.Length = 0;
        builder.Append(minutesText);
        builder.Append(':');
        builder.Append(secondsText);

        return builder.ToString();
    }

    private void lowTimeWarningEffect(float time)
    {
        GameObject parent = Label_Timer.transform.parent.gameObject;

        int intTime = (int)time;
        // Adding this frame's deltaTime estimates the previous frame's time. Example: time 6.98
        // with deltaTime 0.03 gives 6 against 7, so a second boundary was crossed.
        int intTimeBefore = (int)(time + Time.deltaTime);

        if (intTime != intTimeBefore)
        {
            // Turns the label red and sets it to double size, then shrinks it back to normal size
            // over 0.1 seconds.
            Label_Timer.color = new Color(1f, 0.09f, 0.23f);
            Label_Timer.transform.localScale = Vector3.one * 2f;
            TweenScale.Begin(Label_Timer.gameObject, 0.1f, Vector3.one);

            // When the time drops into 2.x, 1.x or 0.x, the counts "3", "2" and "1" are shown. The
            // timer's parent is hidden and the count goes to UIInGameManager.
            if (intTime <= 2)
            {
                intTime += 1;

                parent.SetActive(false);
                SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(intTime.ToString());
            }
            else
            {
                parent.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Text in brackets is a colour tag for the label. "START!" is red, animated and plays the
    /// fight sound. "READY" is yellow with no animation. Any one-character text is red, size 200
    /// and animated. READY and digits play the count sound, and any other text hides the label. The
    /// START! branch does not activate the label itself.
    /// </summary>
    public void UI_OnGetStartCount(string text)
    {
        StringBuilder builder = new StringBuilder();
        if (text == "START!")
        {
            builder.Append("[E92929]");
            builder.Append(text);
            CountDown.text = builder.ToString();
            StartCoroutine(countAnimation(CountDown.gameObject));
			
			// A UISoundController is added on first use, then its prefab path is set before each
			// Play.
			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDownFight";
			gameObject.GetComponent<UISoundController>().Play();
        }
        else if (text == "READY" || text.Length == 1)
        {
            builder.Append(text.Length == 1 ? "[E92929]" : "[FFF010]");
            builder.Append(text);
            CountDown.gameObject.SetActive(true);
            CountDown.text = builder.ToString();
            if (text.Length == 1)
            {
                CountDown.fontSize = 200;
                StartCoroutine(countAnimation(CountDown.gameObject));
            }

			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDown";
			gameObject.GetComponent<UISoundController>().Play();
        }
        else
        {
            CountDown.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Alpha is reset to 1 because the previous run faded it to 0. The label shrinks from five
	/// times its size over 0.2 seconds, waits until 0.4 seconds have passed, then fades out over
	/// 0.5 seconds.
	/// </summary>
	private IEnumerator countAnimation(GameObject go)
	{
		go.transform.localScale = Vector3.one * 5;
		go.GetComponent<UILabel>().alpha = 1f;
		TweenScale.Begin(go, 0.2f, Vector3.one);
		yield return new WaitForSeconds(0.4f);
		TweenAlpha.Begin(go, 0.5f, 0f);
	}

    #endregion

    public void UI_OnShowStageReward(StageManager.StageState _state)
    {
        if(isRewardInit)
        {
            return;
        }

        isRewardInit = true;
        state = _state;

        // Only CLEAR counts as a win; every other state plays the failure sound.
        bool isClear = state == StageManager.StageState.CLEAR ? true : false;

        if (isClear)
        {
			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/MonsterWave_Cleared";
			gameObject.GetComponent<UISoundController>().Play();
        }
        else
        {
			if (!gameObject.GetComponent<UISoundController>())
			{
				gameObject.AddComponent<UISoundController>();
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/MonsterWave_Failed";
			gameObject.GetComponent<UISoundController>().Play();
		}
        RequestUpdateCharacter();
    }

    
    /// <summary>
    /// Only a guild tower stage sends its stage ID and boss damage. Any other stage type sends
    /// nothing.
    /// </summary>
    private void RequestUpdateCharacter()
    {
		GuildTowerStageController stageController = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as GuildTowerStageController;
		if(stageController != null)
		{	
			var playerConfig = SingletonMonoBehaviour<PlayerManager>.Instance;
			playerConfig.guildTowerInfo.RequestFinishGuildTower(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, stageController.BossDamage, OnGuildTowerCharacterUpdateError);
		}
		else
		{
			
		}
    }

    /// <summary>
    /// Requires an object tagged Player with an ActionController. The reward waits for the play
    /// time of that player's current action.
    /// </summary>
    public IEnumerator UI_OnShowStageRewardAfterVictory(StageManager.StageState _state)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        ActionController actionController = player.GetComponent<ActionController>();
        yield return new WaitForSeconds(actionController.GetActionData(actionController.CurrentActionId).PlayTime);
        UI_OnShowStageReward(_state);
    }

    /// <summary>
    /// Returns true when the error was handled here. STAGE_FAIL opens a reconnect popup whose
    /// callback retries the finish request. The same code is then read as a stage error, and three
    /// of those send the player to the lobby. Anything else returns false.
    /// </summary>
    private bool OnGuildTowerCharacterUpdateError(GeneralErrorModel errorModel)
    {
        switch ((StaticData.ClientErrorCode)errorModel.ErrorCode)
        {
            case StaticData.ClientErrorCode.STAGE_FAIL:
            {
				PopupNotice.Open(PopupNotice.type.Reconnect, RequestUpdateCharacter);
                return true;
            }
        }

        switch ((KritikaMobile.Network.ErrorCode.Stage)errorModel.ErrorCode)
        {
            case KritikaMobile.Network.ErrorCode.Stage.WRONG_OPERATION:
            case KritikaMobile.Network.ErrorCode.Stage.GUILD_TOWER_PLAY_LIMIT:
            case KritikaMobile.Network.ErrorCode.Stage.GUILD_TOWER_BATTLE_EXPIRED:
            {
                // return to lobby scene.
                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The boss is taken to be the first enemy in the stage's enemyList. RemainHP takes the HP left
    /// after the battle members and subtracts this run's boss damage. FloorList is read at floor-1,
    /// so floors are counted from 1.
    /// </summary>
    public void SetResult(bool isClear, GuildTowerFinishModel model,GuildTowerModel currentTower, int gainedGsp, List<string> overflowItemIdList)
    {
        var tower = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as GuildTowerStageController;
        string bossNpdId = (tower.enemyList[0] as EnemyController).npcIdStr;
        ResultModel model2 = new ResultModel();
        model2.BossName =
            SingletonMonoBehaviour<StaticDataManager>.Instance.npcInfo[bossNpdId].NpcName;
        model2.BossDamage = tower.BossDamage;
        model2.TotalDamage = model.myInfo.damage;
        model2.BattleCount = model.myInfo.count;
        model2.Gsp = gainedGsp;

        model2.TotalHP = GuildTowerInfo.GetTotalBossHP(currentTower.strTowerId,currentTower.floor);
        model2.RemainHP = GuildTowerInfo.RemainBossHP(model2.TotalHP, PlayerManager.Instance.guildTowerInfo.BattleMemberList) - model2.BossDamage;
        model2.RemainTime = GuildTowerInfo.RemainTime(currentTower.battleTime, StaticDataManager.Instance.guildTowerData[currentTower.strTowerId].FloorList[currentTower.floor-1].BuildTowerTime);
        GuildTowerClearController.Init(isClear,model2);
        
        // Overflow items go to the system message only when the list has entries.
        if(!overflowItemIdList.IsNullOrEmpty())
        {
            UISystemMessage.UI_OnSetOverflowItemList(UIManager.RootPanelName, overflowItemIdList);
        }
    }
    #endregion


    /// <summary>
    /// Passes the applied damage to the in-game rank display.
    /// </summary>
    public void BossDamaged(long realDamage)
    {
        rankController.BossDamaged(realDamage);
    }


    public void OnClear()
    {
        
    }
}
