/*
 * Runs equipment and gem operations for the inventory manager: it builds candidate and material
 * lists for the enhance, combine, pet and socket screens, sends requests to server routes, and
 * applies what comes back. Every success handler parses the JSON response into a result model,
 * writes gold and cash through ApplyMoney, and then applies changed and removed items through
 * ApplyItems or ApplyItem before the open screen is told. ApplyItems re-sorts every inventory and
 * notifies listeners on each call. Preview and material lists are built on clones, which is where
 * costs and projected levels are attached. Error handlers pass the error to a screen singleton
 * only when it is initialised, and otherwise return false.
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
using Status = StaticData.ClassData.Status;

/// <summary>
/// InventoryManager 의 장비 작업: 강화, 재감정, 재세공, 강화 이월, 소켓 세공, 조합, 승급, 초월, 흡수, 이전 목록.
/// 요청을 보내고, 결과의 아이템과 재화 (골드는 캐릭터, 캐시와 계정 티켓은 계정; 서버는 합계를 보낸다) 를 적용하고,
/// 열려 있는 화면에 알린다.
/// </summary>
public partial class InventoryManager
{
	#region 공용

	/// <summary>
	/// Null-safe chain ending in the part check; only parts that ItemData.IsEnhanceable accepts
	/// count as equipment here.
	/// </summary>
	private bool IsEquipment(SlotData slot)
	{
		return slot != null && slot.itemData != null && slot.itemData.EquipInfo != null && ItemData.IsEnhanceable(slot.itemData.EquipInfo.Part);
	}

	// 재료로 쓸 수 있는 것: 장착 안 했고, 잠그지 않았고, 보석이 박혀 있지 않다
	private bool IsFreeMaterial(SlotData slot)
	{
		// A null slot gives false, so FindAll(IsFreeMaterial) never returns null entries.
		return slot != null && !slot.IsEquipped && !slot.isLock && slot.gemSocketItemId == 0;
	}

	private List<SlotData> Equipments(Predicate<SlotData> match)
	{
		// EnsureInventories runs first, as in every method here that reads equipmentInventory or
		// socketInventory directly.
		EnsureInventories();
		// IsEquipment is tested before match, and && short-circuits, so match lambdas can read
		// itemData.EquipInfo.Part without their own null checks.
		return equipmentInventory.FindAll(slot => IsEquipment(slot) && match(slot));
	}

	// 골드는 캐릭터의 합계, 캐시는 계정의 합계
	private void ApplyMoney(int gold, int cash)
	{
		// Assignment, not addition: if the result carries gold 12000, the shown gold becomes 12000
		// whatever it was before. Gold is written only while a character is selected.
		if (SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.gold = gold;
		}
		if (SingletonMonoBehaviour<AccountManager>.IsInit)
		{
			SingletonMonoBehaviour<AccountManager>.Instance.Cash = cash;
		}
	}

	/// <summary>
	/// 결과로 바뀐 아이템들 (개수 0 은 지운 것) 과 지운 아이템들을 적용하고, 바뀐 칸들을 돌려준다.
	/// </summary>
	private List<SlotData> ApplyItems(List<InventoryModel> updated, IEnumerable<long> removed)
	{
		// Holds only the slots that can be read back after their model is applied, in the order of
		// updated.
		List<SlotData> result = new List<SlotData>();
		// Removals are applied before updates. An id that no inventory holds is skipped.
		if (removed != null)
		{
			foreach (long id in removed)
			{
				AbstractInventoryController inven = InventoryOf(id);
				if (inven != null)
				{
					inven.DeleteItem(id, false);
				}
			}
		}
		if (updated != null)
		{
			foreach (InventoryModel model in updated)
			{
				// Looks the item up by id first; for an id that no inventory holds, the inventory
				// is picked from the model itself. If neither finds one, the model is skipped.
				AbstractInventoryController inven = InventoryOf(model.id) ?? InventoryOf(model);
				if (inven == null)
				{
					continue;
				}
				ApplyModel(inven, model, true);
				// The slot is read back after ApplyModel. A model whose slot cannot be found then
				// is left out of the result.
				SlotData slot = inven.GetSlotData(model.id);
				if (slot != null)
				{
					result.Add(slot);
				}
			}
		}
		// Every inventory is re-sorted on each call, including those this result did not touch.
		foreach (AbstractInventoryController inven in Inventories)
		{
			inven.SortInventory();
		}
		// Listeners get the raw updated list, which may be null.
		NotifyInventoriesUpdated(updated);
		return result;
	}

	/// <summary>
	/// Single-model wrapper over ApplyItems. A null model returns null without touching any
	/// inventory.
	/// </summary>
	private SlotData ApplyItem(InventoryModel model)
	{
		if (model == null)
		{
			return null;
		}
		List<SlotData> slots = ApplyItems(new List<InventoryModel> { model }, null);
		// If the model could not be placed in any inventory, a detached SlotData is built from it.
		// A non-null model therefore always yields a non-null slot.
		return slots.Count > 0 ? slots[0] : new SlotData(model);
	}

	/// <summary>
	/// Both values are set as totals for the account, not added to the current counts.
	/// </summary>
	private void ApplyAccountTickets(int ticketCount, int maoCoin)
	{
		SetAccountTicketCount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET, ticketCount);
		SetAccountTicketCount(StaticdataConstants.MAO_COIN, maoCoin);
	}

	/// <summary>
	/// Returns whether the enhance screen was open to take the error. A null error passes an empty
	/// message.
	/// </summary>
	private bool OnEnhanceError(GeneralErrorModel error)
	{
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnErrorEnhance(ErrorCodeOf(error), error == null ? string.Empty : error.Message);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same pattern as OnEnhanceError, for the combine screen.
	/// </summary>
	private bool OnCombineError(GeneralErrorModel error)
	{
		if (SingletonMonoBehaviour<UICombineManager>.IsInit)
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnErrorCombine(ErrorCodeOf(error), error == null ? string.Empty : error.Message);
			return true;
		}
		return false;
	}

	#endregion

	#region 강화

	/// <summary>
	/// 강화/조합/펫 훈련 화면의 장비 목록: 강화할 수 있는 부위의 장비 (펫 훈련은 재료로 쓸 수 있는 것만).
	/// </summary>
	public void GetEnhanceItemList()
	{
		// A match of true keeps every equipment slot. The enhance and combine screens get the same
		// list, and the pet screen gets only the free ones.
		List<SlotData> list = Equipments(slot => true);
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultEnhanceItemList(list);
		}
		if (SingletonMonoBehaviour<UICombineManager>.IsInit)
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnResultEnhanceItemList(list);
		}
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultTrainingByItem(list.FindAll(IsFreeMaterial));
		}
	}

	/// <summary>
	/// 강화 재료 목록 (장비: 장착 안 한 다른 장비, 펫: 장착 안 한 다른 펫). 재료마다 그 재료로 이 아이템을 강화할 때의
	/// 비용과 확률 (EnhanceTargetItemData) 을 넣은 복사본이다.
	/// </summary>
	public void GetEnhanceMaterialItemList(ItemData.InventoryTabType invenType, long uniqueId, int level)
	{
		List<SlotData> list = EnhanceMaterials(invenType, uniqueId);
		// The pet tab sends the list only to the pet screen, and the enhance screen is not told.
		if (invenType == ItemData.InventoryTabType.PET_TAB)
		{
			if (SingletonMonoBehaviour<UIPetManager>.IsInit)
				SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetMaterialItemList(list);
			return;
		}
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultEnhanceMaterials(list);
		}
	}

	// 필터: 같은 재료 목록 (등급은 UIEnhanceManager 가 거른다)
	public void GetEnhanceMaterialItemListByFilter(ItemData.InventoryTabType invenType, long uniqueId, int level)
	{
		List<SlotData> list = EnhanceMaterials(invenType, uniqueId);
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultEnhanceMaterialsByFilter(list);
		}
	}

	private List<SlotData> EnhanceMaterials(ItemData.InventoryTabType invenType, long uniqueId)
	{
		// An unknown target gives an empty list, and each screen still receives it.
		SlotData target = GetItemData(invenType, uniqueId);
		List<SlotData> result = new List<SlotData>();
		if (target == null)
		{
			return result;
		}
		AbstractInventoryController inven = GetInventory(invenType);
		// Scans every slot of the tab's inventory, not only equipmentInventory.
		foreach (SlotData slot in inven.GetAll())
		{
			// Skips the target itself, equipped, locked or gem-holding slots, and slots without
			// EquipInfo.
			if (slot.UniqueId == uniqueId || !IsFreeMaterial(slot) || slot.itemData.EquipInfo == null)
				continue;
			// Outside the pet tab a material must also pass IsEquipment. Pets only need EquipInfo.
			if (invenType != ItemData.InventoryTabType.PET_TAB && !IsEquipment(slot))
				continue;
			// The cost of enhancing the target with this material is attached to a clone rather
			// than to the inventory slot.
			SlotData material = slot.Clone();
			material.EnhanceTargetItemData = SlotData.GetEnhanceCost(target, material.itemData);
			result.Add(material);
		}
		return result;
	}

	/// <summary>
	/// 지금, 지금의 스테이터스, 한 단계 강화 뒤의 스테이터스를 화면에 넘긴다 (callback 이 있으면 그쪽으로).
	/// </summary>
	public void GetEnhanceItemData(ItemData.InventoryTabType invenType, long uniqueId, Action<Status, Status, Status> callback = null)
	{
		SlotData slot = GetItemData(invenType, uniqueId);
		if (slot == null)
		{
			return;
		}
		// original is the base Status, and current is TotalItemStatus with enhancement and
		// identify lines included.
		Status original = slot.Status;
		Status current = slot.TotalItemStatus;
		SlotData next = slot.Clone();
		// The level rises by one but never past the cap and never below the current level. For
		// example, level 5 with max 10 gives 6, level 10 with max 10 stays 10, and level 12 with
		// max 10 stays 12.
		next.enhanceLevel = Math.Min(slot.enhanceLevel + 1, Math.Max(slot.enhanceLevel, slot.enhanceCountMax));
		// The level is set before UpdateIdentify, and TotalItemStatus is read after it. The same
		// order is used in GetEnhanceInfoList and in the succession preview.
		next.UpdateIdentify();
		Status nextStatus = next.TotalItemStatus;
		// A callback replaces every screen notification.
		if (callback != null)
		{
			callback(original, current, nextStatus);
			return;
		}
		if (invenType == ItemData.InventoryTabType.PET_TAB)
		{
			if (SingletonMonoBehaviour<UIPetManager>.IsInit)
				SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetEnhanceData(original, current, nextStatus);
			return;
		}
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnEnhanceData(original, current, nextStatus);
		}
	}

	/// <summary>
	/// 다음 강화 단계들 (지금 +1 부터 다섯 단계, 한계까지) 의 스테이터스.
	/// </summary>
	public Dictionary<int, Status> GetEnhanceInfoList(ItemData.InventoryTabType invenType, long uniqueId)
	{
		Dictionary<int, Status> result = new Dictionary<int, Status>();
		SlotData slot = GetItemData(invenType, uniqueId);
		if (slot == null)
		{
			return result;
		}
		int max = slot.enhanceCountMax;
		// Keys run from level+1 for at most five steps, clipped to enhanceCountMax. For example,
		// level 3 with max 15 gives 4 to 8, and level 13 gives 14 and 15. At the cap the
		// dictionary is empty.
		for (int level = slot.enhanceLevel + 1; level <= max && level <= slot.enhanceLevel + 5; level++)
		{
			SlotData next = slot.Clone();
			next.enhanceLevel = level;
			next.UpdateIdentify();
			result[level] = next.TotalItemStatus;
		}
		return result;
	}

	// 아이템의 감정 줄마다 그 스테이터스의 감정 범위
	public List<ItemIdentify.IndentifyValue> GetIdentifyInfoList(long uniqueId)
	{
		List<ItemIdentify.IndentifyValue> result = new List<ItemIdentify.IndentifyValue>();
		AbstractInventoryController inven = InventoryOf(uniqueId);
		SlotData slot = inven == null ? null : inven.GetSlotData(uniqueId);
		ItemIdentify identify = SingletonMonoBehaviour<StaticDataManager>.Instance.itemIdentifyInfo;
		if (slot == null || identify == null || identify.valueList == null)
		{
			return result;
		}
		// Each identify line is matched to a value range by comparing the StatusTypes enum name
		// with statusName. Lines with no match are dropped, so the result can be shorter than the
		// item's lines, and it keeps their order.
		foreach (ItemIdentifyModel line in slot.identifyInfo)
		{
			ItemIdentify.IndentifyValue value = identify.valueList.Find(v => v.StatusTypes.ToString() == line.statusName);
			if (value != null)
			{
				result.Add(value);
			}
		}
		return result;
	}

	public void EnhanceItemWithGold(long uniqueId, long materialId)
	{
		// Gold enhancement consumes the given material.
		RequestEnhance("Inventory/Enhance", uniqueId, StaticdataConstants.GOLD, materialId, OnEnhanceResult);
	}

	public void EnhanceItemWithCash(long uniqueId)
	{
		// Cash enhancement passes materialId 0, so no MaterialUniqueId is sent.
		RequestEnhance("Inventory/Enhance", uniqueId, StaticdataConstants.CASH, 0, OnEnhanceResult);
	}

	/// <summary>
	/// 강화/재감정/재세공 요청: {ItemUniqueId, PaymentType, 재료가 있으면 MaterialUniqueId}. 결과는 ItemEnhanceModel.
	/// 재료를 쓴 요청이 받아들여지면 그 재료는 없어진다.
	/// </summary>
	private void RequestEnhance(string route, long uniqueId, string paymentType, long materialId, Action<ItemEnhanceModel> onResult)
	{
		MessageData data = MessageData.Data("ItemUniqueId", uniqueId, "PaymentType", paymentType);
		// Only a positive id counts as a material. 0 or a negative value sends no MaterialUniqueId
		// and deletes nothing locally.
		if (materialId > 0)
		{
			data.Add("MaterialUniqueId", materialId);
		}
		NetworkManager.Instance.RequestAuto(route, data,
			(string response) =>
			{
				ItemEnhanceModel result = JsonMapper.ToObject<ItemEnhanceModel>(response);
				// The material is removed locally on any accepted response, whether or not
				// result.success is true.
				if (materialId > 0)
				{
					DeleteInventoryItem(materialId);
				}
				// Money and tickets are applied before onResult, so the screen handler already
				// sees the new totals.
				ApplyMoney(result.gold, result.cash);
				ApplyAccountTickets(result.ticketCount, result.maoCoin);
				onResult(result);
			},
			OnEnhanceError);
	}

	private void OnEnhanceResult(ItemEnhanceModel result)
	{
		// The result item is applied even when the enhancement failed. OnEquipmentChanged runs
		// only on success.
		SlotData slot = ApplyItem(result.resultItem);
		if (result.success)
		{
			OnEquipmentChanged();
		}
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnRequestEnhance(result.success, slot, result.gold, result.cash);
		}
	}

	#endregion

	#region 재감정, 재세공

	// 감정 줄이 있는 장비
	private List<SlotData> IdentifiableItems()
	{
		// Equipment with at least one identify line. Reidentify and revaluation both use this same
		// list.
		return Equipments(slot => slot.identifyInfo != null && slot.identifyInfo.Count > 0);
	}

	public void GetReidentifyItemList()
	{
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultReidentifyItemList(IdentifiableItems());
	}

	public void GetRevaluationItemList()
	{
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultRevaluationItemList(IdentifiableItems());
	}

	// 재감정/재세공 재료: 같은 등급의 다른 장비 (복사본, 비용은 그 아이템의 재감정 비용)
	private List<SlotData> IdentifyMaterials(long targetId, ItemData itemData)
	{
		List<SlotData> result = new List<SlotData>();
		if (itemData == null)
		{
			return result;
		}
		// The candidates are the other free equipment of the same grade as itemData. A null
		// itemData gives an empty list.
		foreach (SlotData slot in Equipments(slot => slot.UniqueId != targetId && IsFreeMaterial(slot) && slot.itemData.Grade == itemData.Grade))
		{
			SlotData material = slot.Clone();
			SlotData.EnhanceCostInfo cost = new SlotData.EnhanceCostInfo();
			// The gold and cash come from the material clone's own ReidentifyCostData, and
			// Probability is fixed at 1.
			SlotData.ReidentifyCostInfo price = material.ReidentifyCostData;
			cost.EnhanceGold = price.Gold;
			cost.EnhanceCash = price.Cash;
			cost.Probability = 1f;
			material.EnhanceTargetItemData = cost;
			result.Add(material);
		}
		return result;
	}

	public void GetReidentifyMaterialList(long targetId, ItemData itemData)
	{
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultReidentifyMaterial(IdentifyMaterials(targetId, itemData));
	}

	public void GetRevaluationMaterialItemList(long targetId, ItemData itemData)
	{
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultRevaluationMaterial(IdentifyMaterials(targetId, itemData));
	}

	public void IdentifyItemWithGold(long targetId, long materialId)
	{
		RequestEnhance("Inventory/Identify", targetId, StaticdataConstants.GOLD, materialId, OnReidentifyResult);
	}

	public void IdentifyItemWithCash(long targetId)
	{
		RequestEnhance("Inventory/Identify", targetId, StaticdataConstants.CASH, 0, OnReidentifyResult);
	}

	public void IdentifyItemWithTicket(long targetId)
	{
		// Ticket payment is sent as KEY_ITEM with no material.
		RequestEnhance("Inventory/Identify", targetId, StaticdataConstants.KEY_ITEM, 0, OnReidentifyResult);
	}

	private void OnReidentifyResult(ItemEnhanceModel result)
	{
		SlotData slot = ApplyItem(result.resultItem);
		// Unlike enhancement, OnEquipmentChanged runs whatever result.success is.
		OnEquipmentChanged();
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnRequestReidentify(result.success, slot, result.gold, result.cash);
	}

	public void RevaluateItemWithGold(long targetId, long materialId)
	{
		RequestEnhance("Inventory/Revaluate", targetId, StaticdataConstants.GOLD, materialId, OnRevaluationResult);
	}

	public void RevaluateItemWithCash(long targetId)
	{
		RequestEnhance("Inventory/Revaluate", targetId, StaticdataConstants.CASH, 0, OnRevaluationResult);
	}

	public void RevaluateItemWithTicket(long targetId)
	{
		RequestEnhance("Inventory/Revaluate", targetId, StaticdataConstants.KEY_ITEM, 0, OnRevaluationResult);
	}

	/// <summary>
	/// MAO_COIN is a payment type only for revaluation. The coin total comes back through
	/// ApplyAccountTickets.
	/// </summary>
	public void RevaluateItemWithMaoCoin(long targetId)
	{
		RequestEnhance("Inventory/Revaluate", targetId, StaticdataConstants.MAO_COIN, 0, OnRevaluationResult);
	}

	private void OnRevaluationResult(ItemEnhanceModel result)
	{
		SlotData slot = ApplyItem(result.resultItem);
		OnEquipmentChanged();
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnRequestRevaluation(result.success, slot, result.gold, result.cash);
	}

	#endregion

	#region 강화 이월

	// 옮길 강화 수치가 있는 장비
	public void GetEnhanceSuccessionSourceList()
	{
		// Only equipment with a level above 0 has something to pass on.
		List<SlotData> list = Equipments(slot => slot.enhanceLevel > 0);
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultEnhanceSuccessionExistingItemList(list);
	}

	// 그 장비의 강화 수치를 받을 수 있는 장비: 같은 부위, 강화가 낮은, 재료로 쓸 수 있는 다른 장비
	public void GetEnhanceSuccessionTargetList(SlotData existingItem)
	{
		// A null source gives an empty list. Targets must share the source's part, be strictly
		// lower and be unlocked, and equipped items are allowed. For example, a +7 source accepts
		// targets from +0 to +6.
		List<SlotData> list = existingItem == null ? new List<SlotData>() : Equipments(slot => slot.UniqueId != existingItem.UniqueId
			&& slot.itemData.EquipInfo.Part == existingItem.itemData.EquipInfo.Part && slot.enhanceLevel < existingItem.enhanceLevel && !slot.isLock);
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultEnhanceSuccessionTargetList(list);
	}

	/// <summary>
	/// 이월 뒤의 받는 장비 (골드로 할 때와 캐시로 할 때 같은 강화 수치): 받는 장비의 복사본에 강화 수치를 옮긴 것.
	/// </summary>
	public void GetEnhanceSuccessionPreview(SlotData existingItem, SlotData targetItem)
	{
		if (existingItem == null || targetItem == null)
		{
			return;
		}
		// The preview copies the source level onto a clone of the target, then refreshes identify
		// and power. The cash preview is a clone of the gold one, so both show the same level.
		SlotData goldItem = targetItem.Clone();
		goldItem.enhanceLevel = existingItem.enhanceLevel;
		goldItem.UpdateIdentify();
		goldItem.UpdatePower();
		SlotData cashItem = goldItem.Clone();
		if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultPreviewEnhanceSuccessionItems(goldItem, cashItem);
	}

	public void RequestEnhanceSuccessionWithGold(long existingId, long targetId)
	{
		RequestEnhanceSuccession(existingId, targetId, StaticdataConstants.GOLD);
	}

	public void RequestEnhanceSuccessionWithCash(long existingId, long targetId)
	{
		RequestEnhanceSuccession(existingId, targetId, StaticdataConstants.CASH);
	}

	// 받는 장비가 ItemUniqueId, 강화 수치를 내주는 장비가 MaterialUniqueId
	private void RequestEnhanceSuccession(long existingId, long targetId, string paymentType)
	{
		// The receiving item goes as ItemUniqueId and the source as MaterialUniqueId, which is the
		// reverse of the argument order.
		NetworkManager.Instance.RequestAuto(
			"Inventory/succeedEnhancement",
			MessageData.Data("ItemUniqueId", targetId, "MaterialUniqueId", existingId, "PaymentType", paymentType),
			(string response) =>
			{
				ItemSuccessionModel result = JsonMapper.ToObject<ItemSuccessionModel>(response);
				// Money comes first, then the changed inventory list, then resultItem, so the
				// result slot is read after every other change. The screen always gets true here.
				ApplyMoney(result.gold, result.cash);
				ApplyItems(result.inventory, null);
				SlotData slot = ApplyItem(result.resultItem);
				OnEquipmentChanged();
				if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
					SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnResultEnhanceSuccessionItem(true, slot, result.gold, result.cash);
			},
			OnEnhanceError);
	}

	#endregion

	#region 소켓 세공

	// 소켓을 새길 수 있는 부위의 장비
	public List<SlotData> GetSocketCarveItems()
	{
		// Filtered further by ItemData.IsSocketCarvingAvailable on the part.
		return Equipments(slot => ItemData.IsSocketCarvingAvailable(slot.itemData.EquipInfo.Part));
	}

	// 골드 세공의 재료: 같은 등급의, 재료로 쓸 수 있는 다른 장비
	public List<SlotData> GetSocketCarveMaterialItems(SlotData target)
	{
		if (target == null)
		{
			return new List<SlotData>();
		}
		// Same grade as the target, free, and not the target itself. A null target gives an empty
		// list.
		return Equipments(slot => slot.UniqueId != target.UniqueId && IsFreeMaterial(slot) && slot.itemData.Grade == target.itemData.Grade);
	}

	public void RequestSocketCarve(SlotData target, SlotData material)
	{
		// Gold carving uses a material item, while the cash overload passes none.
		RequestSocketCarve(target, material, StaticdataConstants.GOLD);
	}

	public void RequestSocketCarveCash(SlotData target)
	{
		RequestSocketCarve(target, null, StaticdataConstants.CASH);
	}

	private void RequestSocketCarve(SlotData target, SlotData material, string paymentType)
	{
		// A null target sends no request.
		if (target == null)
		{
			return;
		}
		MessageData data = MessageData.Data("ItemUniqueId", target.UniqueId, "PaymentType", paymentType);
		if (material != null)
		{
			data.Add("MaterialUniqueId", material.UniqueId);
		}
		NetworkManager.Instance.RequestAuto("Inventory/SocketCarving", data,
			(string response) =>
			{
				SocketCarvingResultModel result = JsonMapper.ToObject<SocketCarvingResultModel>(response);
				ApplyMoney(result.gold, result.cash);
				// Lapis is set as a character key or ticket count from the total in the result.
				SetCharacterKeyOrTicketCount(StaticdataConstants.LAPIS, result.lapis);
				// Updated and removed items are applied before resultItem, so the slot handed to
				// the screen reflects the final state.
				ApplyItems(result.updateItemList, result.removeItemList);
				SlotData slot = ApplyItem(result.resultItem);
				if (SingletonMonoBehaviour<UIEnhanceManager>.IsInit)
					SingletonMonoBehaviour<UIEnhanceManager>.Instance.UI_OnRequestSocketCarve(slot);
			},
			OnEnhanceError);
	}

	#endregion

	#region 이전 (다른 캐릭터로 옮기기) 목록

	// 옮길 수 있는 장비: 그 등급의, 장착 안 한, 잠그지 않은 것
	public List<SlotData> GetTransferEquipments(ItemData.ItemGrade grade)
	{
		// Same grade, unequipped and unlocked.
		return Equipments(slot => slot.itemData.Grade == grade && !slot.IsEquipped && !slot.isLock);
	}

	public List<SlotData> GetTransferSockets()
	{
		EnsureInventories();
		// Reads socketInventory and keeps only free SOCKET-part gems. Unlike the socket lists
		// further down, it does not check IsSocketedGem.
		return socketInventory.FindAll(slot => !slot.IsEquipped && !slot.isLock && slot.itemData.EquipInfo != null && slot.itemData.EquipInfo.Part == PartType.SOCKET);
	}

	#endregion

	#region 조합

	/// <summary>
	/// 조합 재료: 그 등급의 재료로 쓸 수 있는 장비. useTotalSlot 이 아니고 part 가 장비 부위면 그 부위만, 아니면 모든 부위
	/// (UICombineManager.GetCombineMaterialList). 인챈트 그룹은 부르는 쪽이 가른다.
	/// </summary>
	public List<SlotData> GetCombineMaterialList(CombineType type, ItemData.ItemGrade grade, bool useTotalSlot, PartType part)
	{
		// A single part applies only when useTotalSlot is false and part passes IsEnhanceable.
		// Otherwise every part of that grade is a candidate.
		bool onePart = !useTotalSlot && ItemData.IsEnhanceable(part);
		return Equipments(slot => IsFreeMaterial(slot) && slot.itemData.Grade == grade && (!onePart || slot.itemData.EquipInfo.Part == part));
	}

	// 초월/흡수 대상: 그 등급이고 강화 수치가 level 이상인 장비
	public List<SlotData> GetCombineExSuperialTargetList(ItemData.ItemGrade grade, int level)
	{
		// Equipped items can be targets, but locked ones are skipped.
		return Equipments(slot => slot.itemData.Grade == grade && slot.enhanceLevel >= level && !slot.isLock);
	}

	public List<SlotData> GetCombineExSuperialMaterialList(ItemData.ItemGrade grade, PartType part)
	{
		// PartType.NONE means any part.
		return Equipments(slot => IsFreeMaterial(slot) && slot.itemData.Grade == grade
			&& (part == PartType.NONE || slot.itemData.EquipInfo.Part == part));
	}

	// 익스 인챈트 반지의 재료: 인챈트 그룹의 반지
	public List<SlotData> GetExEnchantRingMaterialList()
	{
		// Only free rings in the ENCHANT equipment group.
		return Equipments(slot => IsFreeMaterial(slot) && slot.itemData.EquipInfo.Part == PartType.FINGER
			&& slot.itemData.EquipInfo.Group == ItemData.Equip.EquipmentGroup.ENCHANT);
	}

	// 흡수 재료 보석: 강화가 level 이상인, 장착 안 한 보석 (오팔 제외)
	public List<SlotData> GetCombineSocketList(int level)
	{
		EnsureInventories();
		// Gems at or above level that are free and not set in any item, excluding opals, which
		// GetCombineOpalList returns instead.
		return socketInventory.FindAll(slot => IsFreeMaterial(slot) && !IsSocketedGem(slot.UniqueId) && slot.enhanceLevel >= level
			&& slot.itemData.EquipInfo != null && slot.itemData.EquipInfo.Part == PartType.SOCKET
			&& slot.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.SOCKET_OPAL);
	}

	public List<SlotData> GetCombineOpalList(int level)
	{
		EnsureInventories();
		return socketInventory.FindAll(slot => IsFreeMaterial(slot) && !IsSocketedGem(slot.UniqueId) && slot.enhanceLevel >= level
			&& slot.itemData.EquipInfo != null && slot.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL);
	}

	/// <summary>
	/// 조합 한 번의 골드: 재료 하나의 값 (가격표 첫 줄의 CONSUME × 등급 계수 COMBINE_ITEMGRADE_GOLDLIST) × 재료 수.
	/// 부위를 고르는 조합은 두 배. 서버도 이 값을 받는다.
	/// </summary>
	public int GetCombinationGoldCost(ItemData.ItemGrade grade, int slotCount, CombineType type)
	{
		// unit stays 0 when the price table, its first level row or a CONSUME entry is missing,
		// and then the whole cost is 0.
		ItemPriceTableData table = SingletonMonoBehaviour<StaticDataManager>.Instance.ItemPriceTable;
		int unit = 0;
		if (table != null && table.ItemLevelPriceList != null && table.ItemLevelPriceList.Count > 0 && table.ItemLevelPriceList[0].CategoryPriceList != null)
		{
			ItemPriceTableData.ItemPriceTable.PriceTable price = table.ItemLevelPriceList[0].CategoryPriceList.Find(p => p.PriceCategory == ItemData.PriceCategoryType.CONSUME);
			unit = price == null ? 0 : price.Price;
		}
		int[] factors = Constants.COMBINE_ITEMGRADE_GOLDLIST;
		// The grade's enum value indexes the factor table and is clamped to its ends: a grade past
		// the last entry uses the last factor.
		int factor = factors[Math.Max(0, Math.Min((int)grade, factors.Length - 1))];
		// For example, a CONSUME price of 100, a factor of 5 and 4 slots give 2000 gold, and
		// CHOOSE_PART doubles that to 4000.
		int gold = unit * factor * slotCount;
		return type == CombineType.CHOOSE_PART ? gold * 2 : gold;
	}

	// 부위를 고르는 조합만 라피스를 재료 수만큼 쓴다
	public int GetCombinationLapisCost(int slotCount, CombineType type)
	{
		// For example, a CHOOSE_PART combine with 8 slots needs 8 lapis, and every other type
		// needs none.
		return type == CombineType.CHOOSE_PART ? slotCount : 0;
	}

	// 한 번의 조합에 드는 재료 수 (UICombineManager 의 칸 수와 같은 규칙)
	private static int CombineSlotCount(CombineType type, ItemData.ItemGrade grade, int part)
	{
		if (type == CombineType.CHOOSE_PART)
		{
			// partType arrives as an int and is cast back to PartType.
			PartType p = (PartType)part;
			// Weapon, ear, neck and finger parts need 8 materials, and every other chosen part
			// needs 4.
			return p == PartType.WEAPON || p == PartType.EAR || p == PartType.NECK || p == PartType.FINGER ? 8 : 4;
		}
		if (type == CombineType.CHANGE_PART)
		{
			// CHANGE_PART needs 4 for Middle and High grades and 6 for every other grade.
			return grade == ItemData.ItemGrade.Middle || grade == ItemData.ItemGrade.High ? 4 : 6;
		}
		switch (grade)
		{
			case ItemData.ItemGrade.Low: return 6;
			case ItemData.ItemGrade.Middle: return 4;
			case ItemData.ItemGrade.High: return 6;
			case ItemData.ItemGrade.Rare: return 8;
			// Legendary needs 12 only for UPGRADE and 8 for other types. Grades not listed fall to
			// 12.
			case ItemData.ItemGrade.Legendary: return type == CombineType.UPGRADE ? 12 : 8;
			default: return 12;
		}
	}

	/// <summary>
	/// 조합 요청 (isAll 이면 재료를 한 번 분량씩 나눠 여러 번). 결과는 ItemCombineModel.
	/// </summary>
	public void RequestCombine(CombineType type, List<long> itemIdList, int partType, ItemData.ItemGrade grade, bool isAll)
	{
		// 한 번의 조합은 화면의 칸 수: 아이템 없는 칸 (UICombineManager 가 빈 SlotData 로 채운 것) 은 캐시로 채운 칸이다
		int slotCount = isAll ? CombineSlotCount(type, grade, partType)
			: Math.Max(itemIdList.Count, SingletonMonoBehaviour<UICombineManager>.IsInit ? SingletonMonoBehaviour<UICombineManager>.Instance.selectedCombineItemList.Count : 0);
		// isAll picks the CombineAll route, and the same message shape goes to both.
		NetworkManager.Instance.RequestAuto(
			isAll ? "Inventory/CombineAll" : "Inventory/Combine",
			MessageData.Data("ItemIdList", itemIdList, "CombineType", type.ToString(), "PartType", partType, "Grade", grade.ToString(), "SlotCount", slotCount),
			(string response) =>
			{
				ItemCombineModel result = JsonMapper.ToObject<ItemCombineModel>(response);
				ApplyMoney(result.gold, result.cash);
				// Removals are applied before updates, so made holds only the slots that still
				// exist afterwards, which are then shown as the combine result.
				List<SlotData> made = ApplyItems(result.updateItemList, result.removeItemList);
				if (SingletonMonoBehaviour<UICombineManager>.IsInit)
					SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnResultCombine(made);
			},
			OnCombineError);
	}

	public void RequestUpgradeItem(long uniqueId, List<long> materialIdList, InventoryController.UpgradeType upgradeType)
	{
		// The upgrade type is sent by enum name.
		RequestItemUpgrade("Inventory/Upgrade", MessageData.Data("ItemUniqueId", uniqueId, "MaterialIdList", materialIdList, "UpgradeType", upgradeType.ToString()));
	}

	public void RequestExUpgrade(long uniqueId, List<long> materialIdList, ItemData.ItemGrade grade)
	{
		RequestItemUpgrade("Inventory/Ex/Upgrade", MessageData.Data("ItemUniqueId", uniqueId, "MaterialIdList", materialIdList, "Grade", grade.ToString()));
	}

	public void RequestExPromote(long uniqueId, List<long> materialIdList, int exLevel)
	{
		RequestItemUpgrade("Inventory/Ex/Promote", MessageData.Data("ItemUniqueId", uniqueId, "MaterialIdList", materialIdList, "ExLevel", exLevel));
	}

	public void RequestExAbsorb(long uniqueId, long materialId, long materialId2)
	{
		// Absorb sends exactly the two material ids as MaterialIdList.
		RequestItemUpgrade("Inventory/Ex/Absorb", MessageData.Data("ItemUniqueId", uniqueId, "MaterialIdList", new List<long> { materialId, materialId2 }));
	}

	/// <summary>
	/// 승급/초월/흡수: 결과는 ItemUpgradeModel (만들어진 아이템, 바뀐 아이템, 지운 아이템).
	/// </summary>
	private void RequestItemUpgrade(string route, MessageData data)
	{
		NetworkManager.Instance.RequestAuto(route, data,
			(string response) =>
			{
				ItemUpgradeModel result = JsonMapper.ToObject<ItemUpgradeModel>(response);
				ApplyMoney(result.gold, result.cash);
				// Deleted items arrive as models and only their ids are used. A missing list
				// becomes empty.
				List<long> deleted = result.deleteItemList == null ? new List<long>() : result.deleteItemList.ConvertAll(model => model.id);
				ApplyItems(result.updateItemList, deleted);
				// The result item is applied after the other changes. The combine screen is
				// skipped only when resultItem was null.
				SlotData slot = ApplyItem(result.resultItem);
				OnEquipmentChanged();
				if (SingletonMonoBehaviour<UICombineManager>.IsInit && slot != null)
					SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnResultCombine(new List<SlotData> { slot });
			},
			OnCombineError);
	}

	#endregion

	#region 보석

	public int GetSocketCount()
	{
		// Open gem slot count, replaced by RequestOpenSocket with the server's value.
		return socketCount;
	}

	// 보석 화면: 캐릭터의 보석 칸에 장착된 보석들과 칸이 열리는 조건
	public void GetSocketList()
	{
		if (!SingletonMonoBehaviour<UISocketManager>.IsInit)
		{
			return;
		}
		// The equipped gem list is sent first, then the screen is told to refresh its slot list.
		SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultEquipmentList(GetEquippedSocketList());
		SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultSocketList();
	}

	// 새로 들어온 보석들 (읽으면 새 표시가 지워진다)
	public List<long> GetNewSocketList()
	{
		EnsureInventories();
		// The new ids are collected first, and each one is then cleared from the new set.
		List<long> result = socketInventory.GetNewItemIds();
		foreach (long id in result)
		{
			socketInventory.RemoveNewItem(id);
		}
		return result;
	}

	// 같은 보석, 같은 강화 단계인 다른 보석 수 (한꺼번에 강화할 수 있는 수)
	public int GetSocketEnhanceAllCount(string itemId, int enhanceLevel, long uniqueId)
	{
		// Counts the same materials that GetSocketMaterials returns, with the given gem excluded.
		return GetSocketMaterials(itemId, enhanceLevel, uniqueId).Count;
	}

	private List<SlotData> GetSocketMaterials(string itemId, int enhanceLevel, long exceptId)
	{
		EnsureInventories();
		// Needs the same item id, the exact same enhance level, and free gems not set in any item.
		return socketInventory.FindAll(slot => slot.UniqueId != exceptId && slot.itemData.Id == itemId && slot.enhanceLevel == enhanceLevel
			&& IsFreeMaterial(slot) && !IsSocketedGem(slot.UniqueId));
	}

	// 보석 강화의 재료 보석 (같은 보석, 같은 강화 단계) 하나, 없으면 null
	public void GetSocketEnhanceMaterialItemList(long uniqueId, int enhanceLevel)
	{
		SlotData target = GetSocket(uniqueId);
		// Uses the enhanceLevel argument rather than the target's own level. An unknown gem sends
		// null.
		List<SlotData> materials = target == null ? new List<SlotData>() : GetSocketMaterials(target.itemData.Id, enhanceLevel, uniqueId);
		if (SingletonMonoBehaviour<UISocketManager>.IsInit)
			SingletonMonoBehaviour<UISocketManager>.Instance.UI_OnResultSocketEnhanceMaterials(materials.Count > 0 ? materials[0] : null);
	}

	// 보석 공예의 재료: 그 종류의 다른 보석 (보석 화면에서 고른 것이 아닌) 하나, 없으면 null
	public void GetGemcraftingMaterialItemList(ItemData.Equip.CategoryType socketType)
	{
		EnsureInventories();
		// The gem selected on the socket screen is excluded. With no screen open, no gem is
		// excluded.
		SlotData target = SingletonMonoBehaviour<UISocketManager>.IsInit ? SingletonMonoBehaviour<UISocketManager>.Instance.selectItemInfo.slotData : null;
		List<SlotData> materials = socketInventory.FindAll(slot => slot.itemData.EquipInfo != null && slot.itemData.EquipInfo.Category == socketType
			&& IsFreeMaterial(slot) && !IsSocketedGem(slot.UniqueId) && (target == null || slot.UniqueId != target.UniqueId));
		if (SingletonMonoBehaviour<UISocketManager>.IsInit)
			SingletonMonoBehaviour<UISocketManager>.Instance.UI_OnResultGemcraftingMaterials(materials.Count > 0 ? materials[0] : null);
	}

	// 보석 칸 하나 더 열기 (캐시): 결과는 OpenSocketModel {쓴 캐시, 열린 칸 수}
	public void RequestOpenSocket()
	{
		NetworkManager.Instance.RequestAuto(
			"Inventory/Socket/AddCount",
			MessageData.Data(),
			(string response) =>
			{
				OpenSocketModel result = JsonMapper.ToObject<OpenSocketModel>(response);
				// socketCount takes the server's count of open slots, and cash is reduced by the
				// result's cash.
				socketCount = result.socketInvenCount;
				if (SingletonMonoBehaviour<AccountManager>.IsInit)
					SingletonMonoBehaviour<AccountManager>.Instance.Cash -= result.cash;
				if (SingletonMonoBehaviour<UISocketManager>.IsInit)
					SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultOpenSocket(UISocketManager.ErrorType.Succeess);
			},
			(GeneralErrorModel error) =>
			{
				// Returns false when the socket screen is closed, leaving the error unhandled
				// here.
				if (!SingletonMonoBehaviour<UISocketManager>.IsInit) return false;
				// 캐시가 모자라면 보석 화면이 상점으로 안내한다
				if (SocketErrorOf(ErrorCodeOf(error)) == UISocketManager.ErrorType.NotEnoughCash)
					SingletonMonoBehaviour<UISocketManager>.Instance.UI_SocketOpenError(UISocketManager.ErrorType.NotEnoughCash);
				else
					SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultOpenSocket(SocketErrorOf(ErrorCodeOf(error)));
				return true;
			});
	}

	public void EnhanceSocketWithGold(long uniqueId, long materialId, int count)
	{
		// Count is sent with the material so the server can enhance several steps in one request.
		RequestSocketUpgrade("Inventory/Socket/Enhance", MessageData.Data("ItemUniqueId", uniqueId, "MaterialUniqueId", materialId, "Count", count, "PaymentType", StaticdataConstants.GOLD), false);
	}

	public void EnhanceSocketWithCash(long uniqueId, long materialId, int count)
	{
		RequestSocketUpgrade("Inventory/Socket/Enhance", MessageData.Data("ItemUniqueId", uniqueId, "MaterialUniqueId", materialId, "Count", count, "PaymentType", StaticdataConstants.CASH), false);
	}

	// 장비에 흡수된 오팔 강화
	public void ReauestExEnhanceAbsorbedSocket(long uniqueId)
	{
		RequestSocketUpgrade("Inventory/EnhanceAbsorbedSocket", MessageData.Data("ItemUniqueId", uniqueId), false);
	}

	public void Gemcrafting(long uniqueId, long materialId)
	{
		// The true flag routes the result to the gemcrafting handler instead of the enhance
		// handler.
		RequestSocketUpgrade("Inventory/GemCrafting", MessageData.Data("ItemUniqueId", uniqueId, "MaterialUniqueId", materialId), true);
	}

	/// <summary>
	/// 보석 강화/공예: 결과는 SocketUpgradeModel (성공 횟수, 바뀐 아이템들 — 개수 0 은 쓴 재료, 골드/캐시 합계).
	/// </summary>
	private void RequestSocketUpgrade(string route, MessageData data, bool isGemcrafting)
	{
		// The target id is read back from the message before sending, so the success handler can
		// find the slot after the items are applied.
		long uniqueId = Convert.ToInt64(data.Get("ItemUniqueId"));
		NetworkManager.Instance.RequestAuto(route, data,
			(string response) =>
			{
				SocketUpgradeModel result = JsonMapper.ToObject<SocketUpgradeModel>(response);
				ApplyMoney(result.gold, result.cash);
				// Items are applied first, and the target slot is then looked up by id. If it no
				// longer exists, the screen is not told.
				ApplyItems(result.resultItemList, null);
				AbstractInventoryController inven = InventoryOf(uniqueId);
				SlotData slot = inven == null ? null : inven.GetSlotData(uniqueId);
				OnEquipmentChanged();
				if (!SingletonMonoBehaviour<UISocketManager>.IsInit || slot == null) return;
				if (isGemcrafting)
					SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultGemcrafting(result.success, slot, result.successCount);
				else
					SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultEnhance(result.success, slot, result.successCount);
			},
			(GeneralErrorModel error) =>
			{
				if (!SingletonMonoBehaviour<UISocketManager>.IsInit) return false;
				// 요청 때 먼저 열린 결과 창을 닫는다
				SingletonMonoBehaviour<UISocketManager>.Instance.UI_EnhanceError(SocketErrorOf(ErrorCodeOf(error)));
				// The popup text key is "UI.Socket.Error." plus the error type's enum name.
				SingletonMonoBehaviour<UISocketManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Socket.Error." + SocketErrorOf(ErrorCodeOf(error))));
				return true;
			});
	}

	// 보석을 장비의 세공된 소켓에 박는다
	public void RequestEquipGemSocket(long itemId, long gemId)
	{
		NetworkManager.Instance.RequestAuto(
			"Inventory/EquipGemSocket",
			MessageData.Data("ItemUniqueId", itemId, "GemUniqueId", gemId),
			(string response) =>
			{
				EquipGemSocketResultModel result = JsonMapper.ToObject<EquipGemSocketResultModel>(response);
				// Changed gems are applied first, then the item that now holds the gem.
				ApplyItems(result.socketItemList, null);
				ApplyItem(result.resultItem);
				OnEquipmentChanged();
				if (SingletonMonoBehaviour<UISocketManager>.IsInit)
					SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultCarvedItemEquip(UISocketManager.ErrorType.Succeess);
			},
			(GeneralErrorModel error) =>
			{
				if (!SingletonMonoBehaviour<UISocketManager>.IsInit) return false;
				SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultCarvedItemEquip(SocketErrorOf(ErrorCodeOf(error)));
				return true;
			});
	}

	// 장비의 소켓에서 보석을 뺀다 (골드)
	public void RequestUnequipGemSocket(long itemId)
	{
		NetworkManager.Instance.RequestAuto(
			"Inventory/UnequipGemSocket",
			MessageData.Data("ItemUniqueId", itemId),
			(string response) =>
			{
				UnequipGemSocketResultModel result = JsonMapper.ToObject<UnequipGemSocketResultModel>(response);
				// Only gold is taken from this result, and cash is left as it is.
				if (SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
					SingletonMonoBehaviour<PlayerManager>.Instance.gold = result.gold;
				// Changed gems are applied first, then the removed gem, then the item it came out
				// of.
				ApplyItems(result.socketItemList, null);
				ApplyItem(result.socketItem);
				ApplyItem(result.resultItem);
				OnEquipmentChanged();
				if (SingletonMonoBehaviour<UISocketManager>.IsInit)
					SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultCarvedItemUnequip(UISocketManager.ErrorType.Succeess);
			},
			(GeneralErrorModel error) =>
			{
				if (!SingletonMonoBehaviour<UISocketManager>.IsInit) return false;
				SingletonMonoBehaviour<UISocketManager>.Instance.UI_ResultCarvedItemUnequip(SocketErrorOf(ErrorCodeOf(error)));
				return true;
			});
	}

	#endregion
}
