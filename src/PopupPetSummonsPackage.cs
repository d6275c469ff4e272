/*
 * Pet-summon package popup and its purchase buttons. GetPetSummonsPackagePopup instantiates one
 * popup from Resources under "Root Panel" on first use, caches it in a static field and refreshes
 * the product list on every call. SetProductList pairs each customised-pet product with a button
 * showing its store price, and locks all buttons once five packages are used. A button press
 * starts a cash purchase for its product id, then hides the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;
using KritikaMobile.Network.Model;

public class PopupPetSummonsButtons : MonoBehaviour
{
	private string productId;
    public string ProductId { get { return productId; } set { productId = value; } }

    public int index;
    public UILabel labelPrice;
    public GameObject disable;

    System.Text.StringBuilder builder = new System.Text.StringBuilder();

    public virtual void Init()
    { }

    public virtual void SetData(ProductInfoModel product)
    { }

	private void OnClick()
	{
		// productId must be a key of inAppPurchaseInfo; SetProductList assigns it.
		ShopController shopControl = new ShopController();
		shopControl.BuyByCash(StaticDataManager.Instance.inAppPurchaseInfo[productId]);

		// The getter creates the popup if it is missing and reruns SetProductList before Hide.
		if(PopupPetSummonsPackage.GetPetSummonsPackagePopup() != null)
		{
			PopupPetSummonsPackage.GetPetSummonsPackagePopup().Hide();
		}
	}
}

public class PopupPetSummonsPackage : PopupWindow
{
	private static PopupPetSummonsPackage popupPetSummonsPackage = null;
	
	public static PopupPetSummonsPackage GetPetSummonsPackagePopup()
	{
		if(popupPetSummonsPackage == null)
		{
			GameObject go = Object.Instantiate(Resources.Load("UI/12.Panel_EventPetSummons")) as GameObject;
			
			GameObject root = GameObject.Find("Root Panel");
			
			popupPetSummonsPackage = go.GetComponent<PopupPetSummonsPackage>();
			popupPetSummonsPackage.transform.parent = root.transform;
			popupPetSummonsPackage.transform.localPosition = Vector3.zero;
            popupPetSummonsPackage.transform.localScale = Vector3.one;
        }

        popupPetSummonsPackage.SetProductList();

        return popupPetSummonsPackage;
	}
	
	/// <summary>
	/// Reports whether the popup exists without creating it, unlike the getter.
	/// </summary>
	public static bool IsInit()
	{
		return popupPetSummonsPackage != null;
	}

    public List<PopupPetSummonsButtons> listButtons;
    public UILabel LabelRemainCount;

	public void SetProductList()
	{
		List<InAppPurchaseProduct> _products = new List<InAppPurchaseProduct>();

        // Products keep ProductList order, so the i-th customised-pet product goes to the i-th
        // button; products beyond the button count are ignored.
        foreach(InAppPurchaseProduct pd in StaticDataManager.Instance.inAppPurchaseInfo.ProductList)
        {
            if( pd.productType == InAppPurchaseProduct.ProductType.CUSTOMIZED_PET )
            {
                _products.Add( pd );
            }
        }

		List<InAppDescriptionData> descriptions = RalratiaManager.Instance.inAppDescription;

		for(int i = 0; i < _products.Count; ++i)
		{
			if(i < listButtons.Count)
			{
				// A description matches if its pid equals any of the product's four store ids; the
				// label is the currency for its payment code followed by the price, else "Not
				// Available".
				InAppDescriptionData descData = descriptions.Find((obj) => obj.pid == _products[i].pidAndroid || obj.pid == _products[i].pidiOs || obj.pid == _products[i].pidAmazon || obj.pid == _products[i].pidTStore);
                listButtons[i].ProductId = _products[i].Id;
                if (descData != null)
                {
                    listButtons[i].labelPrice.text = StaticFunctions.GetCurrency(descData.paymentCode) + descData.price;
                }
                else
                {
                    listButtons[i].labelPrice.text = "Not Available";
                }
			}
			else
			{
				break;
			}
		}
		// Remaining count is 5 minus petPackageCnt, e.g. 3 used gives "2"; at zero or below every
		// button is disabled and its overlay shown.
		LabelRemainCount.text = string.Format(Locale.Locale.Localize("UI.EventPetSummons.RemainCount"), (5-AccountManager.Instance.petPackageCnt).ToString());
		if((5-AccountManager.Instance.petPackageCnt) <= 0)
		{
			for(int i=0;i<listButtons.Count;i++)
			{
				listButtons[i].GetComponent<UIButton>().isEnabled = false;
				listButtons[i].disable.SetActive(true);
			}
		}
        
    }

	/// <summary>
	/// The back key takes this path too: the pet karat package is shown when the pet manager
	/// exists, then the popup hides.
	/// </summary>
	public void CloseWithoutPurchase()
    {
        if (UIPetManager.IsInit)
        {
            UIPetManager.Instance.ShowPetKaratPackage();
        }

		Hide();
	}

	public override void BackKeyResponse()
	{
		CloseWithoutPurchase();
	}
}
