/*
 * Shows one gold-shop product on a button, either as a single price or as a before-and-after sale
 * pair, and passes the stored product to the popup's Buy when the button is clicked.
 */
using UnityEngine;
using StaticData;

public class ButtonGoldShop : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelPrice;
    public GameObject objectSaleInfo;
    public UILabel labelPriceBeforeSale;
    public UILabel labelPriceAfterSale;
    public PopupGoldShop popupGoldShop;

	private Lobby.Shop.UIStruct.Product product;

    /// <summary>
    /// Must run before any click, because OnClick passes the product stored here. Only one of
    /// labelPrice and objectSaleInfo is left active, chosen by IsSale.
    /// </summary>
    public void SetData(Lobby.Shop.UIStruct.Product _product)
    {
		this.product = _product;
		this.labelName.text = product.Name.Localize();

		if (!product.IsSale)
		{
			this.labelPrice.gameObject.SetActive(true);
			this.labelPrice.text = product.Price.ToString();
			this.objectSaleInfo.SetActive(false);
		}
		else
		{
			this.objectSaleInfo.SetActive(true);
			this.labelPriceBeforeSale.text = product.Price.ToString();
			this.labelPriceAfterSale.text = product.SalePrice.ToString();
			this.labelPrice.gameObject.SetActive(false);
		}
    }

    void OnClick()
    {
        popupGoldShop.Buy(product);
    }
}
