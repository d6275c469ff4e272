/*
 * Provides the manager's pet side. Local queries filter the pet inventory and hand the lists to
 * the pet UI. Server requests all go through RequestPet, which parses the PetResponseModel and
 * applies removals, changed pets, slot size and gained item. It then re-sorts and raises the
 * change events, and only after that runs the per-request callback. Because of this order,
 * callbacks read the already-updated inventory through GetPet and PetOf. UI calls happen only when
 * UIPetManager is initialised. Errors go to OnPetError unless a caller supplies its own handler,
 * as both combine requests do.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using PetEquipType = Lobby.Inventory.PetInventoryController.PetEquipType;

/// <summary>
/// InventoryManager 의 펫 작업: 목록, 훈련, 강화, 조합, 소환, 부활, 칸 열기. 결과는 PetResponseModel
/// (바뀐 펫 PetList, 없어진 펫 RemovedPetList, 쓴 재화와 재료의 새 합계 RequiredItems).
/// </summary>
public partial class InventoryManager
{
	public SlotData GetPet(long uniqueId)
	{
		EnsureInventories();
		return petInventory.GetSlotData(uniqueId);
	}

	public int GetPetCount()
	{
		EnsureInventories();
		return petInventory.ItemCount;
	}

	public void GetPetList()
	{
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetList(GetAllPetList());
	}

	// 조합 재료로 쓸 수 있는 펫 (장착 안 한, 잠그지 않은)
	public void GetCombinePetList()
	{
		// Special-type pets are excluded along with equipped and locked ones.
		List<SlotData> list = GetAllPetList().FindAll(pet => !pet.IsEquipped && !pet.IsPetSpecialType() && !pet.isLock);
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetList(list);
	}

	/// <summary>
	/// Looks up the enhancement row by the grade's enum name; for example, grade ExSuperior looks
	/// up the key "ExSuperior". Returns null when the table has no such key, and callers treat null
	/// as not enhanceable.
	/// </summary>
	private EnhancementData PetEnhancement(SlotData pet)
	{
		string grade = pet.itemData.Grade.ToString();
		StaticDatabase<EnhancementData> table = SingletonMonoBehaviour<StaticDataManager>.Instance.petEnhancementData;
		return table.ContainKey(grade) ? table[grade] : null;
	}

	// 강화 한계 전의 펫
	public void GetEnhancablePetList()
	{
		List<SlotData> list = GetAllPetList().FindAll(pet =>
		{
			EnhancementData data = PetEnhancement(pet);
			// Pets whose grade has no enhancement row are left out, as are pets already at the
			// limit.
			return data != null && pet.enhanceLevel < data.enhancementLimit;
		});
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultEnhancablePetList(list);
	}

	// 15 강화부터의 초월 강화 (라피스) 가 아직 남았는지
	public bool CanUltraPetEnhance(long uniqueId)
	{
		SlotData pet = GetPet(uniqueId);
		// Always false below level 15. With a limit of 20, level 15 returns true and level 20
		// returns false.
		if (pet == null || pet.enhanceLevel < 15)
		{
			return false;
		}
		EnhancementData data = PetEnhancement(pet);
		return data != null && pet.enhanceLevel < data.enhancementLimit;
	}

	// 익스 슈페리어 펫 강화의 재료: 다른 익스 슈페리어 펫 (장착 안 한, 잠그지 않은)
	public void GetExSuperiorPetMaterialList(SlotData target)
	{
		// A null target makes the predicate false for every pet, so the UI gets an empty list. The
		// target itself is excluded by unique id.
		List<SlotData> list = GetAllPetList().FindAll(pet => target != null && pet.UniqueId != target.UniqueId
			&& pet.itemData.Grade == ItemData.ItemGrade.ExSuperior && !pet.IsEquipped && !pet.IsPetSpecialType() && !pet.isLock);
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetMaterialItemList(list);
	}

	// 같은 등급 장비로 한꺼번에 훈련할 재료
	public void GetPetTraningListByGrade(ItemData.ItemGrade grade)
	{
		// Only the grade filter is applied here; whether a slot counts as free material is left to
		// IsFreeMaterial.
		List<SlotData> list = Equipments(slot => IsFreeMaterial(slot) && slot.itemData.Grade == grade);
		if (SingletonMonoBehaviour<UIPetManager>.IsInit)
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetrainingSameEquipmentList(list);
	}

	/// <summary>
	/// 펫 요청을 보내고 결과를 적용한다: 바뀐 펫은 고치고, 없어진 펫은 지우고, 재화/재료 합계는 그대로 둔다.
	/// </summary>
	private void RequestPet(string route, MessageData data, Action<PetResponseModel> onResult, NetworkManager.OnError onError = null)
	{
		NetworkManager.Instance.RequestAuto(route, data,
			(string response) =>
			{
				PetResponseModel result = JsonMapper.ToObject<PetResponseModel>(response);
				EnsureInventories();
				// Deleted pets are dropped first. Changed pets are then applied with markNew true,
				// so a pet not yet in the inventory, such as a summoned one, is flagged as new.
				if (result.RemovedPetList != null)
				{
					foreach (long id in result.RemovedPetList)
					{
						petInventory.DeleteItem(id, false);
					}
				}
				if (result.PetList != null)
				{
					foreach (InventoryModel model in result.PetList)
					{
						ApplyModel(petInventory, model, true);
					}
				}
				// A size of zero or less is treated as no change, so the current slot count is
				// kept.
				if (result.PetSlotSize > 0)
				{
					petInventory.Size = result.PetSlotSize;
				}
				result.UpdateRequiredItems();
				// A gained item with an empty id is ignored. Otherwise it goes through the general
				// UpdateInventory path, so it lands in whatever tab its static data names.
				if (result.GainItem != null && !string.IsNullOrEmpty(result.GainItem.itemId))
				{
					UpdateInventory(new List<InventoryModel> { result.GainItem });
				}
				// Sorting and notifications come before onResult, so the UI callback sees the
				// final state and order.
				petInventory.SortInventory();
				OnEquipmentChanged();
				NotifyInventoriesUpdated(result.PetList);
				onResult(result);
			},
			onError ?? OnPetError);
	}

	// 조합 실패: 펫 화면이 오류 코드로 안내를 고른다
	private bool OnPetCombineError(GeneralErrorModel error)
	{
		// Returns false without showing anything when the pet UI is not up; true means the UI
		// received the error.
		if (!SingletonMonoBehaviour<UIPetManager>.IsInit)
		{
			return false;
		}
		// A null error still reaches the UI, with an empty message.
		SingletonMonoBehaviour<UIPetManager>.Instance.OnCombineError(ErrorCodeOf(error), error == null ? string.Empty : error.Message);
		return true;
	}

	private SlotData PetOf(PetResponseModel result, long uniqueId)
	{
		SlotData pet = GetPet(uniqueId);
		// Falls back to the first pet in the reply when the requested id is no longer in the
		// inventory after the reply was applied.
		if (pet == null && result.PetList != null && result.PetList.Count > 0)
		{
			pet = GetPet(result.PetList[0].id);
		}
		return pet;
	}

	/// <summary>
	/// 펫 훈련: 골드로 (equipmentId 0) 또는 장비 하나를 먹여서.
	/// </summary>
	public void PetTraining(long petId, long equipmentId, PetInventoryController.PetTrainingType type)
	{
		List<long> ingredients = new List<long>();
		// Gold training, or ITEM with an id of 0, sends an empty ingredient list.
		if (type == PetInventoryController.PetTrainingType.ITEM && equipmentId > 0)
		{
			ingredients.Add(equipmentId);
		}
		RequestPet("Pet/LevelUp", MessageData.Data("BasePetId", petId, "IngredientIdList", ingredients), result => OnPetTraining(result, petId));
	}

	// 같은 등급 장비 여러 개로 한꺼번에 훈련
	public void PetTraining(long petId, List<SlotData> targets)
	{
		// A null target list is sent as an empty ingredient list.
		List<long> ingredients = targets == null ? new List<long>() : targets.ConvertAll(slot => slot.UniqueId);
		RequestPet("Pet/LevelUpList", MessageData.Data("BasePetId", petId, "IngredientIdList", ingredients), result => OnPetTraining(result, petId));
	}

	private void OnPetTraining(PetResponseModel result, long petId)
	{
		SlotData pet = PetOf(result, petId);
		if (SingletonMonoBehaviour<UIPetManager>.IsInit && pet != null)
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetTraining(pet);
	}

	public void EnhancePet(long petId, List<long> materialIdList, PetInventoryController.PetEnhancePaymentType paymentType)
	{
		// A null material list is sent as empty, and the payment type is sent as its enum name.
		RequestPet("Pet/Enhance",
			MessageData.Data("BasePetId", petId, "IngredientIdList", materialIdList ?? new List<long>(), "PaymentType", paymentType.ToString()),
			result =>
			{
				SlotData pet = PetOf(result, petId);
				if (SingletonMonoBehaviour<UIPetManager>.IsInit && pet != null)
					SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetEnhance(result.Success, pet);
			});
	}

	public void RequestCombinePet(long petId, long materialId)
	{
		SlotData basePet = GetPet(petId);
		// The base pet is cloned before the request because the reply handler updates or deletes
		// it. The clone is the before-state shown in both the success and the failure result.
		SlotData oldPet = basePet == null ? null : basePet.Clone();
		RequestPet("Pet/Combine", MessageData.Data("BasePetId", petId, "IngredientPetId", materialId),
			result =>
			{
				if (!SingletonMonoBehaviour<UIPetManager>.IsInit)
					return;
				if (result.Success)
				{
					// Prefers the pet named by NewPetId, then the base pet, then the first
					// returned pet.
					SlotData newPet = GetPet(result.NewPetId) ?? PetOf(result, petId);
					SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetCombineSuccess(oldPet, newPet);
				}
				else
				{
					InventoryModel gain = result.GainItem;
					SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetCombineFail(oldPet,
						gain == null ? null : gain.itemId, gain == null ? 0 : Math.Max(gain.gainCount, 1));
				}
			}, OnPetCombineError);
	}

	// 그 펫과 같은 등급의 조합할 수 있는 펫 모두
	public void RequestCombineAllPet(long petId)
	{
		SlotData basePet = GetPet(petId);
		// An unknown base pet falls back to grade Low in the request.
		ItemData.ItemGrade grade = basePet == null ? ItemData.ItemGrade.Low : basePet.itemData.Grade;
		RequestPet("Pet/CombineAll", MessageData.Data("BasePetId", petId, "Grade", grade.ToString()),
			result =>
			{
				if (!SingletonMonoBehaviour<UIPetManager>.IsInit)
					return;
				InventoryModel gain = result.GainItem;
				// Changed and removed pet counts are each 0 when their list is null.
				SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetCombineAll(
					result.PetList == null ? 0 : result.PetList.Count,
					result.SpentGold, result.AcquiredGold,
					gain == null ? null : gain.itemId, gain == null ? 0 : gain.gainCount,
					result.RemovedPetList == null ? 0 : result.RemovedPetList.Count);
			}, OnPetCombineError);
	}

	// 펫 소환 화면의 소환 종류 -> 소환 상자
	private static string SummonBoxOf(UIPetManager.PopupType popupType)
	{
		// Any other popup type yields an empty box id, which is still sent in the request.
		switch (popupType)
		{
			case UIPetManager.PopupType.Summon_Gold: return "PetSummonBox_Low";
			case UIPetManager.PopupType.Summon_Cash: return "PetSummonBox_Middle";
			case UIPetManager.PopupType.Summon_Rare: return "PetSummonBox_Rare";
			case UIPetManager.PopupType.Summon_Legendary: return "PetSummonBox_Legendary";
			case UIPetManager.PopupType.Summon_Superior: return "PetSummonBox_Superior";
			case UIPetManager.PopupType.Summon_Superior_Attack: return "PetSummonBox_Superior_Attack";
			case UIPetManager.PopupType.Summon_Superior_Ability: return "PetSummonBox_Superior_Ability";
			case UIPetManager.PopupType.Summon_Superior_Defense: return "PetSummonBox_Superior_Defense";
			default: return string.Empty;
		}
	}

	public void RequestSummonPet(UIPetManager.PopupType popupType, bool useTicket, int count)
	{
		string boxId = SummonBoxOf(popupType);
		RequestPet("Pet/Summon", MessageData.Data("BoxId", boxId, "Count", count, "UseTicket", useTicket),
			result =>
			{
				// Only pets found in the inventory after the reply was applied are passed on; ids
				// that cannot be found are skipped.
				List<SlotData> pets = new List<SlotData>();
				if (result.PetList != null)
				{
					foreach (InventoryModel model in result.PetList)
					{
						SlotData pet = GetPet(model.id);
						if (pet != null) pets.Add(pet);
					}
				}
				if (SingletonMonoBehaviour<UIPetManager>.IsInit)
					SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetSummons(pets, boxId);
			});
	}

	public void RequestRebornPet(long petId)
	{
		// Cash revive. The Mao variant differs only in its payment type and the stat name it
		// sends.
		RequestPet("Pet/Reborn", MessageData.Data("BasePetId", petId, "PaymentType", StaticdataConstants.CASH),
			result => OnPetReborn(result, petId));
	}

	// 마오 코인 부활: 고른 능력치로 다시 태어난다
	public void RequestMaoRebornPet(SlotData pet, string statusName)
	{
		// A null pet sends nothing.
		if (pet == null)
		{
			return;
		}
		RequestPet("Pet/Reborn", MessageData.Data("BasePetId", pet.UniqueId, "PaymentType", StaticdataConstants.MAO_COIN, "StatusName", statusName),
			result =>
			{
				// The Mao coin count from the reply is written into the account ticket inventory,
				// which also raises the account key event, before the revive result is shown.
				SetAccountTicketCount(StaticdataConstants.MAO_COIN, result.MaoCoin);
				OnPetReborn(result, pet.UniqueId);
			});
	}

	private void OnPetReborn(PetResponseModel result, long petId)
	{
		SlotData pet = PetOf(result, petId);
		if (SingletonMonoBehaviour<UIPetManager>.IsInit && pet != null)
			SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultPetRevive(pet);
	}

	// 펫 칸 열기 (캐시)
	public void PetOpenSlot()
	{
		// The request carries no fields; the new slot size arrives through RequestPet's
		// PetSlotSize handling.
		RequestPet("Pet/OpenSlot", MessageData.Data(),
			result =>
			{
				if (SingletonMonoBehaviour<UIPetManager>.IsInit)
					SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultOpenSlot();
			});
	}
}
