/*
 * Drives one in-app purchase button: Start finds the static product whose Id equals InAppId, shows
 * its store price, and sets whether it can still be bought from the account's per-package purchase
 * counts. A click plays a sound, asks the purchase manager to buy the product's Android id, and
 * hides the parent object. While the component is enabled it listens to the manager's OnPurchase
 * event, so a successful purchase recomputes the state. Start has to run before setPurchaseState
 * or OnClick, because both read the product it stores.
 */
using UnityEngine;
using StaticData;
using KritikaMobile.Network.Model;

public class SinglePackageButtonContents : MonoBehaviour {
	public string InAppId;
	public UILabel priceLabel;
	public UILabel remainderLabel;
	public GameObject disable;
	public GameObject parent;

	private StaticData.InAppPurchaseProduct product;
	/// <summary>
	/// Cleared by setPurchaseState once the purchase limit is reached; OnClick does nothing while
	/// it is false.
	/// </summary>
	private bool enabled = true;

	// Use this for initialization
	void Start () {
		foreach(StaticData.InAppPurchaseProduct product in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.inAppPurchaseInfo.ProductList){
			if(product.Id == InAppId){
				this.product = product;
				var inappDescription = SingletonMonoBehaviour<RalratiaManager>.Instance.inAppDescription;

				// The store price entry matches on any of the product's four platform ids.
				var inappData = inappDescription.Find(
					obj => obj.pid == product.pidAndroid || obj.pid == product.pidiOs || obj.pid == product.pidAmazon || obj.pid == product.pidTStore );
				if( inappData != null) {
					priceLabel.text = StaticFunctions.GetCurrency( inappData.paymentCode ) + inappData.price;
				}
				else {
					priceLabel.text = "Not Available";
				}

			}
		}

		setPurchaseState();
	}

	void OnClick() {
		if ( !enabled ) { return; }

		if( gameObject.GetComponent<UISoundController>() == null ) {
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		string id = product.pidAndroid;

		SingletonMonoBehaviour<RalratiaManager>.Instance.Buy(id);

		if( parent != null)
			parent.gameObject.SetActive(false);
	}

	void OnEnable() {
		// Paired with the unsubscribe in OnDisable so the manager does not keep calling a disabled
		// button.
		SingletonMonoBehaviour<RalratiaManager>.Instance.OnPurchase += purchaseFinished;
	}

	void OnDisable() {
		SingletonMonoBehaviour<RalratiaManager>.Instance.OnPurchase -= purchaseFinished;
	}

	/// <summary>
	/// For monthly-thrice products the remainder is 3 minus the recorded count: a count of 1 shows
	/// 2, and a count of 3 shows 0 and greys the button out. Other types except NONE lock after one
	/// purchase, and no record at all shows 3 for monthly-thrice.
	/// </summary>
	void setPurchaseState() {
		// packageId is stored as a string and parsed to key the account's purchase dictionary.
		int packageId = int.Parse(product.packageId);

		if(SingletonMonoBehaviour<AccountManager>.Instance.productPackageController.dic.ContainsKey(packageId)) {

			if(product.productType == StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_MONTHLY_THRICE) {
				if(SingletonMonoBehaviour<AccountManager>.Instance.productPackageController.dic.ContainsKey(packageId)) {
					int remainder = 3 - SingletonMonoBehaviour<AccountManager>.Instance.productPackageController.dic[packageId].count;

					if( remainder <= 0 ) {
						remainderLabel.text = string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCount"), "[F58610]0[-]");
						enabled = false;
						gameObject.GetComponent<UIButton>().defaultColor = new Color(0.5f, 0.5f, 0.5f);
						disable.SetActive(true);
					}
					else {
						remainderLabel.text = string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCount"), "[F58610]"+remainder+"[-]");

					}
				}
			}
			else if(product.productType != StaticData.InAppPurchaseProduct.ProductType.NONE) {
				if(SingletonMonoBehaviour<AccountManager>.Instance.productPackageController.dic[packageId].count > 0) {
					enabled = false;
					gameObject.GetComponent<UIButton>().defaultColor = new Color(0.5f, 0.5f, 0.5f);
					disable.SetActive(true);
				}
			}
		}
		else {
			if(product.productType == StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_MONTHLY_THRICE) {
				remainderLabel.text = string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCount"), "[F58610]3[-]");
			}
		}
	}

	/// <summary>
	/// A failed purchase leaves the shown state unchanged.
	/// </summary>
	private void purchaseFinished( bool isSuccess ) {
		if( isSuccess ) {
			setPurchaseState();
		}
	}
}
