/*
 * Drives a paged grid of pet or training-item slots for the pet manager screen, on top of a
 * generic list controller that supplies dataList, objectList, paging and the compare filter. Lists
 * arrive through SetPetList or SetTrainingItemList, which set the trainingItemSelect and
 * trainingItemSet flags around SetList and SetPage so SetPageItem knows which slot display to use.
 * After list or page changes it asks UIPetManager to refresh equip and new marks, recomputes
 * enhancement probability labels in the Management tab and overlays lock rows for unbought
 * inventory slots. Selection, equip and special-type changes are pushed onto the visible slots by
 * matching UniqueId.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Lobby.Inventory;
using StaticData;

public class PetListController : UIListController<SlotData> {
	public GameObject pageLabelBG;
    public GameObject helpPopup;
    public UILabel helpLabel;

	/// <summary>
	/// True while the grid shows training items instead of pets; every SetList call clears it, and
	/// SetTrainingItemList sets it afterwards. While true, UpdateLock only clears locks and SetPage
	/// renders in training-item style.
	/// </summary>
	private bool trainingItemSelect = false;
    /// <summary>
    /// Read by SetPageItem during a render; it is only raised around SetList and SetPage calls and
    /// restored right after.
    /// </summary>
    private bool trainingItemSet = false;

	/// <summary>
	/// Base pet chosen for enhancement; its enhanceLevel picks which probability step every slot
	/// displays.
	/// </summary>
	private SlotData baseEnhancePetSlotData = null;

	/// <summary>
	/// When false, Selected still moves the highlight but does not forward the pet to
	/// UIPetManager.PetSelected.
	/// </summary>
	public bool processSelectEvent = true;
    public enum Mode
    {
        DEFAULT,
        ULTRA_ENHANCE,
        EXSUPERIOR,
    }

	/// <summary>
	/// Index into locks of the first active lock row, or -1 when none is shown; only that row can
	/// be bought in OnClickSlotGroupLock.
	/// </summary>
	private int nextOpenSlotIndex = -1;

	/// <summary>
	/// Reused for every slot's probability text; SetPetEnhanceProbability resets it with Length = 0
	/// before each build.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	public void SetHelpPopup( string text )
    {
        helpPopup.SetActive(true);
        helpLabel.text = text;
    }

	public long selectedId { get; set; }

	/// <summary>
	/// UpdateLock treats each entry as covering ColumnCount slots and activates entries from the
	/// end of the list backwards.
	/// </summary>
	public List<GameObject> locks;

	public UIPetManager.TabMenuType selectedType { get; set; }

    private void SetPetList(MessageData data)
	{
		// The as-cast yields null when the "petList" entry is missing or of another type.
		List<SlotData> petList = data.Get("petList") as List<SlotData>;
		
		SetList(petList, StaticFunctions.PetSortFunction);

		if (selectedType != UIPetManager.TabMenuType.PetBook) {
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
		}

		// Reset after SetList so UpdateLock below runs in pet mode.
		trainingItemSelect = false;
		UpdateLock();
	}

	/// <summary>
	/// This filtered overload neither updates locks nor resets the page, unlike the two-argument
	/// one.
	/// </summary>
	public override void SetList (List<SlotData> _list, CompareFunc func, Comparison<SlotData> sortFunc)
	{
		trainingItemSelect = false;
		base.SetList (_list, func, sortFunc);
	}

	public override void SetList( List<SlotData> _list, Comparison<SlotData> sortFunc )
	{
		trainingItemSelect = false;
		base.SetList( _list, sortFunc );
		UpdateLock();

		if( selectedType == UIPetManager.TabMenuType.Management )
        {
			int totalIndex = GetTotalDisplayableItem();
			// The int division truncates before FloorToInt; e.g. 25 displayable items on a 5 by 4
			// grid (20 per page) gives totalPage 1.
			totalPage = Mathf.FloorToInt( totalIndex / (ColumnCount * RowCount) );

			// Returns at once when no base pet has been set.
			SetPetEnhanceProbability( baseEnhancePetSlotData );
			SetPage( 0 );
        }
	}
	
	public void SetCollectionInfo(List<SlotData> petList)
	{
	}

	private void UpdateCollectionInfo()
	{
	}
	
    public void SetTrainingItemList(List<SlotData> trainingItemList)
	{
		// Saved so the training list can stay on the same page when it still has that many pages.
		int currentIndex = currentPage;

        // Raised during SetList so any render inside uses training style; trainingItemSelect is
        // set only afterwards because SetList clears it.
        trainingItemSet = true;
		SetList(trainingItemList, null);
        trainingItemSet = false;
        trainingItemSelect = true;

        if (!SingletonMonoBehaviour<UIPetManager>.Instance.isFristEquipmentItem) {
			// Last page index for the new list; e.g. 13 items at 20 per page gives Ceil(0.65) - 1
			// = 0, so a current page of 2 falls back to page 0. An empty list gives -1, clamped to
			// 0.
			int totalIndex = Mathf.CeilToInt((float)trainingItemList.Count / (ColumnCount * RowCount)) - 1;
			totalIndex = (totalIndex < 0) ? 0 : totalIndex;

			trainingItemSet = true;
			if (totalIndex <= currentIndex) {
				SetPage(totalIndex);
			}
			else {
				SetPage(currentIndex);
			}
			trainingItemSet = false;
		}

		// Lock rows belong to the pet inventory, so they are hidden for training items.
		ClearLock();
		SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
		SingletonMonoBehaviour<UIPetManager>.Instance.UI_SetNewMark();
	}

	public override void SetPage(int _page)
	{
		// Forces training-style rendering while the training list is selected, then restores the
		// caller's flag value.
		bool temp = trainingItemSet;

		if (trainingItemSelect) {
			trainingItemSet = true;
		}
		base.SetPage(_page);
		trainingItemSet = temp;
	}

    protected override void SetPageItem()
    {
		// Walks dataList once to fill ColumnCount * RowCount slots: items failing compareFunc are
		// skipped uncounted, the first currentPage * perPage passing items are skipped as earlier
		// pages, and the rest fill slots in order. E.g. page 1 with 20 per page skips 20 passing
		// items and shows the next 20.
		int dummyItemCount = 0;
		int dataListIndex = 0;
		int i = 0;
		while (i < ColumnCount * RowCount)
		{
            // Once data runs out, each remaining slot is emptied so items from the previous page
            // do not linger.
            if (dataListIndex >= dataList.Count)
			{
                if (trainingItemSet) {
					objectList[i].GetComponent<ItemSlot>().SetItemNull();
				}
				else {
					objectList[i].GetComponent<ItemSlot>().SetItemNull();
				}
				i++;
			}
			else if (compareFunc != null && compareFunc(dataList[dataListIndex]) == false)
			{
            }
			else if (dummyItemCount < (currentPage * ColumnCount * RowCount))
			{
                dummyItemCount++;
			}
			else
			{
                if (trainingItemSet) {
					objectList[i].GetComponent<ItemSlot>().SetItemSlotInfo(dataList[dataListIndex]);
					// In training style the equip mark shows for items whose IsEnable is false.
					objectList[i].GetComponent<ItemSlot>().SetIsEquip(dataList[dataListIndex].IsEnable == false);
				}
				else {
					SlotData slotData = dataList[dataListIndex];
					objectList[i].GetComponent<ItemSlot>().SetItemSlotInfo(slotData);
					objectList[i].GetComponent<ItemSlot>().SetEquip(false);
				}
			
				// Registers this controller so a click on the slot reaches Selected.
				objectList[i].GetComponent<IListItem>().SetListener(this);

				if (selectedType == UIPetManager.TabMenuType.PetBook)
				{
					objectList[i].GetComponent<ItemSlot>().labelCount.gameObject.SetActive(true);
				}

				i++;
			}
			dataListIndex++;
		}
    }
	#region Events
	
	private void OnChangePage (UnityEngine.GameObject _go)
	{
		// Any button other than the forward one moves back a page.
		bool isNextBtn = _go.name == "Button_ItemList_Forward" ? true : false;
		
		if (isNextBtn)
		{
			NextPage();
		}
		else
		{
			PrevPage();
		}

		// The visible slots now hold other items, so equip marks, new marks and probabilities must
		// be reapplied.
		if (selectedType != UIPetManager.TabMenuType.PetBook)
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_SetNewMark();

			if (selectedType == UIPetManager.TabMenuType.Management 
				&& baseEnhancePetSlotData != null)
			{
				SetPetEnhanceProbability( baseEnhancePetSlotData );
			}
		}
		// Lock rows depend on currentPage, so they are recomputed after every page change.
		UpdateLock();
	}
	#endregion
	
	#region Open Slot Controll Method
	public void UpdateLock()
	{
		// Locks are shown only in the Management tab, for the pet list, while the pet info panel
		// is hidden.
		if (selectedType != UIPetManager.TabMenuType.Management
			|| trainingItemSelect
			|| (selectedType == UIPetManager.TabMenuType.Management && SingletonMonoBehaviour<UIPetManager>.Instance.petInfo.activeSelf))
		{
			ClearLock();
			return;
		}

		nextOpenSlotIndex = -1;
		Lobby.Inventory.AbstractInventoryController inventory = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventory(StaticData.ItemData.InventoryTabType.PET_TAB);
		// Owned slots left from this page's first slot. E.g. inventory size 30, page 1, 20 per
		// page, 5 columns: rest 10, lockCount (20 - 10) / 5 = 2, so the last two locks turn on and
		// the first of them becomes nextOpenSlotIndex.
		int restSlotNum = inventory.Size - currentPage * itemsPerPage;
		if (restSlotNum < itemsPerPage)
		{
			int lockCount = (itemsPerPage - restSlotNum) / ColumnCount;
			for (int i = 0; i < locks.Count; i++)
			{
				if (i >= locks.Count - lockCount)
				{
					locks[i].SetActive(true);
					// The cost index counts from 0 at the first active lock, so each further row
					// shows the price of a later purchase.
					locks[i].GetComponentInChildren<UILabel>().text = SingletonMonoBehaviour<InventoryManager>.Instance.GetInvenSlotAddCost(StaticData.ItemData.InventoryTabType.PET_TAB, i - (locks.Count - lockCount)).ToString();
					nextOpenSlotIndex = (nextOpenSlotIndex < 0) ? i : nextOpenSlotIndex;
				}
				else
				{
					locks[i].SetActive(false);
				}
			}
		}
		else
		{
			ClearLock();
		}
	}

	public void ClearLock()
	{
		for (int i = 0; i < locks.Count; i++)
			locks[i].SetActive(false);
	}
	#endregion


	public override void Selected( SlotData obj )
    {
		// Highlights the slot matching obj, clears its new mark and unhighlights the slot of the
		// previous selectedId; selectedId is updated only after the loop so the old one can still
		// be found.
		foreach (GameObject pet in objectList)
		{
            ItemSlot itemSlot = pet.GetComponent<ItemSlot>();
            if( itemSlot.itemSlotInfo == null )
            {
                continue;
            }
			if (itemSlot.itemSlotInfo.UniqueId == obj.UniqueId)
			{
				itemSlot.IsSelected = true;
                itemSlot.SetNew(false);
			}
			else if (itemSlot.itemSlotInfo.UniqueId == selectedId)
			{
				itemSlot.IsSelected = false;
            }
		}

		selectedId = obj.UniqueId;

		if( processSelectEvent )
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.PetSelected(obj);
        }
		if (selectedType != UIPetManager.TabMenuType.PetBook) 
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_RemoveNewMark(obj);
        }
	}

    public void PetEquiped (SlotData petEquipedSlot, bool isActived)
	{
        // Clears the equip mark on every filled slot, then sets isActived on the slot matching the
        // pet and refreshes each slot's special-type display.
        if (petEquipedSlot == null)
        {
            return;
        }

        foreach (GameObject pet in objectList)
		{
            ItemSlot itemSlot = pet.GetComponent<ItemSlot>();
            if (itemSlot.itemSlotInfo == null)
            {
                continue;
            }

            itemSlot.SetEquip(false);

            if (itemSlot.itemSlotInfo.UniqueId == petEquipedSlot.UniqueId)
			{
				itemSlot.SetEquip(isActived);
			}
            itemSlot.SetSpecialTypePet();
		}
	}

    public void PetEquippedSpecialType (SlotData pet, PetInventoryController.PetEquipType type)
	{
		// First pass removes type from slots whose flags equal type exactly; second pass adds it
		// to the given pet, so one pet holds it among the visible slots.
		foreach (GameObject petItem in objectList)
		{
			ItemSlot itemSlot = petItem.GetComponent<ItemSlot>();
			if (itemSlot.itemSlotInfo != null)
			{
				if (itemSlot.itemSlotInfo.petEquipType == type)
				{
					itemSlot.itemSlotInfo.petEquipType &= ~type;
					itemSlot.SetSpecialTypePet();
				}
			}
		}
		foreach (GameObject petItem in objectList)
		{
			ItemSlot itemSlot = petItem.GetComponent<ItemSlot>();
			if (itemSlot.itemSlotInfo != null)
			{
				if (itemSlot.itemSlotInfo.UniqueId == pet.UniqueId)
				{
					itemSlot.itemSlotInfo.petEquipType |= type;
					itemSlot.SetSpecialTypePet();
				}
			}
		}
	}

	public void PetUnequippedSpecialType (SlotData pet, PetInventoryController.PetEquipType type)
	{
		// Removes only the given flag from the matching pet and leaves its other special types
		// set.
		foreach (GameObject petItem in objectList)
		{
			ItemSlot itemSlot = petItem.GetComponent<ItemSlot>();
			if (itemSlot.itemSlotInfo != null)
			{
				if (itemSlot.itemSlotInfo.UniqueId == pet.UniqueId)
				{
					itemSlot.itemSlotInfo.petEquipType &= ~type;
					itemSlot.SetSpecialTypePet();
				}
			}
		}
	}

	
	private void OnClickSlotGroupLock (GameObject _go)
    {
		// The lock's object name is split on '_' and its second part parsed as the row index;
		// int.Parse throws if that part is missing or not numeric.
		string[] lockName = _go.name.Split('_');

        if (nextOpenSlotIndex == int.Parse(lockName[1]))
         {
            string popupMessage = string.Empty;
            // Cost is read back from the label UpdateLock wrote on the lock row.
            string cost = _go.transform.parent.gameObject.GetComponentInChildren<UILabel>().text;
			if (Convert.ToInt32(cost) > SingletonMonoBehaviour<AccountManager>.Instance.Cash)
			{
                popupMessage = Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash");
                // popupType tells UIPetManager what confirming the two-button popup should do.
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughRequestCash;
			}
			else
			{
                popupMessage = string.Format(Locale.Locale.Localize("UI.Inven.ReauestOpenSlot"), cost);
                SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.OpenSlot;
			}
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, popupMessage);
		}
		else
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Inven.CantOpenSlot");
		}
	}

	public void ClearNewMark ()
	{
		foreach (var bge in objectList)
		{
			ItemSlot itemSlot = bge.GetComponent<ItemSlot>();
			
			if (itemSlot == null)
			{
				continue;
			}
			
			itemSlot.SetNew(false);
		}
	}

	public void SetNewMark (List<SlotData> newItemSlotList)
	{
		// Clears every mark first, then marks each slot whose UniqueId appears in the list.
		ClearNewMark();
		
		foreach (var bge in objectList)
		{
			ItemSlot itemSlot = bge.GetComponent<ItemSlot>();
			
			if (itemSlot == null || itemSlot.itemSlotInfo == null)
			{
				continue;
			}
			
			foreach (var item in newItemSlotList)
				{
				if (item.UniqueId == itemSlot.itemSlotInfo.UniqueId)
				{
					itemSlot.SetNew(true);
				}
					
			}
		}
		
	}

	public void SetPetEnhanceProbability( SlotData slotData )
    {
        // For each slot, picks the enhancement step list by the slot item's grade and shows the
        // step at the base pet's enhanceLevel; empty slots hide the label and slots whose list is
        // too short keep their old one.
        if (slotData == null)
        {
            return;
        }
		if (slotData.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.PET)
		{
			return;
		}

		foreach (GameObject obj in objectList)
		{
			ItemSlot itemSlot = obj.GetComponent<ItemSlot>();
			if (itemSlot == null)
			{
				continue;
			}

            if ( itemSlot.itemSlotInfo == null)
            {
                itemSlot.SetEnhanceProbability( false, 0f );
            }
            else
            {
                // The dictionary indexer throws if the grade has no entry.
                List<EnhancementData.EnhancementStep> petEnhanceStepList = SingletonMonoBehaviour<StaticDataManager>.Instance.petEnhancementData[itemSlot.itemSlotInfo.itemData.Grade.ToString()].enhancementStepList;
                if (slotData.enhanceLevel >= petEnhanceStepList.Count)
                {
                    continue;
                }
                float petEnhanceProbability = petEnhanceStepList[slotData.enhanceLevel].probability;
                if (SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate > 0)
                {
                    // With an event rate, builds colored text. E.g. probability 0.35 and rate 150:
                    // "35", then Floor(52.5 - 35) = 17, giving "[c6450d]35[-][35e0ff]+17%[-]".
                    // Below 0.01 shows "~1"; rates up to 100 show only the base value.
                    builder.Length = 0;
                    builder.Append("[c6450d]");
                    if (petEnhanceProbability < 0.01f)
                    {
                        builder.Append("~1");
                    }
                    else
                    {
                        builder.Append(Mathf.FloorToInt(petEnhanceProbability * 100));
                    }

                    if (SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate > 100f)
                    {
                        int petGreaterThanNormalProbability = Mathf.FloorToInt(petEnhanceProbability * 100 * SingletonMonoBehaviour<UIPetManager>.Instance.petEnhanceEventRate / 100 - petEnhanceProbability * 100);
                        builder.Append("[-][35e0ff]+");
                        builder.Append(petGreaterThanNormalProbability);
                    }
                    builder.Append("%[-]");
                    obj.GetComponent<ItemSlot>().SetEnhanceProbability(true, builder.ToString());
                }
                else
                {
                    obj.GetComponent<ItemSlot>().SetEnhanceProbability( true, petEnhanceProbability );
                }
            }
		}
	}

	/// <summary>
	/// Only stores the pet; labels refresh on the next Management SetList or page change.
	/// </summary>
	public void SetBaseEnhancePet( SlotData baseEnhancePetSlotData_ )
    {
        baseEnhancePetSlotData = baseEnhancePetSlotData_;
	}
	#region Private Method

	/// <summary>
	/// Moves the list and its paging controls to the fixed local layout for the given mode.
	/// </summary>
	public void SetMode(Mode mode)
	{
		if (mode == Mode.DEFAULT)
		{
			this.transform.localPosition = new Vector3(292, -70, 0);
			labelPage.transform.localPosition = new Vector3(0, -240, 0);
			pageLabelBG.transform.localPosition = new Vector3(0, -237 , 0);
			buttonBack.transform.localPosition = new Vector3(-80, -237, 0);
			buttonForward.transform.localPosition = new Vector3(80, -237, 0);

		}
		else if (mode == Mode.ULTRA_ENHANCE)
		{
			this.transform.localPosition = new Vector3(292, -90, 0);
			labelPage.transform.localPosition = new Vector3(0, -210, 0);
			pageLabelBG.transform.localPosition = new Vector3(0, -207, 0);
			buttonBack.transform.localPosition = new Vector3(-80, -207, 0);
			buttonForward.transform.localPosition = new Vector3(80, -207, 0);
		}
		else if (mode == Mode.EXSUPERIOR)
        {
			this.transform.localPosition = new Vector3(292, -145, 0);
			labelPage.transform.localPosition = new Vector3(0, -150, 0);
			pageLabelBG.transform.localPosition = new Vector3(0, -148, 0);
			buttonBack.transform.localPosition = new Vector3(-80, -150, 0);
			buttonForward.transform.localPosition = new Vector3(80, -150, 0);
		}
	}
	#endregion
}
