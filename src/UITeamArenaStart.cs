/*
 * Runs the team arena waiting screen: the player picks three characters, asks the server for an
 * opponent team, may pay cash to refresh that opponent, and then either starts the match or gives
 * up. The screen moves from NONE to MATCH in onMatch and from MATCH to START in onStart. Each
 * change is saved to player prefs under "TeamArenaState", and setButtonState shows the buttons for
 * the current state. Init must run first: it creates the selection list, binds the account's
 * characters, and sends the ranking and war-log requests whose callbacks show season, rank and
 * new-record popups. Match results and start data are written into ArenaManager, PlayerManager and
 * DontDestroyOnLoadManager for use after the scene changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using KritikaMobile.Network.Model;
using Common;
using Locale;
using StaticData;
using Lobby.Inventory;
using TeamArenaSlot = TeamArenaSelectItem;
using KritikaMobile.Network;

/// <summary>
/// 경기 대기에 띄워지는 UI 클래스입니다.
/// </summary>
public class UITeamArenaStart : SingletonMonoBehaviour<UITeamArenaStart>, IBackKeyResponse
{
	/// <summary>
	/// List view of the player's own characters. UpdateTotalPower and saveTeamArenaPower read each
	/// selected character's power through its GetTeamArenaPlayer(id).
	/// </summary>
	public TeamArenaListController teamSelectController;
	/// <summary>
	/// Filled by onMatch. saveTeamArenaPower reads items[i].power in the same index order as the
	/// opponent's teamMembers.
	/// </summary>
	public TeamArenaOpponentTeam opponentTeam;
	public TeamArenaPetEquipPop petEquipPop;
	public PopupItemInfoManager petTooltipPopup;
	public PopupTeamArenaRecord teamArenaRecord;
	public PopupArenaRewardInfo arenaRewardInfo;
	public PopupArenaChangeRank arenaChangeRank;
	public PopupArenaStartSeason arenaStartSeason;
	public PopupWindow helpPopup;
	public SeasonRewardInfoList rewardPopup;

	/// <summary>
	/// Receives the raw ranking response, the win reward from a match and ticket refreshes.
	/// </summary>
	public ArenaInfo teamArenaInfo;

	public UILabel labelTotalPower;
	public UILabel labelSeasonFinishTime;
	public UILabel labelRefreshCash;

	public GameObject buttonMatch; // 선택된 Pet들에 대하여 상대팀을 Matching하는 버튼이다.
	public GameObject buttonStart; // Select된 Pet들로 경기를 시작하는 버튼이다.
	public GameObject buttonRefresh; // 상대팀 Matching 정보를 갱신하는 버튼이다.
	public GameObject buttonRecord; // 전적 조회 버튼이다.
	public GameObject iconNewRecord;// 마지막 전적을 확인안했을 경우 New 아이콘 표시

	/// <summary>
	/// Tells SendPopupOk what the last two-button popup was for. Only BUY_TICKET leads to an
	/// action; every other popup path resets it to NONE.
	/// </summary>
	private TeamArenaPopupType popupType = TeamArenaPopupType.NONE;

	/// <summary>
	/// Public, so it can be set before Init, which passes it to setButtonState. Every transition
	/// made in this class is also saved through SetAccount under "TeamArenaState".
	/// </summary>
	public TeamArenaState currentState = TeamArenaState.NONE;
	/// <summary>
	/// The last successful getopponents response. setButtonState reads its refresh count whenever
	/// the state is not NONE, and the give-up request reads the opponent ids from it.
	/// </summary>
	public TeamArenaOpponentsModel teamArenaOpponentModel;

	/// <summary>
	/// Holds a reference to AccountManager's characterInfoList, so it shares that list rather than
	/// holding its own.
	/// </summary>
	private List<CharInfo> teamList; // 사용가능한 Character들의 List
	/// <summary>
	/// Holds at most three entries, because OnClickSelectItem adds only while Count &lt; 3. The
	/// order decides CharacterId1..3 in requests, and entry 0 supplies CharacterName.
	/// </summary>
	public List<CharInfo> selectedList; // 선택된 것들
	public CharInfo currentCharacter; // Pet 장비창을 연 Character.
	/// <summary>
	/// Set in onMatch and passed to teamArenaInfo.SetRewardData.
	/// </summary>
	private int winPoint; // Matching이 성공하면 받아올 승리 보상 포인트
	/// <summary>
	/// Set in onMatch and shown in the give-up result popup.
	/// </summary>
	private int losePoint; // Matching이 성공하면 받아올 패배 패널티 포인트
	/// <summary>
	/// Shared scratch buffer. Each use clears it first by setting Length to 0.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	
	/// <summary>
	/// Instance를 Initialization해야 할 때 동작하는 method. SingletonMonoBehaviour Class에 정의되어 있다.
	/// </summary>
	public override void Init() 
	{
		// The stage type is set and the opponent pet list cleared before any UI work, so nothing
		// from an earlier arena visit carries over.
		SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.TEAM_ARENA;
		SingletonMonoBehaviour<ArenaManager>.Instance.teamArenaOpponentPetList = new List<SlotData>();

		// A selection that already exists is kept. A new list is created only when there is none.
		if( selectedList == null )
		{
			selectedList = new List<CharInfo>(); // 그렇지 않으면 선택된 CharInfo를 저장하는 list를 새로 생성합니다.
		}

		// Done before SetTeamMateList, which hands this list to the view.
		teamList = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList;
		
		// The list is drawn first, then the buttons for the current state, then the server
		// requests whose callbacks may open popups on top.
		SetTeamMateList();
		// If currentState is not NONE here, setButtonState reads teamArenaOpponentModel, so that
		// model must already be set.
		setButtonState(currentState);
		// The response arrives in UI_OnGetRankingInfo, which may reset currentState to NONE when a
		// season has changed.
		UI_GetRankingInfo();

		// 마지막 전적 확인하여 new 아이콘 표시
		CheckLastRecord();
	}
	
	/// <summary>
	/// teamMateList의 Data를 Setting하는 Method
	/// </summary>
	public void SetTeamMateList()
	{
		// 팀 전에 참여할 myteam멤버
		teamSelectController.OnSetListData(teamList);	
	}

	/// <summary>
	/// 버튼을 클릭하였을 때 적절한 작업을 수행하는 Method. editor내의 Script에서 수행된다.
	/// </summary>
	/// <param name="_go">대개 button game object</param>
	public void OnClickButtonEvent( GameObject _go )
	{
		// The sound component is added on first use and reused afterwards. OnClickSelectItem and
		// OnClickPetEquip follow the same pattern.
		if ( !gameObject.GetComponent<UISoundController>() )
		{
			gameObject.AddComponent<UISoundController>();			
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// Dispatches on the clicked GameObject's name, so renaming a button in the scene silently
		// disables its case. BackKeyResponse also enters here by passing the Button_GoLobby
		// object.
		switch ( _go.name )
		{
		case "Button_GoLobby":
			// With no match in progress the player leaves at once. Once matched or started,
			// leaving goes through a Yes/No give-up popup that sends TeamArena/GiveUp.
			if (currentState == TeamArenaState.NONE)
			{
				// arena start UI에서 로비로 나가는 ok button할 경우 stage
				SceneLoader.LoadBack();
			}
			else
			{
				showGiveupPopup();
			}
			
			break;
		case "Button_Match":
			// Match버튼은 선택된 Pet들에 대하여 상대팀을 Matching함
			if (isTeamArenaAvailable() == true)
			{
				// Tickets are checked before pets. With zero tickets the popup is marked
				// BUY_TICKET, the one type SendPopupOk turns into opening the ticket shop.
				if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount < 1)
				{
					// Builds the ticket name wrapped in the label color markup [7c0000][...][-],
					// so it shows in color inside the localized request text.
					builder.Length = 0;
					builder.Append("[7c0000][");
					builder.Append(Locale.Locale.Localize("UI.Common.TEAM_ARENA_TICKET"));
					builder.Append("][-]");

					//팝업 뜨고 공통팀 아레나 티켓이 종료가 되었을 경우
					string text = string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), Locale.Locale.Localize("UI.Common.TEAM_ARENA_TICKET"), builder.ToString());
					popupType = TeamArenaPopupType.BUY_TICKET;
					Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, text, 16);
				}
				else
				{
					// If some selected characters have no pet, the popup's Yes still calls
					// Match(true, false), so a missing pet only produces a warning and does not
					// block matching.
					if (isPetAllSelected() == true)
					{
						Match(true);
					}
					else
					{
						showPetNotAllSelectedPopup();
					}
				}
			}
			else
			{
				showTeamArenaMinimumPlayerRequiredPopup();
			}
			break;
		case "Button_Start":
			// Start버튼은 Match 후에 Start된다. 이때 선택된 List를 Server에 넘겨서, 상대팀 명단 및 실제 경기가  
			if (isTeamArenaAvailable() == true)
			{
				// An id stays 0 when no pet is tagged for that character, and 0 is sent as that
				// PetId.
				long uniqueId = 0;
				long uniqueId2 = 0;
				long uniqueId3 = 0;
				List<SlotData> petlist = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList();
				// Each pet tagged with teamArenaCharacterId is mapped to slot 0, 1 or 2 of the
				// selection. Indexing [0]..[2] is valid because isTeamArenaAvailable has just
				// required three selected characters. If two pets carry the same character id, the
				// later one in the list wins.
				foreach (SlotData data in petlist)
				{
					if (data.teamArenaCharacterId != null)
					{
						if( data.teamArenaCharacterId == selectedList[0].id)
						{
							uniqueId = data.UniqueId;
						}
						else if (data.teamArenaCharacterId == selectedList[1].id)
						{
							uniqueId2 = data.UniqueId;
						}
						else if (data.teamArenaCharacterId == selectedList[2].id)
						{
							uniqueId3 = data.UniqueId;
						}
					}
				}

				// A new list replaces the old one, and its order matches PetId1..3 in the request
				// below.
				SingletonMonoBehaviour<ArenaManager>.Instance.TeamArenaPetList = new List<long>();
				SingletonMonoBehaviour<ArenaManager>.Instance.TeamArenaPetList.Add(uniqueId);
				SingletonMonoBehaviour<ArenaManager>.Instance.TeamArenaPetList.Add(uniqueId2);
				SingletonMonoBehaviour<ArenaManager>.Instance.TeamArenaPetList.Add(uniqueId3);

				// MessageData.Data takes alternating key and value entries.
				var messageData = MessageData.Data(new object[]
				{
					"StageId", "TeamArena",
					"CharacterName", selectedList[0].name,
					"CharacterId1", selectedList[0].id,
					"CharacterId2", selectedList[1].id,
					"CharacterId3", selectedList[2].id,
					"PetId1", uniqueId,
					"PetId2", uniqueId2,
					"PetId3", uniqueId3,
					"MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
					"Level", SingletonMonoBehaviour<PlayerManager>.Instance.level,
					"Season", SingletonMonoBehaviour<ArenaManager>.Instance.season
				});

				// On success onStart loads the battle scene. On failure onStartError puts the
				// state back to MATCH.
				SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("TeamArena/Start"
					, messageData
					, onStart
					, onStartError
					);

			}
			else
			{
				showTeamArenaMinimumPlayerRequiredPopup();
			}
				
			break;
		case "Button_Refresh":
			// Matching에 실패하는 경우 상대 팀을 Refresh하기 위한 버튼이다.
			// Matching만 실패하면 되기 때문에, 재경기를 위해서 선택된 Pet들은 그대로 둔다.
			if (isTeamArenaAvailable() == true)
			{
				// The price shown is cashList[refreshCount]; for example, after one refresh it
				// shows cashList[1]. The button is visible only while refreshCount < 3, so the
				// index stays at 0..2. Yes calls Match(false, true), which checks cash first.
				Popup.ShowPopup (Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize ("UI.ArenaMode.TeamArena.Popup.Refresh"), SingletonMonoBehaviour<StaticDataManager>.Instance.constants.teamArenaRefreshPriceList.cashList [teamArenaOpponentModel.teamArenaRefreshCount]), 20, "", Locale.Locale.Localize ("UI.Common.Yes"), Locale.Locale.Localize ("UI.Common.No"), () => {
					Match (false, true);
				});
			}
			else
			{
				showTeamArenaMinimumPlayerRequiredPopup();
			}

			break;
		case "Button_Ticket":
			// Opens the team arena ticket shop list directly, without a confirmation popup.
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.TEAM_ARENA_TICKET, 100);
			break;
		case "Button_Help":
			// Opens the reward info only if it is not already visible. Show runs before Init.
			if(arenaRewardInfo.gameObject.activeSelf == false)
			{
				arenaRewardInfo.Show();
				arenaRewardInfo.Init();
			}
			break;
		case "Button_SeasonRank":
			// The season reward list is filled from the ranking info held by teamArenaInfo.
			rewardPopup.Show();
			rewardPopup.OnSetCharacterData(teamArenaInfo.teamRankingInfo);
			rewardPopup.Init(RankingController.RankType.TeamArena);
			break;

		case "Button_record":
				// 전적조회 기능
				var messageDataForRecord = MessageData.Data(new object[]{});
				// Sends the same request as CheckLastRecord, but the success callback opens the
				// record popup and clears the new-record icon.
				SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("TeamArena/GetWarLog"
					, messageDataForRecord
					, onGetWarLog
					, onGetWarLogError
				);
			break;
		}
	}

	/// <summary>
	/// popup type에 따른 ok 기능 수행하기
	/// </summary>
	private void SendPopupOk()
	{
		// After opening the shop the type goes back to NONE, so a later unrelated popup cannot
		// open the shop again.
		if (popupType == TeamArenaPopupType.BUY_TICKET)
		{
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.TEAM_ARENA_TICKET, 100);
			popupType = TeamArenaPopupType.NONE;
		}
	}

	/// <summary>
	/// popup type에 따른 cancel 기능 수행하기
	/// </summary>
	private void SendPopupNo()
	{
	}

	/// <summary>
	/// player list중 하나를 눌렀을 때에, 해당 player를 포함하거나, 혹은 포함 해제할 Method.
	/// </summary>
	/// <param name="player">The player.</param>
	public void OnClickSelectItem(CharInfo player, bool isSoundPlay = true)
	{
		// Callers pass false to change the selection without a click sound.
		if(isSoundPlay) {
			if ( !gameObject.GetComponent<UISoundController>() )
			{
				gameObject.AddComponent<UISoundController>();			
			}
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
			gameObject.GetComponent<UISoundController>().Play();
		}

		// A click toggles the character. A selected one is removed; an unselected one is added
		// only while fewer than three are selected. For example, with three already chosen,
		// clicking a fourth changes nothing except recomputing power.
		if ( selectedList.Contains( player ) )
		{
			selectedList.Remove(player);
			// The list is redrawn so the view's selection marks follow selectedList.
			SetTeamMateList();
		}
		else
		{
			if (selectedList.Count < 3)
			{
				selectedList.Add(player);
				SetTeamMateList();
			}
		}

		// Runs on every path, including the ignored fourth pick.
		UpdateTotalPower();
	}
	
	/// <summary>
	/// pet backpack을 클릭했을 때 실행되는 method
	/// </summary>
	/// <param name="player">The player.</param>
	public void OnClickPetEquip(CharInfo player)
	{
		if ( !gameObject.GetComponent<UISoundController>() )
		{
			gameObject.AddComponent<UISoundController>();			
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// Remembers the character whose pet equipment popup is open; the popup itself receives
		// only the name.
		currentCharacter = player;

		petEquipPop.Show(player.name);
	}

	/// <summary>
	/// 장착하고 있는 item을 클릭했을 때 실행되는 method
	/// </summary>
	/// <param name="player">The player.</param>
	public void OnClickItemSlot(SlotData pet, string gameObjectName)
	{
		// Tooltips are suppressed while the record popup is open or while an object named
		// "Tooltip" exists in the scene.
		if(teamArenaRecord.gameObject.activeSelf == true){ return; }
		if(GameObject.Find("Tooltip") != null){ return; }
		
		// Only slot objects whose name contains "ItemSlot" open the pet tooltip.
		if( gameObjectName.Contains("ItemSlot") == true ) {
			petTooltipPopup.Set(null, pet);
		}
	}

	/// <summary>
	/// set 버튼 상태
	/// </summary>
	/// <returns>The button state.</returns>
	/// <param name="state">State.</param>
	private void setButtonState(TeamArenaState state)
	{
		// NONE shows Record and Match. Any other state shows Start, plus Refresh while fewer than
		// three refreshes have been used.
		if (state == TeamArenaState.NONE) 
		{
			buttonRecord.SetActive(true);
			buttonMatch.SetActive(true);
			buttonStart.SetActive(false);
			buttonRefresh.SetActive(false);
		}
		else
		{
			buttonRecord.SetActive(false);
			buttonMatch.SetActive(false);
			buttonStart.SetActive(true);

			// 3번 refresh 하기 전까지는 refresh 버튼 표시
			if (teamArenaOpponentModel.teamArenaRefreshCount < 3 )
			{
				buttonRefresh.SetActive(true);
				// The label shows the price of the next refresh. Match parses this label text as
				// the cash required, so the label and the price list must stay in step.
				labelRefreshCash.text = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.teamArenaRefreshPriceList.cashList [teamArenaOpponentModel.teamArenaRefreshCount].ToString();
			}
			else
			{
				buttonRefresh.SetActive(false);
				// With refreshes used up the label is cleared and the button hidden, so Match is
				// never asked to parse the empty text.
				labelRefreshCash.text = string.Empty;
			}
		}
	}
	
	// 마지막 전적 확인 처리
	private void CheckLastRecord()
	{
		// The payload is empty. The success handler only decides whether to show the new-record
		// icon.
		var messageDataForRecord = MessageData.Data(new object[]{});
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("TeamArena/GetWarLog"
																		, messageDataForRecord
																		, OnGetFirstWarLog
																		, onGetWarLogError
																		);
	}

	private void OnGetFirstWarLog( string response )
	{
		TeamArenaWarLogListModel data = LitJson.JsonMapper.ToObject<TeamArenaWarLogListModel>(response);

		// A null or empty log leaves the icon as it is.
		if (data != null && data.warLogInfoList.Count > 0)
		{
			//data.warLogInfoList 최신이 맨위
			long playerPrefLastWarlogNo =long.Parse( SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("LastTeamArenaLog", "0"));
			long serverLastWarlogNo = 0;

			// 승패여부 없는 마지막 warlog정보를 가진다
			for (int i = 0; i < data.warLogInfoList.Count; i++)
			{
				// The list comes newest first, so the loop takes the first entry whose type is 1
				// and stops.
				if ( data.warLogInfoList[i].type == 1 && serverLastWarlogNo == 0 )
				{
					serverLastWarlogNo = data.warLogInfoList[i].warLogId;
					break;
				}
			}

			// 서버에서 받은 값이 있을 경우, 서버 값과 저장된 값이 다르면 새로운 로그가 있는것.
			if( serverLastWarlogNo != 0 )
			{
				// A differing id shows the icon. Only onGetWarLog hides it again, when the record
				// is opened.
				if( serverLastWarlogNo != playerPrefLastWarlogNo )
				{
					iconNewRecord.SetActive(true);
				}
			}
		}
	}

	//팀아레나 티켓 그리고 팀아레나카운트 갱신ㄱㄱ
	public void UpdateByMail()
	{
		// Refreshes the ticket display after mail delivery; teamArenaInfo performs the update.
		teamArenaInfo.UpdateArenaTicket();
	}

	#region RankingInfo
	
	/// <summary>
	/// Asks for the player's own team arena ranking. The response is handled in
	/// UI_OnGetRankingInfo.
	/// </summary>
	public void UI_GetRankingInfo()
	{
		// 팀아레나 통계정보
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Ranking/MyTeamRanking"
		                                                            , MessageData.Data(new object[] { "RankingType", "TeamArena" })
		                                                            , UI_OnGetRankingInfo, UI_OnGetRankingInfoError, new object[] { });
	}
	
	/// <summary>
	/// Compares the response with the season, rank, count and point saved for this account, shows a
	/// season-start or rank-change popup, then saves the new values.
	/// </summary>
	private void UI_OnGetRankingInfo( string response )
	{
		RankingInfoModel data = LitJson.JsonMapper.ToObject<RankingInfoModel>( response );

		// Round reward rows come from static data, with the player's roundCount from the response.
		arenaRewardInfo.OnSetArenaPointRewardInfo(SingletonMonoBehaviour<StaticDataManager>.Instance.TeamArenaRoundRewardInfo.RewardList, data.roundCount);

		int season = data.season;
		long seasonFinishTime = data.seasonFinishTime;

		// The values saved by the previous call. A season of -1 means nothing has been saved yet,
		// and that case shows no popup.
		int perSeason = RankingController.GetInfoAccount(RankingController.RankType.TeamArena, RankingController.InfoType.Season);
		int perRank = RankingController.GetInfoAccount(RankingController.RankType.TeamArena, RankingController.InfoType.TotalRank);
		int perCount = RankingController.GetInfoAccount(RankingController.RankType.TeamArena, RankingController.InfoType.TotalCount);
		int perPoint = RankingController.GetInfoAccount(RankingController.RankType.TeamArena, RankingController.InfoType.Point);

		// 시즌이 바뀐경우.
		if( perSeason != data.season )
		{
			if (perSeason == -1) // 최초 접속이면 넘어가기.
			{
			}
			else
			{
				arenaStartSeason.Show();
				arenaStartSeason.Init(data.season, data.lastRankingInfo, data.rankingInfo);

				currentState = TeamArenaState.NONE;
				SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<TeamArenaState>("TeamArenaState", currentState);
			}
		}
		// 이전정보와 랭킹이 변경된경우.
		else if (perRank != data.rankingInfo.rank || perCount != data.rankingInfo.cntRank )
		{
			if( perRank > 0 && perCount > 0 )
			{
				if( data.rankingInfo.point != 0 && data.rankingInfo.rank > 0 && data.rankingInfo.cntRank > 0 )
				{
					arenaChangeRank.Show();
					arenaChangeRank.Init(data.season, data.rankingInfo, perRank, perCount, 0, 0, perPoint, PopupArenaChangeRank.ArenaType.TEAM_ARENA);
				}
			}
		}

		// 마지막 저장
		RankingController.SetInfoAccount(RankingController.RankType.TeamArena, RankingController.InfoType.Season, data.season);
		RankingController.SetInfoAccount(RankingController.RankType.TeamArena, RankingController.InfoType.TotalRank, data.rankingInfo.rank);
		RankingController.SetInfoAccount(RankingController.RankType.TeamArena, RankingController.InfoType.TotalCount, data.rankingInfo.cntRank);
		RankingController.SetInfoAccount(RankingController.RankType.TeamArena, RankingController.InfoType.Point, Convert.ToInt32( data.rankingInfo.point ));

		SingletonMonoBehaviour<PlayerManager>.Instance.showMWRankChange = false;

		// If the popup was not already opened above, a TeamArena reward status of 0 also opens the
		// season-start popup and resets the state.
		if (arenaStartSeason.gameObject.activeSelf == false)
		{
			if ( SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["TeamArena"].status == 0 )
			{
				arenaStartSeason.Show();
				arenaStartSeason.Init(data.season, data.lastRankingInfo, data.rankingInfo);

				currentState = TeamArenaState.NONE;
				SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<TeamArenaState>("TeamArenaState", currentState);
			}
		}

		// The raw response is forwarded so teamArenaInfo can parse it itself.
		teamArenaInfo.OnGetMyTeamArenaRanking(response);
	}

	/// <summary>
	/// Forwards the error to teamArenaInfo and returns false, as the other error handlers in this
	/// class do.
	/// </summary>
	private bool UI_OnGetRankingInfoError(GeneralErrorModel error)
	{
		teamArenaInfo.OnGetMyTeamArenaRankError(error);
		return false;
	}


	#endregion // RankingInfo

	/// <summary>
	/// Updates the countdown label only when a finish time is known (above 0). Past the finish it
	/// shows the calculation text. Otherwise, for 2 days 3 h 5 m it builds "2{Day} 3{Hour}
	/// 5{Minute}" and inserts that into UntilReward.
	/// </summary>
	public void UI_UpdateRankingInfo()
	{
		if (SingletonMonoBehaviour<ArenaManager>.Instance.seasonFinishTime > 0)
		{
			TimeSpan ts = TimeUtil.GetPeriod(SingletonMonoBehaviour<ArenaManager>.Instance.seasonFinishTime);
			if (ts.TotalMinutes < 0)
			{
				labelSeasonFinishTime.text = Locale.Locale.Localize("UI.ArenaMode.TeamArena.Calculation");
			}
			else
			{
				builder.Length = 0;
				builder.Append(ts.Days);
				builder.Append(Locale.Locale.Localize("UI.Common.Day"));
				// The first builder pass yields only the day part, which the second pass copies in
				// as a prefix.
				string mins = builder.ToString();

				builder.Length = 0;
				builder.Append(mins);
				builder.Append(" ");
				builder.Append(ts.Hours);
				builder.Append(Locale.Locale.Localize("UI.Common.Hour"));
				builder.Append(" ");
				builder.Append(ts.Minutes);
				builder.Append(Locale.Locale.Localize("UI.Common.Minute"));
				string datestring = builder.ToString();
				labelSeasonFinishTime.text = string.Format(Locale.Locale.Localize("UI.Arena.UntilReward"), datestring);
			}
		}
	}

	/// <summary>
	/// Because selection is capped at three, this is true only when exactly three characters are
	/// selected.
	/// </summary>
	private bool isTeamArenaAvailable()
	{
		if( selectedList.Count < 3 )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Counts inventory pets whose non-empty teamArenaCharacterId equals the id of a selected
	/// character. At least three such pets gives true.
	/// </summary>
	private bool isPetAllSelected()
	{
		int count = 0;
		List<SlotData> petList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList();
		foreach (SlotData pet in petList)
		{
			if (pet.teamArenaCharacterId != null && pet.teamArenaCharacterId.Length > 0 && selectedList.Find(o => o.id == pet.teamArenaCharacterId) != null)
			{
				count++;
			}
		}

		if (count >= 3)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shows the average, not the sum. For example, powers 3000, 2500 and 2000 give 7500 / 3 =
	/// 2500. A character the view cannot find adds 0 but still counts in the divisor, and the power
	/// &gt; 0 check avoids dividing by an empty list.
	/// </summary>
	public void UpdateTotalPower()
	{
		int power = 0;
		int avgPower = 0;
		if (selectedList.IsNullOrEmpty() == false)
		{
			foreach (CharInfo ci in selectedList)
			{
				TeamArenaSlot player = teamSelectController.GetTeamArenaPlayer(ci.id);

				if (player != null)
				{
					power += player.power;
				}
			}
		}
		
		if (power > 0)
		{
			avgPower = power / selectedList.Count;
		}

		labelTotalPower.text = string.Format(Locale.Locale.Localize("UI.ArenaMode.AveragePower"), Locale.Locale.GetFormattedNumber((long)avgPower));
	}
	
	/// <summary>
	/// Two button 형태의 popup으로, confirm을 누르면 matching할 method를 불러오는 method.
	/// </summary>
	/// <param name="isCharged">유료 Matching인지 여부</param>
	/// <param name="isRefresh">Matching 자체가 Matching 실패로 인한 Refresh인지 여부</param>
	public void Match(bool isCharged, bool isRefresh = false)
	{
		// For a refresh, the cash is checked against the price in labelRefreshCash. If it falls
		// short, a popup offers the cash shop and no request is sent.
		if(isRefresh == true)
		{
			int requestCash = int.Parse( labelRefreshCash.text );
			if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < requestCash)
			{
				Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), 20, "", Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No")
				             , () =>
				{
					PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 31);

				});

				return;
			}
		}

		// List에는 3명의 CharacterInfo.id가 들어가 있다.
		var messageData = MessageData.Data(new object[]
		                                   {
			"Charged", isCharged,
			"Refresh", isRefresh,
			"CharacterId1", selectedList[0].id,
			"CharacterId2", selectedList[1].id,
			"CharacterId3", selectedList[2].id,
			"Season", SingletonMonoBehaviour<ArenaManager>.Instance.season
		});
		
		// onMatch fills the opponent team on success. onMatchError resets the state field.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("TeamArena/getopponents"
		                                                            , messageData
		                                                            , onMatch
		                                                            , onMatchError
		                                                            );
	}

	/// <summary>
	/// The popup type is reset so that SendPopupOk takes no action for this one-button notice.
	/// </summary>
	private void showTeamArenaMinimumPlayerRequiredPopup()
	{
		popupType = TeamArenaPopupType.NONE;
		Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.MinimumRequired"), 20 );
	}

	private void showPetNotAllSelectedPopup()
	{
		// The popup type is reset; the Yes action starts a ticket match despite the missing pets.
		popupType = TeamArenaPopupType.NONE;
		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.PetNotSelected"), 20,"",Locale.Locale.Localize ("UI.Common.Yes"), Locale.Locale.Localize ("UI.Common.No"), () => {
			Match(true, false); 
		});
	}

	private void showGiveupPopup()
	{
		// The popup type is reset; Yes sends the give-up request built in showGiveupPopupResult.
		popupType = TeamArenaPopupType.NONE;
		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.Giveup"), 20, string.Empty,  Locale.Locale.Localize ("UI.Common.Yes"),  Locale.Locale.Localize ("UI.Common.No"),
		             () => {
			showGiveupPopupResult();
		});
	}


	private void showGiveupPopupResult()
	{
		// Builds the give-up payload from whatever is selected. Slots past Count keep an empty id
		// and pet uid 0.
		long petUid1 = 0;
		long petUid2 = 0;
		long petUid3 = 0;
		
		string cId1 = string.Empty;
		string cId2 = string.Empty;
		string cId3 = string.Empty;
		
		string characterName = string.Empty;
		for (int idx = 0; idx < selectedList.Count; idx++)
		{
			if (idx == 0)
			{
				characterName = selectedList[idx].name;
				cId1 = selectedList[idx].id;
			}
			else if (idx == 1)
			{
				cId2 = selectedList[idx].id;
			}
			else if (idx == 2)
			{
				cId3 = selectedList[idx].id;
			}
			
			// Takes the first pet tagged with this character, as the Start path does.
			SlotData pet = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList().Find(o => o.teamArenaCharacterId == selectedList[idx].id);
			if (pet != null)
			{
				if (idx == 0)
				{
					petUid1 = pet.UniqueId;
				}
				else if (idx == 1)
				{
					petUid2 = pet.UniqueId;
				}
				else if (idx == 2)
				{
					petUid3 = pet.UniqueId;
				}
			}

		}
		
		// The opponent ids and pet ids come from the last match response, so this needs a
		// successful onMatch with three team members.
		var messageData = MessageData.Data(new object[]
		{
			"StageId", "TeamArena",
			"CharacterName", characterName,
			"CharacterId1", cId1,
			"CharacterId2", cId2,
			"CharacterId3", cId3,
			"PetId1", petUid1,
			"PetId2", petUid2,
			"PetId3", petUid3,
			"OpponentId1", teamArenaOpponentModel.opponentInfo.teamMembers[0].id,
			"OpponentId2", teamArenaOpponentModel.opponentInfo.teamMembers[1].id,
			"OpponentId3", teamArenaOpponentModel.opponentInfo.teamMembers[2].id,
			"OpponentPetId1", teamArenaOpponentModel.characterPetId1,
			"OpponentPetId2", teamArenaOpponentModel.characterPetId2,
			"OpponentPetId3", teamArenaOpponentModel.characterPetId3,
			"MainWeaponInfo", SingletonMonoBehaviour<PlayerManager>.Instance.MainWeaponInfo(),
			"Level", SingletonMonoBehaviour<PlayerManager>.Instance.level,
			
			"Season", SingletonMonoBehaviour<ArenaManager>.Instance.season
		});
		
		// Only a success handler is passed here.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("TeamArena/GiveUp"
		                                                            , messageData
		                                                            , onGiveUp
		                                                            );
	}
	
	/// <summary>
	/// 상태확인용 status 체크 - 정상상태 , 기존상태가 시즌 종료 상태, 신규 시즌 상태, 
	/// </summary>
	/// <param name="state"></param>
	public static bool IsNormalState(int state)
	{
		if (state == 1)
		{
			return true;
		}
		else if (state == 0)
		{
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.Calculation"), 100, "", null, null, ()=>{ SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY); } );
		}
		else if (state == 2)
		{
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.NewSeaon"), 100, "", null, null, ()=>{ SceneLoader.Load(StaticData.StaticdataConstants.SCENE_LOBBY); } );
		}
		
		return false;
	}

	// 팀아레나 탈주시 받는 데이터
	private void onGiveUp(string data)
	{
		// The state is reset and saved before the response is checked, so a give-up leaves NONE
		// even when the state is not normal.
		currentState = TeamArenaState.NONE;
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<TeamArenaState>("TeamArenaState", currentState);
		
		TeamArenaStartInfoModel startInfoModel = LitJson.JsonMapper.ToObject<TeamArenaStartInfoModel>(data);
		if (!IsNormalState(startInfoModel.state))
		{
			popupType = TeamArenaPopupType.NONE;
		}
		else
		{
			popupType = TeamArenaPopupType.NONE;
			//팝업 ok를 누르면 나가기
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.GiveupResult"), losePoint) , 20, "", Locale.Locale.Localize("UI.Common.Confirm"), "", () => { 
				SceneLoader.LoadBack();
			});
		}
	}
	
	/// <summary>
	/// Matching에 성공하여 반환받은 상대팀 정보를 바탕으로 Slot을 채우는 method.
	/// </summary>
	/// <param name="data">JsonMapper로 해석하여 자료를 받을 수 있는 형태의 data.</param>
	private void onMatch(string data)
	{
		// Overwrites the previous opponent model before any check, so the refresh count in it
		// changes even in the non-normal branch.
		teamArenaOpponentModel = LitJson.JsonMapper.ToObject<TeamArenaOpponentsModel>(data);
		
		if (!IsNormalState(teamArenaOpponentModel.state))
		{
			popupType = TeamArenaPopupType.NONE;
		}
		else
		{
			// Data를 Setting한다.
			currentState = TeamArenaState.MATCH;
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<TeamArenaState>("TeamArenaState", currentState);
			
			setButtonState(currentState);
			winPoint = teamArenaOpponentModel.winPoint;
			losePoint = teamArenaOpponentModel.losePoint;
			
			SingletonMonoBehaviour<ArenaManager>.Instance.teamArenaOpponentRawData = teamArenaOpponentModel;
			SingletonMonoBehaviour<ArenaManager>.Instance.playerLosePoint = losePoint;
			
			// The opponent pet list is cleared again, and the server's ticket count and cash
			// replace the local values.
			SingletonMonoBehaviour<ArenaManager>.Instance.teamArenaOpponentPetList = new List<SlotData>();
			
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount = teamArenaOpponentModel.teamArenaTicket;
			SingletonMonoBehaviour<AccountManager>.Instance.Cash = teamArenaOpponentModel.cash;
			
			teamArenaInfo.SetRewardData(winPoint);
			teamArenaInfo.UpdateArenaTicket();

			//상대팀 명단 출력
			List<long> petIds = new List<long>();
			petIds.Add(teamArenaOpponentModel.characterPetId1);
			petIds.Add(teamArenaOpponentModel.characterPetId2);
			petIds.Add(teamArenaOpponentModel.characterPetId3);
			// The pet ids are in the same order as teamMembers, so the view can pair member i with
			// pet i.
			opponentTeam.SetData(teamArenaOpponentModel.opponentInfo.teamMembers, teamArenaOpponentModel.petList, petIds);

			// 상대팀 포인트 계산
			long power = 0;
			for (int i=0; i< teamArenaOpponentModel.opponentInfo.teamMembers.Count; ++i)
			{
				power += teamArenaOpponentModel.opponentInfo.teamMembers[i].power;
			}

			// Hands ArenaManager the same list object, so later selection changes are visible
			// there too.
			SingletonMonoBehaviour<ArenaManager>.Instance.teamMate = selectedList;
		}
	}
	
	/// <summary>
	/// Matching에 실패했을 경우 처리하는 method.
	/// </summary>
	/// <param name="error">출력 실패 response의 data</param>
	private bool onMatchError(GeneralErrorModel error)
	{
		// Only the field changes; prefs and buttons are not touched.
		currentState = TeamArenaState.NONE;
		return false;
	}
	
	/// <summary>
	/// Matching 이후에 load 성공 이벤트가 있을 경우 StageManager의 data를 setting한 후, 경기를 Scene을 Load하여 시작하는 함수.
	/// </summary>
	/// <param name="data">The data.</param>
	private void onStart(string data)
	{
		TeamArenaStartInfoModel startInfoModel = LitJson.JsonMapper.ToObject<TeamArenaStartInfoModel>(data);
		
		if (!IsNormalState(startInfoModel.state))
		{
			popupType = TeamArenaPopupType.NONE;
		}
		else
		{
			SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType = StageData.StageType.TEAM_ARENA;
			
			// teamMateInfoList must be assigned before removeMainPetAddTeamArenaPet, which edits
			// it.
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateAll(startInfoModel.updatedCharacterInfo);
			SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent = startInfoModel.opponent;
			SingletonMonoBehaviour<ArenaManager>.Instance.teamMateInfoList = startInfoModel.allyMembers;
			removeMainPetAddTeamArenaPet();

			SingletonMonoBehaviour<ArenaManager>.Instance.playerWinPoint = startInfoModel.winPoint;
			SingletonMonoBehaviour<ArenaManager>.Instance.warLogId = startInfoModel.warLogId;
			SingletonMonoBehaviour<ArenaManager>.Instance.opponentWarLogId = startInfoModel.opponentWarLogId;
			SingletonMonoBehaviour<ArenaManager>.Instance.opponentAccountId = startInfoModel.opponentAccountId;

			// 배틀 내에서 사용하기 위한 임시 데이터.
			saveTeamArenaPower();


			SingletonMonoBehaviour<ArenaManager>.Instance.winPoint = startInfoModel.winPoint;
			SingletonMonoBehaviour<ArenaManager>.Instance.losePoint = startInfoModel.losePoint;
			SingletonMonoBehaviour<ArenaManager>.Instance.opponentWinPoint = startInfoModel.opponentWinPoint;
			SingletonMonoBehaviour<ArenaManager>.Instance.opponentLosePoint = startInfoModel.opponentLosePoint;
			
			// START is saved so the state is restored to START after the scene change.
			currentState = TeamArenaState.START;
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetAccount<TeamArenaState>("TeamArenaState", currentState);
			setButtonState(currentState);

			// Battle counters and the in-stage power info are reset before the arena scene loads.
			SingletonMonoBehaviour<ArenaManager>.Instance.roundForBattleLog = 0;
			SingletonMonoBehaviour<ArenaManager>.Instance.isFirstWin = false;

			SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.inStagePowerInfo = new PlayerManager.PowerInfo();
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Arena/TeamArena");

			// The scene load comes last, after every singleton the battle reads has been filled.
			SceneLoader.Load( StaticData.StaticdataConstants.SCENE_TEAMARENA );
		}
	}
	
	/// <summary>
	/// Start을 하기 직전에 아군과 상대팀의 전투력을 DontDestroyOnLoadManager의 teamArenaPowerDictionary에 저장하는 method.
	/// </summary>
	private void saveTeamArenaPower()
	{
		// Covers three pairs, one own character and one opponent member per index, and adds or
		// overwrites each power. It assumes the selection, the opponent team members and
		// opponentTeam.items all have three entries in the same order.
		for( int i=0; i<3; ++i )
		{
			if (SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.teamArenaPowerDictionary.ContainsKey(selectedList[i].id))
			{
				SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.teamArenaPowerDictionary[selectedList[i].id] = teamSelectController.GetTeamArenaPlayer(selectedList[i].id).power;
			}
			else
			{
				SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.teamArenaPowerDictionary.Add(selectedList[i].id, teamSelectController.GetTeamArenaPlayer(selectedList[i].id).power);
			}

			if (SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.teamArenaPowerDictionary.ContainsKey(SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[i].id))
			{
				SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.teamArenaPowerDictionary[SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[i].id] = opponentTeam.items[i].power;
			}
			else
			{
				SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.teamArenaPowerDictionary.Add(SingletonMonoBehaviour<ArenaManager>.Instance.teamOpponent.teamMembers[i].id, opponentTeam.items[i].power);
			}
		}
	}
	
	/// <summary>
	/// 팀아레나 특수 규칙에 의하여 module에서 pet을 빼고, sprite만 추가하기. 그렇지 않으면 pet owner 관계 등에서 에러가 발생한다.
	/// </summary>
	private void removeMainPetAddTeamArenaPet()
	{
		// For each teammate it drops the first equipment in the PET part, then adds the pet tagged
		// for that teammate from GetAllClonePetList, with its Part set to PET.
		for (int i=0; i<SingletonMonoBehaviour<ArenaManager>.Instance.teamMateInfoList.Count; ++i)
		{
			Equipment eqaupmentdata = SingletonMonoBehaviour<ArenaManager>.Instance.teamMateInfoList[i].equipments.Find(o => o.equipPart == (int)StaticData.ItemData.Equip.PartType.PET);
			if (eqaupmentdata != null)
			{
				SingletonMonoBehaviour<ArenaManager>.Instance.teamMateInfoList[i].equipments.Remove(eqaupmentdata);
			}

			SlotData petData = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllClonePetList().Find(o => o.teamArenaCharacterId == SingletonMonoBehaviour<ArenaManager>.Instance.teamMateInfoList[i].id);
			if (petData != null)
			{
				petData.Part = StaticData.ItemData.Equip.PartType.PET;

				SingletonMonoBehaviour<ArenaManager>.Instance.teamMateInfoList[i].equipments.Add(new Equipment(petData));
			}
		}
	}

	/// <summary>
	/// Start이 실패했을 경우의 처리를 하는 method. 동작이 실행되지 않았기 때문에 다시 Match를 눌러야 한다.
	/// </summary>
	/// <param name="error">The error.</param>
	private bool onStartError(GeneralErrorModel error)
	{
		// Goes back to MATCH so Start can be pressed again. Error code 20032 sends the player to
		// the lobby instead.
		currentState = TeamArenaState.MATCH;
		if (error.ErrorCode == 20032)
		{
			SceneLoader.Load( StaticData.StaticdataConstants.SCENE_LOBBY );
		}
		
		return false;
	}
	
	/// <summary>
	/// 전적보기 UI에서 데이터를 받아오는 함수
	/// </summary>
	/// <param name="data">The data.</param>
	private void onGetWarLog(string data)
	{
		// A parsed log opens the record popup and hides the new-record icon.
		TeamArenaWarLogListModel warLogInfoList = LitJson.JsonMapper.ToObject<TeamArenaWarLogListModel>(data);
		if (warLogInfoList != null)
		{
			teamArenaRecord.gameObject.SetActive(true);
			teamArenaRecord.SetData(warLogInfoList);
			// new 아이콘 off
			iconNewRecord.SetActive(false);
		}
	}
	
	/// <summary>
	/// 전적 보기 UI에서 데이터 받아오기에 실패했을 경우의 처리 함수. 아무런 동작도 실행되지 않는다.
	/// </summary>
	/// <param name="error">The error.</param>
	private bool onGetWarLogError(GeneralErrorModel error)
	{
		// Takes no action and returns false.
		return false;
	}
	
	#region IBackKeyResponse implementation
	/// <summary>
	/// Registers with the back-key stack while enabled.
	/// </summary>
	private void OnEnable()
	{
		PushStack();
	}
	
	private void OnDisable()
	{
		RemoveStack();
	}
	
	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}
	
	public void RemoveStack()
	{
		// Skips removal when the BackKeyManager is no longer initialized.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}
	
	public void BackKeyResponse()
	{
		// The back key acts like the lobby button, so it also leads to the give-up popup once a
		// match is in progress.
		GameObject go = GameObject.Find ("Button_GoLobby");
		OnClickButtonEvent(go);
	}
	#endregion IBackKeyResponse implementation
	
	/// <summary>
	/// Values are saved through SetAccount, so NONE=0, MATCH=1 and START=2 must keep their numbers.
	/// </summary>
	public enum TeamArenaState
	{
		NONE = 0,
		MATCH = 1,
		START = 2
	}
	/// <summary>
	/// Only BUY_TICKET triggers an action in SendPopupOk.
	/// </summary>
	public enum TeamArenaPopupType
	{
		NONE = 0,
		BUY_TICKET = 1,

	}
}
