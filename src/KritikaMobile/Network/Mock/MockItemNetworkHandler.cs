using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the item work routes of Inventory/* offline (enhance, identify, revaluate,
	/// enhancement succession, combine and re-combine, upgrade and the ex routes, socket carving,
	/// gem slots, gem enhance / crafting and gem sockets) from the mock character named in the URL:
	/// prices come from the static tables (ItemPriceTable by item level and price category,
	/// ItemEnhancement steps, ItemEnhancementLimit, ItemIdentify, ConstantsData.maoCoin), gold is
	/// the character's, cash and account tickets the account's. Replies carry totals. The shared
	/// helpers below are used by the pet, meteor and skill handlers too.
	/// </summary>
	public class MockItemNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		// UICombineManager.UI_OnErrorCombine / SkillContainer 가 읽는 서버 코드
		// 화면이 코드로 가리지 않는 거절은 코드 없는 오류 (GeneralErrorModel 의 -1): 10000 은 클라이언트가 네트워크 실패로 읽는다
		public const int ErrorDefault = -1;
		public const int ErrorNotEnoughGold = 20021;
		public const int ErrorNotEnoughCash = 20022;
		public const int ErrorNotEnoughItem = 20023;
		public const int ErrorLimit = 20024;

		// PaymentType: StaticdataConstants.GOLD / CASH / MAO_COIN, 그 밖 (KEY_ITEM) 은 재감정권

		// 조합 결과 하나를 다시 조합할 수 있는 횟수 (PopupCombineResult.maxRemainReCombineCount)
		public const int MaxReCombineCount = 3;

		// 조합으로 나온 장비별 남은 재조합 횟수
		private static Dictionary<long, int> remainReCombine { get { return MockDatabase.Instance.modeRecords.remainReCombine; } }

		private static System.Random random = new System.Random();

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/inventory/enhance"))
			{
				Enhance(FindCharacter(url), ToId(param["ItemUniqueId"]), ToId(param["MaterialUniqueId"]), param["PaymentType"] as string, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/identify"))
			{
				Identify(FindCharacter(url), ToId(param["ItemUniqueId"]), ToId(param["MaterialUniqueId"]), param["PaymentType"] as string, true, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/revaluate"))
			{
				Identify(FindCharacter(url), ToId(param["ItemUniqueId"]), ToId(param["MaterialUniqueId"]), param["PaymentType"] as string, false, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/succeedEnhancement"))
			{
				SucceedEnhancement(FindCharacter(url), ToId(param["ItemUniqueId"]), ToId(param["MaterialUniqueId"]), param["PaymentType"] as string, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/combine") || matchUrl(url, "account/{0}/character/{1}/inventory/combineAll"))
			{
				Combine(FindCharacter(url), param, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/recombine"))
			{
				ReCombine(FindCharacter(url), ToId(param["ItemId"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/upgrade") || matchUrl(url, "account/{0}/character/{1}/inventory/ex/upgrade")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/ex/promote") || matchUrl(url, "account/{0}/character/{1}/inventory/ex/absorb"))
			{
				Upgrade(FindCharacter(url), url.Substring(url.IndexOf("/inventory/") + "/inventory/".Length), param, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/socketCarving"))
			{
				SocketCarving(FindCharacter(url), ToId(param["ItemUniqueId"]), param["MaterialUniqueId"] == null ? 0 : ToId(param["MaterialUniqueId"]), param["PaymentType"] as string, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/socket/addcount"))
			{
				OpenSocket(FindCharacter(url), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/socket/enhance") || matchUrl(url, "account/{0}/character/{1}/inventory/enhanceAbsorbedSocket")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/gemCrafting"))
			{
				SocketUpgrade(FindCharacter(url), url.Substring(url.IndexOf("/inventory/") + "/inventory/".Length), param, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/equipGemSocket"))
			{
				EquipGem(FindCharacter(url), ToId(param["ItemUniqueId"]), ToId(param["GemUniqueId"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/inventory/unequipGemSocket"))
			{
				UnequipGem(FindCharacter(url), ToId(param["ItemUniqueId"]), onResponse, onError);
				return true;
			}
			return false;
		}

		#region 공용

		/// <summary>
		/// The character of "account/{0}/character/{1}/…".
		/// </summary>
		public static CharacterModel FindCharacter(string url)
		{
			string[] elements = url.Split('/');
			int index = Array.IndexOf(elements, "character");
			if (index < 0 || index + 1 >= elements.Length || MockDatabase.Instance.accountModel.characters == null)
			{
				return null;
			}
			string id = elements[index + 1];
			return MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == id);
		}

		public static void Refuse(NetworkManager.OnError onError, int code, string message)
		{
			if (onError != null)
			{
				onError(MockModeRecords.Error(code, message));
			}
		}

		public static long ToId(object value)
		{
			return value == null ? 0 : Convert.ToInt64(value);
		}

		public static List<long> ToIdList(object value)
		{
			List<long> result = new List<long>();
			if (value is IEnumerable && !(value is string))
			{
				foreach (object id in (IEnumerable)value)
				{
					result.Add(ToId(id));
				}
			}
			return result;
		}

		/// <summary>
		/// One more than every unique id held anywhere in the mock account.
		/// </summary>
		public static long NextUniqueId()
		{
			long max = 0;
			AccountModel account = MockDatabase.Instance.accountModel;
			foreach (List<InventoryModel> list in AllLists(account))
			{
				foreach (InventoryModel model in list)
				{
					max = Math.Max(max, model.id);
				}
			}
			return max + 1;
		}

		private static IEnumerable<List<InventoryModel>> AllLists(AccountModel account)
		{
			if (account.characters != null)
			{
				foreach (CharacterModel character in account.characters)
				{
					if (character.inventory != null) yield return character.inventory;
				}
			}
			if (account.petList != null) yield return account.petList;
			if (account.petTicketList != null) yield return account.petTicketList;
			if (account.meteorList != null) yield return account.meteorList;
			if (MockDatabase.Instance.accountInvenModel != null) yield return MockDatabase.Instance.accountInvenModel;
		}

		public static ItemData Data(InventoryModel model)
		{
			return model != null && StaticDataManager.Instance.itemInfo.ContainKey(model.itemId) ? StaticDataManager.Instance.itemInfo[model.itemId] : null;
		}

		public static InventoryModel NewItem(string itemId, int count)
		{
			InventoryModel model = new InventoryModel();
			model.id = NextUniqueId();
			model.itemId = itemId;
			model.count = count;
			model.equipPart = -1;
			ItemData data = StaticDataManager.Instance.itemInfo.ContainKey(itemId) ? StaticDataManager.Instance.itemInfo[itemId] : null;
			model.tabIndex = data == null || data.InventoryTab == ItemData.InventoryTabType.NONE ? 0 : (int)data.InventoryTab;
			return model;
		}

		public static int CountOf(List<InventoryModel> list, string itemId)
		{
			int count = 0;
			if (list != null)
			{
				foreach (InventoryModel model in list)
				{
					if (model.itemId == itemId) count += model.count;
				}
			}
			return count;
		}

		/// <summary>
		/// Takes count of a stacked item (tickets, points, materials) from the list; false, and
		/// nothing taken, when there are fewer. The emptied stack stays at 0 so its new count can
		/// go back in the reply.
		/// </summary>
		public static bool Spend(List<InventoryModel> list, string itemId, int count)
		{
			if (count <= 0) return true;
			if (CountOf(list, itemId) < count) return false;
			foreach (InventoryModel model in list)
			{
				if (model.itemId != itemId) continue;
				int used = Math.Min(model.count, count);
				model.count -= used;
				count -= used;
				if (count == 0) break;
			}
			return true;
		}

		public static bool SpendItem(CharacterModel character, string itemId, int count)
		{
			return Spend(character.inventory, itemId, count);
		}

		public static InventoryModel Add(List<InventoryModel> list, string itemId, int count)
		{
			InventoryModel stack = list.Find(obj => obj.itemId == itemId);
			if (stack == null)
			{
				stack = NewItem(itemId, 0);
				list.Add(stack);
			}
			stack.count += count;
			return stack;
		}

		public static InventoryModel AddItem(CharacterModel character, string itemId, int count)
		{
			return Add(Holder(character, itemId), itemId, count);
		}

		/// <summary>
		/// The list a given item goes to: an account ticket (pet summon tickets, transfer tickets …)
		/// is the account's, in petTicketList for every character; anything else the character's.
		/// </summary>
		public static List<InventoryModel> Holder(CharacterModel character, string itemId)
		{
			ItemData data = StaticDataManager.Instance.itemInfo.ContainKey(itemId) ? StaticDataManager.Instance.itemInfo[itemId] : null;
			return data != null && data.InventoryTab == ItemData.InventoryTabType.ACCOUNT_TICKET_TAB ? MockDatabase.Instance.accountModel.petTicketList : character.inventory;
		}

		/// <summary>
		/// Puts count of the item into the character's inventory (an account ticket into the account's) as a new item, counted as gained.
		/// </summary>
		public static InventoryModel GainNew(CharacterModel character, string itemId, int count, int enhanceLevel)
		{
			InventoryModel added = new InventoryModel();
			added.id = NextUniqueId();
			added.itemId = itemId;
			added.count = count;
			added.gainCount = count;
			added.enhanceLevel = enhanceLevel;
			added.equipPart = -1;
			Holder(character, itemId).Add(added);
			return added;
		}

		/// <summary>
		/// Gives count of the item as a shop or a box does: onto the unequipped stack of a stackable
		/// item the character holds, else as a new item. Returns the stack, count in its gainCount.
		/// </summary>
		public static InventoryModel Gain(CharacterModel character, string itemId, int count, int enhanceLevel)
		{
			bool stackable = StaticDataManager.Instance.itemInfo.ContainKey(itemId) && StaticDataManager.Instance.itemInfo[itemId].MaxStackCount > 1;
			InventoryModel held = stackable ? Holder(character, itemId).Find(obj => obj.itemId == itemId && obj.equipPart < 0) : null;
			if (held == null)
			{
				return GainNew(character, itemId, count, enhanceLevel);
			}
			held.count += count;
			held.gainCount = count;
			return held;
		}

		/// <summary>
		/// The price of the item's level row in the given category: the client's own
		/// SlotData.GetPrice, so the shown price is the charged one.
		/// </summary>
		public static int Price(ItemData data, ItemData.PriceCategoryType category)
		{
			return Lobby.Inventory.SlotData.GetPrice(data, category);
		}

		/// <summary>
		/// Takes gold from the character or cash from the account; false and nothing taken when it
		/// is short (the refusal is sent).
		/// </summary>
		public static bool Pay(CharacterModel character, int gold, int cash, NetworkManager.OnError onError)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			if (character.gold < gold)
			{
				Refuse(onError, ErrorNotEnoughGold, "gold");
				return false;
			}
			if (account.cash < cash)
			{
				Refuse(onError, ErrorNotEnoughCash, "cash");
				return false;
			}
			character.gold -= gold;
			account.cash -= cash;
			character.cash = account.cash;
			return true;
		}

		/// <summary>
		/// The account values of a purchase reply, as they are after it.
		/// </summary>
		public static void FillAccountValues(ResultOfBuyModel result, CharacterModel character)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			character.cash = account.cash;
			result.gold = character.gold;
			result.cash = account.cash;
			result.stamina = character.stamina;
			result.monsterWaveCount = character.monsterWaveCount;
		}

		public static GambleBox FindBox(string boxId)
		{
			GambleBoxData boxes = StaticDataManager.Instance.gambleBoxData;
			return boxes == null || boxes.GambleBoxList == null ? null : boxes.GambleBoxList.Find(obj => obj.Id == boxId);
		}

		/// <summary>
		/// What one opening of the box gives: from each of its drop rules one DropItemList entry,
		/// drawn by Probability (nothing by DropNothingProbability).
		/// </summary>
		public static List<ItemDropRule.RandomDropInfoStruct.DropItemInfo> RollBox(GambleBox box)
		{
			List<ItemDropRule.RandomDropInfoStruct.DropItemInfo> result = new List<ItemDropRule.RandomDropInfoStruct.DropItemInfo>();
			if (box == null || box.ItemDropRuleIdList == null)
			{
				return result;
			}
			foreach (string ruleId in box.ItemDropRuleIdList)
			{
				if (!StaticDataManager.Instance.itemDropRuleInfo.ContainKey(ruleId)) continue;
				ItemDropRule.RandomDropInfoStruct info = StaticDataManager.Instance.itemDropRuleInfo[ruleId].RandomDropInfo;
				if (info == null || info.DropItemList == null || info.DropItemList.Count == 0) continue;
				int total = Math.Max(0, info.DropNothingProbability);
				foreach (ItemDropRule.RandomDropInfoStruct.DropItemInfo item in info.DropItemList) total += Math.Max(0, item.Probability);
				if (total == 0)
				{
					result.Add(info.DropItemList[random.Next(info.DropItemList.Count)]);
					continue;
				}
				int roll = random.Next(total);
				foreach (ItemDropRule.RandomDropInfoStruct.DropItemInfo item in info.DropItemList)
				{
					roll -= Math.Max(0, item.Probability);
					if (roll < 0)
					{
						result.Add(item);
						break;
					}
				}
			}
			return result;
		}

		public static int Roll(int max)
		{
			return random.Next(max);
		}

		/// <summary>
		/// The material equipment of an enhance/identify request (0 = none): free, not the target.
		/// found is false when an id was sent but is not such an item (the refusal is sent).
		/// </summary>
		private static InventoryModel Material(CharacterModel character, InventoryModel target, long materialId, NetworkManager.OnError onError, out bool found)
		{
			found = true;
			if (materialId <= 0)
			{
				return null;
			}
			InventoryModel material = character.inventory.Find(obj => obj.id == materialId);
			if (Data(material) == null || material == target || material.equipPart != -1 || material.isLock || character.inventory.Exists(obj => obj.gemSocketItemId == materialId))
			{
				found = false;
				Refuse(onError, ErrorDefault, "material " + materialId);
			}
			return material;
		}

		private static ItemEnhancementLimitData Limit(ItemData data)
		{
			ItemEnhancementLimit limit = StaticDataManager.Instance.itemEnhancementLimit;
			return limit == null || !limit.Contains(data.Grade.ToString()) ? null : limit[data.Grade.ToString()];
		}

		private static ItemEnhanceModel EnhanceReply(CharacterModel character, InventoryModel item, bool success)
		{
			ItemEnhanceModel result = new ItemEnhanceModel();
			result.success = success;
			result.resultItem = item;
			result.gold = character.gold;
			result.cash = MockDatabase.Instance.accountModel.cash;
			result.ticketCount = CountOf(MockDatabase.Instance.accountModel.petTicketList, Constants.ITEM_REIDENTIFY_REVALUATION_TICKET);
			result.maoCoin = CountOf(MockDatabase.Instance.accountModel.petTicketList, StaticdataConstants.MAO_COIN);
			return result;
		}

		#endregion

		#region 강화, 재감정, 재세공, 강화 이월

		/// <summary>
		/// One enhance step priced and weighted as the client shows it (SlotData.GetEnhanceCost: the
		/// ItemEnhancement step of the current level in the material's grade column, or the item's
		/// own without a material); the material goes. A cash try always succeeds, as the cash button
		/// shows. A success raises the level; every try counts in enhanceCount.
		/// </summary>
		private static void Enhance(CharacterModel character, long uniqueId, long materialId, string paymentType, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel item = character == null ? null : character.inventory.Find(obj => obj.id == uniqueId);
			ItemData data = Data(item);
			if (data == null || data.EquipInfo == null)
			{
				Refuse(onError, ErrorDefault, "no item " + uniqueId);
				return;
			}
			bool found;
			InventoryModel material = Material(character, item, materialId, onError, out found);
			if (!found)
			{
				return;
			}
			// 확률은 재료의 등급으로 (EnhanceMaterialPageListController 가 보여 주는 값), 재료가 없으면 대상의 등급으로
			ItemData oddsData = material == null ? data : Data(material);
			ItemEnhancementLimitData limit = Limit(data);
			ItemEnhancement.ItemEnhancementStepData step = StaticDataManager.Instance.itemEnhancement == null ? null : StaticDataManager.Instance.itemEnhancement.Step(item.enhanceLevel);
			ItemEnhancement.ItemEnhancementData stepData = step == null ? null : step.Data(oddsData.Grade);
			if (stepData == null || (limit != null && item.enhanceLevel >= limit.EnhancementLimit))
			{
				Refuse(onError, ErrorLimit, "enhance limit");
				return;
			}

			// 비용과 확률은 클라이언트가 보여 주는 SlotData.GetEnhanceCost 그대로
			Lobby.Inventory.SlotData.EnhanceCostInfo cost = Lobby.Inventory.SlotData.GetEnhanceCost(new Lobby.Inventory.SlotData(item), oddsData);
			bool byCash = paymentType == StaticdataConstants.CASH;
			// 캐시는 실패 횟수 (enhanceCount) 만큼 깎인 값 (PopupEnhanceSelectedItem 이 보여 주고 확인하는 finalCash)
			int cash = byCash && item.enhanceCount > 0 ? StaticFunctions.GetDiscountedCash(item.enhanceCount, cost.EnhanceCash) : cost.EnhanceCash;
			if (!Pay(character, byCash ? 0 : cost.EnhanceGold, byCash ? cash : 0, onError))
			{
				return;
			}

			if (material != null)
			{
				character.inventory.Remove(material);
			}
			// 성공은 표의 확률대로, 엔진의 난수 (UnityEngine.Random) 로 뽑는다. 캐시 강화는 반드시 성공한다 (PopupEnhanceSelectedItem 이 100% 로 보인다)
			bool success = byCash || UnityEngine.Random.value < cost.Probability;
			++item.enhanceCount;
			if (success)
			{
				++item.enhanceLevel;
			}
			onResponse(JsonMapper.ToJson(EnhanceReply(character, item, success)));
		}

		/// <summary>
		/// Re-identify draws new status types and values (as many lines as the item has, at least
		/// one); revaluation keeps the types and draws new values. Values fall between the
		/// ItemIdentify Min and Max (MaxExSuperior for ExSuperior items). A material item, when sent,
		/// goes. Paid with SlotData.ReidentifyCostData (gold or cash, of the material when there is one), ReidentifyValuation_Ticket (account tickets) or, for a
		/// revaluation, the Mao coins of ConstantsData for its grade; the counts stop at
		/// ItemEnhancementLimit.
		/// </summary>
		private static void Identify(CharacterModel character, long uniqueId, long materialId, string paymentType, bool reidentify, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel item = character == null ? null : character.inventory.Find(obj => obj.id == uniqueId);
			ItemData data = Data(item);
			ItemIdentify identify = StaticDataManager.Instance.itemIdentifyInfo;
			if (data == null || identify == null || identify.valueList == null || identify.valueList.Count == 0)
			{
				Refuse(onError, ErrorDefault, "no item " + uniqueId);
				return;
			}
			bool found;
			InventoryModel material = Material(character, item, materialId, onError, out found);
			if (!found)
			{
				return;
			}
			ItemEnhancementLimitData limit = Limit(data);
			if (limit != null && (reidentify ? item.reidentifyCount >= limit.ReidentifyLimit : item.revaluationCount >= limit.RevaluationLimit))
			{
				Refuse(onError, ErrorLimit, "identify limit");
				return;
			}

			List<InventoryModel> accountItems = MockDatabase.Instance.accountModel.petTicketList;
			if (paymentType == StaticdataConstants.KEY_ITEM)
			{
				// 강화 창이 보이고 세는 값: 등급의 ItemEnhancementLimit.ReidentifyValuationTicket
				int tickets = limit != null ? limit.ReidentifyValuationTicket : Price(data, ItemData.PriceCategoryType.ReidentifyValuation_Ticket);
				if (!Spend(accountItems, Constants.ITEM_REIDENTIFY_REVALUATION_TICKET, tickets))
				{
					Refuse(onError, ErrorNotEnoughItem, "ticket");
					return;
				}
			}
			else if (paymentType == StaticdataConstants.MAO_COIN)
			{
				ConstantsData.MaoCoinSection row = StaticDataManager.Instance.constants == null ? null : StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.ItemReEvaluate && o.Grade == data.Grade);
				if (row == null || !Spend(accountItems, StaticdataConstants.MAO_COIN, row.Count))
				{
					Refuse(onError, ErrorNotEnoughItem, "mao coin");
					return;
				}
			}
			else
			{
				// 재료를 쓰면 그 재료의 가격 (InventoryManager 의 재료 목록이 보여 주는 값)
				Lobby.Inventory.SlotData.ReidentifyCostInfo price = new Lobby.Inventory.SlotData(material ?? item).ReidentifyCostData;
				if (!Pay(character, paymentType == StaticdataConstants.CASH ? 0 : price.Gold, paymentType == StaticdataConstants.CASH ? price.Cash : 0, onError))
				{
					return;
				}
			}

			if (material != null)
			{
				character.inventory.Remove(material);
			}
			if (item.identifyInfo == null)
			{
				item.identifyInfo = new List<ItemIdentifyModel>();
			}
			if (item.identifyInfo.Count == 0)
			{
				item.identifyInfo.Add(new ItemIdentifyModel());
				reidentify = true;
			}
			List<ItemIdentify.IndentifyValue> candidates = new List<ItemIdentify.IndentifyValue>(identify.valueList);
			foreach (ItemIdentifyModel line in item.identifyInfo)
			{
				ItemIdentify.IndentifyValue value = null;
				if (reidentify && candidates.Count > 0)
				{
					value = candidates[random.Next(candidates.Count)];
					candidates.Remove(value);
					line.statusName = value.StatusTypes.ToString();
				}
				else
				{
					value = identify.valueList.Find(obj => obj.StatusTypes.ToString() == line.statusName);
				}
				if (value != null)
				{
					float max = data.Grade == ItemData.ItemGrade.ExSuperior ? value.MaxExSuperior : value.Max;
					line.value = (float)Math.Round(value.Min + (max - value.Min) * random.NextDouble(), 4);
				}
			}

			if (reidentify) ++item.reidentifyCount; else ++item.revaluationCount;
			onResponse(JsonMapper.ToJson(EnhanceReply(character, item, true)));
		}

		/// <summary>
		/// Moves the material's enhance level to the target and uses up the material; costs are
		/// the ones the client shows (the material's SlotData.GetEnhanceSuccessionCost for the
		/// target): gold or cash plus ITEM_SUCCESSION_MATERIAL items.
		/// </summary>
		private static void SucceedEnhancement(CharacterModel character, long targetId, long materialId, string paymentType, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel target = character == null ? null : character.inventory.Find(obj => obj.id == targetId);
			InventoryModel material = character == null ? null : character.inventory.Find(obj => obj.id == materialId);
			if (Data(target) == null || Data(material) == null || target == material || material.equipPart != -1 || material.enhanceLevel <= target.enhanceLevel)
			{
				Refuse(onError, ErrorDefault, "succession " + targetId + " " + materialId);
				return;
			}

			// 강화 수치를 내주는 쪽 (재료) 이 받는 쪽의 데이터로 센다 (PopupEnhanceSelectedItem 과 같다)
			Lobby.Inventory.SlotData.EnhanceSuccessionCostInfo cost = new Lobby.Inventory.SlotData(material).GetEnhanceSuccessionCost(Data(target));
			bool byCash = paymentType == StaticdataConstants.CASH;
			int materialCount = byCash ? cost.CashMaterial : cost.GoldMaterial;
			if (CountOf(character.inventory, Constants.ITEM_SUCCESSION_MATERIAL) < materialCount)
			{
				Refuse(onError, ErrorNotEnoughItem, "succession material");
				return;
			}
			if (!Pay(character, byCash ? 0 : cost.Gold, byCash ? cost.Cash : 0, onError))
			{
				return;
			}
			SpendItem(character, Constants.ITEM_SUCCESSION_MATERIAL, materialCount);

			target.enhanceLevel = material.enhanceLevel;
			material.count = 0;
			character.inventory.Remove(material);

			ItemSuccessionModel result = new ItemSuccessionModel();
			result.resultItem = target;
			result.gold = character.gold;
			result.cash = MockDatabase.Instance.accountModel.cash;
			result.inventory.Add(target);
			result.inventory.Add(material);
			InventoryModel materials = character.inventory.Find(obj => obj.itemId == Constants.ITEM_SUCCESSION_MATERIAL);
			if (materials != null)
			{
				result.inventory.Add(materials);
			}
			onResponse(JsonMapper.ToJson(result));
		}

		#endregion

		#region 조합

		/// <summary>
		/// Combines the listed unequipped items of one grade. Every SlotCount materials (all of them
		/// when not sent) make one item: UPGRADE and CHOOSE_PART one grade up, CHANGE_PART and
		/// LEVEL_UPGRADE the same grade; CHOOSE_PART gives the asked PartType, the others a random
		/// equipment part. The gold is InventoryManager.GetCombinationGoldCost for the group, the lapis
		/// its GetCombinationLapisCost. A single combine with fewer materials than SlotCount has its
		/// other slots filled with cash: ConstantsData.CombineMaterialCashList of the grade each.
		/// </summary>
		private static void Combine(CharacterModel character, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			List<long> idList = ToIdList(param["ItemIdList"]);
			List<InventoryModel> materials = new List<InventoryModel>();
			foreach (long id in idList)
			{
				InventoryModel material = character == null ? null : character.inventory.Find(obj => obj.id == id);
				if (Data(material) == null || material.equipPart != -1 || materials.Contains(material))
				{
					Refuse(onError, ErrorDefault, "material " + id);
					return;
				}
				materials.Add(material);
			}
			if (materials.Count == 0)
			{
				Refuse(onError, ErrorDefault, "no material");
				return;
			}

			InventoryManager.CombineType type = InventoryManager.CombineType.UPGRADE;
			if (param["CombineType"] != null)
			{
				type = (InventoryManager.CombineType)Enum.Parse(typeof(InventoryManager.CombineType), param["CombineType"].ToString(), true);
			}
			ItemData.ItemGrade grade = Data(materials[0]).Grade;
			int slotCount = param["SlotCount"] == null ? materials.Count : Math.Max(1, Convert.ToInt32(param["SlotCount"]));
			// 한 번의 조합에서 아이템 없는 칸은 캐시로 채운 칸: 승급 탭의 슈페리어 아래 등급만 (PopupCombineSelectGrade.fillWithCash)
			int cashSlots = Math.Max(0, slotCount - materials.Count);
			int groups = cashSlots > 0 ? 1 : materials.Count / slotCount;
			int part = param["PartType"] == null ? -1 : Convert.ToInt32(param["PartType"]);
			ItemData.ItemGrade resultGrade = (type == InventoryManager.CombineType.UPGRADE || type == InventoryManager.CombineType.CHOOSE_PART) && grade < ItemData.ItemGrade.ExSuperior ? grade + 1 : grade;
			if (groups == 0 || materials.Exists(obj => Data(obj).Grade != grade) || (cashSlots > 0 && (type != InventoryManager.CombineType.UPGRADE || grade >= ItemData.ItemGrade.Superior)))
			{
				Refuse(onError, ErrorDefault, "materials");
				return;
			}

			int gold = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombinationGoldCost(grade, slotCount, type) * groups;
			int lapis = SingletonMonoBehaviour<InventoryManager>.Instance.GetCombinationLapisCost(slotCount, type) * groups;
			// 칸마다 그 등급의 CombineMaterialCashList (재료 창과 결과 창이 보이는 값)
			int cash = cashSlots * StaticDataManager.Instance.constants.CombineMaterialCashList[(int)grade];
			if (CountOf(character.inventory, StaticdataConstants.LAPIS) < lapis)
			{
				Refuse(onError, ErrorNotEnoughItem, "lapis");
				return;
			}
			if (!Pay(character, gold, cash, onError))
			{
				return;
			}

			ItemCombineModel result = new ItemCombineModel();
			// 쓴 라피스는 새 개수로 (UICombineManager 는 결과 목록의 라피스를 빼고 보여 준다)
			if (lapis > 0 && SpendItem(character, StaticdataConstants.LAPIS, lapis))
			{
				result.updateItemList.Add(character.inventory.Find(obj => obj.itemId == StaticdataConstants.LAPIS));
			}
			for (int i = 0; i < groups * slotCount - cashSlots; i++)
			{
				character.inventory.Remove(materials[i]);
				result.removeItemList.Add(materials[i].id);
			}
			for (int i = 0; i < groups; i++)
			{
				InventoryModel made = MakeEquipment(character, resultGrade, type == InventoryManager.CombineType.CHOOSE_PART ? part : -1, Data(materials[i * slotCount]));
				if (made == null) continue;
				character.inventory.Add(made);
				remainReCombine[made.id] = MaxReCombineCount;
				result.updateItemList.Add(made);
			}
			result.gold = character.gold;
			result.cash = MockDatabase.Instance.accountModel.cash;
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// Replaces a combine result by another random item of its grade for the Mao coins of the
		/// round (ConstantsData.maoCoin ItemReCombine), at most MaxReCombineCount times.
		/// </summary>
		private static void ReCombine(CharacterModel character, long uniqueId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel item = character == null ? null : character.inventory.Find(obj => obj.id == uniqueId);
			ItemData data = Data(item);
			int remain;
			if (data == null || !remainReCombine.TryGetValue(uniqueId, out remain) || remain <= 0)
			{
				Refuse(onError, ErrorLimit, "no re-combine for " + uniqueId);
				return;
			}
			int round = MaxReCombineCount - remain + 1;
			ConstantsData.MaoCoinSection row = StaticDataManager.Instance.constants == null ? null : StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.ItemReCombine && o.Grade == data.Grade && o.Round == round);
			if (row == null || !Spend(MockDatabase.Instance.accountModel.petTicketList, StaticdataConstants.MAO_COIN, row.Count))
			{
				Refuse(onError, ErrorNotEnoughItem, "mao coin");
				return;
			}

			InventoryModel made = MakeEquipment(character, data.Grade, -1, data);
			ItemReCombineModel result = new ItemReCombineModel();
			if (made != null)
			{
				character.inventory.Remove(item);
				remainReCombine.Remove(uniqueId);
				character.inventory.Add(made);
				remainReCombine[made.id] = remain - 1;
				result.removeItemList.Add(uniqueId);
				result.updateItemList.Add(made);
			}
			result.remainReCombineCount = made == null ? remain : remain - 1;
			result.maoCoin = CountOf(MockDatabase.Instance.accountModel.petTicketList, StaticdataConstants.MAO_COIN);
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// A random equipment item (weapon to ring) of the grade that the character's class can
		/// wear, of the part when part >= 0; a weapon keeps the category of the sample weapon.
		/// </summary>
		private static InventoryModel MakeEquipment(CharacterModel character, ItemData.ItemGrade grade, int part, ItemData sample)
		{
			ClassData classData = StaticDataManager.Instance.ClassInfo.ContainKey(character.classType.ToString()) ? StaticDataManager.Instance.ClassInfo[character.classType.ToString()] : null;
			List<ItemData> candidates = new List<ItemData>();
			foreach (ItemData data in StaticDataManager.Instance.itemInfo.Values)
			{
				if (data.EquipInfo == null || data.Grade != grade || !ItemData.IsEnhanceable(data.EquipInfo.Part)) continue;
				if (part >= 0 && (int)data.EquipInfo.Part != part) continue;
				if (data.EquipInfo.Part == ItemData.Equip.PartType.WEAPON)
				{
					if (sample != null && sample.EquipInfo != null && sample.EquipInfo.Part == ItemData.Equip.PartType.WEAPON && data.EquipInfo.Category != sample.EquipInfo.Category) continue;
				}
				// 어느 부위든 직업의 계열 장비만 낄 수 있다 (Validator)
				if (classData != null && classData.ItemCategoryAbleToEquip != null && !classData.ItemCategoryAbleToEquip.Contains(data.EquipInfo.Category)) continue;
				candidates.Add(data);
			}
			if (candidates.Count == 0)
			{
				return null;
			}
			return NewItem(candidates[random.Next(candidates.Count)].Id, 1);
		}

		#endregion

		#region 승급, 초월, 흡수

		/// <summary>
		/// The ItemUpgradeModel routes. upgrade: the target becomes its SlotData.UpgradeVersionItem
		/// (ItemUpgradeData gold/lapis of the max-level upgrade's row, MAX_CHARACTER_LEVEL - 5; with GOLD_/CASH_SUCCESSION it keeps its enhance level and pays
		/// GetEnhanceSuccessionCost). ex/upgrade: a Superior enhanced to COMBINE_EXSUPERIOR_MAXLEVEL becomes the
		/// ExSuperior item of its part and category (ItemExUpgradeData requirement of its part and
		/// equip level). ex/promote: one more ex level, kept as count - 1 like SlotData reads it
		/// (ItemExPromoteData gold/lapis of the level it goes to). ex/absorb: the target's one absorbInfo
		/// becomes the first material gem's category at the second (opal) material's level, for
		/// ItemExAbsorbData's gold/lapis of that level. The materials (MaterialIdList) go.
		/// </summary>
		private static void Upgrade(CharacterModel character, string route, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			long targetId = ToId(param["ItemUniqueId"]);
			InventoryModel target = character == null ? null : character.inventory.Find(obj => obj.id == targetId);
			ItemData data = Data(target);
			List<InventoryModel> materials = new List<InventoryModel>();
			foreach (long id in ToIdList(param["MaterialIdList"]))
			{
				InventoryModel material = character == null ? null : character.inventory.Find(obj => obj.id == id);
				if (Data(material) == null || material == target || material.equipPart != -1 || material.isLock || materials.Contains(material))
				{
					Refuse(onError, ErrorDefault, "material " + id);
					return;
				}
				materials.Add(material);
			}
			if (data == null || data.EquipInfo == null)
			{
				Refuse(onError, ErrorDefault, "no item " + targetId);
				return;
			}

			int gold = 0, cash = 0, lapis = 0, successionMaterial = 0;
			ItemData result = data;
			if (route == "upgrade")
			{
				Lobby.Inventory.SlotData slot = new Lobby.Inventory.SlotData(target);
				result = slot.UpgradeVersionItem;
				// 최고 레벨 조합의 줄: 최고 레벨 5 아래 (UICombineManager.OnSelectSuperiorMaxLevel 이 보여 주는 것)
				ItemUpgradeGradeData row = StaticDataManager.Instance.itemUpgradeData == null ? null : StaticDataManager.Instance.itemUpgradeData.GetUpgradeData(Constants.MAX_CHARACTER_LEVEL - 5, data.Grade);
				if (row != null)
				{
					gold += row.gold;
					lapis += row.lapis;
				}
				string upgradeType = param["UpgradeType"] as string;
				if (result != null && (upgradeType == "GOLD_SUCCESSION" || upgradeType == "CASH_SUCCESSION"))
				{
					Lobby.Inventory.SlotData.EnhanceSuccessionCostInfo cost = slot.GetEnhanceSuccessionCost(result);
					bool byCash = upgradeType == "CASH_SUCCESSION";
					gold += byCash ? 0 : cost.Gold;
					cash += byCash ? cost.Cash : 0;
					successionMaterial = byCash ? cost.CashMaterial : cost.GoldMaterial;
				}
			}
			else if (route == "ex/upgrade")
			{
				result = null;
				// 대상은 COMBINE_EXSUPERIOR_MAXLEVEL 까지 강화한 슈페리어 (UICombineManager 의 대상 목록)
				foreach (ItemData other in StaticDataManager.Instance.itemInfo.Values)
				{
					if (data.Grade == ItemData.ItemGrade.Superior && target.enhanceLevel >= Constants.COMBINE_EXSUPERIOR_MAXLEVEL && other.Grade == ItemData.ItemGrade.ExSuperior && other.EquipInfo != null && other.EquipInfo.Part == data.EquipInfo.Part && other.EquipInfo.Category == data.EquipInfo.Category)
					{
						result = other;
						break;
					}
				}
				if (StaticDataManager.Instance.itemExUpgradeData != null && StaticDataManager.Instance.itemExUpgradeData.targetGradeDataList != null)
				{
					foreach (ItemExUpgradeData.TargetGradeData grade in StaticDataManager.Instance.itemExUpgradeData.targetGradeDataList)
					{
						if (grade.grade != ItemData.ItemGrade.ExSuperior || grade.requirement == null) continue;
						// 값은 대상의 부위와 장착 레벨의 줄 (PopupCombineSelectGrade 가 보여 주는 것)
						ItemExUpgradeData.Requirement requirement = grade.requirement.Find(obj => obj.part == data.EquipInfo.Part && obj.level == data.EquipInfo.LimitLevel);
						if (requirement == null)
						{
							result = null;
							continue;
						}
						gold += requirement.gold;
						lapis += requirement.Lapis;
						break;
					}
				}
			}
			else if (route == "ex/promote")
			{
				TargetLevelData level = StaticDataManager.Instance.itemExPromoteData == null || StaticDataManager.Instance.itemExPromoteData.targetLevelDataList == null ? null
					: StaticDataManager.Instance.itemExPromoteData.targetLevelDataList.Find(obj => obj.exLevel == Math.Max(1, target.count));   // 올라갈 초월 단계의 줄
				Requirement requirement = level == null || level.requirements == null ? null : level.requirements.Find(obj => obj.part == data.EquipInfo.Part);
				if (data.Grade != ItemData.ItemGrade.ExSuperior || requirement == null)
				{
					Refuse(onError, ErrorLimit, "ex promote");
					return;
				}
				gold += requirement.gold;
				lapis += requirement.lapis;
			}
			else if (route == "ex/absorb")
			{
				// 재료는 COMBINE_EXSUPERIOR_SOCKETLEVEL 이상의 보석 (오팔 아닌) 과 COMBINE_EXSUPERIOR_OPALLEVEL 이상의 오팔, 값은 ItemExAbsorbData 의
				// 오팔 단계 줄 (PopupCombineSelectGrade 가 보여 주는 것)
				if (materials.Count != 2 || data.Grade != ItemData.ItemGrade.ExSuperior || Data(materials[0]).EquipInfo.Part != ItemData.Equip.PartType.SOCKET
					|| Data(materials[0]).EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL || materials[0].enhanceLevel < Constants.COMBINE_EXSUPERIOR_SOCKETLEVEL
					|| Data(materials[1]).EquipInfo.Category != ItemData.Equip.CategoryType.SOCKET_OPAL || materials[1].enhanceLevel < Constants.COMBINE_EXSUPERIOR_OPALLEVEL)
				{
					result = null;
				}
				else
				{
					float value;
					int absorbGold, absorbLapis;
					StaticDataManager.Instance.itemAbsorbInfo.GetAbsorbInfo(materials[1].enhanceLevel, Data(materials[0]).EquipInfo.Category, out value, out absorbGold, out absorbLapis);
					gold += absorbGold;
					lapis += absorbLapis;
				}
			}
			if (result == null)
			{
				Refuse(onError, ErrorLimit, route);
				return;
			}

			if (CountOf(character.inventory, StaticdataConstants.LAPIS) < lapis || CountOf(character.inventory, Constants.ITEM_SUCCESSION_MATERIAL) < successionMaterial)
			{
				Refuse(onError, ErrorNotEnoughItem, "lapis or succession material");
				return;
			}
			if (!Pay(character, gold, cash, onError))
			{
				return;
			}

			ItemUpgradeModel reply = new ItemUpgradeModel();
			reply.updateItemList = new List<InventoryModel>();
			reply.deleteItemList = new List<InventoryModel>();
			foreach (string itemId in new string[] { StaticdataConstants.LAPIS, Constants.ITEM_SUCCESSION_MATERIAL })
			{
				int count = itemId == StaticdataConstants.LAPIS ? lapis : successionMaterial;
				if (count > 0 && SpendItem(character, itemId, count))
				{
					reply.updateItemList.Add(character.inventory.Find(obj => obj.itemId == itemId));
				}
			}
			foreach (InventoryModel material in materials)
			{
				character.inventory.Remove(material);
				reply.deleteItemList.Add(material);
			}

			if (route == "ex/promote")
			{
				target.count = Math.Max(1, target.count) + 1;
				reply.resultItem = target;
			}
			else if (route == "ex/absorb")
			{
				// 흡수는 하나: 첫 재료 (보석) 의 종류가 능력치를, 둘째 재료 (오팔) 의 강화 단계가 수치를 정하고, 전에 흡수한 것을 바꾼다
				// (UICombineManager.OnPopupRequestExAbsorbItem 이 보여 주는 대로)
				ItemAbsorbModel absorb = new ItemAbsorbModel();
				absorb.equipmentCategory = Data(materials[0]).EquipInfo.Category.ToString();
				absorb.value = materials[materials.Count - 1].enhanceLevel;
				target.absorbInfo = new List<ItemAbsorbModel> { absorb };
				reply.resultItem = target;
			}
			else
			{
				InventoryModel made = NewItem(result.Id, 1);
				made.equipPart = target.equipPart;
				made.enhanceLevel = route == "upgrade" && successionMaterial > 0 ? target.enhanceLevel : 0;
				made.identifyInfo = target.identifyInfo;
				character.inventory.Remove(target);
				character.inventory.Add(made);
				reply.deleteItemList.Add(target);
				reply.resultItem = made;
			}
			reply.gold = character.gold;
			reply.cash = MockDatabase.Instance.accountModel.cash;
			onResponse(JsonMapper.ToJson(reply));
		}

		#endregion

		#region 보석

		/// <summary>
		/// Carves (or re-carves) a gem socket into an equipment (an accessory gets an opal socket,
		/// which stays; other parts a random one of ruby to onyx other than their own):
		/// SocketCarvingIngredientData of its grade gives the lapis and the gold (with a material
		/// equipment, which goes) or the cash.
		/// </summary>
		private static void SocketCarving(CharacterModel character, long targetId, long materialId, string paymentType, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel target = character == null ? null : character.inventory.Find(obj => obj.id == targetId);
			InventoryModel material = materialId == 0 || character == null ? null : character.inventory.Find(obj => obj.id == materialId);
			ItemData data = Data(target);
			SocketCarvingIngredientData.IngredientData row = data == null || StaticDataManager.Instance.socketCarvingIngredientData == null ? null
				: StaticDataManager.Instance.socketCarvingIngredientData.SocketCarvingIngredientList.Find(obj => obj.Grade == data.Grade);
			bool byCash = paymentType == StaticdataConstants.CASH;
			if (row == null || !ItemData.IsSocketCarvingAvailable(data.EquipInfo.Part) || target.gemSocketType == SocketType.Opal || (!byCash && (Data(material) == null || material == target || material.equipPart != -1 || material.isLock)))
			{
				Refuse(onError, ErrorDefault, "socket carving " + targetId);
				return;
			}
			if (CountOf(character.inventory, StaticdataConstants.LAPIS) < row.Lapis)
			{
				Refuse(onError, ErrorNotEnoughItem, "lapis");
				return;
			}
			if (!Pay(character, byCash ? 0 : row.Gold, byCash ? row.Cash : 0, onError))
			{
				return;
			}
			SpendItem(character, StaticdataConstants.LAPIS, row.Lapis);

			SocketCarvingResultModel reply = new SocketCarvingResultModel();
			reply.updateItemList = new List<InventoryModel>();
			reply.removeItemList = new List<long>();
			if (!byCash)
			{
				character.inventory.Remove(material);
				reply.removeItemList.Add(material.id);
			}
			// 장신구는 오팔 소켓, 다른 장비는 지금 것이 아닌 루비~오닉스 중 하나 (PopupEnhanceSelectedItem 이 보여 주는 대로)
			if (new Lobby.Inventory.SlotData(target).IsAccessory)
			{
				target.gemSocketType = SocketType.Opal;
			}
			else
			{
				int part = (int)target.gemSocketType;
				while (part == (int)target.gemSocketType)
				{
					part = 1 + random.Next((int)SocketType.Onyx);
				}
				target.gemSocketType = (SocketType)part;
			}
			reply.resultItem = target;
			reply.gold = character.gold;
			reply.cash = MockDatabase.Instance.accountModel.cash;
			reply.lapis = CountOf(character.inventory, StaticdataConstants.LAPIS);
			onResponse(JsonMapper.ToJson(reply));
		}

		/// <summary>
		/// Opens the next gem slot of the character: SocketInvenData's row for it gives the level
		/// it needs and its cash.
		/// </summary>
		private static void OpenSocket(CharacterModel character, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			SocketInvenData slots = StaticDataManager.Instance.socketInvenData;
			if (character == null || slots == null || slots.SocketSlotDataList == null || character.socketCount >= slots.SocketSlotDataList.Count)
			{
				Refuse(onError, ErrorLimit, "no more gem slots");
				return;
			}
			SocketOpenCondition condition = slots.SocketSlotDataList[character.socketCount].SocketOpenCondition;
			if (condition != null && condition.Level > character.level)
			{
				Refuse(onError, (int)UISocketManager.ErrorType.NotEnoughLevel, "level " + condition.Level);
				return;
			}
			int cash = condition == null ? 0 : condition.Cash;
			// 보석 화면의 오류 코드 (UISocketManager.ErrorType)
			if (MockDatabase.Instance.accountModel.cash < cash)
			{
				Refuse(onError, (int)UISocketManager.ErrorType.NotEnoughCash, "cash");
				return;
			}
			Pay(character, 0, cash, onError);
			++character.socketCount;
			OpenSocketModel reply = new OpenSocketModel();
			reply.cash = cash;
			reply.socketInvenCount = character.socketCount;
			onResponse(JsonMapper.ToJson(reply));
		}

		/// <summary>
		/// socket/enhance: Count tries, each on a gem of the same id and level (an opal on a
		/// SOCKET_ENHANCEMENT_STONE, odds from OpalEnhancementProb as PopupSocketEnhance shows
		/// them), paid as SocketEnhancement / OpalEnhancement's step says (gold or cash, and lapis).
		/// enhanceAbsorbedSocket: the opal absorbed into an equipment (absorbInfo[0], from level
		/// COMBINE_EXSUPERIOR_OPALLEVEL) by ItemExAbsorbOpalEnhancement, on a stone like an opal. gemCrafting: Gemcrafting's step of the gem's
		/// reidentifyCount for its category: gold, essence and the material gem.
		/// </summary>
		private static void SocketUpgrade(CharacterModel character, string route, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			long targetId = ToId(param["ItemUniqueId"]);
			InventoryModel target = character == null ? null : character.inventory.Find(obj => obj.id == targetId);
			ItemData data = Data(target);
			if (data == null || data.EquipInfo == null)
			{
				Refuse(onError, (int)UISocketManager.ErrorType.NotExist, "no item " + targetId);
				return;
			}
			bool byCash = param["PaymentType"] as string == StaticdataConstants.CASH;
			int tries = route == "socket/enhance" && param["Count"] != null ? Math.Max(1, Convert.ToInt32(param["Count"])) : 1;
			long firstMaterialId = param["MaterialUniqueId"] == null ? -1 : ToId(param["MaterialUniqueId"]);

			SocketUpgradeModel reply = new SocketUpgradeModel();
			reply.resultItemList = new List<InventoryModel>();
			for (int i = 0; i < tries; i++)
			{
				float probability;
				int gold, cash, lapis;
				string essenceId = null;
				int essence = 0;
				InventoryModel material = null;
				bool isOpal = data.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL;

				if (route == "gemCrafting")
				{
					Gemcrafting crafting = StaticDataManager.Instance.gemcrafting;
					Gemcrafting.GemcraftingData step = crafting == null || crafting.stepDataList == null || target.reidentifyCount >= crafting.stepDataList.Count ? null
						: crafting.stepDataList[target.reidentifyCount].dataList.Find(obj => obj.type == data.EquipInfo.Category.ToString());
					if (step == null) break;
					probability = step.probability;
					gold = step.gold;
					cash = 0;
					lapis = 0;
					if (step.essence != null)
					{
						essenceId = step.essence.type;
						essence = step.essence.value;
					}
					material = firstMaterialId <= 0 ? null : character.inventory.Find(obj => obj.id == firstMaterialId);
					// 재료는 공예 단계의 SocketList 종류인 다른 보석 (장착 안 했고, 잠그지 않았고, 박혀 있지 않은 것)
					if (Data(material) == null || material == target || step.socketList == null || !step.socketList.Exists(gem => gem.gem == Data(material).EquipInfo.Category.ToString())
						|| material.equipPart != -1 || material.isLock || character.inventory.Exists(item => item.gemSocketItemId == material.id))
					{
						Refuse(onError, (int)UISocketManager.ErrorType.NotEnoughEnhMaterial, "gemcrafting material");
						return;
					}
				}
				else if (route == "enhanceAbsorbedSocket")
				{
					if (target.absorbInfo == null || target.absorbInfo.Count == 0) break;
					ItemExAbsorbOpalEnhancement table = StaticDataManager.Instance.itemExAbsorbOpalEnhancement;
					// 흡수된 오팔은 COMBINE_EXSUPERIOR_OPALLEVEL 단계부터라 표는 그만큼 뺀 줄부터 (PopupSocketEnhance 와 같다)
					int level = target.absorbInfo[0].value - Constants.COMBINE_EXSUPERIOR_OPALLEVEL;
					if (table == null || table.stepDataList == null || level < 0 || level >= table.stepDataList.Count) break;
					ItemExAbsorbOpalEnhancement.ItemExAbsorbOpalEnhancementData step = table.stepDataList[level];
					gold = byCash ? 0 : step.gold;
					cash = byCash ? step.cash : 0;
					lapis = step.lapis;
					// 확률은 오팔처럼 강화석의 단계로, 강화석 하나를 쓴다
					material = OpalStone(character, target.absorbInfo[0].value, out probability);
					if (material == null) break;
				}
				else
				{
					SocketEnhancement table = isOpal ? StaticDataManager.Instance.opalEnhancement : StaticDataManager.Instance.socketEnhancement;
					if (table == null || table.stepDataList == null || target.enhanceLevel >= table.stepDataList.Count) break;
					SocketEnhancement.SocketEnhancementData step = table.stepDataList[target.enhanceLevel];
					probability = step.probability;
					gold = byCash ? 0 : step.gold;
					cash = byCash ? step.cash : 0;
					lapis = step.lapis;
					if (isOpal)
					{
						material = OpalStone(character, target.enhanceLevel, out probability);
						if (material == null) break;
					}
					else
					{
						material = character.inventory.Find(obj => obj != target && obj.itemId == target.itemId && obj.enhanceLevel == target.enhanceLevel && obj.count > 0
							&& obj.equipPart == -1 && !obj.isLock && !character.inventory.Exists(item => item.gemSocketItemId == obj.id)
							&& (i > 0 || firstMaterialId <= 0 || obj.id == firstMaterialId));
						if (material == null) break;
					}
				}

				if (CountOf(character.inventory, StaticdataConstants.LAPIS) < lapis || (essenceId != null && CountOf(character.inventory, essenceId) < essence))
				{
					if (i == 0) Refuse(onError, (int)UISocketManager.ErrorType.NotEnoughEnhMaterial, "lapis or essence");
					if (i == 0) return;
					break;
				}
				if (character.gold < gold || MockDatabase.Instance.accountModel.cash < cash)
				{
					if (i == 0) Refuse(onError, (int)(character.gold < gold ? UISocketManager.ErrorType.NotEnoughGold : UISocketManager.ErrorType.NotEnoughCash), "gold or cash");
					if (i == 0) return;
					break;
				}
				Pay(character, gold, cash, onError);
				SpendItem(character, StaticdataConstants.LAPIS, lapis);
				if (essenceId != null) SpendItem(character, essenceId, essence);
				if (material != null)
				{
					if (--material.count <= 0)
					{
						material.count = 0;
						character.inventory.Remove(material);
					}
					if (!reply.resultItemList.Contains(material)) reply.resultItemList.Add(material);
				}

				float chance = probability > 1f ? probability / 100f : probability;
				if (UnityEngine.Random.value < chance)
				{
					++reply.successCount;
					if (route == "gemCrafting") ++target.reidentifyCount;
					else if (route == "enhanceAbsorbedSocket") ++target.absorbInfo[0].value;
					else ++target.enhanceLevel;
				}
			}
			foreach (string itemId in new string[] { StaticdataConstants.LAPIS, "DarkEssence", "LightEssence", "NatureEssence" })
			{
				InventoryModel stack = character.inventory.Find(obj => obj.itemId == itemId);
				if (stack != null && !reply.resultItemList.Contains(stack)) reply.resultItemList.Add(stack);
			}
			reply.resultItemList.Add(target);
			reply.gold = character.gold;
			reply.cash = MockDatabase.Instance.accountModel.cash;
			onResponse(JsonMapper.ToJson(reply));
		}

		/// <summary>
		/// The enhancement stone an opal of the level uses, and the odds it gives (OpalEnhancementProb
		/// by the stone's level, which the client keeps as the stack's enhanceLevel); null without one.
		/// </summary>
		private static InventoryModel OpalStone(CharacterModel character, int opalLevel, out float probability)
		{
			probability = 0f;
			InventoryModel stone = character.inventory.Find(obj => obj.itemId == StaticdataConstants.SOCKET_ENHANCEMENT_STONE && obj.count > 0);
			OpalEnhancementProb odds = StaticDataManager.Instance.opalEnhancementProbInfo;
			if (stone == null || odds == null || odds.stepInfos == null || odds.stepInfos.Count == 0)
			{
				return null;
			}
			int index = Math.Max(0, Math.Min(odds.stepInfos.Count - 1, Math.Min(8, stone.enhanceLevel * 2 - (opalLevel + 1) - odds.stepInfos[0].ingredientLevel)));
			probability = odds.stepInfos[index].probability;
			return stone;
		}

		/// <summary>
		/// Sets a gem into the carved socket of an equipment; a gem set there before comes out.
		/// </summary>
		private static void EquipGem(CharacterModel character, long itemId, long gemId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel item = character == null ? null : character.inventory.Find(obj => obj.id == itemId);
			InventoryModel gem = character == null ? null : character.inventory.Find(obj => obj.id == gemId);
			ItemData gemData = Data(gem);
			if (Data(item) == null || gemData == null || gemData.EquipInfo.Part != ItemData.Equip.PartType.SOCKET || item.gemSocketType == SocketType.None
				|| gem.equipPart != -1 || character.inventory.Exists(obj => obj.gemSocketItemId == gemId))
			{
				Refuse(onError, (int)UISocketManager.ErrorType.WrongPart, "gem socket");
				return;
			}
			EquipGemSocketResultModel reply = new EquipGemSocketResultModel();
			reply.socketItemList = new List<InventoryModel>();
			InventoryModel old = item.gemSocketItemId == 0 ? null : character.inventory.Find(obj => obj.id == item.gemSocketItemId);
			if (old != null)
			{
				old.equipPart = -1;
				reply.socketItemList.Add(old);
			}
			// 장비에 박힌 보석은 세공 소켓 부위에 장착된 것이다
			item.gemSocketItemId = gemId;
			gem.equipPart = (int)ItemData.Equip.PartType.SOCKET_CARVING;
			reply.socketItemList.Add(gem);
			reply.resultItem = item;
			onResponse(JsonMapper.ToJson(reply));
		}

		/// <summary>
		/// Takes the gem out of an equipment's socket for GemSocketUnequipPrice's gold (row 1 for an
		/// opal, row 0 otherwise, by the gem's enhance level), as UISocketManager shows it.
		/// </summary>
		private static void UnequipGem(CharacterModel character, long itemId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel item = character == null ? null : character.inventory.Find(obj => obj.id == itemId);
			InventoryModel gem = item == null || item.gemSocketItemId == 0 ? null : character.inventory.Find(obj => obj.id == item.gemSocketItemId);
			ItemData gemData = Data(gem);
			GemSocketUnequipPrice prices = StaticDataManager.Instance.gemSocketUnequipPriceInfo;
			if (gemData == null)
			{
				Refuse(onError, (int)UISocketManager.ErrorType.NotExist, "no gem in " + itemId);
				return;
			}
			int row = gemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL ? 1 : 0;
			int gold = prices == null || prices.priceInfos == null || row >= prices.priceInfos.Count || gem.enhanceLevel >= prices.priceInfos[row].price.Count ? 0 : prices.priceInfos[row].price[gem.enhanceLevel];
			// 보석 화면의 오류 코드 (UISocketManager.ErrorType)
			if (character.gold < gold)
			{
				Refuse(onError, (int)UISocketManager.ErrorType.NotEnoughGold, "gold");
				return;
			}
			Pay(character, gold, 0, onError);
			item.gemSocketItemId = 0;
			gem.equipPart = -1;
			UnequipGemSocketResultModel reply = new UnequipGemSocketResultModel();
			reply.socketItemList = new List<InventoryModel> { gem };
			reply.socketItem = gem;
			reply.resultItem = item;
			reply.gold = character.gold;
			onResponse(JsonMapper.ToJson(reply));
		}

		#endregion
	}
}
