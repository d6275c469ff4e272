/*
 * Fills one row of the gamble box reward list, finding its parts by child name: labels named
 * "Label" get the text and the child ItemSlot shows the icon. Three entry kinds are handled, each
 * by its own method on a fresh row: a random item described by grade and part, a gold cap, and a
 * fixed item id. Socket items are drawn by hand with a chosen grade and sprite, while other fixed
 * items go through SetItemSlotInfo.
 */
using System.Text;
using UnityEngine;
using Lobby.GambleBox.UIStruct;
using Lobby.Inventory;
using KritikaMobile.Network.Model;
using static StaticData.ItemData.Equip;
using static StaticData.ItemData;
using static StaticData.ItemDropRule.RandomDropInfoStruct;


public class GambleRandomItemContents : MonoBehaviour 
{
	#region PUBLIC_FIELDS

	#endregion

	#region PRIVATE_FIELDS
	
	/// <summary>
	/// Shared across calls, so each use clears its length first.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	#endregion

	#region MONOBEHAVIOUR_METHODS
	#endregion

	#region GETTER/SETTER_METHODS
	
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Sets each child label named "Label" to the tooltip template filled with the localized grade
	/// and part, hides the gold icon, and shows the generic random item icon framed at that grade.
	/// </summary>
	public void OnSetListData (GameObject list, GambleResultItemInfo.RandomItem info)
	{
		UILabel[] labelArr = list.GetComponentsInChildren<UILabel>();
		foreach ( UILabel target in labelArr )
		{
			if ( target.name == "Label" )
			{
				builder.Length = 0;
				builder.Append(string.Format(Locale.Locale.Localize("UI.Common.TooltipPart"), Locale.Locale.Localize("UI.ItemGrade." + info.grade), Locale.Locale.Localize("UI.Part." + info.part )));
				target.text = builder.ToString();
			}
		}

		UISprite[] iconArr = list.GetComponentsInChildren<UISprite>();
		foreach ( UISprite target in iconArr )
		{
			if ( target.name == "icon_gold" )
			{
				target.gameObject.SetActive(false);
			}
		}

		list.GetComponentInChildren<ItemSlot>().SetSlotSprite("icon_randomitem");
		list.GetComponentInChildren<ItemSlot>().SetGrade(info.grade);
	}

	/// <summary>
	/// Shows the gold cap text and hides the item slot; the gold icon is left as it is.
	/// </summary>
	public void OnSetListGoldData (GameObject list, int value)
	{
		UILabel[] arr = list.GetComponentsInChildren<UILabel>();
		foreach ( UILabel target in arr )
		{
			if ( target.name == "Label" )
			{
				target.text = string.Format(Locale.Locale.Localize("UI.GambleBox.ItemList.MaxGold"), value.ToString());
			}
		}
		list.GetComponentInChildren<ItemSlot>().gameObject.SetActive(false);
	}

	/// <summary>
	/// Opal sockets get the Legendary frame, a "+level" enhance label and the bonus sprite when the
	/// id contains "BONUS"; other sockets show the random item icon at Low grade; any other item is
	/// shown through SetItemSlotInfo with Part cleared to NONE.
	/// </summary>
	public void OnSetListFixedItemIdList (GameObject list, DropItemInfo info)
	{
		var itemSlotInfo = new SlotData( new InventoryModel() { itemId = info.Id, enhanceLevel = info.EnhanceLevel, count = info.Count } );

		if ( itemSlotInfo.itemData.EquipInfo != null && itemSlotInfo.itemData.EquipInfo.Part == PartType.SOCKET )
		{
			ItemGrade grade;

			if ( itemSlotInfo.itemData.EquipInfo.Category == CategoryType.SOCKET_OPAL )
			{
				grade = ItemGrade.Legendary;

				builder.Length = 0;
				builder.Append("+");
				builder.Append(info.EnhanceLevel);
				list.GetComponentInChildren<ItemSlot>().labelEnhance.text = builder.ToString();

				if ( info.Id.Contains("BONUS") == false)
				{
					list.GetComponentInChildren<ItemSlot>().SetSlotSprite("Item_socket_Opal");
				}
				else
				{
					list.GetComponentInChildren<ItemSlot>().SetSlotSprite("Item_socket_Opal_Bonus");
				}
			}
			else
			{
				grade = ItemGrade.Low;
				list.GetComponentInChildren<ItemSlot>().SetSlotSprite("icon_randomitem");
			}

			list.GetComponentInChildren<ItemSlot>().SetGrade(grade);
		}
		else
		{
			itemSlotInfo.Part = PartType.NONE;
			list.GetComponentInChildren<ItemSlot>().SetItemSlotInfo(itemSlotInfo);
		}

		UILabel[] labelArr = list.GetComponentsInChildren<UILabel>();
		foreach ( UILabel target in labelArr )
		{
			if ( target.name == "Label" )
			{
				if ( itemSlotInfo.itemData.EquipInfo != null && itemSlotInfo.itemData.EquipInfo.Part == PartType.SOCKET )
				{
					if ( itemSlotInfo.itemData.EquipInfo.Category == CategoryType.SOCKET_OPAL )
					{
						builder.Length = 0;
						if ( info.Id.Contains("BONUS") == false )
						{
							builder.Append(Locale.Locale.Localize("Item.Sck_OPAL.Name"));
						}
						else
						{
							builder.Append(Locale.Locale.Localize("Item.Sck_OPAL_Bonus.Name"));
						}

						target.text = builder.ToString();
					}
					else
					{
						// Example: a non-opal socket with EnhanceLevel 3 reads "+3 " followed by
						// the localized socket description.
						builder.Length = 0;
						builder.Append("+");
						builder.Append(info.EnhanceLevel);
						builder.Append(" ");
						builder.Append(Locale.Locale.Localize("UI.GambleBox.Socket.Desc"));
						target.text = builder.ToString();
					}
				}
				else
				{
					// Non-socket items show the name from their item data.
					target.text = (string)itemSlotInfo.itemData.Name;
				}
			}
		}
	}
	#endregion

	#region DELEGATE_METHODS

	#endregion
	//================================================================================
	//	PUBLIC_STRUCTS
	//================================================================================
	#region PUBLIC_STRUCTS

	#endregion
}
