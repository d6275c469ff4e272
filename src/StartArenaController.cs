/*
 * Starts an arena match. It works out the reward multiplier and sends the start request with the
 * chosen buffs, the opponent and the weapon info. On success it stores the character, buff and
 * opponent data the server sent back, then loads the arena scene. The buff list is kept between
 * the request and its response for analytics, and a failed request lets the start button be
 * pressed again.
 */
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System.Collections.Generic;

/// <summary>
/// 아레나 (일반, 복수전) 시작 요청을 보내고, 받은 상대 정보와 버프를 반영한 뒤 아레나 씬을 연다.
/// 일반 아레나는 고른 입장권 수만큼 보상 배율(keyFactor)이 붙고, 복수전은 1 이다.
/// </summary>
public class StartArenaController : MonoBehaviour
{
    private static readonly string ARENA_STAGE = "Arena";

    private List<string> savedBuffList;

    public void StartArena(List<string> buffList, bool isRevenge)
    {
        // Kept because OnArenaStart runs only after the server answers, and it reports these buffs
        // to analytics.
        savedBuffList = buffList;

        // A revenge match, or a screen without the buff manager, stays at 1. A normal match where
        // three tickets were chosen sends KeyFactor 3.
        int keyFactor = 1;
        if (!isRevenge && SingletonMonoBehaviour<UIArenaBuffManager>.IsInit)
        {
            keyFactor = SingletonMonoBehaviour<UIArenaBuffManager>.Instance.selectedUseTicketCount;
        }

        // Saved here so that OnArenaStart can store it as the next default.
        SingletonMonoBehaviour<StageManager>.Instance.lastArenaKeyFactor = keyFactor;
        SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor = keyFactor;
        SingletonMonoBehaviour<ScoreManager>.Instance.subExpFactor = 1.0f;

        ArenaManager arenaManager = SingletonMonoBehaviour<ArenaManager>.Instance;
        // This is -1 whenever the match is not a revenge match or no revenge opponent is set.
        long revengeId = (isRevenge && arenaManager.revengeOpponent != null) ? arenaManager.revengeOpponent.revengeId : -1;

        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Exstage/Arena/Start", MessageData.Data(
            "StageId", ARENA_STAGE,
            "BuffItemList", buffList,
            "KeyFactor", keyFactor,
            "OpponentCharacterId", arenaManager.opponent.id,
            "OpponentDifficulty", (int)arenaManager.OpponentRank,
            "RevengeId", revengeId,
            "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo()),
            OnArenaStart, OnArenaStartError);
    }

    private bool OnArenaStartError(GeneralErrorModel errorModel)
    {
        if (SingletonMonoBehaviour<UIArenaBuffManager>.IsInit)
        {
            // Lets the start button be pressed again after the request fails.
            SingletonMonoBehaviour<UIArenaBuffManager>.Instance.startButtonPressed = false;
        }
        return false;
    }

    public void OnArenaStart(string data)
    {
        ArenaStartInfoModel receivedData = LitJson.JsonMapper.ToObject<ArenaStartInfoModel>(data);

        // The stage type and id are set before SceneLoader.Load at the end, so the arena scene
        // starts with them in place.
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.ARENA;
        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID = ARENA_STAGE;
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCharacterInfo(receivedData.updatedCharacterInfo);
        SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUseBuffList(receivedData.stageBuffList);

        // 복수전 상대는 id 와 등급만 들고 왔으므로, 서버가 보낸 상대 정보 전체로 바꾼다.
        if (receivedData.opponent != null)
        {
            SingletonMonoBehaviour<ArenaManager>.Instance.opponent = receivedData.opponent;
        }

        // 일반 아레나에서 고른 입장권 수는 다음 선택의 기본값이 된다.
        if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType != ArenaManager.ArenaType.Revenge)
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt(PlayerPrefsManager.ArenaKeyFactor, SingletonMonoBehaviour<StageManager>.Instance.lastArenaKeyFactor);
        }
        // The item containers are cleared before the scene changes.
        SingletonMonoBehaviour<ItemManager>.Instance.ClearItemContainers();

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Arena/Arena");
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.TrackBuffUseInfo(savedBuffList, "/Arena/Arena", "Item-ArenaBuff");

        SceneLoader.Load(ARENA_STAGE);
    }
}
