/*
 * Sells a karat-priced package. On Start it asks the server for the package named by packageName,
 * then shows its items and price. On purchase it either sends the user toward the cash shop or
 * asks for confirmation and then calls Shop/BuyByCash. The buy result updates the player's gold,
 * stamina, counts, cash and inventory before a system message reports success, and the back key
 * closes the popup through BackKeyManager.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

using Locale;
using Lobby;
using Lobby.Shop;
using Lobby.Shop.UIStruct;
using Lobby.Inventory;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using Product = KritikaMobile.Network.Model.Product;

public class PopupKaratPackage : PopupWindow, IBackKeyResponse {
	public PackageItemListController itemListController;

	public string packageName;
	public UILabel labelPrice;

	/// <summary>
	/// Filled from the product info response; OnBuy and BuyConfirm rely on it having arrived first.
	/// </summary>
	private int price;
	private Product productInfo;
	private string productId;
	private string productName;

	private void Start() {
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto(
			"Shop/CashPackageInfo",
			MessageData.Data("CashPackageType", this.packageName),
			OnProductInfo);
	}

	void OnProductInfo(string response) {
		ProductInfoModel res = LitJson.JsonMapper.ToObject<ProductInfoModel>(response);

		// Items are shown only for a non-empty child list, while the price fields below are read
		// either way.
		if(res != null && null != res.productPackChildList && !res.productPackChildList.IsNullOrEmpty<ProductPackageChild>()) {
			this.itemListController.SetData(res);
		}

		this.productId = res.productInfo.productId.ToString();
		this.productName = res.productInfo.productName;
		// A sale price of -1 or one equal to the list price means no sale: a price of 500 with
		// sale -1 shows 500, and with sale 400 shows 400.
		this.price = res.productInfo.salePrice == -1 || res.productInfo.salePrice == res.productInfo.productPrice ? res.productInfo.productPrice : res.productInfo.salePrice;
		this.labelPrice.text = this.price.ToString();
	}

	public void OnBuy() {
		//카라트 부족할 시 => 카라트 상점으로 유도.
		if(AccountManager.Instance.Cash < this.price) {
			// Not enough cash opens a two-button prompt whose Yes opens the cash shop list. This
			// popup hides immediately in both branches.
			Popup.ShowPopup(
				Popup.PopupSetType.TwoButton,
				"Root Panel",
				450,
				300,
				Locale.Locale.Localize ("UI.SelectStage.NotEnoughRequestCash"),
				20,
				string.Empty,
				Locale.Locale.Localize ("UI.Common.Yes"),
				Locale.Locale.Localize ("UI.Common.No"),
				() => {
					PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, (int)PopupVariation.None);
				});
			this.OnHide();
		} else {
			// The shared singleton buffer is reset before use, and the [FF0000]...[-] tags colour
			// the price red in the label.
			StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
			buffer.Length = 0;
			buffer.Append("[");
			buffer.Append(Locale.Locale.Localize(this.productName));
			buffer.Append("]\n");

			buffer.Append("[FF0000]");
			buffer.Append(this.price.ToString());
			buffer.Append("");
			buffer.Append(Locale.Locale.Localize ("UI.Common.Cash"));
			buffer.Append("[-]\n");

			buffer.Append(Locale.Locale.Localize ("UI.Shop.RequestBuying"));

			Popup.ShowPopup(
				Popup.PopupSetType.TwoButton,
				"Root Panel",
				500,
				300,
				buffer.ToString(),
				101,
				string.Empty,
				Locale.Locale.Localize ("UI.Common.Yes"),
				Locale.Locale.Localize ("UI.Common.No"),
				() => {
					this.BuyConfirm();
				});
			this.OnHide();
		}
	}

	private void BuyConfirm() {
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto(
			"Shop/BuyByCash",
			MessageData.Data(
				"ProductId", this.productId),
			OnBuyResult,
			OnError);
	}

	private void OnBuyResult(string data) {
		ResultOfBuyModel res = LitJson.JsonMapper.ToObject<ResultOfBuyModel>(data);

		// Server values replace the local copies. The matching entry in characterInfoList is then
		// swapped for a clone of the current character, so the account list agrees with it.
		PlayerManager.Instance.currentCharacterInfo.gold = res.gold;
		PlayerManager.Instance.currentCharacterInfo.stamina = res.stamina;
		PlayerManager.Instance.currentCharacterInfo.monsterWaveCount = res.monsterWaveCount;
		PlayerManager.Instance.currentCharacterInfo.teamArenaCount = res.teamArenaCount;

		AccountManager.Instance.Cash = res.cash;

		AccountManager.Instance.avatarWeaponCount = res.avatarWeaponCount;
		AccountManager.Instance.avatarBodyCount = res.avatarBodyCount;
		AccountManager.Instance.avatarWingCount = res.avatarWingCount;

		int i = 0;
		while(i < AccountManager.Instance.characterInfoList.Count) {
			if(AccountManager.Instance.characterInfoList[i].id == PlayerManager.Instance.currentCharacterInfo.id) {
				AccountManager.Instance.characterInfoList[i] = PlayerManager.Instance.currentCharacterInfo.Clone();
				break;
			}
			i++;
		}

		if(null != res.buyItemList && res.buyItemList.Count != 0) {
			InventoryManager.Instance.UpdateInventory(res.buyItemList);

			// One analytics event is sent per bought item, with its id and count.
			foreach(InventoryModel inventoryModel in res.buyItemList) {
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
				SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview(
					"/Lobby",
					"Item-Shop",
					"ITEM-GET",
					inventoryModel.itemId,
					inventoryModel.count);
			}
		}

		if(UIPetManager.IsInit) {
			UIPetManager.Instance.UpdateByMail();
		}
		this.ShowResultSuccess(this.productName);
	}

	private bool OnError(GeneralErrorModel errorModel) {
		// Only the count-limit and time-limit codes show a message; every code returns false.
		if(errorModel.ErrorCode == 20403) {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Shop.Error.CountLimit"), 101);
		} else if(errorModel.ErrorCode == 20404) {
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Shop.Error.TimeLimit"), 101);
		} else {
		}

		return false;
	}

	public void ShowResultSuccess(string name) {
		string format = Locale.Locale.Localize("UI.Shop.BuyResultSuccess");

		string itemName;
		StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		// Resets the shared buffer, so its previous contents are discarded.
		buffer.Length = 0;
		buffer.Append("[ ");
		buffer.Append(Locale.Locale.Localize(name));
		buffer.Append(" ] ");
		itemName = buffer.ToString();

		string text = string.Format(format, itemName);
		SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(text);
		SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessageForNoneMonoBehaviour();
	}

	public void OnHide() {
		this.Hide();
	}

	public void PushStack() {
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack() {
		// Removal is skipped when the back-key manager is not initialized.
		if(SingletonMonoBehaviour<BackKeyManager>.IsInit) {
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}
	public void BackKeyResponse(){
		this.OnHide();
	}
}
