/*
 * Start fills the monthly package text and finds the product with Id "daily_karat" to show its
 * store price. The amounts come from the Constants daily karat values and are wrapped in color
 * tags. OnClickEvent buys the stored product by its Android pid and destroys the popup. The other
 * two handlers also destroy it: one opens the friend invite popup, and the other clears the
 * last-day flag first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using StaticData;
using KritikaMobile.Network.Model;

public class PopupMonthlyPackage : PopupWindow 
{
	public UILabel priceLabel;
	public UILabel labelImmedialtely;
	public UILabel labelDaily;
	public UILabel labelInfo_0;
	public UILabel labelInfo_1;
	public UILabel labelInfo_2;

	/// <summary>
	/// Set only in Start, when a product with Id "daily_karat" is found; OnClickEvent reads it.
	/// </summary>
	private InAppPurchaseProduct product;
	/// <summary>
	/// Shared by every label block in Start; Length is reset to 0 before each use.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	// Use this for initialization
	void Start () 
	{
		string karatColorValue;
		string dailyKaratColor;
		int totalKaratValue;
		string maxKaratColor;

		{
			builder.Length = 0;
			builder.Append("[ff33f8]");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Common.CashValue"), Constants.DAILY_KARAT_BASIC_KARAT.ToString()));
			builder.Append("[-]");
			karatColorValue = builder.ToString();
			labelImmedialtely.text = string.Format(Locale.Locale.Localize("UI.Event.MonthlyImmediately"), karatColorValue);
		}

		{
			builder.Length = 0;
			builder.Append("[ff33f8]");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Common.CashValue"), Constants.DAILY_KARAT_DAILY_KARAT.ToString()));
			builder.Append("[-]");
			dailyKaratColor = builder.ToString();
			labelDaily.text = string.Format(Locale.Locale.Localize("UI.Event.MonthlyDaily"), dailyKaratColor); 
		}

		// Total equals the basic amount plus the daily amount times the day count; for example,
		// 300 + 100 × 30 = 3300.
		totalKaratValue = Constants.DAILY_KARAT_BASIC_KARAT + (Constants.DAILY_KARAT_DAILY_KARAT * Constants.DAILY_KARAT_MAX_DAYS);
		{
			builder.Length = 0;
			builder.Append("[ff33f8]");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Common.CashValue"), totalKaratValue.ToString()));
			builder.Append("[-]");
			maxKaratColor = builder.ToString();
			labelInfo_0.text = string.Format(Locale.Locale.Localize("UI.Event.MonthlyInfo_0"), maxKaratColor);
		}

		{
			builder.Length = 0;
			builder.Append("[d8d09f]");
			// Passes the already colored daily amount as {0} and the day count as {1}.
			builder.Append(string.Format(Locale.Locale.Localize("UI.Event.MonthlyInfo_1"), "[ff33f8]" + dailyKaratColor + "[-]", Constants.DAILY_KARAT_MAX_DAYS.ToString()));
			builder.Append("[-]");
			labelInfo_1.text = builder.ToString();
		}

		{
			builder.Length = 0;
			builder.Append("[d8d09f]");
			builder.Append(Locale.Locale.Localize("UI.Event.MonthlyInfo_2"));
			builder.Append("[-]");
			labelInfo_2.text = builder.ToString();
		}

		// Scans every product; if several have Id "daily_karat", the last one wins, and if none
		// does, product stays unset and priceLabel keeps its text.
		foreach(InAppPurchaseProduct product in StaticDataManager.Instance.inAppPurchaseInfo.ProductList)
		{
			if(product.Id == "daily_karat")
			{
				this.product = product;
			
				List<InAppDescriptionData> description = RalratiaManager.Instance.inAppDescription;
				// A description matches when its pid equals any of the product's four platform
				// pids.
				InAppDescriptionData desc = description.Find(obj=>obj.pid == product.pidAndroid || obj.pid == product.pidiOs
                                                             || obj.pid == product.pidAmazon || obj.pid == product.pidTStore);
				if(desc != null)
				{
					// The label is the currency string for the payment code, followed by the
					// price.
					priceLabel.text = StaticFunctions.GetCurrency(desc.paymentCode) + desc.price;
				}
				else
				{
					priceLabel.text = "Not Available";
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnClickEvent(GameObject _go)
	{
		string pid = product.pidAndroid;
		
		RalratiaManager.Instance.Buy(pid);
		Destroy(gameObject);
	}

	public void OnPressedGoFacebook()
	{
		Destroy(gameObject);
		PopupFriendInvite.ShowPopupFriendInvite("Root Panel");
	}

	public void HideLevelupPackage()
	{
		// Clears the manager's last-day flag before the popup is destroyed.
		SingletonMonoBehaviour<LimitedPackageManager>.Instance.IsOpenMonthlyPackageLastDayPopup = false;
		Destroy(gameObject);
	}
}
