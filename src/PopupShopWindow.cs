/*
 * Shop popup whose three item buttons route clicks, by object name, to the ShopItemContents on
 * Button1 to Button3; it also creates a ShopController in Start.
 */
using UnityEngine;
using System;
using KritikaMobile.Network.Model;
using StaticData;
using Lobby;


public class PopupShopWindow : PopupWindow
{
	public enum ButtonType
	{
		Button_Item1,
		Button_Item2,
		Button_Item3,
	}

    public GameObject Button1;
    public GameObject Button2;
    public GameObject Button3;

	[HideInInspector]
	public ShopController shopController;

	void Start()
	{
		shopController = new ShopController();
	}
    void Update()
	{
	}
	
	public void Init()
    {
		
    }

	public void OnPressedButtonClosed()
    {
        Hide();
    }

	public void OnClickButton(GameObject _go)
	{
		// Enum.Parse throws for names outside ButtonType, so the buttons must be named
		// Button_Item1 to Button_Item3.
		ButtonType type = (ButtonType)(Enum.Parse(typeof(ButtonType), _go.name));
		switch (type)
		{
			case ButtonType.Button_Item1:
				{
					Button1.GetComponent<ShopItemContents>().OnClick();
					break;
				}
			case ButtonType.Button_Item2:
				{
					Button2.GetComponent<ShopItemContents>().OnClick();
					break;
				}
			case ButtonType.Button_Item3:
				{
					Button3.GetComponent<ShopItemContents>().OnClick();
					break;
				}

		}
	}
}
