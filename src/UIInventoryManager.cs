/*
 * Drives the inventory screen. It mirrors the equipment, potion and paged item lists held by
 * InventoryManager into slots, labels, slot locks and a 3D character model, and turns taps into
 * requests back to that manager. UI_Request* methods call InventoryManager, UI_Result* methods
 * receive its answers, and error codes go through OnErrorUIInventory. Init must run before Start,
 * because it builds the mesh controller that LoadPlayerModel uses; it also subscribes
 * UpdateEquipments to equip changes until OnDestroy. Confirm popups share one flow: a method sets
 * popupType (and sellSlotData for sales) before showing the popup, and SendPopupOk acts on that
 * value and then resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using static StaticData.ItemData;
using static StaticData.ItemData.Equip;
using UnityEngine;

/// <summary>
/// While enabled the screen sits on the BackKeyManager stack, and the back key acts like the lobby
/// button.
/// </summary>
public class UIInventoryManager : SingletonMonoBehaviour<UIInventoryManager>, IBackKeyResponse, IChangePage
{
	/// <summary>
	/// Member names must match the GameObject names of the buttons, because OnClickButtonEvent
	/// parses the clicked object's name into this enum.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby,
		Button_SellAll_Test,
		Button_CharInfo,
		PopupCharStatusInfo,
		Button_Help
	}

	/// <summary>
	/// Result codes passed into the UI_Result* methods are compared with these values;
	/// OnErrorUIInventory maps each one to a localized message key or to no popup.
	/// </summary>
	public enum ErrorType
	{
		Success = 0,
		NotSupport = 1,
		ClassWasNotMatch = 2,
		NotExist = 20071,
		NotEquipment = 20076,
		NotEnoughLevel = 20077,
		EquippedItemCantSell = 20073,
		EquippedItemCantMove = 20074,
		NotEnoughStackCount = 20075,
		WrongPart = 20078,
		PageWasNostExist = 20079,
		PageCannotAccess = 20080,
		Unknown = 10000
	}

	/// <summary>
	/// Records which confirmation popup is open, so SendPopupOk knows what its OK button confirms.
	/// </summary>
	public enum PopupType
	{
		None,
		Error,
		OpenSlot,
		RequestSell,
		RequestGradeSell,
		NotEnoughCash
	}

	/// <summary>
	/// Avatar is not shown on this screen; selecting it loads the shop scene instead.
	/// </summary>
	public enum TabMenuType
	{
		Inventory,
		Avatar
	}

	/// <summary>
	/// Set just before a popup is shown and reset to None by SendPopupOk, SendPopupTitleOk and
	/// SendPopupNo.
	/// </summary>
	[HideInInspector]
	public PopupType popupType;

	public TabMenuType selectedType;

	public List<UIToggle> tabs = new List<UIToggle>();

	/// <summary>
	/// One lock object per purchasable row on the current page. A lock's name carries its index as
	/// the second '_' segment, and its child label shows the price, which OnClickSlotGroupLock
	/// reads back.
	/// </summary>
	public List<GameObject> locks = new List<GameObject>();

	/// <summary>
	/// Indexes 0 to 9 are equipment part slots, matched by the lowercase part name after '-' in
	/// their object names; indexes 10 and 11 are the two potion slots.
	/// </summary>
	public List<ItemSlot> equips = new List<ItemSlot>();

	public InvenPageListController itemList;

	public PopupInvenItemfunc PopupInvenItemfunc;

	public PopupItemInfoManager popupItems;

	public PopupRequestSell popupRequestSell;

	public CharacterStatusInfo PopupCharStatusInfo;

	public GameObject groupInventory;

	public UISprite iconTab;

	public UILabel labelTab;

	public UILabel labelItemCnt;

	public UILabel labelPower;

	public UILabel labelAttackPower;

	public PetMeshController petMesh;

	public GameObject modelDragPanel;

	public GameObject playerModel;

	public GameObject helpPopup;

	private PlayerMeshController modelMeshController;

	private int pageNum;

	/// <summary>
	/// Capacity and item count of the inventory whose InvenType is 0, kept so OnSetPage can restore
	/// maxSlot and numSlot from them.
	/// </summary>
	private int numInvenSlot;

	private int maxInvenSlot;

	/// <summary>
	/// Capacity used for the count label and the lock layout; numSlot holds the item total from the
	/// last page result.
	/// </summary>
	private int maxSlot;

	private int numSlot;

	private List<SlotData> equipedItemList = new List<SlotData>();

	private StaticData.ClassData.Status characStatus;

	private float characPower;

	/// <summary>
	/// Index of the first active lock, chosen in OnClickSlotGroupLock; UI_ResultOpenSlot hides that
	/// lock once the answer arrives.
	/// </summary>
	private int openableSlotNum;

	/// <summary>
	/// Unique ids still flagged as new; an id leaves the list when its slot is clicked.
	/// </summary>
	private List<long> newItemIconList = new List<long>();

	/// <summary>
	/// Page remembered for the Inventory tab. Paging changes it, and OnSetPage clamps it into
	/// currentPage, which is the page actually requested.
	/// </summary>
	private int currentInvenPage = 1;

	private int currentPage = 1;

	/// <summary>
	/// Item awaiting sale confirmation; SendPopupOk sells it, or sells its whole grade.
	/// </summary>
	private SlotData sellSlotData;

	/// <summary>
	/// Shared scratch buffer for label text; each user clears it by setting Length to 0 before
	/// appending.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	private string InvenTag = "UI.Inven.";

	/// <summary>
	/// Potion slot list from the last UI_SetPotionSlot call, read by the third pass of
	/// OnSetItemComparePower and by IsEquippedPotion.
	/// </summary>
	private List<SlotData> equipPotionList = new List<SlotData>();

	public override void Init()
	{
		// Returns at once when the singleton is not marked as initialised, leaving every field set
		// below unset.
		if (!SingletonMonoBehaviour<UIInventoryManager>.IsInit)
		{
			return;
		}
		itemList.InitPage();
		// Built from the class data of the current character; LoadPlayerModel in Start relies on
		// this instance.
		modelMeshController = new PlayerMeshController(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString], false, false);
		// Fills equipedItemList, the equip slots and the power labels from the manager's current
		// equipment.
		UI_ResultEquipmentList(SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList());
		UI_RequestNewItemList();
		UI_RequestPotionSlots();
		foreach (UIToggle tab in tabs)
		{
			if (tab != null)
			{
				EventDelegate.Add(tab.onChange, OnSelectTab);
			}
		}
		// OnSelectTab parses these Type strings back into TabMenuType, so they must stay enum
		// member names. tabs needs at least two entries.
		tabs[0].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Inventory.ToString();
		tabs[1].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.Avatar.ToString();
		tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(InvenTag + TabMenuType.Inventory);
		tabs[1].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(InvenTag + TabMenuType.Avatar);
		// Sets maxSlot, which UI_ResultItemList uses for the count label and the lock layout.
		UI_ResultInventoryInfo();
		SingletonMonoBehaviour<InventoryManager>.Instance.Sort();
		SingletonMonoBehaviour<PlayerManager>.Instance.updatePlayerStatus = true;
		// The tutorial prefab is reloaded only when this tutorial step is current and no prefab
		// controller exists; loadDestroyedTutorial then hides it.
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.St1_3Tutorial) && SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController == null)
		{
			StartCoroutine(loadDestroyedTutorial());
		}
		// Paired with the removal in OnDestroy, so the manager stops calling into this screen once
		// it is destroyed.
		SingletonMonoBehaviour<InventoryManager>.Instance.HandlerEquip += UpdateEquipments;
	}

	protected override void OnDestroy()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.HandlerEquip -= UpdateEquipments;
		base.OnDestroy();
	}

	private IEnumerator loadDestroyedTutorial()
	{
		// Waits for the prefab load so that currentPrefabController is set before it is hidden and
		// deactivated.
		yield return StartCoroutine(SingletonMonoBehaviour<TutorialManager>.Instance.LoadDestroyedPrefab(false));
		SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController.HideAll();
		SingletonMonoBehaviour<TutorialManager>.Instance.currentPrefabController.gameObject.SetActive(false);
	}

	private void Start()
	{
		StartCoroutine(LoadPlayerModel());
		PopupInvenItemfunc.Hide();
		// Restores the tab saved with the previous scene only when that scene's key equals the
		// current level name and its value is set. The value must be a TabMenuType name, or
		// Enum.Parse throws. Otherwise the Inventory tab is used.
		selectedType = ((SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Key != Application.loadedLevelName || SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Value == null) ? TabMenuType.Inventory : ((TabMenuType)Enum.Parse(typeof(TabMenuType), SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene().Value)));
	}

	private IEnumerator LoadPlayerModel()
	{
		modelMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
		modelMeshController.LoadPlayerMesh(playerModel, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentBodyMeshPath(), SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentWeaponMeshPath(), false);
		modelMeshController.LoadCurrentPlayerEffect(playerModel);
		modelMeshController.LoadEquipmentEffect(playerModel, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentAvatarAccessoryPath(), PartType.AVATAR_ACCESSORY.ToString());
		modelDragPanel.GetComponent<MouseDragWheelController>().AddTarget(modelMeshController.PlayerMesh.PlayerMesh.transform);
		// The pet model is shown at the end of the frame, after the player mesh has been loaded
		// and registered with the drag panel.
		yield return new WaitForEndOfFrame();
		petMesh.ShowCurrentPetModel(petMesh.gameObject, modelDragPanel);
	}

	public void OnClickButtonEvent(GameObject _go)
	{
		// Adds a UISoundController on first use; later clicks reuse it.
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
		// Enum.Parse throws for an object name that is not a ButtonType member; members without a
		// case do nothing beyond the click sound.
		switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
		{
		case ButtonType.Button_GoLobby:
			if (SingletonMonoBehaviour<TutorialManager>.Instance.IsCurrentTutorial(TutorialManager.St1_3Tutorial))
			{
				SingletonMonoBehaviour<TutorialManager>.Instance.NextStep();
			}
			SceneLoader.LoadBack();
			break;
		case ButtonType.Button_CharInfo:
			PopupCharStatusInfo.gameObject.SetActive(true);
			PopupCharStatusInfo.OnSetInvenCharacterStatusInfo(characPower, characStatus);
			// The power label is hidden while the status popup is open and shown again by the
			// PopupCharStatusInfo button.
			labelPower.gameObject.SetActive(false);
			break;
		case ButtonType.PopupCharStatusInfo:
			labelPower.gameObject.SetActive(true);
			break;
		case ButtonType.Button_Help:
			helpPopup.GetComponent<PopupWindow>().Show();
			break;
		}
	}

	private void OnClickSlotGroupLock(GameObject _go)
	{
		// Refuses when the current page starts beyond capacity. With 12 slots per page, page 3
		// starts at 24, so a maxSlot of 20 is refused.
		if (maxSlot < (currentPage - 1) * itemList.Row * itemList.Column)
		{
			popupType = PopupType.Error;
			UI_OnShowPopup("UI.Inven.CantOpenSlot");
			return;
		}
		// Only the first active lock can be bought; a click on any other lock gets the
		// CantOpenSlot error.
		for (int i = 0; i < locks.Count; i++)
		{
			if (locks[i].activeSelf)
			{
				openableSlotNum = i;
				break;
			}
		}
		string[] nameParts = _go.name.Split('_');
		// The clicked object's second '_' segment must parse as an int, and it must equal
		// openableSlotNum.
		if (openableSlotNum == int.Parse(nameParts[1]))
		{
			// A price label reading 0 shows the limit message instead of a purchase prompt.
			if (locks[openableSlotNum].GetComponentInChildren<UILabel>().text == "0")
			{
				popupType = PopupType.Error;
				UI_OnShowPopup("UI.Inven.OpenSlotLimit");
			}
			else
			{
				string message = string.Empty;
				string priceText = _go.transform.parent.gameObject.GetComponentInChildren<UILabel>().text;
				// Convert.ToInt32 throws if the price label is not a whole number.
				if (Convert.ToInt32(priceText) > SingletonMonoBehaviour<AccountManager>.Instance.Cash)
				{
					popupType = PopupType.NotEnoughCash;
					message = Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash");
				}
				else
				{
					popupType = PopupType.OpenSlot;
					message = string.Format(Locale.Locale.Localize("UI.Inven.ReauestOpenSlot"), locks[openableSlotNum].GetComponentInChildren<UILabel>().text);
				}
				UI_OnShowPopup(Popup.PopupSetType.TwoButton, message);
			}
		}
		else
		{
			popupType = PopupType.Error;
			UI_OnShowPopup("UI.Inven.CantOpenSlot");
		}
	}

	public void UI_ResultOpenSlot(ErrorType errorType)
	{
		if (errorType == ErrorType.Success)
		{
			locks[openableSlotNum].SetActive(false);
		}
		// Capacity is the page start plus four for each lock up to and including the opened one.
		// Example: page 2 with 12 slots per page and openableSlotNum 1 gives 12 + 2*4 = 20. This
		// line runs whatever errorType is.
		maxInvenSlot = (currentPage - 1) * (itemList.Column * itemList.Row) + (openableSlotNum + 1) * 4;
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
		builder.Append(" : ");
		builder.Append(numInvenSlot);
		builder.Append(" / ");
		builder.Append(maxInvenSlot);
		labelItemCnt.text = builder.ToString();
		SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
	}

	private bool IsEquipped(int uniqueId)
	{
		if (equipedItemList == null)
		{
			return false;
		}
		foreach (SlotData equippedItem in equipedItemList)
		{
			if (equippedItem.UniqueId == uniqueId)
			{
				return true;
			}
		}
		return false;
	}

	public void UI_ResultInventoryInfo()
	{
		List<AbstractInventoryController> inventories = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories();
		foreach (AbstractInventoryController item in inventories)
		{
			// Only the inventory whose InvenType is 0 sets capacity and count. maxSlot is copied
			// after every inventory, so it ends equal to maxInvenSlot.
			if ((int)item.InvenType == 0)
			{
				maxInvenSlot = item.Size;
				numInvenSlot = item.ItemCount;
			}
			maxSlot = maxInvenSlot;
		}
	}

	public void UI_RequestPopupItemSell(SlotData _item)
	{
		popupRequestSell.Show();
		popupRequestSell.Init(_item);
	}

	public void UI_RequestItemSell(SlotData _item)
	{
		sellSlotData = _item;
		// Grade 3 and above needs confirmation: popupType and sellSlotData wait for SendPopupOk,
		// which hides the item popup and sells the whole stack. Lower grades are sold at once.
		if ((int)_item.itemData.Grade >= 3)
		{
			popupType = PopupType.RequestSell;
			builder.Length = 0;
			// The [-] tag closes the colour opened by the grade colour code, so only the bracketed
			// grade name is coloured.
			builder.Append(StaticFunctions.GetColorItemGradeDark(_item.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.ItemGrade." + _item.itemData.Grade));
			builder.Append("]");
			builder.Append("[-]");
			string text = string.Format(Locale.Locale.Localize("UI.Inven.RequestSellGradeInfo"), builder.ToString());
			UI_OnShowPopup(Popup.PopupSetType.TwoButton, text);
		}
		else
		{
			if (PopupInvenItemfunc.gameObject.activeSelf)
			{
				PopupInvenItemfunc.Hide();
			}
			SingletonMonoBehaviour<InventoryManager>.Instance.Sell(_item.UniqueId, (int)_item.StackCount);
		}
	}

	public void UI_RequestGradeSell(SlotData _item)
	{
		sellSlotData = _item;
		if ((int)_item.itemData.Grade >= 3)
		{
			popupType = PopupType.RequestGradeSell;
			builder.Length = 0;
			builder.Append(StaticFunctions.GetColorItemGradeDark(_item.itemData.Grade));
			builder.Append("[");
			builder.Append(Locale.Locale.Localize("UI.ItemGrade." + _item.itemData.Grade));
			builder.Append("]");
			builder.Append("[-]");
			string text = string.Format(Locale.Locale.Localize("UI.Inven.RequestSellGradeInfo"), builder.ToString());
			UI_OnShowPopup(Popup.PopupSetType.TwoButton, text);
		}
		else
		{
			// Selling by grade restarts paging at page 1 for both page fields.
			currentPage = 1;
			currentInvenPage = 1;
			if (PopupInvenItemfunc.gameObject.activeSelf)
			{
				PopupInvenItemfunc.Hide();
			}
			SingletonMonoBehaviour<InventoryManager>.Instance.SellByGrade(_item.itemData);
		}
	}

	public void UI_ResultItemSell(ErrorType errorType)
	{
		if (popupItems.gameObject.activeSelf)
		{
			popupItems.gameObject.SetActive(false);
		}
		// Only a successful sale plays the coin sound; any other code goes to OnErrorUIInventory.
		if (errorType == ErrorType.Success)
		{
			if (!base.gameObject.GetComponent<UISoundController>())
			{
				base.gameObject.AddComponent<UISoundController>();
			}
			base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Item_Coin";
			base.gameObject.GetComponent<UISoundController>().Play();
		}
		else
		{
			OnErrorUIInventory(errorType);
		}
	}

	public void UI_RequestItemEquip(long uniqueId, InventoryTabType invenType)
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.Equip(uniqueId, invenType);
	}

	/// <summary>
	/// These result handlers pass every code to OnErrorUIInventory without testing for Success;
	/// Success has no case there and reaches its default branch.
	/// </summary>
	public void UI_ResultItemEquip(ErrorType errorType)
	{
		OnErrorUIInventory(errorType);
	}

	public void UI_RequestItemUnequip(long uniqueId, InventoryTabType invenType)
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.Unequip(uniqueId, invenType);
	}

	public void UI_ResultItemUnequip(ErrorType errorType)
	{
		OnErrorUIInventory(errorType);
	}

	public void UI_RequestItemToInven(long uniqueId, int count)
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.MoveToCharacter(uniqueId, count);
	}

	public void UI_ResultItemToInven(ErrorType errorType)
	{
		OnErrorUIInventory(errorType);
	}

	public void UI_ResultEquipmentList(ErrorType errorType)
	{
	}

	/// <summary>
	/// Handler for InventoryManager.HandlerEquip. The passed list is not read: equipment is fetched
	/// again and the current page is requested, so the equip marks are redrawn.
	/// </summary>
	public void UpdateEquipments(List<InventoryModel> list)
	{
		UI_ResultEquipmentList(SingletonMonoBehaviour<InventoryManager>.Instance.GetEquipmentList());
		UI_RequestItemList();
	}

	public void UI_ResultEquipmentList(List<SlotData> list)
	{
		// Clears equip marks and hides part slots 0 to 9; then only items whose Part is not NONE
		// are shown again.
		OnResetEquipItem();
		equipedItemList = null;
		equipedItemList = list;
		if (popupItems.gameObject.activeSelf)
		{
			popupItems.gameObject.SetActive(false);
		}
		foreach (SlotData item in list)
		{
			if (item.Part != PartType.NONE)
			{
				OnSetEquipItem(item);
			}
		}
		characStatus = SingletonMonoBehaviour<PlayerManager>.Instance.PlayerStatus;
		characPower = SingletonMonoBehaviour<PlayerManager>.Instance.CalculateCurrentCharacterPower(characStatus);
		labelAttackPower.text = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(characStatus.AttackPower));
		labelPower.text = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(characPower));
		// The guard covers calls made before Init creates the controller. The accessory effect is
		// cleared before the one for the current path is loaded, and the new mesh is registered
		// again as the drag target.
		if (modelMeshController != null)
		{
			modelMeshController.ClearEquipmentEffect(playerModel, PartType.AVATAR_ACCESSORY.ToString());
			modelMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
			modelMeshController.UpdatePlayerMesh(playerModel, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentBodyMeshPath(), false);
			modelMeshController.UpdateWeaponMesh(SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentWeaponMeshPath());
			modelMeshController.LoadCurrentPlayerEffect(playerModel);
			modelMeshController.LoadEquipmentEffect(playerModel, SingletonMonoBehaviour<InventoryManager>.Instance.GetCurrentAvatarAccessoryPath(), PartType.AVATAR_ACCESSORY.ToString());
			modelDragPanel.GetComponent<MouseDragWheelController>().AddTarget(modelMeshController.PlayerMesh.PlayerMesh.transform);
		}
	}

	public void OnSetItemComparePower()
	{
		// First pass: for each name reflected from PartType that has no equipped item of that
		// part, every listed item of that part is compared with the whole character power.
		// Example: item Power 120 and characPower 1050.7 give 120 - 1050 = -930.
		FieldInfo[] fields = typeof(PartType).GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			bool nothingEquipped = true;
			foreach (SlotData equippedItem in equipedItemList)
			{
				if (fieldInfo.Name.ToString() == equippedItem.itemData.EquipInfo.Part.ToString())
				{
					nothingEquipped = false;
					break;
				}
			}
			if (!nothingEquipped)
			{
				continue;
			}
			for (int j = 0; j < itemList.itemList.Count; j++)
			{
				SlotData itemSlotInfo = itemList.itemList[j].GetComponent<ItemSlot>().itemSlotInfo;
				if (itemSlotInfo != null && fieldInfo.Name.ToString() == itemSlotInfo.itemData.EquipInfo.Part.ToString())
				{
					itemList.itemList[j].GetComponent<ItemSlot>().SetCompare(itemSlotInfo.Power - Mathf.FloorToInt(characPower));
				}
			}
		}
		// Second pass, for each equipped item: its own slot is marked equipped with no difference
		// shown, non-equipment shows no difference, and items of the same part show their power
		// minus the equipped item's power.
		foreach (SlotData equippedItem in equipedItemList)
		{
			for (int k = 0; k < itemList.itemList.Count; k++)
			{
				SlotData itemSlotInfo = itemList.itemList[k].GetComponent<ItemSlot>().itemSlotInfo;
				if (itemSlotInfo == null)
				{
					continue;
				}
				if (equippedItem.UniqueId == itemSlotInfo.UniqueId)
				{
					itemList.itemList[k].GetComponent<ItemSlot>().SetEquip(true);
					itemList.itemList[k].GetComponent<ItemSlot>().SetCompare(0);
				}
				else if (itemSlotInfo.itemData.EquipInfo.Part == PartType.NONE)
				{
					itemList.itemList[k].GetComponent<ItemSlot>().SetCompare(0);
				}
				else if (equippedItem.itemData.EquipInfo.Part == itemSlotInfo.itemData.EquipInfo.Part)
				{
					itemList.itemList[k].GetComponent<ItemSlot>().SetCompare(itemSlotInfo.Power - equippedItem.Power);
				}
			}
		}
		// Third pass: a listed non-equipment item whose id matches a potion slot entry is marked
		// equipped.
		foreach (SlotData equipPotion in equipPotionList)
		{
			for (int l = 0; l < itemList.itemList.Count; l++)
			{
				SlotData itemSlotInfo = itemList.itemList[l].GetComponent<ItemSlot>().itemSlotInfo;
				if (equipPotion != null && itemSlotInfo != null && itemSlotInfo.itemData.EquipInfo.Part == PartType.NONE && equipPotion.UniqueId == itemSlotInfo.UniqueId)
				{
					itemList.itemList[l].GetComponent<ItemSlot>().SetEquip(true);
					break;
				}
			}
		}
	}

	public void UI_RequestNewItemList()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetNewItemList();
	}

	public void UI_ResultNewItemList(ErrorType errorType)
	{
		OnErrorUIInventory(errorType);
	}

	// 새로 들어온 아이템들의 고유 id 를 받아 새 표시를 다시 붙인다
	public void UI_ResultNewItemList(BetterList<long> newItemList)
	{
		// A null list clears every new flag. Ids are copied from buffer only up to size, because a
		// BetterList buffer can be longer than its content.
		newItemIconList.Clear();
		for (int i = 0; newItemList != null && i < newItemList.size; i++)
		{
			newItemIconList.Add(newItemList.buffer[i]);
		}
		OnSetNewItemIcon();
	}

	public void OnSetNewItemIcon()
	{
		// For each slot, SetNew runs once per listed id until a match breaks the loop, so a match
		// leaves true and no match leaves the last false. With an empty id list SetNew is never
		// called and the slot flags stay as they were.
		for (int i = 0; i < itemList.itemList.Count; i++)
		{
			for (int j = 0; j < newItemIconList.Count; j++)
			{
				SlotData itemSlotInfo = itemList.itemList[i].GetComponent<ItemSlot>().itemSlotInfo;
				if (itemSlotInfo != null)
				{
					itemList.itemList[i].GetComponent<ItemSlot>().SetNew(itemSlotInfo.UniqueId == newItemIconList[j]);
					if (itemSlotInfo.UniqueId == newItemIconList[j])
					{
						break;
					}
				}
				else
				{
					itemList.itemList[i].GetComponent<ItemSlot>().SetNew(false);
				}
			}
		}
	}

	public void UI_RequestItemList(InventoryTabType invenType, int page)
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPage(invenType, page);
	}

	public void UI_ResultItemList(ErrorType errorType)
	{
		OnErrorUIInventory(errorType);
	}

	public void UI_RequestItemList()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPage(InventoryTabType.EQUIPMENT_TAB, currentPage);
	}

	public void UI_ResultItemList(List<SlotData> _list, int fullSize)
	{
		numSlot = fullSize;
		// Integer page count rounded up: 25 items at 12 per page gives 24/12 + 1 = 3, and 0 items
		// gives -1/12 = 0 (truncated) + 1 = 1.
		int pageCount = (numSlot - 1) / (itemList.Column * itemList.Row) + 1;
		// Keeps currentPage within the page count passed to InitItemList.
		if (currentPage > pageCount)
		{
			pageCount = currentPage;
		}
		itemList.InitItemList(_list, currentPage, pageCount, fullSize);
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
		builder.Append(" : ");
		builder.Append(numSlot);
		builder.Append(" / ");
		builder.Append(maxSlot);
		labelItemCnt.text = builder.ToString();
		OnSetSlotLock(maxSlot, currentPage, _list.Count);
		// An empty page after page 1 (for example after selling its last item) steps back one page
		// and requests again; the result arrives through this same method, so it repeats until a
		// non-empty page or page 1.
		if (_list.Count >= 1 || currentPage <= 1)
		{
			return;
		}
		currentPage--;
		InventoryTabType invenType = InventoryTabType.NONE;
		switch (selectedType)
		{
		case TabMenuType.Inventory:
			invenType = InventoryTabType.EQUIPMENT_TAB;
			break;
		case TabMenuType.Avatar:
			invenType = InventoryTabType.AVATAR_TAB;
			break;
		}
		if (invenType != InventoryTabType.NONE)
		{
			UI_RequestItemList(invenType, currentPage);
		}
		// Only the Inventory tab keeps its page in currentInvenPage, so that page follows the step
		// back.
		switch (selectedType)
		{
		case TabMenuType.Inventory:
			currentInvenPage = currentPage;
			break;
		}
	}

	public void UI_RequestPotionSlots()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPotionSlotInfo();
	}

	public void UI_ResultRegistPotion(ErrorType errorType)
	{
		OnErrorUIInventory(errorType);
	}

	public void UI_ResultRemovePotion(ErrorType errorType)
	{
		OnErrorUIInventory(errorType);
	}

	public void UI_SetPotionSlot(List<SlotData> list)
	{
		if (popupItems.gameObject.activeSelf)
		{
			popupItems.gameObject.SetActive(false);
		}
		// The list needs at least two entries; a UniqueId of -1 in an entry hides and clears that
		// potion slot.
		equipPotionList = new List<SlotData>();
		equipPotionList = list;
		equips[10].gameObject.SetActive(list[0].UniqueId != -1);
		if (list[0].UniqueId != -1)
		{
			equips[10].SetItemSlotInfo(list[0]);
		}
		else
		{
			equips[10].SetItemNull();
		}
		equips[11].gameObject.SetActive(list[1].UniqueId != -1);
		if (list[1].UniqueId != -1)
		{
			equips[11].SetItemSlotInfo(list[1]);
		}
		else
		{
			equips[11].SetItemNull();
		}
		// Listed potions are marked equipped exactly when their id is in either potion slot.
		for (int i = 0; i < itemList.itemList.Count; i++)
		{
			SlotData itemSlotInfo = itemList.itemList[i].GetComponent<ItemSlot>().itemSlotInfo;
			if (itemSlotInfo != null && SingletonMonoBehaviour<InventoryManager>.Instance.IsPotion(itemSlotInfo.UniqueId))
			{
				itemList.itemList[i].GetComponent<ItemSlot>().SetEquip(itemSlotInfo.UniqueId == list[0].UniqueId || itemSlotInfo.UniqueId == list[1].UniqueId);
			}
		}
	}

	/// <summary>
	/// Compares references, so the result is true only for the same SlotData object held in
	/// equipPotionList, not for an equal item.
	/// </summary>
	public bool IsEquippedPotion(SlotData slot)
	{
		foreach (SlotData equipPotion in equipPotionList)
		{
			if (equipPotion == slot)
			{
				return true;
			}
		}
		return false;
	}

	private void OnSelectTab()
	{
		// onChange also fires for the tab being turned off; only the newly selected tab acts.
		if (UIToggle.current.value)
		{
			string type = UIToggle.current.GetComponent<TabButtonController>().Type;
			OnSetPage(type);
		}
	}

	private void OnSetPage(string _selectedTabType)
	{
		selectedType = (TabMenuType)Enum.Parse(typeof(TabMenuType), _selectedTabType);
		switch (selectedType)
		{
		case TabMenuType.Inventory:
			iconTab.spriteName = "icon_" + _selectedTabType.ToLower();
			iconTab.MakePixelPerfect();
			iconTab.gameObject.transform.localScale = new Vector3(0.82f, 0.82f, 0.82f);
			labelTab.text = Locale.Locale.Localize(InvenTag + TabMenuType.Inventory);
			groupInventory.SetActive(true);
		{
			int lastPage = SingletonMonoBehaviour<InventoryManager>.Instance.GetLastPage(InventoryTabType.EQUIPMENT_TAB);
			// Only the upper end is clamped: lastPage 3 with currentInvenPage 5 gives page 3. The
			// clamped value is written back, so later paging starts from it.
			currentPage = ((currentInvenPage > lastPage) ? lastPage : currentInvenPage);
			currentInvenPage = currentPage;
			maxSlot = maxInvenSlot;
			numSlot = numInvenSlot;
			UI_RequestItemList(InventoryTabType.EQUIPMENT_TAB, currentPage);
			break;
		}
		case TabMenuType.Avatar:
			// The Avatar tab leaves this scene for the shop's Avatar tab.
			SceneLoader.Load(StaticdataConstants.SCENE_SHOP, UIShopManager.TabMenuType.Avatar.ToString(), true, false, null);
			break;
		}
	}

	public void UI_OnChangePage(int _page)
	{
		// _page is a signed step; only the Inventory tab moves, then OnSetPage clamps the page and
		// requests it.
		switch (selectedType)
		{
		case TabMenuType.Inventory:
			currentInvenPage += _page;
			break;
		}
		OnSetPage(selectedType.ToString());
	}

	public void OnClickItemSlot(SlotData _itemSlotInfo, string _slotName)
	{
		for (int i = 0; i < newItemIconList.Count; i++)
		{
			if (_itemSlotInfo.UniqueId == newItemIconList[i])
			{
				newItemIconList.RemoveAt(i);
				break;
			}
		}
		if (!PopupInvenItemfunc)
		{
			return;
		}
		SlotData slotData = null;
		// A non-equipment item is compared with potion slot 10 when its usable type has value 0
		// and with slot 11 when it is MP; an empty slot (null or id -1) gives no comparison.
		if (_itemSlotInfo.Part == PartType.NONE && (int)_itemSlotInfo.getUsableItemType() == 0)
		{
			slotData = equips[10].itemSlotInfo;
			if (slotData == null || slotData.UniqueId == -1)
			{
				slotData = null;
			}
		}
		else if (_itemSlotInfo.Part == PartType.NONE && _itemSlotInfo.getUsableItemType() == ObjectBase.StatusType.MP)
		{
			slotData = equips[11].itemSlotInfo;
			if (slotData == null || slotData.UniqueId == -1)
			{
				slotData = null;
			}
		}
		else if (_itemSlotInfo.Part == PartType.SOCKET)
		{
			foreach (SlotData equippedItem in equipedItemList)
			{
				if (equippedItem.UniqueId == _itemSlotInfo.UniqueId)
				{
					slotData = equippedItem;
					break;
				}
			}
		}
		else
		{
			foreach (SlotData equippedItem in equipedItemList)
			{
				if (equippedItem.Part == _itemSlotInfo.itemData.EquipInfo.Part)
				{
					slotData = equippedItem;
					break;
				}
			}
		}
		popupItems.gameObject.SetActive(true);
		// A slot name whose text before '-' is Equip shows only the equipped item; other slots
		// show the equipped item beside the clicked one.
		string[] nameParts = _slotName.Split('-');
		if (nameParts[0] == "Equip")
		{
			popupItems.Set(slotData, null);
		}
		else
		{
			popupItems.Set(slotData, _itemSlotInfo);
		}
	}

	private void OnResetEquipItem()
	{
		if ((bool)itemList && itemList.itemList != null)
		{
			ItemSlot itemSlot = null;
			foreach (GameObject item in itemList.itemList)
			{
				if (!item)
				{
					continue;
				}
				itemSlot = item.GetComponent<ItemSlot>();
				if ((bool)itemSlot)
				{
					itemSlot.SetEquip(false);
				}
			}
		}
		try
		{
			// Hides part slots 0 to 9, so equips must hold at least ten entries.
			for (int i = 0; i < 10; i++)
			{
				if ((bool)equips[i])
				{
					equips[i].gameObject.SetActive(false);
				}
			}
		}
		catch (IndexOutOfRangeException)
		{
		}
	}

	private void OnSetEquipItem(SlotData _slotData)
	{
		// Every part slot whose name segment after '-' equals the lowercase part name receives the
		// item, so more than one slot can match; a name without '-' throws.
		for (int i = 0; i < 10; i++)
		{
			string[] nameParts = equips[i].gameObject.name.Split('-');
			if (nameParts[1] == _slotData.Part.ToString().ToLower())
			{
				equips[i].gameObject.SetActive(true);
				equips[i].SetItemSlotInfo(_slotData);
				equips[i].SetEquip(false);
			}
		}
	}

	private void OnSetSlotLock(int _maxNum, int _curPage, int _size)
	{
		// Page capacity is Column*Row; because pageSize is a float, _maxNum / pageSize is real division
		// floored, e.g. 3 columns x 4 rows = 12, _maxNum 30 gives floor(2.5) = 2, so pages 1 and 2
		// show no lock rows.
		float pageSize = itemList.Column * itemList.Row;
		if (_curPage - 1 >= Mathf.FloorToInt(_maxNum / pageSize))
		{
			if ((float)((_curPage - 1) * itemList.Column * itemList.Row) > (float)_maxNum)
			{
				// When the page starts beyond the slot limit, every row is locked and rowsPastLimit counts
				// the rows already lying past the limit before this page, so lock prices continue
				// from there. Example: Column 3, Row 4, _maxNum 12, page 3 starts at 24, (24-12)/3
				// = 4.
				int rowsPastLimit = Mathf.FloorToInt(((float)((_curPage - 1) * itemList.Column * itemList.Row) - (float)_maxNum) / (float)itemList.Column);
				OnSetSlotLockActive(0, rowsPastLimit);
			}
			else
			{
				// The page holds the limit, so the value is the count of open rows before it.
				// Example: Column 3, Row 4, _maxNum 30, page 3 starts at 24, and (30-24)/3 = 2, so
				// locks from index 2 on are shown, with costs from index 0.
				OnSetSlotLockActive(Mathf.FloorToInt(((float)_maxNum - (float)((_curPage - 1) * itemList.Column * itemList.Row)) / (float)itemList.Column), 0);
			}
		}
		else
		{
			// Pages wholly within capacity pass 4, so only locks with index 4 or above stay
			// active.
			OnSetSlotLockActive(4, 0);
		}
	}

	private void OnSetSlotLockActive(int _value, int _openCount)
	{
		// costIndex is the index of the next purchasable row, passed to GetInvenSlotAddCost so each
		// active lock shows the price of its own purchase in order.
		int costIndex = _openCount;
		for (int i = 0; i < locks.Count; i++)
		{
			// Locks with an index below _value are hidden; the rest show consecutive costs
			// starting at _openCount.
			locks[i].SetActive(i >= _value);
			if (locks[i].activeSelf)
			{
				locks[i].GetComponentInChildren<UILabel>().text = SingletonMonoBehaviour<InventoryManager>.Instance.GetInvenSlotAddCost(InventoryTabType.EQUIPMENT_TAB, costIndex).ToString();
				costIndex++;
			}
		}
	}

	private void OnErrorUIInventory(ErrorType _error)
	{
		popupType = PopupType.Error;
		switch (_error)
		{
		// Unknown, PageWasNostExist and PageCannotAccess show nothing. NotSupport, NotExist,
		// NotEnoughStackCount, WrongPart and unlisted codes also call RefreshInfo.Refresh after
		// the message.
		case ErrorType.Unknown:
			break;
		case ErrorType.NotSupport:
			UI_OnShowPopup("UI.Inven.NotSupport");
			RefreshInfo.Refresh();
			break;
		case ErrorType.ClassWasNotMatch:
			UI_OnShowPopup("UI.Inven.ClassWasNotMatch");
			break;
		case ErrorType.NotExist:
			UI_OnShowPopup("UI.Inven.NotExist");
			RefreshInfo.Refresh();
			break;
		case ErrorType.NotEquipment:
			UI_OnShowPopup("UI.Inven.NotEquipment");
			break;
		case ErrorType.NotEnoughLevel:
			UI_OnShowPopup("UI.Inven.NotEnoughLevel");
			break;
		case ErrorType.EquippedItemCantSell:
			UI_OnShowPopup("UI.Inven.EquippedItemCantSell");
			break;
		case ErrorType.EquippedItemCantMove:
			UI_OnShowPopup("UI.Inven.EquippedItemCantMove");
			break;
		case ErrorType.NotEnoughStackCount:
		case ErrorType.WrongPart:
			UI_OnShowPopup("UI.Inven.NotSupport");
			RefreshInfo.Refresh();
			break;
		case ErrorType.PageWasNostExist:
			break;
		case ErrorType.PageCannotAccess:
			break;
		default:
			UI_OnShowPopup("UI.Inven.NotSupport");
			RefreshInfo.Refresh();
			break;
		}
	}

	public void UI_OnShowPopup(string _type)
	{
		// All three overloads show on Root Panel; this one uses a one-button popup at depth 10001
		// and passes _type on as the popup text.
		Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, _type, 10001);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
	{
		Popup.ShowPopup(_type, "Root Panel", 550, 300, _str, 10001);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str, int _depth, string _title)
	{
		Popup.ShowPopup(_type, "Root Panel", 600, 300, _str, _depth, _title);
	}

	private void SendPopupOk()
	{
		// Acts on the popup recorded in popupType; None and Error need no action here.
		// NotEnoughCash opens the cash shop list.
		switch (popupType)
		{
		case PopupType.OpenSlot:
			SingletonMonoBehaviour<InventoryManager>.Instance.AddInvenSlotCount();
			break;
		case PopupType.RequestSell:
			if (PopupInvenItemfunc.gameObject.activeSelf)
			{
				PopupInvenItemfunc.Hide();
			}
			SingletonMonoBehaviour<InventoryManager>.Instance.Sell(sellSlotData.UniqueId, (int)sellSlotData.StackCount);
			break;
		case PopupType.RequestGradeSell:
			currentPage = 1;
			currentInvenPage = 1;
			if (PopupInvenItemfunc.gameObject.activeSelf)
			{
				PopupInvenItemfunc.Hide();
			}
			SingletonMonoBehaviour<InventoryManager>.Instance.SellByGrade(sellSlotData.itemData);
			break;
		case PopupType.NotEnoughCash:
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
			break;
		}
		popupType = PopupType.None;
	}

	private void SendPopupTitleOk(string index)
	{
		popupType = PopupType.None;
	}

	private void SendPopupNo()
	{
		popupType = PopupType.None;
	}

	public void UpdateWeaponMesh(string meshPath)
	{
		// Relies on modelMeshController created in Init.
		modelMeshController.UpdateWeaponMesh(meshPath);
	}

	public void UpdatePlayerMesh(string meshPath)
	{
		// Applies the same look setting as the full refresh, and registers the new mesh again as
		// the drag target.
		modelMeshController.useBaseClassData = StaticFunctions.GetAwakeningLookHideSetting(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
		modelMeshController.UpdatePlayerMesh(playerModel, meshPath, false);
		modelDragPanel.GetComponent<MouseDragWheelController>().AddTarget(modelMeshController.PlayerMesh.PlayerMesh.transform);
	}

	private void OnEnable()
	{
		// The screen stays on the back-key stack only while enabled.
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
		// Skips removal when BackKeyManager is not initialised.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	public void BackKeyResponse()
	{
		// GameObject.Find returns only active objects, so the lobby button must be active for the
		// back key to reach OnClickButtonEvent.
		GameObject button = GameObject.Find("Button_GoLobby");
		OnClickButtonEvent(button);
	}

	/// <summary>
	/// Steps the Inventory page by one; OnSetPage clamps the upper end and requests the page.
	/// </summary>
	public void ChangePageLeft()
	{
		switch (selectedType)
		{
		case TabMenuType.Inventory:
			currentInvenPage--;
			break;
		}
		OnSetPage(selectedType.ToString());
	}

	public void ChangePageRight()
	{
		switch (selectedType)
		{
		case TabMenuType.Inventory:
			currentInvenPage++;
			break;
		}
		OnSetPage(selectedType.ToString());
	}
}
