/*
 * On start, equips one item for each listed ID found in InvDatabase onto this object's
 * InvEquipment, adding that component if missing, with random quality and level, then removes this
 * component.
 */
using UnityEngine;

/// <summary>
/// Example script showing how to equip items without using a GUI.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int quality = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(itemID);

				if (bi != null)
				{
					InvGameItem gi = new InvGameItem(itemID, bi);
					// The int overload of Random.Range excludes its maximum, so quality indices
					// run from 0 to 11.
					gi.quality = (InvGameItem.Quality)Random.Range(0, quality);
					gi.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(gi);
				}
			}
		}
		Destroy(this);
	}
}
