/*
 * On click, picks a random item from the first InvDatabase list, gives it a random quality and
 * level, and equips it on the assigned equipment; without equipment or items nothing happens.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Example script showing how to equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int quality = 12;
		int itemID = Random.Range(0, items.Count);
		InvBaseItem bi = items[itemID];
		InvGameItem gi = new InvGameItem(itemID, bi);
		gi.quality = (InvGameItem.Quality)Random.Range(0, quality);
		gi.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(gi);
	}
}
