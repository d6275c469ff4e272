/*
 * Fills the generic tooltip with the graded name, description, grade line, optional second
 * description and item icon, and accepts every item, so it can serve as a fallback window.
 */
using UnityEngine;
using Lobby.Inventory;
using StaticData;
using System.Text;

public class TooltipCommon : TooltipWindow {
	public GameObject bg;
	public UILabel labelName;
	public UILabel desc;
	public UILabel desc1;
	public UILabel grade;
	public ItemSlot itemImage;

	StringBuilder builder = new StringBuilder();

	public override bool Show(SlotData itemSlotInfo, SlotData gemInfo)
	{
		builder.Length = 0;
		builder.Append (StaticFunctions.GetColorItemGrade (itemSlotInfo.itemData.Grade));
		// For SOCKET_ENHANCEMENT_STONE the item name is a format string, and enhanceLevel fills
		// its placeholder.
		if (itemSlotInfo.itemData.Id == "SOCKET_ENHANCEMENT_STONE") {
			builder.Append (string.Format ((string)itemSlotInfo.itemData.Name, itemSlotInfo.enhanceLevel.ToString ()));
		} else {
			builder.Append ((string)itemSlotInfo.itemData.Name);
		}

		labelName.text = builder.ToString ();

		if (itemSlotInfo.itemData.Desc != null && 
		        !string.IsNullOrEmpty(itemSlotInfo.itemData.Desc.keyString)) {
			desc.text = (string)itemSlotInfo.itemData.Desc;
		}

		grade.text = StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade) +
			string.Format (Locale.Locale.Localize ("UI.Common.TooltipPart"),
			               Locale.Locale.Localize ("UI.ItemGrade." + itemSlotInfo.itemData.Grade.ToString ()),
			               string.Empty);

		if(bg != null)
		{
			// The background grows from 252 to 320 in height when Desc1 has text, making room for
			// desc1.
			bg.GetComponent<UIWidget>().height = itemSlotInfo.itemData.Desc1 != string.Empty ? 320 : 252;
		}

		if (itemSlotInfo.itemData.Desc1 != string.Empty && desc1 != null) {
			desc1.text = itemSlotInfo.itemData.Desc1;
		} else if (desc1 != null) {
			desc1.text = string.Empty;
		}
		
		// StackCount is set to 1 on the caller's own slot before the icon reads it.
		if(itemSlotInfo.itemData.Id == "SOCKET_ENHANCEMENT_STONE") {
			itemSlotInfo.StackCount = 1;
		}
		
		itemImage.SetItemSlotInfo( itemSlotInfo );
		itemImage.SetEquip( false );

		return true;
	}
}
