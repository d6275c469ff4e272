/*
 * Sends world raid start and finish requests to the server and applies the replies to the game's
 * singleton managers. A successful start stores the boss, stage type, difficulty and stage id on
 * StageManager. It then deducts the stage's admission cost, logs analytics, clears used buffs and
 * loads the stage scene. Finish sends damage, battle report and power data. Its reply refreshes
 * account, character, inventory, rewards, missions and quests, then shows the queued system
 * messages.
 */
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using AwakenMission = StaticData.AwakenMission;
using UnityEngine;
using System.Collections.Generic;

public class WorldRaidController
{
    
	/// <summary>
	/// Failures of this request go to OnError; success is handled with the same stageId the request
	/// sent.
	/// </summary>
	public void RequestStartWorldRaid(string stageId, PlayerManager.EquipInfo mainWeaponInfo)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("WorldRaid/Start",
			MessageData.Data(
				"StageId", stageId,
				"MainWeaponInfo", mainWeaponInfo
				),
			response=>
			{
                // The reply is only JSON, so the lambda captures stageId for the stage state and
                // scene load.
                OnRequestStartWorldRaid( response, stageId );
			}, OnError
				);
	}

	private void OnRequestStartWorldRaid(string response, string stageId)
	{
        WorldRaidStartModel worldRaidStartModel = JsonMapper.ToObject<WorldRaidStartModel>(response);
        SingletonMonoBehaviour<StageManager>.Instance.WorldBoss = worldRaidStartModel.worldBossInfo;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.WORLD_RAID;
        // World raids always run at EASY difficulty here, whatever difficulty was current before.
        SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = StageData.StageDifficultyType.EASY;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = stageId;
        SingletonMonoBehaviour<PlayerManager>.Instance.showBRRankChange = true;

	    // The admission cost comes from static data for this stage; with monsterWaveCount 5 and
	    // Admission 1, the count becomes 4.
	    SingletonMonoBehaviour<PlayerManager>.Instance.monsterWaveCount -= SingletonMonoBehaviour<StaticDataManager>.Instance.worldRaidData[stageId].Admission;
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("WorldRaid/" + stageId);
        
        // Used buffs are cleared before the scene load, so none of them carry into the raid.
        SingletonMonoBehaviour<PlayerManager>.Instance.ClearUseBuffList();
        SceneLoader.Load(stageId);
    }

    /// <summary>
    /// Unlike the start request, errors go to the handler the caller supplies, not to OnError.
    /// </summary>
    public void RequestFinishWorldRaid(long damageDealt, NetworkManager.OnError OnErrorHandler)
    {
        PlayerManager.PowerInfo powerInfo = SingletonMonoBehaviour<PlayerManager>.Instance.GetPowerInfo(Lobby.Inventory.PetInventoryController.PetEquipType.WORLDRAID);

        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("WorldRaid/Finish",
                    MessageData.Data(
                        "Clear", true,
                        "StageId", SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID,
                        "Damage", damageDealt,
                        "BattleReport", SingletonMonoBehaviour<BattleManager>.Instance.GetBattleReport(),
                        
                        "Power", powerInfo.Power,
                        "PowerInfo", powerInfo,
                        "InStagePowerInfo", SingletonMonoBehaviour<PlayerManager>.Instance.GetInStagePowerInfo(),
                        "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
                        
                        "Level", SingletonMonoBehaviour<PlayerManager>.Instance.level
                    ),
        OnRequestFinishWorldRaid, OnErrorHandler);
    }

    private void OnRequestFinishWorldRaid(string response)
    {
        MonsterWaveRewardModel model = JsonMapper.ToObject<MonsterWaveRewardModel>(response);

        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccountLevel(model.accountModel);

        // 최종적으로 서버에서 받은 정보로 캐릭터 정보 업데이트
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(model.updatedCharacterInfo);
        // The first call rebuilds slot sizes, sockets, items and item slots from the server's
        // character data.
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.updatedCharacterInfo.inventorySlotSize,
            model.updatedCharacterInfo.socketCount,
            model.updatedCharacterInfo.inventorySocketSlotSize,
            model.updatedCharacterInfo.inventory,
            model.updatedCharacterInfo.itemSlots);

        // The same inventory is loaded again into the stage buff tab.
        SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, model.updatedCharacterInfo.inventory);

        List<string> overflowItemIdList = model.overflowItemIdList;
        foreach( string overflowItemId in overflowItemIdList)
        {
            // An overflow id whose item data is null gets no message, and the loop moves on.
            ItemData item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[overflowItemId];
            if( item != null )
            {
                SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(
                    string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), item.Name.Localize())
                    );
            }
        }

        SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();

        // 보상 후 드랍 리스트 갱신
        SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

        // The reward is set before the awakening mission update, which reads currentScore from the
        // same UI manager.
        SingletonMonoBehaviour<UIRaidInGameManager>.Instance.SetReward(model);

        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAwakeningMissionList(AwakenMission.Condition.ConditionType.WorldRaidPoint, SingletonMonoBehaviour<UIRaidInGameManager>.Instance.currentScore);

        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateDailyQuestList(Stage.Quest.UIStruct.ConditionType.PlayWorldRaid);

        // The coroutine runs on StaticDataManager's instance and shows the messages queued above,
        // including overflow notices.
        SingletonMonoBehaviour<StaticDataManager>.Instance.StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());

    }

    /// <summary>
    /// Returns true for every code; only the four listed codes also send the player back to the
    /// world raid scene.
    /// </summary>
    private bool OnError(GeneralErrorModel errorModel)
    {
        switch (errorModel.ErrorCode)
        {
            case 30800: // 클리어 하지 않음
            case 30801: // 월드레이드 등에 필요한 값이 없음
            case (int)ErrorCode.Stage.WRONG_OPERATION: // Param 조작의 가능성
            case 20032: // 요구재료 아이템 부족.
                SceneLoader.Load(StaticdataConstants.SCENE_WORLDRAID);
                break;
        }

        return true;
    }


    
}
