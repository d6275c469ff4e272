/*
 * Tracks items across a stage: it picks drops for killed enemies, merges picked-up items by id,
 * counts consumed items by unique id, and builds the lists sent to the server and shown in result
 * slots. AcquireItem chooses a drop source by stage type and NPC rank. Tower and normal stages
 * walk prepared per-rank drop lists with cursors. Monster-wave stages roll gold from a drop rule
 * keyed by rulePrefix. InitManager sets that prefix and clears the pickup tallies.
 * NextItemDropList rewinds the cursors, and ClearItemContainers resets the tallies and cursors
 * once results have been collected.
 */
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using SecureTypeForUnity;
using StaticData;
using UnityEngine;

public class ItemManager : SingletonMonoBehaviour<ItemManager>
{
	#region Member Fields

	public GameObject ItemPrefab;

	/// <summary>
	/// Base key for monster-wave drop rules, set by InitManager; CreateMonsterWaveItem appends "_"
	/// and the NPC rank to it.
	/// </summary>
	private string rulePrefix;
	/// <summary>
	/// Cursors into the per-rank drop lists; GetDropItem advances them so each kill of that rank
	/// takes the next entry in order.
	/// </summary>
	private int normalItemIndex = 0;
	private int champItemIndex = 0;
	private int bossItemIndex = 0;
	private int epbossItemIndex = 0;
	private int eventItemIndex = 0;

	private List<GameObject> dropItemList = new List<GameObject>();
	/// <summary>
	/// Picked-up items keyed by item id; the first Item seen for an id stays stored and later
	/// pickups only add to its StackCount.
	/// </summary>
	private Dictionary<string, Item> acquireItemList = new Dictionary<string, Item>();
	/// <summary>
	/// Consumed items keyed by the inventory unique id, each holding how many times it was used.
	/// </summary>
	private Dictionary<long, ConsumedItemToServer> consumedItems = new Dictionary<long, ConsumedItemToServer>();

	/// <summary>
	/// Starts at -1, NextItemDropList adds one, and ClearItemContainers sets it back to -1.
	/// </summary>
	private int itemDropIndex = -1;

	#endregion

	#region Public Methods
	public override void Init()
	{
		// Keeps the singleton across scene loads, so the consumed-item counts survive until
		// ClearItemContainers.
		DontDestroyOnLoad(gameObject);
	}

	public void InitManager(string _itemDropRule)
	{
		// Consumed items and drop cursors are deliberately left as they are here; only the pickup
		// tallies and the rule prefix change.
		acquireItemList.Clear();
		dropItemList.Clear();

		rulePrefix = _itemDropRule;
	}

	public void NextItemDropList()
	{
		itemDropIndex++;
		normalItemIndex = 0;
		champItemIndex = 0;
		bossItemIndex = 0;
		epbossItemIndex = 0;

		eventItemIndex = 0;
	}

	public void UseItem(long uniqueId, ItemData itemData)
	{
		// The first use of a unique id creates a record with count 1; each later use adds one,
		// e.g. three uses give a count of 3.
		if (consumedItems.ContainsKey(uniqueId) == false)
		{
			consumedItems.Add(uniqueId, new ConsumedItemToServer(uniqueId, 1));
		}
		else
		{
			consumedItems[uniqueId].Count += 1;
		}

		var pageName = string.Empty;
		var eventName = string.Empty;
		// Only ARENA and RIVAL_BATTLE set both strings; every other stage type leaves them empty,
		// so no analytics event is sent.
		switch (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType)
		{
			case StageData.StageType.ARENA:
				pageName = "/Arena/Arena/";
				eventName = "Item-Arena";
				break;
			case StageData.StageType.MONSTER_WAVE:
				break;
			case StageData.StageType.NORMAL:
				break;
			case StageData.StageType.RIVAL_BATTLE:
				pageName = "/Arena/RivalBattle/";
				eventName = "Item-RivalBattle";
				break;
			default:
				pageName = string.Empty;
				eventName = string.Empty;
				break;
		}
		if (string.IsNullOrEmpty(pageName) == false && string.IsNullOrEmpty(eventName) == false)
		{
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview(pageName, eventName, "ITEM-USE", itemData.Id, 1);
		}

		AcceptItemEffect(itemData);
	}

	public void ItemAcquired(GameObject gameobject, Item item)
	{
		dropItemList.Remove(gameobject);

		// A StackCount of 0 is counted as one item, both when the id is first stored and when it
		// is added to an existing entry.
		if (acquireItemList.ContainsKey(item.itemData.Id) == false)
		{
			if (item.StackCount == 0)
				item.StackCount = 1;

			acquireItemList.Add(item.itemData.Id, item);
		}
		else
		{
			// Example: a first pickup with StackCount 0 is stored as 1; a second pickup of 5
			// raises the stored count to 6.
			acquireItemList[item.itemData.Id].StackCount += item.StackCount == 0 ? 1 : item.StackCount;
		}
	}

	public void AcquireItem(StaticData.NpcData npc, Vector3 pos)
	{
		Item item = null;
		// Chooses the drop source by stage type; GUILD_TOWER and WORLD_RAID stages never produce a
		// drop here.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
		{
			item = CreateMonsterWaveItem(npc);
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
		{
			item = CreateItemTower(npc);
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER
			|| SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID)
			return;
		else
		{
			item = CreateItem(npc);
		}

		// Drops that resolved to nothing, have no item data, or carry the "none" item id are
		// dropped before any tally or UI work.
		if (item == null || item.itemData == null || item.itemData.Id == Constants.ITEM_NONE_STRING)
			return;

		if (acquireItemList.ContainsKey(item.itemData.Id) == false)
		{
			if (item.StackCount == 0)
				item.StackCount = 1;

			acquireItemList.Add(item.itemData.Id, item);
		}
		else
		{
			acquireItemList[item.itemData.Id].StackCount += item.StackCount == 0 ? 1 : item.StackCount;
		}

		SingletonMonoBehaviour<ScoreManager>.Instance.OnLoot(item, pos);

		// The overflow check uses this drop's own count, while the acquired message below shows
		// the running total for the id.
		if (StaticFunctions.Overflow(item.itemData.Id, item.StackCount))
		{
			List<string> itemIdList = new List<string>();
			itemIdList.Add(item.itemData.Id);
			UISystemMessage.UI_OnSetOverflowItemList("Root Panel", itemIdList);
		}
		else
			SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowMsgAcquiredItem(item, acquireItemList[item.itemData.Id].StackCount);
	}

	private Item CreateItemTower(StaticData.NpcData npc)
	{
		// Tower drops come from the model held by TowerStageManager; with no model, no enemy drops
		// anything.
		ItemDropModel itemModel = SingletonMonoBehaviour<TowerStageManager>.Instance.itemDropModel;
		if (itemModel == null)
		{
			return null;
		}

		if (npc.Rank == StaticData.NpcData.NPCRankType.NORMAL
			|| npc.Rank == StaticData.NpcData.NPCRankType.HELL_NORMAL)
		{
			return GetDropItem(itemModel.normalDropItemList, ref normalItemIndex);
		}
		else if (npc.Rank == StaticData.NpcData.NPCRankType.CHAMPION
			|| npc.Rank == StaticData.NpcData.NPCRankType.DT_CHAMPION
			|| npc.Rank == StaticData.NpcData.NPCRankType.HELL_CHAMPION)
		{
			return GetDropItem(itemModel.championDropItemList, ref champItemIndex);
		}
		else if (npc.Rank == StaticData.NpcData.NPCRankType.BOSS
			|| npc.Rank == StaticData.NpcData.NPCRankType.DT_BOSS
			|| npc.Rank == StaticData.NpcData.NPCRankType.HELL_BOSS)
		{
			return GetDropItem(itemModel.bossDropItemList, ref bossItemIndex);
		}
		else if (npc.Rank == StaticData.NpcData.NPCRankType.EPBOSS
			|| npc.Rank == StaticData.NpcData.NPCRankType.DT_EPBOSS
			|| npc.Rank == StaticData.NpcData.NPCRankType.HELL_EPBOSS)
		{
			return GetDropItem(itemModel.epbossDropItemList, ref epbossItemIndex);
		}
		else if (npc.Rank == StaticData.NpcData.NPCRankType.EVENT)
		{
			// EVENT rank is handled only for tower stages; CreateItem has no event list and
			// returns null for it.
			Item item = GetDropItem(itemModel.eventDropItemList, ref eventItemIndex);
			return item;
		}
		return null;
	}

	#endregion

	private bool AcceptItemEffect(ItemData itemData)
	{
		// Applies the item's on-use states to the player's StateController, keyed by the item id;
		// the result is always true.
		SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<StateController>().AddState(itemData.Id, itemData.UsableInfo.StatesOnUse);
		return true;
	}

	/// <summary>
	/// Weighted pick: sums the weights, draws r in [0, sum) and subtracts weights in order until r
	/// goes negative. Example weights [2,3,5], r=4: 4-2=2, then 2-3=-1, so index 1 is returned. An
	/// empty list or all-zero weights gives -1.
	/// </summary>
	private int GetRandomIndex(List<int> l)
	{
		int m = 0;
		foreach (int val in l)
		{
			m += val;
		}
		int r = UnityEngine.Random.Range(0, m);
		for (int i = 0; i < l.Count; ++i)
		{
			r -= l[i];
			if (r < 0)
			{
				return i;
			}
		}
		return -1;
	}

	private Item GetDropItem(List<ItemModel> itemList, ref int index)
	{
		// Returns null once the cursor has passed the end, so extra kills of that rank drop
		// nothing until the cursors are reset.
		if (itemList == null || itemList.Count <= index)
		{
			return null;
		}

		// Post-increment consumes the entry even if it holds the "none" id, which AcquireItem then
		// discards.
		var tempItemModel = itemList[index++];
		return new Item { itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[tempItemModel.itemId], StackCount = tempItemModel.count };
	}

	private Item CreateItem(StaticData.NpcData npc)
	{
		// Same rank groups as the tower path, but the lists come from PlayerManager; ranks outside
		// these four groups get no drop.
		if (npc.Rank == StaticData.NpcData.NPCRankType.NORMAL
			|| npc.Rank == StaticData.NpcData.NPCRankType.HELL_NORMAL)
		{
			return GetDropItem(SingletonMonoBehaviour<PlayerManager>.Instance.normalDropList, ref normalItemIndex);
		}
		else if (npc.Rank == StaticData.NpcData.NPCRankType.CHAMPION
			|| npc.Rank == StaticData.NpcData.NPCRankType.DT_CHAMPION
			|| npc.Rank == StaticData.NpcData.NPCRankType.HELL_CHAMPION)
		{
			return GetDropItem(SingletonMonoBehaviour<PlayerManager>.Instance.champDropList, ref champItemIndex);
		}
		else if (npc.Rank == StaticData.NpcData.NPCRankType.BOSS
			|| npc.Rank == StaticData.NpcData.NPCRankType.DT_BOSS
			|| npc.Rank == StaticData.NpcData.NPCRankType.HELL_BOSS)
		{
			return GetDropItem(SingletonMonoBehaviour<PlayerManager>.Instance.bossDropList, ref bossItemIndex);
		}
		else if (npc.Rank == StaticData.NpcData.NPCRankType.EPBOSS
			|| npc.Rank == StaticData.NpcData.NPCRankType.DT_EPBOSS
			|| npc.Rank == StaticData.NpcData.NPCRankType.HELL_EPBOSS)
		{
			return GetDropItem(SingletonMonoBehaviour<PlayerManager>.Instance.epBossDropList, ref epbossItemIndex);
		}
		else
		{
			return null;
		}
	}

	private Item CreateMonsterWaveItem(NpcData npc)
	{
		Item item = new Item();
		// Key is the prefix plus the rank enum name, e.g. "<prefix>_BOSS" for a boss.
		string rulePrefix = this.rulePrefix + "_" + npc.Rank;
		var itemDropRule = SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[rulePrefix];
		if (itemDropRule == null)
		{
			// An Item with null itemData is returned here and when no gold entry exists;
			// AcquireItem then treats it as no drop.
			return item;
		}

		if (itemDropRule.RandomDropInfo.Gold != null)
		{
			// Gold is the only drop in this mode; its amount is drawn at random between the rule's
			// Min and Max.
			item.StackCount = UnityEngine.Random.Range(itemDropRule.RandomDropInfo.Gold.Min, itemDropRule.RandomDropInfo.Gold.Max);
			item.itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[StaticdataConstants.GOLD];
		}
		return item;
	}

	private void AddItemToDictionary(string itemId, int count, ref Dictionary<string, Item> totalDic)
	{
		// Adds count to an existing entry for the id, or creates a new Item with item data looked
		// up by id.
		if (totalDic.ContainsKey(itemId))
		{
			totalDic[itemId].StackCount += count;
		}
		else
		{
			Item item = new Item();
			item.itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[itemId];
			item.StackCount = count;
			totalDic.Add(itemId, item);
		}
	}

	public List<Item> GetTotalAcquiredItems()
	{
		var itemDictionary = new Dictionary<string, Item>();

		// Totals every entry of the four PlayerManager drop lists, whatever the cursors have
		// reached, skipping "none" ids; the event list is not included.
		foreach (var itemModel in SingletonMonoBehaviour<PlayerManager>.Instance.normalDropList)
		{
			if (itemModel.itemId != Constants.ITEM_NONE_STRING)
			{
				AddItemToDictionary(itemModel.itemId, itemModel.count, ref itemDictionary);
			}
		}

		foreach (var itemModel in SingletonMonoBehaviour<PlayerManager>.Instance.champDropList)
		{
			if (itemModel.itemId != Constants.ITEM_NONE_STRING)
			{
				AddItemToDictionary(itemModel.itemId, itemModel.count, ref itemDictionary);
			}
		}

		foreach (var itemModel in SingletonMonoBehaviour<PlayerManager>.Instance.bossDropList)
		{
			if (itemModel.itemId != Constants.ITEM_NONE_STRING)
			{
				AddItemToDictionary(itemModel.itemId, itemModel.count, ref itemDictionary);
			}
		}

		foreach (var itemModel in SingletonMonoBehaviour<PlayerManager>.Instance.epBossDropList)
		{
			if (itemModel.itemId != Constants.ITEM_NONE_STRING)
			{
				AddItemToDictionary(itemModel.itemId, itemModel.count, ref itemDictionary);
			}
		}

		List<Item> itemList = new List<Item>();
		foreach (var item in itemDictionary.Values)
			itemList.Add(item);
		return itemList;

	}

	public List<SlotData> GetTotalAcquiredSlotItems()
	{
		List<SlotData> itemSlotList = new List<SlotData>();

		foreach (var item in GetTotalAcquiredItems())
		{
			// Gold is left out of the slot list; only the other item entries become slots.
			if (item.itemData.Id == StaticData.StaticdataConstants.GOLD)
				continue;

			SlotData itemSlot = new SlotData();
			itemSlot.itemData = item.itemData;
			itemSlot.StackCount = item.StackCount;

			itemSlotList.Add(itemSlot);
		}

		return itemSlotList;
	}

	public List<Item> GetAcquiredItems()
	{
		List<Item> itemList = new List<Item>();
		// Returns the stored Item instances themselves, so changing one changes the running tally.
		foreach (var item in acquireItemList.Values)
		{
			itemList.Add(item);
		}
		return itemList;
	}

	public List<SlotData> GetAcquiredSlotItems()
	{
		List<SlotData> itemSlotList = new List<SlotData>();

		foreach (var item in acquireItemList.Values)
		{
			if (item.itemData.Id == StaticData.StaticdataConstants.GOLD)
				continue;

			SlotData itemSlot = new SlotData();
			itemSlot.itemData = item.itemData;
			itemSlot.StackCount = item.StackCount;

			itemSlotList.Add(itemSlot);
		}

		return itemSlotList;
	}

	public List<ItemToServer> GetAcquiredItemsToServer()
	{
		List<ItemToServer> itemList = new List<ItemToServer>();

		// One server entry per distinct item id, carrying the merged StackCount.
		foreach (var item in acquireItemList)
		{
			itemList.Add(new ItemToServer(item.Value));
		}

		return itemList;
	}

	public List<ConsumedItemToServer> GetComsumedItemsToServer()
	{
		List<ConsumedItemToServer> itemList = new List<ConsumedItemToServer>();

		// Returns the stored consumed-item records, not copies.
		foreach (var item in consumedItems)
		{
			itemList.Add(item.Value);
		}

		return itemList;
	}

	public void ClearItemContainers()
	{
		// Resets tallies and cursors; dropItemList and rulePrefix are left for the next
		// InitManager call.
		consumedItems.Clear();
		acquireItemList.Clear();

		normalItemIndex = 0;
		champItemIndex = 0;
		bossItemIndex = 0;

		epbossItemIndex = 0;
		eventItemIndex = 0;
		itemDropIndex = -1;
	}
}
