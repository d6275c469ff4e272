/*
 * Popup for an avatar item selected in the shop. Init fills the icon, name, price and pay type
 * from a Product. The wear button asks the shop manager to wear or take off the item and then
 * flips the local worn state. The buy button passes the product to the shop manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Lobby.Shop.UIStruct;

public class PopupAvatarItemSelected : PopupWindow
{
    public enum ButtonType
    {
        Button_Wearing,
        Button_Buying
    }

    bool isWore;
    
    public UISprite iconType;
    public UISprite iconPay;
    public UISprite iconPayType;
    public UILabel labelWearing;
    public UILabel labelPrice;
    public UILabel labelName;

    public List<UILabel> abillities = new List<UILabel>();

    Product info;
    /// <summary>
    /// Setting this also switches the wear button label between the wear text and the take-off
    /// text.
    /// </summary>
    public bool IsWore
    {
        get { return isWore; }
        set
        {
            isWore = value;
            labelWearing.text = isWore ? Locale.Locale.Localize("UI.Shop.BackAgain") : Locale.Locale.Localize("UI.Shop.Wear");
        }
    }

    void Start()
    {
        IsWore = false;
    }

    void Update()
    {
    }

    /// <summary>
    /// Adds a UISoundController if the popup lacks one, then plays the click sound before handling
    /// the button.
    /// </summary>
    void OnClickEvent(GameObject _go)
    {
        if (!this.gameObject.GetComponent<UISoundController>())
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        // The button name must be a ButtonType member, or Enum.Parse throws.
        switch ((PopupAvatarItemSelected.ButtonType)Enum.Parse(typeof(PopupAvatarItemSelected.ButtonType), _go.name))
        {
            case PopupAvatarItemSelected.ButtonType.Button_Wearing:
                // The request follows the state before the click. The flipped state is then copied
                // to the shop manager's selectedAvatarList so both stay in step.
                if (!IsWore)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_RequestWear(info.ProductId);
                }
                else
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_RequestTakeOff(info.ProductId);
                }
                IsWore = !IsWore;
                SingletonMonoBehaviour<UIShopManager>.Instance.selectedAvatarList.IsWore = IsWore;
                break;
            case PopupAvatarItemSelected.ButtonType.Button_Buying:
                SingletonMonoBehaviour<UIShopManager>.Instance.OnBuyProduct(info);                
                break;
        }
    }

    /// <summary>
    /// Must be called before a click, because the button handlers read the product stored in info.
    /// All ability labels are cleared first.
    /// </summary>
    public void Init(Product _item, bool _iswore)
    {
        info = _item;
        OnResetAbiilities();

        iconType.spriteName = _item.IconPath;
        // A SalePrice of -1, or one equal to Price, shows Price. For example, Price 100 with
        // SalePrice -1 shows "100", and with SalePrice 80 shows "80".
        labelPrice.text = ((_item.SalePrice == -1) || (_item.SalePrice == _item.Price)) ?  _item.Price.ToString() : _item.SalePrice.ToString();
        labelName.text = _item.Name;
        // Any pay type other than Cash shows the gold icon.
        iconPayType.spriteName = (_item.PaymentType == Lobby.Shop.UIStruct.PayType.Cash) ? "icon_CASH" : "icon_GOLD" ;
        IsWore = _iswore;

        //　캐릭터마다 착용 여부를 확인해야하는 문제점이 발생.
        labelWearing.text = IsWore ? Locale.Locale.Localize("UI.Shop.BackAgain") : Locale.Locale.Localize("UI.Shop.Wear"); ;
    }

    void OnResetAbiilities()
    {
        foreach (UILabel item in abillities)
        {
            item.text = string.Empty;
        }
    }

    /// <summary>
    /// A click on the popup itself closes it.
    /// </summary>
    void OnClick()
    {
        Hide();
    }
}
