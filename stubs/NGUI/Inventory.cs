// Stand-in for the NGUI library's inventory example: InvBaseItem, InvGameItem, InvDatabase, InvEquipment, UIItemSlot and UIItemStorage.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	public int baseItemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public InvBaseItem baseItem;

	public InvGameItem(int id, InvBaseItem bi) { baseItemID = id; baseItem = bi; }

	public string name { get { return baseItem != null ? quality + " " + baseItem.name : null; } }
}

public class InvDatabase : MonoBehaviour
{
	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The databases in the loaded scenes.
	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	// The upper 16 bits of id name the database, the lower 16 bits the item in it.
	public static InvBaseItem FindByID(int id32)
	{
		int dbID = (id32 >> 16) & 0xFFFF, itemID = id32 & 0xFFFF;
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items) if (item != null && item.id16 == itemID) return item;
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse - 1];

	// Puts item into slot and shows its attachment on the matching attachment points; returns what was there. An item of another slot is handed back unchanged.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || slot == InvBaseItem.Slot._LastDoNotUse) return item;
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		int index = (int)slot - 1;
		InvGameItem prev = mItems[index];
		mItems[index] = item;
		GameObject prefab = item != null ? item.baseItem.attachment : null;
		// InvAttachmentPoint belongs to the game's assembly: it is found by name and driven through its slot field and Attach method.
		foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true))
		{
			System.Type t = mb.GetType();
			if (t.Name != "InvAttachmentPoint" || !(t.GetField("slot")?.GetValue(mb) is InvBaseItem.Slot s) || s != slot) continue;
			t.GetMethod("Attach", new[] { typeof(GameObject) })?.Invoke(mb, new object[] { prefab });
		}
		return prev;
	}

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		int index = (int)slot - 1;
		return index >= 0 && index < mItems.Length ? mItems[index] : null;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	static InvGameItem mDraggedItem;

	public UILabel label;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	// A click drops the carried item here and picks up what was here.
	void OnClick()
	{
		InvGameItem here = observedItem;
		if (mDraggedItem == null && here == null) return;
		mDraggedItem = Replace(mDraggedItem);
		UpdateLabel();
	}

	void Update() { UpdateLabel(); }

	void UpdateLabel()
	{
		if (label == null) return;
		InvGameItem item = observedItem;
		label.text = item != null ? item.name : "";
	}
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> items
	{
		get
		{
			while (mItems.Count < maxItemCount) mItems.Add(null);
			return mItems;
		}
	}

	public InvGameItem GetItem(int slot) { return slot >= 0 && slot < items.Count ? mItems[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= items.Count) return item;
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}
