/*
 * Fills a detail panel for one socket-related item and decides which action buttons it shows.
 * OnSetData stores the slot and list type, then picks a layout. On the ENHANCE tab it builds a
 * coloured effect text and shows only Enhance. An empty carving socket gets a localized
 * description and no buttons. Otherwise it shows the normal name and data layout with Sell,
 * Enhance, Equip or UnEquip and the gemcrafting buttons. OnSetAbillityInfo and
 * OnSetGemcraftingInfo write stat text afterwards, and OnSetAbillityText reads slotData, so
 * OnSetData must run before them. DisableButtons saves button visibility so EnableButtons can
 * restore it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using StaticData;
using Lobby;

public class SocketSelectItemInfo : MonoBehaviour
{
	public ItemSlot itemSlot;
	public UILabel itemName;
	public UILabel itemData;
	public UILabel itemGemcraftingData;
	public UILabel carvingData;
	public Lobby.Inventory.SlotData slotData = null;
	
	public GameObject Button_Equip;
	public GameObject Button_UnEquip;
	public GameObject Button_Sell;
	public GameObject Button_Enhance;
	public GameObject Button_Gemcrafting;
	public GameObject Button_Gemcrafting_Disable;
	
	/// <summary>
	/// List kind from the last two-argument OnSetData; the one-argument overload reuses it.
	/// </summary>
	private UISocketManager.type type;
	
	/// <summary>
	/// Visibility saved by DisableButtons and restored by EnableButtons; each DisableButtons call
	/// overwrites all six values.
	/// </summary>
	private bool tempButtonEquip;
	private bool tempButtonUnequip;
	private bool tempButtonSell;
	private bool tempButtonEnhance;
	private bool tempButtonGemcrafting;
	private bool tempButtonGemcraftingDisable;
	
	#region Unity Methods
	/// <summary>
	/// Starts the panel empty, with no text, no buttons and the item slot hidden.
	/// </summary>
	private void Start()
	{
		Reset();
	}
	#endregion

	#region Events Methods
	public void OnSetData( UISocketManager.type _type, Lobby.Inventory.SlotData _slotData )
	{
		type = _type;
		slotData = _slotData;
		
		itemName.text = (string)_slotData.itemData.Name;

		itemSlot.gameObject.SetActive(true);
		itemSlot.SetItemSlotInfo(_slotData);
		itemSlot.SetEquip(false);
		
		// The gemcrafting label is visible only when reidentifyCount is non-zero.
		if ( _slotData.reidentifyCount == 0 )
			itemGemcraftingData.gameObject.SetActive(false);
		else
			itemGemcraftingData.gameObject.SetActive(true);
		
		// The data label is 380 wide off the EQUIPMENT tab or for opal items, and 230 for non-opal
		// items on the EQUIPMENT tab; the gemcrafting label is 360 in both cases.
		if ( SingletonMonoBehaviour<UISocketManager>.Instance.currentTab != UISocketManager.TabMenuType.EQUIPMENT ||
			_slotData.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL )
		{
			itemData.width = 380;
			itemGemcraftingData.width = 360;
		}
		else
		{
			itemData.width = 230;
			itemGemcraftingData.width = 360;
		}
		
		if ( SingletonMonoBehaviour<UISocketManager>.Instance.currentTab == UISocketManager.TabMenuType.ENHANCE )
		{
			// Builds the enhance-tab text: the item name in its grade colour, then one effect line
			// coloured like a middle grade item.
			StringBuilder stableText = new StringBuilder();
			
			// Item Name
			stableText.Length = 0;
			stableText.Append(StaticFunctions.GetColorItemGradeDark(slotData.itemData.Grade));
			stableText.Append("[");
			stableText.Append((string)_slotData.itemData.Name);
			stableText.Append("]");
			stableText.Append("[-]\n");
			
			// 이펙트 정보는 중급강화 정수 기준.
			stableText.Append(StaticFunctions.GetColorItemGradeDark(ItemData.ItemGrade.Middle));
			
			// Only the first absorb entry is read, so the list must hold at least one element.
			List<KritikaMobile.Network.Model.ItemAbsorbModel> info = slotData.absorbInfo;
			// 수치
			string tempValue = info[0].value.ToString();
			
			// 스테이터스 타입 및 카테고리 얻기
			ItemData.Equip.CategoryType tempCategoryType = ItemData.Equip.GetSocketEquipCategoryType(info[0].equipmentCategory);
			
			// value 타입
			string statusType = Locale.Locale.Localize( "UI.Status." + ItemExAbsorbData.GetStatusType(tempCategoryType) );
			
			// 수치
			float tempNum;
			int tempEnhance;
			int tempBasic;
			// Turns the stored absorb value and category into tempNum; tempEnhance and tempBasic
			// are not used below.
			SingletonMonoBehaviour<StaticDataManager>.Instance.itemAbsorbInfo.GetAbsorbInfo(_slotData.absorbInfo[0].value, tempCategoryType, out tempNum, out tempEnhance, out tempBasic);
			
			StringBuilder stringValue = new StringBuilder();
			// These two stats are fractions shown as percents, so a tempNum of 0.05 is formatted
			// as 5 with "N" and followed by "%". Every other stat is floored, so 12.7 shows as 12.
			if( ItemExAbsorbData.GetStatusType(tempCategoryType) == "AttackDamage" ||
				ItemExAbsorbData.GetStatusType(tempCategoryType) == "ReceivingDamageReduction" )
			{
				stringValue.Append(Locale.Locale.GetFormattedNumber(tempNum * 100, "N"));
				stringValue.Append("%");
			}					
			else
			{
				stringValue.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(tempNum)));
			}

			string tempEnd = stringValue.ToString();
			
			// The localized format gets the raw absorb value, the localized status name and the
			// formatted number.
			stableText.Append(string.Format(Locale.Locale.Localize( "UI.Combine.Result.Value" ), tempValue, statusType, tempEnd) );
			stableText.Append("[-]");
			
			carvingData.text = stableText.ToString();
				
			// ui control
			itemData.gameObject.SetActive(false);
			itemName.gameObject.SetActive(false);
			carvingData.gameObject.SetActive(true);
			
			// Hides and saves every button, then shows only Enhance.
			DisableButtons();
			
			Button_Enhance.SetActive(true);
		}
		else
		{
			// Assumes the item slot has a child named SocketCarving.
			if( slotData.itemData.InventoryTab == ItemData.InventoryTabType.SOCKET_TAB )
				itemSlot.transform.Find("SocketCarving").gameObject.SetActive(false);

			// A socket type with no gem item id is treated as an empty carving socket. The
			// description key is built from the SocketCarvingPart enum name, the slot icon is
			// cleared and every button is hidden.
			if ( slotData.gemSocketType != 0 && slotData.gemSocketItemId == 0 )
			{
				itemData.gameObject.SetActive(false);
				itemName.gameObject.SetActive(false);
				
				string tempValue = ((ItemData.SocketCarvingPart)_slotData.gemSocketType).ToString();
				carvingData.text = Locale.Locale.Localize( "UI.SocketCarving.SlotDesc." + tempValue );
				carvingData.gameObject.SetActive(true);
				itemSlot.SetItemNull();
				
				DisableButtons();
			}
			else if( type == UISocketManager.type.inven )
			{
				itemData.gameObject.SetActive(true);
				itemName.gameObject.SetActive(true);
				carvingData.gameObject.SetActive(false);
				
				Button_Sell.SetActive(true);
				// Socket carving parts cannot be sold here, so Sell stays visible but is disabled
				// for them.
				Button_Sell.GetComponent<UIButton>().isEnabled = (slotData.itemData.EquipInfo.Part == ItemData.Equip.PartType.SOCKET_CARVING) ? false : true;
				Button_Enhance.SetActive(true);
				// The gemcrafting buttons are changed only off the EQUIPMENT tab; on that tab they
				// keep whatever state they already had. Opal items hide both buttons. Other items
				// show the active button at or above the enhancement constant and the disabled
				// variant below it.
				if ( SingletonMonoBehaviour<UISocketManager>.Instance.currentTab != UISocketManager.TabMenuType.EQUIPMENT )
				{
					if ( slotData.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.SOCKET_OPAL )
					{
						if ( slotData.enhanceLevel >= Constants.GEMCRAFTING_AVAILABLE_ENHANCEMENT_LEVEL )
						{
							Button_Gemcrafting.SetActive(true);
							Button_Gemcrafting_Disable.SetActive(false);
						}
						else
						{
							Button_Gemcrafting.SetActive(false);
							Button_Gemcrafting_Disable.SetActive(true);
						}
					}
					else
					{
						Button_Gemcrafting.SetActive(false);
						Button_Gemcrafting_Disable.SetActive(false);
					}
				}
				// Carving parts offer UnEquip and every other part offers Equip, so exactly one of
				// the two is shown.
				Button_UnEquip.SetActive((slotData.itemData.EquipInfo.Part == ItemData.Equip.PartType.SOCKET_CARVING) ? true : false);
				Button_Equip.SetActive((slotData.itemData.EquipInfo.Part == ItemData.Equip.PartType.SOCKET_CARVING) ? false : true);
			}
			else
			{
				itemData.gameObject.SetActive(true);
				itemName.gameObject.SetActive(true);
				carvingData.gameObject.SetActive(false);
				
				Button_Sell.SetActive(true);
				// This branch only runs when type is not inven, and type equals _type here, so
				// Sell is always disabled and Equip is always hidden in it.
				Button_Sell.GetComponent<UIButton>().isEnabled = (_type == UISocketManager.type.inven) ? true : false;
				Button_Enhance.SetActive(true);
				if ( SingletonMonoBehaviour<UISocketManager>.Instance.currentTab != UISocketManager.TabMenuType.EQUIPMENT )
				{
					if ( slotData.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.SOCKET_OPAL )
					{
						if ( slotData.enhanceLevel >= Constants.GEMCRAFTING_AVAILABLE_ENHANCEMENT_LEVEL )
						{
							Button_Gemcrafting.SetActive(true);
							Button_Gemcrafting_Disable.SetActive(false);
						}
						else
						{
							Button_Gemcrafting.SetActive(false);
							Button_Gemcrafting_Disable.SetActive(true);
						}
					}
					else
					{
						Button_Gemcrafting.SetActive(false);
						Button_Gemcrafting_Disable.SetActive(false);
					}
				}
				// UnEquip appears only when the list type is socket.
				Button_UnEquip.SetActive((_type == UISocketManager.type.socket) ? true : false);
				Button_Equip.SetActive((_type == UISocketManager.type.inven) ? true : false);
			}

			// Opal items have their data text replaced with the opal description. This does not
			// happen on the ENHANCE tab.
			if( _slotData.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL )
			{
				itemData.text = StaticFunctions.GetOpalDescription(_slotData);
			}
		}
	}
	
	/// <summary>
	/// Until a two-argument call has run, type holds the enum's default value.
	/// </summary>
	public void OnSetData( Lobby.Inventory.SlotData _slotData)
	{
		OnSetData( type, _slotData );
	}
	
	/// <summary>
	/// Clears all four labels, empties and hides the item slot, and hides the buttons.
	/// DisableButtons also saves their previous visibility.
	/// </summary>
	public void Reset()
	{
		itemName.text = string.Empty;
		itemData.text = string.Empty;
		itemGemcraftingData.text = string.Empty;
		carvingData.text = string.Empty;
		
		itemSlot.SetItemNull();
		DisableButtons();
		
		itemSlot.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Rebuilds itemData from empty, adding one line per non-zero stat in a fixed order.
	/// AttackDamage and ReceivingDamageReduction are scaled by 100 as percents; the other stats are
	/// floored.
	/// </summary>
	public void OnSetAbillityInfo( ClassData.Status currentStatus)
	{
		itemData.text = string.Empty;
		
		if( currentStatus.AttackPower != 0 )
		{
			OnSetAbillityText("AttackPower", Mathf.Floor( currentStatus.AttackPower ), string.Empty);
		}
		if( currentStatus.AttackDamage != 0 )
		{
			OnSetAbillityText("AttackDamage", currentStatus.AttackDamage * 100, "%");
		}
		if( currentStatus.CriticalChance != 0 )
		{
			OnSetAbillityText("CriticalChance", Mathf.Floor( currentStatus.CriticalChance ), string.Empty);
		}
		if( currentStatus.HealthPoint != 0 )
		{
			OnSetAbillityText("HealthPoint", Mathf.Floor( currentStatus.HealthPoint ), string.Empty);
		}
		if( currentStatus.Mana != 0 )
		{
			OnSetAbillityText("Mana", Mathf.Floor( currentStatus.Mana ), string.Empty);
		}
		if( currentStatus.Armor != 0 )
		{
			OnSetAbillityText("Armor", Mathf.Floor( currentStatus.Armor ), string.Empty);
		}
		if( currentStatus.ReceivingDamageReduction != 0 )
		{
			OnSetAbillityText("ReceivingDamageReduction", currentStatus.ReceivingDamageReduction * 100, "%");
		}
	}
	
	/// <summary>
	/// Appends one stat line to itemData.text, putting a newline in front when the label already
	/// has text.
	/// </summary>
	private void OnSetAbillityText(string stateName, float value, string unit)
	{
		StringBuilder playerInfo = new StringBuilder();
		
		if( itemData.text != string.Empty )
		{
			playerInfo.Append( itemData.text );
			playerInfo.Append("\n");
			itemData.text = playerInfo.ToString();
		}
		
		playerInfo.Length = 0;
		playerInfo.Append( itemData.text );
		playerInfo.Append( Locale.Locale.Localize( "UI.Status." + stateName ) );
		playerInfo.Append(" +");
		
		// Percent stats keep their fraction through "N"; the other stats are floored to an int.
		playerInfo.Append( unit == "%" ? Locale.Locale.GetFormattedNumber( value, "N" ) : Locale.Locale.GetFormattedNumber( Mathf.FloorToInt( value ) ) );
		playerInfo.Append( unit );
		
		//Equipped Slot Y
		if( SingletonMonoBehaviour<UISocketManager>.Instance.WhereToGetEquipped( slotData.UniqueId ) != -1 )
		{
			playerInfo.Append( " (" );
			
			int tempValue = Mathf.FloorToInt( value );
			
			if( (int)ItemData.CategoryTypeToSocketCarvingPart( slotData.itemData.EquipInfo.Category ) ==
				(int)SingletonMonoBehaviour<InventoryManager>.Instance.GetItemData( ItemData.InventoryTabType.EQUIPMENT_TAB ,SingletonMonoBehaviour<UISocketManager>.Instance.carvedTargetId).gemSocketType
				)
			{
				playerInfo.Append( "+" );
				playerInfo.Append( Locale.Locale.GetFormattedNumber( Mathf.FloorToInt( tempValue * 0.2f) ) );
			}
			else
			{
				playerInfo.Append( Locale.Locale.GetFormattedNumber( Mathf.FloorToInt( -tempValue * 0.4f) ) );
			}
			
			playerInfo.Append( ")" );
		}
		
		itemData.text = playerInfo.ToString();
	}

	public void OnSetGemcraftingInfo( Lobby.Inventory.SlotData gem )
	{
		OnSetGemcraftingText( gem );
	}
	
	/// <summary>
	/// On the EQUIPMENT tab a socket carving gem gets a grey "no effect" text. Otherwise the result
	/// effect is written in yellow, followed by the status value in green, using bracketed colour
	/// tags.
	/// </summary>
	private void OnSetGemcraftingText( Lobby.Inventory.SlotData gem)
	{
		StringBuilder playerInfo = new StringBuilder();
		
		playerInfo.Length = 0;
		
		if ( SingletonMonoBehaviour<UISocketManager>.Instance.currentTab == UISocketManager.TabMenuType.EQUIPMENT &&
		     gem.Part == ItemData.Equip.PartType.SOCKET_CARVING )
		{
			playerInfo.Append("[5d5d5d]");
			playerInfo.Append( Locale.Locale.Localize( "UI.Socket.Gemcrafting.NoEffect" ) );
		}
		else
		{
			playerInfo.Append("[E7E93C]");
			playerInfo.Append( Locale.Locale.Localize( "UI.Socket.Gemcrafting.Result.Effect" ) );
			playerInfo.Append(" [43B900]");
			playerInfo.Append( GemcraftingStatus.GetStatusValue(gem, false) );
		}
		itemGemcraftingData.text = playerInfo.ToString();
	}
	
	/// <summary>
	/// Calling this twice in a row saves all-false states, so a later EnableButtons leaves every
	/// button hidden.
	/// </summary>
	public void DisableButtons()
	{
		tempButtonEquip = Button_Equip.activeSelf;
		tempButtonUnequip = Button_UnEquip.activeSelf;
		tempButtonSell = Button_Sell.activeSelf;
		tempButtonEnhance = Button_Enhance.activeSelf;
		tempButtonGemcrafting = Button_Gemcrafting.activeSelf;
		tempButtonGemcraftingDisable = Button_Gemcrafting_Disable.activeSelf;
		
		Button_Equip.SetActive(false);
		Button_UnEquip.SetActive(false);
		Button_Sell.SetActive(false);
		Button_Enhance.SetActive(false);
		Button_Gemcrafting.SetActive(false);
		Button_Gemcrafting_Disable.SetActive(false);
	}
	
	/// <summary>
	/// Restores the visibility saved by the last DisableButtons call.
	/// </summary>
	public void EnableButtons()
	{
		Button_Equip.SetActive(tempButtonEquip);
		Button_UnEquip.SetActive(tempButtonUnequip);
		Button_Sell.SetActive(tempButtonSell);
		Button_Enhance.SetActive(tempButtonEnhance);
		Button_Gemcrafting.SetActive(tempButtonGemcrafting);
		Button_Gemcrafting_Disable.SetActive(tempButtonGemcraftingDisable);
	}
	#endregion
}
