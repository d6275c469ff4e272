/*
 * Shows a limited-time package offer popup. Init maps popupState to a product category, fills the
 * price buttons from the product catalog and store descriptions, and greys out every button when
 * the account may not buy now. Closing the popup, by button or by back key, goes through
 * ConfirmHide, which either destroys the popup or chains to the next offer popup or the
 * anniversary panel. The chaining coroutines shrink this popup, wait 0.2 seconds, spawn the next
 * panel and destroy this one. OnEnable and OnDisable keep the popup on the back-key stack only
 * while it is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using KritikaMobile.Network.Model;

public class PopupEventLimited : PopupWindow, IBackKeyResponse {
	
	public bool singlePopup {
		get;
		set;
	}
	
	public UILabel NoticeLabel;
	public UILabel TitleLabel;
	
	public List<EventLimitedButtons> listButtons = new List<EventLimitedButtons>();

	/// <summary>
	/// Decides both the product category in Init and which popup, if any, follows in ConfirmHide,
	/// so it must be set before Init is called.
	/// </summary>
	public LimitedPackageManager.LimitedPackageType popupState = LimitedPackageManager.LimitedPackageType.EventDefault;

	/// <summary>
	/// Orders by the text that GetPriceToString returns, so this compares strings rather than
	/// numeric price values.
	/// </summary>
	public static int SortPrice(InAppDescriptionData a, InAppDescriptionData b) {
		return StaticFunctions.GetPriceToString(a.price).CompareTo(StaticFunctions.GetPriceToString(b.price));
	}
	
	/// <summary>
	/// EventLevelup and EventMonthly return right after Show and leave the buttons as they are. Any
	/// state without its own case, such as EventDefault or EventCustomized, uses the LIMITED
	/// category.
	/// </summary>
	public virtual void Init() {
		Show ();

		StaticData.InAppPurchaseProduct.ProductType productType;

		switch (popupState) {
		case LimitedPackageManager.LimitedPackageType.EventLifeTime:
			productType = StaticData.InAppPurchaseProduct.ProductType.LIMITED_FIRST;
			break;
		case LimitedPackageManager.LimitedPackageType.EventOncePerMonth:
			productType = StaticData.InAppPurchaseProduct.ProductType.LIMITED_PERIOD;
			break;
		case LimitedPackageManager.LimitedPackageType.EventLevelup:
			return;
		case LimitedPackageManager.LimitedPackageType.EventMonthly:
			return;
		case LimitedPackageManager.LimitedPackageType.EventGrowupLevel:
			productType = StaticData.InAppPurchaseProduct.ProductType.LEVELUP;
			break;
		case LimitedPackageManager.LimitedPackageType.EventGrowupATKPower:
			productType = StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_POWERUP_PACKAGE1;
			break;
		default:
			productType = StaticData.InAppPurchaseProduct.ProductType.LIMITED;
			break;
		}
		
		SetProductList (productType);
	}
	
	protected void SetProductList(StaticData.InAppPurchaseProduct.ProductType productType) {
		List<StaticData.InAppPurchaseProduct> _products = new List<StaticData.InAppPurchaseProduct> ();
		// The catalog order is kept, and that order decides which product lands on which button.
		foreach (var item in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.inAppPurchaseInfo.ProductList) {
			if(item.productType == productType) {
				_products.Add(item);
			}
		}
		
		List<InAppDescriptionData> descriptions = SingletonMonoBehaviour<RalratiaManager>.Instance.inAppDescription;
		{
			// Pairs product i with button i. Products beyond the button count get no button, and
			// buttons beyond the product count keep their previous contents.
			for(int i = 0; i < _products.Count; ++i) {
				if ( i < listButtons.Count ) {
					// A description matches when its pid equals the product's id for any of the
					// four stores, so one lookup serves every platform. Find returns the first
					// match.
					var desc = descriptions.Find(obj => obj.pid == _products[i].pidAndroid
					                             || obj.pid == _products[i].pidiOs
					                             || obj.pid == _products[i].pidAmazon
					                             || obj.pid == _products[i].pidTStore);
					
					listButtons[i].ProductId = _products[i].Id;
					if (desc != null) {
						// The price text is the currency for paymentCode followed by the
						// description's own price string.
						listButtons [i].Price = StaticFunctions.GetCurrency (desc.paymentCode) + desc.price;
					} else {
						listButtons [i].Price = "Not Available";
					}
					
					listButtons[i].Init(popupState);
				} else {
					break;
				}
			}
		}
		
		// Only these three states can disable the buttons, and they always disable all of them.
		// Once-per-month disables them when the last purchase falls in the current month.
		// Customized disables them when the weekly check fails against the local clock. Default
		// disables them when packageCnt is zero.
		if (popupState == LimitedPackageManager.LimitedPackageType.EventOncePerMonth) {
			if (System.DateTimeExtension.IsMonthEqualsNow (SingletonMonoBehaviour<AccountManager>.Instance.lastPurchase)) {
				disablePurchaseButtons();
			}
		} else if (popupState == LimitedPackageManager.LimitedPackageType.EventCustomized) {
			if (!PopupEventCustomized.IsAbleToPurchase (System.DateTime.Now, SingletonMonoBehaviour<AccountManager>.Instance.lastPurchaseWeeklyPackage)) {
				disablePurchaseButtons();
			}
		} else if (popupState == LimitedPackageManager.LimitedPackageType.EventDefault) {
			if(SingletonMonoBehaviour<AccountManager>.Instance.packageCnt == 0) {
				disablePurchaseButtons();
			}
		}
	}
	
	/// <summary>
	/// Expects every button object to carry a UIButton. Besides blocking input, it activates each
	/// button's disabled object.
	/// </summary>
	private void disablePurchaseButtons() {
		for (int i =0; i < listButtons.Count; ++i) {
			listButtons[i].GetComponent<UIButton>().isEnabled = false;
			listButtons[i].disabled.SetActive(true);
		}
	}
	
	/// <summary>
	/// Decides what follows this popup. For example, a lifetime popup with IsUpdatePopup false and
	/// findPopIdx returning 1 opens EventGrowupATKPower. With index 5 it opens EventCustomized only
	/// if the weekly package can be bought now. Failing that, it opens the default popup while
	/// packageCnt is not zero, and otherwise opens nothing.
	/// </summary>
	public void ConfirmHide() {
		if (singlePopup || popupState == LimitedPackageManager.LimitedPackageType.EventMonthly ||
		    popupState == LimitedPackageManager.LimitedPackageType.EventLevelup) {
			GameObject.Destroy (gameObject, 0.2f);
		} else if(popupState == LimitedPackageManager.LimitedPackageType.EventLifeTime || popupState == LimitedPackageManager.LimitedPackageType.EventOncePerMonth) {
			if(SingletonMonoBehaviour<LimitedPackageManager>.Instance.IsUpdatePopup) {
				StartCoroutine(showSecondAnniversaryPackage ());
			} else {
				int actionPopupIdx = PopupEventGrowupATKPower.findPopIdx();
				
				// Unlike SetProductList, this weekly check uses server time derived from the
				// account's timezone offset.
				if ( actionPopupIdx < 3 ||
					PopupEventCustomized.IsAbleToPurchase(TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset),
				                                      SingletonMonoBehaviour<AccountManager>.Instance.lastPurchaseWeeklyPackage)) {
					LimitedPackageManager.LimitedPackageType popupType = LimitedPackageManager.LimitedPackageType.EventCustomized;
					if (actionPopupIdx == 0) {
						popupType = LimitedPackageManager.LimitedPackageType.EventGrowupLevel;
					} else if (actionPopupIdx < 3) {
						popupType = LimitedPackageManager.LimitedPackageType.EventGrowupATKPower;
					}
					StartCoroutine(showDefaultLimitedPopup (popupType));
				} else if(SingletonMonoBehaviour<AccountManager>.Instance.packageCnt != 0 ){
					StartCoroutine(showDefaultLimitedPopup (LimitedPackageManager.LimitedPackageType.EventDefault));
				} else {
					GameObject.Destroy (gameObject, 0.2f);	
				}
			}
		} else if(popupState == LimitedPackageManager.LimitedPackageType.EventCustomized
		          || popupState == LimitedPackageManager.LimitedPackageType.EventGrowupLevel
		          || popupState == LimitedPackageManager.LimitedPackageType.EventGrowupATKPower) {
			// Show Default Limited Package Popup if available
			if(SingletonMonoBehaviour<AccountManager>.Instance.packageCnt != 0 ) {
				StartCoroutine(showDefaultLimitedPopup (LimitedPackageManager.LimitedPackageType.EventDefault));
			} else {
				GameObject.Destroy (gameObject, 0.2f);
			}
		} else {
			GameObject.Destroy (gameObject, 0.2f);
		}
	}
	
	private IEnumerator showDefaultLimitedPopup(LimitedPackageManager.LimitedPackageType eventType) {
		// Shrinking the popup instead of deactivating it keeps the object active. That way the
		// coroutine keeps running, and OnDisable does not remove the popup from the back-key stack
		// during the 0.2-second wait.
		gameObject.transform.localScale /= 1000;
		yield return new WaitForSeconds (0.2f);
		gameObject.transform.localScale *= 1000;
		
		SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup (eventType, true);
		GameObject.Destroy (gameObject);
	}
	
	private IEnumerator showSecondAnniversaryPackage() {
		gameObject.transform.localScale /= 1000;
		yield return new WaitForSeconds (0.2f);
		gameObject.transform.localScale *= 1000;
		
		// Loads and spawns the anniversary panel. If no "Root Panel" object exists, the panel
		// stays unparented, though its scale and position are still reset.
		GameObject secondAnniversaryPackagePrefab = Instantiate (Resources.Load ("UI/Panel_SecondAnniversary")) as GameObject;
		GameObject go = GameObject.Find("Root Panel");
		if(go != null){
			secondAnniversaryPackagePrefab.transform.parent = go.transform;
		}
		secondAnniversaryPackagePrefab.transform.localScale = Vector3.one;
		secondAnniversaryPackagePrefab.transform.localPosition = Vector3.zero;
		
		PopupNewUpdate popupController = secondAnniversaryPackagePrefab.GetComponent<PopupNewUpdate>();
		popupController.isSinglePopup = false;
		
		GameObject.Destroy(gameObject);
	}
	
	#region IBackKeyResponse event management
	void OnEnable () {
		PushStack ();
	}
	
	void OnDisable () {
		RemoveStack ();
	}
	
	public void PushStack () {
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup (this);
	}
	
	public void RemoveStack () {
		// Removal is skipped when the BackKeyManager singleton is not initialised, so disabling
		// never reaches for an absent manager.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit) {
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup (this);
		}
	}
	#endregion	
	
	#region IBackKeyResponse implementation
	/// <summary>
	/// The back key takes the same path as the close button, including any chained popup.
	/// </summary>
	public void BackKeyResponse () {
		ConfirmHide ();
	}
	#endregion
}
