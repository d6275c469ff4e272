using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Lobby.Inventory;
using Lobby.Inventory.UIStruct;
using StaticData;
using UnityEngine;
using PartType = StaticData.ItemData.Equip.PartType;
using PetEquipType = Lobby.Inventory.PetInventoryController.PetEquipType;

/// <summary>
/// 현재 캐릭터의 인벤토리(장비, 보석, 아바타, 스테이지 버프, 캐릭터 열쇠/티켓)와 계정의 인벤토리(펫, 메테오,
/// 계정 티켓, 계정 창고)를 들고 있는 관리자. 씬이 바뀌어도 남는다. 서버가 보낸 InventoryModel 을 탭별
/// 인벤토리(AbstractInventoryController)에 나눠 담고, 장착/판매/슬롯 요청을 보내고 결과를 적용한다.
/// </summary>
public partial class InventoryManager : SingletonMonoBehaviour<InventoryManager>
{
	// 장비 조합 방식 (UICombineManager / PopupCombineSelectGrade)
	public enum CombineType
	{
		UPGRADE,
		CHANGE_PART,
		CHOOSE_PART,
		LEVEL_UPGRADE,
	}

	// 장착/해제 결과로 바뀐 아이템들
	public event Action<List<InventoryModel>> HandlerEquip;
	// 인벤토리가 서버 결과로 바뀌었다 (바뀐 아이템들, 지우기만 했으면 null)
	public event Action<List<InventoryModel>> HandlerUpdateInventories;
	// 계정 열쇠/티켓 하나의 개수가 바뀌었다 (아이템 id, 새 개수)
	public event Action<KeyValuePair<string, int>> HandlerUpdateAccountKeyItem;

	// 인벤토리에서 고른 아이템 (강화/조합 화면으로 넘길 때)
	public SlotData invenSelectedItem;

	// 메테오와 오팔이 주는 스킬 계수
	public SkillModifier skillModifier;

	private InventoryController equipmentInventory;
	private InventoryController socketInventory;
	private AvatarInventoryController avatarInventory;
	private BuffInventoryController buffInventory;
	private MeteorInventoryController meteorInventory;
	private AccountInventoryController accountInventory;
	private PetInventoryController petInventory;
	private KeyAndTicketInventoryController characterTicketInventory;
	private KeyAndTicketInventoryController accountTicketInventory;
	private List<AbstractInventoryController> inventories;

	// 캐릭터가 연 보석 장착 칸 수
	private int socketCount;
	// 물약 슬롯 (0: HP, 1: MP) 에 등록된 아이템 id
	private List<string> itemSlots = new List<string>();

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	#region 인벤토리들

	/// <summary>
	/// 탭별 인벤토리는 처음 쓸 때 만든다 (버프 인벤토리가 정적 데이터의 버프 이름을 읽는다).
	/// </summary>
	private List<AbstractInventoryController> Inventories
	{
		get
		{
			EnsureInventories();
			return inventories;
		}
	}

	private void EnsureInventories()
	{
		if (inventories != null)
		{
			return;
		}
		equipmentInventory = new InventoryController(ItemData.InventoryTabType.EQUIPMENT_TAB);
		socketInventory = new InventoryController(ItemData.InventoryTabType.SOCKET_TAB);
		avatarInventory = new AvatarInventoryController();
		buffInventory = new BuffInventoryController();
		meteorInventory = new MeteorInventoryController();
		accountInventory = new AccountInventoryController();
		petInventory = new PetInventoryController();
		characterTicketInventory = new KeyAndTicketInventoryController(ItemData.InventoryTabType.CHARACTER_TICKET_TAB);
		accountTicketInventory = new KeyAndTicketInventoryController(ItemData.InventoryTabType.ACCOUNT_TICKET_TAB);
		inventories = new List<AbstractInventoryController>
		{
			equipmentInventory, socketInventory, avatarInventory, buffInventory, meteorInventory,
			accountInventory, petInventory, characterTicketInventory, accountTicketInventory,
		};
	}

	public List<AbstractInventoryController> GetInventories()
	{
		return new List<AbstractInventoryController>(Inventories);
	}

	public AbstractInventoryController GetInventory(ItemData.InventoryTabType invenType)
	{
		return Inventories.Find(inven => inven.InvenType == invenType);
	}

	public PetInventoryController GetPetInventoryController()
	{
		EnsureInventories();
		return petInventory;
	}

	public BetterList<InventoryInfo> GetInventoriesInfo()
	{
		BetterList<InventoryInfo> result = new BetterList<InventoryInfo>();
		foreach (AbstractInventoryController inven in Inventories)
		{
			result.Add(new InventoryInfo(inven.InvenType, inven.ItemCount, inven.Size));
		}
		return result;
	}

	/// <summary>
	/// 아이템이 들어갈 탭 (정적 데이터의 InventoryTab). 데이터에 없는 아이템과 탭이 없는 재화 (골드, 캐시 …) 는 null.
	/// </summary>
	private AbstractInventoryController InventoryOf(InventoryModel model)
	{
		ItemData data = SlotData.FindItemData(model.itemId);
		if (data == null)
		{
			return null;
		}
		ItemData.InventoryTabType tab = data.InventoryTab;
		if (tab == ItemData.InventoryTabType.NONE)
		{
			return null;
		}
		return GetInventory(tab);
	}

	private AbstractInventoryController InventoryOf(long uniqueId)
	{
		foreach (AbstractInventoryController inven in Inventories)
		{
			if (inven.Contains(uniqueId))
			{
				return inven;
			}
		}
		return null;
	}

	public List<SlotData> GetAll(ItemData.InventoryTabType invenType)
	{
		AbstractInventoryController inven = GetInventory(invenType);
		return inven == null ? new List<SlotData>() : inven.GetAll();
	}

	public List<SlotData> GetItems(ItemData.InventoryTabType invenType, Predicate<SlotData> match)
	{
		AbstractInventoryController inven = GetInventory(invenType);
		return inven == null ? new List<SlotData>() : inven.FindAll(match);
	}

	public SlotData GetItemData(ItemData.InventoryTabType invenType, long uniqueId)
	{
		AbstractInventoryController inven = GetInventory(invenType);
		return inven == null ? null : inven.GetSlotData(uniqueId);
	}

	public bool IsItemExist(long uniqueId, ItemData.InventoryTabType invenType)
	{
		return GetItemData(invenType, uniqueId) != null;
	}

	public int GetRemainSlotCount(ItemData.InventoryTabType invenType)
	{
		AbstractInventoryController inven = GetInventory(invenType);
		return inven == null ? 0 : Math.Max(0, inven.Size - inven.ItemCount);
	}

	public List<SlotData> GetAvatar()
	{
		return GetAll(ItemData.InventoryTabType.AVATAR_TAB);
	}

	public SlotData GetSocket(long uniqueId)
	{
		return GetItemData(ItemData.InventoryTabType.SOCKET_TAB, uniqueId);
	}

	public void DeleteInventoryItem(long uniqueId)
	{
		AbstractInventoryController inven = InventoryOf(uniqueId);
		if (inven == null)
		{
			return;
		}
		inven.DeleteItem(uniqueId);
		inven.DeleteItemAfter();
	}

	public void DeleteSocketItem(long uniqueId)
	{
		EnsureInventories();
		socketInventory.DeleteItem(uniqueId);
		socketInventory.DeleteItemAfter();
	}

	public void Sort()
	{
		foreach (AbstractInventoryController inven in Inventories)
		{
			inven.SortInventory();
		}
	}

	#endregion

	#region 서버 결과 적용

	/// <summary>
	/// 로그인/계정 갱신: 계정의 펫 (칸 수와 함께), 계정 티켓, 메테오를 새로 채운다.
	/// </summary>
	public void InitInventoryAccount(int petSlotSize, List<InventoryModel> petTicketList, List<InventoryModel> petList, List<InventoryModel> meteorList)
	{
		EnsureInventories();
		petInventory.Clear();
		petInventory.Size = petSlotSize;
		AddAll(petInventory, petList);
		accountTicketInventory.Clear();
		accountInventory.Clear();
		AddAccountItems(petTicketList);
		meteorInventory.Clear();
		AddAll(meteorInventory, meteorList);
		UpdateSkillModifier();
		NotifyInventoriesUpdated(null);
	}

	// 계정 티켓 (마오 지원권, 소탕권 …) 을 서버가 보낸 것으로 바꾼다
	public void InitInventoryAccountTicket(List<InventoryModel> accountTickets)
	{
		EnsureInventories();
		accountTicketInventory.Clear();
		AddAccountItems(accountTickets);
		if (accountTickets != null)
		{
			foreach (InventoryModel model in accountTickets)
			{
				OnAccountKeyItemUpdated(model.itemId, model.count);
			}
		}
	}

	// 계정의 아이템: 계정 티켓 탭의 것은 계정 열쇠/티켓으로, 나머지는 계정 창고로
	private void AddAccountItems(List<InventoryModel> list)
	{
		if (list == null)
		{
			return;
		}
		AddAll(accountTicketInventory, list.FindAll(model => TabOf(model.itemId) == ItemData.InventoryTabType.ACCOUNT_TICKET_TAB));
		AddAll(accountInventory, list.FindAll(model => TabOf(model.itemId) != ItemData.InventoryTabType.ACCOUNT_TICKET_TAB));
	}

	private void AddAll(AbstractInventoryController inven, List<InventoryModel> list)
	{
		if (list == null)
		{
			return;
		}
		// 처음 채우는 것이라 새 아이템 표시는 하지 않는다 (있던 것은 값만 바꾼다)
		foreach (InventoryModel model in list)
		{
			if (inven.Contains(model.id))
			{
				inven.UpdateItem(model, false);
			}
			else if (model.count > 0)
			{
				inven.Add(new SlotData(model), false);
			}
		}
		inven.SortInventory();
	}

	/// <summary>
	/// 서버가 보낸 아이템들을 각자의 탭에 적용한다 (없던 것은 새 아이템으로 표시).
	/// </summary>
	public void UpdateInventory(List<InventoryModel> invenModelList)
	{
		if (invenModelList == null)
		{
			return;
		}
		HashSet<AbstractInventoryController> changed = new HashSet<AbstractInventoryController>();
		foreach (InventoryModel model in invenModelList)
		{
			AbstractInventoryController inven = InventoryOf(model);
			if (inven == null)
			{
				continue;
			}
			ApplyModel(inven, model, true);
			changed.Add(inven);
		}
		foreach (AbstractInventoryController inven in changed)
		{
			inven.SortInventory();
		}
		if (changed.Contains(meteorInventory) || changed.Contains(socketInventory))
		{
			UpdateSkillModifier();
		}
		NotifyInventoriesUpdated(invenModelList);
	}

	/// <summary>
	/// 캐릭터 정보와 함께 온 인벤토리: 장비/보석 칸 수, 연 보석 칸 수, 물약 슬롯을 받고 아이템을 적용한다.
	/// partially 가 false 면 캐릭터의 인벤토리를 비우고 이 목록으로 새로 채운다 (캐릭터 선택, 스테이지 종료).
	/// </summary>
	public void UpdateInventory(int inventorySlotSize, int socketCount, int inventorySocketSlotSize, List<InventoryModel> invenModelList, List<string> itemSlots, bool partially = true)
	{
		EnsureInventories();
		equipmentInventory.Size = inventorySlotSize;
		socketInventory.Size = inventorySocketSlotSize;
		this.socketCount = socketCount;
		if (itemSlots != null)
		{
			this.itemSlots = new List<string>(itemSlots);
		}
		if (!partially)
		{
			equipmentInventory.Clear();
			socketInventory.Clear();
			avatarInventory.Clear();
			buffInventory.Clear();
			characterTicketInventory.Clear();
			if (invenModelList != null)
			{
				foreach (InventoryModel model in invenModelList)
				{
					AbstractInventoryController inven = InventoryOf(model);
					if (inven != null && IsCharacterInventory(inven))
					{
						ApplyModel(inven, model, false);
					}
				}
			}
			foreach (AbstractInventoryController inven in Inventories)
			{
				inven.SortInventory();
			}
			UpdateSkillModifier();
			NotifyInventoriesUpdated(invenModelList);
			return;
		}
		UpdateInventory(invenModelList);
	}

	/// <summary>
	/// 한 탭만: 스테이지 버프는 개수표를 다시 센다 (partially 면 목록에 없는 버프의 개수는 그대로).
	/// </summary>
	public void UpdateInventory(ItemData.InventoryTabType invenType, List<InventoryModel> invenModelList, bool partially = false)
	{
		if (invenModelList == null)
		{
			return;
		}
		EnsureInventories();
		if (invenType == ItemData.InventoryTabType.STAGE_BUFF_TAB)
		{
			buffInventory.UpdateAll(invenModelList, partially);
			return;
		}
		AbstractInventoryController inven = GetInventory(invenType);
		if (inven == null)
		{
			return;
		}
		if (!partially)
		{
			inven.Clear();
		}
		foreach (InventoryModel model in invenModelList)
		{
			AbstractInventoryController target = InventoryOf(model);
			if (target == inven)
			{
				ApplyModel(inven, model, partially);
			}
		}
		inven.SortInventory();
		NotifyInventoriesUpdated(invenModelList);
	}

	private bool IsCharacterInventory(AbstractInventoryController inven)
	{
		return inven == equipmentInventory || inven == socketInventory || inven == avatarInventory
			|| inven == buffInventory || inven == characterTicketInventory;
	}

	private void ApplyModel(AbstractInventoryController inven, InventoryModel model, bool markNew)
	{
		bool isNew = !inven.Contains(model.id);
		inven.UpdateItem(model, false);
		if (markNew && isNew && model.count > 0 && inven.Contains(model.id))
		{
			inven.AddNewItem(model.id);
		}
		if (inven == accountTicketInventory)
		{
			OnAccountKeyItemUpdated(model.itemId, model.count);
		}
	}

	public void NotifyInventoriesUpdated(List<InventoryModel> changedList)
	{
		if (HandlerUpdateInventories != null)
		{
			HandlerUpdateInventories(changedList);
		}
	}

	private void OnAccountKeyItemUpdated(string itemId, int count)
	{
		if (HandlerUpdateAccountKeyItem != null)
		{
			HandlerUpdateAccountKeyItem(new KeyValuePair<string, int>(itemId, count));
		}
	}

	#endregion

	#region 열쇠, 티켓, 버프 개수

	private ItemData.InventoryTabType TabOf(string itemId)
	{
		ItemData data = SlotData.FindItemData(itemId);
		return data == null ? ItemData.InventoryTabType.NONE : data.InventoryTab;
	}

	// 열쇠/티켓 인벤토리에 드는 아이템 (캐릭터 또는 계정)
	public bool IsKeyItemId(string itemId)
	{
		ItemData.InventoryTabType tab = TabOf(itemId);
		return tab == ItemData.InventoryTabType.CHARACTER_TICKET_TAB || tab == ItemData.InventoryTabType.ACCOUNT_TICKET_TAB;
	}

	public bool IsCharacterKeyItem(string itemId)
	{
		return TabOf(itemId) == ItemData.InventoryTabType.CHARACTER_TICKET_TAB;
	}

	// 계정 티켓이면 계정 쪽, 아니면 캐릭터 쪽
	private KeyAndTicketInventoryController KeyInventoryOf(string itemId)
	{
		EnsureInventories();
		return TabOf(itemId) == ItemData.InventoryTabType.ACCOUNT_TICKET_TAB ? accountTicketInventory : characterTicketInventory;
	}

	public int GetKeyCount(string keyId)
	{
		return KeyInventoryOf(keyId).GetKeyCount(keyId);
	}

	public void SetKeyCount(string keyId, int count)
	{
		KeyAndTicketInventoryController inven = KeyInventoryOf(keyId);
		inven.SetKeyCount(keyId, count);
		SyncKeySlot(inven, keyId, count);
		if (inven == accountTicketInventory)
		{
			OnAccountKeyItemUpdated(keyId, count);
		}
	}

	public int GetAccountTicketCount(string ticketId)
	{
		EnsureInventories();
		return accountTicketInventory.GetKeyCount(ticketId);
	}

	public int GetAccountKeyOrTicketCount(string itemId)
	{
		return GetAccountTicketCount(itemId);
	}

	public void SetAccountTicketCount(string ticketId, int count)
	{
		EnsureInventories();
		accountTicketInventory.SetKeyCount(ticketId, count);
		SyncKeySlot(accountTicketInventory, ticketId, count);
		OnAccountKeyItemUpdated(ticketId, count);
	}

	public int GetCharacterTicketCount(string ticketId)
	{
		EnsureInventories();
		return characterTicketInventory.GetKeyCount(ticketId);
	}

	public int GetCharacterKeyOrTicketCount(string itemId)
	{
		return GetCharacterTicketCount(itemId);
	}

	public void SetCharacterKeyOrTicketCount(string itemId, int count)
	{
		EnsureInventories();
		characterTicketInventory.SetKeyCount(itemId, count);
		SyncKeySlot(characterTicketInventory, itemId, count);
		if (itemId == Constants.ITEM_STAMINA_ELIXIR_STRING && SingletonMonoBehaviour<PlayerManager>.IsInit)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCurrentCharacterStaminaMax(true);
		}
	}

	public int GetCharacterTicketLevel(string ticketId)
	{
		EnsureInventories();
		return characterTicketInventory.GetKeyLevel(ticketId);
	}

	public void SetCharacterKeyOrTicketLevel(string itemId, int level)
	{
		EnsureInventories();
		characterTicketInventory.SetKeyLevel(itemId, level);
	}

	/// <summary>
	/// 가진 열쇠/티켓 전부 (아이템 id -> 개수): 캐릭터 것, 그리고 계정 것 (같은 id 는 더한다).
	/// </summary>
	public void GetKeysAndTicketsCount(ref Dictionary<string, int> haveItems)
	{
		EnsureInventories();
		Dictionary<string, int> counts = new Dictionary<string, int>();
		characterTicketInventory.GetKeysAndTicketsCount(ref counts);
		Dictionary<string, int> accountCounts = new Dictionary<string, int>();
		accountTicketInventory.GetKeysAndTicketsCount(ref accountCounts);
		foreach (KeyValuePair<string, int> pair in accountCounts)
		{
			counts[pair.Key] = (counts.ContainsKey(pair.Key) ? counts[pair.Key] : 0) + pair.Value;
		}
		foreach (KeyValuePair<string, int> pair in counts)
		{
			haveItems[pair.Key] = (haveItems.ContainsKey(pair.Key) ? haveItems[pair.Key] : 0) + pair.Value;
		}
	}

	// 개수표를 바꾼 열쇠/티켓의 칸도 같은 개수로 (없으면 만들고, 0 이면 지운다)
	private void SyncKeySlot(AbstractInventoryController inven, string itemId, int count)
	{
		List<SlotData> slots = inven.FindAll(slot => slot.itemData.Id == itemId);
		if (slots.Count > 0)
		{
			if (count <= 0)
			{
				foreach (SlotData slot in slots)
				{
					inven.DeleteItem(slot.UniqueId, false);
				}
			}
			else
			{
				slots[0].StackCount = count;
			}
		}
	}

	public int GetBuffCount(string buffId)
	{
		EnsureInventories();
		return buffInventory.GetBuffCount(buffId);
	}

	// 보석 탭에 쌓이는 보석 강화권
	public bool IsEnhancedSocketItemId(string itemId)
	{
		ItemData data = SlotData.FindItemData(itemId);
		return data != null && data.InventoryTab == ItemData.InventoryTabType.SOCKET_TAB
			&& data.InventorySubTab == ItemData.AccountTicketType.SOCKET_ENHANCE_TICKET;
	}

	// 보석 탭에 쌓이는 그 밖의 강화 재료 (여러 개가 한 칸에 쌓이는 보석 탭 아이템)
	public bool IsAdvEnhancedSocketItemId(string itemId)
	{
		ItemData data = SlotData.FindItemData(itemId);
		return data != null && data.InventoryTab == ItemData.InventoryTabType.SOCKET_TAB
			&& data.InventorySubTab != ItemData.AccountTicketType.SOCKET_ENHANCE_TICKET && data.MaxStackCount > 1;
	}

	public void SetEnhancedSocketCount(string itemId, int count)
	{
		EnsureInventories();
		SyncKeySlot(socketInventory, itemId, count);
	}

	public void SetAdvEnhancedSocketCount(string itemId, int count)
	{
		EnsureInventories();
		SyncKeySlot(socketInventory, itemId, count);
	}

	/// <summary>
	/// 팔면 받는 K코인 ("0" 이면 골드로 판다).
	/// </summary>
	public string getKCoinCount(long uniqueId)
	{
		AbstractInventoryController inven = InventoryOf(uniqueId);
		SlotData slot = inven == null ? null : inven.GetSlotData(uniqueId);
		return slot == null ? "0" : GetKCoinPrice(slot.itemData).ToString();
	}

	/// <summary>
	/// 아이템 하나를 팔 때의 K코인: KCoinPriceTable 에서 아이템의 카테고리, 등급, 부위가 맞는 값 (없으면 0). 서버도 이 값을 쓴다.
	/// </summary>
	public static int GetKCoinPrice(ItemData itemData)
	{
		KCoinData table = SingletonMonoBehaviour<StaticDataManager>.Instance.kCoinData;
		if (itemData == null || itemData.EquipInfo == null || table == null || table.KCoinPriceDataList == null || table.KCoinPriceDataList.Count == 0
			|| table.KCoinPriceDataList[0].kCoinPriceData == null)
		{
			return 0;
		}
		List<KCoinData.ItemData> prices = table.getKCoinDataList(itemData.EquipInfo.Category.ToString());
		if (prices == null)
		{
			return 0;
		}
		KCoinData.ItemData price = prices.Find(p => p.grade == itemData.Grade.ToString()
			&& (string.IsNullOrEmpty(p.part) || p.part == itemData.EquipInfo.Part.ToString()));
		return price == null ? 0 : price.kCointCount;
	}

	#endregion

	#region 새 아이템 표시

	public bool HaveNewItem(ItemData.InventoryTabType invenType)
	{
		AbstractInventoryController inven = GetInventory(invenType);
		return inven != null && inven.IsExistNewItem();
	}

	public bool HaveNewUpgradeItem(ItemData.InventoryTabType invenType)
	{
		AbstractInventoryController inven = GetInventory(invenType);
		return inven != null && inven.IsExistNewUpgradeItem();
	}

	public bool HaveNewKeyItem()
	{
		EnsureInventories();
		return characterTicketInventory.IsExistNewKeyItem() || accountTicketInventory.IsExistNewKeyItem();
	}

	public void ClearKeyAndTikcetNewItemList()
	{
		EnsureInventories();
		characterTicketInventory.ClearNewItemList();
		accountTicketInventory.ClearNewItemList();
	}

	public bool IsBoxKeyFull()
	{
		EnsureInventories();
		return characterTicketInventory.IsBoxKeyFull();
	}

	public bool IsIngredientFull()
	{
		EnsureInventories();
		return characterTicketInventory.IsIngredientFull();
	}

	// 인벤토리 화면: 장비 탭의 새 아이템을 화면에 넘긴다
	public void GetNewItemList()
	{
		EnsureInventories();
		equipmentInventory.GetNewItemList();
	}

	#endregion

	#region 장착된 것들

	/// <summary>
	/// 현재 캐릭터가 장착한 것 전부: 장비, 보석, 아바타, 일반 장착 펫, 지금 세트의 메테오 (스테이터스 계산용).
	/// </summary>
	public List<SlotData> GetEquipmentList()
	{
		EnsureInventories();
		List<SlotData> result = new List<SlotData>();
		equipmentInventory.GetEquipments(ref result);
		socketInventory.GetEquipments(ref result);
		avatarInventory.GetEquipments(ref result);
		SlotData pet = EquippedPet;
		if (pet != null)
		{
			result.Add(pet);
		}
		meteorInventory.GetEquipments(ref result);
		return result;
	}

	public List<SlotData> GetEquippedItems(ItemData.InventoryTabType invenType)
	{
		List<SlotData> result = new List<SlotData>();
		if (invenType == ItemData.InventoryTabType.PET_TAB)
		{
			SlotData pet = EquippedPet;
			if (pet != null) result.Add(pet);
			return result;
		}
		AbstractInventoryController inven = GetInventory(invenType);
		if (inven != null)
		{
			inven.GetEquipments(ref result);
		}
		return result;
	}

	// 캐릭터 선택 화면용: 펫을 뺀 장착 장비와 아바타
	public void GetEquipmentsExceptPet(ref List<SlotData> list)
	{
		EnsureInventories();
		equipmentInventory.GetEquipments(ref list);
		avatarInventory.GetEquipments(ref list);
	}

	/// <summary>
	/// 장착된 보석 전부: 장착된 장비에 박힌 보석 (장비의 gemSocketItemId 가 가리키는 보석) 과 캐릭터의 보석 칸에 장착된 보석.
	/// </summary>
	public void GetSocketGems(ref List<SlotData> list)
	{
		EnsureInventories();
		List<SlotData> equipped = new List<SlotData>();
		equipmentInventory.GetEquipments(ref equipped);
		foreach (SlotData item in equipped)
		{
			if (item.gemSocketItemId == 0) continue;
			SlotData gem = socketInventory.GetSlotData(item.gemSocketItemId);
			if (gem != null && !list.Contains(gem))
			{
				list.Add(gem);
			}
		}
		foreach (SlotData gem in GetEquippedSocketList())
		{
			if (!list.Contains(gem))
			{
				list.Add(gem);
			}
		}
	}

	// 장착된 장비에 박힌 오팔
	public List<SlotData> GetSocketedOpalItems()
	{
		List<SlotData> gems = new List<SlotData>();
		GetSocketGems(ref gems);
		return gems.FindAll(gem => gem.Part != PartType.SOCKET && gem.itemData.EquipInfo != null && gem.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL);
	}

	// 캐릭터의 보석 칸에 장착된 보석들
	public List<SlotData> GetEquippedSocketList()
	{
		return GetEquippedItems(ItemData.InventoryTabType.SOCKET_TAB).FindAll(gem => gem.Part == PartType.SOCKET);
	}

	public List<SlotData> GetMeteorEquipments()
	{
		EnsureInventories();
		List<SlotData> result = new List<SlotData>();
		meteorInventory.GetEquipments(ref result);
		return result;
	}

	public List<SlotData> GetMeteorEquipments(CharInfo charInfo)
	{
		EnsureInventories();
		List<SlotData> result = new List<SlotData>();
		if (charInfo != null)
		{
			meteorInventory.GetEquipments(ref result, charInfo);
		}
		return result;
	}

	/// <summary>
	/// 9 부위 장비 중 enhanceLevel 이상으로 강화된 것의 수 (강화 세트 효과).
	/// </summary>
	public static int GetEquippedCountAndOverEnhanceLevel(List<SlotData> equipmentList, int enhanceLevel)
	{
		int count = 0;
		foreach (SlotData item in equipmentList)
		{
			if (item.Part >= PartType.WEAPON && item.Part <= PartType.FINGER && item.enhanceLevel >= enhanceLevel)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// 9 부위 장비 중 익스 슈페리어이고 초월 단계가 exLevel 이상인 것의 수 (초월 세트 효과).
	/// </summary>
	public static int GetEquippedCountAndOverExLevel(List<SlotData> equipmentList, int exLevel)
	{
		int count = 0;
		foreach (SlotData item in equipmentList)
		{
			if (item.Part >= PartType.WEAPON && item.Part <= PartType.FINGER && item.itemData.Grade == ItemData.ItemGrade.ExSuperior && item.exLevel >= exLevel)
			{
				count++;
			}
		}
		return count;
	}

	private string CurrentCharacterId
	{
		get
		{
			return SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null
				? SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id : null;
		}
	}

	// 현재 캐릭터가 일반 장착한 펫
	public SlotData EquippedPet
	{
		get
		{
			EnsureInventories();
			return petInventory.GetPet(PetEquipType.NORMAL, CurrentCharacterId);
		}
	}

	// 장착한 펫의 아이템 id (없으면 빈 문자열)
	public string CurrentPet
	{
		get
		{
			SlotData pet = EquippedPet;
			return pet == null ? string.Empty : pet.itemData.Id;
		}
	}

	public SlotData GetSpecialTypePet(PetEquipType type)
	{
		EnsureInventories();
		return petInventory.GetPet(type, CurrentCharacterId);
	}

	private SlotData GetEquippedPart(PartType part)
	{
		EnsureInventories();
		return ItemData.IsAvatar(part) ? avatarInventory.GetEquipment(part) : equipmentInventory.GetEquipment(part);
	}

	private CharInfo CurrentCharacter
	{
		get
		{
			return SingletonMonoBehaviour<PlayerManager>.IsInit ? SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo : null;
		}
	}

	/// <summary>
	/// 보이는 몸: 아바타 표시 설정이 켜져 있고 아바타 몸을 입었으면 그 메시, 아니면 직업의 기본 메시
	/// (각성 외형 숨기기면 기본 직업의 것). AccountManager.GetCurrentBodyMeshPath 와 같은 규칙.
	/// </summary>
	public string GetCurrentBodyMeshPath()
	{
		CharInfo info = CurrentCharacter;
		if (info == null)
		{
			return string.Empty;
		}
		string result = info.classData.GetDefaultMeshPath(StaticFunctions.GetAwakeningLookHideSetting(info.name));
		SlotData avatar = GetEquippedPart(PartType.AVATAR_BODY);
		if (avatar != null && StaticFunctions.GetAvatarHideSetting(info.name, 0))
		{
			result = avatar.itemData.EquipInfo.MeshPath;
		}
		return result;
	}

	/// <summary>
	/// 보이는 무기: 아바타 무기 (ignoreAvatar 가 아니고, 표시 설정과 사용자 설정이 켜져 있으면), 아니면 장착한 무기,
	/// 둘 다 없으면 직업의 기본 무기.
	/// </summary>
	public string GetCurrentWeaponMeshPath(bool ignoreAvatar = false)
	{
		CharInfo info = CurrentCharacter;
		if (info == null)
		{
			return string.Empty;
		}
		string result = info.classData.GetDefaultWeaponMeshPath(StaticFunctions.GetAwakeningLookHideSetting(info.name));
		SlotData weapon = GetEquippedPart(PartType.WEAPON);
		if (weapon != null && !string.IsNullOrEmpty(weapon.itemData.EquipInfo.MeshPath))
		{
			result = weapon.itemData.EquipInfo.MeshPath;
		}
		SlotData avatar = GetEquippedPart(PartType.AVATAR_WEAPON);
		if (!ignoreAvatar && avatar != null && StaticFunctions.GetAvatarHideSetting(info.name, 1)
			&& SingletonMonoBehaviour<UserSettingManager>.Instance.showWeaponAvatar)
		{
			result = avatar.itemData.EquipInfo.MeshPath;
		}
		return result;
	}

	// 아바타 장신구 (날개) 의 효과 (표시 설정이 꺼져 있거나 없으면 빈 문자열)
	public string GetCurrentAvatarAccessoryPath()
	{
		CharInfo info = CurrentCharacter;
		SlotData avatar = GetEquippedPart(PartType.AVATAR_ACCESSORY);
		if (info == null || avatar == null || !StaticFunctions.GetAvatarHideSetting(info.name, 2))
		{
			return string.Empty;
		}
		return avatar.itemData.EquipInfo.EffectPath ?? string.Empty;
	}

	public string GetEquipedWeaponEffectPath()
	{
		SlotData weapon = GetEquippedPart(PartType.WEAPON);
		return weapon == null || weapon.itemData.EquipInfo.EffectPath == null ? string.Empty : weapon.itemData.EquipInfo.EffectPath;
	}

	public int GetEquipedWeaponEnhanceLevel()
	{
		SlotData weapon = GetEquippedPart(PartType.WEAPON);
		return weapon == null ? 0 : weapon.enhanceLevel;
	}

	/// <summary>
	/// 메테오와 박힌 오팔의 스킬 계수를 다시 센다.
	/// </summary>
	public void UpdateSkillModifier()
	{
		if (!SingletonMonoBehaviour<PlayerManager>.IsInit || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo == null)
		{
			return;
		}
		List<SlotData> items = GetMeteorEquipments();
		items.AddRange(GetSocketedOpalItems());
		skillModifier = new SkillModifier(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType, items);
	}

	#endregion
}
