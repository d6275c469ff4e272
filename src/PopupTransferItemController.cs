/*
 * Runs a popup that moves one equipment or socket item to another character on the account using a
 * transfer ticket. Init checks the ticket type and sets labels, then resets the page and
 * selections, activates the object, lists the other characters, and loads items for that ticket
 * type. Items are shown 12 per page. Picking one character and one item enables the transfer
 * button; its click builds a colored confirmation message and records the transfer kind on
 * UIShopManager. Enabling and disabling the object pushes and removes it on the BackKeyManager
 * stack.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using Lobby;

public class PopupTransferItemController : MonoBehaviour, IBackKeyResponse
{
	private List<MyCharacterContents> characterList = new List<MyCharacterContents>();
	private List<Inventory.SlotData> itemList = new List<Inventory.SlotData>();
	/// <summary>
	/// One-based page index; maxPage is recalculated by setItemPage.
	/// </summary>
	private int currentPage = 1;
	private int maxPage = 1;
	/// <summary>
	/// Stays NONE until Init accepts a ticket type.
	/// </summary>
	private StaticData.ItemData.AccountTicketType transferType = StaticData.ItemData.AccountTicketType.NONE;

	public UIGrid characterGrid;
	public UIGrid itemGrid;
	public GameObject characterSlotPrefab;
	public GameObject itemSlotPrefab;
	public UILabel pageLabel;
	public UILabel transferTitleLabel;
	public UILabel transferDescLabel;
	public UILabel selectItemTitleLabel;
	public UIButton transferButton;

	public string SelectedCharacterId {get;set;}	// 캐릭터 아이디
	public long TransferItemId {get;set;}			// 문장세공구/장비의 UID
	public long TicketId {get;set;}					// 이전권 UID

	/// <summary>
	/// Used only in the confirmation message.
	/// </summary>
	private int ticketPrice = 0;
	private MyCharacterContents currentCharacter = null;
    private ItemSlot currentItem = null;

	public void Init(StaticData.ItemData.AccountTicketType type, long ticketId, int price)
	{
		// Both equipment ticket types share the title and item heading and differ only in the
		// description.
		if(type == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET || type == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET_EXSUPERIOR)
		{
			transferTitleLabel.text = Locale.Locale.Localize("UI.Shop.Transfer.Desc0");
			transferDescLabel.text = (type == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET) ? Locale.Locale.Localize("UI.Shop.Transfer.Desc2") : Locale.Locale.Localize("UI.Shop.Transfer.Desc2-1");
			selectItemTitleLabel.text = Locale.Locale.Localize("UI.Shop.Transfer.Item.Title1");
		}
		else if(type == StaticData.ItemData.AccountTicketType.SOCKET_TRANSFER_TICKET)
		{
			transferTitleLabel.text = Locale.Locale.Localize("UI.Shop.Transfer.Desc1");
			transferDescLabel.text = Locale.Locale.Localize("UI.Shop.Transfer.Desc3");
			selectItemTitleLabel.text = Locale.Locale.Localize("UI.Shop.Transfer.Item.Title2");
		}
		else
		{
			// Any other ticket type returns here, leaving the popup's state and visibility
			// unchanged.
			return;
		}

		currentPage = 1;
		transferType = type;
		TicketId = ticketId;
		ticketPrice = price;

		currentCharacter = null;
		currentItem = null;
		
		// Activating runs OnEnable, which registers the popup with the back-key stack.
		this.gameObject.SetActive(true);

		// setItemData calls setItemPage, which depends on currentPage having been reset above.
		setPlayerList();
		setItemData(type);
		
		// Both selections were just cleared, so the button starts disabled.
		updateTransferButtonState();
	}

	public void LeftButtonClicked()
	{
		// Stops at the first page.
		if(currentPage > 1)
		{
			currentPage--;
			setItemPage();
		}
	}

	public void RightButtonClicked()
	{
		// Stops at the last page computed by setItemPage.
		if(currentPage < maxPage)
		{
			currentPage++;
			setItemPage();
		}
	}

	public void TransferButtonClicked()
	{
		// Builds four color-tagged fragments with one StringBuilder, emptied by setting Length to
		// 0 between fragments; each fragment is wrapped as [rrggbb]text[-].
		string characterName, itemName, ticketName, priceStr, msg;

		StringBuilder sb = new StringBuilder();
        sb.Append("[ff0000]");
        sb.Append(currentCharacter.labelName.text);
        sb.Append("[-]");
        characterName = sb.ToString();
		sb.Length = 0;

		if(transferType == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET || transferType == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET_EXSUPERIOR)
		{
	        // Equipment names take their grade color, while socket items use a fixed color.
	        sb.Append(StaticFunctions.GetColorItemGrade(currentItem.itemInfo.Grade));
		}
		else
		{
	        sb.Append("[ff651a]");
		}
        sb.Append((string)currentItem.itemInfo.Name);
        sb.Append("+");
        sb.Append(currentItem.itemSlotInfo.enhanceLevel);
		// The level suffix is added only when reidentifyCount is above 0, giving e.g. "Name+7
		// (level text)".
		if(currentItem.itemSlotInfo.reidentifyCount > 0)
		{
	        sb.Append(" (");
	        sb.Append(string.Format(Locale.Locale.Localize("UI.Socket.Gemcrafting.Level"), currentItem.itemSlotInfo.reidentifyCount));
	        sb.Append(")");
		}
        sb.Append("[-]");
        itemName = sb.ToString();
		sb.Length = 0;

		sb.Append("[");
		if(transferType == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET || transferType == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET_EXSUPERIOR)
		{
			sb.Append((transferType == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET) ? Locale.Locale.Localize("UI.Common.EQUIPMENT_TRANSFER_TICKET.Name") : Locale.Locale.Localize("UI.Common.EQUIPMENT_TRANSFER_TICKET.ExSuperior.Name"));
			// Records the transfer kind on UIShopManager before the confirmation popup opens.
			SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.TransferEquipment;
		}
		else if(transferType == StaticData.ItemData.AccountTicketType.SOCKET_TRANSFER_TICKET)
		{
			sb.Append(Locale.Locale.Localize("UI.Common.SOCKET_TRANSFER_TICKET.Name"));
			SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.TransferSocket;
		}
		sb.Append("]\n");
        ticketName = sb.ToString();
		sb.Length = 0;

		sb.Append("[ff0000]");
		sb.Append(ticketPrice);
		sb.Append(Locale.Locale.Localize("UI.Common.Cash"));
		sb.Append("[-]\n");
		priceStr = sb.ToString();

        // Arguments go in as {0} character, {1} item, {2} ticket and {3} price; socket transfers
        // use their own message key.
        msg = string.Format((transferType == StaticData.ItemData.AccountTicketType.SOCKET_TRANSFER_TICKET) ? Locale.Locale.Localize("UI.Shop.Transfer.Socket.Popup.Confirm") : Locale.Locale.Localize("UI.Shop.Transfer.Popup.Confirm"), characterName, itemName, ticketName, priceStr);
        Popup.ShowBuyPopup(Popup.PopupSetType.TwoButton, "Root Panel", msg, 100, string.Empty);
	}

	public void CancelButtonClicked()
	{
		// Deactivating runs OnDisable, which removes the popup from the back-key stack.
		this.gameObject.SetActive(false);
	}

	public void OnSelectCharacter(MyCharacterContents character)
	{
		// Clears every highlight, then toggles: clicking the selected character again deselects it
		// and empties SelectedCharacterId.
		foreach(MyCharacterContents node in characterList)
		{
			node.IsSelected = false;
		}

		if(currentCharacter != null && currentCharacter.CharacterId == character.CharacterId)
		{
			currentCharacter = null;
			SelectedCharacterId = string.Empty;
		}
		else
		{
			currentCharacter = character;
			currentCharacter.IsSelected = true;
			SelectedCharacterId = currentCharacter.CharacterId;
		}

		updateTransferButtonState();
	}

	public void OnSelectItem(ItemSlot item)
	{
		// Unlike characters, items do not toggle; clicking the current slot deselects it and
		// selects it again, so it stays selected.
		if(currentItem != null)
		{
			currentItem.Deselect();
		}

		currentItem = item;
		currentItem.IsSelected = true;
		TransferItemId = currentItem.itemSlotInfo.UniqueId;

		updateTransferButtonState();
	}

	private void setItemData(StaticData.ItemData.AccountTicketType type)
	{
		itemList.Clear();
		if(type == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET)
		{
			itemList = SingletonMonoBehaviour<InventoryManager>.Instance.GetTransferEquipments(StaticData.ItemData.ItemGrade.Superior);
			// Equipment is listed by enhance level, highest first.
			itemList.Sort((a, b) => {
				return b.enhanceLevel.CompareTo(a.enhanceLevel);
			});
		}
		else if(type == StaticData.ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET_EXSUPERIOR)
		{
			itemList = SingletonMonoBehaviour<InventoryManager>.Instance.GetTransferEquipments(StaticData.ItemData.ItemGrade.ExSuperior);
			itemList.Sort((a, b) => {
				return b.enhanceLevel.CompareTo(a.enhanceLevel);
			});
		}
		else if(type == StaticData.ItemData.AccountTicketType.SOCKET_TRANSFER_TICKET)
		{
			itemList = SingletonMonoBehaviour<InventoryManager>.Instance.GetTransferSockets();
			// Sockets are ordered by grade descending, then enhance level descending, then
			// category ascending.
			itemList.Sort((a, b) => {
				if(a.itemData.Grade > b.itemData.Grade)
				{
					return -1;
				}
				else if(a.itemData.Grade < b.itemData.Grade)
				{
					return 1;
				}
				else
				{
					if(a.enhanceLevel > b.enhanceLevel)
					{
						return -1;
					}
					else if(a.enhanceLevel < b.enhanceLevel)
					{
						return 1;
					}
					else
					{
						return a.itemData.EquipInfo.Category.CompareTo(b.itemData.EquipInfo.Category);
					}
				}
			});
		}
		setItemPage();
	}

	private void setItemPage()
	{
		removeAllItemGrid();

		// With 30 items, page 2 covers indexes 12 to 23 and page 3 covers indexes 24 to 29, where
		// end is capped at the list count.
		int start = (currentPage - 1) * 12;
		int end = start + 12 > itemList.Count ? itemList.Count : start + 12;

		for(int i = start; i < end; i++)
		{
			GameObject slotObj = GameObject.Instantiate(itemSlotPrefab) as GameObject;
			// The slot's scale is reset to one after it is parented to the grid.
			itemGrid.AddChild(slotObj.transform);
			slotObj.transform.localScale = Vector3.one;
			slotObj.GetComponent<ItemSlot>().SetItemSlotInfo(itemList[i]);
		}

		itemGrid.Reposition();

		// Integer division gives 30 items → 29/12+1 = 3, 12 items → 1, and an empty list → -1/12+1
		// = 1, so the label reads "1 / 1".
		maxPage = (itemList.Count - 1) / 12 + 1;
		pageLabel.text = currentPage + " / " + maxPage;
	}

	private void removeAllItemGrid()
	{
		List<Transform> child = itemGrid.GetChildList();
		
		// DestroyImmediate removes the old slots at once, before setItemPage adds the new page's
		// slots.
		for(int i = 0; i < child.Count; i++)
		{
			itemGrid.RemoveChild(child[i]);
			DestroyImmediate(child[i].gameObject);
		}
	}

	private void removeAllCharacterGrid()
	{
		List<Transform> child = characterGrid.GetChildList();
		
		for(int i = 0; i < child.Count; i++)
		{
			characterGrid.RemoveChild(child[i]);
			DestroyImmediate(child[i].gameObject);
		}

		// Keeps characterList in step with the emptied grid, since OnSelectCharacter walks this
		// list.
		characterList.Clear();
	}

	private void setPlayerList()
	{
		removeAllCharacterGrid();

		foreach(CharInfo node in SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList)
		{
			// The current character is skipped, so items can only go to other characters.
			if(node.id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)
			{
				continue;
			}

			GameObject slotObj = GameObject.Instantiate(characterSlotPrefab) as GameObject;
			slotObj.transform.parent = characterGrid.transform;
			slotObj.transform.localScale = Vector3.one;
			slotObj.GetComponent<MyCharacterContents>().OnSetData(node);
			characterList.Add(slotObj.GetComponent<MyCharacterContents>());
		}

        characterGrid.Reposition();
		// Every listed character starts unselected.
		foreach(MyCharacterContents character in characterList)
		{
			character.IsSelected = false;
		}
	}
	
	void updateTransferButtonState()
	{
		// Transfer is possible only when both a character and an item are selected.
		if(currentCharacter != null && currentItem != null)
		{
			transferButton.isEnabled = true;
		}
		else
		{
			transferButton.isEnabled = false;
		}
	}

	/// <summary>
	/// IBackKeyResponse 에 종속
	/// </summary>
	#region IBackKeyResponse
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
		// RemovePopup is called only while the BackKeyManager singleton reports it is initialized.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}
	public void BackKeyResponse()
	{
		// The back key closes the popup the same way Cancel does.
		this.gameObject.SetActive(false);
	}
	#endregion
}
