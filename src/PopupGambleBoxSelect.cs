/*
 * Places and fills the popup for opening a gamble box once or several times, then forwards the
 * choice to the active screen. OnSetData decides whether the price is paid in cash, picks the icon
 * and its scale, and fills both buttons through OnSetButtonCount. OnSetButtonCount records the
 * held amount and each button's cost, and disables a button only when keys or tickets are short.
 * OnButtonClick compares the held amount with the clicked button's cost: a shortage opens a cash
 * or gold shop prompt, and otherwise the open request goes to the first initialised gamble box or
 * pet manager. Awake must find the disabled sprites, and IsFree must be set, before OnSetData
 * runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network;
using StaticData;
using Lobby.Inventory;
using Lobby.GambleBox.UIStruct;
using KritikaMobile.Network.Model;
using GambleBox = Lobby.GambleBox.UIStruct.GambleBox;

public class PopupGambleBoxSelect : PopupWindow
{
    public GameObject selecter;
    public GameObject buttonOne;
    public GameObject buttonMany;
    public GameObject randomItemList;
    public List<UISprite> icons = new List<UISprite>();
    /// <summary>
    /// How many boxes the many button opens. It starts at 10, and OnSetData lowers it to what the
    /// player holds or can afford.
    /// </summary>
    private int maxOpenCount = 10;

    private GambleBox info;
    private bool isCash;
    /// <summary>
    /// The disabled overlay sprites, found once in Awake and switched on or off by
    /// OnSetButtonCount.
    /// </summary>
    private UISprite buttonOneDisble;
    private UISprite buttonManyDisble;
    private StringBuilder builder = new StringBuilder();
    /// <summary>
    /// OnSetButtonCount fills these and OnButtonClick reads them. Both buttons are given the same
    /// held amount, so possessed holds it for either button.
    /// </summary>
    private int possessed;
    private int neededOne;
    private int neededMany;
    /// <summary>
    /// Set only in the CASH and GOLD key cases, and passed to the pet manager where the gamble box
    /// manager receives isFree.
    /// </summary>
    private bool isTicket;

    /// <summary>
    /// OnSetData and OnSetButtonCount read this, so set it through IsFree before OnSetData.
    /// </summary>
    private bool isFree;

    public bool IsFree
    {
        get
        {
            return isFree;
        }
        set
        {
            isFree = value;
        }
    }
    /// <summary>
    /// Looks up each disabled overlay once. A missing button leaves its overlay null.
    /// </summary>
    void Awake()
    {
        if(buttonOne != null)
        {
            buttonOneDisble = GetDisabled(buttonOne);
        }
        if(buttonMany != null)
        {
            buttonManyDisble = GetDisabled(buttonMany);
        }
    }
    /// <summary>
    /// Returns the first sprite named "disabled" on the button or its children, or null if there is
    /// none. GetComponentsInChildren without arguments skips inactive objects, so the sprite must
    /// be active when Awake runs.
    /// </summary>
    UISprite GetDisabled(GameObject button)
    {
        UISprite[] sprites = button.GetComponentsInChildren<UISprite>();
        UISprite result = new UISprite();
        foreach(var sprite in sprites)
        {
            if(sprite.name == "disabled")
            {
                return sprite;
            }
        }
        return null;
    }

    public void OnSetData(GambleBox _info, List<GambleBox> _boxInfos, Vector3 position, GambleResultItemInfo resultItemInfo, float discountRatio)
    {
        // Shows the popup, then places it through OnSetPosition before filling any content.
        this.Show();

        OnSetPosition(position);

        info = _info;
        if(randomItemList != null)
        {
            // The random item list appears only when result info is given and the current scene is
            // not the shop.
            if(resultItemInfo != null && Application.loadedLevelName != StaticdataConstants.SCENE_SHOP)
            {
                randomItemList.SetActive(true);
                randomItemList.GetComponentInChildren<GambleRandomItemController>().OnSetListData(resultItemInfo);
            }
            else
            {
                randomItemList.SetActive(false);
            }
        }
        
        // Cash pricing applies when the box is not free, the player holds none of its key or
        // ticket, and PriceForCash is not -1.
        if(!isFree && info.KeyOrTicketCount == 0 && info.PriceForCash != -1)
        {
            isCash = true;
        }
        else
        {
            isCash = false;
        }

        var iconSpriteName = string.Empty;
        var isPet = false;
        // Enum.Parse throws if KeyOrTicketId is not a BoxKeyId name, so every box must use one of
        // those names.
        switch((GambleBoxController.BoxKeyId)Enum.Parse(typeof(GambleBoxController.BoxKeyId), info.KeyOrTicketId))
        {
            // Key-based boxes get no icon name here, so the icon falls back to "icon_" plus the
            // key id; they are also marked for the smaller pet-style scale.
            case GambleBoxController.BoxKeyId.Bronze_GambleBox_Key:
                isPet = true;
                break;
            case GambleBoxController.BoxKeyId.Silver_GambleBox_Key:
                isPet = true;
                break;
            case GambleBoxController.BoxKeyId.Golden_GambleBox_Key:
                isPet = true;
                break;
            case GambleBoxController.BoxKeyId.Platinum_GambleBox_Key:
                isPet = true;
                break;
            case GambleBoxController.BoxKeyId.Socket_Bronze_GambleBox_Key:
                isPet = true;
                break;
            case GambleBoxController.BoxKeyId.Socket_Silver_GambleBox_Key:
                isPet = true;
                break;
            case GambleBoxController.BoxKeyId.Socket_Golden_GambleBox_Key:
                isPet = true;
                break;
            case GambleBoxController.BoxKeyId.Socket_Legendary_GambleBox_Key:
                isPet = true;
                break;

            // Each equipment ticket gets a fixed icon name and keeps full scale.
            case GambleBoxController.BoxKeyId.Weapon_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_weapon";
                break;
            case GambleBoxController.BoxKeyId.Head_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_head";
                break;
            case GambleBoxController.BoxKeyId.Upper_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_upper";
                break;
            case GambleBoxController.BoxKeyId.Lower_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_lower";
                break;
            case GambleBoxController.BoxKeyId.Glove_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_hand";
                break;
            case GambleBoxController.BoxKeyId.Shoes_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_foot";
                break;
            case GambleBoxController.BoxKeyId.Earring_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_earring";
                break;
            case GambleBoxController.BoxKeyId.Necklace_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_necklace";
                break;
            case GambleBoxController.BoxKeyId.Ring_GambleBox_Ticket:
                iconSpriteName = "icon_gamble_ring";
                break;
             // Under the CASH key, only PetSummonBox_Middle becomes an egg. isTicket records
             // whether the account holds at least one of its tickets.
             case GambleBoxController.BoxKeyId.CASH:
                iconSpriteName = "icon_CASH";
                if(info.Id == "PetSummonBox_Middle")
                {
                    iconSpriteName = "icon_egg_02";
                    isTicket = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount("PetSummonBox_Middle_Ticket") > 0 ? true : false;
                    isPet = true;
                }
                break;
            // Every box paid by the GOLD key gets the first egg icon. isTicket records whether at
            // least one low summon ticket is held.
            case GambleBoxController.BoxKeyId.GOLD:
                iconSpriteName = "icon_egg_01";
                isTicket = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount("PetSummonBox_Low_Ticket") > 0 ? true : false;
                isPet = true;
                break;
        }

        // Cash pricing replaces any non-egg icon with the cash icon and drops the pet scale. Egg
        // icons are kept.
        if(isCash && !iconSpriteName.Contains("icon_egg_"))
        {
            iconSpriteName = "icon_CASH";
            isPet = false;
        }
        foreach(UISprite icon in icons)
        {
            // With no chosen name, the icon becomes "icon_" plus the key id; for example,
            // Bronze_GambleBox_Key gives icon_Bronze_GambleBox_Key.
            builder.Length = 0;
            builder.Append("icon_");
            builder.Append(info.KeyOrTicketId);
            icon.spriteName = iconSpriteName == string.Empty ? builder.ToString() : iconSpriteName;
            icon.MakePixelPerfect();

            // The scale is applied after MakePixelPerfect: 0.4 while the pet manager is
            // initialised, 0.8 elsewhere, and 1 for non-pet icons.
            float scale = SingletonMonoBehaviour<UIPetManager>.IsInit ? 0.4f : 0.8f;
            icon.gameObject.transform.localScale = isPet ? new Vector3(scale, scale, 1) : Vector3.one;
        }
        if(isCash)
        {
            // The price is floored after the discount: 150 at 0.9 gives 135. With 500 cash, 500 <
            // 1350 and 500 > 135, so the many button opens 500 / 135 = 3 for 405. With 2000 cash,
            // or cash at or below one price, it stays at 10.
            var totalPrice = Mathf.FloorToInt(info.PriceForCash * discountRatio);
            if(SingletonMonoBehaviour<AccountManager>.Instance.Cash < totalPrice * 10 && SingletonMonoBehaviour<AccountManager>.Instance.Cash > totalPrice)
            {
                maxOpenCount = SingletonMonoBehaviour<AccountManager>.Instance.Cash / totalPrice;
            }
            else
            {
                maxOpenCount = 10;
            }
            OnSetButtonCount(buttonOne, totalPrice, 1, SingletonMonoBehaviour<AccountManager>.Instance.Cash);
            OnSetButtonCount(buttonMany, totalPrice * maxOpenCount, maxOpenCount, SingletonMonoBehaviour<AccountManager>.Instance.Cash);
        }
        else
        {
            // A free box passes a held amount of 1, so the one button stays enabled. The many
            // button (cost 10) is disabled unless the key is GOLD, and count labels are left
            // blank.
            if (isFree)
            {
                OnSetButtonCount(buttonOne, 1, 1, 1);
                OnSetButtonCount(buttonMany, 10, 10, 1);
            }
            else if (info.KeyOrTicketCount < 10 && info.KeyOrTicketCount > 1 && info.KeyOrTicketId != StaticdataConstants.GOLD)
            {
                maxOpenCount = info.KeyOrTicketCount;
                OnSetButtonCount(buttonOne, 1, 1, info.KeyOrTicketCount);
                OnSetButtonCount(buttonMany, maxOpenCount, maxOpenCount, info.KeyOrTicketCount);
            }
            else if (info.KeyOrTicketId == StaticdataConstants.GOLD)
            {
                // With low summon tickets, up to 10 are opened at a cost of 1 each, and these
                // values are written back into info. For example, 3 tickets gives a many count of
                // 3.
                int ticketCount = SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountKeyOrTicketCount("PetSummonBox_Low_Ticket");
                if (ticketCount > 0)
                {
                    maxOpenCount = ticketCount >= 10 ? 10 : ticketCount;
                    info.KeyOrTicketCount = maxOpenCount;
                    info.RequiredItemCount = 1;
                }
                else
                {
                    // Without tickets, the gold price comes from the PetSummonBox_Low static entry
                    // when it is found. The many count is gold divided by price when gold lies
                    // between one and ten prices: a price of 1000 with 3500 gold gives 3.
                    StaticData.GambleBox matchID = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList.Find(obj => obj.Id == "PetSummonBox_Low");
                    if (matchID != null)
                    {
                        info.RequiredItemCount = matchID.RequiredGold;
                    }
                    info.KeyOrTicketCount = info.RequiredItemCount;
                    if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < info.RequiredItemCount * 10 && SingletonMonoBehaviour<PlayerManager>.Instance.gold > info.RequiredItemCount)
                    {
                        maxOpenCount = SingletonMonoBehaviour<PlayerManager>.Instance.gold / info.RequiredItemCount;
                    }
                    else
                    {
                        maxOpenCount = 10;
                    }
                }
                // Both buttons are judged against the player's gold. OnSetButtonCount keeps gold
                // buttons enabled even when gold is short, so the shortage is handled at click
                // time.
                OnSetButtonCount(buttonOne, info.RequiredItemCount, 1, SingletonMonoBehaviour<PlayerManager>.Instance.gold);
                OnSetButtonCount(buttonMany, info.RequiredItemCount * maxOpenCount, maxOpenCount, SingletonMonoBehaviour<PlayerManager>.Instance.gold);
            }
            else
            {
                // Any other holding (0, 1, or 10 and more) gives a many button of 10 costing 10.
                // With fewer than 10 held, that button is disabled.
                maxOpenCount = 10;
                OnSetButtonCount(buttonOne, 1, 1, info.KeyOrTicketCount);
                OnSetButtonCount(buttonMany, maxOpenCount, maxOpenCount, info.KeyOrTicketCount);
            }
        }
    }
    /// <summary>
    /// In the shop the popup shifts 259 left and 130 down. In the pet scene it shifts 400 left and
    /// y is pinned to -150. Elsewhere it drops 50 and x is clamped to [-400, 400], so x 520 becomes
    /// 400.
    /// </summary>
    void OnSetPosition(Vector3 position)
    {
        if(Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
        {
            position = new Vector3(position.x - 259, position.y - 130, position.z);
        }
        else if(Application.loadedLevelName == StaticdataConstants.SCENE_PET)
        {
            position = new Vector3(position.x - 400, -150, position.z);
        }
        else
        {
            position = new Vector3(position.x, position.y - 50, position.z);
            if(position.x < -400)
            {
                position = new Vector3(-400, position.y, position.z);
            }
            if(position.x > 400)
            {
                position = new Vector3(400, position.y, position.z);
            }
        }
        selecter.transform.localPosition = position;
    }

    /// <summary>
    /// count is the cost shown on the button, requireOpenCount is the number of opens in its title,
    /// and _currentRequiredItemCount is what the player holds.
    /// </summary>
    void OnSetButtonCount(GameObject button, int count, int requireOpenCount, int _currentRequiredItemCount)
    {
        possessed = _currentRequiredItemCount;
        UILabel[] labels = button.GetComponentsInChildren<UILabel>();
        foreach(UILabel l in labels)
        {
            if(l.name == "Label_Count")
            {
                l.text = isFree ? string.Empty : count.ToString();
            }
            if(l.name == "Label_title")
            {
                builder.Length = 0;
                builder.Append(requireOpenCount);
                builder.Append(Locale.Locale.Localize("UI.GambleBox.SelectPopup.Count.Text"));
                // When the box is free, only buttonOne shows the free title; the many button keeps
                // its count title.
                l.text = (buttonOne == button && isFree) ? Locale.Locale.Localize("UI.GambleBox.Free") : builder.ToString();
            }
        }
        // Chooses the overlay and stores the cost for the matching button. Any object other than
        // buttonMany is treated as buttonOne.
        UISprite closer = buttonOneDisble;
        if(buttonMany == button)
        {
            closer = buttonManyDisble;
            neededMany = count;
        }
        else
        {
            neededOne = count;
        }
        // When the player is short, cash and gold buttons stay clickable so OnButtonClick can
        // offer the shop. Key or ticket buttons are disabled and their overlay is shown.
        if(possessed < count)
        {
            if(isCash || info.KeyOrTicketId == StaticdataConstants.GOLD)
            {
                closer.gameObject.SetActive(false);
                button.GetComponent<UIButton>().isEnabled = true;
            }
            else
            {
                closer.gameObject.SetActive(true);
                button.GetComponent<UIButton>().isEnabled = false;
            }
        }
        else
        {
            closer.gameObject.SetActive(false);
            button.GetComponent<UIButton>().isEnabled = true;
        }
    }

    /// <summary>
    /// The member names match the button object names that OnButtonClick parses.
    /// </summary>
    enum ButtonType
    {
        buttonOne,
        buttonMany
    }
    /// <summary>
    /// The cost is chosen by comparing references, but the open count is chosen by name, so the
    /// button objects must be named buttonOne and buttonMany.
    /// </summary>
    void OnButtonClick(GameObject _go)
    {
        int need = 0;
        if(buttonMany == _go)
        {
            need = neededMany;
        }
        else
        {
            need = neededOne;
        }

        // On a shortage, a two-button popup offers the cash or gold shop list, the popup hides
        // itself, and no open request is sent. Any non-cash shortage uses the gold text.
        if(possessed < need)
        {
            if(isCash)
            {
                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No")
                    , () =>
                    {
                        PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
                    }
                    , null
                    );
            }
            else
            {
                Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"), 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No")
                    , () =>
                    {
                        PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
                    }
                    , null
                    );
            }

            this.Hide();
            return;
        }

        int openCount = 0;
        switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.buttonMany:
                openCount = maxOpenCount;
                break;
            case ButtonType.buttonOne:
                openCount = 1;
                break;
        }

        // Only the first initialised manager gets the request. The gamble box manager receives
        // isFree, the pet manager receives isTicket, and both receive the chosen button's cost.
        if(SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
        {
            SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UI_RequestOpen(info.Id, openCount, isCash, isFree, need);
        }
        else if(SingletonMonoBehaviour<UIPetManager>.IsInit)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestOpen(info.Id, openCount, isCash, isTicket, need);
        }

        Hide();

    }

    /// <summary>
    /// Clicking the popup itself only hides it.
    /// </summary>
    void OnClick()
    {
        Hide();
    }
}
