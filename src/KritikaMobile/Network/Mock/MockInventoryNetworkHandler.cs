/*
 * Serves the character screen's inventory routes offline. Do first returns false for any URL
 * without /inventory/ or outside its eight routes. Otherwise it finds the URL's character, makes
 * sure it has an inventory list and passes the request to one private method. Each method checks
 * its request and refuses through MockItemNetworkHandler.Refuse with one of the codes below. Only
 * after passing does it change the character's items, gold or K-coins, or the account storage and
 * cash, and answer with LitJson. Stack counts are read through Held, because ExSuperior gear keeps
 * its ex level in count.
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
	/// Answers the inventory routes of the character screen offline: equip, unequip, sell, sell list,
	/// add slot, set (potion) slots and the moves between the character and the account storage.
	/// Server state is the mock account: the character of the URL (MockDatabase.accountModel.characters),
	/// the account cash and the account storage (MockDatabase.accountInvenModel). A refused request
	/// gets the error code the client's screens know (UIInventoryManager.ErrorType values).
	/// </summary>
	public class MockInventoryNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		/// <summary>
		/// These are sent as the error number with each refusal below.
		/// </summary>
		public const int Unknown = 10000;
		public const int ClassWasNotMatch = 2;
		public const int NotExist = 20071;
		public const int EquippedItemCantSell = 20073;
		public const int EquippedItemCantMove = 20074;
		public const int NotEnoughStackCount = 20075;
		public const int NotEquipment = 20076;
		public const int NotEnoughLevel = 20077;
		public const int WrongPart = 20078;
		public const int NotEnoughSocketCount = 20601;

		public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			// A quick substring test rejects most URLs before the route comparisons run.
			if (!url.Contains("/inventory/"))
			{
				return false;
			}
			bool handled = matchUrl(url, "account/{0}/character/{1}/inventory/equip")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/unequip")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/sell")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/sellList")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/addslot")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/setSlots")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/moveToAccount")
				|| matchUrl(url, "account/{0}/character/{1}/inventory/moveToCharacter");
			if (!handled)
			{
				return false;
			}
			CharacterModel character = MockItemNetworkHandler.FindCharacter(url);
			if (character == null)
			{
				// A route that matched but names no character is answered with Unknown and still
				// counts as handled.
				MockItemNetworkHandler.Refuse(onError, Unknown, "no character");
				return true;
			}
			if (character.inventory == null)
			{
				character.inventory = new List<InventoryModel>();
			}

			if (matchUrl(url, "account/{0}/character/{1}/inventory/equip"))
			{
				Equip(character, MockItemNetworkHandler.ToId(hashTbl["ItemId"]), Convert.ToInt32(hashTbl["EquipPart"]), onResponse, onError);
			}
			else if (matchUrl(url, "account/{0}/character/{1}/inventory/unequip"))
			{
				Unequip(character, MockItemNetworkHandler.ToId(hashTbl["ItemId"]), Convert.ToInt32(hashTbl["EquipPart"]), onResponse, onError);
			}
			else if (matchUrl(url, "account/{0}/character/{1}/inventory/sell"))
			{
				Sell(character, MockItemNetworkHandler.ToId(hashTbl["ItemId"]), Convert.ToInt32(hashTbl["Count"]), onResponse, onError);
			}
			else if (matchUrl(url, "account/{0}/character/{1}/inventory/sellList"))
			{
				SellList(character, MockItemNetworkHandler.ToIdList(hashTbl["ItemIdList"]), onResponse, onError);
			}
			else if (matchUrl(url, "account/{0}/character/{1}/inventory/addslot"))
			{
				AddSlot(character, onResponse, onError);
			}
			else if (matchUrl(url, "account/{0}/character/{1}/inventory/setSlots"))
			{
				SetSlots(character, hashTbl["Slots"] as IEnumerable, onResponse, onError);
			}
			else if (matchUrl(url, "account/{0}/character/{1}/inventory/moveToAccount"))
			{
				Move(character, MockItemNetworkHandler.ToId(hashTbl["ItemId"]), Convert.ToInt32(hashTbl["ItemCount"]), true, onResponse, onError);
			}
			else
			{
				Move(character, MockItemNetworkHandler.ToId(hashTbl["ItemId"]), Convert.ToInt32(hashTbl["ItemCount"]), false, onResponse, onError);
			}
			return true;
		}

		private static InventoryModel Find(CharacterModel character, long id)
		{
			// Matches the item's unique id, not its item id, so two stacks of one item are told
			// apart.
			return character.inventory.Find(obj => obj.id == id);
		}

		// 장비에 박힌 보석 (어느 장비의 gemSocketItemId 가 이 id)
		private static bool IsSocketed(CharacterModel character, long id)
		{
			// The item itself is excluded, so only another item pointing at it counts.
			return character.inventory.Exists(obj => obj.gemSocketItemId == id && obj.id != id);
		}

		/// <summary>
		/// Wears the item in its part: it must be an equipment of that part, within the character's
		/// level and of a category the class can wear; what was in the part comes off. Gems go to the
		/// character's socket slots while free ones (socketCount) are left.
		/// </summary>
		private static void Equip(CharacterModel character, long id, int equipPart, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel item = Find(character, id);
			if (item == null)
			{
				MockItemNetworkHandler.Refuse(onError, NotExist, "no item " + id);
				return;
			}
			ItemData data = MockItemNetworkHandler.Data(item);
			if (data == null || data.EquipInfo == null || data.EquipInfo.Part == ItemData.Equip.PartType.NONE)
			{
				MockItemNetworkHandler.Refuse(onError, NotEquipment, "not equipment " + item.itemId);
				return;
			}
			ItemData.Equip.PartType part = data.EquipInfo.Part;
			// The requested part must equal the item's own part as an int, so gear cannot be worn
			// in another part.
			if ((int)part != equipPart)
			{
				MockItemNetworkHandler.Refuse(onError, WrongPart, "wrong part " + equipPart);
				return;
			}
			if (character.level < data.EquipInfo.LimitLevel)
			{
				MockItemNetworkHandler.Refuse(onError, NotEnoughLevel, "level " + data.EquipInfo.LimitLevel);
				return;
			}

			List<InventoryModel> updated = new List<InventoryModel>();
			if (part == ItemData.Equip.PartType.SOCKET)
			{
				// Gems already set, not counting this one, are compared with socketCount: with 2
				// sockets and 2 other gems set, the request is refused. Gems skip the class check
				// and push no other gem out.
				int equippedSockets = character.inventory.FindAll(obj => obj.equipPart == (int)ItemData.Equip.PartType.SOCKET && obj.id != id).Count;
				if (equippedSockets >= character.socketCount)
				{
					MockItemNetworkHandler.Refuse(onError, NotEnoughSocketCount, "no free socket");
					return;
				}
			}
			else
			{
				string className = character.classType.ToString();
				ClassData classData = StaticDataManager.Instance.ClassInfo.ContainKey(className) ? StaticDataManager.Instance.ClassInfo[className] : null;
				if (classData == null || classData.ItemCategoryAbleToEquip == null || !classData.ItemCategoryAbleToEquip.Contains(data.EquipInfo.Category))
				{
					MockItemNetworkHandler.Refuse(onError, ClassWasNotMatch, "class " + className);
					return;
				}
				// Every other item in the same part comes off (equipPart -1) and follows the item
				// itself in the reply.
				foreach (InventoryModel other in character.inventory)
				{
					if (other != item && other.equipPart == equipPart)
					{
						other.equipPart = -1;
						updated.Add(other);
					}
				}
			}
			item.equipPart = equipPart;
			updated.Insert(0, item);
			onResponse(JsonMapper.ToJson(updated));
		}

		private static void Unequip(CharacterModel character, long id, int equipPart, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel item = Find(character, id);
			// equipPart -1 means not worn, and the part given must also match the one the item is
			// in.
			if (item == null || item.equipPart == -1)
			{
				MockItemNetworkHandler.Refuse(onError, NotExist, "not equipped " + id);
				return;
			}
			if (item.equipPart != equipPart)
			{
				MockItemNetworkHandler.Refuse(onError, WrongPart, "wrong part " + equipPart);
				return;
			}
			item.equipPart = -1;
			onResponse(JsonMapper.ToJson(item));
		}

		/// <summary>
		/// What selling count of the item gives: the K-coins of its KCoinPriceTable row when it has
		/// one (then no gold), else the gold of SlotData.GetSellPrice. Null when it may not be sold
		/// (worn, locked, set in an equipment, fewer than count), with the refusal sent.
		/// </summary>
		private static int[] SaleOf(CharacterModel character, InventoryModel item, int count, NetworkManager.OnError onError)
		{
			ItemData data = MockItemNetworkHandler.Data(item);
			if (data == null)
			{
				MockItemNetworkHandler.Refuse(onError, NotExist, "no item");
				return null;
			}
			if (item.equipPart != -1 || item.isLock || IsSocketed(character, item.id))
			{
				MockItemNetworkHandler.Refuse(onError, EquippedItemCantSell, "in use " + item.id);
				return null;
			}
			// Held gives 1 for ExSuperior gear, so only a count of 1 can sell it.
			if (count <= 0 || count > Held(item))
			{
				MockItemNetworkHandler.Refuse(onError, NotEnoughStackCount, "count " + count);
				return null;
			}
			// An item with a K-coin price pays no gold: a K-coin price of 5 for 3 items gives 15
			// K-coins and 0 gold.
			int kCoin = InventoryManager.GetKCoinPrice(data) * count;
			int gold = kCoin > 0 ? 0 : new Lobby.Inventory.SlotData(item).GetSellPrice(count);
			return new int[] { gold, kCoin };
		}

		private static void Sell(CharacterModel character, long id, int count, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			InventoryModel item = Find(character, id);
			if (item == null)
			{
				MockItemNetworkHandler.Refuse(onError, NotExist, "no item " + id);
				return;
			}
			int[] sale = SaleOf(character, item, count, onError);
			if (sale == null)
			{
				return;
			}
			SellItemModel result = new SellItemModel();
			// The count is rewritten from Held, so a sold ExSuperior item reaches 0 and is
			// removed. A leftover stack is returned as updatedItem, and sellItem is always the
			// item with its new count.
			item.count = Held(item) - count;
			if (item.count <= 0)
			{
				character.inventory.Remove(item);
			}
			else
			{
				result.updatedItem = item;
			}
			result.sellItem = item;
			Pay(character, sale[0], sale[1]);
			result.gold = sale[0];
			result.kCoin = sale[1];
			onResponse(JsonMapper.ToJson(result));
		}

		private static void SellList(CharacterModel character, List<long> ids, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			List<InventoryModel> items = new List<InventoryModel>();
			int gold = 0;
			int kCoin = 0;
			// Every id is checked before any item goes: a missing or repeated id, or one
			// unsellable item, refuses the whole list. Each item is sold as its whole stack
			// (Held).
			foreach (long id in ids)
			{
				InventoryModel item = Find(character, id);
				if (item == null || items.Contains(item))
				{
					MockItemNetworkHandler.Refuse(onError, NotExist, "no item " + id);
					return;
				}
				int[] sale = SaleOf(character, item, Held(item), onError);
				if (sale == null)
				{
					return;
				}
				gold += sale[0];
				kCoin += sale[1];
				items.Add(item);
			}
			SellItemListModel result = new SellItemListModel();
			foreach (InventoryModel item in items)
			{
				// Items are removed and paid for only after the loop above has cleared them all.
				character.inventory.Remove(item);
				result.sellItemIdList.Add(item.id);
			}
			Pay(character, gold, kCoin);
			result.gold = gold;
			result.kCoin = kCoin;
			onResponse(JsonMapper.ToJson(result));
		}

		private static void Pay(CharacterModel character, int gold, int kCoin)
		{
			character.gold += gold;
			// K-coins are paid as an inventory item rather than a currency field, and a sale with
			// no K-coin price adds none.
			if (kCoin > 0)
			{
				MockItemNetworkHandler.AddItem(character, MockMeteorNetworkHandler.KCOIN, kCoin);
			}
		}

		/// <summary>
		/// One more step of equipment slots: the next InvenData step above the character's slot count,
		/// paid with account cash.
		/// </summary>
		private static void AddSlot(CharacterModel character, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			// A null step means no step is left, and the request is refused with ErrorLimit. The
			// slot size changes only after MockItemNetworkHandler.Pay returns true.
			InvenSlotData step = InventoryManager.GetInvenSlotStep(character.inventorySlotSize, 0);
			if (step == null)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorLimit, "slot limit");
				return;
			}
			if (!MockItemNetworkHandler.Pay(character, 0, step.Cash, onError))
			{
				return;
			}
			character.inventorySlotSize = step.SlotSize;
			AddInvenSlotModel result = new AddInvenSlotModel();
			result.cash = MockDatabase.Instance.accountModel.cash;
			result.inventorySlotSize = character.inventorySlotSize;
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// The potion slots: each non-empty entry must be a usable item the character holds.
		/// </summary>
		private static void SetSlots(CharacterModel character, IEnumerable slots, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			List<string> result = new List<string>();
			if (slots != null)
			{
				foreach (object slot in slots)
				{
					// Null entries become empty strings, and empty strings stay in place, so the
					// slot positions keep their order.
					string itemId = slot == null ? string.Empty : slot.ToString();
					if (itemId.Length > 0)
					{
						ItemData data = StaticDataManager.Instance.itemInfo.ContainKey(itemId) ? StaticDataManager.Instance.itemInfo[itemId] : null;
						if (data == null || data.UsableInfo == null || !character.inventory.Exists(obj => obj.itemId == itemId && obj.count > 0))
						{
							// One bad entry refuses the whole set, and itemSlots is left as it
							// was.
							MockItemNetworkHandler.Refuse(onError, NotExist, "no potion " + itemId);
							return;
						}
					}
					result.Add(itemId);
				}
			}
			character.itemSlots = result;
			SetSlotModel model = new SetSlotModel();
			// The reply gets its own copy of the list, not the one stored on the character.
			model.slots = new List<string>(result);
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Moves count of an unequipped stack between the character and the account storage; the
		/// target side gets the count added to a stack of the same item or a new entry.
		/// </summary>
		private static void Move(CharacterModel character, long id, int count, bool toAccount, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			// The account storage list is created on first use, so both directions have a target.
			if (MockDatabase.Instance.accountInvenModel == null)
			{
				MockDatabase.Instance.accountInvenModel = new List<InventoryModel>();
			}
			List<InventoryModel> from = toAccount ? character.inventory : MockDatabase.Instance.accountInvenModel;
			List<InventoryModel> to = toAccount ? MockDatabase.Instance.accountInvenModel : character.inventory;
			InventoryModel item = from.Find(obj => obj.id == id);
			if (item == null)
			{
				MockItemNetworkHandler.Refuse(onError, NotExist, "no item " + id);
				return;
			}
			if (item.equipPart != -1 || item.isLock)
			{
				MockItemNetworkHandler.Refuse(onError, EquippedItemCantMove, "in use " + id);
				return;
			}
			if (count <= 0 || Held(item) < count)
			{
				MockItemNetworkHandler.Refuse(onError, NotEnoughStackCount, "count " + count);
				return;
			}

			InventoryModel moved;
			if (count == Held(item))
			{
				from.Remove(item);
				// A LitJson round trip makes a separate object for the target side. When the whole
				// stack moves, the source entry is zeroed so the reply shows it emptied. A partial
				// move keeps the rest at the source and gives the copy a new unique id.
				moved = JsonMapper.ToObject<InventoryModel>(JsonMapper.ToJson(item));
				item.count = 0;
			}
			else
			{
				item.count -= count;
				moved = JsonMapper.ToObject<InventoryModel>(JsonMapper.ToJson(item));
				moved.id = MockItemNetworkHandler.NextUniqueId();
				moved.count = count;
			}
			// Merges into an unequipped stack of the same item in the target when the item stacks
			// above 1. For example, moving 3 of 10 potions to a storage holding 5 leaves 7 on the
			// character and 8 in storage.
			InventoryModel stack = to.Find(obj => obj.itemId == moved.itemId && obj.equipPart == -1 && MaxStack(moved) > 1);
			if (stack != null)
			{
				stack.count += count;
				moved = stack;
			}
			else
			{
				moved.equipPart = -1;
				to.Add(moved);
			}

			InventoryMoveModel result = new InventoryMoveModel();
			result.inventoryMoveFlag = toAccount ? "CHARACTER_TO_ACCOUNT" : "ACCOUNT_TO_CHARACTER";
			// inventoryList always gets the character-side entry and accountInventoryList the
			// storage-side one, whichever way the move went.
			result.inventoryList.Add(toAccount ? item : moved);
			result.accountInventoryList.Add(toAccount ? moved : item);
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// How many the item's count stands for: one for ExSuperior gear, whose count carries its ex level + 1.
		/// </summary>
		private static int Held(InventoryModel model)
		{
			ItemData data = MockItemNetworkHandler.Data(model);
			// For ExSuperior gear the count is the ex level + 1, so the item stands for 1 whatever
			// its count. When item data can't be found, the plain count is used.
			return data != null && data.Grade == ItemData.ItemGrade.ExSuperior ? 1 : model.count;
		}

		private static int MaxStack(InventoryModel model)
		{
			ItemData data = MockItemNetworkHandler.Data(model);
			// Unknown items count as not stackable, so they never merge in Move.
			return data == null ? 1 : data.MaxStackCount;
		}
	}
}
