/*
 * Button contents that can show a cash discount: Init hides the discount block and gives the price
 * label full width, while SetDiscount shifts the label left, narrows it and fills the discounted
 * price and rate from the enhance count.
 */
using UnityEngine;

public class EnhanceDiscoutButtonContents : EnhanceButtonContents
{
    public GameObject discount;
    public UILabel discountedLabel;
    public UILabel discountRateLabel;

    public override void Init()
    {
        labelValue.transform.localPosition = new Vector3(0f, -26f);
        labelValue.gameObject.GetComponent<UIWidget>().width = 180;
        discount.SetActive(false);
    }

    public override void SetDiscount(int enhanceCount, int originalCash)
    {
        labelValue.transform.localPosition = new Vector3(-44f, -26f);
        labelValue.gameObject.GetComponent<UIWidget>().width = 76;

        discount.SetActive(true);

        discountedLabel.text = StaticFunctions.GetDiscountedCash(enhanceCount, originalCash).ToString();
        discountRateLabel.text = "-" + StaticFunctions.GetDiscountedPercentage(enhanceCount) + "%";
    }
}
