using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;

namespace Lobby.Inventory
{
	/// <summary>
	/// 계정의 펫들. 펫 하나가 여러 모드에 장착될 수 있어 장착 종류는 비트 집합이다 (InventoryModel.petEquipType).
	/// </summary>
	public class PetInventoryController : AbstractInventoryController
	{
		[Flags]
		public enum PetEquipType
		{
			NORMAL          = 1 << 0,
			ARENA           = 1 << 1,
			GUILDWAR        = 1 << 2,
			GUILDWAR_ATTACK = 1 << 3,
			TOWER_TRIAL     = 1 << 4,
			WORLDRAID       = 1 << 5,
			TEAMARENA       = 1 << 6,
		}

		// 펫 강화 재료를 무엇으로 치르는지
		public enum PetEnhancePaymentType
		{
			GOLD,
			CASH,
			LAPIS,
		}

		// 펫 훈련: 골드로, 또는 장비를 먹여서
		public enum PetTrainingType
		{
			GOLD,
			ITEM,
		}

		// 잠금이 바뀐 펫 (고유 id, 잠금 여부)
		public event Action<long, bool> petLockUpdated;

		public PetInventoryController() : base(ItemData.InventoryTabType.PET_TAB)
		{
		}

		/// <summary>
		/// 장착 종류가 있는 펫은 그 종류별로 이 캐릭터의 것인지 본다.
		/// </summary>
		public SlotData GetPet(PetEquipType type, string characterId)
		{
			foreach (SlotData pet in inven.Values)
			{
				if (pet.IsPetType(type) && (characterId == null || pet.MeteorEquippedCharacterId == null || pet.MeteorEquippedCharacterId == characterId))
				{
					return pet;
				}
			}
			return null;
		}

		public void Lock(SlotData pet, bool isLock)
		{
			if (pet == null)
			{
				return;
			}
			NetworkManager.Instance.RequestAuto(
				"Pet/Lock",
				MessageData.Data("BasePetId", pet.UniqueId, "IsLock", isLock),
				OnLock,
				OnError);
		}

		private void OnLock(string response)
		{
			PetResponseModel result = JsonMapper.ToObject<PetResponseModel>(response);
			if (result == null)
			{
				return;
			}
			if (result.PetList != null)
			{
				foreach (InventoryModel model in result.PetList)
				{
					UpdateItem(model, false);
				}
			}
			SlotData pet = GetSlotData(result.BasePetId);
			if (pet != null)
			{
				pet.isLock = result.Lock;
			}
			if (petLockUpdated != null)
			{
				petLockUpdated(result.BasePetId, result.Lock);
			}
		}

		// 펫이 들어온 순서가 아닌 펫 목록 자체가 보인다
		public List<SlotData> GetPetList()
		{
			return GetAll();
		}
	}
}
