/*
 * Shows the equipped item and the selected item in two EquipItemTooltip panels and decides which
 * action buttons are shown. Init accepts null for either slot and hides that tooltip. Enhance
 * buttons appear only for parts other than NONE, avatar parts and PET. The sell button hides for
 * avatar parts, pets, equipped items and, in the lobby, equipped potions. The equip button is
 * enabled only if the current character can use the item. OnClickEvent maps a clicked button's
 * GameObject name to ButtonType and handles selling.
 */
using UnityEngine;
using StaticData;
using System;
using Lobby.Inventory;
using System.Text;

public class PopupInvenItemfunc : PopupWindow 
{
	/// <summary>
	/// Values must match button GameObject names exactly, because OnClickEvent parses _go.name; an
	/// unmatched name makes Enum.Parse throw ArgumentException.
	/// </summary>
	public enum ButtonType
	{
		Button_Account = 0,
		Button_Sell,
	}
	
	public PopupRequestSell PopupRequestSell;
	
	public EquipItemTooltip equippedItemTooltip;
	
	public EquipItemTooltip selectedItemTooltip;
	
	public UIButton buttonSell;
	public UIButton buttonEquip;
	
	public UILabel labelMoveTo;
	public UILabel labelPrice;

	public UIButton buttonEnhance;
	public UIButton buttonEnhanceEquip;
	public UIButton buttonSellEquip;

	
	private SlotData equippedSlotData;
	private SlotData selectedSlotData;
	StringBuilder builder = new StringBuilder ();

	void Start()
	{
	}
	
	void Update() 
	{
	}

	private void OnClickEvent(GameObject _go)
	{
		// The sound controller is added on the first click and reused afterwards.
		if(!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}

		string prefName = "Sound/Prefab/UI/Button_Click";

		ItemData.InventoryTabType tabType = (ItemData.InventoryTabType)Enum.Parse(typeof(ItemData.InventoryTabType), SingletonMonoBehaviour<UIInventoryManager>.Instance.selectedType.ToString().ToUpper()); 						
		
		ButtonType type = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);

		switch(type)
		{
			case ButtonType.Button_Sell:
			{
				prefName = "Sound/Prefab/UI/Button_Click";
				
				// Potions with a usable status type are sold directly through the inventory
				// manager. Everything else opens the sell confirmation popup, shown before it is
				// initialised.
				if (selectedSlotData.Part == ItemData.Equip.PartType.NONE
				    && selectedSlotData.getUsableItemType() != ObjectBase.StatusType.NONE)
				{
					SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_RequestItemSell (selectedSlotData); 
				}
				else
				{
					PopupRequestSell.Show();
					PopupRequestSell.Init (selectedSlotData);
				}
				break;
			}
		}

		// The click sound plays for any parsed button, including ones the switch does not handle.
		gameObject.GetComponent<UISoundController>().prefabName = prefName;
		gameObject.GetComponent<UISoundController>().Play();

	}
	
	private void OnHide ()
	{
		Hide ();
	}
	
	public void Init (SlotData _equipSlotData, SlotData _selSlotData)
	{
		equippedSlotData = _equipSlotData;
		selectedSlotData = _selSlotData;
		
		// A null equipped slot hides that tooltip and leaves its enhance button unchanged.
		if(_equipSlotData == null)
		{
			equippedItemTooltip.gameObject.SetActive(false);
		}
		else
		{
			equippedItemTooltip.gameObject.SetActive(true);
			equippedItemTooltip.OnSetData(equippedSlotData);

			if((null != buttonEnhanceEquip) && (null != buttonEnhanceEquip) && (_equipSlotData != null))
			{
				// Enhance on the equipped item is offered only for parts other than NONE, avatar
				// parts and PET.
				buttonEnhanceEquip.gameObject.SetActive( _equipSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.NONE
				                                       && _equipSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_ACCESSORY
				                                       && _equipSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_BODY
				                                       && _equipSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_WEAPON
				                                       && _equipSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.PET);
			}
		}
		if(_selSlotData == null)
		{
			selectedItemTooltip.gameObject.SetActive(false);
		}
		else
		{
			selectedItemTooltip.gameObject.SetActive(true);
			selectedItemTooltip.OnSetData (selectedSlotData);

			if((null != buttonEnhance) && !(buttonEnhance.Equals(null)) && (_selSlotData != null))
			{
				buttonEnhance.gameObject.SetActive( _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.NONE
				                                  && _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_ACCESSORY
				                                  && _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_BODY
				                                  && _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_WEAPON
				                                  && _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.PET);	
			}

			if((null != buttonSellEquip) && !(buttonSellEquip.Equals(null)) && (_selSlotData != null))
			{
				// Unlike enhance, sell stays available for NONE-part items such as potions, but
				// never for an equipped item.
				buttonSellEquip.gameObject.SetActive( _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_ACCESSORY
				                                      && _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_BODY
				                                      && _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.AVATAR_WEAPON
				                                      && _selSlotData.itemData.EquipInfo.Part != ItemData.Equip.PartType.PET
				                                      && !_selSlotData.IsEquipped);	

				// In the lobby, a potion that is equipped cannot be sold.
				if((Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY) && SingletonMonoBehaviour<UIInventoryManager>.Instance.IsEquippedPotion(_selSlotData))
				{
					buttonSellEquip.gameObject.SetActive(false);
				}
			}


			
			// Usable items and pets always enable equip. Otherwise the current class must appear
			// in the item's equipable class list.
			bool isUsableClass = false;
			if ( _selSlotData.IsUsableItem )
			{
				isUsableClass = true;
			}
			else
			{
				CharInfo player = PlayerManager.Instance.currentCharacterInfo;
				foreach (string className in _selSlotData.getEquipableClassNameList ())
				{
					if (player.classType.ToString() == className)
					{
						isUsableClass = true;
					}
				}
			}
			
			if(_selSlotData.itemData.EquipInfo.Part == ItemData.Equip.PartType.PET)
			{
				isUsableClass = true;
			}

			// The price label is left untouched in the pet scene.
			if(Application.loadedLevelName != StaticdataConstants.SCENE_PET)
			{
				labelPrice.text = _selSlotData.SellPrice.ToString();
			}
			buttonEquip.isEnabled = isUsableClass;
		}
	}

	/// <summary>
	/// Formats a signed delta with a colour tag. For example, 12.7 gives "[33ccff] (+12)", -3.2
	/// gives "[FF0000] (-4)" because FloorToInt rounds down, and 0 gives an empty string.
	/// </summary>
	private string GetDeltaValue(float _value)
	{
		builder.Length = 0;
		builder.Append(GetColorValue(_value > 0));
		builder.Append(Mathf.FloorToInt(_value));
		builder.Append(")");

		string returnString = _value == 0 ? string.Empty : builder.ToString();
		
		return returnString;
	}
	
	private string GetColorValue(bool _isPositive)
	{
		string returnString = _isPositive ? "[33ccff] (+" : "[FF0000] (";
		
		return returnString;
	}
	
	/// <summary>
	/// Maps a grade to an NGUI colour tag; Low and any unlisted grade are white.
	/// </summary>
	private string GetColorItemGrade (ItemData.ItemGrade _grade)
	{
		string returnString = "[FFFFFF]";
		
		switch (_grade)
		{
			case ItemData.ItemGrade.Low:
			{
				returnString = "[FFFFFF]";
				break;
			}
			case ItemData.ItemGrade.Middle:
			{
				returnString = "[05c700]";
				break;
			}
			case ItemData.ItemGrade.High:
			{
				returnString = "[006fc7]";
				break;
			}
			case ItemData.ItemGrade.Rare:
			{
				returnString = "[8b00d7]";
				break;
			}
			case ItemData.ItemGrade.Legendary:
			{
				returnString = "[c6450d]";
				break;
			}
			default:
			{
				returnString = "[FFFFFF]";
				break;
			}
		}
		
		return returnString;
	}
	
	private float GetNullCheckValue(float _value)
	{
		float returnValue = _value.ToString() == null || _value.ToString() == string.Empty ? 0.0f : _value;
		
		return returnValue;
	}
}
