/*
 * Passes the option chosen in the attached UIPopupList to the InventoryManager singleton, along
 * with the item id, count and enchant material held in the hidden fields.
 */
using UnityEngine;

public class ItemMenuController : MonoBehaviour
{
	[HideInInspector]
	public int UniqueId;
	[HideInInspector]
	public int Count;

	[HideInInspector]
	public int EnchantMaterialId;

	public void OnSelectMenu()
	{
		UIPopupList popupList = GetComponent<UIPopupList>();


		if (popupList.value == "Equip")
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.Equip(UniqueId,
				StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB);
		}
		else if (popupList.value == "Move")
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.MoveToAccount(UniqueId, Count);
		}
		else if (popupList.value == "Enhance (Gold)")
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.EnhanceItemWithGold(UniqueId, EnchantMaterialId);
		}
		else if (popupList.value == "Enhance (Cash)")
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.EnhanceItemWithCash(UniqueId);
		}
		else if (popupList.value != "Default")
		{
			Destroy(gameObject);
		}
	}
}
