/*
 * Runs the tower trial stage HUD and its result flow. In a tower trial stage, each frame writes
 * the remaining time-attack time into Label_Timer. In the last ten seconds the label flashes red
 * on each whole second, and the last three seconds go to the in-game start-count display. At the
 * end, UI_OnShowStageReward plays a clear or fail sound once and sends the finish request. The
 * reply updates account, character, inventory, analytics and missions, and SetResult then builds a
 * ResultModel for the reward controller. One StringBuilder is shared by the timer text and the
 * analytics path, and each use resets it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System.Text;
using Lobby.Inventory;

/// <summary>
/// UITowerTrialManager.cs
/// TowerTrial InGameUI/UISystem Managing
/// </summary>
public class UITowerTrialManager : SingletonMonoBehaviour<UITowerTrialManager>
{
    #region UI obj

    public GameObject towerTrialController;
    public GameObject timer;
    public UILabel Label_Timer;
    public UILabel Label_Floor; // Current Floor

    public UILabel CountDown;
    public TowerTrialRewardController RewardController;
    #endregion

    /// <summary>
    /// Stored by UI_OnShowStageReward and read by RequestUpdateCharacter, so a reconnect retry
    /// sends the same Clear flag.
    /// </summary>
    private StageManager.StageState state;
    /// <summary>
    /// Set by the first UI_OnShowStageReward and cleared nowhere here, so the result sound and the
    /// finish request happen once per instance.
    /// </summary>
    private bool isRewardInit;
    private StringBuilder builder = new StringBuilder();

    #region unity functions

    /// <summary>
    /// Set by UI_OnSetTowerTrialFloor and passed to the tower-trial awakening mission after a
    /// clear.
    /// </summary>
    public int CurrentFloor
    {
        get { return this.currentFloor; }
        set { this.currentFloor = value; }
    }
    private int currentFloor = 0;

    public Locale.Locale CurrentArea
    {
        get { return this.currentArea; }
        set { this.currentArea = value; }
    }
    /// <summary>
    /// Assigned from a string literal, so Locale.Locale converts implicitly from string.
    /// UI_OnSetTowerTrialArea replaces it.
    /// </summary>
    private Locale.Locale currentArea = "Stage.OrdealTW_St01.Name";

    public override void Init()
    {
        // The controller object is active only in a tower trial stage. The countdown and timer
        // start hidden and are switched on by later calls.
        this.towerTrialController.SetActive(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL);
        CountDown.gameObject.SetActive(false);
        timer.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    // Update
    void Update()
    {
        // Outside a tower trial the timer label is left untouched.
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.TOWER_TRIAL) return;
        
        this.Label_Timer.text = UI_GetTowerTrialRemainTime();
    }

    #endregion

    public string UI_GetTowerTrialRemainTime()
    {
        // Without time-attack mode, the timer object is hidden on every call and the label is
        // given empty text.
        if (!SingletonMonoBehaviour<TowerStageManager>.Instance.useTimeAttackMode)
        {
            UI_OnSetTimerOnOff(false);
            return string.Empty;
        }

        float timeRemain = SingletonMonoBehaviour<TowerStageManager>.Instance.timeRemain;
        // Example: 75.34 seconds remaining gives remainSeconds 15.34 and minutes floor(1.26) = 1,
        // so the text is 1:15.3. For 65.2 seconds, remainSeconds is 5.2, padded to 05.2, giving
        // 1:05.2.
        float remainSeconds = timeRemain % 60.0f;
        float remainMinutes = timeRemain / 60.0f;

        string minutes = Mathf.FloorToInt(remainMinutes).ToString();
        string seconds;

        if (remainSeconds < 10.0f)
        {
            this.builder.Length = 0;
            this.builder.Append("0");
            this.builder.Append(remainSeconds.ToString("f1"));
            seconds = this.builder.ToString();
        }
        else
        {
            seconds = remainSeconds.ToString("f1");
        }

        // Below ten seconds the warning effect runs every frame. Above that, the label colour is
        // reset each frame, which undoes the warning red.
        if (timeRemain < 10.0f)
        {
            this.lowTimeWarningEffect(timeRemain);
        }
        else
        {
            Label_Timer.color = new Color(0.0f, 0.7921569f, 1f);
        }

        // The % operator keeps the sign of timeRemain, so once time runs out remainSeconds is
        // negative and the text is clamped to 0:00.0.
        if (remainSeconds < 0)
        {
            return "0:00.0";
        }

        this.builder.Length = 0;
        this.builder.Append(minutes);
        this.builder.Append(":");
        this.builder.Append(seconds);

        return this.builder.ToString();
    }

    /// <summary>
    /// Adding this frame's deltaTime approximates the previous frame's remaining time. The two
    /// truncated values therefore differ only on the frame the timer drops past a whole second,
    /// e.g. 6.98 with a delta of 0.03 gives 6 against 7.
    /// </summary>
    private void lowTimeWarningEffect(float time)
    {
        var timeObj = Label_Timer.transform.parent.gameObject;

        int currentTime = (int)time;
        int intTime = (int)(time + Time.deltaTime);

        if (currentTime != intTime)
        {
            // On each such crossing the label turns red and scales from 2 back to 1 over 0.1
            // seconds.
            Label_Timer.color = new Color(1f, 0.09f, 0.23f);
            Label_Timer.transform.localScale = Vector3.one * 2f;
            TweenScale.Begin(Label_Timer.gameObject, 0.1f, Vector3.one);
            

            // Dropping below 3, 2 and 1 seconds gives currentTime 2, 1 and 0. These are sent as
            // the digits 3, 2 and 1 while the timer object is hidden. Earlier crossings keep the
            // timer shown.
            if (currentTime <= 2)
            {
                currentTime += 1;
                timeObj.SetActive(false);
                SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnGetStartCount(currentTime.ToString());
            }
            else
            {
                timeObj.SetActive(true);
            }
        }
    }

    public void UI_OnSetTimerOnOff(bool _isOn)
    {
        this.timer.SetActive(_isOn);
    }

    public void UI_OnSetTowerTrialArea(Locale.Locale _name)
    {
        this.currentArea = _name;
    }

    /// <summary>
    /// Stores the floor, shows the localized floor label, asks UIStageManager to show the floor
    /// entry and hides the countdown.
    /// </summary>
    public void UI_OnSetTowerTrialFloor(int _value)
    {
        this.currentFloor = _value;
        this.Label_Floor.gameObject.SetActive(true);
        this.Label_Floor.text = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), _value.ToString());
        SingletonMonoBehaviour<UIStageManager>.Instance.UI_ShowFloorEnter();
        this.CountDown.gameObject.SetActive(false);
	}

    /// <summary>
    /// Works in three cases by text. START! is shown red and animated with the fight sound. READY
    /// is yellow, and any one-character text is red at font size 200 and animated; both play the
    /// countdown sound. Any other text hides the countdown.
    /// </summary>
    public void UI_OnGetStartCount(string text)
    {
        StringBuilder message = new StringBuilder();
        // The START! case does not activate the label, so it shows only if an earlier READY or
        // digit call left it active.
        if (text == "START!")
        {
            message.Append("[E92929]");
            message.Append(text);

            this.CountDown.text = message.ToString();
            StartCoroutine(countAnimation(CountDown.gameObject));
            // The sound controller is added on first use and reused after that. Its prefab name is
            // switched before each Play.
            if (!gameObject.GetComponent<UISoundController>())
            {
                gameObject.AddComponent<UISoundController>();
            }
            gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Pvp_CountDownFight";
            gameObject.GetComponent<UISoundController>().Play();
        }
        else if (text == "READY" || text.Length == 1)
        {
            message.Append(text.Length == 1 ? "[E92929]" : "[FFF010]");
            message.Append(text);

            this.CountDown.gameObject.SetActive(true);
            this.CountDown.text = message.ToString();
            if (text.Length == 1)
            {
                this.CountDown.fontSize = 200;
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
            this.CountDown.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scales the label from 5 to 1 in 0.2 seconds, then at 0.4 seconds fades it to 0 over 0.5
    /// seconds. Alpha is reset to 1 first, so a new count is visible after the previous one has
    /// faded.
    /// </summary>
    IEnumerator countAnimation(GameObject go)
    {
        go.transform.localScale = Vector3.one * 5f;
        go.GetComponent<UILabel>().alpha = 1.0f;
        TweenScale.Begin(go, 0.2f, Vector3.one);
        yield return new WaitForSeconds(0.4f);
        TweenAlpha.Begin(go, 0.5f, 0.0f);
    }

    public IEnumerator UI_OnShowStageRewardAfterVictory(StageManager.StageState _state)
    {
        GameObject player = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject;
        ActionController actionController = player.GetComponent<ActionController>();

        // Waits for the play time of the player's current action before showing the result. The
        // player object needs an ActionController.
        yield return new WaitForSeconds(actionController.GetActionData(actionController.CurrentActionId).PlayTime);

        this.UI_OnShowStageReward(_state);
    }

    public void UI_OnShowStageReward(StageManager.StageState _state)
    {
        if (this.isRewardInit)
        {
            return;
        }
        this.isRewardInit = true;
        this.state = _state;
        bool isCleared = this.state == StageManager.StageState.CLEAR ? true : false;

        if(isCleared)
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
        
        this.RequestUpdateCharacter();
    }

    private void RequestUpdateCharacter()
    {
        bool isCleared = this.state == StageManager.StageState.CLEAR ? true : false;

        // The finish request is sent only when StageManager has a current stage; otherwise nothing
        // is sent and no result follows.
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStage)
        {
            string stageId = SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID;

            PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo(PetInventoryController.PetEquipType.TOWER_TRIAL);
            PlayerManager.PowerInfo inStagePowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo();

            // Flat key/value pairs. Duration is the clear time floored to whole seconds, and
            // LastClearFloor is the cleared floor count cast to int.
            var message = MessageData.Data(new object[]
            {
                "Clear", isCleared,
                "StageId", stageId,
                "Power", powerInfo.Power,
                "PowerInfo", powerInfo,
                "InStagePowerInfo", inStagePowerInfo,
                "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
                "Level", SingletonMonoBehaviour<PlayerManager>.Instance.level,
                "LastClearFloor", (int)SingletonMonoBehaviour<TowerStageManager>.Instance.clearedFloorCount,
                "Duration", Mathf.FloorToInt(SingletonMonoBehaviour<TowerStageManager>.Instance.clearTimeInSeconds),
                "ItemDrop", SingletonMonoBehaviour<TowerStageManager>.Instance.itemDropModel,
                "BattleReport", SingletonMonoBehaviour<BattleManager>.Instance.GetBattleReport()
            });

            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Exstage/Tower/Finish", message, this.OnTowerTrialFinish, this.OnTowerTrialFinishError);
        }
    }

    /// <summary>
    /// A network failure opens a reconnect notice whose callback resends the same finish request.
    /// Three specific server codes send the player back to the lobby. true is returned for the
    /// cases handled here, and false otherwise.
    /// </summary>
    private bool OnTowerTrialFinishError(GeneralErrorModel errorModel)
    {
        if (errorModel.ErrorCode == WWWNetworkConnector.ERROR_NETWORK)
        {
            PopupNotice.Open(PopupNotice.type.Reconnect, delegate()
            {
                this.RequestUpdateCharacter();
            });
            return true;
        }

        if (errorModel.ErrorCode == 20032 || errorModel.ErrorCode == 20034 || errorModel.ErrorCode == 20501)
        {
            SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY, null);
            return true;
        }

        return false;
    }
    
    private void OnTowerTrialFinish(string response)
    {
        TowerFinishModel model = LitJson.JsonMapper.ToObject<TowerFinishModel>(response);

        // The analytics page path is /TowerTrial/<stage id>/Clear or /Fail, built in the shared
        // builder.
        string result = SingletonMonoBehaviour<StageManager>.Instance.IsCleared() ? "Clear" : "Fail";

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();

        this.builder.Length = 0;
        this.builder.Append("/TowerTrial/");
        this.builder.Append(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
        this.builder.Append("/");
        this.builder.Append(result);

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView(this.builder.ToString());

        if (model.rewardItemIdList != null)
        {
            foreach (ItemModel item in model.rewardItemIdList)
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.TrackItemGetInfo(item.itemId, item.count, "/TowerTrial/" + SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, "Item-TowerTrial");
            }
        }

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        // The gold amount is the reply's gold minus the gold in currentCharacterInfo. It is read
        // before UpdateAll receives the new character info, e.g. 1500 - 1200 = 300.
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/TowerTrial/" + SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, "Item-TowerTrial", "GOLD-GET", "GOLD", model.updatedCharacterInfo.gold - (int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold);

        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel(model.accountModel);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(model.updatedCharacterInfo);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.updatedCharacterInfo.inventory);

        // After the full inventory update, the stage buff tab is updated again from the same
        // inventory. Pets, pet tickets and meteors are updated only where the reply carries a
        // list.
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(StaticData.ItemData.InventoryTabType.STAGE_BUFF_TAB, model.updatedCharacterInfo.inventory, false);
        if (model.accountModel.petList != null) SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.accountModel.petList);
        if (model.accountModel.petTicketList != null) SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.accountModel.petTicketList);
        if (model.accountModel.meteorList != null) SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.accountModel.meteorList);

        SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();
        
        if (SingletonMonoBehaviour<StageManager>.Instance.IsCleared())
        {
            //투기장 층수 미션
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAwakeningMissionList(StaticData.AwakenMission.Condition.ConditionType.TowerTrialClear, (long)this.CurrentFloor);

            // A fixed count of 5 is passed for the monster-kill mission.
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAwakeningMissionList(StaticData.AwakenMission.Condition.ConditionType.MonsterKill, (long)5);

            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateDailyQuestList(Stage.Quest.UIStruct.ConditionType.AttendTowerTrial);
        }

        // The shown state comes from StageManager.IsCleared again, not from the stored state
        // field.
        StageManager.StageState state = StageManager.StageState.FAIL;

        if (SingletonMonoBehaviour<StageManager>.Instance.IsCleared())
        {
            state = StageManager.StageState.CLEAR;
        }

        StaticData.OrdealTowerFloorData floorData = SingletonMonoBehaviour<TowerStageManager>.Instance.currentFloorData;

        // The reward list passed here may be null. SetResult treats a null list as empty.
        this.SetResult(state, SingletonMonoBehaviour<StageManager>.Instance.IsCleared(), floorData.Id, floorData.FloorIndex, Mathf.FloorToInt(SingletonMonoBehaviour<TowerStageManager>.Instance.clearTimeInSeconds), model.rewardItemIdList);
    }

    /// <summary>
    /// Example: 120 enemy gold on a cleared floor whose ClearRewardGold is 300 gives GoldBonus 300
    /// and GoldTotal 420. stageId must be a key of towerFloorList.
    /// </summary>
    public void SetResult(StageManager.StageState state, bool isClear, string stageId, int floor, int timeInSeconds, List<ItemModel> rewardItemList)
    {
        ResultModel resultModel = new ResultModel();
        resultModel.Gold = SingletonMonoBehaviour<TowerStageManager>.Instance.enemyGold;

        if (isClear)
            resultModel.GoldBonus = SingletonMonoBehaviour<TowerStageManager>.Instance.towerFloorList[stageId].ClearRewardGold;
        else
            resultModel.GoldBonus = SingletonMonoBehaviour<TowerStageManager>.Instance.towerFloorList[stageId].FailRewardGold;
        
        resultModel.GoldTotal = resultModel.Gold + resultModel.GoldBonus;
        resultModel.TimeInSeconds = timeInSeconds;
        resultModel.Floor = floor;

        // The reward list goes to the controller as received, possibly null. Only the loop below
        // substitutes an empty list.
        this.RewardController.OnSetData(state, resultModel, rewardItemList);

        foreach (ItemModel item in rewardItemList ?? new List<ItemModel>())
        {
            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(item);

            // Any of the three socket gamble box keys sets the new-socket-key flag, with the same
            // rule as UI_OnShowMsgAcquiredItem.
            if (item.itemId == "Socket_Bronze_GambleBox_Key" || item.itemId == "Socket_Silver_GambleBox_Key" || item.itemId == "Socket_Golden_GambleBox_Key")
            {
                SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSocketkey = true;
            }
        }
    }

    /// <summary>
    /// Shows the acquired-item system message on the Root Panel for an in-game pickup. The
    /// socket-key flag follows the same rule as in SetResult.
    /// </summary>
    public void UI_OnShowMsgAcquiredItem(Item _item, int inGameAcquiredItemCount)
    {
        string message = StaticFunctions.GetAcquiredItemMessage(_item.itemData, _item.itemData.Grade, 0, _item.StackCount, inGameAcquiredItemCount);

        UISystemMessage.UI_OnSetMessage("Root Panel", message);

        if (_item.itemData.Id == "Socket_Bronze_GambleBox_Key" || _item.itemData.Id == "Socket_Silver_GambleBox_Key" || _item.itemData.Id == "Socket_Golden_GambleBox_Key")
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSocketkey = true;
        }
    }
    
    public void UI_OnShowPopup(Popup.PopupSetType _buttonType, string _type)
    {
        Popup.ShowPopup(_buttonType, "Root Panel", 450, 300, _type, 15);
    }

    #region Define

    /// <summary>
    /// Plain result data for the reward controller. SetResult fills every field, with GoldTotal set
    /// to Gold plus GoldBonus.
    /// </summary>
    public class ResultModel
    {
        public int Gold;
        public int GoldBonus;
        public int GoldTotal;
        public int Floor;
        public int TimeInSeconds;
    }

    #endregion
}
