/*
 * Shows a purchase confirmation popup in one of two modes. Init(Product, BuyCallback) fills the
 * item panel with the localized name, the price or sale prices, and any order limits. Init(string,
 * bool) switches to the monthly package panel with a message and an optional monthly button.
 * OnClickEvent plays a click sound and then dispatches on the clicked object's name. Buying first
 * runs the stored callback, then tries a pending PopupFunctionallyList product, and finally a gold
 * or cash request for the product saved by Init, after which the popup hides.
 */
using UnityEngine;
using Lobby.Shop;
using System.Text;
using UIStruct = Lobby.Shop.UIStruct;

public class PopupItemBuying : PopupWindow
{
	/// <summary>
	/// When set, and its shopController reports IsRquestPopupFunctionallyProduct, Buy purchases its
	/// BuyingItem instead of info; the monthly button also hides it.
	/// </summary>
	public PopupFunctionallyList PopupFunctionallyList;
	public GameObject iconSalePrice;

	public UILabel labelItem;
	public UILabel labelPrice;
	public UILabel labelSalePrice;
	public UILabel labelMessage;

	public GameObject itemBuying;
	public GameObject monthlyPackage;
	public GameObject buttonMonthly;
	public GameObject buttonMonthlyClose;
	public UILabel labelMonthlyClose;

    /// <summary>
    /// Product saved by the product Init; the fallback purchase branches and the limit text read
    /// it.
    /// </summary>
    private UIStruct.Product info;

	public enum ButtonType
	{
		Button_Cancel,
		Button_Buying,
		Button_Close,
		Button_MonthlyPackage,
	}

    /// <summary>
    /// Reused for labelMessage; Length is reset to 0 before each build.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder();

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    /// <summary>
    /// Replaced on every product Init and may be null; when non-null it replaces every built-in
    /// purchase path.
    /// </summary>
    private BuyCallback buyCallback;
    public delegate void BuyCallback();

	void OnClickEvent(GameObject _go)
	{
		// The sound controller is added on the first click, and later clicks reuse it.
		if(!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// Enum.Parse needs the clicked object's name to match a ButtonType member exactly; any
		// other name throws ArgumentException.
		switch((PopupItemBuying.ButtonType)System.Enum.Parse(typeof(PopupItemBuying.ButtonType), _go.name))
		{
		case ButtonType.Button_Cancel:
		case ButtonType.Button_Close:
			Hide();
			break;

		case ButtonType.Button_Buying:
            // Order of priority: callback, then the list's pending product, then info by payment
            // type. A product paid neither by Gold nor by Cash requests nothing but still hides
            // the popup.
            if (buyCallback != null)
                buyCallback();
            else if (PopupFunctionallyList != null && PopupFunctionallyList.shopController.IsRquestPopupFunctionallyProduct)
            {
                if (PopupFunctionallyList.BuyingItem.PaymentType == UIStruct.PayType.Cash)
                {
                    PopupFunctionallyList.shopController.BuyByCash(PopupFunctionallyList.BuyingItem.ProductId, null, null);
                }
                else if (PopupFunctionallyList.BuyingItem.PaymentType == UIStruct.PayType.Gold)
                {
                    // Gold purchases from the list use category GOLD, while gold purchases of info
                    // use CONSUME.
                    PopupFunctionallyList.shopController.BuyByGold(StaticData.Shop.CategoryType.GOLD, PopupFunctionallyList.BuyingItem.ProductId);
                }
            }
            else if (info.PaymentType == UIStruct.PayType.Gold)
            {
                SingletonMonoBehaviour<UIShopManager>.Instance.UI_RequestBuyByGold(StaticData.Shop.CategoryType.CONSUME, info);
            }
            else if (info.PaymentType == UIStruct.PayType.Cash)
            {
                SingletonMonoBehaviour<UIShopManager>.Instance.UI_RequestBuyByCash(info);   
            }
			// Hides right after the request is sent, without waiting for a result.
			Hide ();
			break;
		// Closes this popup and the list before opening the monthly event limited popup.
		case ButtonType.Button_MonthlyPackage:
			Hide ();
			PopupFunctionallyList.Hide ();
			SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventMonthly, true);
			break;
		}
	}

    /// <summary>
    /// Resets panel visibility first, because the same popup may have been shown in monthly mode
    /// before.
    /// </summary>
    public void Init(UIStruct.Product _info, BuyCallback _buyCallback)
	{
        buyCallback = _buyCallback;

		if(monthlyPackage != null)
			monthlyPackage.SetActive (false);
		
		if(itemBuying != null)
			itemBuying.SetActive (true);
		
		if(iconSalePrice != null)
			iconSalePrice.SetActive (false);

		info = _info;
        
        StringBuilder str = new StringBuilder();
        str.Append("UI.Shop.");
        str.Append(_info.PaymentType);
        str.Append("Value");
        // The key comes from the payment type; for example, Gold gives "UI.Shop.GoldValue", whose
        // localized format gets the price as {0}.
        string _priceStr = "[990a0a]" + string.Format(Locale.Locale.Localize(str.ToString()), _info.Price.ToString());

        string consumName = _info.Name.Localize();
        // A localized name with a {0} placeholder takes the count; for example, "{0} Potions" with
        // Count 5 becomes "5 Potions".
        if (consumName.Contains("{0}"))
        {
            consumName = string.Format(consumName, _info.Count);
        }

        // Removes only the first newline in the name.
        int stIndexCRLF = consumName.IndexOf("\n");
        if (stIndexCRLF >= 0)
            consumName = consumName.Remove(stIndexCRLF, 1);

        str.Length = 0;
        str.Append("[200606][ ");
        str.Append(consumName);
        str.Append(" ][-]\n");
        // Price goes into labelItem only when there is no sale, meaning SalePrice is -1 or equals
        // Price; otherwise the separate price labels show it.
        str.Append((_info.SalePrice == -1 || _info.SalePrice == _info.Price) ? _priceStr : string.Empty);
		labelItem.text = str.ToString();

        // Example: Price 100 and SalePrice 80 show the icon, with labelPrice formatting 100 and
        // labelSalePrice formatting 80.
        iconSalePrice.SetActive(_info.SalePrice == -1 ? false : _info.SalePrice == _info.Price ? false : true);
        if (iconSalePrice != null && iconSalePrice.activeSelf)
		{
            str.Length = 0;
            str.Append("UI.Shop.");
            str.Append(_info.PaymentType);
            str.Append("Value");
            labelPrice.text = string.Format(Locale.Locale.Localize(str.ToString()), _info.Price.ToString());

            str.Length = 0;
            str.Append("UI.Shop.");
            str.Append(_info.PaymentType);
            str.Append("Value");
            labelSalePrice.text = string.Format(Locale.Locale.Localize(str.ToString()), _info.SalePrice.ToString());
		}
        
        if (labelMessage != null)
        {
            strBuilder.Length = 0;
            strBuilder.Append("[200606]");
            strBuilder.Append(Locale.Locale.Localize("UI.Shop.RequestBuying"));
            strBuilder.Append("[-]\n");

            // Limit lines are added only for positive values; missing server data or zero adds
            // nothing.
            if (info.productServerData != null && info.productServerData.limitCntOrder > 0)
                strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Shop.LimitCount"), info.productServerData.limitCntOrder));

            if (info.productServerData != null && info.productServerData.limitDayOrder > 0)
                strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Shop.LimitTime"), info.productServerData.limitDayOrder));

            labelMessage.text = strBuilder.ToString();
        }
	}

	/// <summary>
	/// Monthly mode does not change info or buyCallback, so they keep values from any earlier
	/// product Init.
	/// </summary>
	public void Init(string _str, bool _isLastDay)
	{
		if(monthlyPackage != null)
			monthlyPackage.SetActive (true);
		
		if(itemBuying != null)
			itemBuying.SetActive (false);

		if(labelMessage != null)
			labelMessage.text = _str;

		if(buttonMonthly != null)
			buttonMonthly.SetActive (_isLastDay);

		// The close button sits at x 110 when the monthly button is shown and at x 0 when it is
		// hidden; y stays -90.
		if(buttonMonthlyClose != null)
			buttonMonthlyClose.transform.localPosition = _isLastDay ? new Vector3(110.0f, -90.0f, 0.0f) : new Vector3(0.0f, -90.0f, 0.0f);

		if(labelMonthlyClose != null)
			labelMonthlyClose.text = _isLastDay ? Locale.Locale.Localize("UI.Common.No") : Locale.Locale.Localize("UI.Common.Confirm");
	}
}
