/*
 * Confirms selling an inventory item. Init stores the slot and builds a colored warning, chosen by
 * meteor category, enchant group, socket part and K coin count. The second Init covers enhanced
 * items, showing the name with its level and a socket price from a static table. OnClickEvent
 * sends Sell or SellAll to the manager for the loaded scene (socket, meteor or inventory), then
 * hides the popup. The click sound plays after the dispatch.
 */
using UnityEngine;
using Lobby.Inventory;
using StaticData;
using System.Collections.Generic;
using System.Text;

public class PopupRequestSell : PopupWindow 
{
	public UILabel labelReuquestSell;
	public UIButton buttonSellAll;

	/// <summary>
	/// Button object names must match these members exactly, or Enum.Parse in OnClickEvent throws.
	/// </summary>
	public enum ButtonType
	{
		Button_SellAll,
		Button_Sell,
		Button_Cancel,
	}

	/// <summary>
	/// Slot set by either Init; the meteor and inventory managers receive it when selling.
	/// </summary>
	private SlotData info;
	private StringBuilder strBuilder = new StringBuilder();

	void OnClickEvent(GameObject _go)
	{
		if(!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}

		// The controller is added before the switch so the sound lines after it can find it.
		string prefabName = "Sound/Prefab/UI/Button_Click";

		switch((PopupRequestSell.ButtonType)System.Enum.Parse(typeof(PopupRequestSell.ButtonType), _go.name))
		{
		case ButtonType.Button_SellAll:
			// The scene name selects the manager; the socket manager calls take no argument, while
			// the meteor and inventory managers get info.
			if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SOCKET)
			{
				SingletonMonoBehaviour<UISocketManager>.Instance.UI_RequestGradeSell();
			}
			else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_METEOR)
			{
				SingletonMonoBehaviour<UIMeteorManager>.Instance.UI_RequestGradeSell(info);
			}
			else
			{
				SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_RequestGradeSell(info);
			}
			Hide ();
			break;
		case ButtonType.Button_Sell:
			if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SOCKET)
			{
				SingletonMonoBehaviour<UISocketManager>.Instance.UI_RequestItemSell();
			}
			else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_METEOR)
			{
				SingletonMonoBehaviour<UIMeteorManager>.Instance.UI_RequestItemSell(info);
			}
			else
			{
				SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_RequestItemSell(info);
			}
			Hide ();
			break;
		case ButtonType.Button_Cancel:
			Hide();
			break;
		}

		gameObject.GetComponent<UISoundController>().prefabName = prefabName;
		gameObject.GetComponent<UISoundController>().Play();
	}

	public void Init(SlotData _item)
	{
		info = _item;
		
		strBuilder.Length = 0;
		strBuilder.Append(StaticFunctions.GetColorItemGradeDark(_item.itemData.Grade));
		strBuilder.Append("[");
		strBuilder.Append(_item.itemData.Name);
		strBuilder.Append("][-]");
		string sellItemName = strBuilder.ToString();
		
		strBuilder.Length = 0;
		strBuilder.Append(StaticFunctions.GetColorItemGradeDark(_item.itemData.Grade));
		strBuilder.Append("[");
		strBuilder.Append(Locale.Locale.Localize("UI.Part." + _item.itemData.EquipInfo.Part.ToString()));
		strBuilder.Append("][-]");
		string itemPart = strBuilder.ToString();
		
		strBuilder.Length = 0;
		
		// The count comes back as a string, so only exactly "0" takes the no-coin branch.
		string equipKcoinNum = SingletonMonoBehaviour<InventoryManager>.Instance.getKCoinCount(_item.UniqueId);
		
		// Re-enabled on every Init because an earlier Init may have disabled it for a special
		// meteor or pet enchant item.
		buttonSellAll.isEnabled = true;
		
		if (equipKcoinNum == "0")
		{
			if (_item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_EVOLUTION
			    || _item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL
			    || _item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL)
			{
				string subInfoFormat = string.Empty;
				// Joins the identified status names with ", "; statuses A and B give the localized
				// "UI.Status.A, UI.Status.B" placed into the SublistOption format, then wrapped in
				// the grade color.
				if(_item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL && !_item.identifyInfo.IsNullOrEmpty<KritikaMobile.Network.Model.ItemIdentifyModel>())
				{
					strBuilder.Length = 0;
					foreach (KritikaMobile.Network.Model.ItemIdentifyModel identify in _item.identifyInfo)
					{
						if (strBuilder.Length > 0)
							strBuilder.Append(", ");
						strBuilder.Append(Locale.Locale.Localize("UI.Status." + identify.statusName));
					}
					subInfoFormat = string.Format(Locale.Locale.Localize("UI.Inven.Meteor.SublistOption"), strBuilder.ToString());

					strBuilder.Length = 0;
					strBuilder.Append(StaticFunctions.GetColorItemGradeDark(_item.itemData.Grade));
					strBuilder.Append(subInfoFormat);
					strBuilder.Append("[-]");
					subInfoFormat = strBuilder.ToString();
				}
				// subInfoFormat stays empty for evolution meteors and for normal meteors without
				// identify data, so RequestSellMeteor receives "" as {1}.
				strBuilder.Length = 0;
				strBuilder.Append("[7c0000]");
				
				if (_item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
				{
					strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.RequestSellSpecialMeteor"), sellItemName));
					buttonSellAll.isEnabled = false;
				}
				else
					strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.RequestSellMeteor"), sellItemName, subInfoFormat));

				strBuilder.Append("[-]");
				labelReuquestSell.text = strBuilder.ToString();
			}
			else if ((_item.itemData.EquipInfo != null) && (_item.itemData.EquipInfo.Group ==  StaticData.ItemData.Equip.EquipmentGroup.ENCHANT))
			{
				// Enchant items whose Id contains "PetEnchant" cannot use sell-all.
				if(_item.itemData.Id.Contains("PetEnchant"))
				{
					buttonSellAll.isEnabled = false;
				}
				
				strBuilder.Append("[7c0000]");
				// The second argument is only the grade color tag, with no text of its own.
				strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.RequestSellEnchantMaterialInfo"), 
				                                sellItemName, 
				                                StaticFunctions.GetColorItemGradeDark(_item.itemData.Grade)));
				strBuilder.Append("[-]");
				labelReuquestSell.text = strBuilder.ToString();
			}
			else
			{
				strBuilder.Append("[7c0000]");
				if (_item.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET)
				{
					// Socket messages show the slot's SellPrice instead of the part name.
					strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.RequestSellSocketInfo"), sellItemName, _item.SellPrice));
				}
				else
				{
					strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.RequestSellInfo"), sellItemName, itemPart));
				}
				strBuilder.Append("[-]");
				labelReuquestSell.text = strBuilder.ToString();
			}
		}
		else
		{
			// With K coins, enchant items have no branch of their own and get the generic socket
			// or part messages.
			if (_item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_EVOLUTION
			    || _item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL
			    || _item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL)
			{
				strBuilder.Length = 0;
				strBuilder.Append("[7c0000]");
				
				if (_item.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
				{
					strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.KCoin.RequestSell.SpecialMeteor"), sellItemName, equipKcoinNum));
					buttonSellAll.isEnabled = false;
				}
				else
					strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.KCoin.RequestSell.Meteor"), sellItemName, equipKcoinNum));
				
				strBuilder.Append("[-]");
				labelReuquestSell.text = strBuilder.ToString();
			}
			else
			{
				strBuilder.Append("[7c0000]");
				if (_item.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET)
				{
					strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.KCoin.RequestSell.Socket"), sellItemName, equipKcoinNum));
				}
				else
				{
					strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Inven.KCoin.RequestSell.Info"), sellItemName, equipKcoinNum, itemPart));
				}
				strBuilder.Append("[-]");
				labelReuquestSell.text = strBuilder.ToString();
			}
		}
	}
	
	/// <summary>
	/// The name uses a fixed color plus the level; for example, "Sword" at level 3 gives
	/// "[Sword+3]". This overload leaves buttonSellAll's enabled state untouched.
	/// </summary>
	public void Init(SlotData _item, int _enhanceLv)
	{
		info = _item;
		
		System.Text.StringBuilder str = new System.Text.StringBuilder();
		str.Append("[3c17b4]");
		str.Append("[");
		str.Append(_item.itemData.Name);
		str.Append("+");
		str.Append(_enhanceLv);
		str.Append("]");
		str.Append("[-]");
		string sellItemName = str.ToString ();
		
		str.Length = 0;
		str.Append(StaticFunctions.GetColorItemGradeDark(_item.itemData.Grade));
		str.Append("[");
		str.Append(Locale.Locale.Localize("UI.Part."+_item.itemData.EquipInfo.Part.ToString()));
		str.Append("][-]");
		string itemPart = str.ToString ();
		
		str.Length = 0;
		str.Append("[7c0000]");

		// Looks up the K coin count through info, which was set just above from _item.
		string equipKcoinNum = SingletonMonoBehaviour<InventoryManager>.Instance.getKCoinCount(info.UniqueId);
		
		if(equipKcoinNum == "0")
		{
			if (_item.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET)
			{
				// Grade 0 selects price row 0, and any other grade selects row 1. The column is
				// info.enhanceLevel, not _enhanceLv; for example, grade 2 with enhanceLevel 4
				// reads priceInfos[1].price[4].
				int gradeType = (int)info.itemData.Grade == 0 ? 0:1;
				int sockSellPrice = SingletonMonoBehaviour<StaticDataManager>.Instance.socketSellingPriceInfo.priceInfos[gradeType].price[(int)info.enhanceLevel];
				str.Append(string.Format(Locale.Locale.Localize("UI.Inven.RequestSellSocketInfo"), sellItemName, sockSellPrice));
			}
			else
			{
				str.Append(string.Format(Locale.Locale.Localize("UI.Inven.RequestSellInfo"), sellItemName, itemPart));
			}
		}
		else
		{
			// With K coins, sockets and other parts each get their own K coin message.
			if (_item.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET)
			{
				str.Append(string.Format(Locale.Locale.Localize("UI.Inven.KCoin.RequestSell.Socket"), sellItemName, equipKcoinNum));
			}
			else
			{
				str.Append(string.Format(Locale.Locale.Localize("UI.Inven.KCoin.RequestSell.Info"), sellItemName, equipKcoinNum, itemPart));
			}
		}	
		
		// Closes the color tag opened before the branches.
		str.Append("[-]");
		labelReuquestSell.text = str.ToString();
	}
}
