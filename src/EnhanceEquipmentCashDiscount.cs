/*
 * Fills a cash discount panel: the localized text gets the discount percentage for the enhance
 * count through its format placeholder, and the labels show original price, discounted price and a
 * negative rate.
 */
using UnityEngine;

public class EnhanceEquipmentCashDiscount : MonoBehaviour
{

    public UILabel cashDiscountLabel;
    public UILabel originalCashLabel;
    public UILabel discountedCashLabel;
    public UILabel discountRateLabel;

    public void SetData(int enhanceCount, int originalCash)
    {
        cashDiscountLabel.text = string.Format(Locale.Locale.Localize("UI.Enhance.Discount.CashContents"), StaticFunctions.GetDiscountedPercentage(enhanceCount));
        originalCashLabel.text = originalCash.ToString();
        discountedCashLabel.text = StaticFunctions.GetDiscountedCash(enhanceCount, originalCash).ToString();
        discountRateLabel.text = "-" + StaticFunctions.GetDiscountedPercentage(enhanceCount) + "%";
    }

}
