/*
 * Answers one character's pet requests offline. Do picks the route from the URL and hands the
 * decoded parameters to one handler per action. Each handler checks its inputs against the mock
 * database and the static data, takes the cost, changes the account's pet list and replies with
 * one PetResponseModel as JSON. Reply, Total, Find, IsFree and SetType are shared by the handlers:
 * every reply starts from Reply's empty lists, costs are reported through Total as new totals, and
 * SetType keeps the equip fields in step so IsFree can tell which pets may be spent as material.
 * Most checks come before anything is paid or removed.
 */
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers Pet/* offline in PetResponseModel. Pets are the account's (accountModel.petList,
	/// petSlotSize); gold is the character's, cash the account's, lapis and essences the
	/// character's items. RequiredItems carries what PetResponseModel.UpdateRequiredItems applies:
	/// the new totals of GOLD, CASH and the key items spent, and the consumed items themselves.
	/// petEquipType is the bit set of PetInventoryController.PetEquipType the pet is worn as.
	/// </summary>
	public class MockPetNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			// Every pet route has /pet/ in its path, so any other request returns false here
			// without touching the database.
			if (!url.Contains("/pet/"))
			{
				return false;
			}
			CharacterModel character = MockItemNetworkHandler.FindCharacter(url);
			AccountModel account = MockDatabase.Instance.accountModel;
			// The pet list is made before the character check so that Find and the handlers below
			// can search it without a null test.
			if (account.petList == null)
			{
				account.petList = new List<InventoryModel>();
			}
			if (character == null)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "no character");
				return true;
			}

			// A missing IsEquip counts as true, so a request without it equips; PetEquipType is
			// the kind bit to set or clear.
			if (matchUrl(url, "account/{0}/character/{1}/pet/equip"))
			{
				Equip(character, MockItemNetworkHandler.ToId(param["BasePetId"]), Convert.ToInt32(param["PetEquipType"]), param["IsEquip"] == null || Convert.ToBoolean(param["IsEquip"]), param["TeamArenaCharacterId"] as string, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/pet/lock"))
			{
				InventoryModel pet = Find(MockItemNetworkHandler.ToId(param["BasePetId"]));
				if (pet == null)
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "no pet");
					return true;
				}
				// A locked pet fails IsFree, so Enhance, Combine and CombineAll can no longer take
				// it as material.
				pet.isLock = Convert.ToBoolean(param["IsLock"]);
				PetResponseModel result = Reply(character);
				result.BasePetId = pet.id;
				result.Lock = pet.isLock;
				result.PetList.Add(pet);
				onResponse(JsonMapper.ToJson(result));
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/pet/openslot"))
			{
				// 클라이언트가 보여 주는 단계 (InventoryManager.GetInvenSlotStep): 그 캐시로 그 칸 수가 된다
				InvenSlotData step = InventoryManager.GetInvenSlotStep(account.petSlotSize, 0);
				// A null step means the current petSlotSize has no further step, so the slots are
				// at their limit.
				if (step == null)
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorLimit, "no more pet slots");
					return true;
				}
				// When Pay fails only a return follows, with onError left to Pay; the slot size
				// changes only after the cash is taken.
				if (!MockItemNetworkHandler.Pay(character, 0, step.Cash, onError))
				{
					return true;
				}
				account.petSlotSize = step.SlotSize;
				PetResponseModel result = Reply(character);
				result.PetSlotSize = account.petSlotSize;
				// The reply carries the account's new cash total, not the price.
				result.RequiredItems.Add(Total(StaticdataConstants.CASH, account.cash));
				onResponse(JsonMapper.ToJson(result));
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/pet/enhance"))
			{
				Enhance(character, MockItemNetworkHandler.ToId(param["BasePetId"]), MockItemNetworkHandler.ToIdList(param["IngredientIdList"]), param["PaymentType"] as string, onResponse, onError);
				return true;
			}
			// Both level-up routes reach one handler; an empty IngredientIdList means training
			// with gold.
			if (matchUrl(url, "account/{0}/character/{1}/pet/levelup") || matchUrl(url, "account/{0}/character/{1}/pet/leveluplist"))
			{
				LevelUp(character, MockItemNetworkHandler.ToId(param["BasePetId"]), MockItemNetworkHandler.ToIdList(param["IngredientIdList"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/pet/summon"))
			{
				// Count defaults to 1 and UseTicket to false when they are missing.
				Summon(character, param["BoxId"] as string, param["Count"] == null ? 1 : Convert.ToInt32(param["Count"]), param["UseTicket"] != null && Convert.ToBoolean(param["UseTicket"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/pet/combine"))
			{
				Combine(character, MockItemNetworkHandler.ToId(param["BasePetId"]), MockItemNetworkHandler.ToId(param["IngredientPetId"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/pet/combineAll"))
			{
				// Grade is parsed by enum name, ignoring case.
				CombineAll(character, (ItemData.ItemGrade)Enum.Parse(typeof(ItemData.ItemGrade), param["Grade"].ToString(), true), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/pet/reborn"))
			{
				Reborn(character, MockItemNetworkHandler.ToId(param["BasePetId"]), param["PaymentType"] as string, param["StatusName"] as string, onResponse, onError);
				return true;
			}
			return false;
		}

		private static InventoryModel Find(long id)
		{
			return MockDatabase.Instance.accountModel.petList.Find(obj => obj.id == id);
		}

		/// <summary>
		/// A pet may be spent only when it is worn as no kind, sits in no part and is not locked;
		/// SetType keeps the first two in step.
		/// </summary>
		private static bool IsFree(InventoryModel pet)
		{
			return pet.petEquipType == 0 && pet.equipPart == -1 && !pet.isLock;
		}

		/// <summary>
		/// Every list starts empty so handlers can add to it at once; PetSlotSize is the size at
		/// the moment the reply is made.
		/// </summary>
		private static PetResponseModel Reply(CharacterModel character)
		{
			PetResponseModel result = new PetResponseModel();
			result.PetSlotSize = MockDatabase.Instance.accountModel.petSlotSize;
			result.PetList = new List<InventoryModel>();
			result.RemovedPetList = new List<long>();
			result.RequiredItems = new List<InventoryModel>();
			return result;
		}

		/// <summary>
		/// Reports the new total of one currency or item, not a change; equipPart -1 marks it as
		/// not worn.
		/// </summary>
		private static InventoryModel Total(string itemId, int count)
		{
			InventoryModel total = new InventoryModel();
			total.itemId = itemId;
			total.count = count;
			total.equipPart = -1;
			return total;
		}

		private static PetStatusData StatusData(ItemData data)
		{
			// petStatusData is keyed by the grade's enum name; a grade without a row gives null,
			// which each caller treats as a refusal.
			string grade = data.Grade.ToString();
			return StaticDataManager.Instance.petStatusData.ContainKey(grade) ? StaticDataManager.Instance.petStatusData[grade] : null;
		}

		private static InventoryModel NewPet(string itemId)
		{
			// New pets start at level 1 on the pet tab; Summon and ApplyCombine add them to the
			// account's list themselves.
			InventoryModel pet = MockItemNetworkHandler.NewItem(itemId, 1);
			pet.level = 1;
			pet.tabIndex = (int)ItemData.InventoryTabType.PET_TAB;
			return pet;
		}

		/// <summary>
		/// Wears the pet as the given kind for this character (the pet worn so before takes it
		/// off), or takes that kind off when IsEquip is false. A pet worn as anything counts as
		/// in the PET part of the character.
		/// </summary>
		private static void Equip(CharacterModel character, long id, int type, bool isEquip, string teamArenaCharacterId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel pet = Find(id);
			// Refused when the pet is missing, no kind bit is given, or the pet is worn by another
			// character; a pet worn by this character may gain or lose kinds.
			if (pet == null || type == 0 || (pet.petEquipType != 0 && pet.equipCharacterId != character.id))
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "pet equip");
				return;
			}
			PetResponseModel result = Reply(character);
			result.BasePetId = pet.id;
			result.TeamArenaCharacterId = teamArenaCharacterId;
			if (isEquip)
			{
				foreach (InventoryModel other in MockDatabase.Instance.accountModel.petList)
				{
					// Another pet of this character holding any requested bit loses just those
					// bits: a pet worn as 3, asked for 2, keeps 1 and stays worn. OldPetId ends as
					// the last such pet.
					if (other != pet && other.equipCharacterId == character.id && (other.petEquipType & type) != 0)
					{
						SetType(other, other.petEquipType & ~type, character);
						result.OldPetId = other.id;
						result.PetList.Add(other);
					}
				}
				// Bits add to the pet's set, so one pet can be worn as several kinds at once.
				SetType(pet, pet.petEquipType | type, character);
				result.NewPetId = pet.id;
			}
			else
			{
				// Clearing the last bit also frees the pet through SetType.
				SetType(pet, pet.petEquipType & ~type, character);
				result.OldPetId = pet.id;
			}
			// The pet itself comes last in PetList, after any pets that lost bits.
			result.PetList.Add(pet);
			onResponse(JsonMapper.ToJson(result));
		}

		private static void SetType(InventoryModel pet, int type, CharacterModel character)
		{
			pet.petEquipType = type;
			// A non-zero set puts the pet in the PET part for this character; zero clears both
			// fields, which is what IsFree looks for.
			pet.equipPart = type == 0 ? -1 : (int)ItemData.Equip.PartType.PET;
			pet.equipCharacterId = type == 0 ? null : character.id;
		}

		/// <summary>
		/// One enhance step of petEnhancementData for the pet's grade at its enhance level, paid by
		/// PaymentType (PetInventoryController.PetEnhancePaymentType): GOLD the step's gold, CASH its
		/// cash (odds × (1 + CashProbabilityRate)), LAPIS its lapis (odds × (1 + LapisProbabilityRate));
		/// an ESSENCE step also takes the pet's essence. The material pets go; a success raises the level.
		/// </summary>
		private static void Enhance(CharacterModel character, long id, List<long> materialIds, string paymentType, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel pet = Find(id);
			ItemData data = MockItemNetworkHandler.Data(pet);
			string grade = data == null ? null : data.Grade.ToString();
			EnhancementData enhancement = grade != null && StaticDataManager.Instance.petEnhancementData.ContainKey(grade) ? StaticDataManager.Instance.petEnhancementData[grade] : null;
			// The pet's enhanceLevel indexes the step list, so it must be below both the step
			// count and enhancementLimit.
			if (enhancement == null || enhancement.enhancementStepList == null || pet.enhanceLevel >= enhancement.enhancementStepList.Count || pet.enhanceLevel >= enhancement.enhancementLimit)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorLimit, "pet enhance");
				return;
			}
			List<InventoryModel> materials = new List<InventoryModel>();
			// All materials are checked before anything is spent: each must exist, be another pet,
			// be free and appear only once.
			foreach (long materialId in materialIds)
			{
				InventoryModel material = Find(materialId);
				if (material == null || material == pet || !IsFree(material) || materials.Contains(material))
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "material pet " + materialId);
					return;
				}
				materials.Add(material);
			}
			EnhancementData.EnhancementStep step = enhancement.enhancementStepList[pet.enhanceLevel];
			string essence = data.EssenceType.ToString();
			// Only ESSENCE-priced steps take essence; it is checked here, before payment, and
			// spent after it.
			int essenceCount = step.priceType == EnhancementPriceType.ESSENCE ? step.essence : 0;
			if (essenceCount > 0 && (data.EssenceType == ItemData.ItemEssenceType.None || MockItemNetworkHandler.CountOf(character.inventory, essence) < essenceCount))
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorNotEnoughItem, "essence");
				return;
			}

			PetResponseModel result = Reply(character);
			// Odds above 1 are read as percent: 50 becomes 0.5, while 0.5 stays 0.5.
			float probability = step.probability > 1f ? step.probability / 100f : step.probability;
			// CASH and LAPIS raise the odds by the table's rate; any other PaymentType pays the
			// step's gold at the base odds.
			if (paymentType == StaticdataConstants.CASH)
			{
				if (!MockItemNetworkHandler.Pay(character, 0, (int)step.cash, onError)) return;
				// A cash rate of 0.2 turns odds of 0.5 into 0.6.
				probability *= 1f + enhancement.cashProbabilityRate;
			}
			else if (paymentType == StaticdataConstants.LAPIS)
			{
				// The lapis comes from the character's items; SpendItem's false result is turned
				// into a refusal here.
				if (!MockItemNetworkHandler.SpendItem(character, StaticdataConstants.LAPIS, (int)step.lapis))
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorNotEnoughItem, "lapis");
					return;
				}
				probability *= 1f + enhancement.lapisProbabilityRate;
				result.RequiredItems.Add(Total(StaticdataConstants.LAPIS, MockItemNetworkHandler.CountOf(character.inventory, StaticdataConstants.LAPIS)));
			}
			else if (!MockItemNetworkHandler.Pay(character, (int)step.gold, 0, onError))
			{
				return;
			}
			if (essenceCount > 0)
			{
				MockItemNetworkHandler.SpendItem(character, essence, essenceCount);
				result.RequiredItems.Add(Total(essence, MockItemNetworkHandler.CountOf(character.inventory, essence)));
			}
			result.RequiredItems.Add(Total(StaticdataConstants.GOLD, character.gold));
			result.RequiredItems.Add(Total(StaticdataConstants.CASH, MockDatabase.Instance.accountModel.cash));
			foreach (InventoryModel material in materials)
			{
				// Materials go whether or not the roll succeeds.
				MockDatabase.Instance.accountModel.petList.Remove(material);
				result.RemovedPetList.Add(material.id);
			}

			// The odds are compared in ten-thousandths: odds of 0.6 succeed on rolls under 6000.
			result.Success = MockItemNetworkHandler.Roll(10000) < probability * 10000f;
			if (result.Success)
			{
				++pet.enhanceLevel;
			}
			result.BasePetId = pet.id;
			result.PetList.Add(pet);
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// Training: with materials, each unequipped equipment gives the exp UIPetManager shows
		/// (price × 5 × 1.35^enhance) and goes; without, the level's requiredGold buys its goldExp.
		/// The pet climbs while its exp covers the level's nextLevelExp.
		/// </summary>
		private static void LevelUp(CharacterModel character, long id, List<long> materialIds, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel pet = Find(id);
			ItemData data = MockItemNetworkHandler.Data(pet);
			PetStatusData status = data == null ? null : StatusData(data);
			// Level indexes the rows from 1, and a pet already at the last row's level has no
			// further step, so it is refused.
			if (status == null || status.petLevelDataList == null || pet.level < 1 || pet.level >= status.petLevelDataList.Count)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorLimit, "pet level");
				return;
			}

			PetResponseModel result = Reply(character);
			if (materialIds.Count == 0)
			{
				// Row level - 1 holds the costs of the pet's current level.
				PetExpData expData = status.petLevelDataList[pet.level - 1].petExpData;
				// A missing exp row skips Pay and is refused on the next line; when Pay fails only
				// a return follows, with onError left to Pay.
				if (expData == null || !MockItemNetworkHandler.Pay(character, expData.requiredGold, 0, onError))
				{
					if (expData == null) MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorLimit, "pet level");
					return;
				}
				pet.exp += expData.goldExp;
				result.SpentGold = expData.requiredGold;
			}
			else
			{
				// Materials are the character's inventory items, not pets; all of them are checked
				// before the second loop takes any.
				foreach (long materialId in materialIds)
				{
					InventoryModel material = character.inventory.Find(obj => obj.id == materialId);
					ItemData materialData = MockItemNetworkHandler.Data(material);
					if (materialData == null || material.equipPart != -1 || material.isLock)
					{
						MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "material " + materialId);
						return;
					}
				}
				foreach (long materialId in materialIds)
				{
					InventoryModel material = character.inventory.Find(obj => obj.id == materialId);
					// For example, price 100 at enhance 2 gives 100 × 5 × 1.8225 = 911 exp after
					// truncation.
					pet.exp += (int)(MockItemNetworkHandler.Price(MockItemNetworkHandler.Data(material), MockItemNetworkHandler.Data(material).PriceCategory) * 5f * Math.Pow(1.35, material.enhanceLevel));
					character.inventory.Remove(material);
					// Count 0 in RequiredItems tells the client the item is gone.
					material.count = 0;
					result.RequiredItems.Add(material);
				}
			}
			// Exp carries over level by level: at level 1 with 250 exp and nextLevelExp 100 then
			// 200, the pet ends at level 2 with 150.
			while (pet.level < status.petLevelDataList.Count && status.petLevelDataList[pet.level - 1].petExpData != null
				&& pet.exp >= status.petLevelDataList[pet.level - 1].petExpData.nextLevelExp)
			{
				pet.exp -= status.petLevelDataList[pet.level - 1].petExpData.nextLevelExp;
				++pet.level;
			}
			// At the top level any leftover exp is dropped.
			if (pet.level >= status.petLevelDataList.Count)
			{
				pet.exp = 0;
			}
			result.RequiredItems.Add(Total(StaticdataConstants.GOLD, character.gold));
			result.BasePetId = pet.id;
			result.Success = true;
			result.PetList.Add(pet);
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// Opens the summon box Count times: with UseTicket one "{BoxId}_Ticket" each time, else the
		/// box's RequiredItemId (summon stones) if it is an item, else its gold and cash (tickets
		/// from the account's pet tickets or the character's items); every drop that is a pet
		/// joins the pet list, within petSlotSize.
		/// </summary>
		private static void Summon(CharacterModel character, string boxId, int count, bool useTicket, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			GambleBox box = MockItemNetworkHandler.FindBox(boxId);
			AccountModel account = MockDatabase.Instance.accountModel;
			if (box == null || count < 1)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "no box " + boxId);
				return;
			}
			// The slot check counts Count new pets: 28 pets in 30 slots with Count 3 is refused.
			if (account.petList.Count + count > account.petSlotSize)
			{
				MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.InventoryFull, "pet slots");
				return;
			}

			PetResponseModel result = Reply(character);
			// 소환권 (PetSummonsController 가 세는 "{상자}_Ticket") 은 한 번에 하나, 아니면 상자의 재료 (소환석) 나 골드·캐시
			string ticket = useTicket ? boxId + "_Ticket" : box.RequiredItemId;
			// An empty RequiredItemId, or one naming GOLD or CASH, means the box is paid in gold
			// and cash instead.
			if (!string.IsNullOrEmpty(ticket) && ticket != StaticdataConstants.GOLD && ticket != StaticdataConstants.CASH)
			{
				// Tickets are spent from the account's pet tickets when it holds any of that id,
				// otherwise from the character's inventory; the total reported comes from the same
				// list.
				List<InventoryModel> tickets = MockItemNetworkHandler.CountOf(account.petTicketList, ticket) > 0 ? account.petTicketList : character.inventory;
				// A box needing 10 stones opened 3 times takes 30; tickets take one per opening.
				if (!MockItemNetworkHandler.Spend(tickets, ticket, (useTicket ? 1 : box.RequiredItemCount) * count))
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorNotEnoughItem, ticket);
					return;
				}
				result.RequiredItems.Add(Total(ticket, MockItemNetworkHandler.CountOf(tickets, ticket)));
			}
			else if (!MockItemNetworkHandler.Pay(character, box.RequiredGold * count, box.RequiredCash * count, onError))
			{
				return;
			}
			result.RequiredItems.Add(Total(StaticdataConstants.GOLD, character.gold));
			result.RequiredItems.Add(Total(StaticdataConstants.CASH, account.cash));

			// Each opening rolls the box once, and every drop becomes a new pet at the drop's
			// enhance level.
			for (int i = 0; i < count; i++)
			{
				foreach (ItemDropRule.RandomDropInfoStruct.DropItemInfo drop in MockItemNetworkHandler.RollBox(box))
				{
					InventoryModel pet = NewPet(drop.Id);
					pet.enhanceLevel = drop.EnhanceLevel;
					account.petList.Add(pet);
					result.PetList.Add(pet);
				}
			}
			// Success only says that at least one pet came out.
			result.Success = result.PetList.Count > 0;
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// Two free pets of one grade open that grade's CombineGambleBoxId: a pet drop replaces
		/// both (success); another drop (a consolation item) goes to the character and only the
		/// material pet is used (failure).
		/// </summary>
		private static void Combine(CharacterModel character, long baseId, long ingredientId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel basePet = Find(baseId);
			InventoryModel material = Find(ingredientId);
			ItemData baseData = MockItemNetworkHandler.Data(basePet);
			ItemData materialData = MockItemNetworkHandler.Data(material);
			PetStatusData status = baseData == null ? null : StatusData(baseData);
			// The base pet may be worn or locked; only the material must be free, and both must
			// share a grade.
			if (materialData == null || status == null || basePet == material || !IsFree(material) || baseData.Grade != materialData.Grade)
			{
				// 펫 화면 (UIPetManager.OnCombineError) 은 20075 를 재료 수 오류로 보인다
				MockItemNetworkHandler.Refuse(onError, MockInventoryNetworkHandler.NotEnoughStackCount, "pet combine");
				return;
			}
			// Only the first drop of the roll decides the outcome.
			List<ItemDropRule.RandomDropInfoStruct.DropItemInfo> drops = MockItemNetworkHandler.RollBox(MockItemNetworkHandler.FindBox(status.combineGambleBoxId));
			if (drops.Count == 0)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "no combine box");
				return;
			}

			PetResponseModel result = Reply(character);
			result.BasePetId = baseId;
			result.IngredientPetId = ingredientId;
			ApplyCombine(character, basePet, material, drops[0], result);
			// On failure the base pet stays and is sent back unchanged.
			if (!result.Success)
			{
				result.PetList.Add(basePet);
			}
			result.RequiredItems.Add(Total(StaticdataConstants.GOLD, character.gold));
			onResponse(JsonMapper.ToJson(result));
		}

		private static void ApplyCombine(CharacterModel character, InventoryModel basePet, InventoryModel material, ItemDropRule.RandomDropInfoStruct.DropItemInfo drop, PetResponseModel result)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			ItemData dropData = StaticDataManager.Instance.itemInfo.ContainKey(drop.Id) ? StaticDataManager.Instance.itemInfo[drop.Id] : null;
			// The material is always used up, whatever the drop.
			account.petList.Remove(material);
			result.RemovedPetList.Add(material.id);
			// A drop counts as a pet when its item data equips in the PET part; the new pet then
			// takes the base pet's place.
			if (dropData != null && dropData.EquipInfo != null && dropData.EquipInfo.Part == ItemData.Equip.PartType.PET)
			{
				InventoryModel pet = NewPet(drop.Id);
				account.petList.Remove(basePet);
				result.RemovedPetList.Add(basePet.id);
				account.petList.Add(pet);
				result.OldPetId = basePet.id;
				result.NewPetId = pet.id;
				result.PetList.Add(pet);
				result.Success = true;
			}
			else
			{
				// gainCount sums the same drop across calls on one result: two failed pairs that
				// each give 2 of one item report 4, while a different item starts again.
				int count = Math.Max(1, drop.Count) + (result.GainItem != null && result.GainItem.itemId == drop.Id ? result.GainItem.gainCount : 0);
				InventoryModel gain = MockItemNetworkHandler.AddItem(character, drop.Id, Math.Max(1, drop.Count));
				// GainItem.count is the count on the item AddItem returns, with that item's id.
				result.GainItem = Total(drop.Id, gain.count);
				result.GainItem.id = gain.id;
				result.GainItem.gainCount = count;
				result.Success = false;
			}
		}

		/// <summary>
		/// Combines the free pets of the grade two by two, as Combine does for each pair.
		/// </summary>
		private static void CombineAll(CharacterModel character, ItemData.ItemGrade grade, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			// Free pets of the grade are taken in list order; the first pet's grade row gives the
			// box used for all pairs.
			List<InventoryModel> pets = MockDatabase.Instance.accountModel.petList.FindAll(obj => IsFree(obj) && MockItemNetworkHandler.Data(obj) != null && MockItemNetworkHandler.Data(obj).Grade == grade);
			PetStatusData status = pets.Count == 0 ? null : StatusData(MockItemNetworkHandler.Data(pets[0]));
			GambleBox box = status == null ? null : MockItemNetworkHandler.FindBox(status.combineGambleBoxId);
			if (pets.Count < 2 || box == null)
			{
				MockItemNetworkHandler.Refuse(onError, MockInventoryNetworkHandler.NotEnoughStackCount, "pet combine all");
				return;
			}
			PetResponseModel result = Reply(character);
			// Pets pair as 0 with 1, 2 with 3 and so on, the first of each pair as base; an odd
			// last pet is left.
			for (int i = 0; i + 1 < pets.Count; i += 2)
			{
				List<ItemDropRule.RandomDropInfoStruct.DropItemInfo> drops = MockItemNetworkHandler.RollBox(box);
				// A pair whose roll drops nothing is left as it was.
				if (drops.Count == 0) continue;
				// ApplyCombine overwrites Success, so the earlier value is ORed back: the reply
				// succeeds when any pair gave a pet.
				bool success = result.Success;
				ApplyCombine(character, pets[i], pets[i + 1], drops[0], result);
				result.Success |= success;
			}
			result.RequiredItems.Add(Total(StaticdataConstants.GOLD, character.gold));
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// Rebirth draws the pet's status lines again (PetStatusData's StatusTypeList, StatusCount
		/// lines, values in the ItemIdentify ranges). With MaoCoin (the PetReborn Mao coins of its
		/// grade) the chosen StatusName stays among them with its value; otherwise it pays
		/// ConstantsData.petRebornCashList[grade] cash.
		/// </summary>
		private static void Reborn(CharacterModel character, long id, string paymentType, string keepStatus, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel pet = Find(id);
			ItemData data = MockItemNetworkHandler.Data(pet);
			PetStatusData status = data == null ? null : StatusData(data);
			ItemIdentify identify = StaticDataManager.Instance.itemIdentifyInfo;
			if (status == null || status.statusTypeList == null || status.statusTypeList.Count == 0 || identify == null || identify.valueDict == null)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "pet reborn");
				return;
			}
			PetResponseModel result = Reply(character);
			if (paymentType == StaticdataConstants.MAO_COIN)
			{
				// The Mao coin price is the PetReborn section for the pet's grade, spent from the
				// account's pet tickets.
				ConstantsData.MaoCoinSection row = StaticDataManager.Instance.constants == null ? null : StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.PetReborn && o.Grade == data.Grade);
				if (row == null || !MockItemNetworkHandler.Spend(MockDatabase.Instance.accountModel.petTicketList, StaticdataConstants.MAO_COIN, row.Count))
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorNotEnoughItem, "mao coin");
					return;
				}
			}
			else
			{
				List<int> prices = StaticDataManager.Instance.constants == null ? null : StaticDataManager.Instance.constants.petRebornCashList.cashList;
				// The cash price is indexed by the grade's enum value; a grade past the list's end
				// is refused.
				if (prices == null || (int)data.Grade >= prices.Count)
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "no reborn price");
					return;
				}
				if (!MockItemNetworkHandler.Pay(character, 0, prices[(int)data.Grade], onError)) return;
				result.RequiredItems.Add(Total(StaticdataConstants.CASH, MockDatabase.Instance.accountModel.cash));
			}

			List<ItemIdentifyModel> lines = new List<ItemIdentifyModel>();
			// Only a Mao coin payment keeps a line, and only when the pet already has a line of
			// that StatusName.
			ItemIdentifyModel kept = paymentType == StaticdataConstants.MAO_COIN && pet.identifyInfo != null ? pet.identifyInfo.Find(obj => obj.statusName == keepStatus) : null;
			if (kept != null)
			{
				lines.Add(kept);
			}
			// The kept status is removed from the candidates so it cannot be drawn twice.
			List<ItemIdentify.StatusType> candidates = status.statusTypeList.FindAll(obj => kept == null || obj.ToString() != kept.statusName);
			// Draws go on until StatusCount lines, at least 1, are filled or the candidates run
			// out. Each drawn type is removed, so lines never repeat, and a type with no range is
			// used up without giving a line.
			while (lines.Count < Math.Max(1, status.statusCount) && candidates.Count > 0)
			{
				ItemIdentify.StatusType type = candidates[MockItemNetworkHandler.Roll(candidates.Count)];
				candidates.Remove(type);
				if (!identify.valueDict.ContainsKey(type)) continue;
				ItemIdentify.IndentifyValue range = identify.valueDict[type];
				ItemIdentifyModel line = new ItemIdentifyModel();
				line.statusName = type.ToString();
				// The value moves along the range in ten-thousandth steps: Min 10, Max 20 and a
				// roll of 2500 give 12.5.
				line.value = range.Min + (range.Max - range.Min) * MockItemNetworkHandler.Roll(10001) / 10000f;
				lines.Add(line);
			}
			// The old lines are replaced as a whole.
			pet.identifyInfo = lines;

			// The reply reports the Mao coins left, whichever way the rebirth was paid.
			result.MaoCoin = MockItemNetworkHandler.CountOf(MockDatabase.Instance.accountModel.petTicketList, StaticdataConstants.MAO_COIN);
			result.RequiredItems.Add(Total(StaticdataConstants.GOLD, character.gold));
			result.BasePetId = pet.id;
			result.Success = true;
			result.PetList.Add(pet);
			onResponse(JsonMapper.ToJson(result));
		}
	}
}
