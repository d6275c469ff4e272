/*
 * Tracks the stack count and enhance level of keys, tickets and ingredients per item id, in two
 * dictionaries kept beside the base inventory. Add and UpdateItem overwrite both entries, run the
 * stamina callback, then pass the item on to the base class. The getters return 0 for an unknown
 * id. The fullness checks compare stored counts with 99, and the new-item checks scan the base
 * class's newItemList for matching id suffixes.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;

namespace Lobby.Inventory
{
	public class KeyAndTicketInventoryController : AbstractInventoryController
	{
		/// <summary>
		/// Holds the latest count reported for each id, replaced rather than summed on each update.
		/// </summary>
		private Dictionary<string, int> keyCount = new Dictionary<string, int>();
		private Dictionary<string, int> keyLevel = new Dictionary<string, int>();
		private List<string> maxKeyLargerList = new List<string>();
		public KeyAndTicketInventoryController(ItemData.InventoryTabType invenType) : base(invenType)
		{
			// Fixed capacity of 5000 for the base inventory; the IsFull override here does not
			// read it and checks per-id counts instead.
			this.size = 5000L;
			this.maxKeyLargerList.Add(StaticData.Constants.ITEM_SUCCESSION_MATERIAL);
		}

		public override bool Add(SlotData item, int part, bool sort)
		{
			// A stack over the item's possession limit is refused before either dictionary is
			// touched.
			if ((int)item.StackCount > item.itemData.MaxPossessionLimit)
			{
				return false;
			}
			string id = item.itemData.Id;
			if (!this.keyCount.ContainsKey(id))
			{
				this.keyCount.Add(id, (int)item.StackCount);
			}
			else
			{
				// This overwrites the stored count, so adding a stack of 5 when 3 is stored leaves
				// 5, not 8.
				this.keyCount[id] = (int)item.StackCount;
			}
			if (!this.keyLevel.ContainsKey(id))
			{
				this.keyLevel.Add(id, (int)item.enhanceLevel);
			}
			else
			{
				this.keyLevel[id] = (int)item.enhanceLevel;
			}
			this.UpdateCallback(id);
			return base.Add(item, part, sort);
		}

		public override void UpdateItem(InventoryModel invenModel, bool sort)
		{
			if (!this.keyCount.ContainsKey(invenModel.itemId))
			{
				this.keyCount.Add(invenModel.itemId, invenModel.count);
			}
			else
			{
				this.keyCount[invenModel.itemId] = invenModel.count;
			}
			if (!this.keyLevel.ContainsKey(invenModel.itemId))
			{
				this.keyLevel.Add(invenModel.itemId, invenModel.enhanceLevel);
			}
			else
			{
				this.keyLevel[invenModel.itemId] = invenModel.enhanceLevel;
			}
			this.UpdateCallback(invenModel.itemId);
			base.UpdateItem(invenModel, sort);
		}

		public int GetKeyCount(string keyId)
		{
			return (!this.keyCount.ContainsKey(keyId)) ? 0 : this.keyCount[keyId];
		}

		public void SetKeyCount(string keyId, int count)
		{
			if (this.keyCount.ContainsKey(keyId))
			{
				this.keyCount[keyId] = count;
			}
			else
			{
				this.keyCount.Add(keyId, count);
			}
		}

		/// <summary>
		/// Dictionary.Add throws if infoList already holds one of these ids, so callers must pass a
		/// map that does not contain them.
		/// </summary>
		public void GetKeysAndTicketsCount(ref Dictionary<string, int> infoList)
		{
			foreach (KeyValuePair<string, int> current in this.keyCount)
			{
				infoList.Add(current.Key, current.Value);
			}
		}

		public int GetKeyLevel(string keyId)
		{
			return (!this.keyLevel.ContainsKey(keyId)) ? 0 : this.keyLevel[keyId];
		}

		public void SetKeyLevel(string keyId, int level)
		{
			if (this.keyLevel.ContainsKey(keyId))
			{
				this.keyLevel[keyId] = level;
			}
			else
			{
				this.keyLevel.Add(keyId, level);
			}
		}

		public void GetKeysAndTicketsLevel(ref Dictionary<string, int> infoList)
		{
			foreach (KeyValuePair<string, int> current in this.keyLevel)
			{
				infoList.Add(current.Key, current.Value);
			}
		}

		public override bool IsExistNewItem()
		{
			// Reading this flag consumes it: a true result clears newItemList, so the next call
			// returns false until new items arrive. The key and ingredient checks below leave the
			// list intact.
			if (this.newItemList.size != 0L)
			{
				this.newItemList.Clear();
				return true;
			}
			return false;
		}

		public bool IsExistNewKeyItem()
		{
			if (this.newItemList.size == 0L)
			{
				return false;
			}
			foreach (long current in this.newItemList)
			{
				// Items are classified only by the suffix of their id, and ids in newItemList that
				// are no longer in inven are skipped.
				if (this.inven.ContainsKey(current) && (this.inven[current].itemData.Id.EndsWith("Key") || this.inven[current].itemData.Id.EndsWith("Ticket")))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsExistNewIngredientItem()
		{
			if (this.newItemList.size == 0L)
			{
				return false;
			}
			foreach (long current in this.newItemList)
			{
				if (this.inven.ContainsKey(current) && this.inven[current].itemData.Id.EndsWith("Ingredient"))
				{
					return true;
				}
			}
			return false;
		}

		public void ClearNewItemList()
		{
			this.newItemList.Clear();
		}

		public override bool IsFull()
		{
			foreach (KeyValuePair<string, int> current in this.keyCount)
			{
				// Returns true as soon as any tracked id sits at exactly 99, whatever kind of item
				// it is.
				if (current.Value == 99)
				{
					return true;
				}
			}
			return false;
		}

		public override void Clear()
		{
			// Both per-id maps are emptied along with the base inventory, while maxKeyLargerList
			// keeps its constructor entry.
			this.keyCount.Clear();
			this.keyLevel.Clear();
			base.Clear();
		}

		private bool isMaxKeyLargerList(string id)
		{
			foreach (string current in this.maxKeyLargerList)
			{
				if (current.Equals(id))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsBoxKeyFull()
		{
			string[] boxKeyIds = new string[]
			{
				StaticData.Constants.ITEM_BRONZE_GAMBLEBOX_KEY_STRING,
				StaticData.Constants.ITEM_SILVER_GAMBLEBOX_KEY_STRING,
				StaticData.Constants.ITEM_GOLDEN_GAMBLEBOX_KEY_STRING
			};
			for (int i = 0; i < boxKeyIds.Length; i++)
			{
				string key = boxKeyIds[i];
				if (this.keyCount.ContainsKey(key) && this.keyCount[key] >= 99)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsIngredientFull()
		{
			string[] ingredientIds = new string[]
			{
				StaticData.Constants.ITEM_WEAPONINGREDIENT_STRING,
				StaticData.Constants.ITEM_ARMORINGREDIENT_STRING,
				StaticData.Constants.ITEM_ACCESSORYINGREDIENT_STRING,
				StaticData.Constants.ITEM_HERO_WEAPONINGREDIENT_STRING,
				StaticData.Constants.ITEM_HERO_ARMORINGREDIENT_STRING,
				StaticData.Constants.ITEM_HERO_ACCESSORYINGREDIENT_STRING
			};
			for (int i = 0; i < ingredientIds.Length; i++)
			{
				string key = ingredientIds[i];
				if (this.keyCount.ContainsKey(key) && this.keyCount[key] >= 99)
				{
					return true;
				}
			}
			return false;
		}

		private void UpdateCallback(string itemId)
		{
			// Only a stamina elixir change on the character ticket tab asks PlayerManager to
			// refresh the current character's stamina maximum.
			if (this.invenType == ItemData.InventoryTabType.CHARACTER_TICKET_TAB && StaticData.Constants.ITEM_STAMINA_ELIXIR_STRING == itemId)
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.UpdateCurrentCharacterStaminaMax(true);
			}
		}
	}
}
