/*
 * Drives the arena screen's info panel. On Start it picks the ticket icon and ticket count from
 * ArenaManager's arena type, and for normal or revenge arenas it asks the server for the player's
 * arena ranking. Each response handler parses JSON with LitJson, fills the season, power, score
 * and rank labels, and copies points and season data into ArenaManager. It then compares the new
 * ranking with the values RankingController stored from the previous response to decide on
 * season-start or rank-change popups, and only after that overwrites those stored values. A
 * separate revenge-list request compares server entries with a list saved through
 * PlayerPrefsManager to flag new ones.
 */
using UnityEngine;
using KritikaMobile.Network.Model;
using KritikaMobile.Network;
using System;
using StaticData;
using System.Collections.Generic;
using LitJson;
using Locale;

public class ArenaInfo : MonoBehaviour
{


    /// <summary>
    /// Ticket icon whose sprite Start picks by arena type. Its parent object carries the UIButton
    /// whose normal sprite is kept equal to it.
    /// </summary>
    public UISprite iconTicket;
    public UILabel labelSeason;
    public UILabel labelPower;
    public UILabel labelScore;
    public UILabel labelRank;
    public UILabel labelTicket;

    /// <summary>
    /// Optional label. Start and OnGetMyRanking check it for null and show or hide its parent
    /// object, not the label itself.
    /// </summary>
    public UILabel labelPreBattleCount;
    public UILabel labelOpponentPower;
    public UILabel labelReward;

    /// <summary>
    /// Shown by SetRewardData next to the reward text.
    /// </summary>
    public GameObject iconCash;
    /// <summary>
    /// Enabled by Start for normal, revenge and team arenas. For any other type it keeps its scene
    /// state.
    /// </summary>
    public GameObject iconPlus;

    /// <summary>
    /// Ranking block from the latest Arena response, set by OnGetMyRanking.
    /// </summary>
    [HideInInspector]
    public RankingModel rankingInfo;
    [HideInInspector]
    public int lastRank = -1;
    [HideInInspector]
    public int lastLeague = -1;
    [HideInInspector]
    public int lastLeagueRank = -1;
    [HideInInspector]
    public RankTeamModel teamRankingInfo;

    /// <summary>
    /// Becomes true the first time ShowArenaPowerRewardPoint is asked. After that the method
    /// returns false for every season for the rest of this component's life.
    /// </summary>
    private bool isArenaPowerRewardPointShown;

    // Use this for initialization
    void Start()
    {
        // Hidden at first; OnGetMyRanking shows it again only while fewer than 10 battles have
        // been played.
        if (labelPreBattleCount != null)
        {
            labelPreBattleCount.transform.parent.gameObject.SetActive(false);
        }


        // Only normal and revenge arenas request the arena ranking here. Team arena just enables
        // the plus icon, and its ranking is handled by OnGetMyTeamArenaRanking.
        if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Normal || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge)
        {
            GetMyRanking();
            iconPlus.SetActive(true);
        }
        else if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena)
        {
            iconPlus.SetActive(true);
        }

        // Normal and revenge use one ticket sprite and PlayerManager.arenaCount; every other arena
        // type uses the other sprite and the current character's teamArenaCount.
        iconTicket.spriteName = SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Normal || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge ? "icon_Card_2" : "icon_Card_4";
        GameObject btn = iconTicket.gameObject.transform.parent.gameObject;
        // The NGUI button restores normalSprite when it returns to its normal state, so it must
        // match the sprite chosen above or the icon would switch back.
        btn.GetComponent<UIButton>().normalSprite = iconTicket.spriteName;
        labelTicket.text = SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Normal || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge ? SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount.ToString() : SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount.ToString();
    }


    /// <summary>
    /// Same ticket-count choice as the end of Start; call it after a ticket count changes to
    /// refresh the label.
    /// </summary>
    public void UpdateArenaTicket()
    {
        labelTicket.text = SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Normal || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge ? SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount.ToString() : SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount.ToString();
    }

    public void GetMyRanking()
    {
        // Asks for the Arena ranking; the raw JSON reply goes to OnGetMyRanking.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Ranking/MyRanking", MessageData.Data(
            "RankingType", "Arena"
        ), OnGetMyRanking);
    }

    /// <summary>
    /// Fills the arena labels from the reply, updates ArenaManager, decides which popups to show,
    /// and then records the new values. The comparison blocks must run before the SetInfo calls
    /// below, or every reply would look unchanged.
    /// </summary>
    void OnGetMyRanking(string response)
    {
        RankingInfoModel model = JsonMapper.ToObject<RankingInfoModel>(response);
        rankingInfo = model.rankingInfo;

        string rankingInfoString = string.Empty;
        // The percentage is shown only when point, rank and count are all nonzero; the count check
        // also avoids dividing by zero. For example, rank 25 of 1000 gives 25 / 1000 * 100 = 2.5,
        // printed as "2.50".
        if (rankingInfo.point != 0 && rankingInfo.rank != 0 && rankingInfo.cntRank != 0)
        {
            float percent = (float)rankingInfo.rank / (float)rankingInfo.cntRank * 100;
            rankingInfoString = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), rankingInfo.rank.ToString(), percent.ToString("f2"));
        }
        else
        {
            rankingInfoString = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");
        }

        labelRank.text = string.Format(Locale.Locale.Localize("UI.Rank.TotalRankValue"), rankingInfoString);

        labelPower.text = string.Format(Locale.Locale.Localize("UI.Status.PowerValue"), SingletonMonoBehaviour<PlayerManager>.Instance.GetPower().ToString());
        labelScore.text = string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), model.rankingInfo.point.ToString());

        if( labelPreBattleCount != null )
        {
            // Placement phase: under 10 recorded battles the label shows how many remain, so a
            // count of 7 shows 3.
            if (model.rankingInfo.count < 10)
            {
                labelPreBattleCount.transform.parent.gameObject.SetActive(true);
                labelPreBattleCount.text = string.Format(Locale.Locale.Localize("UI.Arena.TestInfo"), (10 - model.rankingInfo.count).ToString());
            }
            else
            {
                labelPreBattleCount.transform.parent.gameObject.SetActive(false);

                // With 10 or more battles, the power-based reward popup is offered at most once
                // per season (see ShowArenaPowerRewardPoint), with the amount from
                // getPreBattleRewardPoint.
                if (ShowArenaPowerRewardPoint(model.season))
                {
                    SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_OnShowPopup(getPreBattleRewardPoint());
                }
            }
        }

        // Point and reward-point values are stored in ArenaManager as ints for other screens to
        // read.
        SingletonMonoBehaviour<ArenaManager>.Instance.playerWinPoint = Convert.ToInt32(model.rankingInfo.point);
        SingletonMonoBehaviour<ArenaManager>.Instance.playerWinMaxPoint = Convert.ToInt32(model.rankingInfo.pointReward);
        SingletonMonoBehaviour<ArenaManager>.Instance.season = model.season;
        SingletonMonoBehaviour<ArenaManager>.Instance.seasonFinishTime = model.seasonFinishTime;

        // Seasons are shown one-based: season 0 appears as 1.
        string seasonInfo = string.Format(Locale.Locale.Localize("UI.Arena.SeasonInfo"), (model.season + 1).ToString());
        labelSeason.text = seasonInfo;

        // These are the values saved by the previous reply. A stored -1 is treated below as "no
        // earlier value".
        int _lastSeason = RankingController.GetInfo(RankingController.RankType.Arena, RankingController.InfoType.Season);
        int _lastTotalRank = RankingController.GetInfo(RankingController.RankType.Arena, RankingController.InfoType.TotalRank);
        int _lastLeagueRank = RankingController.GetInfo(RankingController.RankType.Arena, RankingController.InfoType.LeagueRank);
        int _lastTotalCount = RankingController.GetInfo(RankingController.RankType.Arena, RankingController.InfoType.TotalCount);
        int _lastLeagueCount = RankingController.GetInfo(RankingController.RankType.Arena, RankingController.InfoType.LeagueCount);
        int _lastPoint = RankingController.GetInfo(RankingController.RankType.Arena, RankingController.InfoType.Point);

        // On a new season, the season-start popup appears only if an earlier season was recorded,
        // the opponent scene is loaded and the reply carries last season's ranking.
        if (_lastSeason != model.season)
        {
            if (_lastSeason != -1)
            {
                //lastSeasonRanking이 null일 수 있다.
                if (Application.loadedLevelName == StaticdataConstants.ARENA_OPPONENT && model.lastRankingInfo != null)
                {
                    SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaStartSeason.Show(); //시즌당 한번만 보여주고 최근 결과는 버튼으로 열어본다.
                    SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaStartSeason.Init(model.season, model.lastRankingInfo, model.rankingInfo);
                }
            }
        }
        else
        {
            // Within the same season, any change in total rank, league rank or either count counts
            // as a rank change, unless one of the stored values is still -1.
            if (
            _lastTotalRank != model.rankingInfo.rank ||
            _lastLeagueRank != model.rankingInfo.rankLeague ||
            _lastTotalCount != model.rankingInfo.cntRank ||
            _lastLeagueCount != model.rankingInfo.cntRankLeague
            )
            {
                if (
			_lastTotalRank == -1 ||
			_lastLeagueRank == -1 ||
			_lastTotalCount == -1 ||
			_lastLeagueCount == -1
                )
                {
                    //최초의 데이터이므로 통과~
                }
                else
                {
                    // The rank-change popup also needs the opponent scene, nonzero points and at
                    // least 10 battles. It gets the old values so it can show before and after.
                    if (Application.loadedLevelName == StaticdataConstants.ARENA_OPPONENT && model.rankingInfo.point != 0 && model.rankingInfo.count >= 10)
                    {
                        //랭킹 정보가 변경된 모든 상황에서 보여준다.
                        SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaChangeRank.Show();
                        SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaChangeRank.Init(
                            model.season
                          , model.rankingInfo
                          , _lastTotalRank
                          , _lastTotalCount
                          , _lastLeagueRank
                          , _lastLeagueCount
                          , _lastPoint
                          , PopupArenaChangeRank.ArenaType.ARENA
                      );
                    }
                }
            }
        }


        // Overwrite the stored values only now, so the next reply is compared against this one.
        RankingController.SetInfo(RankingController.RankType.Arena, RankingController.InfoType.Season, model.season );
        RankingController.SetInfo(RankingController.RankType.Arena, RankingController.InfoType.TotalRank, model.rankingInfo.rank);
        RankingController.SetInfo(RankingController.RankType.Arena, RankingController.InfoType.LeagueRank, model.rankingInfo.rankLeague);
        RankingController.SetInfo(RankingController.RankType.Arena, RankingController.InfoType.TotalCount, model.rankingInfo.cntRank);
        RankingController.SetInfo(RankingController.RankType.Arena, RankingController.InfoType.LeagueCount, model.rankingInfo.cntRankLeague);
        RankingController.SetInfo(RankingController.RankType.Arena, RankingController.InfoType.Point, Convert.ToInt32(model.rankingInfo.point));

        //시즌이 바뀌었을 때에만 시즌 정보를 1회만 표시하고 팝업을 닫으면 더이상 팝업을 표시하지 않는다.
        if(SingletonMonoBehaviour<UIArenaOpponentManager>.IsInit)
        {
            // Separate from the checks above: the season popup opens whenever it is not already
            // open and the Arena reward status is 0.
            if (!SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaStartSeason.gameObject.activeSelf && SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["Arena"].status == 0)
            {
                SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaStartSeason.Show(); //시즌당 한번만 보여주고 최근 결과는 버튼으로 열어본다.
                SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaStartSeason.Init(model.season, model.lastRankingInfo, model.rankingInfo);
            }
        }
    }


    /// <summary>
    /// Handles the team arena ranking reply. It fills the labels (or "--" placeholders), syncs pet
    /// owners, rebuilds the team selection when UITeamArenaStart is initialised, and, when allowed
    /// for the current character, compares and records the team ranking the same way as the arena
    /// handler.
    /// </summary>
    public void OnGetMyTeamArenaRanking(string response)
    {
        TeamRankingInfoModel model = JsonMapper.ToObject<TeamRankingInfoModel>(response);
        teamRankingInfo = model.rankingInfo;

        string rankingInfoString = string.Empty;
        string seasonInfo = string.Empty;

        // Missing data shows the same placeholders as OnGetMyTeamArenaRankError and stops before
        // ArenaManager or RankingController are touched.
        if (model == null || teamRankingInfo == null)
        {
            rankingInfoString = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");
            labelRank.text = string.Format(Locale.Locale.Localize("UI.Rank.TotalRankValue"), rankingInfoString);
            labelScore.text = string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), "--");
            seasonInfo = string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArenaSeasonInfo"), "--");
            labelSeason.text = seasonInfo;

            return;
        }

        //산봉팀 아레나의 랭킹정보를 요청했을 때 산봉이의 경우 다른팀의 산봉이의 정보가 넘어올 수 있기 때문에 산봉이의 petId, characterId로 전체 산봉이 정보를 재설정해준다.
        if (teamRankingInfo.petList != null)
        {
            // Reassigns each listed pet to its characterId in InventoryManager.
            foreach (var v in teamRankingInfo.petList)
            {
                SingletonMonoBehaviour<InventoryManager>.Instance.setTeamArenaCharacterId(v.petId, v.characterId);
            }
        }

        // Same percentage rule and guard as the arena handler: rank 3 of 200 gives 1.5, printed as
        // "1.50".
        if (teamRankingInfo.point != 0 && teamRankingInfo.rank != 0 && teamRankingInfo.cntRank != 0)
            rankingInfoString = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), teamRankingInfo.rank.ToString(), ((float)teamRankingInfo.rank / (float)teamRankingInfo.cntRank * 100).ToString("f2"));
        else
            rankingInfoString = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");

        labelRank.text = string.Format(Locale.Locale.Localize("UI.Rank.TotalRankValue"), rankingInfoString);
        // Points go through GetFormattedNumber here, whereas the arena handler prints the raw
        // value.
        labelScore.text = string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), Locale.Locale.GetFormattedNumber(model.rankingInfo.point));

        // Only the win point, season and finish time are copied here; playerWinMaxPoint is left as
        // it was.
        SingletonMonoBehaviour<ArenaManager>.Instance.playerWinPoint = Convert.ToInt32(model.rankingInfo.point);
        SingletonMonoBehaviour<ArenaManager>.Instance.season = model.season;
        SingletonMonoBehaviour<ArenaManager>.Instance.seasonFinishTime = model.seasonFinishTime;

        // Team setup is rebuilt only when the team arena start screen exists.
        if(SingletonMonoBehaviour<UITeamArenaStart>.IsInit)
        {
            SingletonMonoBehaviour<UITeamArenaStart>.Instance.UI_UpdateRankingInfo();

            //산봉팀 아레나의 랭킹정보를 요청했을 때 산봉이의 경우 다른팀의 산봉이의 정보가 넘어올 수 있기 때문에 산봉이의 petId, characterId로 전체 산봉이 정보를 재설정해준다.
            if (!teamRankingInfo.petList.IsNullOrEmpty())
            {
                foreach (var v in teamRankingInfo.petList)
                {
                    SingletonMonoBehaviour<InventoryManager>.Instance.setTeamArenaCharacterId(v.petId, v.characterId);
                }
            }

            // The three ranked characters are looked up by name among the account's characters.
            CharInfo charInfo1 = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Find(o => (o.name == teamRankingInfo.character1.name));
            CharInfo charInfo2 = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Find(o => (o.name == teamRankingInfo.character2.name));
            CharInfo charInfo3 = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Find(o => (o.name == teamRankingInfo.character3.name));

            if (charInfo1 == null || charInfo2 == null || charInfo3 == null)
            {
                //조회된 캐릭터의 정보를 찾지 못한 경우 아레나 팀 상황에 맞게 셋팅해준다.(보유한 캐릭터중 처음 3명으로)
                int count = (SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Count < 3 ? SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Count : 3);
                for (int i = 0; i < count; ++i)
                {
                    SingletonMonoBehaviour<UITeamArenaStart>.Instance.teamSelectController.teamMemberList[i].OnClickSelect();
                }
            }
            else
            {
                //알고 있을 경우 조회된 캐릭터로 팀 셋팅을 해준다.
                SingletonMonoBehaviour<UITeamArenaStart>.Instance.OnClickSelectItem(charInfo1, false);
                SingletonMonoBehaviour<UITeamArenaStart>.Instance.OnClickSelectItem(charInfo2, false);
                SingletonMonoBehaviour<UITeamArenaStart>.Instance.OnClickSelectItem(charInfo3, false);
            }
            
            // A saved MATCH state resumes matchmaking through Match(false, false) once the team is
            // set.
            UITeamArenaStart.TeamArenaState currentState = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetAccount<UITeamArenaStart.TeamArenaState>("TeamArenaState");

            if (currentState == UITeamArenaStart.TeamArenaState.MATCH)
            {
                SingletonMonoBehaviour<UITeamArenaStart>.Instance.Match(false, false);
            }
        }

        // One-based season number, as in the arena handler.
        seasonInfo = string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArenaSeasonInfo"), (model.season + 1).ToString());
        labelSeason.text = seasonInfo;


        // Team rankings are compared and recorded only when DontDestroyOnLoadManager allows the
        // reward popup for the current character's name.
        if (SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.ShowTeamArenaRewardPopup( SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name ) )
        {
            int _lastSeason = RankingController.GetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.Season);
            int _lastTotalRank = RankingController.GetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.TotalRank);
            int _lastLeagueRank = RankingController.GetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.LeagueRank);
            int _lastTotalCount = RankingController.GetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.TotalCount);
            int _lastLeagueCount = RankingController.GetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.LeagueCount);
            int _lastPoint = RankingController.GetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.Point);

            // On a new season, only Show is called on the popup here, without the Init call the
            // arena handler makes.
            if (_lastSeason != model.season)
            {
                if (_lastSeason != -1)
                {
                    //lastSeasonRanking이 null일 수 있다.
                    if (Application.loadedLevelName == StaticdataConstants.ARENA_OPPONENT && model.lastRankingInfo != null)
                    {
                        SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaStartSeason.Show(); //시즌당 한번만 보여주고 최근 결과는 버튼으로 열어본다.
                    }
                }
            }
            else
            {
                // Only total rank and total count are compared here, but the -1 check below still
                // looks at the league values too.
                if (
                _lastTotalRank != model.rankingInfo.rank ||
                _lastTotalCount != model.rankingInfo.cntRank
                )
                {
                    if (
                _lastTotalRank == -1 ||
                _lastLeagueRank == -1 ||
                _lastTotalCount == -1 ||
                _lastLeagueCount == -1
                    )
                    {
                        //최초의 데이터이므로 통과~
                    }
                    else
                    {
                        // The rank-change popup is shown without Init, and it needs the opponent
                        // scene and nonzero points.
                        if (Application.loadedLevelName == StaticdataConstants.ARENA_OPPONENT && model.rankingInfo.point != 0)
                        {
                            //랭킹 정보가 변경된 모든 상황에서 보여준다.
                            SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.PopupArenaChangeRank.Show();
                        }
                    }
                }
            }

            // Saves season, total rank, total count and points for the next comparison; league
            // rank and count are not written here.
            RankingController.SetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.Season, model.season);
            RankingController.SetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.TotalRank, model.rankingInfo.rank);
            RankingController.SetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.TotalCount, model.rankingInfo.cntRank);
            RankingController.SetInfo(RankingController.RankType.TeamArena, RankingController.InfoType.Point, Convert.ToInt32(model.rankingInfo.point));
        }
    }

    /// <summary>
    /// Error callback for the team ranking request. It shows "--" in the rank, score and season
    /// labels and returns true in every case.
    /// </summary>
    public bool OnGetMyTeamArenaRankError(GeneralErrorModel error)
    {
        string rankingInfoString = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");
        labelRank.text = string.Format(Locale.Locale.Localize("UI.Rank.TotalRankValue"), rankingInfoString);
        labelScore.text = string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), "--");
        var seasonInfo = string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArenaSeasonInfo"), "--");
        labelSeason.text = seasonInfo;

        return true;
    }

    /// <summary>
    /// Walks ArenaPointList in list order and returns the ArenaPoint of the first entry whose Power
    /// is at least the player's power, or 0 if none is. With entries 1000 and 2000 and a player
    /// power of 1500, the second entry's points are returned.
    /// </summary>
    int getPreBattleRewardPoint()
    {
        foreach (PowerArenaPoint pArena in SingletonMonoBehaviour<StaticDataManager>.Instance.arenaPowerRewardInfo.ArenaPointList)
        {
            if (SingletonMonoBehaviour<PlayerManager>.Instance.GetPower() <= pArena.Power) {
                return pArena.ArenaPoint;
            }
        }
        return 0;
    }



    //============================================================
    //            Revenge List                                                          
    //============================================================
    public void RequestRevengeList()
    {
        // Requests the revenge list; any error goes to onError.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Exstage/Revenge/List", MessageData.Data(), OnRevengeList, onError);
    }

    /// <summary>
    /// Works in two passes keyed on isCheckNewRevengeList. On the first pass, meeting a new entry
    /// raises the new-revenge icon and returns at once; with no new entries it only sets the flag.
    /// Once the flag is set, the whole list goes to the UI, every isNew is cleared, and the list is
    /// saved as the new baseline.
    /// </summary>
    void OnRevengeList(string response)
    {
        RevengeListModel model = JsonMapper.ToObject<RevengeListModel>(response);

        List<UIRevengeModel> uiModelList = new List<UIRevengeModel>();

        List<UIRevengeModel> localList = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<List<UIRevengeModel>>("ArenaRevengeList");

        // Nothing is done unless the opponent UI exists, because every path below uses it.
        if (!SingletonMonoBehaviour<UIArenaOpponentManager>.IsInit)
        {
            return;
        }

        foreach (RevengeInfoModel item in model.revengeList)
        {
            UIRevengeModel uiModel = new UIRevengeModel(item);
            // An entry counts as new when no list is saved yet or the saved list has no entry with
            // its revengeId.
            if (localList != null && localList.Count > 0)
            {
                UIRevengeModel temp = localList.Find(obj => obj.revengeId == uiModel.revengeId);

                if (temp == null)
                {
                    uiModel.isNew = true;
                    if (!SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.isCheckNewRevengeList)
                    {
                        SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.isCheckNewRevengeList = true;
                        SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.iconNewRevenge.SetActive(true);
                        return;
                    }
                }

            }
            else
            {
                uiModel.isNew = true;
                if (!SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.isCheckNewRevengeList)
                {
                    SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.isCheckNewRevengeList = true;
                    SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.iconNewRevenge.SetActive(true);
                    return;
                }
            }

            uiModelList.Add(uiModel);
        }

        // The flag was still false here, so no new entry was found; set it and stop without
        // updating the UI or the saved list.
        if (!SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.isCheckNewRevengeList)
        {
            SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.isCheckNewRevengeList = true;
            return;
        }
        else
        {
            SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_RequestArenaRevengeList(uiModelList);

            foreach (var item in uiModelList)
            {
                item.isNew = false;
            }

            // The list is saved after isNew is cleared, so the next comparison flags only ids not
            // seen this time.
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set<List<UIRevengeModel>>("ArenaRevengeList", uiModelList);
        }
    }

    /// <summary>
    /// Returns true for any error and changes no labels.
    /// </summary>
    bool onError(GeneralErrorModel errorModel)
    {
        return true;
    }

    /// <summary>
    /// Records under the key "ArenaSeason_&lt;season&gt;"; season 3 stores 3 under "ArenaSeason_3".
    /// Returns true only when that key has no value above -1 and this instance has not already
    /// returned true.
    /// </summary>
    public bool ShowArenaPowerRewardPoint(int season)
    {
        if (SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("ArenaSeason" + "_" + season, -1) > -1)
        {
            isArenaPowerRewardPointShown = true;
        }

        if (isArenaPowerRewardPointShown == true)
        {
            return false;
        }
        else
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("ArenaSeason" + "_" + season, season);
            isArenaPowerRewardPointShown = true;
            return true;
        }
    }

    /// <summary>
    /// Builds the text "1, " + localized score word + "+" + winPoint; a winPoint of 15 ends in
    /// "+15". Also shows the cash icon.
    /// </summary>
    public void SetRewardData(int winPoint)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Length = 0;
        builder.Append("1, ");
        builder.Append(Locale.Locale.Localize("UI.Status.Score"));
        builder.Append("+");
        builder.Append(winPoint);

        iconCash.SetActive(true);
        labelReward.text = builder.ToString();
    }
}
