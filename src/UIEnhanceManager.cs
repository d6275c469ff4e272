/*
 * Runs the equipment upgrade screen, which has five tabs: enhance, reidentify, revaluation,
 * enhance succession and socket carve. Picking a tab goes through OnSelectTab to OnSetPage, which
 * relabels the page and asks InventoryManager for that tab's item list; InventoryManager answers
 * through the UI_OnResult... callbacks, which fill itemList or open PopupEnhanceSelectedItem.
 * Clicking an item (OnClickItemSlot) requests materials and stats, and confirming sends the gold,
 * cash or ticket request. Result callbacks start ShowEnhanceResult, which shows PopupEnhanceResult
 * after an effect, and HideEnhanceResult then refreshes the tab. State is shared through
 * selectedType, selectedItemData, selectedMaterialData, isEnhancePopupOn and popupType, which must
 * be set before a popup opens so that SendPopupOk, SendPopupNo or SendPopupTitleOk can dispatch on
 * it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using StaticData;
using Status = StaticData.ClassData.Status;

using static Chatting;
using Locale;
using Lobby.Inventory;

/// <summary>
/// Singleton screen controller that also answers the back key through BackKeyResponse, and
/// registers itself with BackKeyManager while enabled.
/// </summary>
public class UIEnhanceManager : SingletonMonoBehaviour<UIEnhanceManager>, IBackKeyResponse
{
	/// <summary>
	/// OnClickButtonEvent parses the clicked GameObject's name into this enum, so each member name
	/// must match a button object's name exactly; renaming either side makes Enum.Parse throw.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby,
		Button_Cancel,
		Button_Close,
		Button_Help,
		Button_UnlockEnhanceSuccession,
	}

	// 확장 팝업에서 사용하는 타입
	public enum PopupType
	{
		/// <summary>
		/// SendPopupOk, SendPopupNo and SendPopupTitleOk all set popupType back to this value after
		/// they handle a popup.
		/// </summary>
		None,

		Error,																	// 에러 발생
		EnhanceWithCash,														// 강화, 재감정, 재세공의 캐시사용처리
		DontSelectEquipedItem,													// 강화하려는 아이템이 현재 착용한 아이템일 경우
		ClosetButton,															// 탭창의 잠금버튼을 클릭했을때
		EnhanceMaxLevel,														// 강화 최대 도달시
		SelectEnhanceMaxLevel,													// 강화 최대 도달로 선택 불가
		NotEnoughRequestGold,													// 골드 부족
		NotEnoughRequestCash,													// 캐시 부족
		NotEnoughRequestEnhanceSuccessionMaterial,								// 강화이전 재료 없음
		EnhanceSuccessionWithGold,												// 골드로 강화이전
		ReidentifyValuationTicket,												// 부여권 사용
		NotEnoughReidentifyValuationTicket,										// 부여권 없음
		NotEnoughLapis,															// 라필리스 부족
		OpalSocketCarved,														// 오팔 소켓 세공됨
	}

	/// <summary>
	/// The member names are used as TabButtonController.Type strings, parsed back in OnSetPage and
	/// built into localization keys such as "UI.Enhance.RevaluationTarget". Their order matches the
	/// tabs list indices 0 to 4 that Init assigns.
	/// </summary>
	public enum TabMenuType
	{
		Enhance,
		Reidentify,
		Revaluation,
		EnhanceSuccession,
		SocketCarve,
	}

	/// <summary>
	/// Must hold at least five toggles in TabMenuType order, because Init and Start index tabs[0]
	/// through tabs[4] directly; null entries are skipped only when subscribing to events.
	/// </summary>
	public List<UIToggle> tabs = new List<UIToggle>();
	public PopupEnhanceSelectedItem PopupEnhanceSelectedItem;
	public PopupEnhanceResult PopupEnhanceResult;
	public PopupEnhanceItemfunc PopupEnhanceItemfunc;
	/// <summary>
	/// Main list on the left of the screen; each tab's list callback, and requestSocketCarveItems,
	/// refills it through InitItemList.
	/// </summary>
	public EnhancePageListController itemList;
	public EnhanceMaterialPageListController enhanceMaterialPageList;												// 강화 재료 목록 리스트 컨트롤러
	public UILabel labelTarget;
	public UILabel labelMaterial;
	public UILabel labelItemCnt;
	public UILabel labelRequestSelect;
	public UILabel labelAbillityCurrentTitle;
	public UILabel labelAbillityNextTitle;
	public UILabel labelResultEnhanceSuccessionGold;
	public UILabel labelResultEnhanceSuccessionCash;
	public UILabel labelPopupHelpTitle;
	public UILabel labelPopupHelpDesc;
	public UILabel labelHelpReidentify;

	public GameObject buttonClose;
	public GameObject buttonEnhanceSuccessionClose;
	public GameObject helpPopup;
	public GameObject bgEnhanceSuccession;
	public GameObject bgResultEnhanceSuccessionSelectedByGold;
	public GameObject bgResultEnhanceSuccessionSelectedByCash;
	public GameObject iconEnhanceUpEvent;
	public GameObject ticketSuccessionIcon;
	public UIButton SocketButton;
	[SerializeField] private GameObject socketCarvingTabLock;
	[SerializeField] private UILabel socketCarvingTabLockLabel;

	/// <summary>
	/// Compared by name with the item grade in the material callbacks, so any value other than All
	/// keeps only items whose grade enum has the same name.
	/// </summary>
	[HideInInspector] public EnhanceMaterialPageListController.FilterType materialFilterType;						// 강화, 재감정, 재세공에서 재료의 필터타입 (전체, 등급별 나누기)

	// 강화 결정 이펙트
	private bool isSuccess;
	/// <summary>
	/// Holds the socket-carve result from UI_OnRequestSocketCarve; ShowEnhanceResult sets it back
	/// to null, so the skip-ahead path only shows an item for socket carving.
	/// </summary>
	private SlotData resultItem;

	public bool isSetResult;																							// 결과창으로 이동하기 직전에 현재 선택된 상태에서 강화, 확장 등의 수행을 했을때의 컨트롤하기 위한 체크변수

	// 재감정 관련 변수
    public GameObject helpReidentify;
    public UILabel labelTooltipReidentify;

	/// <summary>
	/// Prefix for tab title keys, e.g. "UI.Enhance." plus Reidentify gives "UI.Enhance.Reidentify".
	/// </summary>
	private string EnhanceTag = "UI.Enhance.";

    /// <summary>
    /// Init replaces this default and enhanceSuccessionOpenLevel with values from Constants; the
    /// lock overlays in Start compare the player level with them.
    /// </summary>
    private int reidentifyOpenLevel = 12;
	private int enhanceSuccessionOpenLevel = 20;
    /// <summary>
    /// Not reassigned in Init; OnSetPage hides SocketButton while the player level is below this
    /// value.
    /// </summary>
    private int socketOpenLevel = 10;

	private string popupTitle = string.Empty;

    // 결과 팝업이 열려있는지 체크하는 변수
	public bool isEnhancePopupOn;
	
	[HideInInspector] public PopupType popupType = PopupType.None;													// Popup 타입을 어떤것으로 설정할지 정보 저장소. PopupCommonController.cs에서 사용
	[HideInInspector] public TabMenuType selectedType = TabMenuType.Enhance;										// 선택된 탭을 정보 저장소.
	[HideInInspector] public SlotData selectedItemData;																// 선택된 강화 장착아이템 정보 저장소.
	[HideInInspector] public SlotData selectedMaterialData;															// 선택된 강화, 재감정, 재세공의 재료아이템 정보 저장소.
	
	/// <summary>
	/// Taken from the enhancement success-rate event; the badge shows rateValue minus 100, so a
	/// rate of 130 is displayed as 30.
	/// </summary>
	[HideInInspector] public int rateValue;
	
	/// <summary>
	/// Shared by many methods. Each use first sets Length to 0, so text from an earlier message
	/// never carries into the next one.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	// 강화로 변경되는 능력치
	private Status originalStatus;
	/// <summary>
	/// originalStatus, currentStatus and nextStatus are stored by UI_OnEnhanceData and later passed
	/// to PopupEnhanceResult.OnSetResult.
	/// </summary>
	private Status currentStatus;
	private Status nextStatus;
	
	/// <summary>
	/// One-shot flag for OnSetPage: when set, the page uses the inventory's selected item instead
	/// of cancelling the current selection. OnSetPage clears it on first use.
	/// </summary>
	private bool isItemPreSelected = false;
	/// <summary>
	/// Set when the scene is entered with EnhanceTab "Enhance"; UpdateBuffEvent then calls
	/// setEnhanceMode, which clears it only once an item is selected.
	/// </summary>
	private bool isEnhanceModeDirectly = false;
	/// <summary>
	/// Holds the latest reidentify or revaluation result item returned by the server callbacks.
	/// </summary>
	public SlotData resultReidentifyItemData;

	/// <summary>
	/// Wires each tab to OnSelectTab, gives tabs 0 to 4 their type and localized title, carries
	/// over an item already selected in the inventory, hides the succession visuals and sorts the
	/// inventory.
	/// </summary>
	public override void Init()
	{
		reidentifyOpenLevel = Constants.OPEN_REIDENTIFY_LEVEL;
		enhanceSuccessionOpenLevel = Constants.OPEN_ENHANCESUCCESSION_LEVEL;
		
		// Tab 관련 초기화 
		foreach(UIToggle tab in tabs)
		{
			if(tab != null)
			{
				EventDelegate.Add(tab.onChange, OnSelectTab);
			}
		}

		// The Type strings are parsed back into TabMenuType in OnSetPage, so they must be exact
		// enum names.
		tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Enhance.ToString();
		tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Reidentify.ToString();
		tabs[2].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Revaluation.ToString();
		tabs[3].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.EnhanceSuccession.ToString();
		tabs[4].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.SocketCarve.ToString();

		// Titles come from EnhanceTag plus the enum name, e.g. "UI.Enhance.EnhanceSuccession".
		tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(EnhanceTag+TabMenuType.Enhance.ToString());
		tabs[1].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(EnhanceTag+TabMenuType.Reidentify.ToString());
		tabs[2].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(EnhanceTag+TabMenuType.Revaluation.ToString());
		tabs[3].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(EnhanceTag+TabMenuType.EnhanceSuccession.ToString());
		tabs[4].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(EnhanceTag+TabMenuType.SocketCarve.ToString());

		// InvenManager에서 선택된 아이템 가져오기
		if(SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem != null)
		{
			// Carries the inventory's selection into this screen; setEnhanceMode and the
			// pre-select path of OnSetPage rely on it.
			selectedItemData = SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem;
		}

		// Succession background and labels stay hidden until OnSetPage selects the
		// EnhanceSuccession tab.
		UI_OnSetEnhanceSuccessionEnable(false);

		// 재감정 툴팁 라벨 내용채우기
		labelTooltipReidentify.text = string.Format("{0} {1}",Locale.Locale.Localize("UI.Status.Armor"),"+117");

        // Sorts the inventory before any tab asks InventoryManager for its lists.
        SingletonMonoBehaviour<InventoryManager>.Instance.Sort();
	}
	
	void Start()
	{
		// Buttons 초기화
		buttonClose.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.level < reidentifyOpenLevel);
		// The overlay is active only while the player level is below the unlock level.
		// GameObject.Find only returns active objects, so the named close labels must be active in
		// the scene when Start runs.
		if(buttonClose.activeSelf)
		{
			var labelComponent = GameObject.Find("Reidentify_CloseLabel").GetComponent<UILabel>();
			labelComponent.text = string.Format(Locale.Locale.Localize("UI.Common.Level"),reidentifyOpenLevel.ToString());
			var label2Component = GameObject.Find("Revaluation_CloseLabel").GetComponent<UILabel>();
			label2Component.text = string.Format(Locale.Locale.Localize("UI.Common.Level"),reidentifyOpenLevel.ToString());
		}
		
		// Same lock check for enhance succession, using its own unlock level and label.
		buttonEnhanceSuccessionClose.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.level < enhanceSuccessionOpenLevel);
		if(buttonEnhanceSuccessionClose.activeSelf)
		{
			var labelComponent = GameObject.Find("EnhanceSuccession_CloseLabel").GetComponent<UILabel>();
			labelComponent.text = string.Format(Locale.Locale.Localize("UI.Common.Level"),enhanceSuccessionOpenLevel.ToString());	
		}

		// Socket carving's lock uses Constants.OPEN_SOCKETCARVING_LEVEL directly and a serialized
		// label instead of GameObject.Find.
		socketCarvingTabLock.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.level < Constants.OPEN_SOCKETCARVING_LEVEL);
		if( socketCarvingTabLock.activeSelf)
		{
			socketCarvingTabLockLabel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.OPEN_SOCKETCARVING_LEVEL.ToString());
		}

		// 튜토리얼 연출 이벤트 체크
		SingletonMonoBehaviour<TutorialManager>.Instance.OnEnterEnhance();

        // 강화버프속성 가져오기
        SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.onUpdated = UpdateBuffEvent;
        // onUpdated is assigned, not added to, so UpdateBuffEvent replaces any earlier callback on
        // the event container before the account is refreshed.
        SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();

		// 다른 화면에서 특정 탭으로 바로 들어온 경우 작업
		if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("EnhanceTab"))
        {
			// A tab requested by another scene is marked startsActive and set active, and
			// isItemPreSelected is set so OnSetPage keeps the item picked in the inventory.
			if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["EnhanceTab"] == "ReIdentify")
            {
                tabs[1].startsActive = true;
                tabs[1].gameObject.GetComponent<TabButtonController>().OnSetActiveTab(true);
                isItemPreSelected = true;
                selectedType = TabMenuType.Reidentify;
            }
			else if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["EnhanceTab"] == "Revaluation")
			{
                tabs[2].startsActive = true;
                tabs[2].gameObject.GetComponent<TabButtonController>().OnSetActiveTab(true);
                isItemPreSelected = true;
                selectedType = TabMenuType.Revaluation;
			}
			else if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["EnhanceTab"] == "SocketCarving")
			{
                tabs[4].startsActive = true;
                tabs[4].gameObject.GetComponent<TabButtonController>().OnSetActiveTab(true);
                isItemPreSelected = true;
                selectedType = TabMenuType.SocketCarve;
			}
			else if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["EnhanceTab"] == "Enhance")
            {
				// Enhance gets no tab change here; the fallback below clicks tab 0, and
				// UpdateBuffEvent later runs setEnhanceMode.
				isEnhanceModeDirectly = true;
            }
			// Removed after use so that a later entry without the key opens on the default tab.
			SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("EnhanceTab");
		}

        // If no tab starts active (no key was given, or the key was "Enhance"), this clicks the
        // first tab with isItemPreSelected set, so the first OnSetPage keeps any carried-over
        // item.
        if (tabs.Find(delegate (UIToggle obj) { bool value = true; return obj.startsActive == value; }) == null)
        {
            isItemPreSelected = true;
            tabs[0].SendMessage("OnClick");
        }
    }

	/// <summary>
	/// Opens the selected-item panel and requests both materials and stat data for the carried-over
	/// item. When nothing is selected it does nothing, and isEnhanceModeDirectly stays set for the
	/// next UpdateBuffEvent.
	/// </summary>
	void setEnhanceMode()
	{
        if (selectedItemData != null)
        {
			isEnhanceModeDirectly = false;
			UI_OnEnhanceSelectedItemEnable();
			UI_GetEnhanceMaterials(selectedItemData.UniqueId, (int)selectedItemData.enhanceLevel);
			UI_GetEnhanceData(selectedItemData.UniqueId);
		}
    }
	
	// 재감정 중에만 보여주는 툴팁화면 관리
	void Update()
    {
        // Checked every frame: the reidentify tooltip shows only on the Reidentify or Revaluation
        // tab while the selection popup is closed.
        helpReidentify.SetActive(((selectedType == TabMenuType.Reidentify || selectedType == TabMenuType.Revaluation) && !PopupEnhanceSelectedItem.gameObject.activeSelf));
    }
    
    /// <summary>
    /// Plays the click sound on the pressed object, then branches on the object's name.
    /// </summary>
    public void OnClickButtonEvent(GameObject _go)
    {
		// The sound component is added on the first click, and later clicks reuse it.
		if(_go.GetComponent<UISoundController>()==false)
		{
			_go.AddComponent<UISoundController>();
		}
		_go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		_go.GetComponent<UISoundController>().Play();		

		// Enum.Parse throws for a name that is not a ButtonType member, so only buttons named
		// exactly after the enum may call this method.
		switch((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
		{
			case ButtonType.Button_GoLobby:						SceneLoader.LoadBack();		break;
			
			case ButtonType.Button_Cancel:																														// 강화, 재감정, 재세공, 강화이월 선택한 장비의 선택 취소 (팝업창 닫기)
				UI_OnEnhanceSuccessionPreviewEnable(false);
				PopupEnhanceSelectedItem.Hide();
				selectedItemData = null;
				selectedMaterialData = null;
				// The inventory's selection is cleared too, so Init or a later pre-select does not
				// bring the cancelled item back.
				SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem = null;
				// The material filter is reset only on the Enhance tab, the only tab whose popup
				// shows the filter button.
				if(selectedType == TabMenuType.Enhance)
				{
					materialFilterType = EnhanceMaterialPageListController.FilterType.All;
					enhanceMaterialPageList.labelChangeFilter.text = Locale.Locale.Localize("UI.ItemGrade.All");
				}
				break;
		
			case ButtonType.Button_Close:																														// 닫힘버튼 클릭 화살표 있는거
			
				// Acts only while the lock overlay is shown, meaning the player is below
				// reidentifyOpenLevel.
				if(buttonClose.activeSelf == true)
				{
					popupType = PopupType.ClosetButton;

					// Builds the level text: a color tag, the localized level word, a space, the
					// unlock level and the closing [-]. It becomes the second format argument of
					// the tutorial message.
					builder.Length = 0;
                    builder.Append("[e10702]");
					builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
					builder.Append(reidentifyOpenLevel);
					builder.Append("[-]");

					var msg1 = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Reidentify"), 
                        "[e10702][" + Locale.Locale.Localize("UI.Lobby.Reidentify") + "][-]", 
                        builder.ToString());
					
					// popupType is set to ClosetButton first, and SendPopupOk treats that type as
					// a plain close.
					UI_OnShowPopup(Popup.PopupSetType.OneButton, msg1, 20, "Reidentify");
				}
				
				break;
		
			case ButtonType.Button_Help:
				// The succession tab has its own help text; every other tab shows the general
				// enhance help.
				if(selectedType == TabMenuType.EnhanceSuccession)
                {
                    labelPopupHelpTitle.text = Locale.Locale.Localize("UI.Help.EnhanceSuccession.Title");
                    labelPopupHelpDesc.text = Locale.Locale.Localize("UI.Help.EnhanceSuccession.Desc");
                }
                else
                {
                    labelPopupHelpTitle.text = Locale.Locale.Localize("UI.Help.Enhance.Title");
                    labelPopupHelpDesc.text = Locale.Locale.Localize("UI.Help.Enhance.Desc");
                }
				helpPopup.GetComponent<PopupWindow>().Show();
				break;
			case ButtonType.Button_UnlockEnhanceSuccession:
				// Same locked-tab message as Button_Close, but for enhance succession and its
				// unlock level.
				if(buttonEnhanceSuccessionClose.activeSelf == true)
				{
					popupType = PopupType.ClosetButton;

					builder.Length = 0;
                    builder.Append("[e10702]");
					builder.Append(Locale.Locale.Localize("UI.Status.Level"));
                    builder.Append(" ");
					builder.Append(enhanceSuccessionOpenLevel);
					builder.Append("[-]");
					
					var msg2 = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.EnhanceSuccession"), 
					                        "[e10702][" + Locale.Locale.Localize("UI.Enhance.EnhanceSuccession") + "][-]", 
					                        builder.ToString());
                 
					UI_OnShowPopup(Popup.PopupSetType.OneButton, msg2, 20, "EnhanceSuccession");
				}
				break;
		}
	}

    // 강화이벤트 가져오기
    void UpdateBuffEvent()
    {
        // 이벤트 아이콘 숨기기
        showEventIcon(false);
		// 강화 탭이 아닌경우 지우기
        if (selectedType != TabMenuType.Enhance) return;
        
		// 현재 진행중인 강화 확률 이벤트 확인
        List<GameEvent> list = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;
        // Takes the rate of the first success-rate event in the list and ignores later ones. If
        // none exists, rateValue keeps its earlier value but the icon stays hidden.
        bool exist = false;
        foreach (GameEvent ev in list)
            if (ev.type == GameEvent.GameEventType.EQUIPMENT_ENHANCEMENT_SUCCESS_RATE)
            {
                rateValue = ev.rate;
                exist = true;
                break;
            }
		
		// 강화모드 미리 설정
		if(isEnhanceModeDirectly)
		{
			// Reached only on the Enhance tab because of the early return above, so a direct
			// enhance entry waits until that tab is active.
			setEnhanceMode();
		}

        // 이벤트 아이콘 표시
        if (exist) showEventIcon(true);            
    }
    /// <summary>
    /// Shows or hides the event badge; when shown, it fills the child label named
    /// "Label_EnhanceRateUp" with rateValue minus 100.
    /// </summary>
    private void showEventIcon(bool visible)
    {
        iconEnhanceUpEvent.SetActive(visible);
        if (visible)
        {
            UILabel[] components = iconEnhanceUpEvent.GetComponentsInChildren<UILabel>();
            foreach (UILabel c in components)
            {
                if (c.name == "Label_EnhanceRateUp")
                {
					c.text = string.Format(Locale.Locale.Localize("UI.Event.EnhanceRateUp"), (rateValue - 100).ToString());
                    break;
                }
            }
        }
    }

	// 강화, 재감정, 재세공에서 선택된 장비 취소
	void clickCancelButton()
	{
		// Cancels by sending the real cancel button through OnClickButtonEvent, click sound
		// included. If no active object named Button_Cancel exists, nothing is cleared.
		GameObject button = GameObject.Find("Button_Cancel");
		if(button != null)
		{
			OnClickButtonEvent(button);
		}
	}
	
	
	
	
	
	
	// 선택된 탭 처리 로직 - 재설정
    private void OnSelectTab()
    {
		// onChange fires for the toggle turning off as well as the one turning on; only the toggle
		// turning on rebuilds the page.
		if(UIToggle.current.value == true)
		{
			// 탭 관련 처리
			string tabType = UIToggle.current.GetComponent<TabButtonController>().Type;
			// The page is set before UpdateBuffEvent so that its tab check sees the new
			// selectedType.
			OnSetPage(tabType);

		    // 강화버프속성 가져오기
		    UpdateBuffEvent();
        }
    }
    
    void OnSetPage(string _selectedTabType)
    {
		// Clone of the inventory selection, kept until the tab's list request is sent and then
		// passed to OnClickItemSlot.
		SlotData tempItemData = null;

		// Parse throws if the tab's Type string is not a TabMenuType name.
		selectedType = (TabMenuType)Enum.Parse(typeof(TabMenuType), _selectedTabType);
		
		// While the result popup is open, the selection is neither cancelled nor replaced. This
		// lets the refresh that OnRequestEnhanceGold and the socket requests trigger keep the item
		// under work; otherwise, without a pre-select, the current selection is cancelled.
		if(PopupEnhanceResult==null || !PopupEnhanceResult.gameObject.activeSelf)
		{
			// 장비창에서 클릭된 아이템이 있다면, 장색세공, 재감정, 재세공에 해당되면 바로 여기서 처리
			if(isItemPreSelected)
			{
				// Cleared at once, so only the first page set after entry uses the pre-selected
				// item.
				isItemPreSelected = false;
				if(_selectedTabType == TabMenuType.SocketCarve.ToString())
				{
					if(SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem != null)
					{
						tempItemData = SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem.Clone();
					}

				}
				else if(_selectedTabType == TabMenuType.Reidentify.ToString() || _selectedTabType == TabMenuType.Revaluation.ToString())
				{
					if(SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem != null)
					{
						// Reidentify and revaluation reset the selected-item panel before the
						// cloned item is clicked below.
						UI_OnEnhanceSelectedItemEnable();
						tempItemData = SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem.Clone();
					}
				}
				// 장비 강화 창을 누른 상태에서 장비 하나를 넣어둔 상태라면
				else if(_selectedTabType == TabMenuType.Enhance.ToString() && selectedItemData != null)
				{
					// A pre-selected item that is already at maximum enhancement is rejected with
					// an error popup and the selection is cancelled.
					if(selectedItemData.isMaxEnhanced())
					{
						popupType = PopupType.SelectEnhanceMaxLevel;
						UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.Error.MaxLevel");
						clickCancelButton();
					}
				}
			}
			else
			{
				// 초기화
				clickCancelButton();
			}
		}
		
		// (탭 관련 처리)
		// 소켓 버튼 사용에 관하여
		// 강화, 재감정, 재세공, 강화이월의 타입별 타이틀 문서 번역명 변경

		SocketButton.gameObject.SetActive(_selectedTabType == TabMenuType.SocketCarve.ToString());

		// The socket button appears only on the SocketCarve tab and only while the player level is
		// at least socketOpenLevel.
		if(SocketButton.gameObject.activeSelf && SingletonMonoBehaviour<PlayerManager>.Instance.level < socketOpenLevel)
		{
			SocketButton.gameObject.SetActive(false);
		}

		// Succession visuals are turned on for the succession tab and off for every other tab.
		UI_OnSetEnhanceSuccessionEnable(selectedType == TabMenuType.EnhanceSuccession? true : false);
		
		// (탭 관련 처리) 선택된 탭의 타입에 따른 타이틀 문서 번역명 자동변환
		builder.Length = 0;                                             builder.Append("UI.Enhance."); builder.Append(selectedType); builder.Append("Target");
		// Key example: on the Reidentify tab this localizes "UI.Enhance.ReidentifyTarget"; the
		// next key ends in "Material".
		labelTarget.text = Locale.Locale.Localize(builder.ToString());
		
		builder.Length = 0;                                             builder.Append("UI.Enhance."); builder.Append(selectedType); builder.Append("Material");
		labelMaterial.text = Locale.Locale.Localize(builder.ToString());

		if(selectedType == TabMenuType.EnhanceSuccession)
            labelAbillityCurrentTitle.text = Locale.Locale.Localize("UI.Enhance.ResultEnhanceSuccessionGold");
        else if(selectedType == TabMenuType.SocketCarve)
            labelAbillityCurrentTitle.text = Locale.Locale.Localize("UI.Enhance.SocketCarve.CurrentState");
        else
			labelAbillityCurrentTitle.text = Locale.Locale.Localize("UI.Enhance.CurrentAbillityTitle");

		// Builds e.g. "UI.Enhance.NextRevaluationTitle"; only the final else branch uses it.
		builder.Length = 0;                                             builder.Append("UI.Enhance.Next"); builder.Append(selectedType); builder.Append("Title");
		if(selectedType == TabMenuType.EnhanceSuccession)
			labelAbillityNextTitle.text = "[ff3aff]" + Locale.Locale.Localize("UI.Enhance.ResultEnhanceSuccessionCash");
        else if(selectedType == TabMenuType.SocketCarve)
			labelAbillityNextTitle.text = "[19f924]" + Locale.Locale.Localize("UI.Enhance.NextSocketCarveTitle");
		else
			labelAbillityNextTitle.text = "[19f924]" + Locale.Locale.Localize(builder.ToString());
		
		// (탭 관련 처리) 탭에 따른 아이콘 변경
		if(selectedType == TabMenuType.EnhanceSuccession)
			ticketSuccessionIcon.GetComponent<UISprite>().spriteName = "icon_Enhance Succession";
        else if(selectedType == TabMenuType.SocketCarve)
            ticketSuccessionIcon.GetComponent<UISprite>().spriteName = "icon_lapis";
        else
			ticketSuccessionIcon.GetComponent<UISprite>().spriteName = "icon_ReidentifyvaluationTicket";
		
		// Each tab sets its prompt, requests its item list and sets the popup's button layout;
		// tabs that take a pre-selected item click it after the list request.
		switch(selectedType)
		{
			// 강화인 경우
			case TabMenuType.Enhance:
			{
				labelRequestSelect.text = Locale.Locale.Localize("UI.Enhance.RquestSelectEnhanceItem");
				labelHelpReidentify.text = string.Empty;
				
				// 강화 가능한 아이템 목록 요청
				UI_SetEnhanceItemList();
				
				// 강화 타입에 맞게 버튼 강화, 취소 버튼만 보이게끔
				PopupEnhanceSelectedItem.SetTwoButtonMode();
				
				// Page-view tracking for the enhance tab; reidentify and revaluation track their
				// own paths below.
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Enhance/Enhance");
			}
			break;
			
			// 감정인 경우
			case TabMenuType.Reidentify:
			{
				labelRequestSelect.text = Locale.Locale.Localize("UI.Enhance.RquestSelectReidentifyItem");
				labelHelpReidentify.text = Locale.Locale.Localize("UI.Enhance.ReidentifyHelpInfo");
				
				UI_SetReidentifyItemList();
				PopupEnhanceSelectedItem.SetThreeButtonMode(selectedType);

				// The cloned pre-selected item is clicked as if picked from the list, which opens
				// its material popup.
				if(tempItemData != null)
				{
					OnClickItemSlot(tempItemData, string.Empty);
				}
				
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Enhance/Identify");
			}
			break;
			
			// 재세공인 경우
			case TabMenuType.Revaluation:
			{
				labelRequestSelect.text = Locale.Locale.Localize("UI.Enhance.RquestSelectRevaluationItem");
				labelHelpReidentify.text = Locale.Locale.Localize("UI.Enhance.RevaluationHelpInfo");
				
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Enhance/Valuation");
				
				UI_SetRevaluationItemList();
				
				PopupEnhanceSelectedItem.SetThreeButtonMode(selectedType);
				
				if(tempItemData != null)
				{
					OnClickItemSlot(tempItemData, string.Empty);
				}
			}
			break;
			
			// 강화이월인 경우
			case TabMenuType.EnhanceSuccession:
			{
				labelRequestSelect.text = Locale.Locale.Localize("UI.Enhance.RquestSelectEnhanceSuccessionItem");
				
				// Succession overrides the target and material labels built from keys above with
				// its own wording.
				labelTarget.text = Locale.Locale.Localize("UI.Enhance.EnhanceSuccessionExistingMaterial");
				labelMaterial.text = Locale.Locale.Localize("UI.Enhance.EnhanceSuccessionTarget");
				
				UI_RequestEnhanceSuccessionExistingItemList();
				
				PopupEnhanceSelectedItem.SetTwoButtonMode();
			}
			break;

			case TabMenuType.SocketCarve:
			{
				labelRequestSelect.text = Locale.Locale.Localize("UI.Enhance.SocketCarve.Select");

				// Socket carving builds its list at once from inventory data rather than waiting
				// for a callback.
				requestSocketCarveItems();

				PopupEnhanceSelectedItem.SetTwoButtonMode();

				if(tempItemData != null)
				{
					OnClickItemSlot(tempItemData, string.Empty);
				}
				break;
			}
		}
    }
	
	
	// 목록에서 클릭된 아이템에 대한 정보 (변화된 아이템에 대한 확장을 할때 널정보가 들어오면 안됨)
    public void OnClickItemSlot(SlotData _enhanceItemInfo, string _name)
    {
		// 강화, 재감정, 재세공의 장비 목록 측의 아이템을 선택했을 경우
        if(PopupEnhanceSelectedItem != null && !PopupEnhanceSelectedItem.gameObject.activeSelf)
        {
			// When the selection popup is closed, the clicked item becomes the target and the tab
			// decides what to request. When the popup is open, the click is a material choice or a
			// tap on one of the popup's own slots.
			selectedItemData = _enhanceItemInfo;
			
			switch(selectedType)
			{
				case TabMenuType.Enhance:
				// A maxed item is refused with an error popup, but it stays in selectedItemData.
				if(selectedItemData.isMaxEnhanced())
				{
					popupType = PopupType.SelectEnhanceMaxLevel;
					UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.Error.MaxLevel");
					return;
				}
				else
				{
					UI_GetEnhanceMaterials(selectedItemData.UniqueId, (int)selectedItemData.enhanceLevel);
					UI_GetEnhanceData(selectedItemData.UniqueId);
				}
				
				break;
				
				case TabMenuType.Reidentify:

				// When the reidentify count has reached its maximum, the gold and cash buttons are
				// locked before the materials are requested.
				if(selectedItemData.reidentifyCount == selectedItemData.reidentifyCountMax)
				{
					PopupEnhanceSelectedItem.setGoldButtonLock(true);
					PopupEnhanceSelectedItem.setCashButtonLock(true);
				}

				UI_GetReidentifyMaterial(selectedItemData.UniqueId, selectedItemData.itemData);
				break;
				
				case TabMenuType.Revaluation:
					if(selectedItemData.revaluationCount == selectedItemData.revaluationCountMax)
				{
					PopupEnhanceSelectedItem.setGoldButtonLock(true);
					PopupEnhanceSelectedItem.setCashButtonLock(true);
				}
				
				UI_GetRevaluationMaterials(selectedItemData.UniqueId, selectedItemData.itemData);
				
				// 높은 등급의 장비는 재세공 모드 변경
				if(selectedItemData.itemData.Grade >= ItemData.ItemGrade.Superior)
				{
					// Items of Superior grade or higher switch the popup to its special
					// revaluation mode.
					PopupEnhanceSelectedItem.SetMaoCoinRevaluationMode();
				}
				break;
				
				case TabMenuType.EnhanceSuccession:
				{
					// Succession needs a second list of items that can receive the level; the
					// popup opens in UI_OnResultEnhanceSuccessionTargetList.
					UI_RequestEnhanceSuccessionTargetList();
				}
				break;

				case TabMenuType.SocketCarve:
				{
					// An item whose socket is already Opal gets an info popup instead of the carve
					// popup.
					if(selectedItemData.gemSocketType == KritikaMobile.Network.Model.SocketType.Opal)
					{
						popupType = PopupType.OpalSocketCarved;
						UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.SocketCarve.Opal.Carved");
					}
					else
					{
						// Same Show, Init, then assign order as the material callbacks, with the
						// filter button hidden and the cash button unlocked.
						PopupEnhanceSelectedItem.Show();
						PopupEnhanceSelectedItem.buttonChangeFilter.SetActive(false);
						PopupEnhanceSelectedItem.Init();
						PopupEnhanceSelectedItem.SelectedItemData = selectedItemData;
						PopupEnhanceSelectedItem.MaterialDataList = SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketCarveMaterialItems(selectedItemData);
						PopupEnhanceSelectedItem.setCashButtonLock(false);
					}
				}
				break;
			}
        }
		// 강화, 재감정, 재세공, 강화이월 팝업창을 띄워놓은 상태
        else
        {
			// 아이템 상세정보 팝업 처리
			if(_name == "ItemSlot_target" || _name == "ItemSlot_material")
			{
				// The popup's target and material slots are named like this; tapping them opens
				// item details instead of changing the material.
				PopupEnhanceItemfunc.Show();
				PopupEnhanceItemfunc.Init();
			}
			else
			{
				// Any other click inside the open popup picks the material.
				selectedMaterialData = _enhanceItemInfo;
				
				// Equipped items cannot be used as materials, except on the succession tab.
				if(selectedMaterialData.IsEquipped && selectedType != TabMenuType.EnhanceSuccession)
				{
					SingletonMonoBehaviour<UIEnhanceManager>.Instance.popupType = PopupType.DontSelectEquipedItem;
					popupType = PopupType.Error;
					
					// Key example: on the Revaluation tab this builds
					// "UI.Enhance.DontRevaluationEquipedItem".
					builder.Length = 0;
					builder.Append("UI.Enhance.Dont");
					builder.Append(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType);
					builder.Append("EquipedItem");
					
					SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, builder.ToString());	
				}
				else
				{
					// Shows the gold confirmation; on the succession tab it also requests a
					// preview once both the source and the popup's item are set.
					PopupEnhanceSelectedItem.OnShowEnhanceConfirmGold();

					if(selectedType == TabMenuType.EnhanceSuccession && selectedItemData != null && PopupEnhanceSelectedItem.SelectedItemData != null)
					{
						UI_RequestPreviewEnhanceSuccessionItems(selectedItemData, _enhanceItemInfo);
					}
				}
			}
        }
    }

	// 강화 화면의 맨 마지막 popupwindow에서 확인(강화) 버튼을 눌렀을 때
    public void OnRequestEnhanceGold()
    {
		// 강화 결과 화면 열어주기
        if (PopupEnhanceResult != null && !PopupEnhanceResult.gameObject.activeSelf)
        {
        	// The result popup opens before the request is sent, so server callbacks find it
        	// active; an already open popup is left as it is.
        	if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
			gameObject.GetComponent<UISoundController>().Play();

            PopupEnhanceResult.Show();
            PopupEnhanceResult.Init();
			
			// For succession the popup shows the material item, the one that receives the enhance
			// level.
			if(selectedType == TabMenuType.EnhanceSuccession)
			{
				// 강화이월이 실패해도 선택된 재료템의 정보가 보이게끔 처리
				PopupEnhanceResult.SelectedItemData = selectedMaterialData;
			}
			else
			{
				PopupEnhanceResult.SelectedItemData = selectedItemData;
			}
        }
		
		// Sends the gold request for the current tab; socket carving uses RequestSocketCarveGold
		// instead.
		if(selectedType == TabMenuType.Enhance)
		{
			// 현재 선택된 아이템 정보와 선택된 강화 재료를 보내서 강화 처리하기
			UI_RequestEnhaceGold(selectedItemData.UniqueId, selectedMaterialData.UniqueId);
		}
		else if(selectedType == TabMenuType.Reidentify)
		{
			UI_RequestReidentifyGold(selectedItemData.UniqueId, selectedMaterialData.UniqueId);
		}
		else if(selectedType == TabMenuType.Revaluation)
		{
			UI_RequestRevaluationGold(selectedItemData.UniqueId, selectedMaterialData.UniqueId);
		}
		else if(selectedType == TabMenuType.EnhanceSuccession)
		{
			UI_RequestResultEnhanceSuccessionItem(false, selectedItemData, selectedMaterialData);
		}

		// Refreshes the page while the result popup is open, so OnSetPage keeps the selection
		// instead of cancelling it.
		OnSetPage(selectedType.ToString());
	}
	
	/// <summary>
	/// Opens the result popup, then asks InventoryManager to carve the selected item's socket with
	/// the selected material.
	/// </summary>
	public void RequestSocketCarveGold()
	{
		if (PopupEnhanceResult != null && !PopupEnhanceResult.gameObject.activeSelf)
		{
			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
			gameObject.GetComponent<UISoundController>().Play();
			
			PopupEnhanceResult.Show();
			PopupEnhanceResult.Init();
			PopupEnhanceResult.SelectedItemData = selectedItemData;
		}

		SingletonMonoBehaviour<InventoryManager>.Instance.RequestSocketCarve(selectedItemData, selectedMaterialData);

		OnSetPage(selectedType.ToString());
	}

	/// <summary>
	/// Cash variant of socket carving: no material is sent, only the target item.
	/// </summary>
	public void RequestSocketCarveCash()
	{
		if (PopupEnhanceResult != null && !PopupEnhanceResult.gameObject.activeSelf)
		{
			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
			gameObject.GetComponent<UISoundController>().Play();
			
			PopupEnhanceResult.Show();
			PopupEnhanceResult.Init();
			PopupEnhanceResult.SelectedItemData = selectedItemData;
		}

		SingletonMonoBehaviour<InventoryManager>.Instance.RequestSocketCarveCash(selectedItemData);
		
		OnSetPage(selectedType.ToString());
	}
    #region 강화

    // 인벤토리목록에서 강화 가능한 아이템 목록 모두 가져오기
    public void UI_SetEnhanceItemList()
    {
        // The answer comes back through UI_OnResultEnhanceItemList.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemList();
    }
    public void UI_OnResultEnhanceItemList(List<SlotData> list)
    {
        // Fills the main list and shows the count, e.g. the localized label followed by " : 7" for
        // seven items.
        itemList.InitItemList(list);
		
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
		builder.Append(" : ");
		builder.Append(list.Count);
		
		labelItemCnt.text = builder.ToString();
    }
    
    // 현재 장비를 강화하기 위한 재료를 인벤에서 가져오기 - for 강화, 강화이월
    public void UI_GetEnhanceMaterials(long _id, int _level)
    {
        // Materials come back through UI_OnResultEnhanceMaterials, which opens the popup.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceMaterialItemList(ItemData.InventoryTabType.EQUIPMENT_TAB, _id, _level);
    }
	// 강화 - 필터 추가하기.
	public void UI_GetEnhanceMaterialsByFilter(long _id, int _level)
	{
		// The answer goes to UI_OnResultEnhanceMaterialsByFilter, which only swaps the popup's
		// list.
		SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceMaterialItemListByFilter(ItemData.InventoryTabType.EQUIPMENT_TAB, _id, _level);
	}
	
    public void UI_OnGetEnhanceTraditinoMaterialCount()
    {
        
    }
    #endregion
    
    
    
    
    
    
    
    
    #region 강화 이월
    // 강화 이월을 할 수 있는 장비 목록 요청 (강화석을 최소 1개이상 가지고 있는 장비) - Initilize 강화이월
    public void UI_RequestEnhanceSuccessionExistingItemList()
    {
        // The answer is handled by UI_OnResultEnhanceSuccessionExistingItemList.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceSuccessionSourceList();
    }
    // 강화 이월을 할 수 있는 목록 결과 - 목록 그림
    public void UI_OnResultEnhanceSuccessionExistingItemList(List<SlotData> list)
    {
        // Same list and count update as the enhance list, for succession source items.
        itemList.InitItemList(list);
	
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
		builder.Append(" : ");
		builder.Append(list.Count);
		
		labelItemCnt.text = builder.ToString();
    }
    
    // 선택된 아이템에 대한 강화이월을 할 수 있는 목록 보내기 (강화 이월을 대상이 되는 타겟이 되는 목록)
    public void UI_RequestEnhanceSuccessionTargetList()
    {
        // Uses selectedItemData as the source; the answer opens the popup in
        // UI_OnResultEnhanceSuccessionTargetList.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceSuccessionTargetList(selectedItemData);
    }
    // 선택된 아이템에 대한 강화이월을 할 수 있는 목록 결과 - 팝업 띄워서 목록 표시
    public void UI_OnResultEnhanceSuccessionTargetList(List<SlotData> list)
    {
        // The popup opens with the chosen source as its item and the returned targets as its
        // materials, without the filter button.
        if(PopupEnhanceSelectedItem)
		{
			PopupEnhanceSelectedItem.Show();
			PopupEnhanceSelectedItem.buttonChangeFilter.SetActive(false);
			PopupEnhanceSelectedItem.Init();
			
			PopupEnhanceSelectedItem.SelectedItemData = selectedItemData;
			PopupEnhanceSelectedItem.MaterialDataList = list;
		}
    }
    
    // 강화 이월 결과를 보여주는 창 (우하단의 목적지)
    public void UI_RequestPreviewEnhanceSuccessionItems(SlotData existingItem, SlotData targetItem)
    {
        // The preview answer arrives in UI_OnResultPreviewEnhanceSuccessionItems.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceSuccessionPreview(existingItem, targetItem);
    }
    public void UI_OnResultPreviewEnhanceSuccessionItems(SlotData goldItem, SlotData cashItem)
    {
		// Turns on the gold and cash preview panels, then fills them with the two projected items.
		UI_OnEnhanceSuccessionPreviewEnable(true);
		PopupEnhanceSelectedItem.OnSetResultEnhanceSuccessionItem(goldItem, cashItem);
    }
    
    // 강화 이월 시도 결과
    public void UI_RequestResultEnhanceSuccessionItem(bool isCash, SlotData existingItem, SlotData targetItem)
    {
		// Cash and gold use different InventoryManager requests; both send only the two items'
		// unique ids.
		if(isCash)
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.RequestEnhanceSuccessionWithCash(existingItem.UniqueId, targetItem.UniqueId);
		}
		else
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.RequestEnhanceSuccessionWithGold(existingItem.UniqueId, targetItem.UniqueId);
		}
    }

    public void UI_OnResultEnhanceSuccessionItem(bool isSuccess, SlotData resultItem, int gold, int cash)
    {
        // 성공 여부에 따른 결과 보여주기. 실패, 성공시 결과 보여주기, 이펙트 보여주기
		if(isSuccess)
		{
			// On success the result becomes the material selection and its stats are requested, so
			// the result popup can show updated values.
			selectedMaterialData = resultItem; UI_GetEnhanceData(resultItem.UniqueId);

            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(resultItem,false);
            StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage(4));
        }
		
		// Started by name so OnShowEnhanceResult can stop it with StopCoroutine(string).
		StartCoroutine("ShowEnhanceResult", isSuccess);
    }
    public int UI_OnGetEnahnceSuccessionExistingItemEnhanceLevel()
    {
		// Reads the level from the popup's item, so the popup must already hold a selected item.
		return (int)PopupEnhanceSelectedItem.SelectedItemData.enhanceLevel;
    }
	
	// 강화, 재감정, 재세공, 강화이월에 처음 들어온 경우 선택 장비 쪽의 정보를 초기화 시켜주는 함수
	public void UI_OnEnhanceSelectedItemEnable()
	{
		// Resets the popup's selected-item area; setEnhanceMode and the reidentify pre-select call
		// it before loading an item.
		PopupEnhanceSelectedItem.OnSetEnhanceSelectedEnable();
	}
    #endregion
    
    // 강화 확률 비교
	public static int SortByProbability(SlotData a, SlotData b)
	{
		// Comparison for ascending order of enhance probability.
		return a.EnhanceTargetItemData.Probability.CompareTo(b.EnhanceTargetItemData.Probability);
	}

    /// <summary>
    /// Drops materials whose grade name differs from the active filter, sorts the rest and opens
    /// the selection popup with them.
    /// </summary>
    public void UI_OnResultEnhanceMaterials(List<SlotData> _list)
    {
		if(materialFilterType != EnhanceMaterialPageListController.FilterType.All)
		{
			List<SlotData> targetDeleteItem = new List<SlotData>();
			
			foreach(var temp in _list)
			{
				if(temp.itemData.Grade.ToString() != materialFilterType.ToString())
				{
					targetDeleteItem.Add(temp);
				}
			}
			
			// Items are removed in a second pass because removing from a List inside its own
			// foreach throws InvalidOperationException.
			foreach(var temp in targetDeleteItem)
			{
				_list.Remove(temp);
			}
		}
		
		// Order: higher probability first; at equal probability ENCHANT-group items first; then
		// lower grade, lower part value and lower enhance level. For example, items at 0.5 and 0.8
		// come out as 0.8, then 0.5.
		_list.Sort((x,y)=>{
			if (x.EnhanceTargetItemData.Probability > y.EnhanceTargetItemData.Probability)
				return -1;
			else if (x.EnhanceTargetItemData.Probability < y.EnhanceTargetItemData.Probability)
				return 1;
			if (x.itemData.EquipInfo.Group == ItemData.Equip.EquipmentGroup.ENCHANT && y.itemData.EquipInfo.Group != ItemData.Equip.EquipmentGroup.ENCHANT)
				return -1;
			else if (x.itemData.EquipInfo.Group != ItemData.Equip.EquipmentGroup.ENCHANT && y.itemData.EquipInfo.Group == ItemData.Equip.EquipmentGroup.ENCHANT)
				return 1;
			if (x.itemData.Grade < y.itemData.Grade)
				return -1;
			else if (x.itemData.Grade > y.itemData.Grade)
				return 1;
			if (x.itemData.EquipInfo.Part < y.itemData.EquipInfo.Part)
				return -1;
			else if (x.itemData.EquipInfo.Part > y.itemData.EquipInfo.Part)
				return 1;
			if (x.enhanceLevel < y.enhanceLevel)
				return -1;
			else if (x.enhanceLevel > y.enhanceLevel)
				return 1;
			return 0;
		});

		// The popup is opened fresh with the filter button shown, since only the Enhance tab
		// offers filtering.
		if(PopupEnhanceSelectedItem)
		{
			PopupEnhanceSelectedItem.Show();
			PopupEnhanceSelectedItem.buttonChangeFilter.SetActive(true);
			PopupEnhanceSelectedItem.Init();
			
			PopupEnhanceSelectedItem.SelectedItemData = selectedItemData;
			PopupEnhanceSelectedItem.MaterialDataList = _list;
		}
    }

	/// <summary>
	/// Same filtering and ordering as UI_OnResultEnhanceMaterials, but the popup already shown only
	/// gets a new list.
	/// </summary>
	public void UI_OnResultEnhanceMaterialsByFilter(List<SlotData> _list)
	{
		if(materialFilterType != EnhanceMaterialPageListController.FilterType.All)
		{
			List<SlotData> targetDeleteItem = new List<SlotData>();
			
			foreach(var temp in _list)
			{
				if(temp.itemData.Grade.ToString() != materialFilterType.ToString())
				{
					targetDeleteItem.Add(temp);
				}
			}
			
			foreach(var temp in targetDeleteItem)
			{
				_list.Remove(temp);
			}
		}
		
		_list.Sort((x,y)=>{
			if (x.EnhanceTargetItemData.Probability > y.EnhanceTargetItemData.Probability)
				return -1;
			else if (x.EnhanceTargetItemData.Probability < y.EnhanceTargetItemData.Probability)
				return 1;
			if (x.itemData.EquipInfo.Group == ItemData.Equip.EquipmentGroup.ENCHANT && y.itemData.EquipInfo.Group != ItemData.Equip.EquipmentGroup.ENCHANT)
				return -1;
			else if (x.itemData.EquipInfo.Group != ItemData.Equip.EquipmentGroup.ENCHANT && y.itemData.EquipInfo.Group == ItemData.Equip.EquipmentGroup.ENCHANT)
				return 1;
			if (x.itemData.Grade < y.itemData.Grade)
				return -1;
			else if (x.itemData.Grade > y.itemData.Grade)
				return 1;
			if (x.itemData.EquipInfo.Part < y.itemData.EquipInfo.Part)
				return -1;
			else if (x.itemData.EquipInfo.Part > y.itemData.EquipInfo.Part)
				return 1;
			if (x.enhanceLevel < y.enhanceLevel)
				return -1;
			else if (x.enhanceLevel > y.enhanceLevel)
				return 1;
			return 0;
		});

		if(PopupEnhanceSelectedItem)
		{
			PopupEnhanceSelectedItem.MaterialDataList = _list;
			
			// Shows the popup's warning when the filter leaves no materials.
			PopupEnhanceSelectedItem.setWarningActive(_list.IsNullOrEmpty());
		}
	}
	
	// 강화, 재감정, 재세공, 강화이월
    public void UI_GetEnhanceData(long _id)
    {
        // Stats arrive in UI_OnEnhanceData as original, current and next status.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemData(ItemData.InventoryTabType.EQUIPMENT_TAB, _id);
    }
    public void UI_OnEnhanceData(Status _originalStatus, Status _currentStatus, Status _nextStatus)
    {
		originalStatus = _originalStatus;
		currentStatus = _currentStatus;
		nextStatus = _nextStatus;
		
        // Opens the popup only if it is closed, then shows the stat change.
        if(!PopupEnhanceSelectedItem.gameObject.activeSelf) PopupEnhanceSelectedItem.Show();
        PopupEnhanceSelectedItem.OnSetEnhanceChangeAbillityInfo(_originalStatus, _currentStatus, _nextStatus);
    }
    
    // 강화, 재감정, 재세공, 강화이월 
    public void UI_RequestEnhaceGold(long _id, long _materialId)
    {
        // Gold enhance sends both the target and the material id; the cash version below sends
        // only the target.
        SingletonMonoBehaviour<InventoryManager>.Instance.EnhanceItemWithGold(_id, _materialId);
    }
    public void UI_RequestEnhanceCash(long _id)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.EnhanceItemWithCash(_id);
    }
    
	// 강화, 재감정, 재세공, 강화이월 서버로 부터 결과와 이펙트 보내주기
    public void UI_OnErrorEnhance(int errorCode, string message)
    {
		// On an error the result popup is closed without the effect, and the open flag is cleared.
		if(PopupEnhanceResult.gameObject.activeSelf)
		{
			PopupEnhanceResult.gameObject.SetActive(false);
			isEnhancePopupOn = false;
		}
    }

    /// <summary>
    /// A successful enhance at or above the message filter level is announced to the room. The
    /// message is built from selectedItemData, not from the returned item.
    /// </summary>
    public void UI_OnRequestEnhance(bool _success, SlotData _itemData, int _gold, int _cash)
    {
        if (_success && _itemData.enhanceLevel >= MessageFilterLevel.ItemEnhanceLevel)
        {
            ItemMessage itemMessage = new ItemMessage(selectedItemData.itemData, EventFrom.Enhance, (int)selectedItemData.enhanceLevel, selectedItemData.exLevel);
            SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(itemMessage.GetSendMessage());
        }
        
        // The result coroutine starts before the system message, for success and failure alike.
        StartCoroutine("ShowEnhanceResult", _success);
        if (_success)
        {
           SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(_itemData,false);
            StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage(4));
        }
    }
    
    
    
    
	
	// 강화 이월 결과 비쥬얼에 대한 처리. 누적된 변경될 강화정보에 대한 초기화
	public void UI_OnSetEnhanceSuccessionEnable(bool isEnable)
    {
		// Turns the succession background and both result labels on or off together.
		bgEnhanceSuccession.SetActive(isEnable);
		labelResultEnhanceSuccessionCash.enabled = isEnable;
		labelResultEnhanceSuccessionGold.enabled = isEnable;
    }

	
	/// <summary>
	/// Plays the effect, waits 3 seconds, and fills the result popup only if OnShowEnhanceResult
	/// has not done so; then it starts the auto-hide timer.
	/// </summary>
	IEnumerator ShowEnhanceResult(bool _success)
	{
		isSuccess = _success;
		// Cleared so a skip-ahead through OnShowEnhanceResult shows no stale socket-carve item.
		resultItem = null;
	
		// The effect is not restarted while the popup reports a success effect already running.
		if (PopupEnhanceResult != null && PopupEnhanceResult.isDoingEnhanceSuccessEffect==false)
		{
			PopupEnhanceResult.EnhanceEffect.gameObject.SetActive(true);
			PopupEnhanceResult.EnhanceEffect.StartEffect();
		}
		yield return new WaitForSeconds(3);

		if(PopupEnhanceResult != null && PopupEnhanceResult.gameObject.activeSelf)
		{
			// isEnhancePopupOn true means the result was already shown by the skip-ahead path, so
			// it is not written again.
			if(!isEnhancePopupOn)
			{
				// 강화 도중 장비 교체됨 문제 패치
				if(selectedType == TabMenuType.EnhanceSuccession)
				{
					PopupEnhanceResult.SelectedItemData = selectedMaterialData;
					// Succession always passes currentStatus as the after-state, whatever the
					// outcome.
					PopupEnhanceResult.OnSetResult(_success, originalStatus, currentStatus, null);
				}
				else
				{
					PopupEnhanceResult.SelectedItemData = selectedItemData;
					// Success shows nextStatus as the new stats; failure shows currentStatus
					// again, so the stats look unchanged.
					PopupEnhanceResult.OnSetResult(_success, originalStatus, _success? nextStatus: currentStatus,  null);
				}
			}
			// Marks the popup as shown, so a later OnShowEnhanceResult returns at once.
			isEnhancePopupOn = true;
			
			// The popup stays up for at most the 8 seconds set in HideEnhanceResultAuto.
			StartCoroutine("HideEnhanceResultAuto");
		}
	}

	/// <summary>
	/// Socket-carve version of ShowEnhanceResult: always shown as a success, and the returned item
	/// replaces the selection.
	/// </summary>
	IEnumerator showSocketCarveResult(SlotData result)
	{
		if (PopupEnhanceResult != null && PopupEnhanceResult.isDoingEnhanceSuccessEffect==false)
		{
			PopupEnhanceResult.EnhanceEffect.gameObject.SetActive(true);
			PopupEnhanceResult.EnhanceEffect.StartEffect();
		}
		yield return new WaitForSeconds(3);

		// 성공 이펙트 후 결과창 보여주기
		if(PopupEnhanceResult != null && PopupEnhanceResult.gameObject.activeSelf)
		{
			if(!isEnhancePopupOn)
			{
				// 강화 도중 장비 교체됨 문제 패치
				selectedItemData = result;
				PopupEnhanceResult.SelectedItemData = result;
				PopupEnhanceResult.OnSetResult(true, originalStatus, currentStatus, result);
			}
			isEnhancePopupOn = true;
			
			StartCoroutine("HideEnhanceResultAuto");
		}
	}
	
	/// <summary>
	/// Skip-ahead that shows the result at once. It works only while the popup is not yet marked
	/// shown, and it stops the timed coroutine.
	/// </summary>
	public void OnShowEnhanceResult()
	{
		if(isEnhancePopupOn)
		{
			return;
		}

		isEnhancePopupOn = true;

		// Stopping by name works because ShowEnhanceResult is always started with its string name.
		StopCoroutine("ShowEnhanceResult");

		if(PopupEnhanceResult.gameObject.activeSelf)
		{
			// 강화 도중 장비 교체됨 문제 패치
			if(selectedType == TabMenuType.EnhanceSuccession)
			{
				PopupEnhanceResult.SelectedItemData = selectedMaterialData;
				PopupEnhanceResult.OnSetResult(isSuccess, originalStatus, currentStatus, resultItem);
			}
			else
			{
				// resultItem was cleared at the start of ShowEnhanceResult, so the selection is
				// replaced only when a socket-carve result was stored later.
				if(resultItem != null)
				{
					selectedItemData = resultItem;
				}
				PopupEnhanceResult.SelectedItemData = selectedItemData;
				PopupEnhanceResult.OnSetResult(isSuccess, originalStatus, isSuccess? nextStatus: currentStatus, resultItem); 
			}
		}
	}

	/// <summary>
	/// Skip-ahead for socket carving; stops showSocketCarveResult and shows resultItem as the new
	/// selection.
	/// </summary>
	public void OnShowSocketCarveResult()
	{
		if(isEnhancePopupOn)
		{
			return;
		}
		
		isEnhancePopupOn = true;
		
		StopCoroutine("showSocketCarveResult");
		
		if(PopupEnhanceResult.gameObject.activeSelf)
		{
			selectedItemData = resultItem;
			PopupEnhanceResult.SelectedItemData = resultItem;
			PopupEnhanceResult.OnSetResult(true, originalStatus, currentStatus, resultItem); 
		}
	}

	// 일정 시간후에는 닫기
	IEnumerator HideEnhanceResultAuto()
	{
		yield return new WaitForSeconds(8);

        // 이 시간까지 유지 됬으면 팝업 닫기
		if(isEnhancePopupOn)
		{
			// Hides only if the popup still counts as shown after 8 seconds; an earlier manual
			// hide clears the flag first.
			isEnhancePopupOn = false;
			HideEnhanceResult();
		}
	}
	
	public void HideEnhanceResult()
	{
		// Stops the timer so a manual close does not trigger a second hide later.
		StopCoroutine("HideEnhanceResultAuto");

		if(PopupEnhanceResult != null && PopupEnhanceResult.gameObject.activeSelf)
		{
			// Clears the effect flag so the next operation plays its effect again.
			PopupEnhanceResult.isDoingEnhanceSuccessEffect = false;
			PopupEnhanceResult.Hide();
			isEnhancePopupOn = false;
			
            // 전투력 변경체크 플래그 on
            SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
		}

		// 선택된 탭의 아이템 목록 갱신
		if(selectedType == TabMenuType.Enhance)
		{
			// After every result the current tab's main list is requested again, so counts and
			// item states are refreshed.
			UI_SetEnhanceItemList();
		}
		else if (selectedType == TabMenuType.Reidentify)
		{
			UI_SetReidentifyItemList();
		}
		else if (selectedType == TabMenuType.Revaluation)
		{
			UI_SetRevaluationItemList();
		}
		else if (selectedType == TabMenuType.EnhanceSuccession)
		{
			UI_RequestEnhanceSuccessionExistingItemList();
		}
		else if (selectedType == TabMenuType.SocketCarve)
		{
			requestSocketCarveItems();
		}

		// 탭별 후처리
		switch(selectedType)
		{
			// The branches below read selectedItemData, so a result on the Enhance, Reidentify or
			// Revaluation tab needs a selected item when the popup is hidden.
			case TabMenuType.Enhance:
				// A maxed item of Rare grade or higher gets the two-button congratulation popup.
				// Its title button is handled in SendPopupTitleOk, which opens the mailbox in the
				// lobby. Lower grades only get the max-level error.
				if(selectedItemData.isMaxEnhanced() && selectedItemData.itemData.Grade >= ItemData.ItemGrade.Rare)
				{
					// 강화 창 닫기
					PopupEnhanceSelectedItem.Hide();

					popupType = PopupType.EnhanceMaxLevel;
					popupTitle = Locale.Locale.Localize("UI.Enhance.Congratulation");

					// If the grade color tag equals "[FFFFFF]", the name uses another fixed tag;
					// every other grade keeps its own color.
					string itemGrade = StaticFunctions.GetColorItemGrade(selectedItemData.itemData.Grade);
                    builder.Length = 0;
                    builder.Append("[");
					builder.Append((string)selectedItemData.itemData.Name);
                    builder.Append("]");
                    builder.Append("[-]");
                    string itemName = (itemGrade == "[FFFFFF]" ? "[3c3c3c]" : itemGrade) + builder.ToString();
                    string msg = "[7c0000]" + string.Format(Locale.Locale.Localize("UI.Enhance.EnhanceMaxLevel"), itemName) + "[-]";
                    // Two-button popup with a title; SendPopupTitleOk and SendPopupNo handle its
                    // buttons through popupType EnhanceMaxLevel.
                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 600, 300, msg, 20, 
						Locale.Locale.Localize("UI.Enhance.Congratulation"), //제목
						Locale.Locale.Localize("UI.Enhance.ToMailBox"), 
						Locale.Locale.Localize("UI.Enhance.EnhanceContinue")
					);
				}
				else if(selectedItemData.isMaxEnhanced())
				{
					// 선택 창 닫기
					PopupEnhanceSelectedItem.Hide();
					// A maxed item below Rare grade is dropped from the selection before the error
					// popup opens.
					selectedItemData = null;
					selectedMaterialData = null;

					// 에러 발생창 띄우기
					popupType = PopupType.Error;
					UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Enhance.Error.MaxLevel");
				}
				else
				{
					// An item not yet maxed stays selected; fresh stats and materials reopen its
					// popup for another attempt.
					UI_GetEnhanceData(selectedItemData.UniqueId);
					UI_GetEnhanceMaterials(selectedItemData.UniqueId, (int)selectedItemData.enhanceLevel);
				}
			break;
			
			case TabMenuType.Reidentify:			
				// Reidentify and revaluation reload the materials for the updated item, which the
				// result callbacks stored in selectedItemData.
				UI_GetReidentifyMaterial(selectedItemData.UniqueId, selectedItemData.itemData);
			break;
			
			case TabMenuType.Revaluation:
				UI_GetRevaluationMaterials(selectedItemData.UniqueId, selectedItemData.itemData);
			break;
			
			case TabMenuType.EnhanceSuccession:
				// 강화이월은 선택 해제
				PopupEnhanceSelectedItem.Hide();
				// Succession clears both selections and its preview panels after every result.
				UI_OnEnhanceSuccessionPreviewEnable(false);
				selectedItemData = null;
				selectedMaterialData = null;
			break;

			case TabMenuType.SocketCarve:
			{
				// Socket carving also closes the popup and drops both selections.
				PopupEnhanceSelectedItem.Hide();
				selectedItemData = null;
				selectedMaterialData = null;
				break;
			}
		}


		// 강화, 재감정, 재세공의 경우 재료 선택란 비우기
		if(PopupEnhanceSelectedItem && PopupEnhanceSelectedItem.gameObject.activeSelf)
		{
			// Empties the popup's material slot, so the next attempt needs a new choice.
			PopupEnhanceSelectedItem.SelectedMaterialData = null;
		}
	}
    #region 재감정

    // 인벤토리 쪽 목록 설정 - 재감정 가능한 아이템 리스트
    public void UI_SetReidentifyItemList()
    {
        // Answered by UI_OnResultReidentifyItemList.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetReidentifyItemList();
    }
    public void UI_OnResultReidentifyItemList(List<SlotData> _list)
    {
        // Fills the main list and count for reidentify.
        itemList.InitItemList(_list);
		
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
		builder.Append(" : ");
		builder.Append(_list.Count);
		
		labelItemCnt.text = builder.ToString();
    }
    
    // 재감정: 특정 아이템에 대하여 사용할 수 있는 재감정서 목록 요청
    public void UI_GetReidentifyMaterial(long _id, ItemData _itemData)
    {
        // The answer opens the popup in UI_OnResultReidentifyMaterial.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetReidentifyMaterialList(_id, _itemData);
    }
    // 재감정 재료 목록 결과 (확률 100%로 설정)
    public void UI_OnResultReidentifyMaterial(List<SlotData> _list)
    {
        // Each material is given a probability of 1.0f before it is shown.
        foreach (SlotData data in _list)
            data.EnhanceTargetItemData.Probability = 1.0f;
        
		if(PopupEnhanceSelectedItem)
		{
			PopupEnhanceSelectedItem.Show();
			PopupEnhanceSelectedItem.buttonChangeFilter.SetActive(false);
			PopupEnhanceSelectedItem.Init();
			
			PopupEnhanceSelectedItem.SelectedItemData = selectedItemData;
			PopupEnhanceSelectedItem.MaterialDataList = _list;
			// Opens the popup like the enhance path, then shows the reidentify stat panel instead
			// of the enhance stats.
			PopupEnhanceSelectedItem.OnSetReidentifyChangeAbillityInfo(selectedItemData);
		}
    }
    
    // 재감정(결과 확인 누르면)
    public void UI_RequestReidentifyGold(long _targetId, long _materialId)
    {
        // The gold request sends target and material; cash and ticket below send only the target.
        SingletonMonoBehaviour<InventoryManager>.Instance.IdentifyItemWithGold(_targetId, _materialId);
    }
    public void UI_RequestReidentifyCash(long _targetId)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.IdentifyItemWithCash(_targetId);
    }
    public void UI_RequestReidentifyTicket(long _targetId)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.IdentifyItemWithTicket(_targetId);
    }
    
    // 재감정(결과 이펙트)
    public void UI_OnRequestReidentify(bool _success, SlotData _itemData, int _gold, int _cash) 
    {
		// The selection is replaced with the returned item, so HideEnhanceResult reloads materials
		// for the updated item; the used material is cleared.
		StartCoroutine("ShowEnhanceResult", _success);

        resultReidentifyItemData = _itemData;
		
		selectedItemData = _itemData;
		selectedMaterialData = null;
    }
    #endregion

    #region 재세공

    // 인벤토리 목록 설정 - 재세공 가능한 아이템 리스트
    public void UI_SetRevaluationItemList()
    {
        // Answered by UI_OnResultRevaluationItemList.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetRevaluationItemList();
    }
    public void UI_OnResultRevaluationItemList(List<SlotData> _list)
    {
        // Fills the main list and count for revaluation.
        itemList.InitItemList(_list);
		
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
		builder.Append(" : ");
		builder.Append(_list.Count);
		
		labelItemCnt.text = builder.ToString();
    }
    
    // 재세공 - 재료를 위한 선택가능 목록 요청
    public void UI_GetRevaluationMaterials(long _targetId, ItemData _itemData)
    {
        // The answer opens the popup in UI_OnResultRevaluationMaterial.
        SingletonMonoBehaviour<InventoryManager>.Instance.GetRevaluationMaterialItemList(_targetId, _itemData);
    }
    // 재세공 - 재료 선택가능 목록 결과
    public void UI_OnResultRevaluationMaterial(List<SlotData> _list)
    {
        // Same forced 1.0f probability as reidentify materials.
        foreach (SlotData data in _list)
            data.EnhanceTargetItemData.Probability = 1.0f;
        
		if(PopupEnhanceSelectedItem)
		{
			PopupEnhanceSelectedItem.Show();
			PopupEnhanceSelectedItem.buttonChangeFilter.SetActive(false);
			PopupEnhanceSelectedItem.Init();
			
			PopupEnhanceSelectedItem.SelectedItemData = selectedItemData;
			PopupEnhanceSelectedItem.MaterialDataList = _list;
			// Shows the revaluation stat panel for the selected item.
			PopupEnhanceSelectedItem.OnSetRevaluationChangeAbillityInfo(selectedItemData);
		}
    }
    
    // 재세공(골드를 사용해서 재료로 장비를 요청)
    public void UI_RequestRevaluationGold(long _targetId, long _materialId)
    {
        // Material and gold request; the cash and ticket versions send only the target id.
        SingletonMonoBehaviour<InventoryManager>.Instance.RevaluateItemWithGold(_targetId, _materialId);
    }
    // 재세공(캐시를 사용해서 장비를 요청)
    public void UI_RequestRevaluationCash(long _targetId)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.RevaluateItemWithCash(_targetId);
    }
    // 재세공(티켓을 사용해서 장비를 요청)
    public void UI_RequestRevaluationTicket(long _targetId)
    {
        SingletonMonoBehaviour<InventoryManager>.Instance.RevaluateItemWithTicket(_targetId);
    }
    // 재세공
    public void UI_OnRequestRevaluation(bool _success, SlotData _itemData, int _gold, int _cash)
    {
		// Like the reidentify callback, but selectedMaterialData is left as it is.
		StartCoroutine("ShowEnhanceResult", _success);

		resultReidentifyItemData = _itemData;
		
        selectedItemData = _itemData;
    }
    #endregion
	
	/// <summary>
	/// Shows or hides the succession preview panels; when hiding, it also empties the gold and cash
	/// result labels.
	/// </summary>
	private void UI_OnEnhanceSuccessionPreviewEnable(bool isEnable)
    {
		bgResultEnhanceSuccessionSelectedByGold.SetActive(isEnable);
		bgResultEnhanceSuccessionSelectedByCash.SetActive(isEnable);

		// 강화이월시 결과창 정보 유효성 - 하단 정보창 채우기 (최초)
		PopupEnhanceSelectedItem.OnSetResultItemEnable(isEnable);
		
		// 강화이월을 처음 시작한 경우 하단부 버튼 정보 라벨 초기화 (최초)
		if(isEnable == false)
		{
			labelResultEnhanceSuccessionGold.text = string.Empty;
			labelResultEnhanceSuccessionCash.text = string.Empty;
		}
	}

	// 소켓세공 - 리스트 세팅 메서드 분리
	private void requestSocketCarveItems()
	{
		// The list comes back at once from InventoryManager, so the count label and the main list
		// are filled in the same call.
		List<SlotData> list = SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketCarveItems();
		
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
		builder.Append(" : ");
		builder.Append(list.Count);
		labelItemCnt.text = builder.ToString();
		
		itemList.InitItemList(list);
	}

	/// <summary>
	/// Stores the result as a success, then starts the timed socket-carve result display.
	/// </summary>
	public void UI_OnRequestSocketCarve(SlotData item)
	{
		isSuccess = true;
		resultItem = item;

		// Started by name so OnShowSocketCarveResult can stop it.
		StartCoroutine("showSocketCarveResult",  item);
	}
	
	// 에러 팝업 사용시 타입을 따지지 않고 항상 이 방식으로 통일해서 처리
	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
    {
        // Short form used for error and info popups, taking a localization key or a message and a
        // fixed size.
        Popup.ShowPopup(_type, "Root Panel", 490, 300, _str, 20);
    }
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _depth, string _title)
    {
        // Wider form with depth and title, used for the locked-tab messages.
        Popup.ShowPopup(_type, "Root Panel", 600, 300, _str, _depth, _title);
    }

    /// <summary>
    /// Plays the start sound and opens the result popup for cash operations; like
    /// OnRequestEnhanceGold, succession shows the material item.
    /// </summary>
    public void StartEnhanceEffect()
    {
		if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
		gameObject.GetComponent<UISoundController>().Play();

        if (PopupEnhanceResult != null && !PopupEnhanceResult.gameObject.activeSelf)
        {
            PopupEnhanceResult.Show();
            PopupEnhanceResult.Init();
			if(selectedType == TabMenuType.EnhanceSuccession)
			{
				// 강화이월이 실패해도 선택된 재료템의 정보가 보이게끔 처리
				PopupEnhanceResult.SelectedItemData = selectedMaterialData;
			}
			else
			{
				PopupEnhanceResult.SelectedItemData = selectedItemData;
			}
        }
    }
	
    #region popup send
    /// <summary>
    /// Handles the confirm button of whichever popup popupType names; the type is reset to None
    /// afterwards.
    /// </summary>
    void SendPopupOk()
    {
        switch (popupType)
        {
            // Error and ClosetButton popups need no action beyond closing.
            case PopupType.Error:                     
                break;
				
            // Cash confirmation sends the cash request for the current tab, then opens the result
            // popup through StartEnhanceEffect.
            case PopupType.EnhanceWithCash:
				if(selectedType == TabMenuType.Enhance)
				{
					UI_RequestEnhanceCash(selectedItemData.UniqueId);
				}
				else if(selectedType == TabMenuType.Reidentify)
				{
					UI_RequestReidentifyCash(selectedItemData.UniqueId);
				}
				else if(selectedType == TabMenuType.Revaluation)
				{
					UI_RequestRevaluationCash(selectedItemData.UniqueId);
				}
				else if(selectedType == TabMenuType.EnhanceSuccession)
				{
					UI_RequestResultEnhanceSuccessionItem(true, selectedItemData, selectedMaterialData);
				}
				else if(selectedType == TabMenuType.SocketCarve)
				{
					RequestSocketCarveCash();
				}
				
				StartEnhanceEffect();				
				break;

            // Gold succession goes through the same path as the gold confirm button.
            case PopupType.EnhanceSuccessionWithGold: OnRequestEnhanceGold(); break;
			
            case PopupType.ClosetButton: break;

			// 골드 충전하는 팝업 열기
			case PopupType.NotEnoughRequestGold: PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100); break;
			
			// 캐시 충전하는 팝업 열기
			case PopupType.NotEnoughRequestCash: PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100); break;
			
			// Ticket use is only for reidentify and revaluation; the result popup opens after the
			// request if it is not already open.
			case PopupType.ReidentifyValuationTicket:
					if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
					gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
					gameObject.GetComponent<UISoundController>().Play();

					if(selectedType == TabMenuType.Reidentify)
					{
						UI_RequestReidentifyTicket(selectedItemData.UniqueId);
					}
					else if(selectedType == TabMenuType.Revaluation)
					{
						UI_RequestRevaluationTicket(selectedItemData.UniqueId);
					}

					if (PopupEnhanceResult != null && !PopupEnhanceResult.gameObject.activeSelf)
					{
						PopupEnhanceResult.Show();
						PopupEnhanceResult.Init();
						PopupEnhanceResult.SelectedItemData = selectedItemData;
					}
				break;
        }
		
		// Resetting here keeps a later popup from reusing a stale type.
		popupType = PopupType.None;
    }
	
	/// <summary>
	/// The index argument is not read; only popupType EnhanceMaxLevel reacts.
	/// </summary>
	private void SendPopupTitleOk(string index)
	{
		switch (popupType)
		{
			case PopupType.EnhanceMaxLevel:
				// Sets the flag on PlayerManager, then returns to the lobby scene.
				SingletonMonoBehaviour<PlayerManager>.Instance.EnhanceMaxOpenMailBox = true;

				SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
				break;
		}
		
		popupType = PopupType.None;
	}
	
	/// <summary>
	/// Cancel handler; for the max-level popup it closes the selection popup if open.
	/// </summary>
	void SendPopupNo()
    {
        switch (popupType)
        {
            case PopupType.Error:
			break;
		   
            case PopupType.EnhanceWithCash: break;
            case PopupType.ClosetButton: break;
            // "Continue enhancing" closes the selection panel; the selection itself was left as is
            // by HideEnhanceResult.
            case PopupType.EnhanceMaxLevel:
				if(PopupEnhanceSelectedItem.gameObject.activeSelf)
				{
					PopupEnhanceSelectedItem.Hide();
				}
			break;
			
        }
		
		popupType = PopupType.None;
    }
    #endregion
	
	/// <summary>
	/// Refreshes the current tab's list after mail items change the inventory, and reloads
	/// materials when an item is selected.
	/// </summary>
	public void UpdateByMail(List<KritikaMobile.Network.Model.InventoryModel> itemList)
	{
		if(selectedType == TabMenuType.Enhance)
		{
			UI_SetEnhanceItemList();
			if(selectedItemData != null)
			{
				UI_GetEnhanceMaterials(selectedItemData.UniqueId, (int)selectedItemData.enhanceLevel);
			}
		}
		else if(selectedType == TabMenuType.Reidentify)
		{
			UI_SetReidentifyItemList();
			if(selectedItemData != null)
			{
				UI_GetReidentifyMaterial(selectedItemData.UniqueId, selectedItemData.itemData);
			}
		}
		else if(selectedType == TabMenuType.Revaluation)
		{
			UI_SetRevaluationItemList();
			if(selectedItemData != null)
			{
				UI_GetRevaluationMaterials(selectedItemData.UniqueId, selectedItemData.itemData);
			}
		}
		else if(selectedType == TabMenuType.EnhanceSuccession)
		{
			UI_RequestEnhanceSuccessionExistingItemList();
			if(selectedItemData != null)
			{
				UI_RequestEnhanceSuccessionTargetList();
			}
		}
		else if(selectedType == TabMenuType.SocketCarve)
		{
			requestSocketCarveItems();

			// 팝업이 열려있으면 재료 목록 갱신
			if(selectedItemData != null)
			{
				// Socket materials come straight from InventoryManager and replace the list only
				// while the popup is open.
				if(PopupEnhanceSelectedItem && PopupEnhanceSelectedItem.gameObject.activeSelf)
				{
					PopupEnhanceSelectedItem.MaterialDataList = SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketCarveMaterialItems(selectedItemData);
				}
			}
		}
	}

	/// <summary>
	/// Stores the EnhanceTab value so that returning to this scene opens the socket carve tab
	/// through Start, then loads the socket scene with the equipment tab.
	/// </summary>
	public void LoadSocketScene()
	{
		SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["EnhanceTab"] = "SocketCarving";

		SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.socketTabType = UISocketManager.TabMenuType.EQUIPMENT;
		SceneLoader.Load(StaticdataConstants.SCENE_SOCKET, TabMenuType.SocketCarve.ToString(), true, false, StaticdataConstants.SCENE_ENHANCE);
	}

	/// <summary>
	/// Locked socket tab message, built the same way as the other locked-tab popups but with the
	/// socket carving level.
	/// </summary>
	public void OnClickSocketCarvingLock()
	{
		popupType = PopupType.ClosetButton;

		builder.Length = 0;
        builder.Append("[e10702]");
		builder.Append(Locale.Locale.Localize("UI.Status.Level"));
        builder.Append(" ");
		builder.Append(Constants.OPEN_SOCKETCARVING_LEVEL);
		builder.Append("[-]");

		var msg1 = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.SocketCarving"), 
		    "[e10702][" + Locale.Locale.Localize("UI.Enhance.SocketCarve") + "][-]", 
		    builder.ToString());
		
		UI_OnShowPopup(Popup.PopupSetType.OneButton, msg1, 20, "SocketCarving");
	}


    /// <summary>
    /// Registered with the back-key stack for as long as the screen is enabled.
    /// </summary>
    void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Removal is skipped when BackKeyManager reports it is not initialized.
        if(SingletonMonoBehaviour<BackKeyManager>.IsInit)
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }

    /// <summary>
    /// The back key acts like the lobby button; an active object named Button_GoLobby must exist
    /// for GameObject.Find to return it.
    /// </summary>
    public void BackKeyResponse()
    {
        var backButton = GameObject.Find(ButtonType.Button_GoLobby.ToString());
        OnClickButtonEvent(backButton);
    }
}
