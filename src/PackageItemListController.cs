/*
 * Fills up to four item slots from a package's child products, showing each item's icon, name and
 * count. The slots are arranged with a preset layout chosen by how many children there are.
 */
using UnityEngine;
using System.Collections.Generic;

using StaticData;
using KritikaMobile.Network.Model;

using Lobby.Inventory;

public class PackageItemListController : MonoBehaviour {
	public List<GameObject> itemObjectList;
	public List<ItemSlot> itemSlotList;
	public List<UILabel> labelNameList;

	/// <summary>
	/// Row n holds the slot positions for a package of n+1 items.
	/// </summary>
	public static Vector3[][] position = new Vector3[][] {
		new Vector3 [] {
			new Vector3 (0, 0, 0),
		},

		new Vector3 [] {
			new Vector3 (-135, 30 , 0),
			new Vector3 (135, 30, 0),
		},

		new Vector3 [] {
			new Vector3 (0, 125 , 0),
			new Vector3 (-135, -35, 0),
			new Vector3 (135, -35, 0),
		},

		new Vector3 [] {
			new Vector3 (-130, 125 , 0),
			new Vector3 (130, 125, 0),
			new Vector3 (-130, -35, 0),
			new Vector3 (130, -35, 0),
		},
	};

	public void SetData(ProductInfoModel model) {
		int idx = 0;

		// The layout row is the child count minus one, capped at the four-item layout. One child
		// uses row 0, and four or more use row 3, with only the first four shown.
		int val = model.productPackChildList.Count > 4 ? 3 : model.productPackChildList.Count - 1;

		foreach(ProductPackageChild productItem in model.productPackChildList) {
			itemObjectList[idx].SetActive(true);

			//강화수치까지 붙일 경우 (enhanceLevel)
			int enhanceLevel = 0;

			// An id of the form base#N is split into the base id and enhancement level N, and the
			// model's itemId is overwritten with the base.
			if(productItem.itemId.Contains("#")) {
				string[] itemIdAfterSeparate = productItem.itemId.Split('#');

				enhanceLevel = int.Parse(itemIdAfterSeparate[1].ToString());
				productItem.itemId = itemIdAfterSeparate[0];
			}

			SlotData itemData = new SlotData(productItem.itemId);
			itemData.StackCount = 1;

			int count = productItem.productPcs;
			if(enhanceLevel > 0) {
				itemData.enhanceLevel = enhanceLevel;
			}

			itemSlotList[idx].SetItemSlotInfo(itemData);

			// Gold packs display the amount in gold, so 5 units of the 1K pack show 5000.
			if(productItem.itemId == StaticData.Constants.ITEM_GOLD_PACK_STRING) {
				count *= 100;
			} else if(productItem.itemId == StaticData.Constants.ITEM_GOLD_PACK_1K_STRING) {
				count *= 1000;
			} else if(productItem.itemId == StaticData.Constants.ITEM_GOLD_PACK_1M_STRING) {
				count *= 1000000;
			}

			var	itemInfo = StaticDataManager.Instance.itemInfo[productItem.itemId];
			string itemName = itemInfo.Name;

			// A count of 1 is left off the label.
			labelNameList[idx].text = string.Format("{0} {1}", itemName, count > 1 ? count.ToString() : string.Empty);

			itemObjectList[idx].transform.localPosition = position [val][idx];
			idx++;

			if(idx >= 4) {
				break;
			}
		}
	}
}
