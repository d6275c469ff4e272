/*
 * Handles the InventoryManager requests that change equipment and stock: equipping and unequipping
 * items and pets, selling one slot or a batch, buying equipment slots, paging a tab for its
 * screen, the two potion slots, moving items between character and account storage, and team arena
 * pet choices. Most requests go through NetworkManager.RequestAuto with a success callback that
 * parses JSON with JsonMapper, writes the server's values into the matching inventory controller,
 * re-sorts it and reports to whichever UI managers are initialised. Failure callbacks turn a
 * GeneralErrorModel into a number with ErrorCodeOf and map it into each screen's own error enum.
 * Team arena pet choices only change local SlotData fields and refresh the start screen.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using PartType = StaticData.ItemData.Equip.PartType;
using PetEquipType = Lobby.Inventory.PetInventoryController.PetEquipType;

/// <summary>
/// InventoryManager 의 장착/해제, 판매, 칸 늘리기, 물약 슬롯, 페이지, 계정 창고 이동, 팀 아레나 펫.
/// </summary>
public partial class InventoryManager
{
	// 서버 오류 코드 중 화면이 모르는 것
	private const int ERROR_UNKNOWN = (int)UIInventoryManager.ErrorType.Unknown;

	private static int ErrorCodeOf(GeneralErrorModel error)
	{
		// A null error or a zero code becomes ERROR_UNKNOWN because the result handlers below
		// treat 0 as success; without this a failed request with no code would be shown as a
		// success.
		return error == null || error.ErrorCode == 0 ? ERROR_UNKNOWN : error.ErrorCode;
	}

	private static UIInventoryManager.ErrorType InventoryErrorOf(int code)
	{
		// Codes that are not members of the inventory enum collapse to Unknown, so a new server
		// code never reaches a screen as an undefined enum value.
		return Enum.IsDefined(typeof(UIInventoryManager.ErrorType), code) ? (UIInventoryManager.ErrorType)code : UIInventoryManager.ErrorType.Unknown;
	}

	private static UISocketManager.ErrorType SocketErrorOf(int code)
	{
		// Same mapping for the gem screen, with UnknownNetworkError as the fallback.
		return Enum.IsDefined(typeof(UISocketManager.ErrorType), code) ? (UISocketManager.ErrorType)code : UISocketManager.ErrorType.UnknownNetworkError;
	}

	// 상점의 오류는 번호가 없어 이름으로 맞춘다
	private static UIShopManager.ErrorType ShopErrorOf(int code)
	{
		UIShopManager.ErrorType result;
		if (code == 0)
		{
			return UIShopManager.ErrorType.Succeess;
		}
		// The code passes through the inventory enum's member name: a code the inventory enum
		// defines matches the shop member of the same name, an unknown code becomes the name
		// Unknown, and any name the shop enum lacks ends as NotSupport.
		if (Enum.TryParse(InventoryErrorOf(code).ToString(), out result))
		{
			return result;
		}
		return UIShopManager.ErrorType.NotSupport;
	}

	#region 장착, 해제

	/// <summary>
	/// 장착 요청: 펫은 일반 장착으로, 나머지는 그 탭의 검사 (Validator) 를 지나면 서버에 보낸다.
	/// </summary>
	public void Equip(long uniqueId, ItemData.InventoryTabType invenType)
	{
		if (invenType == ItemData.InventoryTabType.PET_TAB)
		{
			// Pets skip the tab controllers and go through RequestPetEquip with the NORMAL type
			// and no team arena character.
			RequestPetEquip(uniqueId, PetEquipType.NORMAL, true, null);
			return;
		}
		AbstractInventoryController inven = GetInventory(invenType);
		if (inven == null)
		{
			return;
		}
		SlotData slot = inven.GetSlotData(uniqueId);
		// The gem tab only needs the slot to exist; every other tab must pass its Validator, and
		// on rejection nothing is sent and no result is reported from here.
		if (invenType == ItemData.InventoryTabType.SOCKET_TAB)
		{
			if (slot == null)
			{
				OnEquipResult(invenType, false, (int)UIInventoryManager.ErrorType.NotExist);
				return;
			}
		}
		else if (!inven.Validator.Equip(uniqueId))
		{
			return;
		}
		// EquipPart is taken from the item's static EquipInfo part, while Unequip below sends the
		// slot's own Part.
		int part = (int)slot.itemData.EquipInfo.Part;
		// The success path ends with code 0 and the failure path with a nonzero code, so
		// OnEquipResult can tell them apart.
		NetworkManager.Instance.RequestAuto(
			"Inventory/Equip",
			MessageData.Data("ItemId", uniqueId, "EquipPart", part),
			(string response) => OnEquip(invenType, response),
			(GeneralErrorModel error) => { OnEquipResult(invenType, false, ErrorCodeOf(error)); return true; });
	}

	private void OnEquip(ItemData.InventoryTabType invenType, string response)
	{
		// Equip's response is parsed as a list of changed items, unlike Unequip's single model;
		// both end in ApplyEquipResult.
		List<InventoryModel> updated = JsonMapper.ToObject<List<InventoryModel>>(response);
		ApplyEquipResult(updated);
		OnEquipResult(invenType, false, 0);
	}

	public void Unequip(long uniqueId, ItemData.InventoryTabType invenType)
	{
		if (invenType == ItemData.InventoryTabType.PET_TAB)
		{
			RequestPetEquip(uniqueId, PetEquipType.NORMAL, false, null);
			return;
		}
		AbstractInventoryController inven = GetInventory(invenType);
		if (inven == null)
		{
			return;
		}
		SlotData slot = inven.GetSlotData(uniqueId);
		if (invenType == ItemData.InventoryTabType.SOCKET_TAB)
		{
			// Unequipping a gem also requires the gem to be marked equipped now.
			if (slot == null || !slot.IsEquipped)
			{
				OnEquipResult(invenType, true, (int)UIInventoryManager.ErrorType.NotExist);
				return;
			}
		}
		else if (!inven.Validator.Unequip(uniqueId))
		{
			return;
		}
		NetworkManager.Instance.RequestAuto(
			"Inventory/Unequip",
			MessageData.Data("ItemId", uniqueId, "EquipPart", (int)slot.Part),
			(string response) => OnUnequip(invenType, response),
			(GeneralErrorModel error) => { OnEquipResult(invenType, true, ErrorCodeOf(error)); return true; });
	}

	private void OnUnequip(ItemData.InventoryTabType invenType, string response)
	{
		InventoryModel updated = JsonMapper.ToObject<InventoryModel>(response);
		// The single model is wrapped in a list so equip and unequip share one apply path and
		// HandlerEquip always receives a list.
		ApplyEquipResult(new List<InventoryModel> { updated });
		OnEquipResult(invenType, true, 0);
	}

	/// <summary>
	/// 서버가 알려 온 장착 상태를 적용하고, 스킬 계수와 전투력을 다시 세고, 장착이 바뀌었다고 알린다.
	/// </summary>
	private void ApplyEquipResult(List<InventoryModel> updated)
	{
		if (updated == null)
		{
			return;
		}
		foreach (InventoryModel model in updated)
		{
			// Looks the item up by unique id first and falls back to the overload taking the whole
			// model when no controller holds that id.
			AbstractInventoryController inven = InventoryOf(model.id) ?? InventoryOf(model);
			if (inven == null)
			{
				continue;
			}
			// When ApplyEquip returns false, the model is applied as an ordinary item update
			// instead.
			if (!inven.ApplyEquip(model))
			{
				inven.UpdateItem(model, false);
			}
			inven.SortInventory();
		}
		// Recalculation runs once after every model is applied, so skill modifiers and power see
		// the final equipment set.
		OnEquipmentChanged();
		if (HandlerEquip != null)
		{
			HandlerEquip(updated);
		}
	}

	private void OnEquipmentChanged()
	{
		// Skill modifiers are updated even without a current character; the status flag, power and
		// guide mission only when PlayerManager has one.
		UpdateSkillModifier();
		if (SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.updatePlayerStatus = true;
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdatePlayerPower();
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateGuideMission();
		}
	}

	/// <summary>
	/// 장착/해제 결과를 열려 있는 화면에 알린다 (성공은 보석 화면만 따로 받고, 나머지는 HandlerEquip 으로 안다).
	/// </summary>
	private void OnEquipResult(ItemData.InventoryTabType invenType, bool isUnequip, int code)
	{
		// The gem screen hears both success and failure; the return on code 0 below means the
		// inventory and shop screens only hear failures.
		if (invenType == ItemData.InventoryTabType.SOCKET_TAB && SingletonMonoBehaviour<UISocketManager>.IsInit)
		{
			if (isUnequip)
				SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultItemUnequip(SocketErrorOf(code));
			else
				SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultItemEquip(SocketErrorOf(code));
		}
		if (code == 0)
		{
			return;
		}
		if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
		{
			if (isUnequip)
				SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultItemUnequip(InventoryErrorOf(code));
			else
				SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultItemEquip(InventoryErrorOf(code));
		}
		if (SingletonMonoBehaviour<UIShopManager>.IsInit)
		{
			// The shop screen gets the code through ShopErrorOf's name matching.
			SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultItemEquip(ShopErrorOf(code));
		}
	}

	#endregion

	#region 펫 장착

	public void EquipSpecialTypePet(PetEquipType type, long uniqueId)
	{
		RequestPetEquip(uniqueId, type, true, null);
	}

	public void UnequipSpecialTypePet(PetEquipType type, long uniqueId)
	{
		RequestPetEquip(uniqueId, type, false, null);
	}

	/// <summary>
	/// 펫 장착/해제 (종류별). 서버는 같은 종류로 이 캐릭터에 장착돼 있던 펫을 빼고 이 펫을 단다.
	/// </summary>
	private void RequestPetEquip(long uniqueId, PetEquipType type, bool isEquip, string teamArenaCharacterId)
	{
		// EnsureInventories runs before petInventory is read; a pet not found there is dropped
		// without a request or any message.
		EnsureInventories();
		if (petInventory.GetSlotData(uniqueId) == null)
		{
			return;
		}
		NetworkManager.Instance.RequestAuto(
			"Pet/Equip",
			MessageData.Data("BasePetId", uniqueId, "PetEquipType", (int)type, "IsEquip", isEquip, "TeamArenaCharacterId", teamArenaCharacterId),
			(string response) => OnPetEquip(uniqueId, type, isEquip, response),
			OnPetError);
	}

	private void OnPetEquip(long uniqueId, PetEquipType type, bool isEquip, string response)
	{
		PetResponseModel result = JsonMapper.ToObject<PetResponseModel>(response);
		if (result == null)
		{
			return;
		}
		if (result.PetList != null)
		{
			// Every pet the server returns is written back, not only the requested one.
			foreach (InventoryModel model in result.PetList)
			{
				petInventory.UpdateItem(model, false);
			}
		}
		result.UpdateRequiredItems();
		petInventory.SortInventory();
		OnEquipmentChanged();
		if (HandlerEquip != null && result.PetList != null)
		{
			HandlerEquip(result.PetList);
		}

		// The slot is read after the update so the pet screen sees the new equipped state.
		SlotData pet = petInventory.GetSlotData(uniqueId);
		if (!SingletonMonoBehaviour<UIPetManager>.IsInit || pet == null)
		{
			return;
		}
		// NORMAL uses the plain equip and unequip results; any other type goes to the special-type
		// callbacks together with the type.
		if (type == PetEquipType.NORMAL)
		{
			if (isEquip)
				SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetEquip(pet);
			else
				SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetUnequip(pet);
		}
		else
		{
			if (isEquip)
				SingletonMonoBehaviour<UIPetManager>.Instance.OnEquipSpecialTypePet(pet, type);
			else
				SingletonMonoBehaviour<UIPetManager>.Instance.OnUnequipSpecialTypePet(pet, type);
		}
	}

	private bool OnPetError(GeneralErrorModel error)
	{
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
		{
			// Shows the server message in a one-button popup, or an empty text for a null error;
			// returns false when the pet screen is not initialised.
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, error == null ? string.Empty : error.Message);
			return true;
		}
		return false;
	}

	#endregion

	#region 팀 아레나 펫 (이 계정 안에서 정한다. 팀 아레나 시작 때 서버로 간다)

	public List<SlotData> GetAllPetList()
	{
		EnsureInventories();
		return petInventory.GetPetList();
	}

	public List<SlotData> GetAllClonePetList()
	{
		List<SlotData> result = new List<SlotData>();
		foreach (SlotData pet in GetAllPetList())
		{
			result.Add(pet.Clone());
		}
		return result;
	}

	/// <summary>
	/// 팀 아레나에서 characterId 가 데려갈 펫: 그 캐릭터에 붙어 있던 다른 펫은 뗀다.
	/// </summary>
	public void setTeamArenaCharacterId(long petId, string characterId)
	{
		EnsureInventories();
		SlotData pet = petInventory.GetSlotData(petId);
		if (pet == null)
		{
			return;
		}
		// A null or empty characterId just clears this pet's assignment; otherwise every other pet
		// in petInventory pointing at the same character is cleared first. For example, with pet A
		// on character X, assigning pet B to X clears A and gives X to B.
		if (!string.IsNullOrEmpty(characterId))
		{
			foreach (SlotData other in petInventory.GetAll())
			{
				if (other != pet && other.teamArenaCharacterId == characterId)
				{
					other.teamArenaCharacterId = null;
				}
			}
		}
		pet.teamArenaCharacterId = characterId;
	}

	/// <summary>
	/// 다른 팀 아레나 캐릭터가 같은 펫 (같은 아이템) 을 이미 데려가는지.
	/// </summary>
	public bool IsTeamArenaEquippedSamePet(SlotData pet)
	{
		if (pet == null || pet.itemData == null)
		{
			return false;
		}
		// The character being edited on the team arena start screen is left out, so pets already
		// assigned to it do not count as a clash.
		string currentId = SingletonMonoBehaviour<UITeamArenaStart>.IsInit && SingletonMonoBehaviour<UITeamArenaStart>.Instance.currentCharacter != null
			? SingletonMonoBehaviour<UITeamArenaStart>.Instance.currentCharacter.id : null;
		// A clash is another pet with the same item id but a different unique id that is assigned
		// to some other character.
		return GetAllPetList().Exists(other => other.UniqueId != pet.UniqueId && other.itemData.Id == pet.itemData.Id
			&& !string.IsNullOrEmpty(other.teamArenaCharacterId) && other.teamArenaCharacterId != currentId);
	}

	public void EquipTeamArenaPet(long oldPetId, long newPetId, string characterId)
	{
		EnsureInventories();
		// An oldPetId of 0 means there was no previous pet; the old pet is only cleared while it
		// still belongs to this character.
		SlotData oldPet = oldPetId == 0 ? null : petInventory.GetSlotData(oldPetId);
		if (oldPet != null && oldPet.teamArenaCharacterId == characterId)
		{
			oldPet.teamArenaCharacterId = null;
		}
		setTeamArenaCharacterId(newPetId, characterId);
		RefreshTeamArena();
	}

	public void UnequipTeamArenaPet(long petId)
	{
		EnsureInventories();
		SlotData pet = petInventory.GetSlotData(petId);
		if (pet != null)
		{
			pet.teamArenaCharacterId = null;
		}
		RefreshTeamArena();
	}

	private void RefreshTeamArena()
	{
		if (SingletonMonoBehaviour<UITeamArenaStart>.IsInit)
		{
			SingletonMonoBehaviour<UITeamArenaStart>.Instance.SetTeamMateList();
			SingletonMonoBehaviour<UITeamArenaStart>.Instance.UpdateTotalPower();
		}
	}

	#endregion

	#region 판매

	/// <summary>
	/// 한 칸에서 count 개를 판다. 장착한 것, 잠근 것은 서버가 거절한다.
	/// </summary>
	public void Sell(long uniqueId, int count)
	{
		AbstractInventoryController inven = InventoryOf(uniqueId);
		// An unknown id reports NotExist on the non-gem path, since isSocket cannot be known
		// without the slot.
		SlotData slot = inven == null ? null : inven.GetSlotData(uniqueId);
		if (slot == null)
		{
			OnSellResult(false, (int)UIInventoryManager.ErrorType.NotExist);
			return;
		}
		// isSocket is captured now and decides which screen receives the result later.
		bool isSocket = inven.InvenType == ItemData.InventoryTabType.SOCKET_TAB;
		NetworkManager.Instance.RequestAuto(
			"Inventory/Sell",
			MessageData.Data("ItemId", uniqueId, "Count", count),
			(string response) => OnSell(isSocket, response),
			(GeneralErrorModel error) => { OnSellResult(isSocket, ErrorCodeOf(error)); return true; });
	}

	public void SellSocket(long uniqueId)
	{
		SlotData gem = GetSocket(uniqueId);
		// Sells the whole stack: a StackCount of 3 sends Count 3, and a missing gem or a zero
		// count sends 1.
		Sell(uniqueId, gem == null ? 1 : Math.Max(1, gem.StackCount));
	}

	private void OnSell(bool isSocket, string response)
	{
		SellItemModel result = JsonMapper.ToObject<SellItemModel>(response);
		List<InventoryModel> changed = new List<InventoryModel>();
		// The sold model is applied as removed (count 0) unless updatedItem has the same id; then
		// only updatedItem is applied, so a partly sold stack keeps its new count instead of
		// disappearing.
		if (result.sellItem != null && result.sellItem.id != 0)
		{
			InventoryModel removed = result.sellItem;
			if (result.updatedItem == null || result.updatedItem.id != removed.id)
			{
				removed.count = 0;
				changed.Add(removed);
			}
		}
		// An id of 0 is treated as no updated item.
		if (result.updatedItem != null && result.updatedItem.id != 0)
		{
			changed.Add(result.updatedItem);
		}
		ApplySold(changed, result.gold, result.kCoin);
		OnSellResult(isSocket, 0);
	}

	/// <summary>
	/// 같은 등급의 (장착 안 한, 잠그지 않은, 물약 슬롯에 없는) 장비를 모두 판다.
	/// </summary>
	public void SellByGrade(ItemData itemData)
	{
		if (itemData == null)
		{
			return;
		}
		ItemData.InventoryTabType tab = itemData.InventoryTab;
		// Targets share the given item's grade in its tab and are unequipped, unlocked equipment
		// with a real part (not NONE) that is not registered in a potion slot.
		List<SlotData> targets = GetItems(tab, slot => slot.itemData.Grade == itemData.Grade && !slot.IsEquipped && !slot.isLock
			&& slot.itemData.EquipInfo != null && slot.itemData.EquipInfo.Part != PartType.NONE && !IsPotion(slot.UniqueId));
		RequestSellList(targets, tab == ItemData.InventoryTabType.SOCKET_TAB);
	}

	// 같은 보석, 같은 강화 단계의 (장착 안 한) 보석을 모두 판다
	public void SellByGradeSocket(string itemId, int enhanceLevel)
	{
		// Gems match by item id and enhance level; a gem set into equipment is skipped even if its
		// own slot is not marked equipped.
		List<SlotData> targets = GetItems(ItemData.InventoryTabType.SOCKET_TAB, slot => slot.itemData.Id == itemId && slot.enhanceLevel == enhanceLevel
			&& !slot.IsEquipped && !slot.isLock && !IsSocketedGem(slot.UniqueId));
		RequestSellList(targets, true);
	}

	private bool IsSocketedGem(long gemId)
	{
		EnsureInventories();
		// A gem counts as set when any equipment slot's gemSocketItemId holds its unique id.
		return equipmentInventory.FindAll(item => item.gemSocketItemId == gemId).Count > 0;
	}

	private void RequestSellList(List<SlotData> targets, bool isSocket)
	{
		// An empty selection never reaches the server and reports NotExist.
		if (targets.Count == 0)
		{
			OnSellResult(isSocket, (int)UIInventoryManager.ErrorType.NotExist);
			return;
		}
		List<long> ids = targets.ConvertAll(slot => slot.UniqueId);
		NetworkManager.Instance.RequestAuto(
			"Inventory/SellList",
			MessageData.Data("ItemIdList", ids),
			(string response) => OnSellList(isSocket, response),
			(GeneralErrorModel error) => { OnSellResult(isSocket, ErrorCodeOf(error)); return true; });
	}

	private void OnSellList(bool isSocket, string response)
	{
		SellItemListModel result = JsonMapper.ToObject<SellItemListModel>(response);
		List<InventoryModel> changed = new List<InventoryModel>();
		// Ids that also appear in updatedItemList are left to that list; the rest are removed with
		// a count-0 model built from the local slot's item id.
		foreach (long id in result.sellItemIdList)
		{
			if (result.updatedItemList.Exists(model => model.id == id))
			{
				continue;
			}
			AbstractInventoryController inven = InventoryOf(id);
			SlotData slot = inven == null ? null : inven.GetSlotData(id);
			if (slot == null)
			{
				continue;
			}
			InventoryModel removed = new InventoryModel();
			removed.id = id;
			removed.itemId = slot.itemData.Id;
			removed.count = 0;
			changed.Add(removed);
		}
		// Updated stacks are appended after the removals, so both go through ApplySold together.
		changed.AddRange(result.updatedItemList);
		ApplySold(changed, result.gold, result.kCoin);
		OnSellResult(isSocket, 0);
	}

	/// <summary>
	/// 판 결과: 팔린 칸을 지우거나 줄이고, 판매로 늘어난 골드와 K코인을 더한다.
	/// </summary>
	private void ApplySold(List<InventoryModel> changed, int gainedGold, int gainedKCoin)
	{
		foreach (InventoryModel model in changed)
		{
			AbstractInventoryController inven = InventoryOf(model.id) ?? InventoryOf(model);
			if (inven != null)
			{
				inven.UpdateItem(model, false);
				inven.SortInventory();
			}
		}
		if (SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
		{
			// The gain is added to gold only when there is a current character.
			SingletonMonoBehaviour<PlayerManager>.Instance.gold += gainedGold;
		}
		if (gainedKCoin > 0)
		{
			// K-coins are kept as a key/ticket count under KCOIN_ITEM, so the new total is the
			// stored count plus the gain; a gain of 0 or less changes nothing.
			SetCharacterKeyOrTicketCount(KCOIN_ITEM, GetCharacterKeyOrTicketCount(KCOIN_ITEM) + gainedKCoin);
		}
		// Listeners are notified once, after all controllers and currencies are updated.
		NotifyInventoriesUpdated(changed);
	}

	// 판매로 받는 K코인 아이템
	private const string KCOIN_ITEM = "KCOIN";

	private void OnSellResult(bool isSocket, int code)
	{
		// Gem sales report only to the gem screen and stop; any other sale, or a gem sale with no
		// gem screen open, goes to the inventory screen.
		if (isSocket && SingletonMonoBehaviour<UISocketManager>.IsInit)
		{
			SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultItemSell(SocketErrorOf(code));
			return;
		}
		if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
		{
			SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultItemSell(InventoryErrorOf(code));
			// 판 뒤의 목록 (빈 페이지면 화면이 앞 페이지를 다시 청한다)
			if (code == 0)
				SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_RequestItemList();
		}
	}

	#endregion

	#region 칸 늘리기

	/// <summary>
	/// 칸을 늘리는 n 번째 (0부터) 구매의 캐시: InvenData 에서 지금 칸 수보다 큰 단계들 중 n 번째 (넘으면 0: 화면이 한도로 본다).
	/// </summary>
	public int GetInvenSlotAddCost(ItemData.InventoryTabType invenType, int index)
	{
		InvenSlotData step = GetInvenSlotStep(invenType, index);
		// A missing step gives cost 0.
		return step == null ? 0 : step.Cash;
	}

	public InvenSlotData GetInvenSlotStep(ItemData.InventoryTabType invenType, int index)
	{
		AbstractInventoryController inven = GetInventory(invenType);
		// A tab with no controller gives null, and so cost 0 above.
		return inven == null ? null : GetInvenSlotStep(inven.Size, index);
	}

	/// <summary>
	/// 칸 수가 currentSize 일 때 index 번째 (0부터) 칸 늘리기 단계: InvenData 의 더 큰 단계들 중 (넘으면 null). 서버도 이 값을 쓴다.
	/// </summary>
	public static InvenSlotData GetInvenSlotStep(int currentSize, int index)
	{
		InvenData table = SingletonMonoBehaviour<StaticDataManager>.Instance.invenData;
		if (table == null || table.InvenSlotDataList == null)
		{
			return null;
		}
		// Only steps above the current size count, sorted by size: with steps 40, 50 and 60 and a
		// current size of 45, index 0 is the 50 step, index 1 the 60 step, and index 2 returns
		// null.
		List<InvenSlotData> steps = table.InvenSlotDataList.FindAll(step => step.SlotSize > currentSize);
		steps.Sort((a, b) => a.SlotSize.CompareTo(b.SlotSize));
		return index < 0 || index >= steps.Count ? null : steps[index];
	}

	// 장비 인벤토리 칸 늘리기 (캐시)
	public void AddInvenSlotCount()
	{
		NetworkManager.Instance.RequestAuto(
			"Inventory/AddSlot",
			MessageData.Data(),
			OnAddInvenSlot,
			(GeneralErrorModel error) =>
			{
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultOpenSlot(InventoryErrorOf(ErrorCodeOf(error)));
					return true;
				}
				return false;
			});
	}

	private void OnAddInvenSlot(string response)
	{
		AddInvenSlotModel result = JsonMapper.ToObject<AddInvenSlotModel>(response);
		EnsureInventories();
		// Cash and the equipment inventory size are both set to the server's totals rather than
		// adjusted locally.
		SingletonMonoBehaviour<AccountManager>.Instance.Cash = result.cash;
		equipmentInventory.Size = result.inventorySlotSize;
		if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
		{
			// The inventory info is refreshed before the success result is reported.
			SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultInventoryInfo();
			SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultOpenSlot(UIInventoryManager.ErrorType.Success);
		}
	}

	#endregion

	#region 페이지

	// 그 탭을 보여 주는 화면의 한 페이지 칸 수 (화면이 없으면 한 페이지에 전부)
	private int PageSize(ItemData.InventoryTabType invenType)
	{
		int size = 0;
		if (invenType == ItemData.InventoryTabType.SOCKET_TAB && SingletonMonoBehaviour<UISocketManager>.IsInit && SingletonMonoBehaviour<UISocketManager>.Instance.itemSlotList != null)
		{
			size = SingletonMonoBehaviour<UISocketManager>.Instance.itemSlotList.Column * SingletonMonoBehaviour<UISocketManager>.Instance.itemSlotList.Row;
		}
		else if (SingletonMonoBehaviour<UIInventoryManager>.IsInit && SingletonMonoBehaviour<UIInventoryManager>.Instance.itemList != null)
		{
			size = SingletonMonoBehaviour<UIInventoryManager>.Instance.itemList.Column * SingletonMonoBehaviour<UIInventoryManager>.Instance.itemList.Row;
		}
		// Without a grid, int.MaxValue stands for a single page holding everything.
		return size > 0 ? size : int.MaxValue;
	}

	public int GetLastPage(ItemData.InventoryTabType invenType)
	{
		int count = GetAll(invenType).Count;
		int size = PageSize(invenType);
		// Ceiling division with a minimum of 1: 0 items give 1 page, and 20 items on a 4 by 4 grid
		// (16) give 2 pages.
		return size == int.MaxValue ? 1 : Math.Max(1, (count + size - 1) / size);
	}

	/// <summary>
	/// 그 탭의 page 번째 (1부터) 페이지를 그 탭의 화면에 넘긴다 (전체 개수와 함께).
	/// </summary>
	public void GetPage(ItemData.InventoryTabType invenType, int page)
	{
		List<SlotData> all = GetAll(invenType);
		// 보석 화면의 거르기: 오팔은 전설, 다른 보석은 보통 (게임이 보석에 보이는 등급)
		if (invenType == ItemData.InventoryTabType.SOCKET_TAB && SingletonMonoBehaviour<UISocketManager>.IsInit && SingletonMonoBehaviour<UISocketManager>.Instance.itemFilterType != SocketPageListController.FilterType.All)
		{
			bool opal = SingletonMonoBehaviour<UISocketManager>.Instance.itemFilterType == SocketPageListController.FilterType.Legendary;
			// The opal test is compared with the filter, so Legendary keeps only opals and any
			// other filter except All keeps only non-opals.
			all = all.FindAll(slot => (slot.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL) == opal);
		}
		int size = PageSize(invenType);
		// page counts from 1 and is raised to at least 1: page 3 with 16 per page starts at index
		// 32.
		int start = size == int.MaxValue ? 0 : (Math.Max(1, page) - 1) * size;
		// A start past the end yields an empty list; the screen still receives the full, filtered
		// count.
		List<SlotData> list = start >= all.Count ? new List<SlotData>() : all.GetRange(start, Math.Min(size, all.Count - start));
		// The gem and meteor tabs go to their own screens; every other tab goes to the inventory
		// screen.
		switch (invenType)
		{
			case ItemData.InventoryTabType.SOCKET_TAB:
				if (SingletonMonoBehaviour<UISocketManager>.IsInit)
					SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultItemList(list, all.Count);
				break;
			case ItemData.InventoryTabType.METEOR_TAB:
				if (SingletonMonoBehaviour<UIMeteorManager>.IsInit)
					SingletonMonoBehaviour<UIMeteorManager>.Instance.UI_ResultItemList(list, all.Count);
				break;
			default:
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
					SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultItemList(list, all.Count);
				break;
		}
	}

	#endregion

	#region 물약 슬롯

	// 물약 슬롯 두 칸 (0: HP, 1: MP). 비었거나 가진 것이 없으면 UniqueId -1
	private List<SlotData> PotionSlots()
	{
		EnsureInventories();
		List<SlotData> result = new List<SlotData>();
		for (int i = 0; i < 2; i++)
		{
			string itemId = i < itemSlots.Count ? itemSlots[i] : null;
			// Takes the first equipment slot with that item id that still has stock, so an emptied
			// stack is passed over for another stack of the same item.
			SlotData slot = string.IsNullOrEmpty(itemId) ? null : equipmentInventory.FindAll(item => item.itemData.Id == itemId).Find(item => item.StackCount > 0);
			if (slot == null)
			{
				// The placeholder keeps the registered item id when there is one, so the screen
				// can show what is registered even with none left.
				slot = string.IsNullOrEmpty(itemId) ? new SlotData() : new SlotData(itemId);
				slot.UniqueId = -1;
				slot.StackCount = 0;
			}
			result.Add(slot);
		}
		return result;
	}

	public void GetPotionSlotInfo()
	{
		List<SlotData> list = PotionSlots();
		if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
		{
			SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_SetPotionSlot(list);
		}
		if (SingletonMonoBehaviour<UIStageManager>.IsInit)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_SetPotionSlot(list);
		}
	}

	// 물약 슬롯에 등록된 아이템인지
	public bool IsPotion(long uniqueId)
	{
		EnsureInventories();
		SlotData slot = equipmentInventory.GetSlotData(uniqueId);
		// Matches by item id, so every stack of a registered potion counts.
		return slot != null && itemSlots.Contains(slot.itemData.Id);
	}

	/// <summary>
	/// 물약을 그 종류의 슬롯 (HP 는 0, MP 는 1) 에 등록한다.
	/// </summary>
	public void RegistPotion(long uniqueId)
	{
		EnsureInventories();
		SlotData slot = equipmentInventory.GetSlotData(uniqueId);
		// Only items with a usable status type can be registered; anything else reports NotExist.
		if (slot == null || slot.getUsableItemType() == ObjectBase.StatusType.NONE)
		{
			if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultRegistPotion(UIInventoryManager.ErrorType.NotExist);
			return;
		}
		// Padding to two entries lets index 0 and 1 be written even when the stored list is
		// shorter.
		List<string> slots = PaddedItemSlots();
		// MP goes to slot 1 and any other usable type to slot 0; registering replaces whatever
		// item was in that slot.
		slots[slot.getUsableItemType() == ObjectBase.StatusType.MP ? 1 : 0] = slot.itemData.Id;
		RequestSetSlots(slots, false);
	}

	public void RemovePotion(long uniqueId)
	{
		EnsureInventories();
		SlotData slot = equipmentInventory.GetSlotData(uniqueId);
		List<string> slots = PaddedItemSlots();
		// A missing slot or an item not in either potion slot gives -1 and reports NotExist
		// without a request.
		int index = slot == null ? -1 : slots.IndexOf(slot.itemData.Id);
		if (index < 0)
		{
			if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultRemovePotion(UIInventoryManager.ErrorType.NotExist);
			return;
		}
		// The entry is blanked rather than removed, so the MP entry stays at index 1.
		slots[index] = string.Empty;
		RequestSetSlots(slots, true);
	}

	private List<string> PaddedItemSlots()
	{
		List<string> slots = new List<string>(itemSlots);
		while (slots.Count < 2)
		{
			slots.Add(string.Empty);
		}
		return slots;
	}

	private void RequestSetSlots(List<string> slots, bool isRemove)
	{
		NetworkManager.Instance.RequestAuto(
			"Inventory/SetSlots",
			MessageData.Data("Slots", slots),
			(string response) =>
			{
				SetSlotModel result = JsonMapper.ToObject<SetSlotModel>(response);
				// The server's list replaces itemSlots, then both potion views are refreshed;
				// success sends no register or remove result.
				itemSlots = result.slots == null ? new List<string>() : new List<string>(result.slots);
				GetPotionSlotInfo();
			},
			(GeneralErrorModel error) =>
			{
				OnPotionResult(isRemove, InventoryErrorOf(ErrorCodeOf(error)));
				// Returns whether the inventory screen was there to receive the error.
				return SingletonMonoBehaviour<UIInventoryManager>.IsInit;
			});
	}

	private void OnPotionResult(bool isRemove, UIInventoryManager.ErrorType errorType)
	{
		if (!SingletonMonoBehaviour<UIInventoryManager>.IsInit)
		{
			return;
		}
		if (isRemove)
			SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultRemovePotion(errorType);
		else
			SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultRegistPotion(errorType);
	}

	/// <summary>
	/// 스테이지 안에서 물약을 쓴다: 하나 줄이고 효과를 건다 (쓴 것은 스테이지가 끝날 때 서버로 간다).
	/// </summary>
	public void Use(long uniqueId)
	{
		EnsureInventories();
		SlotData slot = equipmentInventory.GetSlotData(uniqueId);
		// A missing, empty or unusable slot is ignored.
		if (slot == null || slot.StackCount <= 0 || !slot.IsUsableItem)
		{
			return;
		}
		// Only the local count changes here, before the effect is applied; then both potion views
		// are refreshed.
		slot.StackCount--;
		SingletonMonoBehaviour<ItemManager>.Instance.UseItem(uniqueId, slot.itemData);
		GetPotionSlotInfo();
	}

	#endregion

	#region 계정 창고

	public void MoveToAccount(long uniqueId, int count)
	{
		RequestMove("Inventory/MoveToAccount", uniqueId, count);
	}

	public void MoveToCharacter(long uniqueId, int count)
	{
		RequestMove("Inventory/MoveToCharacter", uniqueId, count);
	}

	/// <summary>
	/// Both directions share this request and the same reply handler; only the route differs.
	/// </summary>
	private void RequestMove(string route, long uniqueId, int count)
	{
		NetworkManager.Instance.RequestAuto(
			route,
			MessageData.Data("ItemId", uniqueId, "ItemCount", count),
			OnMove,
			(GeneralErrorModel error) =>
			{
				if (SingletonMonoBehaviour<UIInventoryManager>.IsInit)
				{
					SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultItemToInven(InventoryErrorOf(ErrorCodeOf(error)));
					return true;
				}
				return false;
			});
	}

	/// <summary>
	/// 창고 이동 결과: 캐릭터 쪽 칸과 계정 창고 칸을 서버 값으로 바꾼다 (0 개는 지운다).
	/// </summary>
	private void OnMove(string response)
	{
		InventoryMoveModel result = JsonMapper.ToObject<InventoryMoveModel>(response);
		EnsureInventories();
		foreach (InventoryModel model in result.inventoryList)
		{
			AbstractInventoryController inven = InventoryOf(model);
			// The account inventory is skipped here because its models come from
			// accountInventoryList below.
			if (inven != null && inven != accountInventory)
			{
				ApplyModel(inven, model, true);
				inven.SortInventory();
			}
		}
		foreach (InventoryModel model in result.accountInventoryList)
		{
			accountInventory.UpdateItem(model, false);
		}
		accountInventory.SortInventory();
		// Both lists are combined so listeners get a single notification.
		List<InventoryModel> changed = new List<InventoryModel>(result.inventoryList);
		changed.AddRange(result.accountInventoryList);
		NotifyInventoriesUpdated(changed);
	}

	#endregion
}
