/*
 * Shows an item's name, icon, slot and sell price through Init. A click plays the button sound and
 * parses the clicked object's name as a ButtonType, but Button_Sell starts no action.
 */
using UnityEngine;
using Lobby.Inventory;

public class PopupItemSell : PopupWindow 
{
	public ItemSlot itemSlot;
	public UISprite iconType;
	public UISprite iconPay;
	public UISprite iconPayType;
	public UILabel labelPrice;
	public UILabel labelName;	
	
	public enum ButtonType
	{
		Button_Sell,
	}
	
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnClickEvent(GameObject _go)
	{
		if(!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// A clicked object not named "Button_Sell" makes Enum.Parse throw ArgumentException.
		switch((PopupItemSell.ButtonType)System.Enum.Parse(typeof(PopupItemSell.ButtonType), _go.name))
		{
		case ButtonType.Button_Sell:
			break;
		}
	}

	public void Init(SlotData _item)
	{
		// Reads _item.itemData directly, so _item and its itemData must be non-null.
		labelName.text 			= _item.itemData.Name;
		iconType.spriteName 	= _item.itemData.IconPath;
		itemSlot.SetItemSlotInfo(_item);
		labelPrice.text			= _item.SellPrice.ToString();
	}
}
