/*
 * Runs the guild screen. Clicks and popup answers become requests on the current character's guild
 * controller, and the outcomes come back through the public UI_Result methods, which refresh the
 * tabs, lists, info window and the two left buttons. The state these paths share is selectedType
 * (current tab), optionSelectedValue (the sort or recommend option as a digit string),
 * selectedGuildInfo, myGuildInfo, myGuildStatus and popupType. popupType records which popup is
 * open so that SendPopupOk knows what to send. Start registers the tab handlers and asks for the
 * guild status, and UI_ResultMyGuildInfo then picks the page; most successful results ask for that
 * status again.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

/// <summary>
/// 길드 UI를 관리하는 클래스
/// </summary>
public class UIGuildManager : SingletonMonoBehaviour<UIGuildManager>, IBackKeyResponse
{
	#region Button Type Enum
	/// <summary>
	/// Member names must match GameObject names, because OnClickButtonEvent parses the clicked
	/// object's name into this enum and OnSetButtonType renames buttons to these names. For
	/// Option_0 to Option_6, the digit after the underscore becomes optionSelectedValue.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby,
		Button_Help,
		Button_GuildShop,
		Button_GuildTower,
		Button_GuildCreate,
		Button_GuildJoin,
		Button_AutoJoin,
		Button_JoinCancel,
		Button_Search,
		Button_Option,
		Button_BackRecommandList,
		Option_0,
		Option_1,
		Option_2,
		Option_3,
		Option_4,
		Option_5,
		Option_6,
		Button_GuildMemeberSort,
		Button_GuildWar,
		Button_Supply,
	}
	#endregion

	#region  ErrorType Enum	
	/// <summary>
	/// The explicit values are the result codes the handlers compare against. Non-success names are
	/// also matched by name against PopupType, and they form localization keys such as
	/// "UI.Guild.Error.NotFound".
	/// </summary>
	public enum ErrorType
	{
		Success = 0,
		Fail = 1,
		InvalidGuildName = 2,
		DuplicateGuildName = 3,
		AlreadyGuildMemberExist = 4,
		NotEnoughCharacterLevel = 5,
		NotEnoughGold = 6,
		NotFound = 7,
		NotAllow = 8,
		NotEmpty = 9,
		InvalidState = 10,
		GuildMemberAlreadyExist = 11,
		GuildMemberRequest = 12,
		AlreadyCheckedAttendance = 13,
		GuildMemberMax = 14,
		GuildManagerMax = 15
	}
	#endregion

	#region  PopupType Enum	
	/// <summary>
	/// Set just before a popup is shown. SendPopupOk switches on it for the OK answer, and both
	/// answers reset it to None. Members that share a name with an ErrorType member are chosen from
	/// results through Enum.IsDefined and Enum.Parse.
	/// </summary>
	public enum PopupType
	{
		None,
		Error,
		NotEnoughCharacterLevel,
		NotEnoughGold,
		NotEnoughCash,
		CreateGuild,
		CreateGuildCheck,
		RequestJoinCancel,
		NotExistGuildName,
		ChangeGuildMsg,
		DelegatMaster,
		IsNotDuplicateNameCheck,
		UseGuildName,
		DuplicateGuildName,
		InvalidGuildName,
		RequestDestroy,
		RequestLeave,
		GuildMemberAlreadyExist,
		AlreadyGuildMemberExist,
		NotFound,
		NotAllow,
		Fail,
		RequestBan,
		RequestChangeMaster,
		RequestChangeManager,
		RequestChangeMember,
		GuildMemberRequest,
		GuildMemberMax,
		NotAllowManagerBan,
		GuildManagerMax,
	}
	#endregion
	#region  TabMenuType Enum	
	/// <summary>
	/// Start assigns these names to the tabs list by position, so tabs[0] is MyGuild, tabs[1] is
	/// Recommand and tabs[2] is Admin. UI_ResultMyGuildInfo also indexes tabs directly by these
	/// positions.
	/// </summary>
	public enum TabMenuType
	{
		MyGuild,
		Recommand,
		Admin
	}
	#endregion
	#region  TabGuildMsg Enum	
	/// <summary>
	/// Mapped to msgTabs by index in Start: msgTabs[0] is Message and msgTabs[1] is
	/// PromotionMessage.
	/// </summary>
	public enum TabGuildMsgType
	{
		Message,
		PromotionMessage,
	}
	#endregion
	
	/// <summary>
	/// 길드 자동 추천 기본 옵션
	/// </summary>
	private const string defaultRecommendOption = "1";
	
	/// <summary>
	/// 길드 정보 창
	/// </summary>
	public GuildInfoWindow GuildInfoWindow;
	
	/// <summary>
	/// 길드 생성 팝업
	/// </summary>
	public PopupGuildCreate PopupGuildCreate;
	
	/// <summary>
	/// 길드 상세소개 팝업
	/// </summary>
	public PopupGuildMsgChange PopupGuildMsgChange;
	
	/// <summary>
	/// 길드 맴버 관리 팝업
	/// </summary>
	public PopupGuildMemberAdmin PopupGuildMemberAdmin;
	
	/// <summary>
	/// 길드 캐릭터 상세 보기
	/// </summary>
	public PopupCharDetailInfo PopupCharDetailInfo;
	
	/// <summary>
	/// 길드 도움말 팝업
	/// </summary>
	public GameObject helpPopup;
	
	/// <summary>
	/// 길드 리스트
	/// </summary>
	public List<UIToggle> tabs = new List<UIToggle>();
	
	/// <summary>
	/// 길드 메시지 리스트
	/// </summary>
	public List<UIToggle> msgTabs = new List<UIToggle>();
	
	/// <summary>
	/// 오른쪽 버튼 영역 (마스터, 매니저)
	/// </summary>
	public GameObject guildMember;
	
	/// <summary>
	/// 오른쪽 버튼 영역 (추천 길드 정보)
	/// </summary>
	public GameObject guildRecommand;
	
	/// <summary>
	/// 추천길드 검색이 되었을 때 목록으로 돌아가기 버튼
	/// </summary>
	public GameObject button_backRecommandList;
	
	/// <summary>
	/// 왼쪽 버튼1
	/// </summary>
	public GameObject button_0;
	
	/// <summary>
	/// 왼쪽 버튼1 new 마크
	/// </summary>
	public GameObject button_0_New;
	
	/// <summary>
	/// 왼쪽 버튼1 상점 아이콘
	/// </summary>
	public GameObject button_0_Icon_Shop;
	
	/// <summary>
	/// 왼쪽 버튼1 길드 생성 아이콘
	/// </summary>
	public GameObject button_0_Icon_CreateGuild;
	
	/// <summary>
	/// 왼쪽 버튼2
	/// </summary>
	public GameObject button_1;
	
	/// <summary>
	/// 왼쪽 버튼2 잠김 마크
	/// </summary>
	public GameObject button_1_Lock;
	
	/// <summary>
	/// 왼쪽 버튼2 길드 타워 아이콘
	/// </summary>
	public GameObject button_1_Icon_Tower;
	
	/// <summary>
	/// 왼쪽 버튼2 길드 가입 아이콘
	/// </summary>
	public GameObject button_1_Icon_JoinGuild;
	
	/// <summary>
	/// 가이드 옵션 패널 (멤버 정렬, 길드 검색 정렬)
	/// </summary>
	public GameObject optionPanel;
	
	/// <summary>
	/// 길드 검색 인풋
	/// </summary>
	public UIInput inputSearchGuild;
	
	/// <summary>
	/// 길드 상태 창, 길드 member 정보가 표시 된다.
	/// </summary>
	public GuildMemberListController GuildMemberListController;
	
	/// <summary>
	/// 추천(길드상태:UNKNOWN) 및 내 길드(길드상태: ACCEPT) 목록을 표시 컨트롤러 리스트
	/// </summary>
	public GuildListController GuildListController;
	
	/// <summary>
	/// 검색 결과가 담길 길드 리스트
	/// </summary>
	public GuildListContents resultSearchGuild;
	
	/// <summary>
	/// 가입이 완료된 길드 리스트
	/// </summary>
	public GuildListContents acceptedGuild;
	
	/// <summary>
	/// 가입신청 없음 표시
	/// </summary>
	public GameObject notExistRequest;
	
	/// <summary>
	/// 현재 표시 중인 길드 이름
	/// </summary>
	public UILabel labelTitle;
	
	/// <summary>
	/// 길드 생성 레벨
	/// </summary>
	private int createGuildLevel = 30;
	
	/// <summary>
	/// 길드 생성 비용
	/// </summary>
	private int createGuildPrice = 5000000;
	
	/// <summary>
	/// 길드 생성 이름
	/// </summary>
	private string createGuildName = string.Empty;

	/// <summary>
	/// 처음 열렸을 경우 default 값을 읽어오기 위해 true
	/// </summary>
	private bool isSInitRecommandTab = true;
	/// <summary>
	/// 멤버 리스트 명단 정렬 타입 표시
	/// </summary>
	public UILabel labelGuildMemberSort;
	
	/// <summary>
	/// 길드 관리 new 아이콘 마크
	/// </summary>
	public GameObject guildManageNew;
	
	/// <summary>
	/// 멤버 정렬 영역
	/// </summary>
	public GameObject buttonGuildMemberSort;
	
	/// <summary>
	/// 현재 선택된 탭 타입
	/// </summary>
	[HideInInspector]
	public TabMenuType selectedType;
	
	/// <summary>
	/// 현재 선택된 메시지 탭 타입
	/// </summary>
	[HideInInspector]
	public TabGuildMsgType selectedGuildMsgType;
	
	/// <summary>
	/// 길드 서플라이 카운트
	/// </summary>
	public GameObject guildSuppliesCount;
	
	/// <summary>
	/// 도움말 타이틀
	/// </summary>
	public UILabel helpTitle;
	
	/// <summary>
	/// 도움말 설명
	/// </summary>
	public UILabel helpDesc;
	
	/// <summary>
	/// 상세보기 팝업
	/// </summary>
	[HideInInspector]
	public PopupType popupType;
	
	/// <summary>
	/// 메인 컨텐츠가 담길 패널 오브젝트
	/// </summary>
	public GameObject mainContents;
	
	/// <summary>
	/// 상점이 담길 패널 오브젝트
	/// </summary>
	public GameObject shop;

	/// <summary>
	/// 길드 추천 리스트 옵션
	/// </summary>
	public GuildListOptionController guildListOptionController;
	
	/// <summary>
	/// 현재 사용자의 접속 중인 길드의 정보
	/// </summary>
	private Guild myGuildInfo;
	
	/// <summary>
	/// 현재 열람 중인 길드의 정보
	/// </summary>
	private Guild selectedGuildInfo;
	
	/// <summary>
	/// 길드원 데이터
	/// </summary>
	private List<GuildMember> currentGuildMemberList;
	
	/// <summary>
	/// 검색된 길드 데이터
	/// </summary>
	private List<Guild> currentGuildList;

	/// <summary>
	/// 길드 목록 옵션이 바뀌었는지 체크
	/// </summary>
	private bool isOptionChange;
	
	/// <summary>
	/// 길드 옵션 값
	/// </summary>
	[HideInInspector]
	public string optionSelectedValue = "0";
	
	/// <summary>
	/// 길드 옵션 선택되는 디스플레이 리스트
	/// </summary>
	public List<GameObject> optionSelectedList = new List<GameObject>();

	/// <summary>
	/// 메인으로 돌아가기 버튼 사운드 컨트롤러
	/// </summary>
	private UISoundController soundController;
	
	/// <summary>
	/// 길드 시즌 새글 마크
	/// </summary>
	[SerializeField]
	public GameObject newSeasonMark;
	
	/// <summary>
	/// 최초 길드 진입 여부
	/// </summary>
	private bool isStartSearchGuild;
	
	/// <summary>
	/// 관리자, 담당자 여부 체크
	/// </summary>
	[HideInInspector]
	public bool isMaster, isManager;

	/// <summary>
	/// 하루에 획득 가능한 최대 길드 보급품의 양
	/// </summary>
	[HideInInspector]
	public int dailApMax;
	
	/// <summary>
	/// 길드워 버튼
	/// </summary>
	public GameObject buttonGuildWar;
	
	/// <summary>
	/// 메시지 수정 여부
	/// </summary>
	private bool isMessageChange;
	
	/// <summary>
	/// 보급품 팝업
	/// </summary>
	private PopupGuildSupplies popupGuildSupplies;
	
	/// <summary>
	/// 가입 요청 상황을 체크 한 결과
	/// </summary>
	private GuildMember.StatusType myGuildStatus = GuildMember.StatusType.LEAVE;

	/// <summary>
	/// 길드 가입 요청 NEW!
	/// </summary>
	private int _newCount;
	/// <summary>
	/// The setter keeps the new mark on the first left button in step with the count: any positive
	/// value shows it, and zero or below hides it. Other code also hides that mark directly without
	/// changing the count.
	/// </summary>
	public int newCount{
		get{
			return _newCount;
		}
		set{
			_newCount = value;
			if( _newCount > 0 ){
				button_0_New.SetActive(true);
			}else{
				button_0_New.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 버튼 클릭 이벤트 처리
	/// 목록 버튼 클릭
	/// 도움말 버튼 클릭
	/// 상점 버튼 클릭
	/// 길드 타워 버튼 클릭
	/// 길드 생성 버튼 클릭
	/// 길드 가입 버튼 클릭
	/// 길드 자동 가입 버튼 클릭
	/// 길드 가입 취소 버튼 클릭
	/// 길드 찾기 버튼 클릭
	/// 멤버 정렬 열기 버튼 클릭
	/// 추천 길드 목록 돌아가기 버튼 클릭
	/// 옵션 선택
	/// 길드 관리 버튼 클릭
	/// </summary>	
	public void OnClickButtonEvent( GameObject _go )
	{
		// The click sound plays before dispatch. Enum.Parse throws for an object name that is not
		// a ButtonType member, so every button wired here must carry one of those names.
		soundController.Play();
		switch(  (ButtonType)System.Enum.Parse( typeof( ButtonType ), _go.name ) )
		{
		case ButtonType.Button_GoLobby:
			// Button_GoLobby also serves as "back": while the shop panel is open it returns to the
			// main contents and restores the title, and otherwise it leaves the scene.
			// BackKeyResponse routes the device back key here as well.
			if( shop.activeSelf )
			{
				shop.SetActive(false);
				mainContents.SetActive(true);
				labelTitle.text =  Locale.Locale.Localize( "UI.Guild.Title" );
				// The new mark is hidden only when no new items are counted. A positive count
				// keeps it visible after the shop closes.
				if( button_0_New.activeSelf && newCount <= 0){
					button_0_New.SetActive(false);
				}
			}else{
				SceneLoader.LoadBack();	
			}
			break;
		case ButtonType.Button_Help:
			// The help text follows the panel in view: shop help while the shop is open, general
			// guild help otherwise.
			if( shop.activeSelf ){
				helpTitle.text = Locale.Locale.Localize("UI.Help.Guild.Shop.Title");
				helpDesc.text = Locale.Locale.Localize("UI.Help.Guild.Shop.Desc");
			}else{
				helpTitle.text = Locale.Locale.Localize("UI.Help.Guild.Title");
				helpDesc.text = Locale.Locale.Localize("UI.Help.Guild.Desc");
			}
			helpPopup.GetComponent<PopupWindow>().Show();
			break;
		case ButtonType.Button_Search:
			// On empty input the placeholder is restored and a one-button notice is shown, and the
			// method returns without sending a search.
			if( inputSearchGuild.value == string.Empty || string.IsNullOrEmpty(inputSearchGuild.value ) )
			{
				inputSearchGuild.label.text = inputSearchGuild.defaultText;	
				popupType = PopupType.NotExistGuildName;
				Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.InputCreateGuild" ), 20 );
				return;
			}else{
				// The outcome arrives in UI_ResultSearchGuild, which shows the single result card
				// in place of the list.
				PlayerManager.Instance.currentCharacterInfo.guildController.SearchGuild( inputSearchGuild.value );
			}
			break;
		case ButtonType.Button_BackRecommandList:
			// Leaves a search result and shows the recommend list again from the cached
			// currentGuildList. Select(0) must come first, because OnSelectedGuildListContents
			// with Recommand reads the selection from GuildListController.SelectedGuilList and not
			// from its argument.
			button_backRecommandList.SetActive( false );
			resultSearchGuild.gameObject.SetActive( false );
			GuildListController.gameObject.SetActive( true );

			GuildListController.GuildListData = currentGuildList;
			GuildListController.Select(0);
			
			OnSelectedGuildListContents( GuildListContents.GuildListStatusType.Recommand, GuildListController.SelectedGuilList );
			break;
		case ButtonType.Button_Option:
		case ButtonType.Button_GuildMemeberSort:
			// Both buttons open the same panel, and guildListOptionController fills it according
			// to the current tab.
			optionPanel.SetActive(true);
			OnSetOptionPanel();
			break;
		case ButtonType.Option_0:
		case ButtonType.Option_1:
		case ButtonType.Option_2:
		case ButtonType.Option_3:
		case ButtonType.Option_4:
		case ButtonType.Option_5:
		case ButtonType.Option_6:
			// For example, "Option_3".Split('_') gives ["Option", "3"], so optionSelectedValue
			// becomes "3".
			optionSelectedValue = _go.name.Split('_')[1];
			// On the MyGuild tab the value is a sort key, and the member list is re-sorted
			// locally. On any other tab the search card and back button are hidden and the
			// selection is cleared. isOptionChange makes UI_ResultRecommandGuild select the first
			// guild of the new list.
			if( selectedType == TabMenuType.MyGuild )
			{
				OnSetGuildMemberList( optionSelectedValue );
			}
			else
			{
				isOptionChange = true;
				if( resultSearchGuild.gameObject.activeSelf )
				{
					resultSearchGuild.gameObject.SetActive( false );
				}
				if(button_backRecommandList.activeSelf){
					button_backRecommandList.SetActive(false);
				}
				selectedGuildInfo = null;
				// The digit string is turned into the enum by value: "2" is parsed to 2 and cast
				// to GuildRecommandOption.
				PlayerManager.Instance.currentCharacterInfo.guildController.RecommendGuild( (GuildRecommandOption)(int.Parse(optionSelectedValue)));
			}
			OnSelectOption( optionSelectedValue );
			OnCloseOption();
			break;
		case ButtonType.Button_GuildShop:
			// The shop panel replaces the main contents. Button_GoLobby and the back key reverse
			// this.
			shop.SetActive(true);
			mainContents.SetActive(false);
			labelTitle.text =  Locale.Locale.Localize( "UI.Guild.GuildShop" );
			break;
		case ButtonType.Button_GuildTower:
			PlayerManager.Instance.showGuildWar = false;
			SceneLoader.Load( StaticData.StaticdataConstants.SCENE_GUILDTOWER, null, true, false, null );
			break;
		case ButtonType.Button_GuildCreate:
			// Creation is refused while the player has a guild or while the status is ACCEPT or
			// UNKNOWN. UNKNOWN is the status under which UI_ResultMyGuildInfo shows a guild card
			// with a join-cancel button.
			if( myGuildInfo != null || myGuildStatus == GuildMember.StatusType.ACCEPT || myGuildStatus == GuildMember.StatusType.UNKNOWN )
			{
				popupType = PopupType.AlreadyGuildMemberExist;
				Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error.AlreadyGuildMemberExist" ), 20 );
				return;		
			}else if( (int)PlayerManager.Instance.currentCharacterInfo.level < createGuildLevel ){
				popupType = PopupType.NotEnoughCharacterLevel;
				string content = string.Format( Locale.Locale.Localize( "UI.Guild.NotEnoughCharacterLevel" ), createGuildLevel.ToString() );
				Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, content, 20 );
				return;	
			}else{
				// The create popup drives the rest of the flow through OnDuplicateCheckGuildName
				// and then RequestCreateGuild.
				PopupGuildCreate.Init();
				
			}
			break;
		case ButtonType.Button_GuildJoin:
		case ButtonType.Button_AutoJoin:
			// guildId.ToString() is never null or empty here, so only the null check guards against
			// a missing selection.
			if( selectedGuildInfo != null && !string.IsNullOrEmpty( selectedGuildInfo.guildId.ToString() ) )
			{
				// Join and auto-join send the same request. The outcome arrives in
				// UI_ResultJoinGuild.
				PlayerManager.Instance.currentCharacterInfo.guildController.RequestMember( selectedGuildInfo.guildId );					
			}
			break;		
		case ButtonType.Button_JoinCancel:
			
			// Only asks for confirmation. The cancel request is sent from SendPopupOk once
			// RequestJoinCancel is confirmed. selectedGuildInfo is expected to be the requested
			// guild, set by the Accept branch of OnSelectedGuildListContents.
			popupType = PopupType.RequestJoinCancel;
			string content2 = string.Format( Locale.Locale.Localize( "UI.Guild.RequestJoinCancel" ), selectedGuildInfo.guildName );
			Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, content2, 20 );
			break;
		case ButtonType.Button_GuildWar:
			// Stores the current guild war season under the "GuildWar" key before loading the
			// scene. setRewardIcon compares this stored value with the season, so the new-season
			// mark stays off on later entries until the season changes.
			PlayerPrefsManager.Instance.SetInt("GuildWar", PlayerManager.Instance.RewardInfo.stageRewardInfo["GuildWar"].season );
			SceneLoader.Load( StaticData.StaticdataConstants.SCENE_GUILDWAR, null, true, false, null );
			break;
		case ButtonType.Button_Supply:
			// The supplies popup is loaded from Resources on first use only, put under "Root
			// Panel" when that object exists, and cached for later clicks. Scale and position are
			// reset after reparenting, since assigning transform.parent keeps the world transform.
			if (popupGuildSupplies == null){
				GameObject go = Instantiate( Resources.Load( "UI/Panel_GuildWar_Supplies" ) ) as GameObject;
				GameObject obj = GameObject.Find("Root Panel");
				if (obj != null){
					go.transform.parent = obj.transform;
				}
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = new Vector3 (0, 0, 0);
				popupGuildSupplies = go.GetComponent<PopupGuildSupplies>();
			}
			popupGuildSupplies.Show();
			break;
		}
	}
	
	/// <summary>
	/// 길드원 리스트를 길드원 컨텐츠에 셋팅 한다.
	/// </summary>
	/// <param name="_option">Option.</param>
	private void OnSetGuildMemberList( string _option )
	{
		// The option is stored first because CompareSortType reads optionSelectedValue and not a
		// parameter. The controller's member list is copied into tempList, so sorting does not
		// reorder it.
		optionSelectedValue = _option;
		List<GuildMember> tempList = new List<GuildMember>();
		tempList.AddRange( PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMemberList );
		tempList.Sort( CompareSortType );
		// With sort option "0" (by grade), the player's own entry is moved to the front and the
		// rest keep their sorted order. This needs the player's own member to be in the list.
		if( optionSelectedValue == "0" )
		{
			int index = tempList.FindIndex(FindMyGuildMemeber);
			GuildMember me = tempList[index];
			tempList.RemoveAt(index);
			
			List<GuildMember> tempDataList = new List<GuildMember>();
			tempDataList.Add( me );
			tempDataList.AddRange( tempList );
			
			tempList = new List<GuildMember>();
			tempList.AddRange( tempDataList );
		}
		GuildMemberListController.GuildMemberListData = tempList;
				
		// currentGuildMemberList gets its own copy of the displayed order. The ban, accept and
		// decline handlers later remove entries from this list.
		currentGuildMemberList = new List<GuildMember>();
		currentGuildMemberList.AddRange(tempList);
		
	}
	
	/// <summary>
	/// 선택 타입별 길드원 정렬
	/// </summary>
	/// <returns><c>1 or 0 or -1</c>.</returns>
	/// <param name="a">A.</param>
	/// <param name="b">B.</param>
	int CompareSortType( GuildMember a, GuildMember b )
	{
		// Options "0" to "3" compare grade, activityPoint, dailyActivityPoint or lastAccessTime;
		// any other value leaves result at 0.
		int result = 0;
		switch( optionSelectedValue )
		{
		case "0":
			result = a.grade.CompareTo(b.grade);
			break;
		case "1":
			result = a.activityPoint.CompareTo(b.activityPoint);
			break;
		case "2":
			result = a.dailyActivityPoint.CompareTo(b.dailyActivityPoint);
			break;
		case "3":
			result = a.lastAccessTime.CompareTo(b.lastAccessTime);
			break;
		}
		// A non-zero result is inverted, so the order is descending. For example, grades 2 and 0
		// compare positive, the method returns -1, and grade 2 sorts first. Ties and unknown
		// options fall back to lastAccessTime in ascending order, which is not inverted.
		if( result == 0 )
		{
			return a.lastAccessTime.CompareTo(b.lastAccessTime);
		}else{
			if(result < 0){
				return 1;
			}else{
				return -1;	
			}
		}
	}

	/// <summary>
	/// 자신의 정보 uid를 찾는다.
	/// </summary>
	/// <returns><c>true</c>, if guild member was found, <c>false</c> otherwise.</returns>
	/// <param name="me">Me.</param>	
	static bool FindMyGuildMemeber( GuildMember me ){
		// Matches by characterId against the controller's myGuildMember, so that member must be
		// set whenever this predicate runs.
		if( me.characterId ==  PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.characterId) {
			return true;
		}else {
			return false;
		}
	}	

	/// <summary>
	/// Nothing is done here; the screen is set up in Start.
	/// </summary>
	public override void Init(){
	}

	// Use this for initialization
	void Start ()
	{
		// The screen always opens on the main contents with the shop hidden.
		mainContents.SetActive(true);
		shop.SetActive(false);
		
		// Reuses an existing UISoundController when there is one, otherwise adds one, and then
		// points it at the click sound prefab.
		soundController = gameObject.GetComponent<UISoundController>();
		if( soundController == null )
			soundController =  gameObject.AddComponent<UISoundController>();
		soundController.prefabName = "Sound/Prefab/UI/Button_Click";
		
		// index counts only non-null entries. Each tab's Type becomes the enum name at that
		// position, for example "MyGuild", with the title key "UI.Guild.MyGuild". OnSelectTab
		// later parses this Type back.
		int index = 0;
		foreach( UIToggle tab in tabs )
		{
			if( tab != null )
			{
				tab.gameObject.GetComponent<TabButtonController>().Type = System.Enum.GetName(typeof(TabMenuType), index).ToString();
				tab.gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize( "UI.Guild."+System.Enum.GetName(typeof(TabMenuType), index).ToString());
				index++;
				// onChange fires when a toggle turns off as well as on. OnSelectTab filters on
				// UIToggle.current.value.
				EventDelegate.Add( tab.onChange, OnSelectTab );
			}
		}
		
		// Unlike the loop above, i is the list position even when an entry is null. So msgTabs[i]
		// always maps to TabGuildMsgType value i.
		for (int i = 0, imax = msgTabs.Count; i < imax; ++i)
		{
			UIToggle tab = msgTabs[i];
			if( tab != null )
			{
				tab.gameObject.GetComponent<TabButtonController>().Type = System.Enum.GetName(typeof(TabGuildMsgType), i).ToString();
				tab.gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize( "UI.Guild."+System.Enum.GetName(typeof(TabGuildMsgType), i).ToString());
				EventDelegate.Add( tab.onChange, OnSelectMsgTab );
			}
		}
		// The status request is answered in UI_ResultMyGuildInfo, which sets the roles and the
		// page.
		isMaster = false;
		RequestMyGuildInfo();
		// True when the screen is entered with another character's guild to look up. While it is
		// set, UI_ResultRecommandGuild hides the recommend list and OnSetPage skips its automatic
		// selection, until UI_ResultSearchGuild clears it.
		isStartSearchGuild = ( PlayerManager.Instance.moveCharacterGuildInfo == null) ? false : true;
		inputSearchGuild.defaultText = Locale.Locale.Localize( "UI.Guild.InputSearchGuild" );
		inputSearchGuild.value = string.Empty;
		inputSearchGuild.label.text = inputSearchGuild.defaultText;
		// The shop icon starts hidden when there are no new items.
		if( UIGuildManager.Instance.newCount == 0)
			button_0_Icon_Shop.SetActive(false);
		setRewardIcon();
	}
	
	/// <summary>
	/// 메인으로 돌아가기 버튼 눌렀을 때 클릭 소리
	/// </summary>
	public void PlayButtonSound()
	{
		if( soundController != null )
			soundController.Play();
	}
	
	/// <summary>
	/// 현재 가입된 길드 정보 요청
	/// </summary>
	private void RequestMyGuildInfo()
	{
		PlayerManager.Instance.currentCharacterInfo.guildController.GetMyGuildStatus();
	}

	/// <summary>
	/// 내 길드 정보 요청 결과
	/// </summary>
	/// <param name="status">내 길드 상태</param>
	public void UI_ResultMyGuildInfo( GuildMember.StatusType status ){
		// There are three branches: ACCEPT (a member of a guild), ERROR (retry or leave), and
		// every other status, where UNKNOWN shows a pending guild card.
		myGuildStatus = status;
		if( status == GuildMember.StatusType.ACCEPT )
		{
			myGuildInfo = PlayerManager.Instance.currentCharacterInfo.guildController.myGuild;
			
			GuildMember member = PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember;
			// Grade 2 marks the master and grade 1 a manager. A null member is neither.
			isMaster = member == null ? false : member.grade == 2;
			isManager = member == null ? false : member.grade == 1;
			
			// The daily supply cap comes back in UI_ResultOnGetGuildDailyAPInfo.
			PlayerManager.Instance.currentCharacterInfo.guildController.GetGuildDailyAPInfo( myGuildInfo.guildId );
			if( member != null )
			{
				// The guild chat room is joined only when the member record exists.
				MatriXClient.Instance.JoinGuildRoom( myGuildInfo.guildId.ToString() );
			}

			// The MyGuild page is rebuilt only while it is shown, so a refresh on the Admin tab
			// keeps that tab.
			if( selectedType == TabMenuType.MyGuild )
				OnSetPage( selectedType.ToString() );

			OnSelectedGuildListContents(GuildListContents.GuildListStatusType.Accept, myGuildInfo);
			// Outside the Admin tab, the MyGuild tab is turned on and enabled, which can fire
			// OnSelectTab.
			if( selectedType != TabMenuType.Admin ){
				tabs[0].value = true;
				tabs[0].gameObject.GetComponent<UIButton>().isEnabled = true;	
			}
			
			shop.GetComponent<GuildShopManager>().InitializeShop();
			// Only masters and managers fetch pending join requests. The answer, in
			// UI_ResultRequestListGuild, drives the new mark on guild management.
			if (isMaster || isManager)
				PlayerManager.Instance.currentCharacterInfo.guildController.GetRequestList();
		}
		else if( status == GuildMember.StatusType.ERROR ){
			// The retry button asks again for the status and for recommended guilds with the
			// current option. Cancel leaves the scene.
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 600, 300, Locale.Locale.Localize( "UI.PopupNotice.Message.WaitReconnect" ), 105, "", Locale.Locale.Localize( "UI.Common.Retry" ), Locale.Locale.Localize( "UI.Common.Cancel" ), 
		                
 		 delegate()     //ok callback
            {
				RequestMyGuildInfo();
				PlayerManager.Instance.currentCharacterInfo.guildController.RecommendGuild( (GuildRecommandOption)(int.Parse(optionSelectedValue)));
            },
		
		delegate ()     //no or cancel callback
            {
				SceneLoader.LoadBack();
            });
		}else{
			// Not a member: the role flags are cleared, the Recommand tab is turned on and the
			// MyGuild tab is disabled.
			myGuildInfo = null;
			isMaster = false;
			isManager = false;
			tabs[1].value = true;
			tabs[0].gameObject.GetComponent<UIButton>().isEnabled = false;	
			// UNKNOWN: the controller's myGuild is shown in the acceptedGuild card and selected
			// through the Accept path, and the list is deselected. On the Recommand tab this sets
			// the join-cancel button.
			if( status == GuildMember.StatusType.UNKNOWN ){
				acceptedGuild.gameObject.SetActive(true);
				acceptedGuild.SetData( PlayerManager.Instance.currentCharacterInfo.guildController.myGuild );
				OnSelectedGuildListContents(GuildListContents.GuildListStatusType.Accept, PlayerManager.Instance.currentCharacterInfo.guildController.myGuild);
				GuildListController.DeselectAll( );
				
			}else{
				// Any other status hides the accepted card, the search card and the back button,
				// forces the Recommand tab, and selects the first recommended guild when the list
				// has one.
				if(acceptedGuild.gameObject.activeSelf){
					acceptedGuild.gameObject.SetActive(false);	
				}
				if(resultSearchGuild.gameObject.activeSelf){
					resultSearchGuild.gameObject.SetActive(false);	
				}
				if(button_backRecommandList.activeSelf){
					button_backRecommandList.SetActive(false);	
				}
				selectedType = TabMenuType.Recommand;
				if( GuildListController.GuildListData != null && GuildListController.GuildListData.Count > 0){
					GuildListController.Select(0);
					OnSelectedGuildListContents( GuildListContents.GuildListStatusType.Recommand, GuildListController.GuildListData[0] );
				}
			}
		}
		// The Admin tab is visible only to masters and managers.
		tabs[2].gameObject.SetActive( isMaster || isManager );
		// When the screen was opened to look up another character's guild, the Recommand tab is
		// shown and that guild name is searched once. The field is cleared, so later refreshes do
		// not search again.
		if( PlayerManager.Instance.moveCharacterGuildInfo != null )
		{
			tabs[1].value = true;
			PlayerManager.Instance.currentCharacterInfo.guildController.SearchGuild( PlayerManager.Instance.moveCharacterGuildInfo.guildName.ToString() );
			PlayerManager.Instance.moveCharacterGuildInfo = null;
		}
		// Cleared after the page rebuild above, so the next tab switch goes back to the Message
		// tab.
		isMessageChange = false;
	}

	/// <summary>
	/// 길드의 하루 최대 포인트 획득량을 받았을 때
	/// </summary>
	/// <param name="_ap"></param>
	public void UI_ResultOnGetGuildDailyAPInfo( GuildDailyAP _ap )
	{
		// Keeps the daily supply cap from the result in dailApMax.
		dailApMax = _ap.dailyAP;
	}


	/// <summary>
	/// 추천 길들을 가져 왔을 때
	/// </summary>
	/// <param name="errortype">Errortype.</param>
	/// <param name="guildList">Guild list.</param>
	public void UI_ResultRecommandGuild( ErrorType errorType, List<Guild> guildList )
	{
		// Failures are ignored, and the current list stays on screen.
		if( errorType == ErrorType.Success )
		{
			currentGuildList = guildList;

			// The second SetActive decides: the list is shown unless a start-up search is pending,
			// even when the new list is empty.
			GuildListController.gameObject.SetActive( guildList != null && guildList.Count > 0 );
			GuildListController.GuildListData = currentGuildList;
			GuildListController.gameObject.SetActive( (isStartSearchGuild) ? false : true );
			// Selects the first guild when the option has just changed, or when nothing is
			// selected and the player has no guild. For example, after choosing Option_2 on the
			// Recommand tab, the first guild of the new list is selected.
			if( guildList != null && guildList.Count > 0 && ( isOptionChange || ( selectedGuildInfo == null && myGuildInfo == null ) ) ){
				selectedType = TabMenuType.Recommand;
				GuildListController.Select(0);
				OnSelectedGuildListContents(GuildListContents.GuildListStatusType.Recommand, guildList[0]);

			}
			// Closes the option panel and clears the option-change flag in every successful case.
			optionPanel.SetActive(false);
			isOptionChange = false;
		}
	}

	/// <summary>
	/// 길드신청 리스트 요청 결과
	/// </summary>
	/// <param name="errorType"></param>
	/// <param name="guildMemberList"></param>
	public void UI_ResultRequestListGuild( ErrorType errorType, List<GuildMember> guildMemberList )
	{
		if( errorType == ErrorType.Success )
		{
			// Runs only while the mark is off and there are applicants. The mark turns on when any
			// applicant's name is not yet in the GuildMember new list. guildMemberList must not be
			// null here.
			if(!guildManageNew.activeSelf && guildMemberList.Count > 0){
				bool isNew = false;
				foreach(GuildMember member in guildMemberList){
					if(!UINewListManager.Instance.Exist(UINewListManager.GuildMember, member.name)){
						isNew = true;
						break;
					}
				}
				if(isNew)
					guildManageNew.SetActive(true);
			}
			if( selectedType == TabMenuType.Admin )
			{
				currentGuildMemberList = guildMemberList;	
				GuildMemberListController.gameObject.SetActive( ( guildMemberList.Count > 0 ) ? true : false );
				GuildMemberListController.GuildMemberListData = currentGuildMemberList;
                notExistRequest.SetActive((guildMemberList.Count < 1));
				if( guildManageNew.activeSelf )
				{
					UINewListManager.Instance.ClearNewList( UINewListManager.GuildMember );
					UINewListManager.Instance.AddItem<GuildMember>( UINewListManager.GuildMember, currentGuildMemberList, m => m.name );
				}
				guildManageNew.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// 탭 클릭
	/// </summary>
	private void OnSelectTab()
	{
		// Only the toggle that turned on is handled; the event from the one turning off is
		// ignored.
		if (UIToggle.current.value)
		{
			string _selectedTabType = UIToggle.current.GetComponent<TabButtonController>().Type;
			OnSetPage( _selectedTabType );
		}
	}

	/// <summary>
	/// 옵션 초기화
	/// </summary>
	private void resetOptionSelectedValue()
	{
		// Recommand starts at defaultRecommendOption ("1"). Other tabs start at "0", which sorts
		// members by grade with the player first.
		if( selectedType == TabMenuType.Recommand )
		{
			optionSelectedValue = defaultRecommendOption;	
		}else{
			optionSelectedValue = "0";
		}
	}
	
	/// <summary>
	/// 선택된 탭에 맞게 페이지 셋팅
	/// </summary>
	/// <param name="_selectedTabType">선택된 탭 타입</param>
	private void OnSetPage( string _selectedTabType )
	{
		// Enum.Parse throws for a string that is not a TabMenuType name. Callers pass a tab's Type
		// or selectedType.ToString().
		selectedType = (TabMenuType)System.Enum.Parse( typeof( TabMenuType ), _selectedTabType );
		bool isRecommand = selectedType == TabMenuType.Recommand;
		guildMember.SetActive( !isRecommand );
		guildRecommand.SetActive( isRecommand );
		button_1_Lock.SetActive( !isRecommand );
		// All four button icons are hidden here. OnSetButtonType then turns on only those for the
		// button types chosen below.
		button_0_Icon_Shop.SetActive(false);
		button_1_Icon_Tower.SetActive(false);
		button_0_Icon_CreateGuild.SetActive(false);
		button_1_Icon_JoinGuild.SetActive(false);
		GuildMemberListController.GuildMemberListData = null;
		// Every page change resets the option, so a chosen sort or recommend option does not
		// survive a tab switch.
		resetOptionSelectedValue();
		OnSelectOption( optionSelectedValue );
		guildSuppliesCount.SetActive( selectedType != TabMenuType.Recommand );
		switch( selectedType )
		{
		case TabMenuType.MyGuild:
		case TabMenuType.Admin:
			OnSetButtonType( button_0, ButtonType.Button_GuildShop, true );
			// The tower button is enabled and unlocked only when the player has a guild.
			OnSetButtonType( button_1, ButtonType.Button_GuildTower, myGuildInfo != null );
			button_1_Lock.SetActive( myGuildInfo == null );
			OnSetGuildMemberListController();
			if( myGuildInfo != null )
			{
				GuildInfoWindow.OnSetGuildInfoWindow( selectedType, myGuildInfo );
			}
			notExistRequest.SetActive(false);
			if( selectedType == TabMenuType.MyGuild )
			{
				OnSetGuildMemberList( optionSelectedValue );
			}
			else if( selectedType == TabMenuType.Admin )
			{
				// Admin: the local list is cleared and the applicants are requested.
				// UI_ResultRequestListGuild fills the list.
				currentGuildMemberList = null;
				PlayerManager.Instance.currentCharacterInfo.guildController.GetRequestList();
				guildManageNew.SetActive(false);
			}
			buttonGuildWar.SetActive(true);
			break;
		case TabMenuType.Recommand:
			// Only the first visit to the Recommand tab requests recommendations. Later visits
			// reuse the list already received.
			if( isSInitRecommandTab )
			{
				optionSelectedValue = defaultRecommendOption;
				PlayerManager.Instance.currentCharacterInfo.guildController.RecommendGuild( (GuildRecommandOption)(int.Parse(optionSelectedValue)));
				OnSelectOption( optionSelectedValue );
				isSInitRecommandTab = false;
			}
			notExistRequest.SetActive(false);
			OnSetButtonType( button_0, ButtonType.Button_GuildCreate, true );
			OnSetButtonType( button_1, ButtonType.Button_GuildJoin, true );
			// Unless a start-up search is pending, the selection is restored. When neither card is
			// shown, the list is used: its first entry if nothing is selected, otherwise the kept
			// selectedGuildInfo. Next comes the search card, then the accepted card.
			if( !isStartSearchGuild )
			{
				if( !acceptedGuild.gameObject.activeSelf && !resultSearchGuild.gameObject.activeSelf && GuildListController.GuildListData != null )
				{
					if( selectedGuildInfo == null && GuildListController.GuildListData.Count > 0 )
					{
						GuildListController.Select(0);
						OnSelectedGuildListContents( GuildListContents.GuildListStatusType.Recommand, GuildListController.GuildListData[0] );
					}else{
						OnSelectedGuildListContents( GuildListContents.GuildListStatusType.Recommand, selectedGuildInfo );
					}
				}else if( resultSearchGuild.gameObject.activeSelf )
				{
					OnSelectedGuildListContents( GuildListContents.GuildListStatusType.Search, resultSearchGuild.info );
				}else if( acceptedGuild.gameObject.activeSelf )
				{
					OnSelectedGuildListContents( GuildListContents.GuildListStatusType.Accept, acceptedGuild.info );
				}
			}
			buttonGuildWar.SetActive(false);
			break;
		}
		// The Recommand tab shows the promotion message and disables the Message tab. Other tabs
		// switch to Message unless a message edit is in progress, so the tab being edited stays
		// open.
		if( isRecommand )
		{
			msgTabs[1].value = true;
			selectedGuildMsgType = TabGuildMsgType.PromotionMessage;
		}else if( !isMessageChange )
		{
			msgTabs[0].value = true;
			selectedGuildMsgType = TabGuildMsgType.Message;
		}
		msgTabs[0].enabled = !isRecommand;
		msgTabs[0].gameObject.GetComponent<TabButtonController>().OnSetActiveTab( msgTabs[0].value );
		msgTabs[1].gameObject.GetComponent<TabButtonController>().OnSetActiveTab( msgTabs[1].value );
		GuildInfoWindow.SetGuildMsg();
	}
	
	/// <summary>
	/// 탭 타입별 길드원 리스트 위치 및 영역 셋팅
	/// </summary>
	private void OnSetGuildMemberListController()
	{
		// The MyGuild list sits lower (-100) and has a shorter clip height (440) than Admin (-70,
		// 490), leaving room for the sort button, which is shown only on MyGuild.
		GuildMemberListController.gameObject.transform.localPosition = new Vector3( -242f, ( selectedType == TabMenuType.MyGuild ) ? -100f : -70f, 0f );
		GuildMemberListController.gameObject.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		GuildMemberListController.gameObject.GetComponent<UIPanel>().clipRange = new Vector4( 1f, -35f, 490f, ( selectedType == TabMenuType.MyGuild ) ? 440f : 490f );
		buttonGuildMemberSort.SetActive( selectedType == TabMenuType.MyGuild );
	}
	
	/// <summary>
	/// 하단 버튼 타입 셋팅
	/// </summary>
	/// <param name="_button">우측 하단버튼</param>
	/// <param name="_type">타입</param>
	/// <param name="_isEnable">사용 가능 여부 (recommand : true, myguild : false)</param>
	private void OnSetButtonType(GameObject _button, ButtonType _type, bool _isEnable )
	{
		// Renaming the object changes what the button does, because OnClickButtonEvent dispatches
		// on the name. The same two left buttons thus serve as Shop or Create, and as Tower, Join,
		// AutoJoin or JoinCancel.
		_button.name = _type.ToString();
		_button.GetComponent<UIButton>().isEnabled = _isEnable;
		
		
		// The label key is built from the part after the first underscore. Button_GuildShop splits
		// into ["Button", "GuildShop"], giving "UI.Guild.GuildShop". The key is prefixed with a
		// color tag chosen by the enabled state.
		string[] splitType = _type.ToString().Split('_');
		string lableColor = (_button.GetComponent<UIButton>().isEnabled == true ) ? "[fff779]" : "[d4d4d4]";
		Color effectColor =  (_button.GetComponent<UIButton>().isEnabled) ? new Color( 0.243137255f, 0.0431372549f, 0.0431372549f, 1) : new Color(0f, 0f, 0f, 1f);
		UILabel buttonLabel = _button.GetComponentInChildren<UILabel>();
		
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(lableColor);
		sb.Append(Locale.Locale.Localize( "UI.Guild."+splitType[1] ));
		sb.AppendLine();
		buttonLabel.text = sb.ToString();
		buttonLabel.effectColor = effectColor;
		UISprite[] icons = _button.GetComponentsInChildren<UISprite>();
		foreach( UISprite icon in icons )
		{
			// Only child sprites named "Icon_Lock" are touched. They show while the button is
			// disabled.
			if( icon.name == "Icon_Lock" ){
				icon.gameObject.SetActive( _button.GetComponent<UIButton>().isEnabled == false );
			}
		}
		// The shop shows the new mark only when it is enabled and newCount is positive. Tower
		// leaves the mark unchanged, and every other type hides it.
		switch( _type )
		{
		case ButtonType.Button_GuildShop:
			button_0_Icon_Shop.SetActive(true);
			if( _button.GetComponent<UIButton>().isEnabled && newCount > 0 ){
				button_0_New.SetActive(true);
			}
			break;
		case ButtonType.Button_GuildTower:
			button_1_Icon_Tower.SetActive(true);
			break;
		case ButtonType.Button_GuildCreate:
			button_0_Icon_CreateGuild.SetActive(true);
			button_0_New.SetActive(false);
			break;
		case ButtonType.Button_GuildJoin:
			button_1_Icon_JoinGuild.SetActive(true);
			button_0_New.SetActive(false);
			break;
		default:
			button_0_New.SetActive(false);
			break;	
		}
	}
	
	/// <summary>
	/// 선택된 길드
	/// </summary>
	/// <param name="_status">가입 상태</param>
	/// <param name="_info">길드정보 & 길드 상태</param>
	public void OnSelectedGuildListContents( GuildListContents.GuildListStatusType _status, Guild _info )
	{
		// The selection source depends on _status: the list controller's current selection for
		// Recommand, and the card's info for Search and Accept. The _info argument is not read.
		if( _status == GuildListContents.GuildListStatusType.Recommand  )
		{
			acceptedGuild.IsSelected = false;
			resultSearchGuild.IsSelected = false;
			selectedGuildInfo = GuildListController.SelectedGuilList;
		}else if( _status == GuildListContents.GuildListStatusType.Search )
		{
			acceptedGuild.IsSelected = false;
			resultSearchGuild.IsSelected = true;
			GuildListController.DeselectAll( );
			selectedGuildInfo = resultSearchGuild.info;
			
		}else if( _status == GuildListContents.GuildListStatusType.Accept )
		{
			if( selectedType == TabMenuType.Recommand )
			{
				acceptedGuild.IsSelected = true;
			}
			resultSearchGuild.IsSelected = false;
			GuildListController.DeselectAll( );
			selectedGuildInfo = acceptedGuild.info;
		}
		// Only the Recommand tab updates the info window and the join buttons here; the own-guild
		// tabs are set up in OnSetPage.
		if( selectedType == TabMenuType.Recommand )
		{
			GuildInfoWindow.OnSetGuildInfoWindow( selectedType, selectedGuildInfo );
			if( _status == GuildListContents.GuildListStatusType.Accept )
			{
				// Accept here means the pending request shown in the accepted card, so the button
				// offers to cancel it.
				OnSetButtonType( button_1, ButtonType.Button_JoinCancel, true );	
			}else
			{
				// With nothing selected, the method returns and the button keeps its last type.
				if( selectedGuildInfo == null)
				{
					return;
				}
				// Guilds with autoAccept get the AutoJoin label. Both labels send the same
				// RequestMember call.
				if( selectedGuildInfo.autoAccept )
				{
					OnSetButtonType( button_1, ButtonType.Button_AutoJoin, true );
				}else{
					OnSetButtonType( button_1, ButtonType.Button_GuildJoin, true );
				}
			}
		}
	}
	
	/// <summary>
	/// 길드검색 결과
	/// </summary>
	/// <param name="errortype">Errortype.</param>
	/// <param name="guildList">Guild list.</param>
	public void UI_ResultSearchGuild( ErrorType errorType, Guild guild )
	{
		if( errorType == ErrorType.Success ) 
		{
			
			// A found guild replaces the list with a single result card and a back button, and
			// becomes the selection.
			resultSearchGuild.gameObject.SetActive(true);
			resultSearchGuild.SetData( guild );
			
			button_backRecommandList.SetActive( true );
			GuildListController.gameObject.SetActive( false );
			
			OnSelectedGuildListContents( GuildListContents.GuildListStatusType.Search, guild );
			isStartSearchGuild = false;
		}else{
			// The error's name is parsed as a PopupType member when PopupType has it; other
			// errors use Error.
			popupType = System.Enum.IsDefined( typeof( PopupType ), errorType.ToString() ) ? (PopupType)System.Enum.Parse( typeof( PopupType ), errorType.ToString() ) : PopupType.Error;
			// The localization key uses the error name, for example "UI.Guild.Error.NotFound".
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error."+errorType.ToString() ), 20 );
			// If the start-up lookup fails, the list is shown again. The Recommand page is rebuilt
			// so that the normal selection happens.
			if( isStartSearchGuild )
			{
				isStartSearchGuild = false;
				GuildListController.gameObject.SetActive( true );
				if( selectedType == TabMenuType.Recommand )
					OnSetPage( selectedType.ToString() );
			}
		}
		// The search input is reset after both success and failure.
		inputSearchGuild.defaultText = Locale.Locale.Localize( "UI.Guild.InputSearchGuild" );
		inputSearchGuild.value = string.Empty;
		inputSearchGuild.label.text = inputSearchGuild.defaultText;
		
	}
	
	/// <summary>
	/// 길드 가입 결과
	/// </summary>
	/// <param name="errortype">Errortype.</param>
	/// <param name="guildMember">Guild member.</param>
	public void UI_ResultJoinGuild( ErrorType errorType, GuildMember guildMember )
	{
		if( errorType == ErrorType.Success )
		{
			// Success refreshes the guild status, and UI_ResultMyGuildInfo redraws the page.
			RequestMyGuildInfo();
		}else{
			// For example, ErrorType.GuildMemberMax becomes PopupType.GuildMemberMax, and
			// ErrorType.InvalidState, which has no PopupType member, becomes Error.
			// ErrorType.NotEnoughGold becomes PopupType.NotEnoughGold, whose OK in SendPopupOk
			// opens the gold shop list.
			popupType = System.Enum.IsDefined( typeof( PopupType ), errorType.ToString() ) ? (PopupType)System.Enum.Parse( typeof( PopupType ), errorType.ToString() ) : PopupType.Error;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error."+errorType.ToString() ), 20 );
		}
	}

	/// <summary>
	/// 길드 가입 취소 요청 결과
	/// </summary>
	/// <param name="errorType"></param>
	public void UI_ResultJoinGuildCancel( ErrorType errorType)
	{
		// The status is refreshed whatever the result, so the page reflects the server state.
		RequestMyGuildInfo();
	}
	
	/// <summary>
	/// 길드 옵션 패널 버튼 생성
	/// </summary>
	private void OnSetOptionPanel()
	{
		guildListOptionController.SetOptionPanel( selectedType );
	}
	/// <summary>
	/// 선택된 옵션 그래픽 처리
	/// </summary>
	/// <param name="_value">Option</param>
	private void OnSelectOption( string _value )
	{
		// The sort label is shown only on MyGuild. Its key is built from the value, for example
		// "UI.Guild.SortType_1".
		labelGuildMemberSort.text = ( selectedType == TabMenuType.MyGuild ) ? Locale.Locale.Localize( "UI.Guild.SortType_"+_value ) : string.Empty;
		foreach( GameObject optionDisplay in optionSelectedList )
		{
			// Each display object's name needs at least three underscore-separated parts. The
			// third is the option number, and only the object whose number equals _value stays
			// visible.
			string optionNumber = optionDisplay.name.Split('_')[2];
			optionDisplay.SetActive(optionNumber == _value);
		}
		OnCloseOption();
	}
	
	
	/// <summary>
	/// 길드 선택 닫기
	/// </summary>
	public void OnCloseOption()
	{
		optionPanel.SetActive(false);
	}
	
	/// <summary>
	/// 길드명 체크
	/// </summary>
	/// <param name="_value"></param>
	public void OnDuplicateCheckGuildName( string _value )
	{
		// The name is stored so that the success popup and a later creation can use it.
		createGuildName = _value;
		PlayerManager.Instance.currentCharacterInfo.guildController.CheckDuplicateNameGuild( _value );
	}
	
	
	/// <summary>
	/// 길드명 체크 반환
	/// </summary>
	/// <param name="errorType"></param>
	public void UI_ResultDuplicateCheckGuildName( ErrorType errorType )
	{
		if( errorType == ErrorType.Success )
		{
			popupType = PopupType.UseGuildName;
			// The success text comes from a character-creation key with the checked name filled
			// in, and the create popup is told the check passed.
			string content = string.Format( Locale.Locale.Localize( "UI.Hall.CharacterCreate.ErroType.Success" ), createGuildName );
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, content, 20 );
			PopupGuildCreate.OnDuplicateCheckOk();
		}else{
			popupType = System.Enum.IsDefined( typeof( PopupType ), errorType.ToString() ) ? (PopupType)System.Enum.Parse( typeof( PopupType ), errorType.ToString() ) : PopupType.Error;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error."+errorType.ToString() ), 20 );
			// On failure the error popup is shown and the create popup is cleared.
			PopupGuildCreate.OnClear();
		}
	}
	
	/// <summary>
	/// 길드 생성 확인 
	/// </summary>
	/// <param name="_value"></param>
	public void RequestCreateGuild( string _value )
	{
		// Gold is cast to int and compared with createGuildPrice (5,000,000). With 4,999,999 gold
		// the NotEnoughGold popup opens, and its OK leads to the gold shop list. Otherwise a
		// confirmation shows the name and the formatted cost.
		if( createGuildPrice > (int)PlayerManager.Instance.currentCharacterInfo.gold )
		{
			popupType = PopupType.NotEnoughGold;
			Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.SelectStage.NotEnoughRequestGold" ), 20 );
		}else{
			createGuildName = _value;
			popupType = PopupType.CreateGuildCheck;
			string costValue = string.Format( Locale.Locale.Localize( "UI.Shop.GoldValue" ), createGuildPrice.ToString() );
			string content = string.Format( Locale.Locale.Localize( "UI.Guild.CreateGuildCheck" ), createGuildName, costValue );
			Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, content, 20 );
		}
	}
	
	/// <summary>
	/// 길드 생성 요청
	/// </summary>
	public void CreateGuild()
	{
		// Sends the name stored by the last RequestCreateGuild. SendPopupOk reaches this after the
		// CreateGuildCheck confirmation.
		PlayerManager.Instance.currentCharacterInfo.guildController.CreateGuild( createGuildName );
	}
	/// <summary>
	/// 길드 생성 결과
	/// </summary>
	/// <param name="errortype"></param>
	/// <param name="guild"></param>
	public void UI_ResultCreateGuild( ErrorType errorType, Guild guild )
	{
		if( errorType == ErrorType.Success )
		{
			// On success the confirmation shows the stored name, and the status refresh redraws
			// the screen.
			popupType = PopupType.CreateGuild;
			string content = string.Format( Locale.Locale.Localize( "UI.Guild.CreateGuild" ), createGuildName );
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, content, 20 );
			RequestMyGuildInfo();
		}else{
			popupType = System.Enum.IsDefined( typeof( PopupType ), errorType.ToString() ) ? (PopupType)System.Enum.Parse( typeof( PopupType ), errorType.ToString() ) : PopupType.Error;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error."+errorType.ToString() ), 20 );
			PopupGuildCreate.OnClear();
		}
	}
	
	/// <summary>
	/// 길드 탈퇴 요청
	/// </summary>
	public void RequestLeaveGuild( bool _isAuto )
	{
		// A master who is the only member (fewer than 2 in the list) is asked to disband. A master
		// with other members only gets a one-button notice to delegate first. Everyone else gets a
		// leave confirmation whose text depends on _isAuto.
		if( isMaster && PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMemberList.Count < 2 )
		{
			popupType = PopupType.RequestDestroy;
			Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.RequestDestroy" ), 20 );
		}else if( isMaster ){
			popupType = PopupType.DelegatMaster;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.DelegatMaster" ), 20 );
		}else{
			popupType = PopupType.RequestLeave;
			string content = ( _isAuto ) ? Locale.Locale.Localize( "UI.Guild.RequestLeaveAutoOn" ) :  Locale.Locale.Localize( "UI.Guild.RequestLeaveAutoOff" );
			
			Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, content, 20 );
		}
	}
	
	/// <summary>
	/// 길드 탈퇴 결과
	/// </summary>
	/// <param name="errortype"></param>
	public void UI_ResultLeaveGuild( ErrorType errorType )
	{
		if( errorType == ErrorType.Success )
		{
			// Leaving clears the guild shop, its new list and the new mark, refreshes the status,
			// and leaves the guild chat room.
			button_0_New.SetActive(false);
			shop.GetComponent<GuildShopManager>().ClearShop();
			RequestMyGuildInfo();
			UINewListManager.Instance.ClearNewList(UINewListManager.GuildShop);
			button_0_New.SetActive(false);
			MatriXClient.Instance.LeaveGuildRoom();
		}else{
			popupType = PopupType.Fail;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error.Fail" ), 20 );
				
		}
	}
	
	/// <summary>
	/// 길드 해체 결과
	/// </summary>
	/// <param name="errortype"></param>
	public void UI_ResultDestroyGuild( ErrorType errorType )
	{
		if( errorType == ErrorType.Success )
		{
			shop.GetComponent<GuildShopManager>().ClearShop();
			UINewListManager.Instance.ClearNewList(UINewListManager.GuildShop);
			RequestMyGuildInfo();
			// Disbanding destroys the guild chat room and then leaves it, after clearing the shop
			// and refreshing the status.
			MatriXClient.Instance.DestroyGuildRoom();
			button_0_New.SetActive(false);
			MatriXClient.Instance.LeaveGuildRoom();
		}else{
			popupType = PopupType.Fail;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error.Fail" ), 20 );
				
		}
	}
	
	/// <summary>
	/// 길드 자동가입 응락 / 거절 타입 변경
	/// </summary>
	/// <param name="_isAutoJoin"></param>
	public void CheckAutoJoin( bool _isAutoJoin )
	{
		// The setting is always sent. The local copy of myGuildInfo is updated only when the
		// player is the master.
		PlayerManager.Instance.currentCharacterInfo.guildController.SetAutoAccept( _isAutoJoin );
		if(myGuildInfo != null && isMaster){
			myGuildInfo.autoAccept = _isAutoJoin;
		}
	}
	
	/// <summary>
	/// 길드 메시지 선택
	/// </summary>
	private void OnSelectMsgTab()
	{
		// Only the message tab that turned on is handled. Its Type string is parsed back into
		// TabGuildMsgType.
		if (UIToggle.current.value)
		{
			string msgTabType = UIToggle.current.GetComponent<TabButtonController>().Type;
			selectedGuildMsgType = (TabGuildMsgType)System.Enum.Parse( typeof(TabGuildMsgType), msgTabType );
			GuildInfoWindow.SetGuildMsg();
		}
	}
	
	/// <summary>
	/// 메시지 수정 팝업 보기
	/// </summary>
	/// <param name="_msg"></param>
	public void ShowPopupChangeGuildMsg( string _msg )
	{
		PopupGuildMsgChange.Init( _msg );
	}
	
	/// <summary>
	/// 길드 메시지 변경
	/// </summary>
	/// <param name="_value"></param>
	public void ChangeGuildMsg( string _value )
	{
		// The flag keeps the current message tab through the refresh that follows a successful
		// change. UI_ResultMyGuildInfo calls OnSetPage while the flag is still set, then clears
		// it.
		isMessageChange = true;
		if( selectedGuildMsgType == TabGuildMsgType.Message )
		{
			// The selected message tab decides which message is sent, so the tab must not change
			// while the edit popup is open.
			PlayerManager.Instance.currentCharacterInfo.guildController.ChangeGuildMessage( _value );	
		}else if( selectedGuildMsgType == TabGuildMsgType.PromotionMessage )
		{
			PlayerManager.Instance.currentCharacterInfo.guildController.ChangeGuildMessagePromo( _value );
		}
	}
	
	/// <summary>
	/// 길드 메시지 변경 결과
	/// </summary>
	/// <param name="errortype"></param>
	/// <param name="_guild"></param>
	public void UI_ResultChangeGuildMsg( ErrorType errortype, Guild _guild )
	{
		// Failures are ignored, and the old message stays on screen.
		if( errortype ==  ErrorType.Success  )
		{
			RequestMyGuildInfo();
		}
	}
	
	/// <summary>
	/// 길드 멤버 관리 팝업 보기
	/// </summary>
	public void ShowPopupGuildMemberAdmin()
	{
		// Opens the admin popup for the member currently selected in the member list.
		PopupGuildMemberAdmin.Init( GuildMemberListController.SelectedGuildMember );
	}

	/// <summary>
	/// 출석체크 창
	/// </summary>
	public void CheckGuildAttend()
	{
		PlayerManager.Instance.currentCharacterInfo.guildController.AttendMember();
	}
	
	/// <summary>
	/// 출석체크 결과
	/// </summary>
	/// <param name="errortype"></param>
	public void UI_CheckGuildAttendResult( ErrorType errorType )
	{
		// The attendance result is passed to the member list before the popup or the refresh.
		GuildMemberListController.OnChageAttendCheck( errorType == ErrorType.Success );
		if( errorType != ErrorType.Success )
		{
			popupType = PopupType.Fail;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error.Fail" ), 20 );
		}else{
			RequestMyGuildInfo();
		}
	}
	
	/// <summary>
	/// 출석체크 보상 값을 받았을 때
	/// </summary>
	/// <param name="_value"></param>
	public void UI_ShowSystemMessage( int _value ){
		// A zero or negative reward shows no message.
		if( _value <= 0 )
			return;
		string content = string.Format( Locale.Locale.Localize( "UI.Guild.CheckAttendMessage" ), _value.ToString() );
		UISystemMessage.UI_OnSetMessage( "Root Panel", content );
	}
	
	/// <summary>
	/// 마스터 변경 요청
	/// </summary>
	public void RequestChangeMaster(  )
	{
		// Uses the absolute number of days since the selected member's last access. For example,
		// 20 days blocks the transfer with an error; 3 days leads to a confirmation, and its OK
		// sends ChangeMasterMember from SendPopupOk.
		System.TimeSpan elapseTime = TimeUtil.GetPeriod(GuildMemberListController.SelectedGuildMember.lastAccessTime);	
		if( Mathf.Abs(elapseTime.Days) >= 14)
		{
			popupType = PopupType.Error;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 520, 300, Locale.Locale.Localize( "UI.Guild.Error.CannotChangeMaster" ), 20 );
			return;
		}
		
		popupType = PopupType.RequestChangeMaster;
		string content = string.Format( Locale.Locale.Localize( "UI.Guild.RequestChangeMaster" ), GuildMemberListController.SelectedGuildMember.name.ToString() );
		Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, content, 20 );
	}
	
	/// <summary>
	/// 마스터 변경 요청
	/// </summary>
	/// <param name="errorType"></param>
	public void UI_ResultChangeMaster( ErrorType errorType )
	{
		if( errorType == ErrorType.Success )
		{
			RequestMyGuildInfo();
		}else{
			popupType = System.Enum.IsDefined( typeof( PopupType ), errorType.ToString() ) ? (PopupType)System.Enum.Parse( typeof( PopupType ), errorType.ToString() ) : PopupType.Error;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error."+errorType.ToString() ), 20 );
		}
	}
	
	/// <summary>
	/// 담당자 임명
	/// </summary>
	public void RequestChangeManager(  )
	{
		popupType = PopupType.RequestChangeManager;
		string content = string.Format( Locale.Locale.Localize( "UI.Guild.RequestChangeManager" ), GuildMemberListController.SelectedGuildMember.name.ToString() );
		Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, content, 20 );
	}
	
	/// <summary>
	/// 담당자 임명 요청
	/// </summary>
	/// <param name="errorType"></param>
	public void UI_RequestChangeManager( ErrorType errorType )
	{
		if( errorType == ErrorType.Success )
		{
			RequestMyGuildInfo();
		}else{
			popupType = System.Enum.IsDefined( typeof( PopupType ), errorType.ToString() ) ? (PopupType)System.Enum.Parse( typeof( PopupType ), errorType.ToString() ) : PopupType.Error;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error."+errorType.ToString() ), 20 );
		}
	}
	
	/// <summary>
	/// 길드원 권한 변경
	/// botton 에 넘어 오는 값에 따라 권한 변경
	/// </summary>
	/// <param name="_authority"></param>
	public void OnChangeGuildManagerAuthority( int _authority )
	{
		// Acts only when the selected member has grade 1 (a manager). It sends SetManager with
		// true and the given authority value.
		if( GuildMemberListController.SelectedGuildMember.grade != 1 ) return;
		PlayerManager.Instance.currentCharacterInfo.guildController.SetManager( GuildMemberListController.SelectedGuildMember.characterId, true, _authority );
	}
	
	/// <summary>
	/// 담당자 권한 해제 요청
	/// </summary>
	public void RequestChangeMember(  )
	{
		popupType = PopupType.RequestChangeMember;
		string content = string.Format( Locale.Locale.Localize( "UI.Guild.RequestChangeMemeber" ), GuildMemberListController.SelectedGuildMember.name.ToString() );
		Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, content, 20 );
	}
	
	/// <summary>
	/// 담당자 권한 해제 요청
	/// </summary>
	/// <param name="errorType"></param>
	public void UI_RequestChangeMember( ErrorType errorType )
	{
		if( errorType == ErrorType.Success )
		{
			RequestMyGuildInfo();
		}else{
			popupType = System.Enum.IsDefined( typeof( PopupType ), errorType.ToString() ) ? (PopupType)System.Enum.Parse( typeof( PopupType ), errorType.ToString() ) : PopupType.Error;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error."+errorType.ToString() ), 20 );
		}
	}
	
	/// <summary>
	/// 추방 요청
	/// </summary>
	public void RequestBanCheck(  )
	{
		// Members with grade 1 cannot be banned from here. Anyone else gets a confirmation, and
		// its OK sends BanMember from SendPopupOk.
		if( GuildMemberListController.SelectedGuildMember.grade == 1 )
		{
			popupType = PopupType.NotAllowManagerBan;
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize( "UI.Guild.Error.NotAllowManagerBan" ), 20 );
		}else{
			popupType = PopupType.RequestBan;
			string content = string.Format( Locale.Locale.Localize( "UI.Guild.RequestBan" ), GuildMemberListController.SelectedGuildMember.name.ToString() );
			Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, content, 20 );	
		}
	}
	
	/// <summary>
	/// 추방 결과
	/// </summary>
	public void UI_ResultBen( ErrorType errorType )
	{
		if( errorType == ErrorType.Success  )
		{
			
			// Removes the first entry whose name matches the selected member. The loop breaks
			// right after Remove, since the enumerator would throw if iteration went on after the
			// list changed.
			foreach( GuildMember member in currentGuildMemberList)
			{
				if( member.name == GuildMemberListController.SelectedGuildMember.name)
				{
					currentGuildMemberList.Remove(member);
					break;
				}
			}
			
			GuildMemberListController.GuildMemberListData = currentGuildMemberList;
			GuildMemberListController.gameObject.SetActive( ( currentGuildMemberList.Count > 0 ) ? true : false );
			RequestMyGuildInfo();
		}
	}
	
	/// <summary>
	/// 길드원 가입 허락
	/// </summary>
	/// <param name="_id"></param>
	public void AcceptMember( string _id )
	{
		PlayerManager.Instance.currentCharacterInfo.guildController.AcceptMember( _id );
	}
	/// <summary>
	/// 길드원 가입 허락 결과
	/// </summary>
	/// <param name="_errortype"></param>
	public void UI_ResultAcceptGuild( ErrorType errorType, GuildMember newGuildMember )
	{
		if( errorType == ErrorType.Success  )
		{
			// The accepted applicant is removed by characterId. The list and the status are
			// refreshed only when a match was found.
			foreach( GuildMember member in currentGuildMemberList )
			{
				if( member.characterId == newGuildMember.characterId ){
					currentGuildMemberList.Remove(member);
					GuildMemberListController.GuildMemberListData = currentGuildMemberList;
					GuildMemberListController.gameObject.SetActive( ( currentGuildMemberList.Count > 0 ) ? true : false );
					RequestMyGuildInfo();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 길드원 가입 거절
	/// </summary>
	/// <param name="_id"></param>
	public void DeclineMember( string _id )
	{
		PlayerManager.Instance.currentCharacterInfo.guildController.DeclineMember( _id );	
	}
	
	/// <summary>
	/// 길드원 가입 거절 결과
	/// </summary>
	/// <param name="errorType"></param>
	public void UI_ResultDeclineGuild( ErrorType errorType )
	{
		if( errorType == ErrorType.Success )
		{
			// The declined applicant is matched by the selected member's characterId and then the
			// selection is cleared.
			foreach( GuildMember member in currentGuildMemberList )
			{
				if( member.characterId == GuildMemberListController.SelectedGuildMember.characterId )
				{
					
					currentGuildMemberList.Remove(member);
					GuildMemberListController.GuildMemberListData = currentGuildMemberList;
					GuildMemberListController.gameObject.SetActive( ( currentGuildMemberList.Count > 0 ) ? true : false );
					GuildMemberListController.SelectedGuildMember = null;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 길드원 상세 보기
	/// </summary>
	public void CharacterDetailInfo( string charName ){
		// Asks for the character's details by name. OnRecvDetailInfo handles the response and
		// OnDetailInfoError handles errors.
		NetworkManager.Instance.RequestAuto( 
                    "Common/CharacterInfo", 
                    MessageData.Data( new object[2] 
                    {
						"Name", charName
                    }), new NetworkManager.OnResponse( OnRecvDetailInfo ), new NetworkManager.OnError( OnDetailInfoError ) );
	}
	
	
	bool OnDetailInfoError( GeneralErrorModel errorModel )
	{
		// Returns false and does nothing else with the error.
		return false;
	}
	
	/// <summary>
	/// 길드원 정보 데이터 받았을 때
	/// </summary>
	/// <param name="data"></param>
	void OnRecvDetailInfo( string data )
	{
		// The JSON response is mapped to CharacterInfoModel. Nothing is shown when the mapping
		// yields null.
		var loginModel = LitJson.JsonMapper.ToObject<CharacterInfoModel>( data );
		
		if( loginModel == null )
			return;
		
		if( this.PopupCharDetailInfo != null ) {
            this.PopupCharDetailInfo.gameObject.SetActive( true );
			this.PopupCharDetailInfo.OnSetCharacterStatusInfo( loginModel );	
		}
	}
	
	/// <summary>
	/// 길드 서버에 저장되 있는 길드 타워 리스트 결과
	/// </summary>
	/// <param name="model"></param>
	public void OnRequestGuildTowerList( GuildTowerListModel model )
	{
		// Passes the guild tower list straight to the info window.
		GuildInfoWindow.OnSetGuildTowerInfo( model.guildTowerList );
	}
	
	private void setRewardIcon()
	{
		// Compares each reward's season with the value stored under its key. Only a mismatch for
		// "GuildWar" turns on the new-season mark; nothing here turns it off.
		foreach( string rewardKey in PlayerManager.Instance.RewardInfo.stageRewardInfo.Keys )
		{
			if( PlayerManager.Instance.RewardInfo.stageRewardInfo[rewardKey].season != PlayerPrefsManager.Instance.GetInt(rewardKey) )
			{
				if( rewardKey == "GuildWar" )
				{
					newSeasonMark.SetActive(true);
				}
			}
		}			
	}
	
	void SendPopupOk()
	{
		// Acts on the OK answer according to popupType. Types not listed, such as error notices,
		// only close, and every path ends with popupType reset to None.
		switch (popupType) {
		case PopupType.NotEnoughGold:
			PopupFunctionallyList.ShowPopupFunctionallyList( "Root Panel", UIShopManager.ShopListType.Gold, 100 );
			break;
		case PopupType.NotEnoughCash:
			PopupFunctionallyList.ShowPopupFunctionallyList( "Root Panel", UIShopManager.ShopListType.Cash, 100 );
			break;
		case PopupType.CreateGuildCheck:
			// Hides the confirmation popup and the create popup before sending the creation
			// request.
			Popup popup = GameObject.Find( "Popup" ).GetComponent<Popup>();
			popup.Hide();
			PopupGuildCreate.Hide();
			CreateGuild();
			break;
		case PopupType.RequestJoinCancel:
			PlayerManager.Instance.currentCharacterInfo.guildController.CancelRequest();
			break;
		case PopupType.RequestDestroy:
			PlayerManager.Instance.currentCharacterInfo.guildController.DisbandGuild();
			break;
		case PopupType.RequestLeave:
			PlayerManager.Instance.currentCharacterInfo.guildController.LeaveMember();
			break;
		case PopupType.RequestChangeMaster:
			PlayerManager.Instance.currentCharacterInfo.guildController.ChangeMasterMember( GuildMemberListController.SelectedGuildMember.characterId );
			break;
		case PopupType.RequestBan:
			PlayerManager.Instance.currentCharacterInfo.guildController.BanMember( GuildMemberListController.SelectedGuildMember.characterId );
			break;
		case PopupType.RequestChangeManager:
			// Appointing a manager sends SetManager with true and 1. Revoking, below, sends false
			// and 0.
			PlayerManager.Instance.currentCharacterInfo.guildController.SetManager( GuildMemberListController.SelectedGuildMember.characterId, true, 1 );
			break;
		case PopupType.RequestChangeMember:
			PlayerManager.Instance.currentCharacterInfo.guildController.SetManager( GuildMemberListController.SelectedGuildMember.characterId, false, 0 );
			break;
		default:
			break;
		}
		popupType = PopupType.None;
	}
	
	void SendPopupNo()
	{
		// Cancelling only forgets which popup was open; nothing is sent.
		popupType = PopupType.None;
	}
	
	void OnEnable()
	{
		// While enabled, the screen is on the back-key stack, so BackKeyResponse receives the back
		// key.
		PushStack();
	}
	
	void OnDisable()
	{
		RemoveStack();
	}
	
	
	public void PushStack()
	{
		BackKeyManager.Instance.PushPopup(this);
	}
	
	public void RemoveStack()
	{
		// Removal is skipped when BackKeyManager is not initialized, for example while objects are
		// being torn down.
		if(BackKeyManager.IsInit)
			BackKeyManager.Instance.RemovePopup(this);
	}
		
	public void BackKeyResponse()
	{
		// Behaves like the lobby button: it closes the shop or leaves the scene. GameObject.Find
		// only finds active objects, so the button must be active.
		GameObject button = GameObject.Find("Button_GoLobby");
		OnClickButtonEvent(button);
	}
}
