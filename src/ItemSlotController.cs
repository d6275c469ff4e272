/*
 * Lays out a grid of ColumnCount × RowCount item slot objects, holds the data for one of several
 * display modes, and pages that data through the grid. Each Init method builds the grid on first
 * use, stores its list and page numbers, then calls SetPageText. SetPageText updates the page
 * label and the arrow buttons, then dispatches on itemSlotType to send one page of data into the
 * slots by message. REWARD, REWARD_OLD and the enhance modes keep the full list and page it
 * locally. INVEN and SOCKET receive a list that is already one page, with one-based page numbers,
 * and pass arrow presses to their manager singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ItemSlotController : MonoBehaviour {

	/// <summary>
	/// Chooses the data list and the message that SetPageText uses. ENHANCE and ENHANCE_MATERIAL
	/// share one renderer, and the latter also shows probabilities.
	/// </summary>
	public enum ItemSlotType {
		REWARD = 0,
		REWARD_OLD,
		INVEN,
		ENHANCE,
		ENHANCE_MATERIAL,
		SOCKET,
	}

	public string ItemSlotPrefab = "UI/ItemSlot";
	public GameObject messageTarget;
	public UIButton buttonForward;
	public UIButton buttonBack;
	/// <summary>
	/// These are floats, so i / ColumnCount and count / (ColumnCount * RowCount) below are float
	/// divisions. Their product is the number of slots per page.
	/// </summary>
	public float ColumnCount;
	public float RowCount;
	/// <summary>
	/// Spacing between slots in local units. Columns run right and rows run down from startPos.
	/// </summary>
	public int Width;
	public int Height;
	public Vector2 startPos = new Vector2();
	public UILabel labelPage;
	public ItemSlotType itemSlotType;
	/// <summary>
	/// Filled once by whichever Init runs first and reused after that, because every Init skips
	/// creation when this list is non-empty.
	/// </summary>
	[HideInInspector] public List<GameObject> itemList = new List<GameObject>();

	private List<Lobby.Inventory.SlotData> itemDataList = new List<Lobby.Inventory.SlotData>(); 
	private List<Lobby.Inventory.SlotData> rewardDataList = new List<Lobby.Inventory.SlotData>();
	private List<Lobby.Inventory.SlotData> enhanceDataList = new List<Lobby.Inventory.SlotData>();
	private List<Lobby.Inventory.SlotData> socketDataList = new List<Lobby.Inventory.SlotData>();

	/// <summary>
	/// Zero-based page index.
	/// </summary>
	public int currentPage;
	/// <summary>
	/// Zero-based index of the last page, not a page count. The label shows totalPage + 1.
	/// </summary>
	private int totalPage;
	private int totalItemCount;


	void Start(){
	}

	public void OnChangePage(GameObject _go){
		// Any button not named the forward button counts as a back press.
		bool isForward = _go.name == "Button_ItemList_Forward" ? true : false;
		
		// The sound component is added on the first press and reused after that.
		if(!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		
		
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();


		ChangePageInternal(isForward);
	}

	/// <summary>
	/// INVEN and SOCKET send a +1 or -1 step to their manager. INVEN does this only when
	/// messageTarget is named UIInventoryManager. The other modes clamp the page to 0..totalPage
	/// and refresh only if the page changed.
	/// </summary>
	public void ChangePageInternal(bool isForward){
		if(itemSlotType == ItemSlotType.INVEN){
			if(messageTarget.name == "UIInventoryManager"){
				SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_OnChangePage(isForward ? 1 : -1);
			}
		}
		else if(itemSlotType == ItemSlotType.SOCKET){
			SingletonMonoBehaviour<UISocketManager>.Instance.UI_OnChangePage(isForward ? 1 : -1);
		}
		else{
			int tempCurrentPage =0;
			if(isForward){
				tempCurrentPage = currentPage < totalPage ? currentPage + 1 : currentPage;
			}
			else{
				tempCurrentPage = currentPage > 0 ? currentPage - 1 : currentPage;
			}
			if(currentPage != tempCurrentPage){
				currentPage = tempCurrentPage;
				SetPageText();
				
			}
		}
	}

	/// <summary>
	/// Only the upper bound is clamped, so a negative page passes through unchanged.
	/// </summary>
	public void SetPage(int _page){
		currentPage = _page;
		if(currentPage > totalPage){
			currentPage = totalPage;
		}
		SetPageText();
	}

	// 보상
	public void InitItemList(List<Lobby.Inventory.SlotData> _list){
		itemSlotType = ItemSlotType.REWARD;
		if(itemList.Count < 1){
			for(int i = 0; i < System.Convert.ToInt32(ColumnCount * RowCount); i++){
				Vector3 pos = new Vector3();
				GameObject item = Instantiate(Resources.Load(ItemSlotPrefab)) as GameObject;
				item.transform.parent = transform;
				item.transform.localScale = Vector3.one;
				// For ColumnCount 4 and i 5, the column is 5 % 4 = 1 and the row is floor(5 / 4) =
				// 1, so the slot sits one Width right and one Height below startPos.
				pos.x = startPos.x + i % ColumnCount * Width;
				pos.y = startPos.y - Mathf.FloorToInt(i / ColumnCount) * Height;
				pos.z = 0;
				
				item.transform.localPosition = pos;
				
				itemList.Add(item);
			}
		}
		// Copies the entries into a new list, so the caller's list object is not kept.
		itemDataList = new List<Lobby.Inventory.SlotData>();
		foreach(Lobby.Inventory.SlotData data in _list){
			itemDataList.Add(data);
		}

		currentPage =0;
		totalItemCount = itemDataList.Count;
		// When the count fills pages exactly, the floor lands one past the last page, so it is
		// pulled back. For 8 items on a 4-slot grid this gives 1.
		totalPage = Mathf.FloorToInt(itemDataList.Count/(ColumnCount * RowCount));
		if(totalItemCount != 0 && totalItemCount % (int)(ColumnCount * RowCount) == 0){
			totalPage --;
			totalPage = totalPage <= 0 ? 0 : totalPage;
		}
		SetPageText();
	}

	public void InitRewardList(List<Item> _list){
		itemSlotType = ItemSlotType.REWARD_OLD;
		if(itemList.Count < 1){
			for(int i = 0; i < System.Convert.ToInt32(ColumnCount * RowCount); i++){
				Vector3 pos = new Vector3();
				GameObject item = Instantiate(Resources.Load(ItemSlotPrefab)) as GameObject;
				item.transform.parent = transform;
				item.transform.localScale = Vector3.one;
				pos.x = startPos.x + i % ColumnCount * Width;
				pos.y = startPos.y - Mathf.FloorToInt(i / ColumnCount) * Height;
				pos.z = 0;
				
				item.transform.localPosition = pos;
				
				itemList.Add(item);
			}
		}

		//gold 아이템은 리스트에서 제외 시킴
		totalItemCount = 0;
        rewardDataList = new List<Lobby.Inventory.SlotData>();
        // Each kept Item becomes a new SlotData carrying only itemData and StackCount, and
        // totalItemCount counts only the items left after the gold filter.
        foreach(Item data in _list){
			if(data.itemData.Id == StaticData.Constants.ITEM_GOLD_STRING){
				continue;
			}
			Lobby.Inventory.SlotData slot = new Lobby.Inventory.SlotData();
			slot.itemData = data.itemData;
			slot.StackCount = data.StackCount;
			rewardDataList.Add(slot);
			totalItemCount ++;
		}

        currentPage = 0;
		// Uses the same last-page rule as InitItemList. For 5 items on 4 slots, floor(1.25) = 1,
		// which gives two pages.
		totalPage = Mathf.FloorToInt(rewardDataList.Count/(ColumnCount * RowCount));

		if(totalItemCount != 0 && totalItemCount % (int)(ColumnCount * RowCount) == 0){
			totalPage --;
			totalPage = totalPage <= 0 ? 0 : totalPage;
		}
		SetPageText();
	}

	/// <summary>
	/// _list holds only the current page and is stored by reference. _currentPage and _totalPage
	/// are one-based, and totalItemCount_ covers every page and feeds the arrow logic.
	/// </summary>
	public void InitInvenList(List<Lobby.Inventory.SlotData> _list, int _currentPage, int _totalPage, int totalItemCount_){
		itemSlotType = ItemSlotType.INVEN;
		totalItemCount = totalItemCount_;
		if(itemList.Count < 1){
			for(int i = 0; i < System.Convert.ToInt32(ColumnCount * RowCount); i++){
				Vector3 pos = new Vector3();
				GameObject item = Instantiate(Resources.Load(ItemSlotPrefab)) as GameObject;
				item.transform.parent = transform;
				item.transform.localScale = Vector3.one;
				// Slots get messageTarget only when this init, the enhance init or the socket init
				// builds the grid first. A grid first built by a reward init leaves it unset.
				item.GetComponent<ItemSlot>().messageTarget = messageTarget;
				pos.x = startPos.x + i % ColumnCount * Width;
				pos.y = startPos.y - Mathf.FloorToInt(i / ColumnCount) * Height;
				pos.z = 0;
				
				item.transform.localPosition = pos;
				
				itemList.Add(item);
			}
		}
		itemDataList = _list;

		// Converts the one-based numbers: _totalPage 3 gives last index 2, and 0 or less gives 0.
		totalPage = (_totalPage <= 0) ? 0 : _totalPage - 1;
		currentPage = (_currentPage <= 0) ? 0 : _currentPage -1;
		SetPageText();
	}

	/// <summary>
	/// Does not set itemSlotType, so it must already hold ENHANCE or ENHANCE_MATERIAL for
	/// SetPageText to show enhanceDataList.
	/// </summary>
	public void InitEnhanceList(List<Lobby.Inventory.SlotData> _list){
		totalItemCount = _list.Count;
		if(itemList.Count < 1){
			for(int i = 0; i < System.Convert.ToInt32(ColumnCount * RowCount); i++){
				Vector3 pos = new Vector3();
				GameObject item = Instantiate(Resources.Load(ItemSlotPrefab)) as GameObject;
				item.transform.parent = transform;
				item.transform.localScale = Vector3.one;
				item.GetComponent<ItemSlot>().messageTarget = messageTarget;
				pos.x = startPos.x + i % ColumnCount * Width;
				pos.y = startPos.y - Mathf.FloorToInt(i / ColumnCount) * Height;
				pos.z = 0;
				
				item.transform.localPosition = pos;
				
				itemList.Add(item);
			}
		}

        enhanceDataList = new List<Lobby.Inventory.SlotData>();
        foreach(Lobby.Inventory.SlotData data in _list){
			enhanceDataList.Add(data);
		}
		
		currentPage = 0;
		totalPage = Mathf.FloorToInt(totalItemCount/(ColumnCount * RowCount));

		// No clamp is needed, because the decrement runs only when the count is a nonzero multiple
		// of the page size, which makes the floor at least 1. For 12 items on 4 slots, 3 - 1 = 2,
		// shown as 3 pages.
		if(totalItemCount != 0 && totalItemCount % (int)(ColumnCount * RowCount) == 0){
			totalPage --;
		}
		SetPageText();
	}

	public void InitSocketItemList(List<Lobby.Inventory.SlotData> _list, int _currentPage, int _totalPage, int totalItemCount_){
		itemSlotType = ItemSlotType.SOCKET;
		totalItemCount = totalItemCount_;
		if(itemList.Count < 1){
			for(int i = 0; i < System.Convert.ToInt32(ColumnCount * RowCount); i++){
				Vector3 pos = new Vector3();
				GameObject item = Instantiate(Resources.Load(ItemSlotPrefab)) as GameObject;
				item.transform.parent = transform;
				item.transform.localScale = Vector3.one;
				item.GetComponent<ItemSlot>().messageTarget = messageTarget;
				pos.x = startPos.x + i % ColumnCount * Width;
				pos.y = startPos.y - Mathf.FloorToInt(i / ColumnCount) * Height;
				pos.z = 0;
				
				item.transform.localPosition = pos;
				
				itemList.Add(item);
			}
		}

		socketDataList = new List<Lobby.Inventory.SlotData>();
		foreach(Lobby.Inventory.SlotData data in _list){
			socketDataList.Add(data);
		}

		// Uses the same one-based conversion as InitInvenList.
		totalPage = (_totalPage <= 0) ? 0 : _totalPage - 1;
		currentPage = (_currentPage <= 0) ? 0 : _currentPage -1;
		SetPageText();
	}

	/// <summary>
	/// Refreshes the label, then the arrow buttons, then the slots, from currentPage, totalPage,
	/// totalItemCount and itemSlotType.
	/// </summary>
	void SetPageText(){
		if(labelPage != null){
			// Borrows the shared UIStringBuilder buffer, so it is cleared before use and turned
			// into a string at once.
			StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
            sb.Length = 0;
            sb.Append((currentPage+1).ToString());
            sb.Append(" / ");
            sb.Append(totalPage + 1);

            if (totalPage < 0)
            {
                labelPage.text = string.Empty;
            }
            else
            {
                labelPage.text = sb.ToString();
            }
		}

		// Arrow state is worked out from totalItemCount, not totalPage, so INVEN and SOCKET depend
		// on the total count passed to their Init.
		if(buttonForward && buttonBack){
		
			int divValue =0;
		
			
			// Once the socket count reaches MAX_SOCKET_SLOT, the last page index comes from
			// MAX_SOCKET_SLOT instead, so items beyond it add no pages.
			if(itemSlotType == ItemSlotType.SOCKET && totalItemCount >= StaticData.Constants.MAX_SOCKET_SLOT){
				divValue = StaticData.Constants.MAX_SOCKET_SLOT / (int)(RowCount * ColumnCount);
				if(totalItemCount != 0 && StaticData.Constants.MAX_SOCKET_SLOT % (int)(RowCount * ColumnCount) == 0){
					divValue --;
				}
			}
			else{
				// Last page index: 9 items on 4 slots gives 2, 8 items gives 2 - 1 = 1, and 0
				// items gives 0.
				divValue = totalItemCount / (int)(RowCount * ColumnCount);
				if(totalItemCount != 0 && totalItemCount % (int)(RowCount * ColumnCount) == 0){
					divValue --;
				}
			}



		
			// On the first page, back is hidden and forward shows only if a second page exists. On
			// the last page only back shows. On pages in between both show.
			if(currentPage <= 0){
				if(divValue < 1){
					buttonForward.gameObject.SetActive(false);
					buttonBack.gameObject.SetActive(false);
				}
				else{
					buttonForward.gameObject.SetActive(true);
					buttonBack.gameObject.SetActive(false);
				}
			}
			else{
				// This is an exact match, so a currentPage past divValue shows both arrows.
				if(currentPage == divValue){
					buttonForward.gameObject.SetActive(false);
					buttonBack.gameObject.SetActive(true);
				}
				else{
					buttonForward.gameObject.SetActive(true);
					buttonBack.gameObject.SetActive(true);
				}

			}
		}
	
		// Every declared type has its own case, so default is reached only by an out-of-range
		// value.
		switch(itemSlotType){
		case ItemSlotType.REWARD:
			SetPageItem();
			break;
		case ItemSlotType.REWARD_OLD:
			SetPageRewardItem();
			break;
		case ItemSlotType.INVEN:
			SetPageInvenItem();
			break;
		case ItemSlotType.ENHANCE: case ItemSlotType.ENHANCE_MATERIAL:
			SetPageEnhanceItem();
			break;
		case ItemSlotType.SOCKET:
			SetPageSocketItem();
			break;
		default:
			SetPageItem();
			break;
		}
	}

	/// <summary>
	/// Hides both arrows and blanks the label, but leaves the slots, page numbers and lists
	/// untouched.
	/// </summary>
	public void InitPage(){
		buttonForward.gameObject.SetActive(false);
		buttonBack.gameObject.SetActive(false);
		if(labelPage != null){
			labelPage.text = string.Empty;
		}
	}

	void SetPageItem(){
		for (int i = 0, cnt = itemList.Count; i < cnt; i++) {
			// Global index of slot i. On page 2 with 8 slots per page, slot 3 shows entry 2 * 8 +
			// 3 = 19.
			int index = System.Convert.ToInt32((currentPage * (ColumnCount * RowCount)) + i);
			if(index >= itemDataList.Count){
				// Slots past the end of the list get null slotData.
				itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMSLOTINFO, MessageData.Data("slotData", null));
			}
			else{
                itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMSLOTINFO, MessageData.Data("slotData", itemDataList[index]));
			}
		}
	}

    void SetPageRewardItem()
    {
        for (int i = 0, cnt = itemList.Count; i < cnt; i++)
        {
            int index = System.Convert.ToInt32((currentPage * (ColumnCount * RowCount)) + i);
            if (index >= rewardDataList.Count)
            {
                // REWARD_OLD uses a different message and the "itemInfo" key, though the data is
                // still a SlotData.
                itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMINFO, MessageData.Data("itemInfo", null));
            }
            else
            {
                itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMINFO, MessageData.Data("itemInfo", rewardDataList[index]));
            }
        }
    }
	
	void SetPageInvenItem(){
		for (int i = 0, cnt = itemList.Count; i < cnt; i++) {
			// The index is i itself, because in INVEN mode itemDataList already holds only the
			// current page.
			if(i >= itemDataList.Count){
				itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMINVENINFO, MessageData.Data("itemInvenInfo", null));
			}
			else{
				itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMINVENINFO, MessageData.Data("itemInvenInfo", itemDataList[i]));
			}
		}

		// In the inventory scene, the manager refreshes power comparison and new-item icons after
		// every slot is filled.
		if(Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_INVENTORY)
		{
			SingletonMonoBehaviour<UIInventoryManager>.Instance.OnSetItemComparePower();
			SingletonMonoBehaviour<UIInventoryManager>.Instance.OnSetNewItemIcon();
		}
	}
	
	void SetPageEnhanceItem(){
		for (int i = 0, cnt = itemList.Count; i < cnt; i++) {
			int index = System.Convert.ToInt32((currentPage * (ColumnCount * RowCount)) + i);
			if(index >= enhanceDataList.Count){
				itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMINVENINFO, MessageData.Data("itemInvenInfo", null));
				// Empty material slots also clear their probability display.
				if(itemSlotType == ItemSlotType.ENHANCE_MATERIAL)
				{
					itemList[i].GetComponent<ItemSlot>().SetEnhanceProbability(false , 0);
				}
			}
			else{
                itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMINVENINFO, MessageData.Data("itemInvenInfo", enhanceDataList[index]));
				if(itemSlotType == ItemSlotType.ENHANCE_MATERIAL)
				{
					// The succession tab is checked first, so it wins over the scene-name branch.
					if(SingletonMonoBehaviour<UIEnhanceManager>.Instance.selectedType == UIEnhanceManager.TabMenuType.EnhanceSuccession)
					{
						itemList[i].GetComponent<ItemSlot>().SetResultEnhanceSuccession();
					}
					else if(Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_ENHANCE)
					{
						StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
						sb.Length = 0;
						// Builds NGUI label markup, where a bracketed hex code opens a color and
						// [-] closes it.
						sb.Append("[c6450d]");
						// Probability is a fraction shown as a whole percent. For example, 0.256
						// shows 25, and anything below 0.01 shows ~1 instead of 0.
						if(enhanceDataList[index].EnhanceTargetItemData.Probability < 0.01f)
						{
						    sb.Append("~1");
						}
						else
						{
							sb.Append(Mathf.FloorToInt(enhanceDataList[index].EnhanceTargetItemData.Probability * 100));
						}

						// 강화율 보정 수치.
						if(SingletonMonoBehaviour<UIEnhanceManager>.Instance.rateValue > 100)
						{
							// 강화율 보정분만 계산하기 위해 감소시킨다.
							int getRate = Mathf.FloorToInt((enhanceDataList[index].EnhanceTargetItemData.Probability * 100 * SingletonMonoBehaviour<UIEnhanceManager>.Instance.rateValue / 100f) - (enhanceDataList[index].EnhanceTargetItemData.Probability * 100));
							sb.Append("[-][35e0ff]+");
							sb.Append(getRate);
						}

						sb.Append("%[-]");

						itemList[i].GetComponent<ItemSlot>().SetEnhanceProbability(true , sb.ToString()); 
					}
					else
					{
						// Outside the enhance scene, the raw probability value is passed instead
						// of formatted text.
						itemList[i].GetComponent<ItemSlot>().SetEnhanceProbability(true , enhanceDataList[index].EnhanceTargetItemData.Probability);
					}
				}
			}
		}

		// In the combine scene, the manager is notified after each page is filled.
		if(Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_COMBINE)
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.OnSetNewItemList();
		}
	}

	void SetPageSocketItem(){
		for (int i = 0, cnt = itemList.Count; i < cnt; i++) {
			// As in INVEN, socket data is already one page, so the index is i.
			if(i >= socketDataList.Count){
				itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMINVENINFO, MessageData.Data("itemInvenInfo", null));
			}
			else{
				itemList[i].QuietSendMessage(MessageConstants.UI_SET_ITEMINVENINFO, MessageData.Data("itemInvenInfo", socketDataList[i]));
			}
		}
		
		if(Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SOCKET)
		{
			SingletonMonoBehaviour<UISocketManager>.Instance.OnSetNewSocketIcon();
		}
	}

	/// <summary>
	/// Marks the slot whose item has uniqueId as selected and clears the rest. It returns at the
	/// first slot whose itemSlotInfo is null, so that slot and any later ones keep their previous
	/// IsSelected value.
	/// </summary>
	public void OnSetSelectItem(long uniqueId){
		for (int i = 0, cnt = itemList.Count; i < cnt; i++) {
			ItemSlot itemSlot = itemList[i].GetComponent<ItemSlot>();
			if(itemSlot.itemSlotInfo == null)
			{
				return;
			}

			if(itemSlot.itemSlotInfo.UniqueId == uniqueId){
				itemSlot.IsSelected = true;
			}
			else{
				itemSlot.IsSelected = false;
			}
		}
	}
}
