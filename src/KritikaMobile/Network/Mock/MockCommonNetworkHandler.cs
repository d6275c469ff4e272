using KritikaMobile.Network.Model;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers Common/CharacterInfo offline: the shown details (level, class, worn equipment, skills,
	/// guild, pets) of a character of the mock account, looked up by "Name". "PetEquipType" picks the
	/// pet set (StaticData.EquipType.CURRENT, a negative value, means every pet the character wears).
	/// An unknown name answers error NOT_FOUND.
	/// </summary>
	public class MockCommonNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const int ERROR_NOT_FOUND = 20404;

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/common/characterinfo"))
			{
				string name = param["Name"] == null ? null : param["Name"].ToString();
				CharacterModel character = MockDatabase.Instance.accountModel.characters.Find(obj => obj.name == name);
				if (character == null)
				{
					onError(MockModeRecords.Error(ERROR_NOT_FOUND, "no character named " + name));
					return true;
				}

				int petEquipType = param["PetEquipType"] == null ? -1 : Convert.ToInt32(param["PetEquipType"]);
				CharacterInfoModel info = new CharacterInfoModel();
				FillInfo(info, character, petEquipType);
				onResponse(JsonMapper.ToJson(info));
				return true;
			}
			return false;
		}

		public static void FillInfo(CharacterInfoModel info, CharacterModel character)
		{
			FillInfo(info, character, -1);
		}

		/// <summary>
		/// Fills the shown details of a character from the mock account: the equipped items
		/// (equipPart 0 or more), skills, guild and the pets it wears (of petEquipType, or all when
		/// negative).
		/// </summary>
		public static void FillInfo(CharacterInfoModel info, CharacterModel character, int petEquipType)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			info.name = character.name;
			info.level = character.level;
			info.accountLevel = account.level;
			info.classType = character.classType;
			info.order = character.order;
			info.skillList = character.skillList;
			info.accountSkillList = account.skillList;
			info.skillSlotList = character.skillSlots;
			info.subCharacterList = new List<SubCharacterInfoModel>();
			info.avatarWeaponCount = account.avatarWeaponCount;
			info.avatarBodyCount = account.avatarBodyCount;
			info.avatarWingCount = account.avatarWingCount;
			info.guildMember = character.guildMember;
			info.guildTowerList = character.guildTowerList;
			info.seasonClassList = character.seasonClassList;
			info.meteorSet = character.meteorSet;
			info.petInventoryModelList = new List<InventoryModel>();
			if (account.petList != null)
			{
				info.petInventoryModelList = account.petList.FindAll(obj => obj.equipCharacterId == character.id && (petEquipType < 0 || obj.petEquipType == petEquipType));
			}
			// 장비 목록의 펫 칸: 고른 세트의 펫, 지금 장착한 그대로 (CURRENT) 면 일반 장착 펫
			info.equipments = Equipments(character, info.petInventoryModelList.FindAll(obj => petEquipType >= 0 || obj.petEquipType == (int)Lobby.Inventory.PetInventoryController.PetEquipType.NORMAL));
		}

		/// <summary>
		/// The items the character wears (equipPart 0 or more), then the given pets and the meteors it has in a set, as others
		/// see them; id and gemSocketItemId are places (from 1) in this list.
		/// </summary>
		public static List<Common.Equipment> Equipments(CharacterModel character, List<InventoryModel> pets = null)
		{
			List<Common.Equipment> list = new List<Common.Equipment>();
			if (character.inventory == null)
			{
				return list;
			}
			List<InventoryModel> worn = character.inventory.FindAll(obj => obj.equipPart >= 0);
			if (pets != null) worn.AddRange(pets);
			List<InventoryModel> meteors = MockDatabase.Instance.accountModel.meteorList;
			if (meteors != null) worn.AddRange(meteors.FindAll(obj => obj.equipCharacterId == character.id && obj.meteorSet > 0 && obj.equipSlot > 0));
			foreach (InventoryModel item in worn)
			{
				Common.Equipment equipment = new Common.Equipment();
				// 받는 쪽 (DetailInfo.ConvertToSlotData, SkillModifier) 은 박힌 보석을 목록 안의 자리로 찾는다
				equipment.id = list.Count + 1;
				equipment.itemId = item.itemId;
				equipment.level = item.level;
				equipment.count = item.count;
				equipment.equipPart = item.equipPart;
				equipment.enhanceLevel = item.enhanceLevel;
				equipment.itemSkillId = item.itemSkillId;
				equipment.gemSocketItemId = worn.FindIndex(obj => obj.id == item.gemSocketItemId) + 1;
				equipment.gemSocketType = item.gemSocketType;
				equipment.equipSlot = item.equipSlot;
				equipment.meteorSet = item.meteorSet;
				list.Add(equipment);
			}
			return list;
		}
	}
}
