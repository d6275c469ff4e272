/*
 * Drives one row of the shop list. OnSetData fills the name, icon, badges, price and comparison
 * widgets from a product record and keeps that record in info for later use. A click on the row
 * plays a click sound and asks the parent ShopListController to select this row by Index. Unless
 * the product is the offerwall entry, the click then shows a tooltip through UIShopManager, and on
 * the Avatar tab it also requests take-off and wear. A click on a child button runs overflow and
 * guild checks, then forwards the purchase to UIShopManager. OnChangeState and UpdatePower repaint
 * the state label and comparison arrow after the row is built, so OnSetData must run first.
 */
using UnityEngine;
using System.Text;
using Lobby.Shop;
using Lobby.Inventory;
using Locale;
using StaticData;
using UIStruct = Lobby.Shop.UIStruct;

/// <summary>
/// Shop list contents.
/// </summary>
public class ShopListContents : MonoBehaviour
{
    #region delegates
    #endregion

    #region constants
    /// <summary>
    /// The names must match the child button GameObject names exactly, because OnClickButtonEvent
    /// parses the clicked object's name into this enum.
    /// </summary>
    public enum ButtonType { Button_BuyPotion, Button_Item, Button_AvatarList}
    #endregion

    #region public_members
    public UIButton buttonBuyPotion; //포션 구매 버튼
    public UISprite iconButton; //Btn Cash or Gold
    public UISprite iconType; // Itme Icon
    public GameObject iconCompare; //Compare Icon
    public GameObject iconHOT; // Hot 아아콘
    public GameObject iconSALE; // Sale 아아콘
    public GameObject iconEVENT; // Event Icon
    public GameObject iconNEW; // New Icon
    public GameObject iconSelected; // Select Icon
    public GameObject iconEquip; // Equip Icon
    public UILabel labelName; // ItemName
    /// <summary>
    /// Shows the numeric price only when the product has no PriceString; otherwise labelPaymentCode
    /// shows the text and this label is hidden.
    /// </summary>
    public UILabel labelButton; // Price
    public UILabel labelCompare; // Compare
    public UILabel labelPaymentCode;
    public UILabel labelState;
    /// <summary>
    /// May be left unassigned; OnSetData checks it for null before writing the +level text.
    /// </summary>
    public UILabel lableEnhanceLevel;
    #endregion

    #region private_members

    /// <summary>
    /// Set by OnSetData. The click handlers, UpdatePower, OnChangeState and ShopListController's
    /// lookups all read it, so they assume OnSetData has already run.
    /// </summary>
    [HideInInspector]
    public UIStruct.Product info = null;								// ListContents 정보
    /// <summary>
    /// Row position assigned by ShopListController; OnClick passes it back so the controller can
    /// select this row.
    /// </summary>
    int index = 0;                                                      // ListContents의 Index
    bool isWore = false;                                                 // Avatar의 착용 여부
    bool selectFlag = false;                                             // Select Icon 변수
    /// <summary>
    /// Product id kept alongside info so ShopListController can copy it back into product records
    /// after a state change.
    /// </summary>
    string shopListProductId = null;                                     // ProductId
    #endregion

    #region properties

    public int Index
    {
        set
        {
            index = value;
        }
        get
        {
            return index;
        }
    }

    public bool IsWore
    {
        set
        {
            isWore = value;
        }
        get
        {
            return isWore;
        }
    }

    public bool IsSelected
    {
        get
        {
            return selectFlag;
        }

        set
        {
            selectFlag = value;
            // The setter also toggles the highlight, so iconSelected must be assigned before any
            // row is selected.
            iconSelected.SetActive(selectFlag);
        }
    }

    public string ShopListProductId
    {
        set
        {
            shopListProductId = value;
            // Writing the id also rewrites info.ProductId, so info must already be set by
            // OnSetData.
            info.ProductId = shopListProductId;
        }

        get
        {
            return shopListProductId;
        }
    }
    #endregion

    #region constructors
    #endregion

    #region mono_behaviours

    // Use this for initialization
    void Start()
    {       
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Event handler for ListContents Click.
    /// </summary>
    void OnClick()
    {
        // Adds the sound component on the first click only, then points it at the click prefab and
        // plays it; comparing the component to false relies on Unity's object-to-bool conversion
        // as a null check.
        if(gameObject.GetComponent<UISoundController>() == false){gameObject.AddComponent<UISoundController>();}
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";     
        gameObject.GetComponent<UISoundController>().Play();
        // Selection goes through the parent controller so every sibling row is deselected, not
        // only this one.
        if(gameObject.transform.parent.GetComponent<ShopListController>() != null)
        {
            gameObject.transform.parent.GetComponent<ShopListController>().OnSelecShopList(index);
        }
        
        // The offerwall entry is not an item: a row click only selects it, and its button opens
        // the offerwall instead of buying.
        if (info.ProductId == "Offerwall")
        {
            return;
        }
        else
        {
            if (UIShopManager.Instance.selectedType == UIShopManager.TabMenuType.Avatar)
            {
                // On the Avatar tab a click previews the item: this row becomes the manager's
                // selected avatar row, then take-off and wear are requested for the same product
                // id, in that order.
                UIShopManager.Instance.selectedAvatarList = this;
                UIShopManager.Instance.selectedAvatarList.IsWore = true;
                UIShopManager.Instance.UI_RequestTakeOff(info.ProductId);
                UIShopManager.Instance.UI_RequestWear(info.ProductId);
                UIShopManager.Instance.OnShowShopTooltip(info);
            }
            else
            {
                UIShopManager.Instance.OnShowShopTooltip(info);
            }
        }
    }

    /// <summary>
    /// Event handler for ButtonEvent.
    /// </summary>
    /// <param name="_go">_go.</param>
    void OnClickButtonEvent(GameObject _go)
    {  
        // Same lazy sound setup as OnClick.
        if(gameObject.GetComponent<UISoundController>() == false){gameObject.AddComponent<UISoundController>();}
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";     
        gameObject.GetComponent<UISoundController>().Play();

        if (info.ProductId == "Offerwall")
        {
            RalratiaManager.Instance.ShowOfferWall(true);
            return;
        }

        // Stops the purchase with a popup naming the item when StaticFunctions.Overflow returns
        // true for this item id and count; if the static data lookup yields null, the purchase
        // goes on.
        if (StaticFunctions.Overflow(info.ItemId, info.Count) == true)
        {
            StaticData.ItemData itemData = StaticDataManager.Instance.itemInfo[info.ItemId];
            if (itemData != null)
            {
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), itemData.Name.Localize()), 100);
                return;
            }
        }

        // 길드 포인트 구매
        if (info.ItemId == Constants.ITEM_GUILD_SHOP_POINT)
        {
            // Guild point products need an accepted guild membership. A missing guild controller,
            // a missing member record or any status other than ACCEPT shows the no-guild message
            // and stops.
            if (PlayerManager.Instance.currentCharacterInfo.guildController == null ||
                    PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember == null ||
                    PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.status != GuildMember.StatusType.ACCEPT)
            {
                UISystemMessage.UI_OnSetMessage("Root Panel", Locale.Locale.Localize("UI.Mail.Message.Guild.NoGuild"));
                return;
            }
        }

        // A name that is not in ButtonType makes Enum.Parse throw. Button_Item does nothing, while
        // the potion and avatar buttons both buy.
        switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.Button_Item:
                break;
            // 아이템 구매
            case ButtonType.Button_BuyPotion:
            case ButtonType.Button_AvatarList:
                UIShopManager.Instance.OnBuyProduct(info);
                break;
        }
    }

    #endregion

    #region privates

    /// <summary>
    /// 아이템 데이터 셋팅
    /// </summary>
    /// <param name="_info">데이터</param>
    public void OnSetData(UIStruct.Product _info, float characPower)
    {
        // Stores the product and then rebuilds every widget from it; badges are reset partway
        // through so a reused row keeps no stale badge.
        info = _info;

        shopListProductId = _info.ProductId;
        string _name = (string)_info.Name;

        StringBuilder sb = new StringBuilder();

        // NGUI colour tags: a white label has its name wrapped in black, and the closing [-] is
        // appended in both cases.
        if (labelName.color == Color.white)
        {
            sb.Append("[000000]");
        }

        // A name containing {0} is a template filled with the count; for example, "Potion x{0}"
        // with Count 5 becomes "Potion x5".
        sb.Append(_name.Contains("{0}") ? string.Format(_name, _info.Count) : _name);
        sb.Append("[-]");

        // Remaining time is shown only when it is strictly between 0 and 60 days. A span of 2 days
        // 5 hours passes Days 2 and Hours 5 to the localized template, while zero or 60 or more
        // days adds no line.
        if (_info.remainTimeSpan.TotalDays > 0 && _info.remainTimeSpan.TotalDays < 60)
        {
            sb.Append("\n");
            sb.Append("[5F3012FF]");
            sb.Append(string.Format(Locale.Locale.Localize("UI.Trade.TimeLeft"), _info.remainTimeSpan.Days, _info.remainTimeSpan.Hours));
            sb.Append("[-]");
        }

        labelName.text = sb.ToString();

        // A product without AtlasPath falls back to the shared item atlas; both paths are loaded
        // from Resources under UI/atlas.
        if (!string.IsNullOrEmpty(_info.AtlasPath))
        {
            string path = string.Format("UI/atlas/{0}", _info.AtlasPath);
            UIAtlas atlas = Resources.Load<UIAtlas>(path);
            iconType.atlas = atlas;
        }
        else
        {
            string path = string.Format("UI/atlas/UI_Atlas_Item", _info.AtlasPath);
            UIAtlas atlas = Resources.Load<UIAtlas>(path);
            iconType.atlas = atlas;
        }

        iconType.spriteName = _info.IconPath;

        if (lableEnhanceLevel != null)
        {
            // A level of 0 or below leaves the label empty; level 3 shows "+3".
            lableEnhanceLevel.text = _info.enhanceLevel <= 0 ? string.Empty : string.Format("+{0}", _info.enhanceLevel.ToString());
        }

        OnResetIcon();

        // At most one badge shows, with priority sale, then new, then hot.
        if (_info.IsSale)
        {
            iconSALE.SetActive(true);
        }
        else if (_info.IsNew)
        {
            iconNEW.SetActive(true);
        }
        else if (_info.IsHot)
        {
            iconHOT.SetActive(true);
        }

        // With a PriceString, that text goes to labelPaymentCode, except for the offerwall entry,
        // which shows the localized move text. The currency icon and the numeric label are hidden.
        if (!string.IsNullOrEmpty(_info.PriceString))
        {
            if (_info.ProductId == "Offerwall")
            {
                labelPaymentCode.text = Locale.Locale.Localize("UI.Shop.Move");
            }
            else
            {
                labelPaymentCode.text = _info.PriceString;
            }
            labelButton.gameObject.SetActive(false);
            iconButton.gameObject.SetActive(false);
        }
        else
        {
            // Cash products get the cash icon; any other PaymentType gets gold. When PaymentCode
            // is null or empty, the icon shows and the label gets SalePrice, or Price when
            // SalePrice is -1 or equals Price. For example, Price 100 with SalePrice 80 shows 80,
            // and with SalePrice -1 shows 100. A non-empty PaymentCode hides the icon and blanks
            // the label.
            iconButton.spriteName = _info.PaymentType == UIStruct.PayType.Cash ? "icon_CASH" : "icon_GOLD";
            iconButton.MakePixelPerfect();
            iconButton.gameObject.SetActive((_info.PaymentCode == string.Empty || _info.PaymentCode == null ? true : false));
            labelButton.text = (_info.PaymentCode == string.Empty || _info.PaymentCode == null ?
                (_info.SalePrice == -1 || _info.SalePrice == _info.Price ? _info.Price.ToString() : _info.SalePrice.ToString()) : string.Empty);
        }

        // A value of 0 hides the arrow, so rows that return early below carry no stale comparison.
        OnSetCompare(0, false);
        
        // In the shop scene, the Cash and Common tabs skip the power comparison and the avatar
        // state entirely.
        if (Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
        {
            if (UIShopManager.Instance.selectedType == UIShopManager.TabMenuType.Cash || UIShopManager.Instance.selectedType == UIShopManager.TabMenuType.Common)
            {
                return;
            }
        }
        // Only equipment with a part other than NONE or METEOR gets a comparison. A temporary
        // SlotData works out this item's power at its count and enhance level.
        StaticData.ItemData data = StaticDataManager.Instance.itemInfo[_info.ItemId];
        if (data.EquipInfo.Part != StaticData.ItemData.Equip.PartType.NONE && data.EquipInfo.Part != StaticData.ItemData.Equip.PartType.METEOR)
        {
            SlotData slot = new SlotData();
            slot.itemData = data;
            slot.StackCount = _info.Count;
            slot.enhanceLevel = _info.enhanceLevel;
            slot.UpdatePower();

            bool isEquiped = false;

            // Looks for an equipped item in the same part. Avatar parts compare itemPower with the
            // equipped item's and show only the arrow. Other parts compare the slot's Power with
            // the floored character power and show the number; for example, Power 1250 against
            // 1200.7 gives +50.
            for (int i = 0, size = UIShopManager.Instance.equipedItemList.Count; i < size; i++)
            {
                if (UIShopManager.Instance.equipedItemList[i].itemData.EquipInfo.Part == slot.itemData.EquipInfo.Part)
                {
                    isEquiped = true;

                    if (slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY   ||
                        slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON ||
                        slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
                    {
                        OnSetCompare(slot.itemPower - UIShopManager.Instance.equipedItemList[i].itemPower, true);
                    }
                    else
                    {
                        OnSetCompare(slot.Power - Mathf.FloorToInt(characPower), false);
                    }
                    break;
                }
            }

            // With nothing equipped in that part, an avatar item always shows an up arrow (value
            // 1), and other items use the same character power difference.
            if (isEquiped == false)
            {
                if (slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY  ||
                    slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON ||
                    slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
                {
                    OnSetCompare(1, true);
                }
                else
                {
                    OnSetCompare(slot.Power - Mathf.FloorToInt(characPower), false);
                }
            }
        }

        // On the Avatar tab, the row also shows its owned, equipped or sale state.
        if (UIShopManager.Instance.selectedType == UIShopManager.TabMenuType.Avatar)
        {
            OnChangeState(_info.avataState);
        }
    }

    /// <summary>
    /// Recomputes the comparison against a given power after an equip changes. The difference uses
    /// itemPower for every part, and only avatar parts hide the number. Needs info set and a static
    /// data entry for its ItemId.
    /// </summary>
    public void UpdatePower(float targetPower)
    {
        StaticData.ItemData itemData = StaticDataManager.Instance.itemInfo[info.ItemId];
        SlotData slot = new SlotData();
        slot.itemData = itemData;
        slot.StackCount = info.Count;
        slot.enhanceLevel = info.enhanceLevel;
        slot.UpdatePower();

        OnSetCompare((slot.itemPower - Mathf.FloorToInt(targetPower)), 
            slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY    ||
            slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_WEAPON  ||
            slot.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY);
    }

    public void OnChangeState(UIStruct.AvataStateType _state)
    {
        // Stores the state back into info, so later lookups by ShopListController see it.
        info.avataState = _state;

        var sb = new StringBuilder();
        // The currency icon shows only while the item is OnSale, and is scaled to 0.7 when shown.
        iconButton.gameObject.SetActive(_state == UIStruct.AvataStateType.OnSale);

        if (iconButton.gameObject.activeSelf == true)
        {
            iconButton.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }

        if (labelState != null && _state == UIStruct.AvataStateType.OnSale)
        {
            // OnSale clears the label. A state matching none of these branches leaves the previous
            // text in place.
            labelState.text = string.Empty;
        }

        if (labelState != null && _state == UIStruct.AvataStateType.NotSale)
        {
            sb.Length = 0;
            sb.Append("[9d9d9d]");
            sb.Append(Locale.Locale.Localize("UI.Shop.AvatarSellEnd"));
            sb.Append("[-]");

            labelState.text = sb.ToString();
        }

        if (labelState != null && _state == UIStruct.AvataStateType.Guild)
        {
            sb.Length = 0;
            sb.Append("[9d9d9d]");
            sb.Append(Locale.Locale.Localize("UI.Shop.GuildAvatar"));
            sb.Append("[-]");

            labelState.text = sb.ToString();
        }

        if (iconEquip != null)
        {
            iconEquip.SetActive(_state == UIStruct.AvataStateType.Equipped ? true : false);
        }

        if (labelState != null && _state == UIStruct.AvataStateType.Equipped)
        {
            sb.Length = 0;
            sb.Append("[61f62c]");
            sb.Append(Locale.Locale.Localize("UI.Shop.Equipped"));
            sb.Append("[-]");

            labelState.text = sb.ToString();
        }

        if (labelState != null && _state == UIStruct.AvataStateType.Owned)
        {
            sb.Length = 0;
            sb.Append("[f16c24]");
            sb.Append(Locale.Locale.Localize("UI.Shop.Owned"));
            sb.Append("[-]");

            labelState.text = sb.ToString();
        }
    }

    /// <summary>
    /// 비교치 셋팅
    /// </summary>
    /// <param name="_value">변경되는 수치</param>
    void OnSetCompare(int _value, bool avatar)
    {
        // Zero hides the arrow; otherwise the sign picks the up or down sprite. For non-avatar
        // values, the label shows the absolute value in green for a gain or red for a loss, so -30
        // shows a red 30. Avatar comparisons hide the label.
        if (iconCompare == null) return;
        
        iconCompare.SetActive(_value == 0 ? false : true);

        if (!iconCompare.activeSelf)
            return;

        // iconCompare must carry a UISprite component.
        iconCompare.GetComponent<UISprite>().spriteName = (_value > 0 ? "icon_up_arrow" : "icon_down_arrow");
        
        if (avatar == false)
        {
            string _color = _value > 0 ? "[45ff26]" : "[ff4b4b]";

            labelCompare.gameObject.SetActive(true);
            labelCompare.text = _color + (_value > 0 ? _value : _value * -1);
        }
        else
            labelCompare.gameObject.SetActive(false);
    }

    /// <summary>
    /// 아이콘 리셋
    /// </summary>
    public void OnResetIcon()
    {
        // Hides the sale, new, hot, event and equip icons, skipping any that are unassigned;
        // iconSelected and iconCompare are left as they are.
        if (iconSALE != null)
            iconSALE.SetActive(false);
        if (iconNEW != null)
            iconNEW.SetActive(false);
        if (iconHOT != null)
            iconHOT.SetActive(false);
        if (iconEVENT != null)
            iconEVENT.SetActive(false);
        if (iconEquip != null)
            iconEquip.SetActive(false);
    }
    #endregion
}
