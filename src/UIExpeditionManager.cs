/*
 * Runs the expedition screen: the player picks up to four characters, the party is sent to
 * ExpeditionController, and each area's result is replayed as a timed battle animation on a
 * scrolling stage map. Start wires the controller's callbacks and then OnSetStart builds either
 * the member-selection view or the view of the previous result. The controller hands each area to
 * OnSetExpeditionPlay, which chains coroutines through the start label, the turn replay and the
 * move to the next area, then asks the controller for the next area until a reward or the last
 * stage ends the run. The popupType field links each popup to the OK and No handlers, and the
 * toggle-driven time scale pauses every delayed step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;

/// <summary>
/// 원정
/// </summary>
public class UIExpeditionManager : SingletonMonoBehaviour<UIExpeditionManager>, IBackKeyResponse
{
    /// <summary>
    /// Clicked buttons are matched to these members by their GameObject name, so a button's name
    /// must equal a member name exactly.
    /// </summary>
    public enum ButtonType
    {
        Button_Help,
        Button_GoLobby,
        Button_Start,
    }

    /// <summary>
    /// Recorded just before a popup is shown, so that SendPopupOk and SendPopupNo know which
    /// question was answered.
    /// </summary>
    public enum PopupType
    {
        None,
        Error,
        CannotCancel,       // 취소할수 없습니다.
        RequestCancel,      // 취소 요청
        RequestOpenSlot,    // 슬롯잠금해제요청
        RequestOpenSocketSlot,      // 소캣 슬롯열기 요청
        RequestOpenMeteorSlot,      // 운석 슬롯열기 요청
        MinimumLevelToGetLicense,
        NotEnoughStamina,
        NotEnoughRequestCash,
        MaxSelectMember,
        NotEnoughAccoutLevel,
        NotEnoughMaxMember,
        NoneSelectMember,
        ExpeditionRetry,
        ExpeditionAlreadyClear,     // 원정은 한번에 완료됩니다.
    }

    public PopupExpeditionResult        PopupExpeditionResult;  // 결과 팝업
    public UnityEngine.GameObject       helpPopup;              // 메모도움말 팝업
    public UILabel                      labelTitle;             // 타이틀텍스트
    /// <summary>
    /// Slots for the party, filled in the same order as battleMemberListData, so slot i shows the
    /// i-th strongest selected character.
    /// </summary>
    public List<ExpeditionBattleMemberContents>   members = new List<ExpeditionBattleMemberContents>();          // 세팅될 멤버들.
    /// <summary>
    /// Enemy slots; battle turns address them with indices offset past the party, so slot 0 is turn
    /// index 5.
    /// </summary>
    public List<ExpeditionBattleMemberContents>   npcs = new List<ExpeditionBattleMemberContents>();             // NPC
    public SkillSlotController SkillSlotController; // 스킬슬롯 컨트롤 버튼
    public SkillSetButtonController SkillSetButtonController;       // 스킬셋 버튼 컨트롤러

    public GameObject SelectMember;          // 멤버 선택창
    public GameObject Battle;                // 배틀씬
    public StageListFlickingController  StageListFlickingController;       // 맵 맵리스트
    public GameObject mapList;
    public GameObject mapIconMe;                    // 나의 진행중인 맵리스트
    [HideInInspector] public List<GameObject>   mapIconList = new List<GameObject>();     // 맵 아이콘 리스트

    public GameObject                   iconStart;              // 시작표시
    public ExpeditionSelectMemberController ExpeditionSelectMemberController;   // 선택할수있는 멤버들

    public UIToggle buttonPause;        // 퍼즈 버튼
    public GameObject iconPause;        // 퍼즈 아이콘
    public UILabel lableCurrentIndex;   // 현재 진행중인 맵
    public GameObject buttonEnd;
    public UILabel labelListTitle;
    public UILabel labelInfo;

    public GameObject panelEndMemberList;   // 끝났을때 선택할수없는 멤버리스트
    public List<ExpeditionSelectMemberContents> ExpeditionEndMemberList;    //  끝났을때 보여줄 선택할수없는 멤버리스트


    /// <summary>
    /// Area index whose replay has started; OnSetExpeditionPlay skips an area equal to this, so the
    /// same area is not replayed twice.
    /// </summary>
    [HideInInspector] public int playIndex;             // 플레이중인 인덱스
    /// <summary>
    /// Last area result received from the controller; the coroutines and the cancel and reward
    /// checks all read it.
    /// </summary>
    private Expedition.AreaInfo areaInfo;               // 현재 진행중인 정보
    [HideInInspector] public PopupType popupType;       // 팝업타입

    #region privateValues

    private List<CharInfo> sortAccountCharacList = new List<CharInfo>();

    /// <summary>
    /// Also used as the number of enemy slots and as the boundary between party and enemy indices
    /// in battle turns.
    /// </summary>
    private readonly int maxExpeditionPlayerCount = 4;      // 최대 4명까지 참여.
    /// <summary>
    /// Only this many turns are animated one by one; any turns after the 60th are summed and shown
    /// as one hit per target.
    /// </summary>
    private readonly int skipTurnCount = 60;                // 스킵되는 최대 턴
    /// <summary>
    /// Delay in seconds after each animated turn; 60 turns therefore take 48 seconds of scaled
    /// time.
    /// </summary>
    private readonly float trunDelayTime = 0.8f;

    /// <summary>
    /// Starts at 20 but is replaced by the stage table's count when the map icons are first
    /// created.
    /// </summary>
    private int totalMapLength = 20;                        // 총 지역
    /// <summary>
    /// Icons per map page; the map list scrolls one page for every 10 stages.
    /// </summary>
    private float numPerGroup = 10;                         // 그룹당 번호
    /// <summary>
    /// Map-list x position for the first page; each later page shifts it by a further -1060.
    /// </summary>
    private float startPosX = -480;                         // 멵 이동 시작점

    private int currentMapIndex;                            // 진행중인 지역.
    /// <summary>
    /// Set while the map list is moving and cleared by OnFinishedTween.
    /// </summary>
    private bool isTweening = false;
    /// <summary>
    /// Localized text for the extra experience, built by UpdateBuffEvent and passed to the result
    /// popup at the end.
    /// </summary>
    private string expEventStr = string.Empty;

    private ExpeditionController expeditionController;      // 원정 컨트롤러.
    /// <summary>
    /// Character and set index are kept here because the character-info response arrives in
    /// OnRecvDetailInfo, which reads them.
    /// </summary>
    private CharInfo changeSkillSetCharInfo;
    private int changeSkillSetIndex;

    #endregion

    [HideInInspector] public List<CharInfo> battleMemberListData = new List<CharInfo>(); // 배틀에 나갈 자식치들
    /// <summary>
    /// 대전 초기화.
    /// </summary>
    private void Start()
    {
        // The callback is registered before UpdateAccount, so the buff text is rebuilt when the
        // account update fills the event list.
        SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.onUpdated = UpdateBuffEvent;
        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();

        // The controller is created once and kept; its callbacks are set before OnSetStart, which
        // reads its status.
        if (expeditionController == null)
        {
            expeditionController = new ExpeditionController();
        }

        expeditionController.onPlayExpedition = OnSetExpeditionPlay;
        expeditionController.onPopExpeditionErrorDialog = OnPopupExpeditionErrorDialog;

        EventDelegate.Add(buttonPause.onChange, OnControlPause);

        OnSetStart();
    }

    /// <summary>
    /// 스테이지 리스트 출력상태 처리
    /// </summary>
    private void Update()
    {
        // Whenever the help popup is closed and the stage list is hidden, the list is shown again
        // on the next frame.
        if (!helpPopup.activeSelf && !StageListFlickingController.gameObject.activeSelf)
            this.StageListFlickingController.gameObject.SetActive(true);
    }

    public override void Init()
    {
        // Starts the background music when the singleton initializes.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("Sound/Wave/BGM/bgm_PVP");
    }

    /// <summary>
    /// Sets the player's experience event bonus and builds the text that shows the total extra
    /// experience as a percentage.
    /// </summary>
    private void UpdateBuffEvent()
    {
        // 원정에서 적용된 으로 출력
        expEventStr = string.Empty;
        var eventList = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;
        foreach (var gameEvent in eventList)
        {
            if(gameEvent.type == GameEvent.GameEventType.EXP_BONUS)
            {
                // The event rate is a percentage that includes the base; for example a rate of 150
                // gives 50, stored as 0.5.
                int intRate = gameEvent.rate - 100;
                SingletonMonoBehaviour<PlayerManager>.Instance.ExpBonusEvent = (float)intRate / 100f;
            }
        }

        // 추가로 얻는 경험치
        float expValue = SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus();
        // For example, if the sub-character and premium bonuses add up to 1.2 and the event bonus
        // is 0.5, the value becomes 1.8, then 0.8, then 80.
        expValue += SingletonMonoBehaviour<PlayerManager>.Instance.PremiumBonusExp();
        expValue += (expValue * SingletonMonoBehaviour<PlayerManager>.Instance.ExpBonusEvent);
        expValue -= 1;
        expValue *= 100;

        // No text is built when there is no bonus over the base, so expEventStr stays empty.
        if (expValue > 0f)
        {
            string strValue = expValue.ToString();
            // Keeps one digit after the decimal point, so "12.345" becomes "12.3"; a value without
            // a point is left as it is.
            if (strValue.IndexOf('.') != -1 && strValue.IndexOf('.') + 2 <= strValue.Length)
                strValue = strValue.Substring(0, strValue.IndexOf('.') + 2);   // 이런 hacky한 코드...

            this.expEventStr = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), strValue);
        }
    }


    /// <summary>
    /// Reuses a single UISoundController on this object and adds it on first use, so each call
    /// replaces the prefab that the previous call set.
    /// </summary>
    private void OnPlaySound(string _prefabName)
	{
        if (!this.gameObject.GetComponent<UISoundController>())
        {
            this.gameObject.AddComponent<UISoundController>();
        }

        this.gameObject.GetComponent<UISoundController>().prefabName = _prefabName;
        this.gameObject.GetComponent<UISoundController>().Play();
    }

    /// <summary>
    /// 버튼들 클릭
    /// </summary>
    /// <param name="_go"></param>
    public void OnClickButtonEvent(GameObject _go)
    {
        OnPlaySound("Sound/Prefab/UI/Button_Click");

        // Enum.Parse throws ArgumentException when the clicked object's name is not a ButtonType
        // member.
        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_GoLobby:         // 끝나고 돌아가기

                // During a battle the button asks whether to cancel instead of leaving. The game
                // is paused through the toggle first, and the OK and No handlers resume it.
                if (Battle.activeSelf)      // 배틀중일떈 취소처리.
                {
                    buttonPause.value = true;

                    // Once the reward stage is reached the run can't be cancelled, so only a
                    // one-button notice is shown.
                    if (areaInfo.showReward)    // 보상이 주어지는 시간에는 취소 할수 없음.
                    {
                        popupType = PopupType.CannotCancel;

                        UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Expedition.CannotCancel"));
                    }
                    else
                    {
                        popupType = PopupType.RequestCancel;

                        UI_OnShowPopup(Popup.PopupSetType.TwoButton, Locale.Locale.Localize("UI.Expedition.IsCancel"));
                    }

                    return;
                }

                // 원정끝나고 돌아가기.
                SceneLoader.LoadBack();
                break;
            case ButtonType.Button_Help:            // 도움말
                helpPopup.GetComponent<PopupWindow>().Show();
                break;

            // Checks run in this order: nobody is selected, then no member reaches the required
            // level, then fewer than four members are selected. The last case still lets the
            // player start from the popup's OK button.
            case ButtonType.Button_Start:           // 시작하기
                // --------------------------------------------------------------------
                // 시작 조건 확인
                bool isNotEnough = true;
                // Rebuilt from the selection indices on each press, so it always matches the
                // current selection.
                battleMemberListData = new List<CharInfo>();
                for (int i = 0, imax = this.ExpeditionSelectMemberController.selectedExpeditionMembers.Count; i < imax; i++)
                {
                    CharInfo info = this.ExpeditionSelectMemberController.ExpeditionSelectMemberData[
                        this.ExpeditionSelectMemberController.selectedExpeditionMembers[i]];

                    battleMemberListData.Add(info);

                    // The flag clears as soon as any single member reaches the required level; the
                    // other members may be below it.
                    if(isNotEnough && info.level >= StaticData.Constants.OPEN_EXPEDITION_ACCOUTLEVEL)
                    {
                        isNotEnough = false;
                    }
                }

				// 보낼때 파워순으로 보내줌////////////////////
                if (battleMemberListData.Count > 1) {
                    // Sorting by power ascending and then reversing sends the party strongest
                    // first, which sets which member fills each battle slot.
                    battleMemberListData.Sort (SortByPower);
                    battleMemberListData.Reverse ();
                }
                ///////////////////////////////////////////

                string popMessageStr = string.Empty;
                if (battleMemberListData.Count < 1)
                {
                    popupType = PopupType.NoneSelectMember;

                    popMessageStr = Locale.Locale.Localize("UI.Expedition.SelectMemberNone");

                    UI_OnShowPopup(Popup.PopupSetType.OneButton, popMessageStr);
                }
                else if (isNotEnough)
                {
                    popupType = PopupType.NotEnoughAccoutLevel;

                    string levelStr = string.Format(Locale.Locale.Localize("UI.Common.Level"), StaticData.Constants.OPEN_EXPEDITION_ACCOUTLEVEL.ToString());
                    popMessageStr = string.Format(Locale.Locale.Localize("UI.Expedition.SelectMemberNotEnoughLevel"), levelStr);

                    UI_OnShowPopup(Popup.PopupSetType.OneButton, popMessageStr);
                }
                else if (battleMemberListData.Count < maxExpeditionPlayerCount)
                {
                    popupType = PopupType.NotEnoughMaxMember;

                    popMessageStr = string.Format(Locale.Locale.Localize("UI.Expedition.SelectMemberNotEnoughMax"), battleMemberListData.Count.ToString());

                    // A two-button popup: OK starts with the smaller party through SendPopupOk,
                    // and No only clears popupType.
                    UI_OnShowPopup(Popup.PopupSetType.TwoButton, popMessageStr);
                }
                else
                {
                    expeditionController.StartExpedition(battleMemberListData);
                }
                break;
        }
    }

    /// <summary>
    /// 시작 상태 설정.
    /// </summary>
    private void OnSetStart()
    {
        // Stops any running replay coroutines before the screen is reset, so no delayed step from
        // a previous run acts on the new state.
        StopAllCoroutines();

        // 세팅 초기화
        battleMemberListData = new List<CharInfo>();
        sortAccountCharacList = new List<CharInfo>();

        foreach (ExpeditionBattleMemberContents item in members)
        {
            item.OnReset();
            item.gameObject.SetActive(false);
        }

        foreach (ExpeditionBattleMemberContents item in npcs)
        {
            item.OnReset();
        }

        SelectMember.SetActive(true);
        Battle.SetActive(false);
        iconStart.SetActive(false);

        // The controller is reset before its daily status is read below.
        expeditionController.Reset();

        playIndex = 0;

        string classValue = string.Empty;
        // 플레이 상태 원정 상태 이면  EndList를 활성화 시키고 선택가능 멤버들 비활성시켜줌.
        ExpeditionController.ExpeditionStatus status = expeditionController.TodaysExpeditionStatus;
        // If today's run is already finished and its reward is due, the previous party is shown
        // read-only instead of the selectable list.
        if (status == ExpeditionController.ExpeditionStatus.SHOW_REWARD)
        {
            panelEndMemberList.SetActive(true);
            ExpeditionSelectMemberController.gameObject.SetActive(false);
            buttonEnd.SetActive(true);

            labelListTitle.text = Locale.Locale.Localize("UI.Expedition.MyMember");
            labelInfo.text = Locale.Locale.Localize("UI.Expedition.EndInfo");

            for (int i = 0, imax = ExpeditionEndMemberList.Count; i < imax; i++ )
            {
                // End-list slots beyond the previous party's size are hidden.
                if (i >= expeditionController.PreviousExpeditionResult.ExpeditionPlayers.Count)
                {
                    ExpeditionEndMemberList[i].gameObject.SetActive(false);
                }
                else
                {
                    ExpeditionEndMemberList[i].gameObject.SetActive(true);
                    ExpeditionEndMemberList[i].OnSetEndMember(expeditionController.PreviousExpeditionResult.ExpeditionPlayers[i]);
                }
            }

            classValue = expeditionController.PreviousExpeditionResult.ExpeditionPlayers[0].classType.ToString();
            currentMapIndex = expeditionController.PreviousExpeditionResult.ClearedFloor;
            // The cleared floor is clamped at 0; for example, -1 places the marker on the first
            // stage.
            currentMapIndex = currentMapIndex < 0 ? 0 : currentMapIndex;
            OnSetIndex(currentMapIndex);

			// When the cleared floor is at or past the stage count, every stage is done and the
			// player marker is hidden.
			if(currentMapIndex >= SingletonMonoBehaviour <StaticDataManager>.Instance.expeditionStageTable.StageList.Count)
			{
				mapIconMe.gameObject.SetActive(false);
			}
        }
        else
        {
            panelEndMemberList.SetActive(false);
            ExpeditionSelectMemberController.gameObject.SetActive(true);
            buttonEnd.SetActive(false);

            labelTitle.text = Locale.Locale.Localize("UI.Challenge.Expedition");

            labelListTitle.text = Locale.Locale.Localize("UI.Expedition.SelectMember");
            labelInfo.text = Locale.Locale.Localize("UI.Expedition.SelectMemberInfo");

            // init select Member.
            sortAccountCharacList = SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList;

			// 순서를 전투력 높은 순으로 정렬됨.////////////////////////
            sortAccountCharacList.Sort(SortByPower);
            sortAccountCharacList.Reverse();
			
			ExpeditionSelectMemberController.ExpeditionSelectMemberData = sortAccountCharacList;

            // By default the four strongest characters are selected, or all of them when there are
            // fewer than four.
            int maxCount = sortAccountCharacList.Count > maxExpeditionPlayerCount ? maxExpeditionPlayerCount : sortAccountCharacList.Count;

            for (int i = 0, imax = maxCount; i < imax; i++)
            {
                battleMemberListData.Add(sortAccountCharacList[i]);
                ExpeditionSelectMemberController.OnSelectExpeditionSelectMember(i);
            }

            // The map marker sprite comes from the class of the first, strongest character, or of
            // the previous run's first member.
            classValue = battleMemberListData[0].classType.ToString();
            currentMapIndex = 0;

            // When the last result can't be loaded, the end button is shown alongside the normal
            // selection.
            if(status == ExpeditionController.ExpeditionStatus.CANT_LOAD_LAST_RESULT)
            {
                buttonEnd.SetActive(true);
            }
        }

		mapIconMe.GetComponent<UISprite>().spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[classValue].ExpeditionMapIconSpriteName;
        OnMoveMapIconMe(currentMapIndex, false);
        OnInitMapIconList();
        
        // 보상 을 받을수 있는 터치존까지.
        int tempMaxIndex = status == ExpeditionController.ExpeditionStatus.SHOW_REWARD ? expeditionController.PreviousExpeditionResult.ClearedFloor : currentMapIndex;
        foreach (GameObject item in mapIconList)
        {
            if (item.GetComponent<ExpeditionMapIcon>().Index >= tempMaxIndex)
            {
                item.GetComponent<ExpeditionMapIcon>().OnHideReward();
            }
            else
            {
                item.GetComponent<ExpeditionMapIcon>().OnShowReward();
            }
        }
    }

    /// <summary>
    /// 스테이지 아이콘들 설정한다. 한번만.
    /// </summary>
    private void OnInitMapIconList()
    {
        // Icons are created on the first call only, although OnSetStart calls this each time the
        // screen resets.
        if (mapIconList.Count > 0) { return; }
        this.totalMapLength = SingletonMonoBehaviour<StaticDataManager>.Instance.expeditionStageTable.StageList.Count;
        
        for (int i = 0, imax = totalMapLength; i < imax; i++)
        {
            // Each icon is loaded from Resources, attached under the map list, scaled to one and
            // placed in a zigzag row by GetStageListPosition.
            GameObject ico = Instantiate(Resources.Load("UI/ExpeditionMapIcon")) as GameObject;
            ico.transform.parent = this.mapList.transform;
            ico.transform.localScale = Vector3.one;
            ico.transform.localPosition = GetStageListPosition(i);
            ico.GetComponent<ExpeditionMapIcon>().Index = i;
            ico.GetComponent<ExpeditionMapIcon>().IsSelected = false;

            ico.GetComponent<ExpeditionMapIcon>().OnSetData(SingletonMonoBehaviour<StaticDataManager>.Instance.expeditionStageTable.StageList[i]);

            mapIconList.Add(ico);
        }
    }

    /// <summary>
    /// 육지 이동한다.
    /// </summary>
    private void OnStartTweenMapList()
    {
        // Moves the map list so that the page holding currentMapIndex is shown; callers must set
        // currentMapIndex first.
        isTweening = true;

        if (!mapList.GetComponent<TweenPosition>())
        {
            mapList.AddComponent<TweenPosition>();
        }

        TweenPosition tp = mapList.GetComponent<TweenPosition>();
        // An index past the end is clamped to the last stage, so the page never scrolls beyond the
        // final group.
        int val = currentMapIndex >= totalMapLength ? (totalMapLength - 1) : currentMapIndex;

        // For example, index 13 gives page 1 and an x of -480 - 1060 = -1540, and index 20 with 20
        // stages is clamped to 19, which gives the same page.
        float p = startPosX + Mathf.FloorToInt(val / numPerGroup) * -1060f;
        TweenPosition.Begin(mapList, 0.4f, new Vector3(p, 0, 0)).method = UITweener.Method.EaseInOut;

        // The handler is added as one-shot, so repeated tweens don't stack copies of it on the
        // shared TweenPosition.
        EventDelegate.Add(tp.onFinished, OnFinishedTween, true);
    }

    /// <summary>
    /// 맵 리스트 좌우 이동 이벤트.
    /// </summary>
    /// <param name="_dir"></param>
    public void OnMoveStageList(int _dir)
    {
        if (isTweening) { return; }
    }

    /// <summary>
    /// 트윈 종류
    /// </summary>
    private void OnFinishedTween()
    {
        isTweening = false;
    }

    #region Utils

    /// <summary>
    /// 육지 리스트 위치
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    private Vector3 GetStageListPosition(int _index)
    {
        // 0 - 106px , 1 - 26, 
        float w = 106;
        // Stages are 106 px apart and alternate between y -13 for even indices and 12 for odd
        // ones; for example, index 3 gives (318, 12, 1).
        return new Vector3(_index * (w), Mathf.FloorToInt(_index % 2) == 0 ? -13 : 12, 1);
    }

    #endregion

    /// <summary>
    /// Stores the target character and set index, then requests that character's details by name;
    /// the skill slot UI opens when the reply arrives.
    /// </summary>
    public void OnChangeSkillSet(CharInfo _info, int _index)
    {
        changeSkillSetCharInfo = _info;
        changeSkillSetIndex = _index;

        NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", _info.name), OnRecvDetailInfo, OnDetailInfoError);
    }

    private bool OnDetailInfoError(GeneralErrorModel errorModel)
    {
        // Returns false for every error.
        return false;
    }

    private void OnRecvDetailInfo(string data)
    {
        CharacterInfoModel characterInfoModel = JsonMapper.ToObject<CharacterInfoModel>(data);
        // A reply that parses to null is ignored, and no slot UI is shown.
        if (characterInfoModel == null)
            return;

        // Opens the slot editor using the fields that OnChangeSkillSet stored before the request.
        SkillSlotController.Show(characterInfoModel, changeSkillSetCharInfo, changeSkillSetCharInfo.skillContainer.skillSlotLists, changeSkillSetIndex);
        SkillSetButtonController.UpdateSlotState(changeSkillSetIndex);
    }

    public void SelectSkillSet(int selNum)
    {
        // A skill set is only switched while the slot editor is open.
        if (SkillSlotController.opened)
            SkillSlotController.ChangeSkillSet(selNum);
    }

    public void UI_SetCurrentSkillSlot(List<List<string>> currentSlots, int index)
    {
        // Refreshes the selected member's skill display and the set button states for the given
        // set index.
        ExpeditionSelectMemberController.OnChangeSkillSelectMember(index);
        SkillSetButtonController.UpdateSlotState(index);
    }

    /// <summary>
    /// Ascending by power; callers reverse the sorted list to get the strongest first.
    /// </summary>
    public static int SortByPower(CharInfo a, CharInfo b)
    {
        return a.power.CompareTo(b.power);
    }

    // -----------------------------------------------------------------------------------------------
    //
    // 배틀 처리.
    //
    // -----------------------------------------------------------------------------------------------

    /// <summary>
    /// 원정 시작되었을때.
    /// </summary>
    public void OnExpeditionStart()
    {
        // Switches from the selection panel to the battle panel and puts the marker and labels
        // back to the first area.
        SelectMember.SetActive(false);
        Battle.SetActive(true);

        currentMapIndex = 0;
        OnMoveMapIconMe(currentMapIndex, false);
        OnSetIndex(currentMapIndex);
    }

    /// <summary>
    /// 오류 팝업 보여주는 이벤트 호출.
    /// </summary>
    /// <param name="errorCode"></param>
    private void OnPopupExpeditionErrorDialog(ExpeditionController.ErrorCode errorCode)
    {
        // A retry error opens a reconnect notice whose action asks the controller to request the
        // next area again. The other codes set popupType so that SendPopupOk leads to the right
        // scene, while Error has no case there and only closes.
        if (errorCode == ExpeditionController.ErrorCode.RetryPlayNextExpedition)
        {
            PopupNotice.Open(PopupNotice.type.Reconnect, expeditionController.RetryPlayNextExpedition);
        }
        else if (errorCode == ExpeditionController.ErrorCode.InvalidateAccountInfo)
        {
            popupType = PopupType.Error;
            UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.PopupNotice.Message.Reconnect"));
        }
        else if (errorCode == ExpeditionController.ErrorCode.ExpeditionRetry)
        {
            popupType = PopupType.ExpeditionRetry;
            UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Expedition.Error.ExpeditionRetry"));
        }
        else if (errorCode == ExpeditionController.ErrorCode.AlreadyClear)
        {
            popupType = PopupType.ExpeditionAlreadyClear;
            UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Expedition.Error.ExpeditionAlreadyClear"));
        }
    }

    /// <summary>
    /// 받아온 데이터로 연출 시작.
    /// </summary>
    /// <param name="_areaInfo"></param>
    private void OnSetExpeditionPlay(Expedition.AreaInfo _areaInfo)
    {
        // Called once per area by the controller. Area 0 sets up the party and requests area 1
        // straight away, and every later area replays its turns and then requests the next one.
        areaInfo = _areaInfo;

        if(areaInfo.areaIndex == 0)
        {
            OnExpeditionStart();

            for (int i = 0, imax = battleMemberListData.Count; i < imax; i++)
            {
                // The party's maximum HP comes from the server, in the same order as
                // battleMemberListData.
                members[i].MaxHp = areaInfo.playerHps[i];
                members[i].OnSetMember(battleMemberListData[i]);
            }
            expeditionController.PlayNextExpedition();
        }
        else
        {
            // All four enemy slots are filled on each later area, so the area's enemy list must
            // have at least four entries.
            for (int i = 0, imax = maxExpeditionPlayerCount; i < imax; i++)
            {
                npcs[i].MaxHp = areaInfo.npcs[i].hp;
                npcs[i].OnSetNpc(areaInfo.npcs[i]);
            }

            // 애니메이션 지연 표시
            if (areaInfo.turnList.Count < 1 || playIndex == areaInfo.areaIndex) { return; }

            // Any earlier replay is stopped before the new area's replay starts.
            StopAllCoroutines();
            playIndex = areaInfo.areaIndex;
            OnShowStart(1f, areaInfo.areaIndex);
        }
    }

#region Animation Events

    /// <summary>
    /// 스타트 표시.
    /// </summary>
    /// <param name="_delay"></param>
    /// <param name="_num"></param>
    private void OnShowStart(float _delay, int _num)
    {
        // Shows a red label with the area number for the given delay, after which HideStartIndex
        // starts the turn replay.
        iconStart.SetActive(true);
        UILabel startIndex = iconStart.GetComponentInChildren<UILabel>();
        if (startIndex != null)
        {
            startIndex.color = Color.red;
			startIndex.text = string.Format(Locale.Locale.Localize("UI.Expedition.StartRegion"), _num.ToString());
        }
        StartCoroutine(HideStartIndex(_delay));
    }

    /// <summary>
    /// 시작 표시 숨김.
    /// </summary>
    /// <param name="_delay"></param>
    /// <returns></returns>
    private IEnumerator HideStartIndex(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        iconStart.SetActive(false);

        // The label is hidden before the turns start playing, each turn spaced by trunDelayTime.
        StartCoroutine(OnExpeditionTurnPlay(this.trunDelayTime));
    }

    /// <summary>
    /// 부드러운  턴 진행.
    /// </summary>
    /// <param name="_delay"></param>
    /// <returns></returns>
    private IEnumerator OnExpeditionTurnPlay(float _delay)
    {
        // For example, 75 turns play the first 60 one by one and then sum the other 15 in
        // OnExpeditionTurnLast, while 40 turns play all 40 and go to OnExpeditionNext with no
        // further delay.
        bool isSkip = skipTurnCount < areaInfo.turnList.Count;
        int len = isSkip ? skipTurnCount : areaInfo.turnList.Count;

        for (int i = 0, imax = len; i < imax; i++)
        {
            AttackHit(areaInfo.turnList[i]);
            yield return new WaitForSeconds(_delay);
        }

        if (isSkip)
        {
            OnExpeditionTurnLast();
        }
        else
        {
            StartCoroutine(OnExpeditionNext(0f));
        }
    }

    /// <summary>
    /// 턴이 넘어갈 경우 마지막 플레이만 연출시켜주고.
    /// </summary>
    private void OnExpeditionTurnLast()
    {
        // Damage per slot is summed across the turns after the 60th, so each target takes one
        // final hit instead of many.
        long[] playerDamage = new long[maxExpeditionPlayerCount];
        long[] npcDamage = new long[maxExpeditionPlayerCount];

        // Walks from the last turn down to index 60, which covers exactly the turns that
        // OnExpeditionTurnPlay did not animate.
        for (int i = areaInfo.turnList.Count - 1, imax = skipTurnCount; i >= imax; i--)
        {
            ExpeditionTurnModel info = areaInfo.turnList[i];

            bool isPlayer = info.attackerIndex < maxExpeditionPlayerCount;
            if (isPlayer)
            {
                // Enemy defender indices start after the party; for example, defender 5 maps to
                // enemy slot 0.
                int defenderIndex = info.defenderIndex - maxExpeditionPlayerCount - 1;
                npcDamage[defenderIndex] += info.damage;
            }
            else
            {
                playerDamage[info.defenderIndex] += info.damage;
            }
        }

        for (int i = 0, imax = maxExpeditionPlayerCount; i < imax; i++)
        {
            // Party damage is only shown for slots that hold a selected member.
            if (i < battleMemberListData.Count && playerDamage[i] > 0)
            {
                members[i].Hit(battleMemberListData[i], "None", playerDamage[i], true);
            }

            if (npcDamage[i] > 0)
            {
                // The summed hit on an enemy names the first party member as the attacker.
                npcs[i].Hit(battleMemberListData[0], "None", npcDamage[i], true);
            }
        }

        StartCoroutine(OnExpeditionNext(this.trunDelayTime));
    }

    /// <summary>
    /// 다음 턴으로 넘어감.
    /// </summary>
    /// <param name="_delay"></param>
    /// <returns></returns>
    private IEnumerator OnExpeditionNext(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        // The run ends when the area carries a reward or the area index reaches the stage count;
        // otherwise the party moves on after 1.8 seconds.
        if(areaInfo.showReward || areaInfo.areaIndex >= SingletonMonoBehaviour<StaticDataManager>.Instance.expeditionStageTable.StageList.Count)
        {
            OnShowEnd();
        }
        else
        {
            StartCoroutine(OnExpeditionPlayNext(1.8f));
        }
    }

    /// <summary>
    /// 공격 및 피격 애니메이션.
    /// </summary>
    /// <param name="_battleInfo"></param>
    private void AttackHit(ExpeditionTurnModel _battleInfo)
    {
        // 공격자가 대원일
        bool isPlayer = _battleInfo.attackerIndex < maxExpeditionPlayerCount;
        // Attacker indices below 4 are party members and the rest are enemies, using the same
        // offset of 5 that OnExpeditionTurnLast applies.
        if (isPlayer)
        {
            members[_battleInfo.attackerIndex].Attack();
            members[_battleInfo.attackerIndex].TotalDamage = _battleInfo.damage;

            // The skill name is looked up in the attacker's slot list for the set chosen for
            // expeditions, at the turn's skill index.
            string skillName = members[_battleInfo.attackerIndex].info.skillContainer.skillSlotLists[(int)members[_battleInfo.attackerIndex].info.skillContainer.useExpeditionSkillSlot][_battleInfo.skillIndex];
            npcs[_battleInfo.defenderIndex - maxExpeditionPlayerCount - 1].Hit(battleMemberListData[_battleInfo.attackerIndex], skillName, _battleInfo.damage, _battleInfo.critical);
            
            OnPlaySound("Sound/Prefab/UI/Expedition_Attack");
        }
        else
        {
            npcs[_battleInfo.attackerIndex - maxExpeditionPlayerCount - 1].Attack();
            // The damage is passed as given on the player side, like the enemy side in the branch
            // above. Hit receives the sign as given.
            members[_battleInfo.defenderIndex].Hit(battleMemberListData[_battleInfo.defenderIndex], string.Empty, _battleInfo.damage, _battleInfo.critical);

            OnPlaySound("Sound/Prefab/UI/Expedition_Hit");
        }
    }

    /// <summary>
    /// 다음으로이동.
    /// </summary>
    /// <param name="_delay"></param>
    /// <returns></returns>
    private IEnumerator OnExpeditionPlayNext(float _delay)
    {
        // Moves the marker to the new area, which also reveals the previous icon's reward, then
        // updates each member's HP bar from the server before the next request.
        OnPlaySound("Sound/Prefab/UI/Expedition_Next");

        OnMoveMapIconMe(areaInfo.areaIndex, true);
        for (int i = 0, imax = battleMemberListData.Count; i < imax; i++)
        {
            members[i].OnShowExpPlus();
            members[i].OnSetGaugeHp(areaInfo.playerHps[i], false);
        }

        yield return new WaitForSeconds(_delay);

        // Requests the next area; its result comes back through OnSetExpeditionPlay, which closes
        // the replay loop.
        expeditionController.PlayNextExpedition();
    }

    /// <summary>
    /// 끝.
    /// </summary>
    private void OnShowEnd()
    {
        // Any coroutine still running is stopped so that no further turn or move overlaps the end
        // label.
        StopAllCoroutines();
        OnPlaySound("Sound/Prefab/UI/Expedition_End");

        iconStart.SetActive(true);
        UILabel startIndex = iconStart.GetComponentInChildren<UILabel>();
        if (startIndex != null)
        {
            startIndex.color = Color.green;
            startIndex.text = Locale.Locale.Localize("UI.Expedition.End");
        }

        // The end label stays up for 1.2 seconds, which is 0.8 times 1.5.
        StartCoroutine(HideEnd(this.trunDelayTime * 1.5f));
    }

    private IEnumerator HideEnd(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        
        this.iconStart.SetActive(false);
        // Asks the controller to invalidate the account info before the result popup opens with
        // this area's cleared count, the experience text and the rewards.
        this.expeditionController.InvalidateAccountInfo();
        this.PopupExpeditionResult.Init(areaInfo.clearedArea, this.expEventStr, areaInfo.RewardItems, areaInfo.RewardExps);
    }
#endregion

    /// <summary>
    /// 상태컨트롤 퍼즈/재생.
    /// </summary>
    private void OnControlPause()
    {
        // A checked toggle sets the time scale to 0; because the WaitForSeconds delays use scaled
        // time, the turn replay pauses as well.
        if (UIToggle.current.value)
        {
            iconPause.SetActive(false);
            TimeUtil.ChangeTimeScale(0);
        }
        else
        {
            iconPause.SetActive(true);
            TimeUtil.ChangeTimeScale(1);
        }
    }

    /// <summary>
    /// 현제 지역 표시
    /// </summary>
    /// <param name="_index"></param>
    private void OnSetIndex(int _index)
    {
        // Indices are zero-based, so index 0 shows as region 1; the title and the current-area
        // label show the same text.
        string strVal = string.Format(Locale.Locale.Localize("UI.Expedition.Region"), (_index + 1).ToString());

        labelTitle.text = strVal;
        lableCurrentIndex.text = strVal;
    }

    /// <summary>
    /// 캐릭 이동.
    /// </summary>
    /// <param name="_targetIndex"></param>
    /// <param name="_isRewardAni"></param>
    private void OnMoveMapIconMe(int _targetIndex, bool _isRewardAni)
    {
        // The marker gets its own TweenPosition the first time it moves.
        if (!mapIconMe.GetComponent<TweenPosition>())
        {
            mapIconMe.AddComponent<TweenPosition>();
        }

        TweenPosition tp = mapList.GetComponent<TweenPosition>();
        // The marker sits 32 px above the stage icon it moves to.
        TweenPosition.Begin(mapIconMe, 0.6f, (GetStageListPosition(_targetIndex) + new Vector3(0, 32, 0))).method = UITweener.Method.EaseInOut;
        // Set before OnStartTweenMapList, which reads it to pick the map page to scroll to.
        currentMapIndex = _targetIndex;
        OnStartTweenMapList();

        // On a move during a run, the stage just left shows its reward and the region labels are
        // updated.
        if (_isRewardAni && ((_targetIndex - 1) >= 0))
        {
            mapIconList[_targetIndex - 1].GetComponent<ExpeditionMapIcon>().OnShowReward();
        }

        if (_isRewardAni)
        {
            OnSetIndex(_targetIndex);
        }
    }

    /// <summary>
    /// 백그라운드 진입 및 진출시.
    /// </summary>
    /// <param name="pause"></param>
    private void OnApplicationPause(bool pause)
    {
        // Going to the background always pauses. Coming back only resumes on its own when the
        // result popup is showing; otherwise the player unpauses with the toggle.
        if (pause)
        {
            buttonPause.value = true;
            iconPause.SetActive(false);
            TimeUtil.ChangeTimeScale(0);
        }
        else if (this.PopupExpeditionResult.gameObject.activeSelf)
        {
            buttonPause.value = false;
            iconPause.SetActive(true);
            TimeUtil.ChangeTimeScale(1);
        }
    }

    #region UI_Popup

    /// <summary>
    /// 팝업 보여주기
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_str"></param>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        // Both overloads show the popup on "Root Panel" at 550 by 300; this one uses depth 20 and
        // no title.
        Popup.ShowPopup(_type, "Root Panel", 550, 300, _str, 20);
    }

    /// <summary>
    /// 팝업 보여주기
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_str"></param>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _depth, string _title)
    {
        Popup.ShowPopup(_type, "Root Panel", 550, 300, _str, _depth, _title);
    }

    /// <summary>
    /// 확인팝업 타입.
    /// </summary>
    private void SendPopupOk()
    {
        // Acts on the OK answer for the recorded popup. The OK on the fewer-than-four warning
        // starts the run with the current party, and the OK on a cancel request resumes time and
        // rebuilds the start screen.
        switch (popupType)
        {
            case PopupType.NotEnoughRequestCash:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
                break;

            case PopupType.NotEnoughMaxMember:
                expeditionController.StartExpedition(battleMemberListData);

                break;

            case PopupType.CannotCancel:
                buttonPause.value = false;
                break;

            case PopupType.RequestCancel:
                buttonPause.value = false;
                OnSetStart();
                break;
            case PopupType.ExpeditionRetry:
                LoadScence(StaticdataConstants.CHANLLENGE_MODE);
                break;
            case PopupType.ExpeditionAlreadyClear:
                LoadScence(StaticdataConstants.SCENE_LOBBY);
                break;
        }

        // Cleared after every answer, so a later popup without a recorded type does nothing on OK.
        popupType = PopupType.None;
    }

    /// <summary>
    /// 거절팝업
    /// </summary>
    private void SendPopupNo()
    {
        switch (popupType)
        {
            // Refusing to cancel only unpauses the battle that the lobby button paused.
            case PopupType.RequestCancel:
                buttonPause.value = false;
                break;
        }

        popupType = PopupType.None;
    }
    #endregion

    /// <summary>
    /// 씬 불러오기
    /// </summary>
    /// <param name="_scene"></param>
    private void LoadScence(string _scene)
    {
        SceneLoader.Load(_scene);
    }

    /// <summary>
    /// 리스트로 돌아갈떄 초기화처리.
    /// </summary>
    public void OnBackStart()
    {
        // Rebuilds the start screen, stopping any replay and reapplying the default selection or
        // the previous result.
        OnSetStart();
    }
    public bool IsExpeditionActivated()
    {
        // True while the battle panel is shown, which is from the first area until a cancel or a
        // reset.
        return Battle.activeSelf;
    }
    public bool IsExpeditionShowReward()
    {
        // Reads the last area result received, so it reflects whichever area was most recently
        // handed over.
        return areaInfo.showReward;
    }
    #region BackKey
    private void OnEnable()
    {
        // The screen registers with the back-key stack while enabled and leaves it when disabled.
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
        // Removal is skipped when BackKeyManager.IsInit is false.
        if (BackKeyManager.IsInit)
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }

    public void BackKeyResponse()
    {
        // 취소버튼을 누르면 돌아가도록 처리
        GameObject goBackButton = GameObject.Find("Button_GoLobby");

        // The back key goes through the same path as the lobby button, so during a battle it asks
        // to cancel instead of leaving.
        OnClickButtonEvent(goBackButton);

    }
    #endregion
}
