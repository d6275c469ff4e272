/*
 * Shows the current-season top three for six ranking types on a selection screen, and opens the
 * detail ranking when a type's button is clicked. Enabling the screen requests all six lists at
 * once. Each reply reaches OnList with its own target panel and remaining-time label; OnList lists
 * the names and writes how long the season has left. The init flag stops repeated requests once
 * the Fighting Power list has arrived, and a shared flag limits failed requests to a single retry
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class SelectRankingController : MonoBehaviour {

    /// <summary>
    /// Values must equal the buttons' GameObject names, because OnClickButtonEvent parses the name
    /// with Enum.Parse, which throws on a name that matches no value.
    /// </summary>
    public enum ButtonType
    {
        Button_FightingPower,
        Button_MasterLevel,
        Button_TowerTrial,
        Button_Arena,
        Button_TeamArena,
        Button_MonsterWave
    }

    /// <summary>
    /// Needs at least six entries, each with a Top3RankingList, in the order of the requests in
    /// RequestTop3List.
    /// </summary>
    public List<GameObject> top3List;
    /// <summary>
    /// Paired by index with top3List.
    /// </summary>
    public List<UILabel> rankingRemainSeasonTimeList;

    /// <summary>
    /// Set only when a non-empty Power reply arrives; replies for other types do not set it.
    /// </summary>
    private bool init = false;
    /// <summary>
    /// True while the reconnect popup is open, so several failing requests show it only once.
    /// </summary>
    private bool requestPopupShown = false;
    
    void Start () {}
    
    void Update () {}

    /// <summary>
    /// Sends six independent requests for the current season; Tower Trial uses its own endpoint.
    /// Replies may arrive in any order, and each lambda fixes the panel, type and label index it
    /// writes to.
    /// </summary>
    private void RequestTop3List() {
        NetworkManager.Instance.RequestAuto("Ranking/Top3"
                                            , MessageData.Data("RankingType", RankingController.RankType.Power.ToString(), "CurrentSeason", "true")
                                            , (string data) => {OnList(top3List[0], RankingController.RankType.Power, rankingRemainSeasonTimeList[0], data);}
                                            , OnError);

        NetworkManager.Instance.RequestAuto("Ranking/Top3"
                                            , MessageData.Data("RankingType", RankingController.RankType.Account.ToString(), "CurrentSeason", "true")
                                            , (string data) => {OnList(top3List[1], RankingController.RankType.Account, rankingRemainSeasonTimeList[1], data);}
                                            , OnError);
            
        NetworkManager.Instance.RequestAuto("ranking/top3/tower"
                                            ,MessageData.Data("RankingType", RankingController.RankType.TowerTrial.ToString(), "CurrentSeason", "true")
                                            , (string data) => {OnList(top3List[2], RankingController.RankType.TowerTrial, rankingRemainSeasonTimeList[2], data);}
                                            , OnError);

        NetworkManager.Instance.RequestAuto("Ranking/Top3"
                                            , MessageData.Data("RankingType", RankingController.RankType.Arena.ToString(), "CurrentSeason", "true")
                                            , (string data) => {OnList(top3List[3], RankingController.RankType.Arena, rankingRemainSeasonTimeList[3], data);}
                                            , OnError);
            
        NetworkManager.Instance.RequestAuto("Ranking/Top3"
                                            , MessageData.Data("RankingType", RankingController.RankType.TeamArena.ToString(), "CurrentSeason", "true")
                                            , (string data) => {OnList(top3List[4], RankingController.RankType.TeamArena, rankingRemainSeasonTimeList[4], data);}
                                            , OnError);

        NetworkManager.Instance.RequestAuto("Ranking/Top3"
                                            , MessageData.Data("RankingType", RankingController.RankType.MonsterWave.ToString(), "CurrentSeason", "true")
                                            , (string data) => {OnList(top3List[5], RankingController.RankType.MonsterWave, rankingRemainSeasonTimeList[5], data);}
                                            , OnError);
    }

    /// <summary>
    /// The title is set on every enable, but the lists are requested again only while init is
    /// false, for example after the Power request failed or returned empty.
    /// </summary>
    void OnEnable() {
        UIRankManager.Instance.UI_ChangeRankingTitle(Locale.Locale.Localize("UI.Rank.SelectRanking"));

        if (init == false) {
            RequestTop3List();
        }
    }

    /// <summary>
    /// The current scene and ranking state are pushed before switching to DetailRanking, and then
    /// the ranking type is selected by its localized name. RankListContents compares against these
    /// same localized strings.
    /// </summary>
    void OnClickButtonEvent(GameObject _go) {
        if (!_go.GetComponent<UISoundController>()) { _go.AddComponent<UISoundController>(); }
        _go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        _go.GetComponent<UISoundController>().Play();
        PlayerManager.Instance.SetPrevSceneStack(Application.loadedLevelName, UIRankManager.Instance.currentRankingState.ToString());
        UIRankManager.Instance.UI_ChangeRankingState(UIRankManager.RankingState.DetailRanking);

        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name)) {
            case ButtonType.Button_FightingPower:
                UIRankManager.Instance.UI_SelectedRankingType(Locale.Locale.Localize("UI.Status.FightingPower"));
                break;
            case ButtonType.Button_MasterLevel:
                UIRankManager.Instance.UI_SelectedRankingType(Locale.Locale.Localize("UI.Status.MasterLevel"));
                break;
            case ButtonType.Button_TowerTrial:
                UIRankManager.Instance.UI_SelectedRankingType(Locale.Locale.Localize("UI.Challenge.TowerTrial"));
                break;
            case ButtonType.Button_Arena:
                UIRankManager.Instance.UI_SelectedRankingType(Locale.Locale.Localize("UI.Lobby.Arena"));
                break;
            case ButtonType.Button_TeamArena:
                UIRankManager.Instance.UI_SelectedRankingType(Locale.Locale.Localize("UI.ArenaMode.TeamArena"));
                break;
            case ButtonType.Button_MonsterWave:
                UIRankManager.Instance.UI_SelectedRankingType(Locale.Locale.Localize("UI.Lobby.MonsterWave"));
                break;
        }
    }

    /// <summary>
    /// An empty reply is ignored and leaves init false. Team Arena lists each team's character1
    /// name and other types list rankingInfoList names; a null list returns before the panel is
    /// touched.
    /// </summary>
    private void OnList(GameObject rankingObj, RankingController.RankType rankType, UILabel labelRemainSeasonTime, string data) {
        if (string.IsNullOrEmpty(data)) {
            return;
        }

        if (rankType == RankingController.RankType.Power) {
            init = true;
        }

        List<string> cheracterNameList = new List<string>();
        RankingInfoListModel rankingList = LitJson.JsonMapper.ToObject<RankingInfoListModel>(data);
        if (rankType == RankingController.RankType.TeamArena) {
            if (rankingList.rankTeamInfoList == null) {
                return;
            }
            for (int i = 0; i < rankingList.rankTeamInfoList.Count; i ++) {
                cheracterNameList.Add(rankingList.rankTeamInfoList[i].character1.name);
            }
        }
        else {
            if (rankingList.rankingInfoList == null) {
                return;
            }
            for (int i = 0; i < rankingList.rankingInfoList.Count; i ++) {
                cheracterNameList.Add(rankingList.rankingInfoList[i].name);
            }
        }

        StringBuilder stringBuilder = new StringBuilder();
        rankingObj.GetComponent<Top3RankingList>().Init(cheracterNameList);

        // Power, Account and Tower Trial show a fixed label instead of a countdown.
        if(rankType == RankingController.RankType.Power || rankType == RankingController.RankType.Account || rankType == RankingController.RankType.TowerTrial) {
            labelRemainSeasonTime.text = Locale.Locale.Localize("UI.Rank.Termless");
        }
        else {
            // The span from TimeUtil.GetPeriod is shown from its largest nonzero unit, each number
            // followed by its localized unit. For example, 0 days 0 hours 42 minutes shows only
            // minutes, 0 days 5 hours 3 minutes shows hours and minutes, and 2 days 5 hours 3
            // minutes shows all three.
            TimeSpan timeSpan = TimeUtil.GetPeriod(rankingList.seasonFinishTime);
            if (timeSpan.Days < 1 && timeSpan.Hours < 1) {
                stringBuilder.Length = 0;
                stringBuilder.Append(timeSpan.Minutes);
                stringBuilder.Append(Locale.Locale.Localize("UI.Common.Minute"));
                labelRemainSeasonTime.text = stringBuilder.ToString();
            }
            else if (timeSpan.Days < 1) {
                stringBuilder.Length = 0;
                stringBuilder.Append(timeSpan.Hours);
                stringBuilder.Append(Locale.Locale.Localize("UI.Common.Hour"));
                stringBuilder.Append(" ");
                stringBuilder.Append(timeSpan.Minutes);
                stringBuilder.Append(Locale.Locale.Localize("UI.Common.Minute"));
                labelRemainSeasonTime.text = stringBuilder.ToString();
            }
            else { 
                stringBuilder.Length = 0;
                stringBuilder.Append(timeSpan.Days);
                stringBuilder.Append(Locale.Locale.Localize("UI.Common.Day"));
                stringBuilder.Append(" ");
                stringBuilder.Append(timeSpan.Hours);
                stringBuilder.Append(Locale.Locale.Localize("UI.Common.Hour"));
                stringBuilder.Append(" ");
                stringBuilder.Append(timeSpan.Minutes);
                stringBuilder.Append(Locale.Locale.Localize("UI.Common.Minute"));
                labelRemainSeasonTime.text = stringBuilder.ToString();
            }
        }
    }
    
    /// <summary>
    /// Only the first failure opens the popup; later failures while it is open just return true.
    /// Retry clears the flag and requests all six lists again, including those that succeeded, and
    /// Cancel goes back a scene through SceneLoader.LoadBack.
    /// </summary>
    private bool OnError(GeneralErrorModel errorModel) {
        if (!requestPopupShown) {
            requestPopupShown = true;
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 600, 300, Locale.Locale.Localize("UI.PopupNotice.Message.WaitReconnect"), 105, string.Empty, Locale.Locale.Localize("UI.Common.Retry"), Locale.Locale.Localize("UI.Common.Cancel")
                            , () => { 
                                requestPopupShown = false;
                                RequestTop3List();
                            }
                            , () => { SceneLoader.LoadBack (); });
        }
        return true;
    }
}
