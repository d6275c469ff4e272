/*
 * Builds and manages the scrollable grid of guild shop contents. SetList replaces all cells from a
 * product list, skips avatar items the current character's class cannot equip, and indexes the
 * cells by product id. UpdateList then applies server purchase records to matching cells, and
 * UpdateRepurchaseTime redraws their countdowns. ItemClicked keeps a single highlighted selection.
 */
using System;
using System.Collections.Generic;
using Lobby.Shop;
using UIStruct = Lobby.Shop.UIStruct;
using StaticData;
using UnityEngine;
using KritikaMobile.Network.Model;

[RequireComponent(typeof(UIGrid))]
public class GuildShopListController : MonoBehaviour
{
	public GameObject Content;

	private UIGrid grid;

	private GuildShopContent selected;

	/// <summary>
	/// Keyed by ProductId; the Add in SetList throws if the product list repeats an id.
	/// </summary>
	private Dictionary<string, GuildShopContent> contents = new Dictionary<string, GuildShopContent>();

	public void UpdateRepurchaseTime()
	{
		foreach (KeyValuePair<string, GuildShopContent> content in contents)
		{
			content.Value.Refresh();
		}
	}

	public void UpdateList(GuildShopListModel listModel)
	{
		foreach (GuildMemberOrderModel guildMemeberOrder in listModel.guildMemeberOrderList)
		{
			if (contents.ContainsKey(guildMemeberOrder.productId))
			{
				GuildShopContent guildShopContent = contents[guildMemeberOrder.productId];
				// purchasedDate is parsed as yyyyMMddHHmmss and the cooldown is added in
				// milliseconds, e.g. CoolTimeHour 24 adds 86,400,000 ms. Orders for ids without a
				// cell are ignored.
				guildShopContent.nextAvailableTime = DateTime.ParseExact(guildMemeberOrder.purchasedDate, "yyyyMMddHHmmss", null).AddMilliseconds(guildShopContent.shopData.CoolTimeHour * 60 * 60 * 1000);
			}
		}
	}

	/// <summary>
	/// Collects the name of every class except None whose equippable categories include the item's
	/// category, then reports whether ct is among them. A null item or null equip info gives an
	/// empty list and false.
	/// </summary>
	private bool IsEauipableClass(ItemData itemData, ClassData.ClassType ct)
	{
		List<string> list = new List<string>();
		if (itemData != null && itemData.EquipInfo != null)
		{
			ClassData.ClassType[] array = (ClassData.ClassType[])Enum.GetValues(typeof(ClassData.ClassType));
			foreach (ClassData.ClassType classType in array)
			{
				if (!classType.Equals(ClassData.ClassType.None) && SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[classType.ToString()].ItemCategoryAbleToEquip.Contains(itemData.EquipInfo.Category))
				{
					list.Add(classType.ToString());
				}
			}
		}
		if (list.Count == Enum.GetValues(typeof(ClassData.ClassType)).Length)
		{
			return true;
		}
		foreach (string item in list)
		{
			if (ct.ToString() == item)
			{
				return true;
			}
		}
		return false;
	}

	public void SetList(List<UIStruct.Product> productList, GuildShopContent.OnClickEvent onClick)
	{
		// Old cells are destroyed immediately, so their objects are gone before the new ones are
		// added and the grid is repositioned.
		OnResetGrid();
		grid = GetComponent<UIGrid>();
		if (grid == null)
		{
			throw new MissingComponentException("UIGrid Not Found");
		}
		int index = 0;
		foreach (UIStruct.Product product in productList)
		{
			ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[product.ItemId];
			if (itemData != null)
			{
				// Only avatar items are filtered by class; other items with item data are always
				// listed.
				if (StaticData.ItemData.IsAvatar(itemData.EquipInfo.Part) && !IsEauipableClass(itemData, SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType))
				{
					continue;
				}
				GameObject contentObject = UnityEngine.Object.Instantiate(Content);
				contentObject.transform.parent = base.transform;
				contentObject.transform.localScale = Vector3.one;
				GuildShopContent component = contentObject.GetComponent<GuildShopContent>();
				component.SetData(product, index++, onClick);
				contents.Add(product.ProductId, component);
			}
		}
		grid.Reposition();
		// Expects the parent object to carry both a UIScrollView and a UIPanel.
		base.gameObject.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		base.gameObject.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 6f);
	}

	/// <summary>
	/// grid is assigned only in SetList, so enabling before the first SetList skips the
	/// reposition.
	/// </summary>
	private void OnEnable()
	{
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	private void OnResetGrid()
	{
		foreach (KeyValuePair<string, GuildShopContent> content in contents)
		{
			UnityEngine.Object.DestroyImmediate(content.Value.gameObject);
		}
		contents.Clear();
	}

	public void ItemClicked(GuildShopContent content)
	{
		// Turns off the previous highlight before lighting the new one; passing null just clears
		// the selection.
		if (selected != null)
		{
			selected.iconSelected.gameObject.SetActive(false);
		}
		selected = content;
		if (selected != null)
		{
			selected.iconSelected.gameObject.SetActive(true);
		}
	}
}
