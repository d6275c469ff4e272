/*
 * Item button handler called by PopupShopWindow; OnClick returns at once for touch ID -1.
 */
using UnityEngine;
using StaticData;

public class ShopItemContents : MonoBehaviour
{
	string itemId;
	int gold;
	int cash;

	PopupShopWindow parent;

	void Start()
	{
	}

	void Update()
	{
	}

	public void OnClick()
	{
		if (UICamera.currentTouchID == -1) return;
		
		if (UICamera.currentTouchID == -2)
		{
		}
	}
}
