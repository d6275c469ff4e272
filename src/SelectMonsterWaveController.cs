/*
 * Sends start requests for monster wave and tower trial stages, then applies the server's reply
 * and leaves for the stage. OnMonsterWave and OnTowerTrial store the stage id and buff list in
 * fields, set ScoreManager factors and post to NetworkManager. The matching success callback reads
 * those fields back, parses the JSON response, updates the player and stage managers, reports to
 * GoogleAnalytics and loads a scene. Both requests share OnStageStartError. The fields hold only
 * the latest request, so a callback uses whatever the most recent start call stored.
 */
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System.Collections.Generic;

public class SelectMonsterWaveController : MonoBehaviour {

    /// <summary>
    /// Set by each start call and read by its success callback, which uses it for the current stage
    /// id, the analytics paths and the scene to load.
    /// </summary>
    string stageId;
    List<string> selectedBuffList;

    /// <summary>
    /// The current character's buff items go to the selection UI only when the monster wave scene
    /// is loaded.
    /// </summary>
    private void Start() {
        if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_MONSTERWAVE) {
            SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_SetStageBuffList(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.buffItemList);
        }
    }

    public void OnMonsterWave(string sceneName, List<string> buffList, StageData.StageType stageType, bool sweep) {

        stageId = sceneName;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = stageType;
        selectedBuffList = buffList;
        StageData.PaymentType paymentType = StageData.PaymentType.KEY_ITEM;

        // The key factor is the selected ticket index when the selection UI exists, and 1
        // otherwise. Only StageManager's copy, which is also the KeyFactor sent to the server, is
        // raised to at least 1. ScoreManager, PlayerPrefs and the analytics path get the raw
        // value, so an index of 0 sends 1 but stores 0.
        int keyFactor = SingletonMonoBehaviour<UISelectMonsterWaveManager>.IsInit ? SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.selectedUseTicketIndex : 1;
        SingletonMonoBehaviour<StageManager>.Instance.lastMonsterWaveKeyFactor = keyFactor <= 0 ? 1 : keyFactor;
        SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor = keyFactor;
        SingletonMonoBehaviour<ScoreManager>.Instance.subExpFactor = SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus();
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("MonsterWaveKeyFactor", keyFactor);

        // The lambda captures sweep and keyFactor, so OnStageStart receives this call's values.
        // Payment is always KEY_ITEM on this path.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("MonsterWave/Start", MessageData.Data("StageId", sceneName,
            "PaymentType", paymentType.ToString(),
            "BuffItemList", buffList,
            "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
            "KeyFactor", SingletonMonoBehaviour<StageManager>.Instance.lastMonsterWaveKeyFactor,
            "Sweep", sweep),
            (response) => { OnStageStart(sweep, keyFactor, response); }, OnStageStartError);
    }

    public void OnTowerTrial(StaticData.OrdealTowerFloorData selectedTowerData, List<string> buffList, StageData.StageType stageType) {

        // The current tower type is saved before the request is sent, so it is kept even if the
        // start fails.
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("LastSelectedOrdealTower", SingletonMonoBehaviour<TowerStageManager>.Instance.currentTowerType.ToString());

        stageId = selectedTowerData.Id;
        SingletonMonoBehaviour<TowerStageManager>.Instance.lastTryFloor = selectedTowerData.FloorIndex;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = stageType;
        selectedBuffList = buffList;
        // Used buffs are cleared and both score factors are fixed at 1 before the request. Unlike
        // the monster wave path, the tower callback never restores a buff list from the reply.
        SingletonMonoBehaviour<PlayerManager>.Instance.ClearUseBuffList();
        SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor = 1;
        SingletonMonoBehaviour<ScoreManager>.Instance.subExpFactor = 1.0f; // 타워에서는 기본 버프 효과만.

        MessageData startTowerInfo = MessageData.Data("StageId", stageId,
            "PaymentType", StageData.PaymentType.KEY_ITEM.ToString(),
            "BuffItemList", buffList,
            "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo());

        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Exstage/Tower/Start", startTowerInfo, OnTowerTrialStart, OnStageStartError);
    }

    /// <summary>
    /// Returns 0 when the id has no monster wave group entry.
    /// </summary>
    public int RecommendedPower(string mwID) {
        if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo.ContainKey(mwID)) {
            return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo[mwID].RecommendedPower;
        }

        return 0;
    }

    private void OnTowerTrialStart(string response) {

        // PlayerInfoController updates are turned off every time here, while the monster wave path
        // does this only for non-sweep starts.
        SingletonMonoBehaviour<PlayerInfoController>.Instance.IsUpdate = false;

        TowerStartModel startTower = LitJson.JsonMapper.ToObject<TowerStartModel>(response);

        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(startTower.updateCharacterInfo);

        // Prepare runs before the map id and drop model are assigned, and InitData then receives
        // the map id. The scene that gets loaded is the server's map id, not stageId.
        SingletonMonoBehaviour<TowerStageManager>.Instance.Prepare();
        SingletonMonoBehaviour<TowerStageManager>.Instance.currentMapId = startTower.mapId;
        SingletonMonoBehaviour<TowerStageManager>.Instance.itemDropModel = startTower.itemDropModel;

        SingletonMonoBehaviour<TowerStageManager>.Instance.InitData(startTower.mapId);

        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = stageId;
        // No floor ceiling is set for tower runs, and difficulty is fixed at EASY.
        SingletonMonoBehaviour<StageManager>.Instance.maxFloorIndex = int.MaxValue;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = StageData.StageDifficultyType.EASY;
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/TowerTrial/" + stageId);
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.TrackBuffUseInfo(selectedBuffList, "/TowerTrial/" + stageId, "Item-TowerTrialBuff");

        // Item containers are cleared right before the scene change.
        SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

        SceneLoader.Load(startTower.mapId);
    }

    private void OnStageStart(bool sweep, int keyFactor, string response) {

        if (!sweep) {
            // 몬스터 웨이브 게임이 시작하고 갱신할 땐 이상한 데이터가 올 수 있으니까 갱신하지 않게 막아줍니다.
            SingletonMonoBehaviour<PlayerInfoController>.Instance.IsUpdate = false;
        }

        StageStartModel stageStart = LitJson.JsonMapper.ToObject<StageStartModel>(response);

        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(stageStart.updatedCharacterInfo);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUseBuffList(stageStart.stageBuffList);
        SingletonMonoBehaviour<PlayerManager>.Instance.showMWRankChange = true;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = stageId;

        // EASY is the fallback. A stage id found in the monster wave group table replaces it with
        // that group's MonsterDifficulty.
        SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = StageData.StageDifficultyType.EASY;
        if (SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo.ContainKey(stageId)) {
            SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo[stageId].MonsterDifficulty;
        }

        SingletonMonoBehaviour<LocalDatabaseManager>.Instance.SaveUsedBuffItemList(selectedBuffList);

        // 구글 어널라이틱스 추적.
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        // Example: stageId X with sweep true and keyFactor 2 tracks the path
        // /MonsterWave/X/SWEEP/2.
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/MonsterWave/" + stageId + (sweep ? "/SWEEP" : "/NORMAL") + "/" + keyFactor.ToString());
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.TrackBuffUseInfo(selectedBuffList, "/MonsterWave/" + stageId, "Item-MonsterWaveBuff");

        // A sweep stays in the current scene and shows its result in the selection UI. A normal
        // start loads the scene named by stageId.
        if (!sweep) {
            SceneLoader.Load(stageId);
        }
        else {
            SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_ResultMonsterWaveSweep();
        }
    }

    /// <summary>
    /// Code 20024 shows a box and returns true. Code 20038 shows a box but returns false, as every
    /// other code does.
    /// </summary>
    private bool OnStageStartError(GeneralErrorModel errorModel) {

        if (errorModel.ErrorCode == 20024) {
            SingletonMonoBehaviour<UITestPopup>.Instance.ShowBox("Not Enough MonsterWave Ticket");
            return true;
        }

        if (errorModel.ErrorCode == 20038) {
            SingletonMonoBehaviour<UITestPopup>.Instance.ShowBox("Cleared Stage");
        }

        return false;
    }

    public void OnGoLobby() {
        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY);
    }
}
