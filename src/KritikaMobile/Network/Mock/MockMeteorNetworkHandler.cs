/*
 * Serves the meteor requests of the offline mock backend against the in-memory account in
 * MockDatabase. Do matches the URL path, reads the request Hashtable and calls one handler. Each
 * handler checks every id before changing anything, then edits the shared meteorList and character
 * and answers with JSON through onResponse, or through MockItemNetworkHandler.Refuse on onError.
 * Reply builds the shared response from the changed meteors, the removed ids and current balances.
 * A meteor's equipped positions are packed into two integers, read by SlotIn and written by
 * SetSlot.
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
	/// Answers Meteor/* offline in the MeteorResponseModel that MeteorInventoryController reads.
	/// Meteors are the account's (accountModel.meteorList). An equipped meteor carries the
	/// character id, in meteorSet the bit of each set it is in (MeteorInventoryController.MeteorSet:
	/// set n is 1 &lt;&lt; (n - 1)) and in equipSlot its slot in each set as the decimal digit n
	/// (set 1 the ones, set 2 the tens, set 3 the hundreds).
	/// </summary>
	public class MockMeteorNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const string KCOIN = "KCOIN";

		/// <summary>
		/// Returns false when the URL is not a meteor URL or no path below matches, so the caller
		/// can look elsewhere. It returns true once a handler has answered, whether by onResponse
		/// or by onError.
		/// </summary>
		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (!url.Contains("/meteor/"))
			{
				return false;
			}
			CharacterModel character = MockItemNetworkHandler.FindCharacter(url);
			// meteorList is created here before any branch runs, because Find and every handler
			// dereference it.
			AccountModel account = MockDatabase.Instance.accountModel;
			if (account.meteorList == null)
			{
				account.meteorList = new List<InventoryModel>();
			}

			if (matchUrl(url, "account/{0}/character/{1}/meteor/levelup"))
			{
				LevelUp(character, MockItemNetworkHandler.ToId(param["BaseId"]), MockItemNetworkHandler.ToIdList(param["IngredientIdList"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/meteor/equip"))
			{
				Equip(character, MockItemNetworkHandler.ToId(param["EquipId"]), Convert.ToInt32(param["EquipSlot"]), Convert.ToInt32(param["MeteorSet"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/meteor/combine"))
			{
				Combine(character, MockItemNetworkHandler.ToId(param["BaseId"]), MockItemNetworkHandler.ToId(param["IngredientId"]), false, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/meteor/evolution"))
			{
				Combine(character, MockItemNetworkHandler.ToId(param["BaseId"]), MockItemNetworkHandler.ToId(param["IngredientId"]), true, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/meteor/sell"))
			{
				Sell(character, MockItemNetworkHandler.ToIdList(param["IngredientIdList"]), Convert.ToInt32(param["Type"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/meteor/lock"))
			{
				InventoryModel meteor = Find(MockItemNetworkHandler.ToId(param["BaseId"]));
				if (meteor == null)
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "no meteor");
					return true;
				}
				meteor.isLock = Convert.ToBoolean(param["IsLock"]);
				// Lock changes only the flag and answers with that one meteor and an empty deleted
				// list.
				onResponse(JsonMapper.ToJson(Reply(character, new List<InventoryModel> { meteor }, new List<long>())));
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/meteor/identify"))
			{
				Identify(character, MockItemNetworkHandler.ToId(param["BaseId"]), param["PaymentType"] as string, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/meteor/setgroup"))
			{
				int set = Convert.ToInt32(param["MeteorSet"]);
				if (character == null || set < 1 || set > 3)
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "meteor set " + set);
					return true;
				}
				// Only 1 to 3 are accepted, matching the three sets packed in each meteor's
				// meteorSet bits and equipSlot digits. The reply is the character model itself,
				// not a MeteorResponseModel.
				character.meteorSet = set;
				onResponse(JsonMapper.ToJson(character));
				return true;
			}
			return false;
		}

		private static InventoryModel Find(long id)
		{
			return MockDatabase.Instance.accountModel.meteorList.Find(obj => obj.id == id);
		}

		private static bool IsEquipped(InventoryModel meteor)
		{
			return meteor.meteorSet != 0;
		}

		/// <summary>
		/// Gold is 0 when the character is missing. kCoin is left at -1 here; only Sell overwrites
		/// it, and only for a K-coin sale. The ticket and Mao coin counts are read from the
		/// account's petTicketList.
		/// </summary>
		private static MeteorResponseModel Reply(CharacterModel character, List<InventoryModel> meteors, List<long> deleted)
		{
			MeteorResponseModel result = new MeteorResponseModel();
			result.MeteorList = meteors;
			result.DeletedMeteorIdList = deleted;
			result.Gold = character == null ? 0 : character.gold;
			result.Cash = MockDatabase.Instance.accountModel.cash;
			result.kCoin = -1;
			result.TicketCount = MockItemNetworkHandler.CountOf(MockDatabase.Instance.accountModel.petTicketList, Constants.ITEM_REIDENTIFY_REVALUATION_TICKET);
			result.MaoCoinCount = MockItemNetworkHandler.CountOf(MockDatabase.Instance.accountModel.petTicketList, StaticdataConstants.MAO_COIN);
			return result;
		}

		// meteorStatusData 의 키: 일반/스페셜 외의 분류는 진화
		private static MeteorStatusData StatusData(ItemData data)
		{
			// Builds the key from the category prefix and the grade enum's name. A meteor of
			// neither normal nor special category falls to "Evolution_".
			string prefix = data.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_NORMAL ? "Normal_" : data.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_SPECIAL ? "Special_" : "Evolution_";
			string key = prefix + data.Grade;
			// Null means no table row. LevelUp refuses on null, MaxLevel counts null as the last
			// level, and Identify draws one line for null.
			return StaticDataManager.Instance.meteorStatusData.ContainKey(key) ? StaticDataManager.Instance.meteorStatusData[key] : null;
		}

		/// <summary>
		/// The materials (unequipped, unlocked, not the target, of no higher grade: MeteorSlotController's
		/// material filter) give their level's MaterialExp;
		/// the target climbs while the exp covers NextLevelExp, up to the last level (exp 0 there).
		/// </summary>
		private static void LevelUp(CharacterModel character, long baseId, List<long> ingredientIds, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel target = Find(baseId);
			ItemData targetData = MockItemNetworkHandler.Data(target);
			MeteorStatusData targetStatus = targetData == null ? null : StatusData(targetData);
			List<InventoryModel> materials = new List<InventoryModel>();
			// Every material is checked before any is removed, so a refused request leaves the
			// list untouched. Listing one id twice is refused through the Contains test.
			foreach (long id in ingredientIds)
			{
				InventoryModel material = Find(id);
				if (material == null || material == target || IsEquipped(material) || material.isLock || materials.Contains(material) || MockItemNetworkHandler.Data(material) == null
					|| (targetData != null && MockItemNetworkHandler.Data(material).Grade > targetData.Grade))
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "material " + id);
					return;
				}
				materials.Add(material);
			}
			// The last row of MeteorLevelDataList is the top level, so a target already at Count -
			// 1 cannot rise.
			if (targetStatus == null || materials.Count == 0 || target.level >= targetStatus.MeteorLevelDataList.Count - 1)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorLimit, "meteor level up");
				return;
			}

			int exp = target.exp;
			List<long> deleted = new List<long>();
			foreach (InventoryModel material in materials)
			{
				MeteorStatusData materialStatus = StatusData(MockItemNetworkHandler.Data(material));
				// Each material adds the MaterialExp of its own table row at its current level. A
				// material with no row adds nothing but is still consumed.
				if (materialStatus != null && material.level < materialStatus.MeteorLevelDataList.Count)
				{
					exp += materialStatus.MeteorLevelDataList[material.level].MaterialExp;
				}
				MockDatabase.Instance.accountModel.meteorList.Remove(material);
				deleted.Add(material.id);
			}
			int maxLevel = targetStatus.MeteorLevelDataList.Count - 1;
			// Example: a target at level 0 with exp 30, fed materials worth 50 and 40, reaches
			// 120. With NextLevelExp 100 at level 0 it moves to level 1 with 20 left, and stops
			// there if level 1 needs more than 20.
			while (target.level < maxLevel && exp >= targetStatus.MeteorLevelDataList[target.level].NextLevelExp)
			{
				exp -= targetStatus.MeteorLevelDataList[target.level].NextLevelExp;
				++target.level;
			}
			// Exp left over at the top level is dropped rather than kept.
			target.exp = target.level >= maxLevel ? 0 : exp;

			onResponse(JsonMapper.ToJson(Reply(character, new List<InventoryModel> { target }, deleted)));
		}

		/// <summary>
		/// EquipSlot above 0 puts the meteor in that slot of the set (the meteor there before
		/// leaves it); 0 takes it out of the set.
		/// </summary>
		private static void Equip(CharacterModel character, long id, int slot, int set, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel meteor = Find(id);
			// The slot must be 0 to 9 because each set stores it as one decimal digit. A meteor
			// equipped to another character is refused.
			if (character == null || meteor == null || set < 1 || set > 3 || slot < 0 || slot > 9 || (IsEquipped(meteor) && meteor.equipCharacterId != character.id)
				|| !SlotOpen(character, MockItemNetworkHandler.Data(meteor), slot))
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "meteor equip");
				return;
			}

			List<InventoryModel> changed = new List<InventoryModel>();
			if (slot > 0)
			{
				// Finds another meteor of this character that sits in the same slot of the same
				// set. Clearing that meteor's slot can unequip it fully if this was its only set.
				InventoryModel holder = MockDatabase.Instance.accountModel.meteorList.Find(obj => obj != meteor && obj.equipCharacterId == character.id && SlotIn(obj, set) == slot);
				if (holder != null)
				{
					SetSlot(holder, set, 0);
					changed.Add(holder);
				}
				// The owner is set only when placing. Slot 0 only clears the set bit, and SetSlot
				// nulls the owner once no set remains.
				meteor.equipCharacterId = character.id;
			}
			SetSlot(meteor, set, slot);
			changed.Add(meteor);

			onResponse(JsonMapper.ToJson(Reply(character, changed, new List<long>())));
		}

		/// <summary>
		/// As UIMeteorManager.RequestEquipMeteor chooses the slot: a special meteor goes in slot 1, a
		/// normal one in slot 2 on while that slot is open (MeteorSlotOpenList[slot - 2]: the
		/// character's or the account's level), an evolution meteor nowhere.
		/// </summary>
		private static bool SlotOpen(CharacterModel character, ItemData data, int slot)
		{
			if (slot == 0)
			{
				return true;
			}
			if (data == null || data.EquipInfo == null)
			{
				return false;
			}
			if (data.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_SPECIAL)
			{
				return slot == 1;
			}
			if (data.EquipInfo.Category != ItemData.Equip.CategoryType.METEOR_NORMAL || slot < 2)
			{
				return false;
			}
			// A missing table, or a slot past the table's end, counts as open. Example: slot 3
			// reads open[1], and a MASTER_LEVEL condition compares against the account's level
			// rather than the character's.
			List<MeteorOpenCondition> open = StaticDataManager.Instance.meteorSlotInfo == null ? null : StaticDataManager.Instance.meteorSlotInfo.MeteorSlotOpenList;
			if (open == null || slot - 2 >= open.Count)
			{
				return true;
			}
			MeteorOpenCondition condition = open[slot - 2];
			int level = condition.Type == MeteorOpenCondition.LevelType.MASTER_LEVEL ? MockDatabase.Instance.accountModel.level : character.level;
			return level >= condition.Level;
		}

		private static int SlotIn(InventoryModel meteor, int set)
		{
			// Set n is bit 1 << (n - 1). When that bit is clear the digit is ignored and 0,
			// meaning not in that set, is returned.
			if ((meteor.meteorSet & (1 << (set - 1))) == 0)
			{
				return 0;
			}
			// Example: equipSlot 321 and set 3 give 321 / 100 = 3, then 3 % 10 = 3.
			return (meteor.equipSlot / (int)Math.Pow(10, set - 1)) % 10;
		}

		private static void SetSlot(InventoryModel meteor, int set, int slot)
		{
			int unit = (int)Math.Pow(10, set - 1);
			// Replaces only this set's digit. Example: equipSlot 21, set 2, slot 5 gives unit 10
			// and old digit (21 / 10) % 10 = 2, so 21 + (5 - 2) * 10 = 51.
			meteor.equipSlot += (slot - (meteor.equipSlot / unit) % 10) * unit;
			if (slot > 0)
			{
				meteor.meteorSet |= 1 << (set - 1);
			}
			else
			{
				meteor.meteorSet &= ~(1 << (set - 1));
			}
			// Leaving the last set resets the whole record, so IsEquipped (meteorSet != 0) turns
			// false.
			if (meteor.meteorSet == 0)
			{
				meteor.equipSlot = 0;
				meteor.equipCharacterId = null;
			}
		}

		/// <summary>
		/// Combine (two meteors of one grade) opens the "MeteorCombine_&lt;grade&gt;" box, evolution
		/// the target's EvolutionGambleBoxId with the box's RequiredItemId as the material; both
		/// meteors go, the box's gold is paid and its drop is the new meteor. As MeteorCombineController
		/// lists them: unequipped, unlocked, at their last level (an evolution material at any level),
		/// the target below Legendary.
		/// </summary>
		private static void Combine(CharacterModel character, long baseId, long ingredientId, bool evolution, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel target = Find(baseId);
			InventoryModel material = Find(ingredientId);
			ItemData targetData = MockItemNetworkHandler.Data(target);
			ItemData materialData = MockItemNetworkHandler.Data(material);
			// Both meteors must be at their last level and below Legendary. Only a plain combine
			// requires equal grades and a fully levelled material.
			if (character == null || targetData == null || materialData == null || target == material || IsEquipped(target) || IsEquipped(material) || target.isLock || material.isLock
				|| !MaxLevel(target, targetData) || targetData.Grade >= ItemData.ItemGrade.Legendary
				|| (!evolution && (targetData.Grade != materialData.Grade || !MaxLevel(material, materialData))))
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "meteor combine");
				return;
			}
			GambleBox box = MockItemNetworkHandler.FindBox(evolution ? targetData.EvolutionGambleBoxId : "MeteorCombine_" + targetData.Grade);
			List<ItemDropRule.RandomDropInfoStruct.DropItemInfo> drops = MockItemNetworkHandler.RollBox(box);
			// For evolution the material must be exactly the item the box requires, on top of the
			// checks above.
			if (box == null || drops.Count == 0 || (evolution && material.itemId != box.RequiredItemId))
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "no meteor box or material");
				return;
			}
			// Payment comes after all checks and before anything is created. A false from Pay ends
			// the request with the list unchanged.
			if (!MockItemNetworkHandler.Pay(character, box.RequiredGold, box.RequiredCash, onError))
			{
				return;
			}

			List<InventoryModel> made = new List<InventoryModel>();
			foreach (ItemDropRule.RandomDropInfoStruct.DropItemInfo drop in drops)
			{
				// Each drop becomes one new meteor on the meteor tab. Both inputs are removed
				// after the drops are added, and their ids are reported as deleted.
				InventoryModel meteor = MockItemNetworkHandler.NewItem(drop.Id, 1);
				meteor.tabIndex = (int)ItemData.InventoryTabType.METEOR_TAB;
				// 진화는 대상의 감정 능력치를 이어받는다
				if (evolution && target.identifyInfo != null)
				{
					meteor.identifyInfo = new List<ItemIdentifyModel>();
					foreach (ItemIdentifyModel line in target.identifyInfo) meteor.identifyInfo.Add(line.Clone());
				}
				MockDatabase.Instance.accountModel.meteorList.Add(meteor);
				made.Add(meteor);
			}
			MockDatabase.Instance.accountModel.meteorList.Remove(target);
			MockDatabase.Instance.accountModel.meteorList.Remove(material);

			onResponse(JsonMapper.ToJson(Reply(character, made, new List<long> { baseId, ingredientId })));
		}

		// SlotData.isMaxEnhanced: 메테오는 레벨 표의 마지막 레벨
		private static bool MaxLevel(InventoryModel meteor, ItemData data)
		{
			MeteorStatusData status = StatusData(data);
			// With no table row a meteor counts as fully levelled.
			return status == null || meteor.level >= status.MeteorLevelDataList.Count - 1;
		}

		// PopupMeteorInfo 가 보여 주는 판매가: ConstantsData.MeteorSellPriceList[등급]
		private static int SellPrice(ItemData data)
		{
			List<int> prices = StaticDataManager.Instance.constants == null ? null : StaticDataManager.Instance.constants.MeteorSellPriceList;
			// Grade is used as the list index. A missing item, a missing list or an out-of-range
			// grade prices the meteor at 0.
			return data == null || prices == null || (int)data.Grade < 0 || (int)data.Grade >= prices.Count ? 0 : prices[(int)data.Grade];
		}

		/// <summary>
		/// Type 0 sells for the meteors' ConstantsData.MeteorSellPriceList price in gold, type 1 for K-coins
		/// (InventoryManager.GetKCoinPrice of each), added to the character's KCOIN item.
		/// </summary>
		private static void Sell(CharacterModel character, List<long> ids, int type, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			List<InventoryModel> sold = new List<InventoryModel>();
			// All ids are checked first, so one equipped, locked or unknown meteor refuses the
			// whole sale with nothing sold.
			foreach (long id in ids)
			{
				InventoryModel meteor = Find(id);
				if (character == null || meteor == null || IsEquipped(meteor) || meteor.isLock)
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "meteor sell " + id);
					return;
				}
				sold.Add(meteor);
			}

			int gold = 0;
			int kCoin = 0;
			foreach (InventoryModel meteor in sold)
			{
				if (type == 1)
				{
					kCoin += InventoryManager.GetKCoinPrice(MockItemNetworkHandler.Data(meteor));
				}
				else
				{
					// Gold scales with the stack count, and a count of 0 is priced as 1. Example:
					// price 100 and count 3 give 300. K-coin prices are not scaled by count.
					gold += SellPrice(MockItemNetworkHandler.Data(meteor)) * Math.Max(1, meteor.count);
				}
				MockDatabase.Instance.accountModel.meteorList.Remove(meteor);
			}

			// The requested ids are echoed as the deleted list.
			MeteorResponseModel result = Reply(character, new List<InventoryModel>(), ids);
			if (type == 1)
			{
				// The K-coins go into the character's KCOIN item, and the response carries that
				// item's new total.
				result.kCoin = MockItemNetworkHandler.AddItem(character, KCOIN, kCoin).count;
			}
			else
			{
				character.gold += gold;
				result.Gold = character.gold;
			}
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// Draws new status lines (as many as the meteor's StatusCount, at least the lines it has)
		/// between the ItemIdentify Min and Max; paid as MeteorReidentifyController shows: the
		/// first MeteorPriceData table (CASH or ReidentifyValuation_Ticket) or the MeteorIdentify
		/// Mao coins.
		/// </summary>
		private static void Identify(CharacterModel character, long id, string paymentType, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel meteor = Find(id);
			ItemData data = MockItemNetworkHandler.Data(meteor);
			ItemIdentify identify = StaticDataManager.Instance.itemIdentifyInfo;
			if (character == null || data == null || identify == null || identify.valueList == null || identify.valueList.Count == 0)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "meteor identify");
				return;
			}

			List<InventoryModel> accountItems = MockDatabase.Instance.accountModel.petTicketList;
			// Payment is taken before any lines are drawn. Mao coins use the MeteorIdentify row's
			// count, cash goes through Pay, and any other payment type spends re-identify tickets.
			if (paymentType == StaticdataConstants.MAO_COIN)
			{
				ConstantsData.MaoCoinSection row = StaticDataManager.Instance.constants == null ? null : StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.MeteorIdentify);
				if (row == null || !MockItemNetworkHandler.Spend(accountItems, StaticdataConstants.MAO_COIN, row.Count))
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorNotEnoughItem, "mao coin");
					return;
				}
			}
			else
			{
				bool byCash = paymentType == StaticdataConstants.CASH;
				int price = IdentifyPrice(byCash ? ItemData.PriceCategoryType.CASH : ItemData.PriceCategoryType.ReidentifyValuation_Ticket);
				if (byCash)
				{
					if (!MockItemNetworkHandler.Pay(character, 0, price, onError)) return;
				}
				else if (!MockItemNetworkHandler.Spend(accountItems, Constants.ITEM_REIDENTIFY_REVALUATION_TICKET, price))
				{
					MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorNotEnoughItem, "ticket");
					return;
				}
			}

			MeteorStatusData status = StatusData(data);
			// Example: a meteor holding 2 lines with StatusCount 3 draws 3. One with no row and no
			// lines draws 1.
			int lines = Math.Max(meteor.identifyInfo == null ? 0 : meteor.identifyInfo.Count, status == null ? 1 : status.StatusCount);
			// Draws come from a copy, and each drawn entry is removed from it, so no status
			// appears twice on one meteor. When the candidates run out, fewer lines are drawn.
			List<ItemIdentify.IndentifyValue> candidates = new List<ItemIdentify.IndentifyValue>(identify.valueList);
			meteor.identifyInfo = new List<ItemIdentifyModel>();
			for (int i = 0; i < lines && candidates.Count > 0; i++)
			{
				ItemIdentify.IndentifyValue value = candidates[MockItemNetworkHandler.Roll(candidates.Count)];
				candidates.Remove(value);
				ItemIdentifyModel line = new ItemIdentifyModel();
				line.statusName = value.StatusTypes.ToString();
				// Scales the roll over 10000 and rounds to four places. Example: Min 1, Max 3 and
				// a roll of 5000 give 1 + 2 * 0.5 = 2.
				line.value = (float)Math.Round(value.Min + (value.Max - value.Min) * MockItemNetworkHandler.Roll(10001) / 10000.0, 4);
				meteor.identifyInfo.Add(line);
			}
			// reidentifyCount rises by one on each successful identify.
			++meteor.reidentifyCount;

			onResponse(JsonMapper.ToJson(Reply(character, new List<InventoryModel> { meteor }, new List<long>())));
		}

		private static int IdentifyPrice(ItemData.PriceCategoryType category)
		{
			MeteorPriceData table = StaticDataManager.Instance.MeteorPriceTable;
			// Only the first identify entry and its first price table are read. Any missing level
			// of the table prices the identify at 0.
			if (table == null || table.MeteorIdentifyList == null || table.MeteorIdentifyList.Count == 0 || table.MeteorIdentifyList[0].MeteorPriceTableList == null || table.MeteorIdentifyList[0].MeteorPriceTableList.Count == 0)
			{
				return 0;
			}
			MeteorPriceData.MeteorIdentify.MeteorPriceTable.CategoryPriceList price = table.MeteorIdentifyList[0].MeteorPriceTableList[0].MeteorCategoryPriceList.Find(obj => obj.PriceCategory == category);
			// A category absent from the list also costs 0.
			return price == null ? 0 : price.Price;
		}
	}
}
