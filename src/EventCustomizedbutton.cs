/*
 * Sets the texts and icons of one customized event package button from localization keys built
 * from the current product type and this button's index. These cover a title, the price, and one
 * type label and icon per entry of labelTypes.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;
using System.Text;

public class EventCustomizedbutton : EventLimitedButtons
{
	public UILabel LabelType_1_2;
    public List<UISprite> iconTypes = new List<UISprite>();

	public override void Init(LimitedPackageManager.LimitedPackageType type)
    {
        StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        
		string localizeKey = string.Empty;

        InAppPurchaseProduct.ProductType productType = PopupEventCustomized.GetCustomizedProductType();
		sb.Length = 0;
        sb.Append( "UI.EventCustomized." );
        sb.Append( productType );
        sb.Append( "." );
        // Common key prefix: UI.EventCustomized.<productType>.
        localizeKey = sb.ToString();

        if (labelTitle != null)
        {
            sb.Length = 0;
            sb.Append(localizeKey);
            sb.Append(index);
            sb.Append("_Title");
            labelTitle.text = Locale.Locale.Localize( sb.ToString() );
        }

        if (labelPrice != null)
        {
            labelPrice.text = price;
        }
        for (int i = 0, count = labelTypes.Count; i < count; ++i) {
            if(labelTypes[i] != null)
            {
                sb.Length = 0;
                sb.Append(localizeKey);
                sb.Append(index);
                sb.Append("_Type_");
                sb.Append(i);
                string temp = Locale.Locale.Localize( sb.ToString() );
			    // The label is overwritten only when the lookup returns something other than the
			    // key itself, so type lines without a translation keep the prefab text.
			    if( temp != sb.ToString() ){
                    labelTypes[i].text = temp;
                }
            }
            // iconTypes is indexed up to the labelTypes count, so it must be at least as long.
            // Each button takes two consecutive icon numbers: index 0 gives _01 and _02, and index
            // 1 gives _03 and _04.
            if( iconTypes[i] != null) {
                sb.Length = 0;
                sb.Append("icon_");
                sb.Append(productType);
                sb.Append("_0");
                sb.Append((index * 2) + i + 1);
                iconTypes[i].spriteName = sb.ToString();
                iconTypes[i].MakePixelPerfect();
            }
        }
    }
    
}
