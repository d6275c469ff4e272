/*
 * Popup that lists gold products for cash. The first GetGoldShopPopup call builds it from a prefab
 * under "Root Panel". Each OnEnable creates a new ShopController and requests the GOLD category,
 * and OnResultProductList pairs products with buttons by position. Buy checks the player's cash,
 * then opens popupItemBuying; confirming there calls BuyCallback, which sends the purchase, and
 * OnBuy posts a success message.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Lobby.Shop;
using StaticData;
using UIStruct = Lobby.Shop.UIStruct;

public class PopupGoldShop : PopupWindow
{
	/// <summary>
	/// Created on the first GetGoldShopPopup call and returned on every later call. IsInit reports
	/// whether that has happened yet.
	/// </summary>
	private static PopupGoldShop popupGoldShop = null;
	public List<ButtonGoldShop> buttonList;
	public PopupItemBuying popupItemBuying;
	private ShopController shopController;
	private UIStruct.Product buyTargetProduct;

	public static PopupGoldShop GetGoldShopPopup()
	{
		if (popupGoldShop == null)
		{
			GameObject panel = UnityEngine.Object.Instantiate(Resources.Load("UI/Panel_GoldShop")) as GameObject;
			GameObject rootPanel = GameObject.Find("Root Panel");
			popupGoldShop = panel.GetComponent<PopupGoldShop>();
			popupGoldShop.transform.parent = rootPanel.transform;
			popupGoldShop.transform.localPosition = Vector3.zero;
			popupGoldShop.transform.localScale = Vector3.one;
		}
		return popupGoldShop;
	}

	public static bool IsInit()
	{
		return popupGoldShop != null;
	}

	public void Buy(UIStruct.Product product)
	{
		// The sale price applies only when it is positive and below the list price. For example,
		// Price 100 and SalePrice 80 give 80, while SalePrice 0 or 120 gives 100.
		float price = (float)((product.SalePrice > 0 && product.Price > product.SalePrice) ? product.SalePrice : product.Price);
		if (price > SingletonMonoBehaviour<AccountManager>.Instance.Cash)
		{
			// Not enough cash: choosing yes opens the cash shop list and hides this popup.
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), 101, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), delegate
			{
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
				this.Hide();
			}, null);
			return;
		}
		// Kept so BuyCallback knows which product the confirmation was for.
		this.buyTargetProduct = product;
		this.popupItemBuying.Show();
		this.popupItemBuying.Init(product, new PopupItemBuying.BuyCallback(this.BuyCallback));
	}

	private void BuyCallback()
	{
		this.shopController.BuyByCash(this.buyTargetProduct.ProductId, new ShopController.OnBuySuccess(this.OnBuy), new KritikaMobile.Network.NetworkManager.OnError(this.OnError));
	}

	private void OnBuy(List<UIStruct.Product> list)
	{
		SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(string.Format(Locale.Locale.Localize("UI.Shop.BuyResultSuccess"), Locale.Locale.Localize("UI.Common.Gold")));
		base.StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
	}

	private bool OnError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
	{
		return false;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		this.shopController = new ShopController();
		this.shopController.GetProductList(StaticData.Shop.CategoryType.GOLD, new ShopController.OnResultProductList(this.OnResultProductList));
	}

	private void OnResultProductList(UIShopManager.ErrorType errorType, BetterList<UIStruct.Product> productList)
	{
		if (errorType != UIShopManager.ErrorType.Succeess)
		{
			return;
		}
		// Stops at whichever runs out first, the products or the buttons. A product whose item id
		// matches none of the four cases leaves its button unset.
		for (int i = 0; i < productList.size && i < this.buttonList.Count; i++)
		{
			if (productList[i].ItemId == StaticdataConstants.GOLD)
			{
				this.buttonList[i].SetData(productList[i]);
			}
			else if (productList[i].ItemId == Constants.ITEM_GOLD_PACK_STRING)
			{
				// Pack counts are scaled before display, by 100, 1000 or 1000000. For example, a
				// 1K pack with Count 5 shows as 5000.
				productList[i].Count *= 100;
				this.buttonList[i].SetData(productList[i]);
			}
			else if (productList[i].ItemId == Constants.ITEM_GOLD_PACK_1K_STRING)
			{
				productList[i].Count *= 1000;
				this.buttonList[i].SetData(productList[i]);
			}
			else if (productList[i].ItemId == Constants.ITEM_GOLD_PACK_1M_STRING)
			{
				productList[i].Count *= 1000000;
				this.buttonList[i].SetData(productList[i]);
			}
		}
	}
}
