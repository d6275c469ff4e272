/*
 * Drives the lobby's socket screen. Its three tabs share one paged gem list, one selected-item
 * panel and one set of popups: the SOCKET tab shows the socket slots, the EQUIPMENT tab shows
 * equipment with gem sockets, and the ENHANCE tab shows equipment with absorbed opal data. Most
 * actions come in pairs: a UI_Request method asks the InventoryManager singleton for data or a
 * server action, and the matching UI_Result method refreshes the panels, plays a sound, or shows
 * an error popup whose text key ends in the ErrorType name. Confirmation popups share the
 * popupType field, which is set before a popup opens and is read and cleared in SendPopupOk or
 * SendPopupNo. Enhancement and gemcrafting results go through timed coroutines that show the
 * result popup after three seconds and hide it three seconds later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Lobby;
using Lobby.Inventory;
using StaticData;
using KritikaMobile.Network.Model;

/// <summary>
/// Singleton screen controller. It is registered on the back-key stack while enabled, and the
/// IChangePage page buttons move through the socket inventory pages.
/// </summary>
public class UISocketManager : SingletonMonoBehaviour<UISocketManager>, IBackKeyResponse, IChangePage {
	/// <summary>
	/// Selects which action SendPopupOk performs when a two-button popup is confirmed. Error and
	/// the plain None value make the confirm button do nothing beyond resetting the state.
	/// </summary>
	public enum PopupType {
		None,
		Error,
		RequestOpenSocket,
		RequestItemSell,
		RequestGradeSell,
		NotEnoughRequestGold,
		NotEnoughRequestCash,
		NotEnoughRequestLapis,
		RequestEquipGemSocket,
		RequestUnequipGemSocket
	};

	/// <summary>
	/// Result codes from the inventory calls. Their names, not their numbers, are appended to
	/// localization keys such as "UI.Socket.Error." + error.ToString(), so renaming a member
	/// changes which text is looked up.
	/// </summary>
	public enum ErrorType {
		Succeess = 0,			//	성공

		NotSupport = 1,			//	지원하지 않는 명령
		ClassWasNotMatch = 2,			// 클래스가 일치하지 않음.

		NotExist = 20071,		//	없음
		NotEquipment = 20076,			// 장비가 아님
		NotEnoughLevel = 20077,			// 레벨 부족
		EquippedItemCantSell = 20073,			//	지급된 아이템은 팔수 없습니다.
		EquippedItemCantMove = 20074,			//	지급된 아이템은 이동할수 없습니다.
		EquippedItemCantEnhance = 20091,		// 해당 장비를  착용하고 있기 때문에 강화 할 수 없음.

		NotEnoughStackCount = 20075,			//	수량 부족
		WrongPart = 20078,			// 잘못된 부위 장착

		NotEnoughSocketCount = 20601,	// 해당 소켓 갯수 부족
		MaxSocketTypeEquipCount = 20602,		// 해당 소켓을 장착할 수 없습니다. Max)
		PageWasNostExist = 20603,		// 해당 페이지가 존해하지 않음.		
		NotEnoughGold = 20604,		//골드 리퀘
		NotEnoughCash = 20605,		//캐쉬 리퀘
		MaxEnhancLevel = 20606,		// 최대 강화 수치
		NotEnoughEnhMaterial = 20607,		// 재료 부족
		
		UnknownNetworkError = 10000,	//	알수 없는 네트워크 에러
	};

	enum GemGrade
	{
		Low = 0,	
		Legendary = 1,
	};

	/// <summary>
	/// OnClickEvent and OnClickButtonEvent parse the clicked GameObject's name with Enum.Parse.
	/// Each member name must therefore match a button object's name exactly, and a name with no
	/// member makes Enum.Parse throw.
	/// </summary>
	enum ButtonType {
		Button_GoLobby,
		Button_Enhance,
		Button_Equip,
		Button_Sell,
		Button_UnEquip,
		Button_Help,
		Button_Cancel,
		Button_Gemcrafting_Help,
		Button_Gemcrafting,
		Button_Gemcrafting_Disable,
		PopupGemcraftingInfo
	}

	/// <summary>
	/// Member names are stored as strings on the tab buttons in Init and parsed back in OnSetPage.
	/// They also end the tab title localization keys, so the names carry meaning in three places.
	/// </summary>
	public enum TabMenuType {
		SOCKET,
		EQUIPMENT,
		ENHANCE
    }

	/// <summary>
	/// Passed to selectItemInfo.OnSetData to say whether the chosen gem is shown as loose inventory
	/// or as one sitting in a socket.
	/// </summary>
	public enum type {
		inven,
		socket
	}

	#region public variable | delegate

	public List<UIToggle> tabs = new List<UIToggle>();
	public SocketSlotController SocketSlotList;
	public CarvedEquipmentSlotController CarvedEquipmentSlotList;
	public GameObject EquipmentList;
	public GameObject SelectionScreen;
	public GameObject DescriptionAboutOpal;
	public SocketPageListController itemSlotList;
	public SocketSelectItemInfo selectItemInfo;
	public PopupSocketEnhance popupSocketEnhance;
	public PopupSocketGemcrafting popupSocketGemcrafting;
	public PopupEnhanceResult PopupEnhanceResult = null;
	public PopupRequestSell PopupRequestSell = null;
	public GameObject helpPopup;
	public GameObject GemcraftingHelpPopup;
	public GameObject iconEnhanceUpEvent;
	public GameObject BlindPanel;

	/// <summary>
	/// Equipment UniqueId that a carving equip or unequip acts on. OnClickItemSlot sets it, and
	/// SendPopupOk sends it. It holds -1 when WhereToGetEquipped finds no holder.
	/// </summary>
	[HideInInspector]
	public long carvedTargetId;
	/// <summary>
	/// Success-rate value from the socket enhancement event. The label shows it minus 100, so a
	/// rate of 130 displays as 30.
	/// </summary>
	[HideInInspector]
	public int rateValue;

	[HideInInspector]
	public SocketPageListController.FilterType itemFilterType = SocketPageListController.FilterType.All;
	/// <summary>
	/// Set just before a popup is shown. SendPopupOk reads it to choose the confirmed action, then
	/// resets it to None.
	/// </summary>
	[HideInInspector]
	public PopupType popupType = PopupType.None;
	/// <summary>
	/// True between ShowPopupGemcraftingResult and the end of OnHideEnhanceResult. While true, the
	/// shared result popup takes its item from the gemcrafting popup instead of the enhance popup.
	/// </summary>
	[HideInInspector]
	public bool isGemcrafting = false;
	public bool isSetResult = false;

	/// <summary>
	/// Page index of the socket inventory list, starting at 1. The page buttons change it, and
	/// UI_ResultItemList clamps it from above.
	/// </summary>
	private int currentPage = 1;
	private int totalSlot = 0;
	/// <summary>
	/// Stats captured by UI_OnEnhanceData and later passed to the result popup in
	/// OnShowEnhanceResult, so the popup compares against the values read before the result was
	/// shown.
	/// </summary>
	private StaticData.ClassData.Status currentStatus = new StaticData.ClassData.Status();
	private StaticData.ClassData.Status nextStatus = new StaticData.ClassData.Status();

	/// <summary>
	/// Item returned by a successful enhance or gemcrafting, or null after a failure.
	/// OnHideEnhanceResult uses it to decide which panel data to reopen.
	/// </summary>
	private Lobby.Inventory.SlotData enhanceResultSlotData;
	private List<StaticData.SocketSlotData> socketSlotDataList;
	/// <summary>
	/// Ids of gems still flagged as new. Clicking a slot removes its id, and OnSetNewSocketIcon
	/// marks the matching slots.
	/// </summary>
	private List<int> newItemIconList = new List<int>();
	private bool isSuccessEnhance = false;
	/// <summary>
	/// Guards OnShowEnhanceResult so the result is shown once per attempt. ShowEnhanceResult checks
	/// it after its wait, and the hide paths clear it.
	/// </summary>
	private bool isShowEnhanceResult = false;
	/// <summary>
	/// Count from the latest result, passed to the system message after a successful enhance.
	/// </summary>
	private int enhanceResultCount = 1;

	/// <summary>
	/// selectedType holds the last parsed tab, while currentTab is the value the rest of the class
	/// checks to decide tab-specific behaviour.
	/// </summary>
	TabMenuType selectedType = TabMenuType.SOCKET;
	public TabMenuType currentTab = TabMenuType.SOCKET;

	/// <summary>
	/// Reused for the colored sell-confirmation text. Each use resets Length to 0 first so earlier
	/// text does not leak in.
	/// </summary>
	System.Text.StringBuilder  builder = new System.Text.StringBuilder ();
	#endregion public variable | delegate

	/// <summary>
	/// Runs the screen setup in a fixed order. It hooks every tab toggle to OnSelectTab and labels
	/// the three tabs, then asks for the new-gem list, sorts the inventory, and only after that
	/// builds the socket slots, the first item page and the equipped gems. It finally subscribes to
	/// equip changes, which OnDestroy undoes.
	/// </summary>
	public override void Init() {
		// A null entry is skipped here, but the labelling below indexes tabs[0] to tabs[2]
		// directly, so the list needs at least three entries with a TabButtonController each.
		foreach (var item in tabs) {
			if (item != null) {
				EventDelegate.Add (item.onChange, OnSelectTab);
			}
		}

		#region Init Gui Data
		// These Type strings are what OnSetPage later parses back into TabMenuType.
		tabs[0].gameObject.GetComponent<TabButtonController>().Type 			= TabMenuType.SOCKET.ToString();
		tabs[1].gameObject.GetComponent<TabButtonController>().Type 			= TabMenuType.EQUIPMENT.ToString();
		tabs[2].gameObject.GetComponent<TabButtonController>().Type 			= TabMenuType.ENHANCE.ToString();

		tabs[0].gameObject.GetComponent<TabButtonController>().Title 			= Locale.Locale.Localize ("UI.Socket.Tab." + TabMenuType.SOCKET.ToString());
		tabs[1].gameObject.GetComponent<TabButtonController>().Title 			= Locale.Locale.Localize ("UI.Socket.Tab." + TabMenuType.EQUIPMENT.ToString());
		tabs[2].gameObject.GetComponent<TabButtonController>().Title 			= Locale.Locale.Localize ("UI.Socket.Tab." + TabMenuType.ENHANCE.ToString());
		#endregion

		UI_RequestNewSocketList();
		// 인벤 들어올 때 정렬해주도록.
		SingletonMonoBehaviour<InventoryManager>.Instance.Sort();
		UI_ResultSocketList();
		UI_RequestItemList();
		UI_RequestEquipmentList();

		SingletonMonoBehaviour<TutorialManager>.Instance.OnEnterSocket();

		UpdatePower ();

		SingletonMonoBehaviour<InventoryManager>.Instance.HandlerEquip += UpdateEquipments;
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Socket");
	}
	protected override void OnDestroy()
	{
		// Unsubscribes the handler added in Init so the inventory manager holds no delegate to
		// this destroyed screen.
		SingletonMonoBehaviour<InventoryManager>.Instance.HandlerEquip -= UpdateEquipments;
		base.OnDestroy ();
	}

	/// <summary>
	/// UIToggle raises onChange both for the tab being turned off and for the one turned on. Only
	/// the toggle that became active switches the page.
	/// </summary>
	private void OnSelectTab() {
		if ( UIToggle.current.value ) {
			string selectedTabType = UIToggle.current.GetComponent<TabButtonController>().Type;
			OnSetPage( selectedTabType );
		}
	}

	/// <summary>
	/// Enum.Parse throws if the string is not a TabMenuType name. Each case shows its own list
	/// panels, hides the carving selection screen, clears the selected item and reloads the item
	/// page. Only the ENHANCE tab leaves BlindPanel active.
	/// </summary>
	private void OnSetPage( string _selectedTabType ) {
		selectedType = (TabMenuType)Enum.Parse(typeof (TabMenuType), _selectedTabType);
		switch ( selectedType ) {
			case TabMenuType.SOCKET:
                currentTab = TabMenuType.SOCKET;
				EquipmentList.SetActive (false);
				CarvedEquipmentSlotList.transform.parent.gameObject.SetActive(false);
				SocketSlotList.gameObject.SetActive (true);
				SelectionScreen.SetActive (false);
				selectItemInfo.Reset();
				selectItemInfo.carvingData.gameObject.SetActive(false);

                UI_RequestItemList();
				BlindPanel.SetActive(false);
				break;

			case TabMenuType.EQUIPMENT:
                currentTab = TabMenuType.EQUIPMENT;
				SocketSlotList.gameObject.SetActive (false);
				EquipmentList.SetActive (true);
				CarvedEquipmentSlotList.transform.parent.gameObject.SetActive(true);
				SelectionScreen.SetActive (false);

				// The EQUIPMENT tab lists every socketed piece of equipment, while ENHANCE below
				// lists only equipment with absorbed data. Both use the same
				// CarvedEquipmentSlotList.
				UI_RequestCarvedEquipmentList ();

                selectItemInfo.Reset();
                UI_RequestItemList();
				BlindPanel.SetActive(false);
				break;

            case TabMenuType.ENHANCE:
                currentTab = TabMenuType.ENHANCE;
				SocketSlotList.gameObject.SetActive (false);
				EquipmentList.SetActive (true);
				CarvedEquipmentSlotList.transform.parent.gameObject.SetActive(true);
				SelectionScreen.SetActive (false);

				UI_RequestAbsorbedEquipmentList();

               selectItemInfo.Reset();
                UI_RequestItemList();
                BlindPanel.SetActive(true);
                break;
			default:
				break;
		}
	}

	/// <summary>
	/// Hooks the game-event update before asking for an account refresh, so the event icon is
	/// filled when the refreshed account data raises onUpdated.
	/// </summary>
	void Start(){
		SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.onUpdated = UpdateBuffEvent;
		SingletonMonoBehaviour<AccountManager>.Instance.UpdateAccount();

		// A stored request to open on the EQUIPMENT tab is honoured once and then reset to SOCKET,
		// so the next visit opens on the SOCKET tab again.
		if (SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.socketTabType == TabMenuType.EQUIPMENT) {
			tabs [1].startsActive = true;
			SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.socketTabType = TabMenuType.SOCKET;
		} else {
			tabs [0].startsActive = true;
		}
	}

	/// <summary>
	/// Hides the event icon first, so it stays hidden when no socket enhancement rate event exists.
	/// Only the first matching event is used. rateValue keeps its old value if none matches.
	/// </summary>
	void UpdateBuffEvent ()
	{
		iconEnhanceUpEvent.SetActive (false);
		List<GameEvent> gameEvents = SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList;
		bool isInit = false;

		foreach (GameEvent gameEvent in gameEvents)
		{
			if (gameEvent.type == GameEvent.GameEventType.SOCKET_ENHANCEMENT_SUCCESS_RATE)
			{
				rateValue = gameEvent.rate;
				isInit = true;
				break;
			}
		}

		if (isInit)
		{
			iconEnhanceUpEvent.SetActive(true);
			UILabel[] labels = iconEnhanceUpEvent.GetComponentsInChildren<UILabel>();
			
			// The label is found by its object name, and only the first label with that name is
			// filled.
			for (int i = 0, count = labels.Length; i < count; i++)
			{
				if(labels[i].name == "Label_EnhanceRateUp")
				{
					labels[i].text = string.Format(Locale.Locale.Localize("UI.Event.EnhanceRateUp"), (rateValue - 100).ToString());
					break;
				}
			}
		}
	}

    /// <summary>
    /// Lists every piece of equipment that has a gem socket, with empty sockets before filled ones.
    /// Among filled sockets, opal gems come first, then the others by ascending category, then by
    /// higher enhance level. The list is padded with one shared empty SlotData so the grid shows
    /// whole rows and at least four rows.
    /// </summary>
    public void UI_RequestCarvedEquipmentList()
    {
        List<SlotData> equipList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB);
        List<SlotData> socketList = new List<SlotData>();

        foreach (SlotData eqip in equipList)
        {
            if (eqip.gemSocketType != KritikaMobile.Network.Model.SocketType.None) {
                if (eqip.gemSocketItemId == 0) {
                    socketList.Add(eqip);
				}
			} 
		}

		foreach (SlotData eqip in equipList)
        {
            if (eqip.gemSocketType != KritikaMobile.Network.Model.SocketType.None) {
                if (eqip.gemSocketItemId != 0) {
                    socketList.Add(eqip);
				}
			} 
		}

		// GetSocket is called for both entries before the ids are checked, so it also runs for
		// empty sockets whose id is 0. Neither result is read unless both ids are positive.
		socketList.Sort(delegate(SlotData a, SlotData b) {

			var socketA = SingletonMonoBehaviour<InventoryManager>.Instance.GetSocket(a.gemSocketItemId);
			var socketB = SingletonMonoBehaviour<InventoryManager>.Instance.GetSocket(b.gemSocketItemId);

			// Any entry with an id of 0 or less sorts before any entry with a positive id, and two
			// such entries compare as equal.
			if (a.gemSocketItemId <= 0 && b.gemSocketItemId > 0)
				return -1;
			if (a.gemSocketItemId > 0 && b.gemSocketItemId <= 0)
				return 1;
			if (a.gemSocketItemId <= 0 && b.gemSocketItemId <= 0)
				return 0;

			if (socketA.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL && socketB.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
				return -1;
			if (socketA.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL && socketB.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
				return 1;

			if (socketA.itemData.EquipInfo.Category < socketB.itemData.EquipInfo.Category)
				return -1;
			else if (socketA.itemData.EquipInfo.Category > socketB.itemData.EquipInfo.Category)
				return 1;

			// A higher enhance level sorts earlier. For example, two rubies at +7 and +3 come out
			// as +7, then +3.
			if ((int)socketA.enhanceLevel > (int)socketB.enhanceLevel) {
				return -1;
			}

			// A lower enhance level sorts after; equal ones compare as equal.
			return (int)socketA.enhanceLevel < (int)socketB.enhanceLevel ? 1 : 0;

		});

		// With ColumnCount 5 and 7 entries: remainSlot = 5 - 2 = 3 and remainRow = (20 - 7 - 3) /
		// 5 = 2, so 3 + 2*5 = 13 padding entries make 20. With 10 entries, remainSlot is 5 and
		// remainRow is 1, which adds 10. With 25 entries, remainRow comes out as -2 and is clamped
		// to 0, so 5 entries are added.
		int remainSlot = CarvedEquipmentSlotList.ColumnCount - socketList.Count % CarvedEquipmentSlotList.ColumnCount;
		int remainRow = (4 * CarvedEquipmentSlotList.ColumnCount - socketList.Count - remainSlot) / CarvedEquipmentSlotList.ColumnCount;

		if (remainRow < 0)
		{
			remainRow = 0;
		}

		// The same empty instance is added for every padding slot.
		SlotData emptyData = new SlotData();
        if (remainSlot != 0 && remainRow >= 0) {
			for (int iCount = 0; iCount < (remainSlot + remainRow * 5); ++iCount) {
				socketList.Add(emptyData);
            }
        }
		
		CarvedEquipmentSlotList.OnSetListDataInternal(socketList);
    }

	/// <summary>
	/// Builds the list shown while a gem waits to be carved. It keeps only sockets the selected gem
	/// may go into: an opal gem may enter only empty opal sockets, and any other gem only empty
	/// non-opal sockets. The opal note is shown only for opal gems.
	/// </summary>
	public void UI_RequestAvailableCarvedEquipmentList()
	{
		List<SlotData> equipList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB);
		List<SlotData> removeList = new List<SlotData>();

		// 이건 전부 장착 불가능한 경우.
		foreach (SlotData eqip in equipList)
		{
			if (eqip.gemSocketType == KritikaMobile.Network.Model.SocketType.None)
			{
				removeList.Add(eqip);
			}
		}

		// selectItemInfo.slotData must already hold the gem being carved.
		// UI_RequestCarvedItemEquip calls this only after a gem was selected.
		if (selectItemInfo.slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
		{
			DescriptionAboutOpal.SetActive(true);

			// 이건 오팔이 장착되어 있는 경우.
			foreach (SlotData eqip in equipList)
			{
				if (eqip.gemSocketType != KritikaMobile.Network.Model.SocketType.Opal || (eqip.gemSocketType == KritikaMobile.Network.Model.SocketType.Opal && eqip.gemSocketItemId != 0))
				{
					removeList.Add(eqip);
				}
			}
		}
		else
		{
			DescriptionAboutOpal.SetActive(false);
			// 이건 오팔이 아니면서 카빙이 되어 있는 경우.
			foreach (SlotData eqip in equipList)
			{
				if (eqip.gemSocketType == KritikaMobile.Network.Model.SocketType.Opal || eqip.gemSocketItemId != 0)
				{
					removeList.Add(eqip);
				}
			}
		}

		// 이제 삭제
		foreach (SlotData remove in removeList) {
            equipList.Remove(remove);
		}

		// Same padding rule as the full carved list, with each extra row adding five entries, but
		// here padding is always appended.
		int remainSlot = CarvedEquipmentSlotList.ColumnCount - equipList.Count % CarvedEquipmentSlotList.ColumnCount;
		int remainRow = (4 * CarvedEquipmentSlotList.ColumnCount - equipList.Count - remainSlot) / CarvedEquipmentSlotList.ColumnCount;

		if (remainRow < 0)
		{
			remainRow = 0;
		}

		SlotData emptyData = new SlotData();
		for (int iCount = 0; iCount < (remainSlot + remainRow * 5); ++iCount)
		{
			equipList.Add(emptyData);
		}

		CarvedEquipmentSlotList.OnSetListDataInternal(equipList);
	}

	/// <summary>
	/// Shows only equipment whose absorbInfo is non-empty, sorted by the first absorbInfo value
	/// from high to low. The list is padded the same way as the carved list. A null equipment list
	/// yields a list made only of padding.
	/// </summary>
	public void UI_RequestAbsorbedEquipmentList()
	{
		List<SlotData> equipList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB);
		List<SlotData> absorbedList = new List<SlotData>();

		if (equipList != null)
		{
			foreach(SlotData eqip in equipList)
			{
				if (!eqip.absorbInfo.IsNullOrEmpty())
				absorbedList.Add(eqip);
			}
		}

		// Only index 0 of absorbInfo is compared. Items with equal first values keep no defined
		// order, because List.Sort is not stable.
		absorbedList.Sort(delegate(SlotData a, SlotData b) {
			if(a.absorbInfo[0].value < b.absorbInfo[0].value)
				return 1;
			else if(a.absorbInfo[0].value > b.absorbInfo[0].value)
				return -1;
			else
				return 0;
		});

		int remainSlot = CarvedEquipmentSlotList.ColumnCount - absorbedList.Count % CarvedEquipmentSlotList.ColumnCount;
		int remainRow = (4 * CarvedEquipmentSlotList.ColumnCount - absorbedList.Count - remainSlot) / CarvedEquipmentSlotList.ColumnCount;

		if (remainRow < 0)
		{
			remainRow = 0;
		}

		SlotData emptyData = new SlotData();
		for (int iCount = 0; iCount < (remainSlot + remainRow * 5); ++iCount)
		{
			absorbedList.Add(emptyData);
		}

		CarvedEquipmentSlotList.OnSetListDataInternal(absorbedList);
	}

	/// <summary>
	/// Asks only for the current page. The page data is displayed by UI_ResultItemList.
	/// </summary>
	public void UI_RequestItemList() {
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPage( StaticData.ItemData.InventoryTabType.SOCKET_TAB, currentPage);
	}

	public void UI_RequestNewSocketList() {
		SingletonMonoBehaviour<InventoryManager>.Instance.GetNewSocketList();
	}

	/// <summary>
	/// Works out the page count from the full inventory size. With a 5x4 grid (20 slots) and
	/// fullSize 45, 45/20 = 2 with remainder 5, which gives 3 pages. Once fullSize reaches
	/// MAX_SOCKET_SLOT, the count is fixed at MAX_SOCKET_SLOT / 20 instead. currentPage is then
	/// lowered to the last page if it is past it, and it becomes 0 when there are no pages at all.
	/// </summary>
	public void UI_ResultItemList(List<SlotData> _list, int fullSize ) {

		totalSlot = fullSize;
		int maxShowSize = itemSlotList.Column * itemSlotList.Row;
		
		int maxPageCount = totalSlot / maxShowSize;
		maxPageCount = ( totalSlot % maxShowSize == 0 ) ? ( maxPageCount ) : ( maxPageCount + 1 );
		maxPageCount = ( fullSize < StaticData.Constants.MAX_SOCKET_SLOT ) ? ( maxPageCount ) : ( StaticData.Constants.MAX_SOCKET_SLOT / maxShowSize );

		currentPage = ( currentPage > maxPageCount ) ? ( maxPageCount ) : ( currentPage );
        
        itemSlotList.InitItemList( _list, currentPage, maxPageCount, fullSize );
	}

	public void UI_RequestEquipmentList()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketList();
	}

	public void UI_ResultEquipmentList(ErrorType errorType)
	{
	}

	/// <summary>
	/// Handler for the inventory manager's equip event, also used to fetch equipped gems. On the
	/// SOCKET tab, gems with Part SOCKET_CARVING or NONE are dropped, so the socket slots show only
	/// gems equipped in socket slots. Other tabs pass every gem through.
	/// </summary>
	public void UpdateEquipments(List<InventoryModel> list)
	{
		List<SlotData> gemSocketList = new List<SlotData>();
		
		SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketGems(ref gemSocketList);
		if (currentTab == TabMenuType.SOCKET)
		{
			List<SlotData> removeList = new List<SlotData>();
			
			// Matches are collected first and removed afterwards, because removing from a list
			// during foreach throws.
			foreach (SlotData gem in gemSocketList)
			{
				if (gem.Part == StaticData.ItemData.Equip.PartType.SOCKET_CARVING || gem.Part == StaticData.ItemData.Equip.PartType.NONE)
				{
					removeList.Add(gem);
				}
			}
			
			foreach (SlotData remove in removeList)
			{
				gemSocketList.Remove(remove);
			}
		}
		UI_ResultEquipmentList(gemSocketList);
	}

	public void UI_ResultEquipmentList(List<SlotData> list)
	{
		SocketSlotList.OnSetEquipData(list);
	}

	public void UI_RequestSocketList() {

	}

	/// <summary>
	/// Builds one open condition per static socket slot entry, in table order, so slot position i
	/// in SocketSlotList matches entry i of the socket inventory data.
	/// </summary>
	public void UI_ResultSocketList()
    {
        var socketOpenConditionList = new List<SocketOpenCondition>();
        socketSlotDataList = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.socketInvenData.SocketSlotDataList;

		foreach (SocketSlotData it in socketSlotDataList)
			socketOpenConditionList.Add(it.SocketOpenCondition);

        SocketSlotList.OnSetData(socketOpenConditionList);
	}

    public int GetOpenSocketCount()
    {
        return SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketCount();
	}

	/// <summary>
	/// An index greater than the open socket count is ignored without a popup. With 3 sockets open,
	/// index 3 asks for confirmation and index 4 does nothing. The cost is only shown in the text;
	/// the confirmed request is sent without it from SendPopupOk.
	/// </summary>
	public void UI_RequestOpenSocket(int index, int cost) {
		if (index > GetOpenSocketCount()) return;
		string text_key, _text;
		text_key = "UI.Socket.RequestOpenSocket";
        _text = string.Format(Locale.Locale.Localize(text_key).ToString(), cost);
		popupType = PopupType.RequestOpenSocket;
		UI_OnShowPopup( Popup.PopupSetType.TwoButton, _text );
	}

	/// <summary>
	/// On success the socket slots are opened and a sound is played. The sound controller is added
	/// on first use and reused afterwards. Errors use the "UI.Socket.Enhance.Error." key prefix
	/// here, not "UI.Socket.Error.".
	/// </summary>
	public void UI_ResultOpenSocket( ErrorType error ) {
		if ( error == ErrorType.Succeess ) {
			SocketSlotList.OnSetOpenSocket();
			//성공 사운드
            if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController> ();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_OpenSocket";
			gameObject.GetComponent<UISoundController>().Play();	
		} else {
			popupType = PopupType.Error;
			UI_OnShowPopup ( Popup.PopupSetType.OneButton, Locale.Locale.Localize ("UI.Socket.Enhance.Error." + error.ToString()) );
		}
	}

	public void UI_RequestItemEquip( long uniqueId ) {
		SingletonMonoBehaviour<InventoryManager>.Instance.Equip (uniqueId, StaticData.ItemData.InventoryTabType.SOCKET_TAB);
	}

	/// <summary>
	/// On success the selection is cleared and the current page reloaded before the power display
	/// is flagged for the update effect.
	/// </summary>
	public void UI_ResultItemEquip( ErrorType error ){
		if (error == ErrorType.Succeess) {
            selectItemInfo.Reset();
            UI_RequestItemList();

			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Rune";
			gameObject.GetComponent<UISoundController>().Play();	

			UpdatePower ();
            SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
		}
		else{
			popupType = PopupType.Error;
			UI_OnShowPopup( Popup.PopupSetType.OneButton, Locale.Locale.Localize( "UI.Socket.Error." + error.ToString() ) );
		}
	}

	public void UI_RequestItemUnequip( long uniqueId ) {
		SingletonMonoBehaviour<InventoryManager>.Instance.Unequip (uniqueId, StaticData.ItemData.InventoryTabType.SOCKET_TAB);
	}

	public void UI_ResultItemUnequip( ErrorType error ){
		if(error == ErrorType.Succeess){
			selectItemInfo.Reset();
			UI_RequestItemList();

			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Rune";
			gameObject.GetComponent<UISoundController>().Play();	

			UpdatePower ();
            SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
		}
		else{
			popupType = PopupType.Error;
			UI_OnShowPopup( Popup.PopupSetType.OneButton, Locale.Locale.Localize( "UI.Socket.Error." + error.ToString() ) );
		}
	}

	/// <summary>
	/// Asks for confirmation before selling a gem that has been gemcrafted (reidentifyCount &gt; 0)
	/// or enhanced above +3. The count or level is wrapped in an NGUI color tag pair and inserted
	/// into the localized text. A gem that meets neither condition is sold at once.
	/// </summary>
	public void UI_RequestItemSell() {
		if (selectItemInfo.slotData.reidentifyCount > 0) {
			popupType = PopupType.RequestItemSell;
			builder.Length = 0;
			builder.Append ("[2CA88F]");
			builder.Append (selectItemInfo.slotData.reidentifyCount);
			builder.Append ("[-]");
			var text = string.Format(Locale.Locale.Localize("UI.Inven.RequestSellGemcraftingInfo"), builder.ToString());
			UI_OnShowPopup( Popup.PopupSetType.TwoButton, text );
		}
		else if ((int)selectItemInfo.slotData.enhanceLevel > 3) {
			popupType = PopupType.RequestItemSell;
			builder.Length = 0;
			builder.Append ("[3c17b4]");
			builder.Append ("+");
			builder.Append ((int)selectItemInfo.slotData.enhanceLevel);
			builder.Append ("[-]");
			string text = string.Format(Locale.Locale.Localize("UI.Inven.RequestSellGradeInfo"), builder.ToString());
			UI_OnShowPopup( Popup.PopupSetType.TwoButton, text );
		}
		else {
			SingletonMonoBehaviour<InventoryManager>.Instance.SellSocket( selectItemInfo.slotData.UniqueId );
		}
	}

	/// <summary>
	/// Same checks as UI_RequestItemSell. A gemcrafted gem still gets the single-item sell popup
	/// type, so confirming it sells only that gem. Only a gem above +3 leads to a sale of every gem
	/// with the same item id and enhance level.
	/// </summary>
	public void UI_RequestGradeSell() {
		if (selectItemInfo.slotData.reidentifyCount > 0) {
			popupType = PopupType.RequestItemSell;
			builder.Length = 0;
			builder.Append ("[2CA88F]");
			builder.Append (selectItemInfo.slotData.reidentifyCount);
			builder.Append ("[-]");
			var text = string.Format(Locale.Locale.Localize("UI.Inven.RequestSellGemcraftingInfo"), builder.ToString());
			UI_OnShowPopup( Popup.PopupSetType.TwoButton, text );
		}
		else if ((int)selectItemInfo.slotData.enhanceLevel > 3) {
			popupType = PopupType.RequestGradeSell;
			builder.Length = 0;
			builder.Append ("[3c17b4]");
			builder.Append ("+");
			builder.Append ((int)selectItemInfo.slotData.enhanceLevel);
			builder.Append ("[-]");
			string text = string.Format(Locale.Locale.Localize("UI.Inven.RequestSellGradeInfo"), builder.ToString());
			UI_OnShowPopup( Popup.PopupSetType.TwoButton, text );
		}
		else 
		{
			if (selectItemInfo.slotData.reidentifyCount > 0) {
				SingletonMonoBehaviour<InventoryManager>.Instance.SellSocket (selectItemInfo.slotData.UniqueId);
			} else {
				SingletonMonoBehaviour<InventoryManager>.Instance.SellByGradeSocket(
					selectItemInfo.slotData.itemData.Id, (int)selectItemInfo.slotData.enhanceLevel);
			}
		}
	}

	/// <summary>
	/// A failed sale also refreshes the player info, so the shown currency matches the server
	/// again.
	/// </summary>
	public void UI_ResultItemSell( ErrorType error ) { 
		if (error == ErrorType.Succeess) {
			selectItemInfo.Reset();
			UI_RequestItemList();

			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Item_Coin";
			gameObject.GetComponent<UISoundController>().Play();	
		} else {
			popupType = PopupType.Error;
			UI_OnShowPopup( Popup.PopupSetType.OneButton, Locale.Locale.Localize( "UI.Socket.Error." + error.ToString()) );
			SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
		}
	}

	/// <summary>
	/// Does not contact the server. It opens the selection screen, lists the sockets the selected
	/// gem fits, and disables the info buttons. The actual equip waits for the player to click a
	/// socket, which OnClickItemSlot turns into a confirmation popup.
	/// </summary>
	public void UI_RequestCarvedItemEquip( long uniqueId ) {
		SelectionScreen.SetActive(true);
		UI_RequestAvailableCarvedEquipmentList();
		selectItemInfo.DisableButtons();
	}

	/// <summary>
	/// Success reloads both the carved equipment list and the gem page, then closes the selection
	/// screen opened in UI_RequestCarvedItemEquip.
	/// </summary>
	public void UI_ResultCarvedItemEquip( ErrorType error )
    {
		if (error == ErrorType.Succeess) {
			selectItemInfo.Reset();
            UI_RequestCarvedEquipmentList();
			UI_RequestItemList();
			SelectionScreen.SetActive(false);
			
			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Rune";
			gameObject.GetComponent<UISoundController>().Play();	
			
			UpdatePower ();
            SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
		}
		else{
			popupType = PopupType.Error;
			UI_OnShowPopup( Popup.PopupSetType.OneButton, Locale.Locale.Localize( "UI.Socket.Error." + error.ToString() ) );
		}
	}

    /// <summary>
    /// Builds the unequip confirmation. The price comes from the static price table, using row 1
    /// for opal gems and row 0 otherwise, and the gem's enhance level as the column. For example, a
    /// +5 ruby shows priceInfos[0].price[5]. SendPopupOk repeats this lookup to check gold.
    /// </summary>
    public void UI_RequestCarvedItemUnequip()
    {
		int costIndex;
		
		if (selectItemInfo.slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL) {
			costIndex = 1; // opal
		} else {
			costIndex = 0; // normal
		}

		string text_key = "UI.Socket.Unequipment.Confirmation";
		string text = string.Format(Locale.Locale.Localize(text_key).ToString(), 
		                            "+" + selectItemInfo.slotData.enhanceLevel + Locale.Locale.Localize((string) selectItemInfo.slotData.itemData.Name),
		                            SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemSocketUnequipPriceInfo.priceInfos[costIndex].price[(int)selectItemInfo.slotData.enhanceLevel]);

		popupType = PopupType.RequestUnequipGemSocket;
		UI_OnShowPopup(Popup.PopupSetType.TwoButton, text);
    }

	public void UI_ResultCarvedItemUnequip(ErrorType error) {
		if (error == ErrorType.Succeess)
        {
            selectItemInfo.Reset();
            UI_RequestCarvedEquipmentList();
			UI_RequestItemList();
			
			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/InvenMove_Rune";
			gameObject.GetComponent<UISoundController>().Play();	
			
			UpdatePower ();
            SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
		}
		else{
			popupType = PopupType.Error;
			UI_OnShowPopup( Popup.PopupSetType.OneButton, Locale.Locale.Localize( "UI.Socket.Error." + error.ToString() ) );
		}
	}


	/// <summary>
	/// Handles a click on any gem or equipment slot in both lists. It clears the clicked item's new
	/// mark and chooses what the info panel shows: for equipment that holds a carved gem, it shows
	/// that gem and remembers the equipment in carvedTargetId. It then loads enhance stats where
	/// they apply and either highlights the selection or, while the carving selection screen is
	/// open, asks to carve the selected gem into the clicked equipment. Every path except the early
	/// return plays the click sound.
	/// </summary>
	public void OnClickItemSlot(SlotData _slotData) {
		// Removes only the first matching id, then stops so the loop does not keep indexing a list
		// that just shrank.
		for (int i = 0, count = newItemIconList.Count; i < count; i++) {
			if (_slotData.UniqueId == newItemIconList[i]) {
				newItemIconList.RemoveAt(i);
				break;
			}
		}

		// While the carving selection screen is open, the info panel is left alone, so it keeps
		// showing the gem being carved.
		if (_slotData.IsEquipped == true) {        // 소켓룬에 착용된 경우
			if(!SelectionScreen.activeSelf)
			{
				if (currentTab == TabMenuType.ENHANCE) {
					selectItemInfo.OnSetData (UISocketManager.type.socket, _slotData);
				}
				else {
					if(_slotData.itemData.InventoryTab == StaticData.ItemData.InventoryTabType.SOCKET_TAB) {
						selectItemInfo.OnSetData (UISocketManager.type.socket, _slotData);
						// For a gem from the socket tab, the equipment holding it is looked up.
						// carvedTargetId becomes -1 when no equipment has it carved.
						carvedTargetId = WhereToGetEquipped(_slotData.UniqueId);
					} 
					else if (_slotData.gemSocketItemId!= 0) {	// 소켓룬에 착용된 경우
						selectItemInfo.OnSetData (UISocketManager.type.socket, SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData (StaticData.ItemData.InventoryTabType.SOCKET_TAB, _slotData.gemSocketItemId));
						carvedTargetId = _slotData.UniqueId;
					} 
					else {                   // 카빙룬에 착용되지않은 경우
						selectItemInfo.OnSetData (UISocketManager.type.socket, _slotData);
					}
				}
			}
		} 
		else {
			if(!SelectionScreen.activeSelf)
			{
				if (currentTab == TabMenuType.ENHANCE) {
					selectItemInfo.OnSetData (UISocketManager.type.socket, _slotData);
				}
				else {
					if(_slotData.itemData.InventoryTab != StaticData.ItemData.InventoryTabType.SOCKET_TAB && _slotData.gemSocketItemId != 0) {
						selectItemInfo.OnSetData (UISocketManager.type.socket, SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData (StaticData.ItemData.InventoryTabType.SOCKET_TAB, _slotData.gemSocketItemId));
						carvedTargetId = _slotData.UniqueId;
					}
					else {
						selectItemInfo.OnSetData (UISocketManager.type.inven, _slotData);
					}
				}
			}
		}

        // Opal gems never request enhance data on the SOCKET tab. Every other gem does, and both
        // lists highlight the clicked id.
        if (currentTab == TabMenuType.SOCKET) {
			if (_slotData.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL) {
				UI_GetEnhanceData(_slotData.UniqueId);
			}

			SocketSlotList.OnSelectSocketItem (_slotData.UniqueId);
			itemSlotList.OnSetSelectItem(_slotData.UniqueId);
		}
		else {
			// Clicking the gem being carved again while the selection screen is open does nothing,
			// and no sound plays.
			if (selectItemInfo.slotData.UniqueId == _slotData.UniqueId && SelectionScreen.activeSelf == true) {
				return;
			}

			
			// For equipment that holds a gem, stats are loaded for that gem unless it is an opal.
			// A gem id that cannot be resolved still asks for data.
			if (_slotData.itemData.InventoryTab != StaticData.ItemData.InventoryTabType.SOCKET_TAB && _slotData.gemSocketItemId != 0) {
				Lobby.Inventory.SlotData socketItem = SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData (StaticData.ItemData.InventoryTabType.SOCKET_TAB, _slotData.gemSocketItemId);
				if (socketItem == null || socketItem.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL) {
					UI_GetEnhanceData(_slotData.gemSocketItemId);
				}
			} else {
				if (_slotData.itemData.InventoryTab == StaticData.ItemData.InventoryTabType.SOCKET_TAB && _slotData.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL) {
					UI_GetEnhanceData(_slotData.UniqueId);
				}
			}

            // Here the clicked item is the target equipment and selectItemInfo still holds the gem
            // to carve.
            if (SelectionScreen.activeSelf == true) {
				carvedTargetId = _slotData.UniqueId;

				string text = string.Empty;

				// 오팔 스크린이 선택된 경우
				if (_slotData.gemSocketType == KritikaMobile.Network.Model.SocketType.Opal) {
					text = Locale.Locale.Localize ("UI.Socket.Equipment.Confirmation.Opal").ToString();
				}
				// 일반적인 젬소켓이 선택된 경우  
				else {
					// The +20% and -40% texts depend on whether the gem's carving part matches the
					// socket type. Gemcrafted gems (reidentifyCount > 0) use the NoEffect variants
					// of the same keys.
					if (selectItemInfo.slotData.reidentifyCount == 0)
					{
						if ((int)StaticData.ItemData.CategoryTypeToSocketCarvingPart(selectItemInfo.slotData.itemData.EquipInfo.Category) == (int)_slotData.gemSocketType)
							text = string.Format(Locale.Locale.Localize ("UI.Socket.Equipment.Confirmation.Same").ToString(), "+20%", Locale.Locale.Localize((string) _slotData.itemData.Name ));
						else
							text = string.Format(Locale.Locale.Localize ("UI.Socket.Equipment.Confirmation.Different").ToString(), "-40%", Locale.Locale.Localize((string) _slotData.itemData.Name ));
					}
					else
					{
						if ((int)StaticData.ItemData.CategoryTypeToSocketCarvingPart(selectItemInfo.slotData.itemData.EquipInfo.Category) == (int)_slotData.gemSocketType)
							text = string.Format(Locale.Locale.Localize ("UI.Socket.Equipment.Confirmation.Same.NoEffect").ToString(), "+20%", Locale.Locale.Localize((string) _slotData.itemData.Name ));
						else
							text = string.Format(Locale.Locale.Localize ("UI.Socket.Equipment.Confirmation.Different.NoEffect").ToString(), "-40%", Locale.Locale.Localize((string) _slotData.itemData.Name ));
					}
				}
				
				popupType = PopupType.RequestEquipGemSocket;
				UI_OnShowPopup( Popup.PopupSetType.TwoButton, text );
			} else {
				// Outside selection mode, equipment highlights itself and its carved gem, while a
				// loose gem highlights itself in both lists.
				long gemSocketItemId = (_slotData.itemData.InventoryTab == StaticData.ItemData.InventoryTabType.SOCKET_TAB) ? _slotData.UniqueId : _slotData.gemSocketItemId;
				
				CarvedEquipmentSlotList.OnSetSelectItem(_slotData.UniqueId);
				itemSlotList.OnSetSelectItem(gemSocketItemId);
			}
        }

		if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

	}

	private bool isMaxSocketOpalEnhanced (SlotData slotData) {
		return StaticData.Constants.SOCKET_SKILL_OPAL_ENHANCEMENT_LIMIT <= slotData.absorbInfo[0].value;
	}

	/// <summary>
	/// Routes the action buttons of the info panel. Every branch reads selectItemInfo.slotData, so
	/// a gem must be selected before these buttons can be used.
	/// </summary>
	void OnClickEvent(GameObject _go) {
        ButtonType theButtonType = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);
		switch ( theButtonType ) {
			case ButtonType.Button_Enhance:
                // On the ENHANCE tab the limit is the opal enhancement limit compared against
                // absorbInfo[0]. Elsewhere it is the item's own maximum enhance level.
                if (currentTab == TabMenuType.ENHANCE) {
					if (selectItemInfo.slotData.absorbInfo[0].value >= StaticData.Constants.SOCKET_SKILL_OPAL_ENHANCEMENT_LIMIT) {
						popupType = PopupType.Error;
						UI_OnShowPopup( Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Enhance.Error.MaxLevel") );
						break;
					}

					popupSocketEnhance.OnSetData(selectItemInfo.slotData, true);
				}
				else {
	                if (selectItemInfo.slotData.isMaxEnhanced()) {
	                    popupType = PopupType.Error;
	                    UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Enhance.Error.MaxLevel"));
	                } else {
	                    popupSocketEnhance.OnSetData(selectItemInfo.slotData, false);
	                }
				}
				break;
			case ButtonType.Button_Equip:
				if (currentTab == TabMenuType.SOCKET) {
                    UI_RequestItemEquip(selectItemInfo.slotData.UniqueId);
				}
				else {
					// Amethyst and peridot gems cannot be carved into equipment and get an error.
					// Other gems open the selection screen.
					if (selectItemInfo.slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_AMETHYST ||
						selectItemInfo.slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_PERIDOT) {
						// 아메데반만 장착 불가.
						popupType = PopupType.Error;
						UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Socket.Equipment.NotAvailable.Carving"));
					}
					else {
						UI_RequestCarvedItemEquip(selectItemInfo.slotData.UniqueId);
					}
				}
				break;
			case ButtonType.Button_Sell:
				// The sell popup is shown before Init receives the item and its enhance level.
				this.PopupRequestSell.Show();
				this.PopupRequestSell.Init(this.selectItemInfo.slotData, (int)selectItemInfo.slotData.enhanceLevel);
                break;
			case ButtonType.Button_UnEquip:
                if (currentTab == TabMenuType.SOCKET) {
                    UI_RequestItemUnequip(selectItemInfo.slotData.UniqueId);
                }
                else {
					UI_RequestCarvedItemUnequip();
                }
                break;
			// Closing the selection screen restores whichever equipment list belongs to the
			// current tab and re-enables the info buttons disabled in UI_RequestCarvedItemEquip.
			case ButtonType.Button_Cancel:
				SelectionScreen.SetActive(false);
                if (currentTab == TabMenuType.ENHANCE) {
					UI_RequestAbsorbedEquipmentList();
				}
				else {
					UI_RequestCarvedEquipmentList();
				}
                selectItemInfo.EnableButtons();
				break;
            case ButtonType.Button_Gemcrafting:
                // Gemcrafting needs at least GEMCRAFTING_AVAILABLE_ENHANCEMENT_LEVEL. It is
                // refused once reidentifyCount reaches the number of gemcrafting steps, because a
                // count equal to the step count has no next step.
                if ((int)selectItemInfo.slotData.enhanceLevel < Constants.GEMCRAFTING_AVAILABLE_ENHANCEMENT_LEVEL) {
					popupType = PopupType.Error;
					UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Gemcrafting.Error.BelowLevel"));
				} else if (selectItemInfo.slotData.reidentifyCount >= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcrafting.stepDataList.Count) {
					popupType = PopupType.Error;
					UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Gemcrafting.Error.OverLevel"));
				} else {
                    popupSocketGemcrafting.OnSetData(selectItemInfo.slotData, false);
				}
                break;
            case ButtonType.Button_Gemcrafting_Disable:
                popupType = PopupType.Error;
                UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Gemcrafting.Error.BelowLevel"));
                break;
        }
	}

	/// <summary>
	/// Same reset as the Button_Cancel case, except that it always reloads the carved equipment
	/// list, whatever the tab.
	/// </summary>
	public void OnSocketCarveCancel() {
		SelectionScreen.SetActive(false);
		UI_RequestCarvedEquipmentList();
		selectItemInfo.EnableButtons();
	}

	/// <summary>
	/// Handles the screen-level buttons, which do not depend on a selected item. It also parses the
	/// button name, so the BackKeyResponse lookup relies on the object named Button_GoLobby.
	/// </summary>
	public void OnClickButtonEvent(GameObject _go) {
		ButtonType theButtonType = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);
		switch ( theButtonType ) {
			case ButtonType.Button_GoLobby:
				SceneLoader.LoadBack();
				break;
			case ButtonType.Button_Help:
				helpPopup.GetComponent<PopupWindow>().Show();
				break;
            case ButtonType.Button_Gemcrafting_Help:
                GemcraftingHelpPopup.SetActive(true);
                break;
            case ButtonType.PopupGemcraftingInfo:
                GemcraftingHelpPopup.SetActive(false);
                break;
		}
	}

	void UpdatePower() {
		StaticData.ClassData.Status status = SingletonMonoBehaviour<PlayerManager>.Instance.PlayerStatus;
		
		int power = SingletonMonoBehaviour<PlayerManager>.Instance.CalculateCurrentCharacterPower( status );
	}

	/// <summary>
	/// _page is a signed step that is added to the current page. UI_ResultItemList clamps an
	/// overshoot at the top once the page arrives.
	/// </summary>
	public void UI_OnChangePage( int _page ) {
		currentPage = currentPage + _page;
		UI_RequestItemList();
	}

	/// <summary>
	/// Asks for enhance stats, which are delivered to UI_OnEnhanceData. It also shows gemcrafting
	/// info when the item has been gemcrafted. The SOCKET and EQUIPMENT tabs read the item from the
	/// socket tab, and the ENHANCE tab reads it from the equipment tab, because there the selected
	/// item is the absorbing equipment.
	/// </summary>
	public void UI_GetEnhanceData(long uniqueId) {
		if (currentTab != TabMenuType.ENHANCE) {
			SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemData (StaticData.ItemData.InventoryTabType.SOCKET_TAB, uniqueId, UI_OnEnhanceData);
			
			// GetItemData is assumed to return an item for this id. On the ENHANCE tab both the
			// check and the info read the equipment tab.
			if (SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData (StaticData.ItemData.InventoryTabType.SOCKET_TAB, uniqueId).reidentifyCount > 0) {
				selectItemInfo.OnSetGemcraftingInfo(SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData (StaticData.ItemData.InventoryTabType.SOCKET_TAB, uniqueId));
			}
		} else {
			SingletonMonoBehaviour<InventoryManager>.Instance.GetEnhanceItemData (StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB, uniqueId, UI_OnEnhanceData);
			
			if (SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData (StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB, uniqueId).reidentifyCount > 0) {
				selectItemInfo.OnSetGemcraftingInfo(SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData (StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB, uniqueId));
			}
		}
	}

	/// <summary>
	/// The original status is kept as the "before" side of the result popup, the next status as its
	/// "after" side, and the current status goes to the info panel.
	/// </summary>
	public void UI_OnEnhanceData( StaticData.ClassData.Status _originalStatus, StaticData.ClassData.Status _currentStatus, StaticData.ClassData.Status _nextStatus ) {
		currentStatus = _originalStatus;
		nextStatus = _nextStatus;
		selectItemInfo.OnSetAbillityInfo( _currentStatus );
	}

	/// <summary>
	/// A missing material (materialId -1), or any request from the ENHANCE tab, must be covered by
	/// an enhancement stone. Outside the ENHANCE tab that is allowed only for opal gems; a non-opal
	/// gem without material gets the material error. With at least one stone, the ENHANCE tab sends
	/// the absorbed-opal request and other tabs send the gold enhancement. The result popup opens
	/// right after the request, before any answer arrives.
	/// </summary>
	public void UI_RequestEnhaceGold( long uniqueId, long materialId, int count) {
		if(materialId == -1 || currentTab == TabMenuType.ENHANCE) {
			if (currentTab != TabMenuType.ENHANCE && SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData(StaticData.ItemData.InventoryTabType.SOCKET_TAB, uniqueId).itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
			{
				popupType = PopupType.Error;
				UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Socket.Enhance.Error.NotEnoughEnhMaterial"));
				return;
			}

			if (SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount("SOCKET_ENHANCEMENT_STONE") <= 0) {
				popupType = PopupType.Error;
				UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Socket.Enhance.Error.NotEnoughEnhMaterial"));
				return;
			}
		}

		if (currentTab == TabMenuType.ENHANCE) {
			SingletonMonoBehaviour<InventoryManager>.Instance.ReauestExEnhanceAbsorbedSocket(uniqueId);
		} else {
			SingletonMonoBehaviour<InventoryManager>.Instance.EnhanceSocketWithGold(uniqueId,materialId,count);
		}

		ShowPopupEnhanceResult ();
	}
	
	/// <summary>
	/// Cash enhancement always needs a material, so -1 stops with an error and no request is sent.
	/// </summary>
	public void UI_RequestEnhanceCash( long uniqueId, long materialId, int count) {
		if(materialId == -1) {
			popupType = PopupType.Error;
			UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Socket.Enhance.Error.NotEnoughEnhMaterial"));
			return;
		}
		
		
		SingletonMonoBehaviour<InventoryManager>.Instance.EnhanceSocketWithCash( uniqueId,materialId,count );
		ShowPopupEnhanceResult ();
	}

	/// <summary>
	/// Opens the result popup only if it exists and is not already showing. The target item is
	/// taken from the enhance popup's slot as it looks before the result arrives.
	/// </summary>
	private void ShowPopupEnhanceResult () {
		if (this.PopupEnhanceResult != null && this.PopupEnhanceResult.gameObject.activeSelf == false ) {
			//강화 시작 사운드
            if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
			gameObject.GetComponent<UISoundController>().Play();	
			
			this.PopupEnhanceResult.Show();
			this.PopupEnhanceResult.Init();
			this.PopupEnhanceResult.SelectedItemData = popupSocketEnhance.TargetSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo;
		}
	}

	/// <summary>
	/// Stores the outcome for the timed display. A success keeps the returned item and refreshes
	/// skill modifiers for opal gems and on the ENHANCE tab. It then requests new stats, which also
	/// set the before/after statuses shown in the popup. The player info is refreshed before the
	/// three-second display coroutine starts.
	/// </summary>
	public void UI_ResultEnhance( bool result, SlotData slotData, int count) {
		isSuccessEnhance = result;
		
		if (result) {
			enhanceResultSlotData = slotData;

			if ((slotData.itemData.EquipInfo != null && slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL) || currentTab == TabMenuType.ENHANCE) {
				SingletonMonoBehaviour<InventoryManager>.Instance.UpdateSkillModifier();
			}

			UI_GetEnhanceData(slotData.UniqueId);
		} else {
			enhanceResultSlotData = null;
		}
		
		SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
		UpdatePower ();
		
		StartCoroutine(ShowEnhanceResult(result, count));
	}

	/// <summary>
	/// Cancels a pending result display by stopping every coroutine started on this component,
	/// hiding the popup and clearing the guard. The error code itself is not used.
	/// </summary>
	public void UI_EnhanceError( ErrorType error ) {
		if (this.PopupEnhanceResult.gameObject.activeSelf) {
			StopAllCoroutines();
			this.PopupEnhanceResult.Hide();
			isShowEnhanceResult = false;
		}
	}

	/// <summary>
	/// Starts the popup effect, waits three seconds, and then shows the result unless
	/// OnShowEnhanceResult already ran.
	/// </summary>
	IEnumerator ShowEnhanceResult( bool _success, int count) {
		if (this.PopupEnhanceResult.EnhanceEffect != null) {
			this.PopupEnhanceResult.EnhanceEffect.gameObject.SetActive (true);
			this.PopupEnhanceResult.EnhanceEffect.StartEffect();
		}
		enhanceResultCount = count;
		
		yield return new WaitForSeconds(3);
		if (isShowEnhanceResult == false) {
			OnShowEnhanceResult();
		}
	}
	
	/// <summary>
	/// Shows the result at most once per attempt. The item shown is re-read from the gemcrafting or
	/// enhance popup's slot, the stored statuses are passed on, and the three-second auto-hide
	/// starts. On success a system message is queued: the enhance count for enhancement, the
	/// reidentify count for gemcrafting. The sound plays even if the popup is not open.
	/// </summary>
	public void OnShowEnhanceResult() {
		if (isShowEnhanceResult) {
			return;
		}
		
		isShowEnhanceResult = true;
		
		if (this.PopupEnhanceResult != null && this.PopupEnhanceResult.gameObject.activeSelf) {
			if (!isGemcrafting) {
				this.PopupEnhanceResult.SelectedItemData = popupSocketEnhance.TargetSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo;
			}
			else {
				this.PopupEnhanceResult.SelectedItemData = popupSocketGemcrafting.TargetSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo;
			}

			this.PopupEnhanceResult.OnSetResult(isSuccessEnhance, currentStatus, nextStatus);
			// Started by name, so StopAllCoroutines in OnHideEnhanceResult and UI_EnhanceError
			// also ends it.
			StartCoroutine ("HideEnhanceResult");
		}
		
		if (isSuccessEnhance) {
			if(!isGemcrafting) {
				SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(this.PopupEnhanceResult.SelectedItemData, enhanceResultCount);
			}
			else {
				SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(this.PopupEnhanceResult.SelectedItemData.itemData, this.PopupEnhanceResult.SelectedItemData.reidentifyCount);
			}
			StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage( 1 ));
			
			// 강화 성공
			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Success";
			gameObject.GetComponent<UISoundController>().Play();	
		} else {
			// 강화 실패
			if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Failed";
			gameObject.GetComponent<UISoundController>().Play();	
		}
	}

	/// <summary>
	/// Auto-hide timer started by OnShowEnhanceResult. HideEnhanceResultNow bypasses this wait.
	/// </summary>
	IEnumerator HideEnhanceResult() {
		yield return new WaitForSeconds(3);
		
		OnHideEnhanceResult();
	}

	public void HideEnhanceResultNow() {
		// 일단 기다리지 말고 바로
		OnHideEnhanceResult();
	}
		
	/// <summary>
	/// Does nothing unless the result popup is open. It stops all coroutines on this component,
	/// which includes the system-message coroutine started from here, hides the popup, reloads the
	/// lists of the current tab, and reopens the enhance or gemcrafting popup on the returned item
	/// while it can still improve. isGemcrafting is cleared at the end in every case.
	/// </summary>
	void OnHideEnhanceResult() {
		if (this.PopupEnhanceResult != null && this.PopupEnhanceResult.gameObject.activeSelf) {
			StopAllCoroutines();

			this.PopupEnhanceResult.Hide();
			
			isShowEnhanceResult = false;
			
			if (currentTab == TabMenuType.ENHANCE) {
				UI_RequestAbsorbedEquipmentList();
			}
			else {
				UI_RequestItemList();
				UI_RequestEquipmentList();
				UI_RequestCarvedEquipmentList();
			}
			
			
			if (enhanceResultSlotData != null) {

				if (!isGemcrafting) {
					// && binds tighter than ||. For example, a +4 gem below its maximum on the
					// SOCKET tab reopens the enhance popup, and so does an item whose first absorb
					// value is still under the opal limit on any tab. Otherwise the popup is
					// hidden and only the info panel is updated.
					if (currentTab != TabMenuType.ENHANCE && enhanceResultSlotData.isMaxEnhanced()==false || (enhanceResultSlotData.absorbInfo.IsNullOrEmpty() == false && enhanceResultSlotData.absorbInfo[0].value < StaticData.Constants.SOCKET_SKILL_OPAL_ENHANCEMENT_LIMIT)) {
						popupSocketEnhance.OnSetData(enhanceResultSlotData, currentTab == TabMenuType.ENHANCE);
						selectItemInfo.OnSetData(enhanceResultSlotData);
					}
					else {
						selectItemInfo.OnSetData(enhanceResultSlotData);
						popupSocketEnhance.Hide();
					}
				}
				else {
					// The gemcrafting popup is reopened on the SOCKET tab while reidentifyCount is
					// at most the step count, or for an item still under the opal absorb limit.
					if (currentTab == TabMenuType.SOCKET && enhanceResultSlotData.reidentifyCount <= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcrafting.stepDataList.Count ||
					    (enhanceResultSlotData.absorbInfo.IsNullOrEmpty() == false && enhanceResultSlotData.absorbInfo[0].value < StaticData.Constants.SOCKET_SKILL_OPAL_ENHANCEMENT_LIMIT)) {
						popupSocketGemcrafting.OnSetData(enhanceResultSlotData, currentTab == TabMenuType.ENHANCE);
						selectItemInfo.OnSetData(enhanceResultSlotData);
					}
					else {
						selectItemInfo.OnSetData(enhanceResultSlotData);
						popupSocketGemcrafting.Hide ();
					}
				}
			}
			else {
                var selectedSlotGemcraftingInfo = popupSocketEnhance.TargetSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo;

				popupSocketEnhance.OnSetData(selectedSlotGemcraftingInfo, currentTab == TabMenuType.ENHANCE); // UI_RequestItemList후에 TargetSlot의 ItemSlotInfo는 구형 정보다.
                selectItemInfo.OnSetData(selectedSlotGemcraftingInfo);
			}
		}
		
		SingletonMonoBehaviour<PlayerInfoController>.Instance.updatePowerDirectingFlag = true;
		isGemcrafting = false;
	}
	
	public void UI_GetSocektEnhanceMaterial(long id, int enhanceLevel) {
		SingletonMonoBehaviour<InventoryManager>.Instance.GetSocketEnhanceMaterialItemList(id, enhanceLevel);
	}

	public void UI_GetGemcraftingMaterial(StaticData.ItemData.Equip.CategoryType  socketType) {
		SingletonMonoBehaviour<InventoryManager>.Instance.GetGemcraftingMaterialItemList(socketType);
	}

	/// <summary>
	/// The table is chosen by the selected gem's category, not by an argument: opal gems use the
	/// opal table and all others the socket table. A level at or past the end of the chosen table
	/// returns null.
	/// </summary>
	public StaticData.SocketEnhancement.SocketEnhancementData UI_GetEnhancementData(int enhanceLevel) {
		if (selectItemInfo.slotData.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL) {
			if (enhanceLevel >= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.socketEnhancement.stepDataList.Count) {
				return null;
			}
			
			return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.socketEnhancement.stepDataList[enhanceLevel];
		}

		if (enhanceLevel >= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.opalEnhancement.stepDataList .Count) {
			return null;
		}

		return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.opalEnhancement.stepDataList[enhanceLevel];
	}

	/// <summary>
	/// Finds, in the given gemcrafting step, the first entry whose type string contains the
	/// upper-cased category name. Opal gems, levels past the last step, and steps with no match
	/// return null.
	/// </summary>
	public StaticData.Gemcrafting.GemcraftingData UI_GetGemcraftingData(int gemcraftingLevel, StaticData.ItemData.Equip.CategoryType socketType) {
		if (selectItemInfo.slotData.itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL) {
			if (gemcraftingLevel >= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcrafting.stepDataList.Count) {
				return null;
			}
			
			StaticData.Gemcrafting.GemcraftingStepData stepData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcrafting.stepDataList[gemcraftingLevel];
			
			foreach (var data in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemcrafting.stepDataList[gemcraftingLevel].dataList) {
				if (data.type.Contains(socketType.ToString().ToUpper())) {
					return data;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Sends the request only when a material was chosen; -1 shows the missing-material error. The
	/// result popup is opened separately by ShowPopupGemcraftingResult.
	/// </summary>
	public void UI_RequestGemcrafting(long uniqueId, long materialId) {
		if(materialId == -1) {
			popupType = PopupType.Error;
			UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Socket.Enhance.Error.NotEnoughEnhMaterial"));
			return;
		}
		SingletonMonoBehaviour<InventoryManager>.Instance.Gemcrafting(uniqueId, materialId);
	}
	
	/// <summary>
	/// Sets isGemcrafting even when the popup is already open, so the later show and hide steps use
	/// the gemcrafting popup's slot.
	/// </summary>
	public void ShowPopupGemcraftingResult() {
		isGemcrafting = true;

		if (this.PopupEnhanceResult != null && this.PopupEnhanceResult.gameObject.activeSelf == false) {
            if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
			gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
			gameObject.GetComponent<UISoundController>().Play();	
			
			this.PopupEnhanceResult.Show();
			this.PopupEnhanceResult.Init();
			this.PopupEnhanceResult.SelectedItemData = popupSocketGemcrafting.TargetSlot.GetComponentInChildren<ItemSlot>().itemSlotInfo;
		}
	}
	
	/// <summary>
	/// Same flow as UI_ResultEnhance, without the skill-modifier refresh.
	/// </summary>
	public void UI_ResultGemcrafting(bool result, SlotData slotData, int count) {
		isSuccessEnhance = result;
		
		if (result) {
			enhanceResultSlotData = slotData;
			UI_GetEnhanceData(slotData.UniqueId);
		} else {
			enhanceResultSlotData = null;
		}
		
		SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
		UpdatePower ();
		
		StartCoroutine(ShowEnhanceResult(result, count));
	}
	
	/// <summary>
	/// Both ends are checked, so a negative level also returns null.
	/// </summary>
	public StaticData.ItemExAbsorbOpalEnhancement.ItemExAbsorbOpalEnhancementData UI_GetExAbsorbOpalEnhancementData(int enhanceLevel)
	{
		if (enhanceLevel < 0 || enhanceLevel >= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemExAbsorbOpalEnhancement.stepDataList.Count)
		{
			return null;
		}

		return SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemExAbsorbOpalEnhancement.stepDataList[enhanceLevel];
	}

	/// <summary>
	/// A null item calls the parameterless overload, which the enhance popup uses for the case with
	/// no material.
	/// </summary>
	public void UI_OnResultSocketEnhanceMaterials(SlotData slotData)
	{
		if (slotData != null) {
			popupSocketEnhance.OnSetMaterialData( slotData );
		} else {
			popupSocketEnhance.OnSetMaterialData();
		}
	}
	
	public void UI_OnResultGemcraftingMaterials(SlotData slotData)
	{
		if (slotData != null) {
			popupSocketGemcrafting.OnSetMaterialData( slotData );
		} else {
			popupSocketGemcrafting.OnSetMaterialData();
		}
	}
	
	public void UI_SetSocketEnhancementStone() {
		popupSocketEnhance.OnSetEnhancementStone();
	}
	
	/// <summary>
	/// Only NotEnoughCash opens a popup, and its confirm opens the cash shop through SendPopupOk.
	/// Every other error just sets popupType to Error with nothing shown.
	/// </summary>
	public void UI_SocketOpenError( ErrorType _error ) {
		switch ( _error ) {
			case ErrorType.NotEnoughCash:
				popupType = PopupType.NotEnoughRequestCash;
				UI_OnShowPopup( Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestCash" );
				break;
			default:
				popupType = PopupType.Error;
				break;
		}		
	}
	


	/// <summary>
	/// For each visible slot, the inner loop writes the new flag for every id compared and stops at
	/// the first match. A slot therefore ends up marked only if its id is in newItemIconList. An
	/// empty list leaves every flag as it was, and a slot without data is set to not new.
	/// </summary>
	public void OnSetNewSocketIcon() {
		for (int i = 0, count = itemSlotList.itemList.Count; i < count; i++) {
			for (int j = 0, jmax = newItemIconList.Count; j < jmax; j++) {
				Lobby.Inventory.SlotData itemSlot = itemSlotList.itemList[i].GetComponent<ItemSlot>().itemSlotInfo;
				if (itemSlot != null) {
					itemSlotList.itemList[i].GetComponent<ItemSlot>().SetNew(itemSlot.UniqueId == newItemIconList[j]);
					if (itemSlot.UniqueId == newItemIconList[j]) {
						break;
					}
				} else {
					itemSlotList.itemList[i].GetComponent<ItemSlot>().SetNew(false);
				}
			}
		}
	}

   /// <summary>
   /// Returns the UniqueId of the first equipment whose carved gem id equals the given id, or -1 if
   /// no equipment holds it.
   /// </summary>
   public long WhereToGetEquipped(long _uniqueId) {
		List<SlotData> equipList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB);
		foreach (SlotData slot in equipList)
		{
			if (slot.gemSocketItemId == _uniqueId)
			{
				return slot.UniqueId;
			}
		}

		return -1;
	}

	public void RefreshSocketInventory() {
		UI_RequestNewSocketList();
		UI_RequestItemList();
		UI_RequestEquipmentList();
	}

    /// <summary>
    /// All popups from this screen go to the same "Root Panel" parent with a 500 by 300 size.
    /// </summary>
    public void UI_OnShowPopup(Popup.PopupSetType _type, string _str) {
		Popup.ShowPopup ( _type,"Root Panel",500,300, _str, 20);
	}
		
	void SendPopupNo() {
		popupType = PopupType.None;
	}

	/// <summary>
	/// Carries out the confirmed action for the current popupType. The gem sell, grade sell and
	/// unequip branches read selectItemInfo, so the selection must not change while a popup is
	/// open. The state is reset to None afterwards, so a second confirm does nothing.
	/// </summary>
	void SendPopupOk () {
		if (popupType == PopupType.RequestOpenSocket) {
				SingletonMonoBehaviour<InventoryManager>.Instance.RequestOpenSocket();
		} else if (popupType == PopupType.RequestItemSell) {
				SingletonMonoBehaviour<InventoryManager>.Instance.SellSocket(selectItemInfo.slotData.UniqueId);
		} else if (popupType == PopupType.RequestGradeSell) {
			SingletonMonoBehaviour<InventoryManager>.Instance.SellByGradeSocket(selectItemInfo.slotData.itemData.Id, (int)selectItemInfo.slotData.enhanceLevel);
		} else if (popupType == PopupType.NotEnoughRequestGold) {
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold,100);
		} else if (popupType == PopupType.NotEnoughRequestCash) {
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash,100);
		} else if(popupType == PopupType.RequestEquipGemSocket) {
			SingletonMonoBehaviour<InventoryManager>.Instance.RequestEquipGemSocket(carvedTargetId, selectItemInfo.slotData.UniqueId);
		} else if(popupType == PopupType.RequestUnequipGemSocket) {
			int costIndex;

			if (selectItemInfo.slotData.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL) {
				costIndex = 1; // opal
			} else {
				costIndex = 0; // normal
			}

			// Gold is checked here with the same opal/normal row and enhance-level column used for
			// the confirmation text. With too little gold, a second popup offers the gold shop
			// list and no unequip request is sent.
			if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gemSocketUnequipPriceInfo.priceInfos[costIndex].price[(int)selectItemInfo.slotData.enhanceLevel])
			{
				Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel",490,300, "UI.SelectStage.NotEnoughRequestGold", 20
				                , string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), 
				                delegate(){ PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold,100); }, null);
			}
			else
			{
				SingletonMonoBehaviour<InventoryManager>.Instance.RequestUnequipGemSocket(carvedTargetId);
			}
		}

		popupType = PopupType.None;
	}


	/// <summary>
	/// While enabled, the screen is on the back-key stack, so the back key triggers
	/// BackKeyResponse.
	/// </summary>
	void OnEnable() {		
		PushStack();	
    }
	
	void OnDisable() {
        RemoveStack();
    }

	public void PushStack() {
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup ( this );
	}
	
	public void RemoveStack() {
       	// Removal is skipped when the back-key manager is not initialised, for example when it is
       	// torn down first while the scene unloads.
       	if ( SingletonMonoBehaviour<BackKeyManager>.IsInit ) {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup ( this );
        }
	}
	
	/// <summary>
	/// Looks up the lobby button by name and reuses the click routing, so the back key and the
	/// button both call SceneLoader.LoadBack.
	/// </summary>
	public void BackKeyResponse () {
		GameObject _go = GameObject.Find("Button_GoLobby");
		OnClickButtonEvent ( _go );
	}


	#region IChangePage implementation
	/// <summary>
	/// Steps the page without a lower bound here; UI_ResultItemList limits only the upper end when
	/// the page comes back.
	/// </summary>
	public void ChangePageLeft ()
	{
		currentPage--;
		UI_RequestItemList ();
	}
	public void ChangePageRight ()
	{
		currentPage++;
		UI_RequestItemList ();
	}
#endregion
}
