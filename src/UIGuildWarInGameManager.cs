/*
 * Runs the in-battle guild war HUD: Init shows the guild war controller only for guild war stages.
 * Each frame, Update renders the remaining wave time and, under ten seconds, pulses the timer and
 * drives a final countdown. UI_OnGetStartCount displays READY, digit and START! texts with
 * animation and sound. At stage end, UI_OnShowStageReward runs once: it plays a clear or fail
 * sound and sends the finish request through GuildWarManager. SetResult turns the finish response
 * into a ResultModel for GuildWarRewardController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using KritikaMobile.Network.Model;
using UnityEngine;

public class UIGuildWarInGameManager : SingletonMonoBehaviour<UIGuildWarInGameManager>
{
    private StringBuilder builder = new StringBuilder();
    
    public GuildWarRewardController GuildWarRewardController;

    public GameObject guildWarController;
	
    public UILabel Label_Timer;
    public UILabel CountDown;
    public UILabel labelDefenderNo;
    public GameObject defenderNo;
    
    private StageManager.StageState state;
    /// <summary>
    /// Ensures the end-of-stage sound and finish request run only once per instance.
    /// </summary>
    private bool isRewardInit = false;

    public override void Init()
    {
        guildWarController.SetActive
            (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR);
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Outside guild war stages the timer is not updated, so the throw below is reached only
        // when a guild war stage lacks a GuildWarStageController.
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_WAR) return;
        Label_Timer.text = UI_GetGuildWarRemainTime();
    }

    public string UI_GetGuildWarRemainTime()
    {
	    GuildWarStageController controller =
		    SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as GuildWarStageController;
	    if (controller == null)
	    {
		    throw new NullReferenceException("GuildTowerStageController is NULL.");
	    }

	    // E.g. 75.34 s gives seconds 15.34 ("15.3") and minutes 1.26 floored to "1", so the timer
	    // shows "1:15.3". 65.2 s shows "1:05.2".
	    var seconds = controller.TotalWaveTime % 60f;
	    var minutes = controller.TotalWaveTime / 60f;
	    string intVal = Mathf.FloorToInt(minutes).ToString();
	    string floatVal;

	    if (seconds < 10)
	    {
		    builder.Length = 0;
		    builder.Append("0");
		    builder.Append(seconds.ToString("f1"));
		    floatVal = builder.ToString();
	    }
	    else
	    {
		    floatVal = seconds.ToString("f1");
	    }
	    
	    // Called every frame while under ten seconds; the effect itself acts only on whole-second
	    // crossings.
	    if (controller.TotalWaveTime < 10f)
	    {
		    lowTimeWarningEffect(controller.TotalWaveTime);
	    }
	    
	    // C# % keeps the sign of the dividend, so negative time gives negative seconds and the
	    // timer is clamped to "0:00.0".
	    if (seconds < 0)
	    {
		    return "0:00.0";
	    }
	    
		builder.Length = 0;
	    builder.Append(intVal);
	    builder.Append(":");
	    builder.Append(floatVal);
	    return builder.ToString();
    }
    
	/// <summary>
	/// Detects a whole-second crossing by comparing the truncated time with the truncated time plus
	/// this frame's delta. E.g. time 4.98 and delta 0.03 give 4 and 5, so the label flashes red at
	/// double scale and tweens back over 0.1 s.
	/// </summary>
	void lowTimeWarningEffect(float time)
	{
		GameObject parentGo = Label_Timer.transform.parent.gameObject;
		var current = (int)time;
		var next = (int)(time + Time.deltaTime);
		if (current != next)
		{
			Label_Timer.color = new Color(1f, 0.09f, 0.23f);
			Label_Timer.transform.localScale = Vector3.one * 2;
			TweenScale.Begin(Label_Timer.gameObject, 0.1f, Vector3.one);

			// Crossing below 3, 2 and 1 gives current 2, 1 and 0, which are shown as "3", "2" and
			// "1" through UIInGameManager while the timer is hidden.
			if (current <= 2)
			{
				current++;
				parentGo.SetActive(false);
				SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(current.ToString());
			}
			else
			{
				parentGo.SetActive(true);
			}			
		}
	}
    
    /// <summary>
    /// "START!" is red and plays the fight sound. "READY" is yellow and reveals the defender panel.
    /// A single character is red at font size 200 and animated. READY and digits both refresh the
    /// defender number and play the countdown sound. Any other text hides the countdown and the
    /// defender panel.
    /// </summary>
    public void UI_OnGetStartCount(string text)
	{
		StringBuilder buffer = new StringBuilder();

		if (text == "START!")
		{
			buffer.Append("[E92929]");
			buffer.Append(text);
			CountDown.text = buffer.ToString();
			
			StartCoroutine(countAnimation(CountDown.gameObject));
			
			if (!this.gameObject.GetComponent<UISoundController>())
				this.gameObject.AddComponent<UISoundController>();
    			
			this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDownFight";
			this.gameObject.GetComponent<UISoundController>().Play();
		}
		else if (text == "READY" || text.Length == 1)
		{
			buffer.Append(text.Length == 1 ? "[E92929]" : "[FFF010]");
			buffer.Append(text);

			if (text == "READY")
			{
				defenderNo.SetActive(true);
			}
			
			var defNo = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.tempGuildWarDefender.number + 1;
			labelDefenderNo.text = string.Format(Locale.Locale.Localize("UI.GuildWar.Defender.Number"), defNo.ToString());
			
			CountDown.gameObject.SetActive(true);
			CountDown.text = buffer.ToString();
			
			if (text.Length == 1)
			{
				CountDown.fontSize = 200;
				StartCoroutine(countAnimation(CountDown.gameObject));
			}

				if (!this.gameObject.GetComponent<UISoundController>())
				this.gameObject.AddComponent<UISoundController>();
    			
				this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDown";
				this.gameObject.GetComponent<UISoundController>().Play();
		}
		else
		{
			CountDown.gameObject.SetActive(false);
			defenderNo.SetActive(false);
		}
	}
    
	/// <summary>
	/// Starts at five times scale with full alpha, shrinks to normal size over 0.2 s, waits 0.4 s,
	/// then fades out over 0.5 s.
	/// </summary>
	IEnumerator countAnimation(GameObject go)
	{
		go.transform.localScale = Vector3.one * 5;
		go.GetComponent<UILabel>().alpha = 1;
		TweenScale.Begin(go, 0.2f, Vector3.one);
		yield return new WaitForSeconds(0.4f);
		TweenAlpha.Begin(go, 0.5f, 0);
	}

    public void UI_OnShowStageReward(StageManager.StageState _state)
    {
    	if (isRewardInit) return;
    	
    	isRewardInit = true;
		// Stored so RequestUpdateCharacter can derive the clear flag, including when it is retried
		// after a reconnect.
		state = _state;
    	var IsCleared = state == StageManager.StageState.CLEAR;

		if (IsCleared == true)
		{
			if (!this.gameObject.GetComponent<UISoundController>())
				this.gameObject.AddComponent<UISoundController>();
	
			this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/MonsterWave_Cleared";
			this.gameObject.GetComponent<UISoundController>().Play();
		}
        else 
		{
			if (!this.gameObject.GetComponent<UISoundController>())
				this.gameObject.AddComponent<UISoundController>();
	
			this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/MonsterWave_Failed";
			this.gameObject.GetComponent<UISoundController>().Play();
		}

		RequestUpdateCharacter();
    }

    /// <summary>
    /// Sends the clear flag, 0, and the opponent's current HP truncated to int. It does nothing
    /// when the stage is not a GuildWarStageController.
    /// </summary>
    private void RequestUpdateCharacter()
    {
	    bool IsCleared = (state == StageManager.StageState.CLEAR) ? true : false;
	    
	    var guildWarStage = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as GuildWarStageController;
	    if (guildWarStage != null)
	    {
		    SingletonMonoBehaviour<GuildWarManager>.Instance.RequestFinishBattle(IsCleared, 0, (int) ((GuildWarStageController) SingletonMonoBehaviour<StageManager>.Instance.CurrentStage).opponent.controller.CurrentHealthPoint);
	    }
	    else
	    {
		    return;
	    }
    }

    /// <summary>
    /// Waits one frame before running the reward flow.
    /// </summary>
    public IEnumerator UI_OnShowStageRewardAfterVictory(StageManager.StageState _state)
    {
        yield return null;

        UI_OnShowStageReward(_state);
    }

    /// <summary>
    /// A network error opens a reconnect notice that retries RequestUpdateCharacter. The three
    /// listed codes load the lobby. Both cases return true; all others return false.
    /// </summary>
    private bool OnGuildWarCharacterUpdateError(GeneralErrorModel errorModel)
    {
	    if (errorModel.ErrorCode == KritikaMobile.Network.WWWNetworkConnector.ERROR_NETWORK)
	    {
		    PopupNotice.Open(PopupNotice.type.Reconnect, RequestUpdateCharacter);
		    return true;
	    }
	    
	    if (errorModel.ErrorCode == 20032 || errorModel.ErrorCode == 20501 || errorModel.ErrorCode == 30252)
	    {
		    SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY);
		    return true;
	    }

	    return false;
    }

    public void SetResult(bool isClear, GuildWarFinishResponseModel model)
    {
	    GuildWarStageController stage = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as GuildWarStageController;
	    
	    var result = new ResultModel();
	    
	    // GSP gained is the new count minus the stored guild store point, e.g. 130 − 100 = 30, and
	    // the stored value is then updated. A non-empty list with no GSP item gives 0. An empty
	    // list instead uses the fixed win GSP.
	    if (model.updateItemList.Count > 0)
	    {
		    var gspModel = model.updateItemList.Find(obj => obj.itemId == StaticData.Constants.ITEM_GSP);
		    result.Gsp = gspModel != null
			    ? gspModel.count - SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildStorePoint
			    : 0;
		    
		    if (gspModel != null)
			    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildStorePoint = gspModel.count;
		    result.OverFlowItemlist = model.overflowItemIdList;
	    }
	    else
	    {
		    result.Gsp = StaticData.Constants.GUILD_WAR_WINGSP;
		    result.OverFlowItemlist = model.overflowItemIdList;
	    }
	    
	    // Winning points are granted only on a clear. ReducedHP is left at its default here.
	    result.WinningPoint = isClear ? StaticData.Constants.GUILD_WAR_WINP0INT : 0;
	    result.BossDamage = stage.opponentDamage;

	    GuildWarRewardController.Init(isClear, result);
    }

    public void OnClear()
    {
    }

    public class ResultModel
    {
	    public long BossDamage;
	    public int Gsp;
	    public List<string> OverFlowItemlist;
	    public int WinningPoint;
	    public long ReducedHP;
    }
}
