/*
 * Sets up a shop package button for the customized product type reported by PopupEventCustomized.
 * Start localizes the title and picks two icon sprites and their sizes from that type. A click
 * plays the button sound and opens the package popup from the inherited packagePrefab. The title
 * key and sprite names are built in the shared UIStringBuilder buffer, which is reset to length
 * zero before each use.
 */
using UnityEngine;
using System.Text;

public class CustomizedPackageButtonContents : PackageButtonContents
{
    public UILabel titleLabel;
    public UISprite icon1;
    public UISprite icon2;

    /// <summary>
    /// Cached once in Start and used for every key and sprite name built there.
    /// </summary>
    StaticData.InAppPurchaseProduct.ProductType type;

    void Start()
    {
        type = PopupEventCustomized.GetCustomizedProductType();

        // The buffer is shared through a singleton, so it may still hold other text; each Length =
        // 0 clears it before a new string is built.
        StringBuilder builder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        builder.Length = 0;
        builder.Append("UI.EventCustomized.");
        // Appending the enum writes its name, so for CUSTOMIZED_GOLD the key becomes
        // "UI.EventCustomized.CUSTOMIZED_GOLD.Title".
        builder.Append(type);
        builder.Append(".Title");
        titleLabel.text = Locale.Locale.Localize(builder.ToString());

        builder.Length = 0;
        builder.Append("icon_");
        builder.Append(type);
        // Equipment uses sprite "_01" for the main icon and every other type uses "_03", e.g.
        // "icon_CUSTOMIZED_LAPIS_03"; the second icon always uses "_02".
        if (type == StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_EQUIPMENT)
        {
            builder.Append("_01");
        }
        else
        {
            builder.Append("_03");
        }

        icon1.spriteName = builder.ToString();

        builder.Length = 0;
        builder.Append("icon_");
        builder.Append(type);
        builder.Append("_02");
        icon2.spriteName = builder.ToString();

        // Sizes are set per type. Pet, and any type not listed, keeps the sizes set in the prefab.
        // Equipment also hides the second icon.
        switch (type)
        {
        case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_AWAKENING_POINT:
            icon1.SetDimensions(204, 172);
            icon2.SetDimensions(104, 72);
            break;

        case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_EQUIPMENT:
            icon1.SetDimensions(200, 98);
            icon2.SetDimensions(96, 68);
            icon2.gameObject.SetActive(false);
            break;
        case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_GOLD:
            icon1.SetDimensions(200, 146);
            icon2.SetDimensions(89, 58);
            break;
        case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_LAPIS:
            icon1.SetDimensions(200, 154);
            icon2.SetDimensions(78, 66);
            break;
        case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_PET:
            break;
        }
    }

    void OnClick()
    {
        if (this.gameObject.GetComponent<UISoundController>() == null)
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();
        // The popup is used only when instantiation returns an object, and Init runs before
        // singlePopup is set.
        GameObject newPopupFunctionallyPackage = packagePrefab.InstantiateOnRootPanel();
        if (newPopupFunctionallyPackage != null)
        {
            newPopupFunctionallyPackage.GetComponent<PopupEventCustomized>().Init();
            newPopupFunctionallyPackage.GetComponent<PopupEventCustomized>().singlePopup = true;
        }
    }
}
