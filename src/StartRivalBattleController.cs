/*
 * Starts a rival battle. StartRivalBattle resets the score factors, stores the buff list and stage
 * type, and posts the opponent's id and rank from ArenaManager to the server. On success,
 * OnRivalBattleStart applies the returned buff list and stage type, converts the opponent's
 * equipment, writes the opponent back to ArenaManager, reports to analytics and loads the arena
 * scene. On failure, the arena buff UI's startButtonPressed flag is reset to false.
 */
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System.Collections.Generic;

public class StartRivalBattleController : MonoBehaviour {

    private static readonly string RIVAL_BATTLE_STAGE = "Arena";

    /// <summary>
    /// Assigned in StartRivalBattle and applied only in the success callback. Calling
    /// OnRivalBattleStart without a prior StartRivalBattle therefore applies the enum's default
    /// value.
    /// </summary>
    private StageData.StageType stageType;
    private List<string> savedBuffList;

    public void StartRivalBattle(List<string> buffList) {

        stageType = StageData.StageType.RIVAL_BATTLE;

        savedBuffList = buffList;
        SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor = 1;
        SingletonMonoBehaviour<ScoreManager>.Instance.subExpFactor = 1.0f;

        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Exstage/RivalBattle/Start", MessageData.Data(
            "StageId", "RivalBattle",
            "BuffItemList", buffList,
            "OpponentCharacterId", SingletonMonoBehaviour<ArenaManager>.Instance.opponent.id,
            "OpponentDifficulty", (int)SingletonMonoBehaviour<ArenaManager>.Instance.OpponentRank,
            "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo()),
            OnRivalBattleStart, OnRivalBattleStartError);
    }

    private bool OnRivalBattleStartError(GeneralErrorModel errorModel) {
        // The flag is reset on every error, before the code is checked, whenever the arena buff UI
        // exists. Only 20027 makes the method return true.
        if (SingletonMonoBehaviour<UIArenaBuffManager>.IsInit) {
            SingletonMonoBehaviour<UIArenaBuffManager>.Instance.startButtonPressed = false;
        }

        if (errorModel.ErrorCode == 20027) {
            SingletonMonoBehaviour<UITestPopup>.Instance.ShowBox("Not Enough Rival Battle Ticket");
            return true;
        }

        return false;
    }

    public void OnRivalBattleStart(string data) {

        ArenaStartInfoModel receivedData = LitJson.JsonMapper.ToObject<ArenaStartInfoModel>(data);

        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = stageType;
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUseBuffList(receivedData.stageBuffList);

        // For ExSuperior items, a count above 1 is turned into an ex level. For example, count 4
        // becomes count 1 with exLevel 3, while a count of 1 or less is left unchanged.
        foreach (Common.Equipment equipment in receivedData.opponent.equipments) {

            StaticData.ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[equipment.itemId];

            if (itemData.Grade == StaticData.ItemData.ItemGrade.ExSuperior) {
                if (equipment.count > 1) {
                    equipment.exLevel = equipment.count - 1;
                    equipment.count = 1;
                }
            }
        }
        
        // The parsed opponent replaces the one whose id was sent in the request.
        SingletonMonoBehaviour<ArenaManager>.Instance.opponent = receivedData.opponent;

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Arena/RivalBattle");
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.TrackBuffUseInfo(savedBuffList, "/Arena/RivalBattle", "Item-RivalBattleBuff");

        SceneLoader.Load(RIVAL_BATTLE_STAGE);
    }
}
