/*
 * Shows a shop tooltip popup for one product and handles its buttons. Init turns the product into
 * an inventory slot record, shows it in the tooltip, sets the price icon and text, shows a power
 * difference against the current character, and toggles buttons by the product's avatar state. The
 * same slot record is stored on UIShopManager as selectedAvatarData; each click stores it again
 * and OnHide clears it. OnClickEvent picks its action by parsing the clicked object's name as a
 * ButtonType, and once the switch finishes it hides the popup.
 */
using UnityEngine;

public class PopupShopTooltip : PopupWindow 
{
	/// <summary>
	/// Member names must match the button GameObject names exactly, because OnClickEvent parses the
	/// clicked object's name into this enum; a name that matches no member makes Enum.Parse throw
	/// before Hide runs.
	/// </summary>
	public enum ButtonType
	{
		Button_Buying,
		Button_SellEnd,
		Button_Equip,
		Button_Remove,
		Button_EquipAvatarAcc1,
		Button_EquipAvatarAcc2
	}
	
	public EquipItemTooltip tooltip;
	
	public UILabel labelPrice;	
	public UISprite iconPrice;
	
	public GameObject buttonBuy;
	public GameObject buttonSellEnd;
	public GameObject buttonGuildShop;
	public GameObject buttonEquip;
	public GameObject buttonRemove;
	public GameObject buttonEquipAvatarAcc1;
	public GameObject buttonEquipAvatarAcc2;
	
	/// <summary>
	/// Product last passed to Init; the click handlers read ItemId, Count and UniqueId from it.
	/// </summary>
	[HideInInspector] public Lobby.Shop.UIStruct.Product 	info;
	
	private Lobby.Inventory.SlotData	infoSlotData;
	
	private void Start()
	{
	}
	
	private void Update()
	{
		
	}
	
	public void Init(Lobby.Shop.UIStruct.Product _item)
	{
		info = _item;

		// The Avatar tab puts the tooltip at x 170 and other tabs put it at x -340, both at y -52.
		if(SingletonMonoBehaviour<UIShopManager>.Instance.selectedType == UIShopManager.TabMenuType.Avatar)
		{
			tooltip.gameObject.transform.localPosition = new Vector3(170f, -52f, 0);
		}
		else
		{
			tooltip.gameObject.transform.localPosition = new Vector3(-340f, -52f, 0);
		}
		
		StaticData.ItemData item = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[_item.ItemId];
		
		Lobby.Inventory.SlotData	slotinfo = new Lobby.Inventory.SlotData();
		
		slotinfo.UniqueId = info.UniqueId;
		slotinfo.itemData = item;
		slotinfo.StackCount = _item.Count;
		// A count of zero or below is shown as a stack of 1.
		if(slotinfo.StackCount <=0) slotinfo.StackCount = 1;
		slotinfo.remainTime = _item.RemainTime;
		slotinfo.enhanceLevel = _item.enhanceLevel;
		
		// For meteor-category items the enhance level is also used as the slot's level.
		if(StaticData.ItemData.IsMeteorCategory(item.EquipInfo.Category))
		{
			slotinfo.level = _item.enhanceLevel;
		}
		
		tooltip.OnSetData(slotinfo);

		// 아바타 아이템 착용을 위해 uniqueId 저장함.
		SingletonMonoBehaviour<UIShopManager>.Instance.selectedAvatarData = slotinfo;
		infoSlotData = slotinfo;
		
		iconPrice.spriteName = (_item.PaymentType == 0) ? "icon_GOLD" : "icon_CASH";
		// Shows Price when SalePrice is -1 or equal to Price, otherwise SalePrice; e.g. Price 500
		// with SalePrice 400 shows "400", and with SalePrice -1 shows "500".
		labelPrice.text = (_item.SalePrice == -1 || _item.SalePrice == _item.Price) ? _item.Price.ToString() : _item.SalePrice.ToString();

		// Compar
		tooltip.itemSlot.GetComponent<ItemSlot>().SetCompare(0);
		
		// Check Hight Power
		StaticData.ClassData.Status playerStat = SingletonMonoBehaviour<PlayerManager>.Instance.PlayerStatus;
		float hightPower = SingletonMonoBehaviour<PlayerManager>.Instance.CalculateCurrentCharacterPower(playerStat);
		bool isExist = false;
		// The three pet-enchant event ids skip the part comparison, and isExist being true leaves
		// the comparison at 0.
		if(SingletonMonoBehaviour<UIShopManager>.IsInit && (slotinfo.itemData.Id == "Event_PetEnchant01" || slotinfo.itemData.Id == "Event_PetEnchant02" || slotinfo.itemData.Id == "Event_PetEnchant03"))
		{
			isExist = true;
		}
		else
		{
			// 기존에 장착중인 파츠랑 비교함.
			int listCount = SingletonMonoBehaviour<UIShopManager>.Instance.equipedItemList.Count;
			// An equipped item in the same Part sets the comparison to this slot's Power minus the
			// floored character power; e.g. Power 1200 against 1150.7 gives 1200 - 1150 = 50.
			for(int ii=0; ii<listCount; ii++)
			{
				if(SingletonMonoBehaviour<UIShopManager>.Instance.equipedItemList[ii].itemData.EquipInfo.Part == slotinfo.itemData.EquipInfo.Part)
				{
					isExist = true;
					tooltip.itemSlot.GetComponent<ItemSlot>().SetCompare(slotinfo.Power - Mathf.FloorToInt(hightPower));
				}
			}
		}
		// With no matching equipped part, the same difference is applied.
		if(!isExist)
			// 기존에 착용하고 있는 부위가 아니면 표시함.
			tooltip.itemSlot.GetComponent<ItemSlot>().SetCompare(slotinfo.Power - Mathf.FloorToInt(hightPower));
		
		OnSetButton(_item.avataState);
	}
	
	private void OnClickEvent(GameObject _go)
	{
		// The sound component is added on the first click and reused on later clicks.
		if(!gameObject.GetComponent<UISoundController>())
			gameObject.AddComponent<UISoundController>();
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
		
		// 클릭한 아무 버튼에도 uniqueId 담아두기ㅡㅡㅋ
		SingletonMonoBehaviour<UIShopManager>.Instance.selectedAvatarData = infoSlotData;
		
		switch((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name))
		{
			case ButtonType.Button_Buying :
				// When Overflow reports that this item and count do not fit, an overflow notice
				// with the localized item name is shown and the purchase is skipped; the break
				// still reaches Hide.
				if(StaticFunctions.Overflow(info.ItemId, info.Count))
				{
					StaticData.ItemData _item = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[info.ItemId];
	
					if (_item != null)
					{			
						Popup.ShowPopup(Popup.PopupSetType.OneButton, 
										"Root Panel", 
										500, 
										300,
										string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), _item.Name.Localize()),
										100);
					}
					break;
				}
				
				if(SingletonMonoBehaviour<UIShopManager>.Instance.selectedType  == UIShopManager.TabMenuType.Avatar)
				{
					SingletonMonoBehaviour<UIShopManager>.Instance.OnBuyProduct(info);
				}
				else
				{
					SingletonMonoBehaviour<UIShopManager>.Instance.OnBuyProduct(info);
				}
				break;
			case ButtonType.Button_SellEnd :
				break;
			case ButtonType.Button_Equip :
				if(SingletonMonoBehaviour<UIShopManager>.Instance.selectedType  == UIShopManager.TabMenuType.Avatar)
				{
					SingletonMonoBehaviour<UIShopManager>.Instance.UI_RequestItemEquip(info.UniqueId, StaticData.ItemData.InventoryTabType.AVATAR_TAB);
				}
				break;
			case ButtonType.Button_Remove :
				if(SingletonMonoBehaviour<UIShopManager>.Instance.selectedType  == UIShopManager.TabMenuType.Avatar)
				{
					SingletonMonoBehaviour<UIShopManager>.Instance.UI_RequestItemUnequip(info.UniqueId, StaticData.ItemData.InventoryTabType.AVATAR_TAB);
				}
				break;
			case ButtonType.Button_EquipAvatarAcc1:
				if(SingletonMonoBehaviour<UIShopManager>.Instance.selectedType  == UIShopManager.TabMenuType.Avatar)
				{
					SingletonMonoBehaviour<UIShopManager>.Instance.UI_RequestItemEquip(info.UniqueId, StaticData.ItemData.InventoryTabType.AVATAR_TAB);
				}
				break;
			case ButtonType.Button_EquipAvatarAcc2:
				break;
		}
		
		Hide();
	}
	
	/// <summary>
	/// Each of these five buttons is shown only for its matching state; the two accessory buttons
	/// are not changed here.
	/// </summary>
	void OnSetButton(Lobby.Shop.UIStruct.AvataStateType _type)
	{
		buttonBuy.SetActive(_type == Lobby.Shop.UIStruct.AvataStateType.OnSale);
		buttonSellEnd.SetActive(_type == Lobby.Shop.UIStruct.AvataStateType.NotSale);
		buttonGuildShop.SetActive(_type == Lobby.Shop.UIStruct.AvataStateType.Guild);
		
		buttonRemove.SetActive(_type == Lobby.Shop.UIStruct.AvataStateType.Equipped);
		buttonEquip.SetActive(_type == Lobby.Shop.UIStruct.AvataStateType.Owned);
	}
	
	/// <summary>
	/// Clears the shared selectedAvatarData after hiding, whereas the click path sets it.
	/// </summary>
	private void OnHide()
	{
		Hide();
		SingletonMonoBehaviour<UIShopManager>.Instance.selectedAvatarData = null;
	}
	
	public void OnShowGuildAvataNotice()
	{
		Popup.ShowPopup(Popup.PopupSetType.OneButton, 
						"Root Panel", 
						500, 
						300,
						Locale.Locale.Localize("UI.Shop.GuildAvatar.Message"), 100);
	}
}
