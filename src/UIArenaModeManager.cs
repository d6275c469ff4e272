/*
 * Drives the arena mode lobby screen. On Start it resets the arena season values, fills the ticket
 * counts, requests the player's arena ranking and, when unlocked, the team arena ranking, then
 * clears stored arena buffs and shows reward icons. Button clicks reach OnClickButtonEvent, which
 * turns the clicked object's name into a ButtonType. From there it goes back, sets
 * ArenaManager.arenaType and loads an opponent scene, or shows a popup instead. The component
 * registers with BackKeyManager while enabled, and a back key press is handled as a click on the
 * lobby button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using StaticData;
using KritikaMobile.Network.Model;
using KritikaMobile.Network;

public class UIArenaModeManager : SingletonMonoBehaviour<UIArenaModeManager>, IBackKeyResponse
{
    public PopupSelectTeamMemeber PopupSelectTeamMemeber;

    /// <summary>
    /// Member names must match the button GameObject names exactly, because OnClickButtonEvent
    /// converts _go.name with Enum.Parse. A name with no matching member throws instead of being
    /// ignored.
    /// </summary>
    public enum ButtonType
    {
        Button_GoLobby,
        Button_Arena,
        Button_RivalBattle,
        Button_TeamArena,
        Button_Help,
    }

    public UILabel labelArenaRank;
    public UILabel labelArenaCount;
    public UILabel labelArenaTopRanker;
	
	//리그 랭크 및 리그 탑랭커
	public UILabel labelArenaTopRankerLeague;
	public UILabel titleArenaRankLeague;
	public UILabel labelArenaRankLeague;

	public UILabel labelRivalBattleReward;
	public UILabel labelRivalBattleCount;
	
	public UILabel labelTeamArenaRank;
	public UILabel labelTeamArenaCount;
	public UILabel labelTeamArenaTopRanker;
    public GameObject TeamArenaClose;

    public GameObject helpPopup;

    [SerializeField]
    public GameObject arenaRankingReward;

    [SerializeField]
    public GameObject teamArenaRankingReward;

    /// <summary>
    /// Compared with AccountManager.highestCharacterLevel both in Start and on the team arena
    /// click. A highest level of 34 locks team arena, and 35 unlocks it.
    /// </summary>
    private int TeamArenaCloseLevel = 35;

    private int myRank;

    [HideInInspector]
    public PopupType popupType;

    public override void Init()
    {
    }

    void Start()
    {
        // Both season values are set to -1 every time this screen starts, before any ranking
        // request is sent.
        SingletonMonoBehaviour<ArenaManager>.Instance.season = -1;
        SingletonMonoBehaviour<ArenaManager>.Instance.seasonFinishTime = -1; 

        // The request is asynchronous, so the rank labels stay as they are until OnGetMyRanking
        // runs.
        GetMyRanking();

        labelArenaCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount.ToString();
        labelRivalBattleCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.rivalBattleCount.ToString();
        labelTeamArenaCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount.ToString();
        labelRivalBattleReward.text = "55";

        SingletonMonoBehaviour<SoundManager>.Instance.BGMHelper.PlayLobbyBGM();

        SingletonMonoBehaviour<TutorialManager>.Instance.OnEnterArenaMode();

        // The overlay is active only below the level threshold. With a highest level of 34 it
        // shows the level text, and at 35 or more it stays hidden and the team ranking is
        // requested instead.
        TeamArenaClose.SetActive(SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel < TeamArenaCloseLevel);

        if (TeamArenaClose.activeSelf)
        {
            // GameObject.Find returns only active objects, and this lookup runs after the overlay
            // has been activated.
            UILabel closeLabel = GameObject.Find("Label_Closelevel").GetComponent<UILabel>();
            closeLabel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), TeamArenaCloseLevel.ToString());
        }
        else
        {
            GetMyTeamArenaRanking();
        }

        // The flag makes the screen act as if team arena had been clicked, which loads the team
        // opponent scene or shows the closed popup. The flag is cleared only when the button
        // object was found.
        if(SingletonMonoBehaviour<PlayerManager>.Instance.showSelectTeamArenaMemeber == true)
        {
            GameObject teamArenaBtnObj = GameObject.Find("Button_TeamArena");
            if (teamArenaBtnObj != null)
            {
                OnClickButtonEvent(teamArenaBtnObj);

                SingletonMonoBehaviour<PlayerManager>.Instance.showSelectTeamArenaMemeber = false;
            }
        }

		// The localization key is "UI.Class." plus the base class type name, and the result is
		// shown in brackets as the league title.
		string localClassName = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
		titleArenaRankLeague.text = "[" + localClassName   + "]";

        clearArenaBuff();
        setRewardIcon();
    }

    #region NetworkRequest
    /// <summary>
    /// The response goes to OnGetMyRanking. No error callback is passed here, so on failure the
    /// labels keep their current text.
    /// </summary>
    public void GetMyRanking()
    {
        NetworkManager.Instance.RequestAuto("Ranking/MyRanking",
                                            MessageData.Data(
                                                "RankingType", "Arena"
                                            ),
                                            OnGetMyRanking);
    }
    private void OnGetMyRanking(string response)
    {
        var model = JsonMapper.ToObject<RankingInfoModel>(response);
        
        //아레나 탑랭커는 서버에서 가져온다 
        labelArenaTopRanker.text = model.topRankerName;
		//리그 아레나 탑랭커는 서버에서 가져온다
		labelArenaTopRankerLeague.text = model.topLeagueRankerName;


        // Zero points counts as unranked, so both the overall and league labels get "--" for both
        // rank and percent.
        if (model.rankingInfo.point == 0)
        {
            var rankInfoText = string.Format(
                Locale.Locale.Localize("UI.Rank.MyRankInfo"),
                "--", "--"
            );
            if (labelArenaRank != null)
            {
                labelArenaRank.text = rankInfoText;
            }

			//리그 랭킹 표시
			if (labelArenaRankLeague != null)
			{
				labelArenaRankLeague.text = rankInfoText;
			}

        }
        else
        {
            // The float casts avoid integer division. For example, rank 25 of 1000 gives 2.5,
            // shown as "2.50" by the "f2" format.
            var percent = (float)model.rankingInfo.rank / (float)model.rankingInfo.cntRank * 100;
            if (labelArenaRank != null)
            {
                labelArenaRank.text = string.Format(
                        Locale.Locale.Localize("UI.Rank.MyRankInfo"),
                        model.rankingInfo.rank.ToString(), 
                        percent.ToString("f2"));
            }

			//리그 랭킹 표시
			percent = (float)model.rankingInfo.rankLeague / (float)model.rankingInfo.cntRankLeague * 100;
			if (labelArenaRankLeague != null)
			{
				labelArenaRankLeague.text = string.Format(
						Locale.Locale.Localize("UI.Rank.MyRankInfo"),
						model.rankingInfo.rankLeague.ToString(), 
						percent.ToString("f2"));
			}	
        }
    }
    #endregion

    #region TeamArena
    public void GetMyTeamArenaRanking() // 팀 아레나 주간 랭킹
    {
        NetworkManager.Instance.RequestAuto("Ranking/MyTeamRanking",
                                            MessageData.Data(),
                                            OnGetMyTeamArenaRanking,
                                            OnGetMyTeamArenaRankingError);
    }
    private void OnGetMyTeamArenaRanking(string response)
    {
        // The parsed model may be null or lack rankingInfo, and both cases are handled before any
        // field is read.
        TeamRankingInfoModel model = JsonMapper.ToObject<TeamRankingInfoModel>(response);

        //데이터가 없으면 초기 화면보고 정상적인 화면으로 갈수 있으니 예외처리 
        if (model == null || model.rankingInfo == null)
        {
            //아레나 랭킹
            if (labelTeamArenaRank != null)
            {
                labelTeamArenaRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");
            }

            return;
        }
        
        labelTeamArenaTopRanker.text = model.topRankerName;

        // The percent is 0 when points are 0. Otherwise it is the float ratio, so rank 3 of 200
        // gives "1.50".
        var percent = model.rankingInfo.point == 0 ? 0 : (float)model.rankingInfo.rank / (float)model.rankingInfo.cntRank * 100;
        if (labelTeamArenaRank != null)
        {
            labelTeamArenaRank.text = string.Format(
                    Locale.Locale.Localize("UI.Rank.MyRankInfo"),
                    (model.rankingInfo.rank > 0 ? model.rankingInfo.rank.ToString() : "--"), 
                    (percent > 0 ? percent.ToString("f2") : "--"));
        }

        if( model.rankingInfo.cntRank != 0 )
            percent = Mathf.FloorToInt(model.rankingInfo.rank / model.rankingInfo.cntRank * 100 );

        // For each pet in the returned team, the inventory manager records which character id the
        // pet belongs to.
        if (!model.rankingInfo.petList.IsNullOrEmpty())
        {
            foreach (var team in model.rankingInfo.petList)
            {
                SingletonMonoBehaviour<InventoryManager>.Instance.setTeamArenaCharacterId(team.petId, team.characterId);
            }
        }
    }

    /// <summary>
    /// A failed request shows the same "--" placeholder as a response with no data.
    /// </summary>
    private bool OnGetMyTeamArenaRankingError(GeneralErrorModel error)
    {
        if (labelTeamArenaRank != null)
        {
            labelTeamArenaRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");
        }

        return false;
    }

	

    #endregion

    #region UI

    /// <summary>
    /// Stored in popupType while a popup is shown, and reset to None when the popup answers.
    /// </summary>
    public enum PopupType
    {
   		None,           	// Invalid popup
        Error,              // Error popup
        NotEnoughRivaleBattleTicket, // 라이벌전 티켓
        NotEnoughTeamArenaTicket,   // 팀아레나 입장권 없음
        TeamArenaClosed,    // 팀아레나 오픈조건 미달성
        NoneTeamMember,     /// 아레나 팀에 포지션 세팅이 되지 않음
    }

    /// <summary>
    /// Handles clicks from the scene buttons and is also called directly from Start and
    /// BackKeyResponse with objects found by name.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_GoLobby:
                SingletonMonoBehaviour<PlayerManager>.Instance.DebugSceneStack();
                SceneLoader.LoadBack();
                break;
			
            case ButtonType.Button_Arena:
                SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.Arena;
                LoadScene(StaticdataConstants.ARENA_OPPONENT);
                break;

            case ButtonType.Button_RivalBattle:
                SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.RivalBattle;

                // With fewer than one rival battle ticket, the popup is shown and no scene loads.
                // arenaType still stays RivalBattle.
                if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.RivalBattle && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.rivalBattleCount < 1)
                {
                    popupType = PopupType.NotEnoughRivaleBattleTicket;
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Shop.NotEnoughRivaleBattleTicket"), 16);
                    return;
                }

                LoadScene(StaticdataConstants.ARENA_RIVALBATTLEOPPONENT);
                break;

            case ButtonType.Button_TeamArena:
                SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.TeamArena;

                // This repeats the Start gate, so a click is refused below the threshold even if
                // the overlay is not covering the button.
                if (SingletonMonoBehaviour<AccountManager>.Instance.highestCharacterLevel < TeamArenaCloseLevel)
                {
                    popupType = PopupType.TeamArenaClosed;
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.ArenaMode.TeamArenaClosed"), 16);
                    return;
                }

                GoTeamArenaOpponent();
                break;

            case ButtonType.Button_Help:
                // The help popup is shown through its PopupWindow component, and this screen stays
                // loaded.
                helpPopup.GetComponent<PopupWindow>().Show();
                break;
        }
    }

    /// <summary>
    /// This overload loads the team arena opponent scene; _members is not stored here.
    /// </summary>
    public void GoTeamArenaOpponent(List<CharInfo> _members)
    {
        LoadScene(StaticdataConstants.ARENA_TEAMOPPONENT);
    }

    public void GoTeamArenaOpponent()
    {
        LoadScene(StaticdataConstants.ARENA_TEAMOPPONENT);
    }

    /// <summary>
    /// Adds a UISoundController the first time, then sets the button click prefab path before every
    /// Play.
    /// </summary>
    void OnPlaySound()
    {
        if (!gameObject.GetComponent<UISoundController> ())
        {
            gameObject.AddComponent<UISoundController>();
        }

		gameObject.GetComponent<UISoundController> ().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController> ().Play ();
    }
	

    /// <summary>
    /// Rereads the same three counts that Start fills. It is meant for after ticket counts change
    /// while the screen is open.
    /// </summary>
    public void RefreshTicketCount()
    {
        labelArenaCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount.ToString();
        labelRivalBattleCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.rivalBattleCount.ToString();
        labelTeamArenaCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount.ToString();
    }

	
    private void LoadScene(string sceneName)
    {
        SceneLoader.Load(sceneName);
    }

    /// <summary>
    /// 팝업 띄우기 편하라고
    /// 원하는 팝업 형태, 그리고 타입에 맞는 문자열
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_str"></param>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        Popup.ShowPopup(_type, "Root Panel", 450, 300, _str, 20);
    }

    /// <summary>
    /// The three arena buff keys are deleted every time the screen starts. Checking HasKey first
    /// means only keys that exist are deleted.
    /// </summary>
    private void clearArenaBuff()
    {
        if (SingletonMonoBehaviour<PlayerPrefsManager>.Instance.HasKey("UsedArenaBuff_PvPDamageItem"))
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("UsedArenaBuff_PvPDamageItem");
        }

        if (SingletonMonoBehaviour<PlayerPrefsManager>.Instance.HasKey("UsedArenaBuff_PvPThornsItem"))
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("UsedArenaBuff_PvPThornsItem");
        }

        if (SingletonMonoBehaviour<PlayerPrefsManager>.Instance.HasKey("UsedArenaBuff_PvPPointUPItem"))
        {
            SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Delete("UsedArenaBuff_PvPPointUPItem");
        }
    }

    /// <summary>
    /// Entries with status 0 switch on the reward icon for the "Arena" or "TeamArena" key. Other
    /// keys are ignored, and icons are never switched off here.
    /// </summary>
    void setRewardIcon()
    {
        foreach (string key in SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo.Keys)
        {
            if (SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo[key].status == 0)
            {
                if (key == "Arena")
                {
                    arenaRankingReward.SetActive(true);
                }
                else if (key == "TeamArena")
                {
                    teamArenaRankingReward.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Confirm and cancel both just clear popupType. No other action follows either answer.
    /// </summary>
    private void SendPopupOk()
    {
        popupType = PopupType.None;
    }

    private void SendPopupNo()
    {
        popupType = PopupType.None;
    }

    /// <summary>
    /// The screen is pushed onto the back key stack while enabled and removed when disabled, so
    /// back presses reach it only while it is active.
    /// </summary>
    private void OnEnable()
    {
        PushStack();
    }

    private void OnDisable()
    {
        RemoveStack();
    }

    #region BackKey
    public void PushStack()
    {
        BackKeyManager.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Removal is skipped when BackKeyManager is not initialised, so disabling does not depend
        // on that manager still existing.
        if (BackKeyManager.IsInit)
        {
            BackKeyManager.Instance.RemovePopup(this);
        }
    }

    public void BackKeyResponse()
    {
        // The back key goes through the normal click path using the lobby button's name. That
        // leads to SceneLoader.LoadBack.
        var go = GameObject.Find("Button_GoLobby");
        OnClickButtonEvent(go);
    }
    #endregion

    #endregion

}
