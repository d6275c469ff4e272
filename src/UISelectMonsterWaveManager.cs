/*
 * Runs the monster-wave stage selection screen. It reads ticket, buff, inventory and ranking state
 * from singleton managers and lets the player pick a stage, a ticket multiplier and buffs. It then
 * either starts a normal run through the scene's SelectMonsterWaveController or sends a batch
 * sweep request and shows the rewards. Init wires the ticket toggles, asks for ranking data and
 * starts a gold-bonus refresh that repeats each second. Start can restart the last stage when the
 * try-again value is set. The button, retry and sweep paths all go through GameStart, and the
 * shared popupType field tells SendPopupOk and SendPopupNo which question is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using StaticData;
using AwakenMission = StaticData.AwakenMission;
using UnityEngine;
using Lobby.Inventory;
using Stage.Quest.UIStruct;
using KritikaMobile.Network.Model;

/// <summary>
/// Scene singleton that also answers the back key; OnEnable and OnDisable push and pop it on the
/// BackKeyManager stack.
/// </summary>
public class UISelectMonsterWaveManager : SingletonMonoBehaviour<UISelectMonsterWaveManager>, IBackKeyResponse
{
    /// <summary>
    /// OnClickButtonEvent parses GameObject names into this enum, so each wired button must be
    /// named exactly after a member. The toggle names are also split on '_' to get "1", "2", "3" or
    /// "max".
    /// </summary>
    public enum ButtonType
    {
        Button_GoLobby,
        Button_GameStart,
        Button_Info,
        Button_Card,
        Button_SeasonRank,

        ToggleSelectTicket_1,
        ToggleSelectTicket_2,
        ToggleSelectTicket_3,
        ToggleSelectTicket_max,
    }

    [HideInInspector]
    public string SelectedStageId;
    [HideInInspector]
    public List<StageBuffUiModel> buffListData = new List<StageBuffUiModel>();
    [HideInInspector]
    public int season;
    [HideInInspector]
    public long seasonFinishTime;

    public PopupMonsterWaveStartSeason PopupMonsterWaveStartSeason;
    public PopupMonsterWaveChangeRank PopupMonsterWaveChangeRank;

    public StageBuffListController MonsterWaveBuffListController;

    public MonsterWaveInfo MonsterWaveInfo;
    public MonsterWaveRewardInfoList RewardInfoList;

    public SeasonRewardInfoList SeasonRewardInfoList;

    public UILabel Label_Recommend;
    public UILabel Label_Power;
    public UILabel Label_PlayerId;

    public GameObject useTicketTooltip;
    public PopupMonsterWaveSweep popupSweepResult;
    public PopupArenaScoreRewardInfo popupScoreRewardInfo;

    /// <summary>
    /// Expected order is the 1, 2 and 3 ticket toggles at indexes 0 to 2 and the max toggle at
    /// index 3. The code indexes [selectedUseTicketIndex - 1] and [3], so at least four entries are
    /// required.
    /// </summary>
    public List<UIToggle> useTicketList = new List<UIToggle>();

    /// <summary>
    /// While its activated flag is set, GameStart asks for confirmation before a normal (non-sweep)
    /// run.
    /// </summary>
    public SweepTicketController sweepTicketController;
    
    public GameObject addedGold;
    public UILabel addedGoldLabel;

    public MonsterWaveListController listController;

    private List<BuffShopData> buffShopDataList = new List<BuffShopData>();
    /// <summary>
    /// Unique ids of the buffs toggled on. GameStart sends them with normal runs, and OnMonsterWave
    /// replaces the list with an empty one before a batch sweep.
    /// </summary>
    private List<string> selectedBuffList = new List<string>();

    /// <summary>
    /// Looked up in Init under the "GameController" tag. GameStart and OnSetRecommandPower
    /// dereference it, so the scene needs that tagged object with this component in its children.
    /// </summary>
    private SelectMonsterWaveController selectMonsterWaveController;
    [HideInInspector]
    public bool isInvenFull;
    [HideInInspector]
    public bool isSocketFull;
    [HideInInspector]
    public bool isMeteorFull;
    [HideInInspector]
    public PopupType popupType = PopupType.None;

    public enum PopupType
    {
        None,
        Error,
        RequestOpenSlot,
        RequestOpenSocketSlot,
        RequestMonsterWaveTicket,
        CannotFindClearRecordInfo
    }

    /// <summary>
    /// Count of unlocked ticket toggles (1 to 3), set by OnSetUseTicketToggle and used by the
    /// tooltip to choose the open or closed text.
    /// </summary>
    private int selectedOpenUseTicket = 1;
    private StringBuilder builder = new StringBuilder();
    [HideInInspector]
    public int selectedUseTicketIndex = 1;

    /// <summary>
    /// When true, Start's retry path still selects the previous stage but does not start it
    /// automatically.
    /// </summary>
    public bool BuffErrorPopupOn = false;

    /// <summary>
    /// Order matters here. Inventory flags are computed before any start can happen. The saved
    /// toggle index is read and checked against the sweep window before the toggles are subscribed.
    /// The toggles are subscribed before OnSetUseTicketToggle sets their values, so those changes
    /// already go through OnSelectUseTicketToggle.
    /// </summary>
    public override void Init()
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");

        if (gameController)
        {
            selectMonsterWaveController = gameController.GetComponentInChildren<SelectMonsterWaveController>();
        }

        // Copies every buff shop entry once from static data.
        foreach (BuffShopData data in SingletonMonoBehaviour<StaticDataManager>.Instance.buffShop.Values)
        {
            buffShopDataList.Add(data);
        }

        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("Sound/Wave/BGM/bgm_Lobby");
        UI_GetRankingInfo();

        SingletonMonoBehaviour<TutorialManager>.Instance.OnEnterMonsterWaveMode();

        UI_ResultInventoryInfo();

        // Builds "Lv.<level> <name>" with colour markup; the shared builder is reset first because
        // other methods reuse it.
        if (Label_PlayerId != null)
        {
            builder.Length = 0;
            builder.Append("[ffd800]Lv.");
            builder.Append((int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level);
            builder.Append(" [ffffff]");
            builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
            Label_PlayerId.text = builder.ToString();
        }

        selectedOpenUseTicket = 1;
        // Restores the last used toggle, with 1 as the default when nothing was saved.
        selectedUseTicketIndex = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("MonsterWaveKeyFactor", 1);

        // A saved max choice (4) only stays valid while the sweep window is open. The window is
        // mwSweepStart plus MONSTERWAVE_SWEEP_DURATION_IN_MIN minutes, so with a 60-minute
        // duration and a start at 10:00, from 11:00 on the choice falls back to 1.
        if (selectedUseTicketIndex == 4 && TimeUtil.NowUtc() >= SingletonMonoBehaviour<AccountManager>.Instance.mwSweepStart.AddMinutes(Constants.MONSTERWAVE_SWEEP_DURATION_IN_MIN))
        {
            selectedUseTicketIndex = 1;
        }

        // Each toggle is subscribed and drawn dimmed first; OnSetUseTicketToggle then lights the
        // unlocked ones.
        foreach (UIToggle useTicketButton in useTicketList)
        {
            EventDelegate.Add(useTicketButton.onChange, OnSelectUseTicketToggle);
            OnSetUseTicketButton( useTicketButton, false);
        }
        
        OnSetUseTicketToggle();

        // Replaces the container's update callback rather than adding to it, so each account
        // refresh recomputes the gold bonus; UpdateAccount then asks for that refresh.
        SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.onUpdated = UpdateBuffEvent;
        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();
        StartCoroutine(CheckGoldBonus());
    }

    /// <summary>
    /// Recomputes the gold bonus, shows or hides the bonus label, waits one second and then starts
    /// a fresh copy of itself. The loop lasts as long as this object's coroutines keep running. The
    /// label shows the rate times 100, truncated, so a rate of 0.44 displays as 44.
    /// </summary>
    IEnumerator CheckGoldBonus()
    {
        UpdateBuffEvent();
        
        if (SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate > 0)
        {
            addedGold.SetActive(true);
            addedGoldLabel.text = string.Format(Locale.Locale.Localize("UI.MonsterWave.AddedGold"), ((int)(SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate * 100)).ToString());
        }
        else
        {
            addedGold.SetActive(false);
        }
        
        yield return new WaitForSeconds(1f);
        StartCoroutine(CheckGoldBonus());
    }

    /// <summary>
    /// Waits until pending system messages have been shown. Then, if the scene-init value for
    /// try-again is the string "true", it reselects the stage StageManager last ran and starts it
    /// again as a normal run.
    /// </summary>
    IEnumerator Start()
    {
        yield return StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());

        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey(StaticData.Constants.MONSTERWAVE_TRY_AGAIN) && SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues[StaticData.Constants.MONSTERWAVE_TRY_AGAIN] == "true")
        {
            // If the last stage is not in the list, Find returns null and nothing else happens.
            MonsterWaveListContents lastMonsterWave = listController.buttonList.Find((button) => { return button.stageId == SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID; });

            if (lastMonsterWave != null)
            {
                listController.OnSelectStageContents(lastMonsterWave.stageId);
                lastMonsterWave.IsSelected = true;
                SelectedStageId = lastMonsterWave.stageId;

                if (!BuffErrorPopupOn)
                {
                    GameStart(false, false);
                }
            }
        }
    }

    /// <summary>
    /// Before a sweep, compares the arena count and four item counts with their caps. If any is at
    /// or over its cap, a Yes/No popup lists every count against its cap, and only Yes continues,
    /// with abandonment of overflowing items turned on. For example, 50 held against a cap of 50
    /// counts as capped. Each item id is looked up in itemInfo directly, so all four must exist in
    /// static data.
    /// </summary>
    public void StartMonsterwaveSweep()
    {
        int arenaPresent = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount;
        int arenaMax = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.arenaMax;
        int itemPresent = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_WEAPONINGREDIENT_STRING);
        int itemMax = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[Constants.ITEM_WEAPONINGREDIENT_STRING].MaxPossessionLimit;
        int pileItemPresent = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_HERO_WEAPONINGREDIENT_STRING);
        int pileItemMax = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[Constants.ITEM_HERO_WEAPONINGREDIENT_STRING].MaxPossessionLimit;
        int boxItemPresent = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_BRONZE_GAMBLEBOX_KEY_STRING);
        int boxItemMax = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[Constants.ITEM_BRONZE_GAMBLEBOX_KEY_STRING].MaxPossessionLimit;
        int silverBoxItemPresent = SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_SILVER_GAMBLEBOX_KEY_STRING);
        int silverBoxItemMax = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[Constants.ITEM_SILVER_GAMBLEBOX_KEY_STRING].MaxPossessionLimit;

        if(arenaPresent >= arenaMax || 
            itemPresent >= itemMax ||
            pileItemPresent >= pileItemMax ||
            boxItemPresent >= boxItemMax ||
            silverBoxItemPresent >= silverBoxItemMax)
        {
            // The format takes ten arguments in present/max pairs. Each present value starts with
            // red markup when at the cap and black otherwise, and "[-]" after the max closes that
            // colour.
            string str = string.Format(Locale.Locale.Localize("UI.SelectMonsterWave.Sweep.AbandonItems"),
                (arenaPresent >= arenaMax ? "[FF0000]" : "[000000]") + arenaPresent.ToString(), arenaMax.ToString() + "[-]",
                (itemPresent >= itemMax ? "[FF0000]" : "[000000]") + itemPresent.ToString(), itemMax + "[-]",
                (pileItemPresent >= pileItemMax ? "[FF0000]" : "[000000]") + pileItemPresent.ToString(), pileItemMax + "[-]",
                (boxItemPresent >= boxItemMax ? "[FF0000]" : "[000000]") + boxItemPresent, boxItemMax + "[-]",
                (silverBoxItemPresent >= silverBoxItemMax ? "[FF0000]" : "[000000]") + silverBoxItemPresent, silverBoxItemMax + "[-]");

            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, str, 16, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), () => GameStart(true, true));
        }
        else
        {
            GameStart(true, false);
        }
    }

    /// <summary>
    /// Runs the start checks in a fixed order; each failure shows its popup and returns, so the
    /// earliest failing check is the one reported. A sweep with the max toggle goes to this class's
    /// OnMonsterWave batch request. Every other start is handed to the scene controller, and sweeps
    /// pass an empty buff list.
    /// </summary>
    private void GameStart(bool sweep, bool abandonItemsWhenOverflow)
    {
        // The max toggle is only accepted for sweeps.
        if(!sweep && selectedUseTicketIndex == 4)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.SelectMonsterWave.Sweep.SweepMaxError"), 16);
            return;
        }

        // The sound component is added on first use and reused afterwards; OnClickButtonEvent does
        // the same.
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_StageStart";
        gameObject.GetComponent<UISoundController>().Play();

        // Ticket check. Toggles 1 to 3 need that many tickets, and the max toggle needs one. For
        // example, toggle 3 with 2 tickets fails, and popupType is set so that SendPopupOk opens
        // the ticket shop.
        if ((selectedUseTicketIndex < 4 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount < selectedUseTicketIndex) ||
            (selectedUseTicketIndex == 4 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount < 1))
        {
            popupType = PopupType.RequestMonsterWaveTicket;
            builder.Length = 0;
            builder.Append("[7c0000][");
            builder.Append(Locale.Locale.Localize("UI.Common.MONSTER_WAVE_TICKET"));
            builder.Append("][-]");
            string str = string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), Locale.Locale.Localize("UI.Common.MONSTER_WAVE_TICKET"), builder.ToString());
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, str, 16);
            return;
        }

        // popupType is reset here so that answering the inventory popup triggers none of the
        // SendPopupOk or SendPopupNo cases.
        if (isInvenFull)
        {
            Popup.ShowPopupInventoryFull("Root Panel");
            popupType = PopupType.None;
            return;
        }

        if (isSocketFull)
        {
            popupType = PopupType.RequestOpenSocketSlot;
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 16);
            return;
        }

        // The meteor popup carries its own Yes callback instead of going through popupType.
        if (isMeteorFull)
        {
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Meteor.RequestOpenSlot", 16, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
                () => LoadScence(StaticdataConstants.SCENE_METEOR));
            return;
        }

        if (string.IsNullOrEmpty(SelectedStageId))
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, "UI.SelectStage.NeedToSelectStage", 15);
            return;
        }

        // The indexer result is null-checked below, together with a second check that at least one
        // ticket remains.
        MonsterWaveGroup monsterWaveGroup = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[SelectedStageId];

        if (monsterWaveGroup == null || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount < 1)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, "UI.SelectStage.NotEnough_MONSTER_WAVE_TICKET", 15);
            return;
        }

        if (sweep)
        {
            // A sweep needs a stored clear record for this stage with a nonzero maxKill. Sweep
            // results are derived from that record's maxPoint and maxGold in
            // OnMonsterWaveSweepCharacterUpdate.
            if (!SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic.ContainsKey(SelectedStageId) || SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic[SelectedStageId].maxKill == 0)
            {
                popupType = PopupType.CannotFindClearRecordInfo;
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.SelectMonsterWave.Error.CannotFindClearRecordInfo"), 16);
                return;
            }
        }

        // While a sweep ticket is active, a normal run needs confirmation. The Yes path starts the
        // run directly, without the SaveUsedBuffItemList call made in the branch below.
        if (!sweep && sweepTicketController.activated)
        {
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.SelectMonsterWave.ConfirmStart", 16, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), () =>
            {
                selectMonsterWaveController.OnMonsterWave(SelectedStageId, GetSelectedBuffList(), StageData.StageType.MONSTER_WAVE, false);
            });
            
            return;
        }
        
        if(selectedUseTicketIndex == 4 && sweep)
        {
            OnMonsterWave(SelectedStageId, abandonItemsWhenOverflow);
        }
        else
        {
            // The current buff selection is saved before the run is handed to the controller.
            SingletonMonoBehaviour<LocalDatabaseManager>.Instance.SaveUsedBuffItemList(selectedBuffList);
            selectMonsterWaveController.OnMonsterWave(SelectedStageId, sweep == true ? new List<string>() : GetSelectedBuffList(), StageData.StageType.MONSTER_WAVE, sweep);
        }
    }
    
    /// <summary>
    /// Prepares StageManager and ScoreManager for a batch sweep of the stage and posts
    /// "MonsterWave/StartBatch". StageManager gets the key factor with 0 or less raised to 1, while
    /// ScoreManager and PlayerPrefs get the raw value. Difficulty is EASY unless the stage has a
    /// group entry. The buff list is replaced by an empty one, so both the request and the saved
    /// used-buff list are empty. The response goes to the same handler as
    /// UI_ResultMonsterWaveSweep.
    /// </summary>
    public void OnMonsterWave(string sceneName, bool abandonItemsWhenOverflow)
    {
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.MONSTER_WAVE;
        selectedBuffList = new List<string>();
        int keyFactor = selectedUseTicketIndex;
        SingletonMonoBehaviour<StageManager>.Instance.lastMonsterWaveKeyFactor = keyFactor <= 0 ? 1 : keyFactor;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = sceneName;

        SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = StageData.StageDifficultyType.EASY;

        if (SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo.ContainKey(sceneName))
        {
            SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[sceneName].MonsterDifficulty;
        }

        SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor = keyFactor;
        SingletonMonoBehaviour<ScoreManager>.Instance.subExpFactor = SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus();
        // Saving the factor lets Init restore this toggle next time; 4 is kept only while the
        // sweep window is still open.
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("MonsterWaveKeyFactor", keyFactor);
        // Makes the next ranking response compare against the stored ranks and show the change
        // popups once.
        SingletonMonoBehaviour<PlayerManager>.Instance.showMWRankChange = true;

        SingletonMonoBehaviour<LocalDatabaseManager>.Instance.SaveUsedBuffItemList(selectedBuffList);


        // Send Request To Server
        SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto("MonsterWave/StartBatch", MessageData.Data(
            "StageId", sceneName,
            "PaymentType", StageData.PaymentType.KEY_ITEM.ToString(),
            "BuffItemList", selectedBuffList,
            "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
            "KeyFactor", 0,
            "IsAbandonItemsWhenOverflow", abandonItemsWhenOverflow
            ), (KritikaMobile.Network.NetworkManager.OnResponse)((string response) =>
            {
                // The handler uses SelectedStageId as it is when the response arrives, not the
                // sceneName argument.
                OnMonsterWaveSweepCharacterUpdate(response, SelectedStageId);
            }), (KritikaMobile.Network.NetworkManager.OnError)(OnMonsterWaveSweepCharacterUpdateError));
    }
    
    /// <summary>
    /// Posts "MonsterWave/CharacterUpdate" as a cleared sweep with zero point, kill and gold, the
    /// current power and level. It is also the retry that the network-error path offers, so a
    /// failed StartBatch is retried with this request.
    /// </summary>
    public void UI_ResultMonsterWaveSweep()
    {
        PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo(PetInventoryController.PetEquipType.NORMAL);
        PlayerManager.PowerInfo inStagePowerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo();

        MessageData params4CharacterUpdate =
            MessageData.Data("Clear", true, "StageId", SelectedStageId,
                "Point", 0, "KillCount", 0, "Gold", 0, "Power", powerInfo.Power,
                "UsedItemList", null, "PowerInfo", powerInfo, "InStagePowerInfo", null,
                "MainWeaponInfo", null, "Sweep", true,
                "Level", SingletonMonoBehaviour<PlayerManager>.Instance.level);

        // Send Request To Server
        SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto("MonsterWave/CharacterUpdate", params4CharacterUpdate, (KritikaMobile.Network.NetworkManager.OnResponse)((string response) =>
            {
                OnMonsterWaveSweepCharacterUpdate(response, SelectedStageId);
            }), (KritikaMobile.Network.NetworkManager.OnError)(OnMonsterWaveSweepCharacterUpdateError));
    }

    /// <summary>
    /// A network failure opens a reconnect notice whose confirm calls UI_ResultMonsterWaveSweep.
    /// Any other code shows a popup with the error code. The method returns true in both cases.
    /// </summary>
    private bool OnMonsterWaveSweepCharacterUpdateError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
    {
        switch (errorModel.ErrorCode)
        {
            case KritikaMobile.Network.WWWNetworkConnector.ERROR_NETWORK:
                PopupNotice.Open(PopupNotice.type.Reconnect, new PopupNotice.OnConfirm(UI_ResultMonsterWaveSweep));
                break;

            default:
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.Error.ErrorWithCode").ToString(), errorModel.ErrorCode), 100);
                break;
        }

        return true;
    }

    /// <summary>
    /// Parses the reward model and logs a page view
    /// "/MonsterWave/&lt;id&gt;/SWEEP/&lt;clearedCount&gt;". It derives display totals from the
    /// stored clear record times the cleared count and advances the guide mission. It then applies
    /// the server's account, character and inventory data, queues system messages, updates quests
    /// and missions, and shows the result popup when a reward list came back.
    /// </summary>
    private void OnMonsterWaveSweepCharacterUpdate(string response, string waveGroupId)
    {
        KritikaMobile.Network.Model.MonsterWaveRewardModel monsterWaveCharacterModel = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.MonsterWaveRewardModel>(response);

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();

        builder.Length = 0;
        builder.Append("/MonsterWave/");
        builder.Append(waveGroupId);
        builder.Append("/SWEEP/");
        builder.Append(monsterWaveCharacterModel.clearedCount);

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView(builder.ToString());

        KritikaMobile.Network.Model.MwLicenseModel mwLicenseModel = null;
        if (SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic.ContainsKey(waveGroupId))
        {
            mwLicenseModel = SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic[waveGroupId];
        }

        UIMonsterWaveManager.ResultModel resultModel = new UIMonsterWaveManager.ResultModel();
        if (mwLicenseModel != null)
        {
            // Example: maxPoint 1200 and clearedCount 3 give 3600; with no clear record the value
            // is 0.
            resultModel.ConquerPoint = mwLicenseModel.maxPoint * monsterWaveCharacterModel.clearedCount;
        }
        else
        {
            resultModel.ConquerPoint = 0;
        }
        resultModel.ConquerPointTotal = resultModel.ConquerPoint;

        if (mwLicenseModel != null)
        {
            // maxGold is cast to int before it is multiplied by the cleared count.
            resultModel.Gold = (int)mwLicenseModel.maxGold * monsterWaveCharacterModel.clearedCount;
        }
        else
        {
            resultModel.Gold = 0;
        }

        float fullGold = (float)resultModel.Gold;

        // Example: 1000 gold with a bonus rate of 0.44 becomes 1440.0, and the cast below
        // truncates any fraction.
        fullGold *= 1f + SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate;

        resultModel.GoldTotal = (int)(fullGold);

        // IsDone updates completedCount through ref. The new value is written both to the current
        // mission and to its entry in guideMissionModelList, so Find must locate that entry by id.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission != null && !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.isDone)
        {
            int completedCount = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.current;
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].IsDone(ref completedCount, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, (int)(mwLicenseModel == null ? 0 : mwLicenseModel.maxKill), monsterWaveCharacterModel.clearedCount);
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.current = completedCount;
            SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guideMissionModelList.Find((obj) => obj.guideMission.Id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id).current = completedCount;
            SingletonMonoBehaviour<PlayerManager>.Instance.UpdateGuideMissionComplete();
        }

        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel(monsterWaveCharacterModel.accountModel);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(monsterWaveCharacterModel.updatedCharacterInfo);

        // The first call refreshes the inventory from the character data, and the second refreshes
        // the stage-buff tab from the same data.
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(monsterWaveCharacterModel.updatedCharacterInfo.inventory);
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(StaticData.ItemData.InventoryTabType.STAGE_BUFF_TAB, monsterWaveCharacterModel.updatedCharacterInfo.inventory, false);
        // Account-level inventories are only re-initialised when the account model and all three
        // of its lists are present.
        if (monsterWaveCharacterModel.accountModel != null && monsterWaveCharacterModel.accountModel.petList != null && monsterWaveCharacterModel.accountModel.petTicketList != null && monsterWaveCharacterModel.accountModel.meteorList != null)
        {
            SingletonMonoBehaviour<InventoryManager>.Instance.InitInventoryAccount(monsterWaveCharacterModel.accountModel.petSlotSize, monsterWaveCharacterModel.accountModel.petTicketList, monsterWaveCharacterModel.accountModel.petList, monsterWaveCharacterModel.accountModel.meteorList);
        }
        SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();
        SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();
        SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(monsterWaveCharacterModel);

        StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage(0));

        //퀘스트 갱신
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateDailyQuestList(ConditionType.MonsterWave);

        // Update Awakening Mission
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType.MonsterWavePoint, resultModel.ConquerPointTotal);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateMonsterWaveClearMission(waveGroupId, monsterWaveCharacterModel.clearedCount, (int)(mwLicenseModel == null ? 0 : mwLicenseModel.maxKill));

        // Adds one overflow message per overflowed item id that has static item data.
        if (monsterWaveCharacterModel.overflowItemIdList != null)
        {
            foreach (string itemId in monsterWaveCharacterModel.overflowItemIdList)
            {
                ItemData itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[itemId];
                if (itemData != null)
                {
                    SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), itemData.Name.Localize()));
                }
            }
        }

        if(monsterWaveCharacterModel.rewardList != null)
        {
            popupSweepResult.Show();
            popupSweepResult.OnSetData(StageManager.StageState.CLEAR, resultModel, monsterWaveCharacterModel);
            // Arguments are the new point total and the points gained by this sweep, which
            // OnSetScoreReward uses to find a crossed threshold.
            OnSetScoreReward(monsterWaveCharacterModel.currentPoint, resultModel.ConquerPointTotal);
            MonsterWaveBuffListController.OnUpdateMonsterSweepResult(monsterWaveCharacterModel);
        }
        UI_UpdateArenaTicket();

        // The score label and reward list are updated even when no reward list came back.
        MonsterWaveInfo.LabelScore.text = string.Format(Locale.Locale.Localize("UI.SelectMonsterWave.Title.Score"), monsterWaveCharacterModel.currentPoint.ToString());
        RewardInfoList.SetConquerPoint(monsterWaveCharacterModel.currentPoint);
    }

    /// <summary>
    /// Shows a popup for the first reward threshold, in list order, that this gain crossed: reached
    /// now (total &gt;= MinPoint) but not before (total - current &lt; MinPoint). Example: with
    /// thresholds 1000 and 5000, total 5200 and gain 600, the previous total 4600 was already past
    /// 1000, so the 5000 reward is shown. At most one popup appears.
    /// </summary>
    public void OnSetScoreReward(int total, int current)
    {
        foreach (ExstageRewardItem item in SingletonMonoBehaviour<StaticDataManager>.Instance.MonsterWavePointRewardInfo[ExstageRewardStaticData.RankingType.MonsterWave.ToString()].ItemList)
        {
            if (total >= item.MinPoint && total - current < item.MinPoint)
            {
                builder.Length = 0;
                builder.Append("[f3e374][ ");
                builder.Append(SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[item.DropRuleId].ItemDescription.Localize());
                builder.Append(" ][-]");
                string str = string.Format(Locale.Locale.Localize("UI.MonsterWave.ScoreRewardInfo").ToString(), item.MinPoint.ToString(), builder.ToString());
                popupScoreRewardInfo.OnSetScoreRewardInfo(str);
                popupScoreRewardInfo.Show();
                break;
            }
        }
    }

    /// <summary>
    /// Enum.Parse throws for names that are not ButtonType members, so only objects named after a
    /// member may route here.
    /// </summary>
    private void OnClickButtonEvent(GameObject _go)
    {
        ButtonType buttonType = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);

        switch (buttonType)
        {
            case ButtonType.Button_GoLobby:

                if (!gameObject.GetComponent<UISoundController>())
                {
                    gameObject.AddComponent<UISoundController>();
                }

                gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
                gameObject.GetComponent<UISoundController>().Play();

                // Returns to the previous scene after the click sound.
                SceneLoader.LoadBack();
                break;
            case ButtonType.Button_GameStart:

                GameStart(false, false);
                break;

            case ButtonType.Button_Info:

                if (!gameObject.GetComponent<UISoundController>())
                {
                    gameObject.AddComponent<UISoundController>();
                }

                gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
                gameObject.GetComponent<UISoundController>().Play();

                RewardInfoList.Show();
                RewardInfoList.OnSetData();
                break;

            case ButtonType.Button_Card:
                if (!gameObject.GetComponent<UISoundController>())
                {
                    gameObject.AddComponent<UISoundController>();
                }

                gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
                gameObject.GetComponent<UISoundController>().Play();

                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.MONSTER_WAVE_TICKET, 100);
                break;

            case ButtonType.Button_SeasonRank:
                
                // Opens the season reward list only if it is assigned and not already showing.
                if (this.SeasonRewardInfoList != null && !this.SeasonRewardInfoList.gameObject.activeSelf)
                {
                    this.SeasonRewardInfoList.Show();
                    this.SeasonRewardInfoList.Init(RankingController.RankType.MonsterWave);
                }
                break;

            case ButtonType.ToggleSelectTicket_1:
            case ButtonType.ToggleSelectTicket_2:
            case ButtonType.ToggleSelectTicket_3:
            case ButtonType.ToggleSelectTicket_max:

                // Example: "ToggleSelectTicket_max" gives "max" and "ToggleSelectTicket_2" gives
                // "2".
                var splitString = _go.name.Split('_');
                OnShowUseTicketTooltip(splitString[1]);

                break;     
        }
    }

    /// <summary>
    /// Draws a toggle as bright or dimmed. Showing or hiding activeSprite is also the marker
    /// OnSelectUseTicketToggle checks to tell unlocked toggles from locked ones.
    /// </summary>
    private void OnSetUseTicketButton(UIToggle _toggle, bool _isEnabled)
    {
        UIButton button = _toggle.gameObject.GetComponent<UIButton>();
        button.SetState(UIButtonColor.State.Normal, false);
        button.normalSprite = _isEnabled ? "icon_card_1_spend" : "icon_card_1_spend_dim";
        _toggle.gameObject.GetComponentInChildren<UILabel>().color = _isEnabled ? Color.white : Color.gray;
        _toggle.gameObject.GetComponentInChildren<UILabel>().applyGradient = _isEnabled ? true : false;
        _toggle.activeSprite.gameObject.SetActive(_isEnabled);
    }

    /// <summary>
    /// Without the booster, only the first toggle is lit and selected. With it, the max toggle is
    /// lit while the sweep window is open. A highest character level of 15 or more unlocks 2
    /// toggles, or 3 with vipLevel 5 or more; otherwise only 1 is unlocked. For example, level 20
    /// with vip 3 opens toggles 1 and 2. The saved selection is then switched on again.
    /// </summary>
    private void OnSetUseTicketToggle()
    {
        // This early return leaves selectedOpenUseTicket at the 1 set in Init.
        if (!SingletonMonoBehaviour<AccountManager>.Instance.mwBooster)
        {
            OnSetUseTicketButton(useTicketList[0], true);
            useTicketList[0].value = true;

            return;
        }
        else if (TimeUtil.NowUtc() < SingletonMonoBehaviour<AccountManager>.Instance.mwSweepStart.AddMinutes(Constants.MONSTERWAVE_SWEEP_DURATION_IN_MIN))
        {
            OnSetUseTicketButton(useTicketList[3], true);
        }

        int openToggle = 1;

        if (SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel >= 15)
        {
            if (SingletonMonoBehaviour<AccountManager>.Instance.vipLevel >= 5)
            {
                openToggle = 3;
            }
            else
            {
                openToggle = 2;
            }
        }

        selectedOpenUseTicket = openToggle;

        for (int i = 0; i < openToggle; i++)
        {
            OnSetUseTicketButton(useTicketList[i], true);
        }

        // Maps the 1 to 4 selection to list index 0 to 3; switching it on fires
        // OnSelectUseTicketToggle.
        useTicketList[selectedUseTicketIndex - 1].value = true;
    }

    /// <summary>
    /// Reacts only when a toggle is switched on. An unlocked toggle (activeSprite showing) sets the
    /// index from its name suffix, with "max" becoming 4. A locked one switches the previous
    /// selection back on, so for example clicking locked toggle 3 while 1 is selected re-selects
    /// toggle 1.
    /// </summary>
    private void OnSelectUseTicketToggle()
    {
        if (UIToggle.current.value)
        {
            string[] splitString = UIToggle.current.name.Split('_');

            if (UIToggle.current.activeSprite.gameObject.activeSelf)
            {
                selectedUseTicketIndex = (splitString[1] == "max") ? 4 : System.Convert.ToInt32(splitString[1]);
            }
            else
            {
                useTicketList[selectedUseTicketIndex - 1].value = true;
            }
        }
    }

    /// <summary>
    /// "max" fails int.TryParse and leaves index 0, which selects the max text: open or closed
    /// depending on the sweep window. Other indexes use "UseTicket_n" when n is no greater than
    /// selectedOpenUseTicket and "CloseUseTicket_n" otherwise; with 2 unlocked, index 3 gets the
    /// closed text.
    /// </summary>
    public void OnShowUseTicketTooltip(string _index)
    {
        useTicketTooltip.SetActive(true);

        int index = 0;
        int.TryParse(_index, out index);

        if (index == 0)
        {
            if (TimeUtil.NowUtc() < SingletonMonoBehaviour<AccountManager>.Instance.mwSweepStart.AddMinutes(Constants.MONSTERWAVE_SWEEP_DURATION_IN_MIN))
            {
                useTicketTooltip.GetComponentInChildren<UILabel>().text = Locale.Locale.Localize("UI.SelectMonsterWave.UseTicket_max");
            }
            else
            {
                useTicketTooltip.GetComponentInChildren<UILabel>().text = Locale.Locale.Localize("UI.SelectMonsterWave.CloseUseTicket_max");
            }
        }
        else
        {
            useTicketTooltip.GetComponentInChildren<UILabel>().text = selectedOpenUseTicket >= index ? Locale.Locale.Localize("UI.SelectMonsterWave.UseTicket_" + _index.ToString()) : Locale.Locale.Localize("UI.SelectMonsterWave.CloseUseTicket_" + _index.ToString());
        }
    }

    public void OnCloseUseTicketTooltip()
    {
        useTicketTooltip.GetComponentInChildren<UILabel>().text = string.Empty;
        useTicketTooltip.SetActive(false);
    }

    /// <summary>
    /// Appends one UI model per owned buff item, copying shop data by BuffItemId, which must be a
    /// buffShop key. It then passes the whole list to the buff list controller.
    /// </summary>
    public void UI_SetStageBuffList(List<BuffItem> _buffItemList)
    {
        foreach (BuffItem model in _buffItemList)
        {
            BuffShopData data = SingletonMonoBehaviour<StaticDataManager>.Instance.buffShop[model.BuffItemId];
            StageBuffUiModel uiModel = new StageBuffUiModel();
            uiModel.UniqueId = data.Id;
            uiModel.BuffId = data.BuffId;
            uiModel.BuffTitle = (string)data.BuffTitle;
            uiModel.BuffDescription = data.BuffDescription;
            uiModel.Price = data.Price;
            uiModel.PaymentType = data.PaymentType;
            uiModel.BuffLevel = data.BuffLevel;
            uiModel.Count = model.Count;
            uiModel.UsedBefore = model.UsedBefore;

            buffListData.Add(uiModel);
        }

        MonsterWaveBuffListController.OnSetMonsterWaveBuffData(buffListData);
        
    }

    public List<string> GetSelectedBuffList()
    {
        return selectedBuffList;
    }

    /// <summary>
    /// Compares the buff's price with the player's gold or cash, chosen by a case-insensitive
    /// payment type name, and shows a popup when there is not enough. Other payment types are not
    /// checked.
    /// </summary>
    public void UI_OnAddStageBuff(int _index)
    {
        BuffShopData targetData = SingletonMonoBehaviour<StaticDataManager>.Instance.buffShop[buffListData[_index].UniqueId];

        if (targetData.PaymentType.ToString().ToLower() == "gold")
        {
            if (targetData.Price > SingletonMonoBehaviour<PlayerManager>.Instance.gold)
            {
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, "UI.SelectStage.NotEnoughGold", 15);
                return;
            }
        }
        else if (targetData.PaymentType.ToString().ToLower() == "cash")
        {
            if (targetData.Price > SingletonMonoBehaviour<KritikaMobile.Network.Mock.MockDatabase>.Instance.accountModel.cash)
            {
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, "UI.SelectStage.NotEnoughCash", 15);
                return;
            }
        }
    }

    /// <summary>
    /// Keeps selectedBuffList free of duplicates: checking adds an id only once, and unchecking
    /// removes it only if present.
    /// </summary>
    public void UI_OnCotrolStageBuff(int _index, bool _isChecked)
    {
        if (_isChecked)
        {
            if (!selectedBuffList.Contains(buffListData[_index].UniqueId))
            {
                selectedBuffList.Add(buffListData[_index].UniqueId);
            }
        }
        else
        {
            if (selectedBuffList.Contains(buffListData[_index].UniqueId))
            {
                selectedBuffList.Remove(buffListData[_index].UniqueId);
            }
        }

        string selectedBuffs = string.Empty;
        foreach (string selectedBuff in selectedBuffList)
        {
            selectedBuffs += selectedBuff + " , ";
        }
    }

    public void UI_OnShowPopup(Popup.PopupSetType _buttonType, string _type)
    {
        Popup.ShowPopup(_buttonType, "Root Panel", 450, 300, _type , 15);
    }

    /// <summary>
    /// Requests the player's own monster-wave ranking; UI_OnGetRankingInfo handles the response,
    /// and no error handler is passed.
    /// </summary>
    public void UI_GetRankingInfo()
    {
        SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto("Ranking/MyRanking", MessageData.Data("RankingType", "MonsterWave"), (KritikaMobile.Network.NetworkManager.OnResponse)UI_OnGetRankingInfo);
    }

    /// <summary>
    /// Fills the info, reward and season panels from the ranking. When showMWRankChange is set, it
    /// compares with the values RankingController stored last time, shows a season-start or
    /// rank-change popup, stores the new values and clears the flag so this happens once per sweep
    /// start.
    /// </summary>
    private void UI_OnGetRankingInfo(string response)
    {
        KritikaMobile.Network.Model.RankingInfoModel model = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.RankingInfoModel>(response);

        MonsterWaveInfo.OnSetData(model.rankingInfo);
        RewardInfoList.SetConquerPoint(Convert.ToInt32(model.rankingInfo.point));

        SeasonRewardInfoList.OnSetCharacterData(model.rankingInfo);

        season = model.season;
        seasonFinishTime = model.seasonFinishTime;

        // The season is displayed one higher than received, so season 0 is labelled 1.
        string seasonInfo = string.Format(Locale.Locale.Localize("UI.SelectMonsterWave.SeasonInfo"), (season + 1).ToString());
        MonsterWaveInfo.LabelNumber.text = seasonInfo;
        
        if (SingletonMonoBehaviour<PlayerManager>.Instance.showMWRankChange)
        {
            int prevSeason = RankingController.GetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.Season);
            int prevRank = RankingController.GetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.TotalRank);
            int prevLeagueRank = RankingController.GetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.LeagueRank);
            int prevCntRank = RankingController.GetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.TotalCount);
            int prevCntLeagueRank = RankingController.GetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.LeagueCount);
            int prevPoint = RankingController.GetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.Point);
            if (prevSeason != model.season) //시즌이 변경되면 최초1회만 시작팝업을 띄운다
            {
                if (prevSeason != -1) //시즌이 -1인 경우는 점수와 리그 순위 변동이 없기 때문에 팝업을 띄우지않는다.
                {
                    PopupMonsterWaveStartSeason.Show();
                    PopupMonsterWaveStartSeason.Init(model.season, model.lastRankingInfo, model.rankingInfo);
                }
            }
            else //같은 시즌인 경우에만 순위 변경
            {
                if (prevRank != model.rankingInfo.rank ||
                    prevLeagueRank != model.rankingInfo.rankLeague ||
                    prevCntRank != model.rankingInfo.cntRank ||
                    prevCntLeagueRank != model.rankingInfo.cntRankLeague)
                {
                    // The change popup needs all four previous ranks known (not -1) and a nonzero
                    // current point.
                    if (prevRank != -1 && prevLeagueRank != -1 && prevCntRank != -1 && prevCntLeagueRank != -1)
                    {
                        if (model.rankingInfo.point != 0)
                        {
                            PopupMonsterWaveChangeRank.Show();
                            PopupMonsterWaveChangeRank.Init(model.season, model.rankingInfo, prevRank, prevCntRank, prevLeagueRank, prevCntLeagueRank, prevPoint);
                        }
                    }
                }
            }
            // The new values are stored whether or not a popup was shown.
            RankingController.SetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.Season, model.season);
            RankingController.SetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.TotalRank, model.rankingInfo.rank);
            RankingController.SetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.LeagueRank, model.rankingInfo.rankLeague);
            RankingController.SetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.TotalCount, model.rankingInfo.cntRank);
            RankingController.SetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.LeagueCount, model.rankingInfo.cntRankLeague);
            RankingController.SetInfo(RankingController.RankType.MonsterWave, RankingController.InfoType.Point, Convert.ToInt32(model.rankingInfo.point));
            SingletonMonoBehaviour<PlayerManager>.Instance.showMWRankChange = false;
        }
        // Independent of the flag: if the season-start popup is not open and the "MonsterWave"
        // reward status is 0, it is opened. That key must exist in stageRewardInfo.
        if (!this.PopupMonsterWaveStartSeason.gameObject.activeSelf &&
            SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["MonsterWave"].status == 0) //보상을 받을 수 있는 경우 이번 시즌 시작 팝업을 띄운다.
        {
            this.PopupMonsterWaveStartSeason.Show();
            this.PopupMonsterWaveStartSeason.Init(model.season, model.lastRankingInfo, model.rankingInfo);
        }
    }

    public void UI_UpdateArenaTicket()
    {
        MonsterWaveInfo.UpdateMonsterWaveTicket();
    }

    /// <summary>
    /// The equipment tab counts as full only when its count exceeds its size, while socket and
    /// meteor are full on reaching it. With size 100 and count 100, equipment is not full but
    /// sockets are. A flag only changes when its tab is in the list.
    /// </summary>
    public void UI_ResultInventoryInfo()
    {
        List<AbstractInventoryController> invenList = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories();

        foreach (AbstractInventoryController inven in invenList)
        {
            if (inven.InvenType == ItemData.InventoryTabType.EQUIPMENT_TAB)
            {
                isInvenFull = inven.ItemCount > inven.Size;
            }
            else if (inven.InvenType == ItemData.InventoryTabType.SOCKET_TAB)
            {
                isSocketFull = inven.ItemCount >= inven.Size;
            }

            if (inven.InvenType == ItemData.InventoryTabType.METEOR_TAB)
            {
                isMeteorFull = inven.ItemCount >= inven.Size;
            }
        }
    }

    /// <summary>
    /// Acts on the Ok answer for the stored popupType. It then resets popupType and sets try-again
    /// to "false", so a returning Start will not restart a stage automatically.
    /// </summary>
    private void SendPopupOk()
    {
        switch (popupType)
        {
            case PopupType.Error:

                break;

            case PopupType.RequestOpenSlot:
                LoadScence(StaticdataConstants.SCENE_INVENTORY);
                break;

            case PopupType.RequestOpenSocketSlot:
                LoadScence(StaticdataConstants.SCENE_SOCKET);
                break;

            case PopupType.RequestMonsterWaveTicket:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.MONSTER_WAVE_TICKET, 100);
                break;
        }

        popupType = PopupType.None;
        SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues[StaticData.Constants.MONSTERWAVE_TRY_AGAIN] = "false";
    }

    /// <summary>
    /// For RequestOpenSlot below OPEN_PET_LEVEL, it shows a locked message and sets popupType to
    /// Error. It returns before the reset, so the next answer sees Error, which neither handler
    /// acts on. At or above that level it opens the pet scene.
    /// </summary>
    private void SendPopupNo()
    {
        switch (popupType)
        {
            case PopupType.RequestOpenSlot:
                if (SingletonMonoBehaviour<PlayerManager>.Instance.accountMaxLevel < StaticData.Constants.OPEN_PET_LEVEL)
                {
                    popupType = PopupType.Error;
                    builder.Length = 0;
                    builder.Append("[e10702]");
                    builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
                    builder.Append(StaticData.Constants.OPEN_PET_LEVEL);
                    builder.Append("[-]");
                    string str = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", builder.ToString());
                    UI_OnShowPopup(Popup.PopupSetType.OneButton, str);
                    return;
                }
                else
                {
                    LoadScence(StaticdataConstants.SCENE_PET);
                }
                break;
        }

        popupType = PopupType.None;
        SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues[StaticData.Constants.MONSTERWAVE_TRY_AGAIN] = "false";
    }

    private void LoadScence(string _scene)
    {
        SceneLoader.Load(_scene, null);
    }

    /// <summary>
    /// Asks the scene controller for the stage's recommended power and shows it when the label
    /// exists.
    /// </summary>
    public void OnSetRecommandPower(string stageId)
    {
        int recommendedPower = selectMonsterWaveController.RecommendedPower(stageId);

        if (Label_Recommend != null)
        {
            Label_Recommend.text = recommendedPower.ToString();
        }
    }

    /// <summary>
    /// Displays power as it would be with the currently selected buffs.
    /// </summary>
    public void UI_UpdatePlayerPower()
    {
        Label_Power.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetBuffedPower(selectedBuffList).ToString();
    }

    public void OnClickClosePopupSweepResult()
    {
        popupSweepResult.Hide();
    }

    public void UpdateVipInfo()
    {
        sweepTicketController.UpdateVipInfo();
    }

    /// <summary>
    /// Resets the bonus to 0. Each MW_CLEAR_GOLD event sets it to (rate - 100) / 100, and a later
    /// event overwrites an earlier one. An active premium module (remainDays above -1) then
    /// compounds a further 20%. Example: rate 120 gives 0.2, and premium makes it 0.2 + 1.2 × 0.2 =
    /// 0.44. With neither, it stays 0.
    /// </summary>
    void UpdateBuffEvent()
    {
        List<GameEvent> list = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;
        bool isEventBuffOn = false;

        SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate = 0;

        foreach (GameEvent gameEvent in list)
        {
            switch (gameEvent.type)
            {
                case GameEvent.GameEventType.MW_CLEAR_GOLD:
                    // The integer subtraction happens before the float division: a rate of 150
                    // gives 50, then 0.5.
                    int buffPercent = gameEvent.rate - 100;
                    isEventBuffOn = true;
                    SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate = (float) buffPercent / 100;
                    break;
            }
        }

        if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1)
        {
            isEventBuffOn = true;
            SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate += (1 + SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate) * 0.2f;
        }

        if (isEventBuffOn == false)
        {
            SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate = 0;
        }
    }

    public void OnSweepActivated()
    {
        OnSetUseTicketButton(useTicketList[3], true);
    }

    /// <summary>
    /// Switches back to the first toggle before dimming max, so the selection never rests on a
    /// dimmed toggle.
    /// </summary>
    public void OnSweepDeactivated()
    {
        useTicketList[0].value = true;
        OnSetUseTicketButton(useTicketList[3], false);
    }

    /// <summary>
    /// Saves the current buff selection, re-initialises the sweep ticket, rebuilds the buff list
    /// from the character's buff items and then resets the stored used-buff list.
    /// </summary>
    public void UpdateByMail(List<KritikaMobile.Network.Model.InventoryModel> itemList)
    {
        SingletonMonoBehaviour<LocalDatabaseManager>.Instance.SaveUsedBuffItemList(selectedBuffList);
        sweepTicketController.Init();

        buffListData.Clear();
        UI_SetStageBuffList(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.buffItemList);
        SingletonMonoBehaviour<LocalDatabaseManager>.Instance.InitUsedBuffItemList();
    }

    public void UpdateByTrade(ItemExchangeResultModel result)
    {
        // Only trades whose result item id contains "MONSTERWAVE_SWEEP_TICKET" refresh the sweep
        // ticket controller.
        if(result.resultItem.itemId.Contains("MONSTERWAVE_SWEEP_TICKET"))
        {
            sweepTicketController.Init();
        }
    }

    void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }
    
    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }
    
    /// <summary>
    /// Only touches the back key manager when it reports being initialised.
    /// </summary>
    public void RemoveStack()
    {
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }        
    }
    
    /// <summary>
    /// The back key acts as a press of the lobby button. It needs an active object named
    /// "Button_GoLobby", because GameObject.Find only returns active objects.
    /// </summary>
    public void BackKeyResponse()
    {
        GameObject goLobby = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(goLobby);
    }
}
