/*
 * Starts a team arena match. StartTeamArena records the stage type and buff list, resets two score
 * factors and sends a TeamArena/Start request. On success, OnTeamArenaStart copies the server's
 * reply into ArenaManager, sets StageManager's stage type, sends analytics and loads the team
 * arena scene. The error handler shows a popup for code 20023 only. The two fields carry data from
 * the request to its reply handler, so StartTeamArena must run before that reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;

public class StartTeamArenaController : MonoBehaviour
{
    /// <summary>
    /// Written in StartTeamArena and read in OnTeamArenaStart; a second start before the first
    /// reply arrives overwrites them for both replies.
    /// </summary>
    StageData.StageType stageType;
    List<string> savedBuffList;

    // Use this for initialization
    void Start()
    {
        // Fills the arena buff UI from the current character's buff items, so a character must
        // already be loaded when this component starts.
        SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UI_SetArenaBuffList(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.buffItemList);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartTeamArena(List<string> buffList, string teamMateId1, string teamMateId2)
    {
        stageType = StageData.StageType.TEAM_ARENA;
        savedBuffList = buffList;

        // Both factors are set to 1 so values left from an earlier mode do not carry into this
        // match.
        SingletonMonoBehaviour<ScoreManager>.Instance.keyFactor = 1;
        SingletonMonoBehaviour<ScoreManager>.Instance.subExpFactor = 1.0f;

        // The payload's character id and name come from ArenaManager.teamMate[0]; the reply goes
        // to OnTeamArenaStart or OnTeamArenaStartError.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("TeamArena/Start", MessageData.Data(
                "StageId", "TeamArena",
                "BuffItemList", buffList,
                "CharacterId", SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[0].id,
                "CharacterName", SingletonMonoBehaviour<ArenaManager>.Instance.teamMate[0].name,
                "MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
                "Level", SingletonMonoBehaviour<PlayerManager>.Instance.level),
            OnTeamArenaStart, OnTeamArenaStartError);
    }

    /// <summary>
    /// Returns true only for code 20023, after showing the ticket popup; every other code returns
    /// false.
    /// </summary>
    private bool OnTeamArenaStartError(GeneralErrorModel errorModel)
    {
        if (errorModel.ErrorCode == 20023)
        {
            SingletonMonoBehaviour<UITestPopup>.Instance.ShowBox("Not Enough Team Arena Ticket");
            return true;
        }
        return false;
    }

    /// <summary>
    /// The scene load comes last so the stage type and opponent data are already set when the team
    /// arena scene loads.
    /// </summary>
    public void OnTeamArenaStart(string data)
    {
        TeamArenaStartInfoModel teamArenaStartInfoModel = JsonMapper.ToObject<TeamArenaStartInfoModel>(data);

        SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = stageType;
        SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent = teamArenaStartInfoModel.opponent;
        SingletonMonoBehaviour<ArenaManager>.Instance.warLogId = teamArenaStartInfoModel.warLogId;
        SingletonMonoBehaviour<ArenaManager>.Instance.opponentWarLogId = teamArenaStartInfoModel.opponentWarLogId;
        SingletonMonoBehaviour<ArenaManager>.Instance.opponentAccountId = teamArenaStartInfoModel.opponentAccountId;

        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Arena/TeamArena");
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.TrackBuffUseInfo(savedBuffList, "/Arena/TeamArena", "Item-TeamArenaBuff");

        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_TEAMARENA);
    }
}
