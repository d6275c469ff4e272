/*
 * Forwards the manager's meteor operations to the account-wide meteor inventory controller,
 * reached through a property that first makes sure the tab inventories exist. Most methods pass
 * their arguments straight through. Selling by grade is the exception: it filters the inventory
 * locally and sends every matching unique id in one sell call.
 */
using System.Collections.Generic;
using Lobby.Inventory;
using StaticData;

/// <summary>
/// InventoryManager 의 메테오 작업: 계정의 메테오 인벤토리 (MeteorInventoryController) 에 맡긴다.
/// </summary>
public partial class InventoryManager
{
	/// <summary>
	/// Goes through EnsureInventories so meteorInventory is never read before the tab inventories
	/// are built. Every meteor method here uses this property rather than the field.
	/// </summary>
	private MeteorInventoryController Meteors
	{
		get
		{
			EnsureInventories();
			return meteorInventory;
		}
	}

	// 메테오 세트의 slotIndex 칸 (0 이면 세트에서 뺀다) 에 장착
	public void EquipMeteor(long uniqueId, int slotIndex)
	{
		Meteors.Equip(uniqueId, slotIndex);
	}

	public void ChangeLockMeteor(SlotData meteor, bool isLock)
	{
		Meteors.Lock(meteor, isLock);
	}

	public void ClearNewMeteorList()
	{
		Meteors.ClearNewItemList();
	}

	public void EnhanceMeteor(SlotData target, SlotData material, bool isEnhanceAll)
	{
		Meteors.Enhance(target, material, isEnhanceAll);
	}

	public void GetExpectedMeteorEnhanceResult(SlotData target, SlotData material, bool all, ref int level, ref int exp)
	{
		Meteors.GetExpectedEnhanceResult(target, material, all, ref level, ref exp);
	}

	public void CombineMeteor(SlotData target, SlotData material)
	{
		Meteors.Combine(target, material);
	}

	public void EvolutionMeteor(SlotData target, SlotData material)
	{
		Meteors.Evolution(target, material);
	}

	public void IdentifyMeteorWithCash(long uniqueId)
	{
		// The two identify methods differ only in the payment constant they pass: cash here, the
		// key item constant below.
		Meteors.IdentifyMeteor(uniqueId, StaticdataConstants.CASH);
	}

	public void IdentifyMeteorWithTicket(long uniqueId)
	{
		Meteors.IdentifyMeteor(uniqueId, StaticdataConstants.KEY_ITEM);
	}

	public void SellMeteor(long uniqueId)
	{
		// Sell takes a list, so a single id is wrapped in a one-element list.
		Meteors.Sell(new List<long> { uniqueId });
	}

	// 그 메테오와 같은 등급, 같은 종류의 (장착 안 한, 잠그지 않은) 메테오를 모두 판다
	public void SellMeteorByGrade(SlotData meteor)
	{
		if (meteor == null || meteor.itemData == null)
		{
			return;
		}
		// A slot whose EquipInfo is null never matches. The given meteor itself is included if it
		// is unequipped and unlocked.
		List<SlotData> targets = Meteors.FindAll(slot => slot.itemData.Grade == meteor.itemData.Grade && !slot.IsEquipped && !slot.isLock
			&& slot.itemData.EquipInfo != null && meteor.itemData.EquipInfo != null && slot.itemData.EquipInfo.Category == meteor.itemData.EquipInfo.Category);
		// When nothing matches, the method returns without sending an empty sell list.
		if (targets.Count == 0)
		{
			return;
		}
		Meteors.Sell(targets.ConvertAll(slot => slot.UniqueId));
	}
}
