/*
 * Answers gamble box routes offline, with Do testing the URL against each route in turn. The get,
 * expup and levelup replies change no stored state. The info, open, exp and level routes work on
 * the URL's character in the mock account. Box levels and exp live in modeRecords.boxLevels, keyed
 * by character and box type, with GAMBLE and RANDOM_BOX sharing one record. Open checks every
 * cost, rolls all boxes before taking cash, gold or keys, then pays, delivers the items and adds
 * daily quest progress.
 */
using KritikaMobile.Network.Model;
using LitJson;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers gamble box routes offline: get, expup and levelup from the current player state,
	/// info, open, exp and level from the mock account's character.
	/// </summary>
	public class MockGambleBoxNetworkHandler
	{
		/// <summary>
		/// The caller supplies this route test, and Do uses it for every route.
		/// </summary>
		public delegate bool MatchUrl(string url, string path);

		/// <summary>
		/// Returns true once a route is answered, and false for any other URL without calling back.
		/// </summary>
		public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/gamble/get"))
			{
				ResultOfGambleBoxModel resultModel = new ResultOfGambleBoxModel();
				resultModel.gold = PlayerManager.Instance.gold;
				resultModel.cash = AccountManager.Instance.Cash;
				resultModel.updatedInventory = new List<InventoryModel>();
				resultModel.getItemList = new List<ResultOfGambleBoxModel.Item>();
				ResultOfGambleBoxModel.Item itemModel = new ResultOfGambleBoxModel.Item();
				// get always reports this one fixed item with the current gold and cash, and adds
				// nothing to the inventory.
				itemModel.itemId = "TestAvatarItem_Accessory";
				itemModel.count = 1;
				resultModel.getItemList.Add(itemModel);
				onResponse(JsonMapper.ToJson(resultModel));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/gamble/expup"))
			{
				GambleBoxModel gambleBoxInfoModel = new GambleBoxModel();
				// The 500 is not stored, so two expup calls in a row both answer current exp +
				// 500.
				gambleBoxInfoModel.gambleBoxExp = PlayerManager.Instance.currentCharacterInfo.gambleBoxExp + 500;
				gambleBoxInfoModel.gambleBoxLevel = PlayerManager.Instance.currentCharacterInfo.gambleBoxLevel;
				gambleBoxInfoModel.gold = PlayerManager.Instance.gold;
				onResponse(JsonMapper.ToJson(gambleBoxInfoModel));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/gamble/levelup"))
			{
				GambleBoxModel gambleBoxInfoModel = new GambleBoxModel();
				gambleBoxInfoModel.gambleBoxExp = 0;
				gambleBoxInfoModel.gambleBoxLevel = PlayerManager.Instance.currentCharacterInfo.gambleBoxLevel + 1;
				gambleBoxInfoModel.gold = PlayerManager.Instance.gold;
				onResponse(JsonMapper.ToJson(gambleBoxInfoModel));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/gamble/info"))
			{
				CharacterModel character = FindCharacter(url);
				// ToIntSafe turns the GambleType param into the enum, and GetLevel makes a level 1
				// record if the box has none yet.
				StaticData.GambleBox.GambleBoxType type = (StaticData.GambleBox.GambleBoxType)System.ObjectExtension.ToIntSafe(hashTbl["GambleType"]);
				onResponse(JsonMapper.ToJson(ToModel(character, GetLevel(character, type))));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/gamble/open"))
			{
				Open(FindCharacter(url), hashTbl, onResponse, onError);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/gamble/exp"))
			{
				RaiseLevel(FindCharacter(url), hashTbl, false, onResponse, onError);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/gamble/level"))
			{
				RaiseLevel(FindCharacter(url), hashTbl, true, onResponse, onError);
				return true;
			}

			return false;
		}

		// 캐릭터 id + 상자 종류 -> 상자 레벨
		public class BoxLevel
		{
			public int level = 1;
			public int exp;
		}

		/// <summary>
		/// This is the live dictionary in modeRecords, so changes made here persist with the other
		/// mock records.
		/// </summary>
		private static Dictionary<string, BoxLevel> boxLevels { get { return MockDatabase.Instance.modeRecords.boxLevels; } }

		private static CharacterModel FindCharacter(string url)
		{
			// Reads path variable 1, the character segment, using the info route's template for
			// every route.
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/gamble/info", url, 1);
			CharacterModel character = MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == characterId);
			// Copies the account cash onto the character, so replies built from the character show
			// the account balance.
			if (character != null) character.cash = MockDatabase.Instance.accountModel.cash;
			return character;
		}

		private static BoxLevel GetLevel(CharacterModel character, StaticData.GambleBox.GambleBoxType type)
		{
			// 뽑기 상자(GAMBLE)와 랜덤 상자는 같은 레벨을 쓴다.
			if (type == StaticData.GambleBox.GambleBoxType.GAMBLE) type = StaticData.GambleBox.GambleBoxType.RANDOM_BOX;
			// The key is the character id, a colon and the type name; a null character uses an
			// empty id.
			string key = (character == null ? string.Empty : character.id) + ":" + type;
			BoxLevel level;
			if (!boxLevels.TryGetValue(key, out level))
			{
				level = new BoxLevel();
				boxLevels.Add(key, level);
			}
			return level;
		}

		private static GambleBoxModel ToModel(CharacterModel character, BoxLevel level)
		{
			GambleBoxModel model = new GambleBoxModel();
			// Gold is 0 when no character was found.
			model.gold = character == null ? 0 : character.gold;
			model.gambleBoxLevel = level.level;
			model.gambleBoxExp = level.exp;
			return model;
		}

		/// <summary>
		/// One step of exp (the level's Gold for its Exp), or with levelUp the rest of the level's
		/// exp and the level-up fee, as GambleBoxController shows them.
		/// </summary>
		private static void RaiseLevel(CharacterModel character, Hashtable hashTbl, bool levelUp, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			StaticData.GambleBox.GambleBoxType type = (StaticData.GambleBox.GambleBoxType)System.ObjectExtension.ToIntSafe(hashTbl["GambleType"]);
			if (character == null)
			{
				MockItemNetworkHandler.Refuse(onError, -1, "no character");
				return;
			}
			if (type == StaticData.GambleBox.GambleBoxType.GAMBLE) type = StaticData.GambleBox.GambleBoxType.RANDOM_BOX;
			BoxLevel level = GetLevel(character, type);
			StaticData.GambleLevelTable table = StaticData.StaticDataManager.Instance.gambleLevelData == null || StaticData.StaticDataManager.Instance.gambleLevelData.GambleLevelTables == null
				? null : StaticData.StaticDataManager.Instance.gambleLevelData.GambleLevelTables.Find(obj => obj.Id == type.ToString());
			// Refused when there is no table or the level is on the last row. With five rows,
			// level 5 is the top, and level 4 uses row index 3.
			if (table == null || table.GambleLevelList == null || level.level >= table.GambleLevelList.Count)
			{
				MockItemNetworkHandler.Refuse(onError, -1, "gamble box level is at its top");
				return;
			}
			StaticData.GambleLevel data = table.GambleLevelList[level.level - 1];

			int cost;
			if (levelUp)
			{
				// A level up charges the Gold of each remaining exp step plus LevelUpGold. For
				// example, RequireExp 1000, exp 300, Exp 100, Gold 50 and LevelUpGold 500 give 7
				// steps, so 350 + 500 = 850. The division is integral, so 750 remaining exp also
				// counts 7 steps.
				int restExp = System.Math.Max(0, data.RequireExp - level.exp);
				cost = (data.Exp > 0 ? restExp / data.Exp * data.Gold : 0) + data.LevelUpGold;
			}
			else
			{
				// An exp step needs room below RequireExp, and the step itself is capped there:
				// exp 950 of 1000 with Exp 100 becomes 1000.
				if (level.exp >= data.RequireExp)
				{
					MockItemNetworkHandler.Refuse(onError, -1, "gamble box exp is full");
					return;
				}
				cost = data.Gold;
			}
			if (character.gold < cost)
			{
				MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.GoldNotEnough, "not enough gold");
				return;
			}

			// Gold is taken from the character only after every check has passed, so a refusal
			// changes nothing.
			character.gold -= cost;
			if (levelUp)
			{
				level.level++;
				level.exp = 0;
			}
			else
			{
				level.exp = System.Math.Min(data.RequireExp, level.exp + data.Exp);
			}
			onResponse(JsonMapper.ToJson(ToModel(character, level)));
		}

		/// <summary>
		/// Opens Count boxes: a free open (Silver once a day, Golden every three days), the keys
		/// held, or cash; plus the box's gold. Each box gives one roll of the drop rule for the
		/// box level; the items go into the inventory. An equipment roll that finds none takes
		/// nothing. The last free open is the account's lastFreeSilverBoxTime / lastFreeGoldBoxTime.
		/// </summary>
		private static void Open(CharacterModel character, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			string boxId = hashTbl["BoxId"] as string;
			// Count is at least 1, and IsCash and IsFree count only when they are real booleans.
			int count = System.Math.Max(1, System.ObjectExtension.ToIntSafe(hashTbl["Count"]));
			bool isCash = hashTbl["IsCash"] is bool && (bool)hashTbl["IsCash"];
			bool isFree = hashTbl["IsFree"] is bool && (bool)hashTbl["IsFree"];
			int requiredCount = System.ObjectExtension.ToIntSafe(hashTbl["RequiredCount"]);
			List<StaticData.GambleBox> boxes = StaticData.StaticDataManager.Instance.gambleBoxData.GambleBoxList;
			StaticData.GambleBox box = boxes == null ? null : boxes.Find(obj => obj.Id == boxId);
			if (character == null || box == null)
			{
				MockItemNetworkHandler.Refuse(onError, -1, "no such box: " + boxId);
				return;
			}

			ResultOfGambleBoxModel resultModel = new ResultOfGambleBoxModel();
			resultModel.updatedInventory = new List<InventoryModel>();
			resultModel.getItemList = new List<ResultOfGambleBoxModel.Item>();

			int cashCost = 0;
			int keyCost = 0;
			if (isFree)
			{
				// Any box besides these two gets -1 and is refused a free open. The stored last
				// time must parse as yyyyMMddHHmmss.
				double days = boxId == "GoldenBox" ? 3 : (boxId == "SilverBox" ? 1 : -1);
				// 마지막 무료 열기는 계정에 적는다: 클라이언트는 로그인 때 읽는다 (AccountManager)
				string last = boxId == "GoldenBox" ? account.lastFreeGoldBoxTime : account.lastFreeSilverBoxTime;
				if (days < 0 || System.DateTime.ParseExact(last, "yyyyMMddHHmmss", null).AddDays(days) > System.DateTime.UtcNow)
				{
					MockItemNetworkHandler.Refuse(onError, -1, "no free open now: " + boxId);
					return;
				}
				if (boxId == "GoldenBox") account.lastFreeGoldBoxTime = System.DateTime.UtcNow.ToString("yyyyMMddHHmmss");
				else account.lastFreeSilverBoxTime = System.DateTime.UtcNow.ToString("yyyyMMddHHmmss");
				// A free open is always one box, whatever Count asked for.
				count = 1;
			}
			else
			{
				// A positive RequiredCount from the request wins; otherwise the need is the box's
				// per-box key count times Count.
				int needKeys = requiredCount > 0 ? requiredCount : box.RequiredItemCount * count;
				int heldKeys = CountItem(character, box.RequiredItemId);
				if (box.GambleType == StaticData.GambleBox.GambleBoxType.MAKING)
				{
					// 제작: 가진 재료를 먼저 쓰고 모자란 재료는 캐시로 산다.
					keyCost = System.Math.Min(heldKeys, needKeys);
					int shortage = needKeys - keyCost;
					if (shortage > 0)
					{
						if (!isCash || box.RequiredCash < 0)
						{
							MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.LackOfStackSpace, "not enough materials");
							return;
						}
						// Missing materials are bought at RequiredCash per RequiredItemCount,
						// rounded up: cash 30 per 4 items with 3 short gives (90 + 3) / 4 = 23.
						cashCost = box.RequiredItemCount <= 0 ? box.RequiredCash : (box.RequiredCash * shortage + box.RequiredItemCount - 1) / box.RequiredItemCount;
					}
				}
				else if (isCash)
				{
					if (box.RequiredCash < 0)
					{
						MockItemNetworkHandler.Refuse(onError, -1, "box can't be bought with cash: " + boxId);
						return;
					}
					// A cash open pays RequiredCash per box, and a negative RequiredCash marks a
					// box with no cash price.
					cashCost = box.RequiredCash * count;
				}
				else
				{
					if (heldKeys < needKeys)
					{
						MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.LackOfStackSpace, "not enough keys");
						return;
					}
					keyCost = needKeys;
				}
			}
			// RequiredGold applies on every path, free opens included, at one box's worth per box;
			// a negative value counts as 0.
			int goldCost = System.Math.Max(0, box.RequiredGold) * count;
			if (account.cash < cashCost)
			{
				MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.CashNotEnough, "not enough cash");
				return;
			}
			if (character.gold < goldCost)
			{
				MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.GoldNotEnough, "not enough gold");
				return;
			}

			// 먼저 굴린다: 장비를 찾지 못한 굴림은 값을 받지 않는다
			BoxLevel level = GetLevel(character, box.GambleType);
			// All rolls happen before any cash, gold or keys are taken, so a failed equipment roll
			// leaves them untouched and the collected results unused.
			for (int i = 0; i < count; ++i)
			{
				if (!RollBox(character, box, BoxLevelIndex(boxId, level.level), resultModel))
				{
					MockItemNetworkHandler.Refuse(onError, -1, "no equipment for " + boxId);
					return;
				}
			}

			account.cash -= cashCost;
			character.gold -= goldCost;
			if (keyCost > 0)
			{
				// Keys or materials come only from unequipped stacks, and each touched stack goes
				// into updatedInventory.
				TakeItem(character, box.RequiredItemId, keyCost, resultModel.updatedInventory);
			}
			foreach (ResultOfGambleBoxModel.Item got in resultModel.getItemList)
			{
				GiveItem(character, got, resultModel);
			}

			// 뽑기(GAMBLE: 뽑기·랜덤 상자)/제작 일일 퀘스트를 센다.
			bool isGamble = box.GambleType == StaticData.GambleBox.GambleBoxType.GAMBLE || box.GambleType == StaticData.GambleBox.GambleBoxType.RANDOM_BOX;
			// A quest asking for GAMBLE counts both gamble and random boxes, while any other
			// condition type counts only boxes of exactly that type. Progress rises by the number
			// of boxes opened.
			MockQuestNetworkHandler.AddDailyProgress(character.id, condition => condition is StaticData.Quest.Condition.GambleOrMaking
				&& (((StaticData.Quest.Condition.GambleOrMaking)condition).Type == StaticData.GambleBox.GambleBoxType.GAMBLE ? isGamble : ((StaticData.Quest.Condition.GambleOrMaking)condition).Type == box.GambleType), count);

			// The character's cash copy is refreshed so that later replies built from it agree
			// with the account.
			character.cash = account.cash;
			resultModel.gold = character.gold;
			resultModel.cash = account.cash;
			onResponse(JsonMapper.ToJson(resultModel));
		}

		/// <summary>
		/// Which drop rule of a box the box level uses (1-based), as the gamble screen shows it:
		/// Bronze follows the level up to 10, Silver levels 10-20 and Golden levels above 20.
		/// </summary>
		private static int BoxLevelIndex(string boxId, int level)
		{
			switch (boxId)
			{
			case "BronzeBox":
				return System.Math.Min(level, 10);
			case "SilverBox":
				// Silver maps level 10 to 10, 11 to 1, 15 to 5 and 20 to 10, and stays at 1 below
				// 10 and at 10 above 20.
				return level < 10 ? 1 : (level > 20 ? 10 : (level - 1) % 10 + 1);
			case "GoldenBox":
				// Golden cycles only after 20: 21 gives 1, 30 gives 10 and 31 gives 1 again. Any
				// other box id uses rule 1.
				return level > 20 ? (level - 1) % 10 + 1 : 1;
			}
			return 1;
		}

		/// <summary>
		/// One roll of the box's drop rule into getItemList (given once paid); false when an
		/// equipment roll finds none.
		/// </summary>
		private static bool RollBox(CharacterModel character, StaticData.GambleBox box, int levelIndex, ResultOfGambleBoxModel resultModel)
		{
			if (box.ItemDropRuleIdList == null || box.ItemDropRuleIdList.Count == 0)
			{
				return true;
			}
			// The index is capped at the rule count and made 0-based, so levelIndex 7 on a box
			// with 5 rules uses the fifth rule.
			string ruleId = box.ItemDropRuleIdList[System.Math.Min(levelIndex, box.ItemDropRuleIdList.Count) - 1];
			// A missing rule, a null RandomDropInfo or a zero total weight opens the box with
			// nothing and still counts as success.
			if (!StaticData.StaticDataManager.Instance.itemDropRuleInfo.ContainKey(ruleId))
			{
				return true;
			}
			StaticData.ItemDropRule.RandomDropInfoStruct drop = StaticData.StaticDataManager.Instance.itemDropRuleInfo[ruleId].RandomDropInfo;
			if (drop == null)
			{
				return true;
			}

			int goldWeight = drop.Gold == null ? 0 : drop.Gold.Probability;
			int equipWeight = drop.Equipable == null ? 0 : drop.Equipable.Probability;
			// Weights are laid out as nothing, gold, equipment, then each listed item. With
			// weights 10, 20, 30 and one item of 40, the total is 100, and a roll of 25 lands in
			// gold (25 - 10 = 15, then 15 - 20 < 0).
			int total = System.Math.Max(0, drop.DropNothingProbability) + goldWeight + equipWeight;
			if (drop.DropItemList != null)
			{
				foreach (StaticData.ItemDropRule.RandomDropInfoStruct.DropItemInfo info in drop.DropItemList) total += info.Probability;
			}
			if (total <= 0)
			{
				return true;
			}

			int roll = UnityEngine.Random.Range(0, total);
			if ((roll -= System.Math.Max(0, drop.DropNothingProbability)) < 0)
			{
				return true;
			}
			if ((roll -= goldWeight) < 0)
			{
				// 골드도 얻은 것으로 보인다 (결과 창이 골드 양을 보인다).
				Got(StaticData.StaticdataConstants.GOLD, UnityEngine.Random.Range(drop.Gold.Min, drop.Gold.Max + 1), 0, resultModel);
				return true;
			}
			if ((roll -= equipWeight) < 0)
			{
				StaticData.ItemData equip = RollEquipment(character, drop.Equipable);
				if (equip != null)
				{
					Got(equip.Id, 1, 0, resultModel);
				}
				// Only this branch can fail: when no equipment of the rolled kind exists, the
				// whole Open is refused.
				return equip != null;
			}
			foreach (StaticData.ItemDropRule.RandomDropInfoStruct.DropItemInfo info in drop.DropItemList)
			{
				if ((roll -= info.Probability) < 0)
				{
					Got(info.Id, info.Count, info.EnhanceLevel, resultModel);
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Negative weights count as 0, and -1 comes back when every weight is 0 or the list is
		/// empty. Weights 0, 3 and 1 give index 1 for rolls 0 to 2 and index 2 for roll 3.
		/// </summary>
		private static int RollIndex(List<int> weights)
		{
			int total = 0;
			foreach (int weight in weights) total += System.Math.Max(0, weight);
			if (total <= 0) return -1;
			int roll = UnityEngine.Random.Range(0, total);
			for (int i = 0; i < weights.Count; ++i)
			{
				if ((roll -= System.Math.Max(0, weights[i])) < 0) return i;
			}
			return -1;
		}

		/// <summary>
		/// An equipment of a rolled part and grade at the character's level (rounded down to 5) or the
		/// highest limit level below it that the item list has, of the categories the class can wear.
		/// </summary>
		internal static StaticData.ItemData RollEquipment(CharacterModel character, StaticData.ItemDropRule.RandomDropInfoStruct.EquipableInfo info)
		{
			if (info.EquipPartProbabilities == null || info.GradeProbability == null)
			{
				return null;
			}
			// Part and grade are the rolled list indexes, compared below with the enum values as
			// ints.
			int part = RollIndex(info.EquipPartProbabilities);
			int grade = RollIndex(info.GradeProbability);
			if (part < 0 || grade < 0)
			{
				return null;
			}
			StaticData.ItemData.Equip.EquipmentGroup group = StaticData.ItemData.Equip.EquipmentGroup.NORMAL;
			if (info.EquipGroupProbability != null)
			{
				int groupIndex = RollIndex(info.EquipGroupProbability);
				// The group index is shifted by one before the cast. Without an
				// EquipGroupProbability list, or when that roll returns -1, the group stays
				// NORMAL.
				if (groupIndex >= 0) group = (StaticData.ItemData.Equip.EquipmentGroup)(groupIndex + 1);
			}
			List<StaticData.ItemData.Equip.CategoryType> categories = new List<StaticData.ItemData.Equip.CategoryType>();
			// Categories stay empty, which allows every category, unless the rule depends on class
			// and the class is in ClassInfo.
			if (info.IsClassDependent && StaticData.StaticDataManager.Instance.ClassInfo.ContainKey(character.classType.ToString()))
			{
				categories = StaticData.StaticDataManager.Instance.ClassInfo[character.classType.ToString()].ItemCategoryAbleToEquip;
			}
			// 레벨대 (5 단위 내림) 이하에서 그 부위·등급·계열의 장비가 표에 있는 가장 높은 장착 레벨 (출하된 장비는 1 레벨뿐이다)
			int band = System.Math.Max(1, character.level - character.level % 5), level = 0;
			foreach (StaticData.ItemData data in StaticData.StaticDataManager.Instance.itemInfo.Values)
			{
				if (data.EquipInfo != null && (int)data.EquipInfo.Part == part && (int)data.Grade == grade && data.EquipInfo.Group == group && data.EquipInfo.LimitLevel <= band
					&& (categories.Count == 0 || categories.Contains(data.EquipInfo.Category))) level = System.Math.Max(level, data.EquipInfo.LimitLevel);
			}
			// If no item fits the band, level stays 0 and no equipment is returned; otherwise
			// RetrieveRandom picks one at the limit level found.
			return level == 0 ? null : StaticData.StaticDataManager.Instance.itemDropEquipList.RetrieveRandom(level, (StaticData.ItemData.Equip.PartType)part, (StaticData.ItemData.ItemGrade)grade, group, categories);
		}

		private static int CountItem(CharacterModel character, string itemId)
		{
			int count = 0;
			if (string.IsNullOrEmpty(itemId)) return count;
			// Only unequipped stacks (equipPart below 0) count, and an empty item id counts as
			// none held.
			foreach (InventoryModel item in character.inventory) if (item.itemId == itemId && item.equipPart < 0) count += item.count;
			return count;
		}

		private static void TakeItem(CharacterModel character, string itemId, int count, List<InventoryModel> updated)
		{
			// Takes from unequipped stacks in inventory order, working over a FindAll copy so that
			// removing an emptied stack does not disturb the loop. Stacks of 3 and 5 with a count
			// of 4 leave 0 and 4, and the first stack is removed. Every touched stack, removed or
			// not, goes into updated.
			foreach (InventoryModel item in character.inventory.FindAll(obj => obj.itemId == itemId && obj.equipPart < 0))
			{
				int taken = System.Math.Min(count, item.count);
				item.count -= taken;
				count -= taken;
				if (item.count <= 0) character.inventory.Remove(item);
				updated.Add(item);
				if (count <= 0) return;
			}
		}

		/// <summary>
		/// Only records the item in getItemList; GiveItem delivers it after payment.
		/// </summary>
		private static void Got(string itemId, int count, int enhanceLevel, ResultOfGambleBoxModel resultModel)
		{
			ResultOfGambleBoxModel.Item got = new ResultOfGambleBoxModel.Item();
			got.itemId = itemId;
			got.count = count;
			got.enhanceLevel = enhanceLevel;
			resultModel.getItemList.Add(got);
		}

		private static void GiveItem(CharacterModel character, ResultOfGambleBoxModel.Item got, ResultOfGambleBoxModel resultModel)
		{
			// Gold and cash ids raise the currencies and add nothing to updatedInventory; any
			// other id goes through MockItemNetworkHandler.Gain.
			if (got.itemId == StaticData.StaticdataConstants.GOLD) { character.gold += got.count; return; }
			if (got.itemId == StaticData.StaticdataConstants.CASH) { MockDatabase.Instance.accountModel.cash += got.count; return; }

			resultModel.updatedInventory.Add(MockItemNetworkHandler.Gain(character, got.itemId, got.count, got.enhanceLevel));
		}
	}
}
