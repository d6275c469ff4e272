/*
 * Shows a popup for buying Mao support with gold, either one unit or enough to reach the maximum.
 * Init has to run first because it sets the current count, the maximum and the unit price from
 * static constants. BuyOne and BuyAll check the player's gold. If gold is short they offer the
 * gold shop; otherwise they send one purchase request. onBuy applies the server's gold and item
 * count, then refreshes the gauge and labels, notifies the parent and calls parent.Ready once the
 * count reaches the maximum.
 */
using UnityEngine;
using System;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using Lobby.Inventory;

public class PopupBuyMaoSupport : PopupWindow {
	[SerializeField]
	private MaoSupportController parent;

	[SerializeField]
	private UIButton buyOneButton;
	[SerializeField]
	private UIButton buyAllButton;
	[SerializeField]
	private UISlider maoGauge;
	[SerializeField]
	private UILabel maoLabel;
	[SerializeField]
	private UILabel descLabel;
	[SerializeField]
	private UILabel buyOneLabel;
	[SerializeField]
	private UILabel buyAllLabel;

	private int maoCurrent;
	private int maoMax;
	private int maoPrice;

	public PopupBuyMaoSupport() {
	}

	/// <summary>
	/// Calls Show before filling the fields, so the labels are set while the popup is already open.
	/// </summary>
	public void Init(int maoCurrentCount, int maoMaxCount) {
		base.Show();
		maoCurrent = maoCurrentCount;
		maoMax = maoMaxCount;
		maoPrice = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.MaoSupportGoldPrice;
		descLabel.text = String.Format(Locale.Locale.Localize("UI.SelectStage.MaoSupportTooltipDeactivated"), maoMaxCount);
		maoSupportUpdated(maoCurrentCount);
	}

	public void BuyOne() {
		if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < maoPrice) {
			showGoldBuyPopup();
		} else {
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/Stage/Buff/Purchase", MessageData.Data("type", 1, "count", 1), onBuy);
		}
	}

	public void BuyAll() {
		// The cost covers every missing unit. For example, price 100 with 2 of 5 owned needs 300
		// gold, and count 3 is sent.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < maoPrice*(maoMax-maoCurrent)) {
			showGoldBuyPopup();
		} else {
			SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/Stage/Buff/Purchase", MessageData.Data("type", 1, "count", maoMax-maoCurrent), onBuy);
		}
	}

	/// <summary>
	/// The server's reply replaces the local gold. resultItem.count becomes the new current count
	/// instead of being added to it.
	/// </summary>
	private void onBuy(String response) {
		StageBuffPurchaseModel model = JsonMapper.ToObject<StageBuffPurchaseModel>(response);
		SingletonMonoBehaviour<PlayerManager>.Instance.gold = model.gold;
		SingletonMonoBehaviour<InventoryManager>.Instance.SetAccountTicketCount(model.resultItem.itemId, model.resultItem.count);
		maoSupportUpdated(model.resultItem.count);
		parent.SetCount();
		// maoCurrent was just overwritten from the server count, so this checks the post-purchase
		// total.
		if (maoCurrent >= maoMax) {
			parent.Ready();
		}
	}

	private void showGoldBuyPopup() {
		Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"), 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), () => {
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
		}, null);
	}

	private void maoSupportUpdated(int maoCount) {
		maoCurrent = maoCount;
		maoGauge.Set((float)maoCurrent / (float)maoMax, true);
		maoLabel.text = string.Format("({0}/{1})", maoCurrent, maoMax);
		buyOneLabel.text = Locale.Locale.GetFormattedNumber(maoPrice);
		// The buy-all price shrinks as the count rises and is 0 when full.
		buyAllLabel.text = Locale.Locale.GetFormattedNumber(maoPrice * (maoMax - maoCurrent));
		// The buttons are only disabled here and are never re-enabled in this class.
		if (maoCurrent == maoMax) {
			buyOneButton.isEnabled = false;
			buyAllButton.isEnabled = false;
		}

		parent.SetCount();
	}
}
