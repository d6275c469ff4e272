/*
 * Popup that opens one gamble box either once or several times in a row. OnSetData places the
 * selector, decides whether the box is paid with cash, a key or ticket, or is free, and picks the
 * currency sprite. It then sizes the batch and calls OnSetButtonCount on each button, which stores
 * the owned and needed amounts. OnButtonClick compares those stored amounts. If the player has too
 * few, it offers the cash shop; otherwise it asks the manager to open the box the chosen number of
 * times.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.GambleBox.UIStruct;

//Desc:     GambleBoxSelectPopup.cs 갬블 박스 선택하고 1개, 연속으로 열 수 있는 버튼 팝업 스크립트

public class GambleBoxSelectPopup : PopupWindow
{
    /// <summary>
    /// Member names must match the button GameObject names, because OnButtonClick parses the
    /// clicked object's name into this enum.
    /// </summary>
    private enum ButtonType
    { 
        buttonOne,
        buttonMany
    }
    public GameObject selecter;
    public GameObject buttonOne;
    public GameObject buttonMany;
    public GameObject randomItemList;
    public List<UISprite> icons = new List<UISprite>();

    private GambleBox info;
    private bool isCash;
    private static Popup.CallbackFunc acg;
    private UIGambleManager manager;
    private UISprite buttonOneDisble;
    private UISprite buttonManyDisble;
    private int possessed;
    private int neededOne;
    private int neededMany;
    /// <summary>
    /// Number of boxes the many-button opens. It is recomputed in each paid branch of OnSetData.
    /// </summary>
    private int maxOpenCount = 10;
    private bool isFree;

    /// <summary>
    /// Caches each button's child sprite named "disabled". OnSetButtonCount toggles it alongside
    /// the button's enabled state.
    /// </summary>
    void Awake()
    {
        if (buttonOne != null)
        {
            buttonOneDisble = GetDisabled(buttonOne);
        }
        if (buttonMany != null)
        {
            buttonManyDisble = GetDisabled(buttonMany);
        }
    }


    private UISprite GetDisabled(GameObject button)
    {
        UISprite[] sprites = button.GetComponentsInChildren<UISprite>();

        foreach (UISprite sprite in sprites)
        {
            if (sprite.name == "disabled")
            {
                return sprite;
            }
        }
        return null;
    }

    public UIGambleManager Manager
    {
        get { return manager; }
        set { manager = value; }
    }

    public bool IsFree
    {
        get { return isFree; }
        set { isFree = value; }
    }


    /// <summary>
    /// Both the random item preview and the shop-scene offset depend on the loaded scene name.
    /// IsFree must be set before this call, because it decides the payment mode.
    /// </summary>
    public void OnSetData(GambleBox _info, List<GambleBox> _boxInfos, Vector3 position, GambleResultItemInfo resultItemInfo)
    {
        Show();
        OnSetPosition(position);
        this.info = _info;

        if (randomItemList != null)
        {
            if (resultItemInfo != null && Application.loadedLevelName != StaticData.StaticdataConstants.SCENE_SHOP)
            {
                randomItemList.SetActive(true);
                randomItemList.GetComponentInChildren<GambleRandomItemController>().OnSetListData(resultItemInfo);
            }
            else
            {
                randomItemList.SetActive(false);
            }
        }
        

        if (isFree)
        {
            isCash = false;
        }
        else if (info.KeyOrTicketCount == 0 && info.PriceForCash != -1)
        {
            isCash = true;
            // Rewrites the key id to "CASH" so the sprite switch below picks the cash icon.
            info.KeyOrTicketId = "CASH";
        }
        else
        {
            isCash = false;
        }

        string spriteName = string.Empty;
        bool isSmall = false;
        switch ((UIGambleManager.BoxKeyId)System.Enum.Parse(typeof(UIGambleManager.BoxKeyId), info.KeyOrTicketId))
        {
            case UIGambleManager.BoxKeyId.Bronze_GambleBox_Key:
                spriteName = "key_bronze";
                // Key sprites are drawn at 0.8 scale after MakePixelPerfect; ticket and cash
                // sprites stay at full size.
                isSmall = true;
                break;
            case UIGambleManager.BoxKeyId.Silver_GambleBox_Key:
                spriteName = "key_silver";
                isSmall = true;
                break;
            case UIGambleManager.BoxKeyId.Golden_GambleBox_Key:
                spriteName = "key_gold";
                isSmall = true;
                break;
            case UIGambleManager.BoxKeyId.Weapon_GambleBox_Ticket:
                spriteName = "icon_gamble_weapon";
                break;
            case UIGambleManager.BoxKeyId.Head_GambleBox_Ticket:
                spriteName = "icon_gamble_head";
                break;
            case UIGambleManager.BoxKeyId.Upper_GambleBox_Ticket:
                spriteName = "icon_gamble_upper";
                break;
            case UIGambleManager.BoxKeyId.Lower_GambleBox_Ticket:
                spriteName = "icon_gamble_lower";
                break;
            case UIGambleManager.BoxKeyId.Glove_GambleBox_Ticket:
                spriteName = "icon_gamble_hand";
                break;
            case UIGambleManager.BoxKeyId.Shoes_GambleBox_Ticket:
                spriteName = "icon_gamble_foot";
                break;
            case UIGambleManager.BoxKeyId.CASH:
                spriteName = "icon_CASH";
                break;
            case UIGambleManager.BoxKeyId.Socket_Bronze_GambleBox_Key:
                spriteName = "socket_gamble_bronzekey";
                isSmall = true;
                break;
            case UIGambleManager.BoxKeyId.Socket_Silver_GambleBox_Key:
                spriteName = "socket_gamble_silverkey";
                isSmall = true;
                break;
            case UIGambleManager.BoxKeyId.Socket_Golden_GambleBox_Key:
                spriteName = "socket_gamble_goldkey";
                isSmall = true;
                break;
        }
        foreach(UISprite sprite in icons)
        {
            sprite.spriteName = spriteName;
            sprite.MakePixelPerfect();
            sprite.gameObject.transform.localScale = isSmall ? new Vector3(0.8f, 0.8f, 1f) : Vector3.one;
        }
        if (isCash)
        {
            // The batch is capped by affordable boxes only when cash lies strictly between one
            // price and ten prices. For example, price 100 and cash 350 give 350 / 100 = 3 opens.
            // Otherwise the batch is 10.
            if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < info.PriceForCash * 10 && SingletonMonoBehaviour<AccountManager>.Instance.Cash > info.PriceForCash)
            {
                maxOpenCount = SingletonMonoBehaviour<AccountManager>.Instance.Cash / info.PriceForCash;
            }
            else
            {
                maxOpenCount = 10;
            }
            OnSetButtonCount(buttonOne, info.PriceForCash, 1, SingletonMonoBehaviour<AccountManager>.Instance.Cash);
            OnSetButtonCount(buttonMany, info.PriceForCash * maxOpenCount, maxOpenCount, SingletonMonoBehaviour<AccountManager>.Instance.Cash);
        }
        else
        {
            if (isFree)
            {
                // In the free case the owned amount is 1, so the many-button needs 10 and ends up
                // disabled. Only the single free open stays usable.
                OnSetButtonCount(buttonOne, 1, 1, 1);
                OnSetButtonCount(buttonMany, 10, 10, 1);
            }
            else
            {
                // Owning 2 to 9 keys sizes the batch to all of them. Owning 1 or fewer, or 10 or
                // more, gives a batch of 10.
                if (info.KeyOrTicketCount < 10 && info.KeyOrTicketCount > 1)
                {
                    maxOpenCount = info.KeyOrTicketCount;
                }
                else
                {
                    maxOpenCount = 10;
                }
                OnSetButtonCount(buttonOne, 1, 1, info.KeyOrTicketCount);
                OnSetButtonCount(buttonMany, maxOpenCount, maxOpenCount, info.KeyOrTicketCount);
            }
        }
    }

    /// <summary>
    /// The shop scene uses a fixed offset. Elsewhere the selector moves down 50 units and x is
    /// clamped to [-400, 400] to keep it on screen.
    /// </summary>
    private void OnSetPosition(Vector3 position)
    {
        if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SHOP)
        {
            position.x -= 259;
            position.y -= 130;
        }
        else
        {
            position.y -= 50;


            if (position.x < -400)
            {
                position.x = -400;
            }
            if (position.x > 400)
            {
                position.x = 400;
            }
        }
        selecter.transform.localPosition = position;
    }

    /// <summary>
    /// Each call overwrites possessed, so the value from the last call is the one OnButtonClick
    /// compares against. The count is stored as neededOne or neededMany, depending on which button
    /// is passed.
    /// </summary>
    private void OnSetButtonCount(GameObject button, int count, int requireOpenCount, int _currentRequiredItemCount)
    {
        possessed = _currentRequiredItemCount;

        UILabel[] labels = button.GetComponentsInChildren<UILabel>();
        
        foreach(UILabel label in labels)
        {
            if (label.name == "Label_Count")
            {
                label.text = isFree ? string.Empty : count.ToString();
            }
            if (label.name == "Label_title")
            {
                // Only the single button reads "Free" in free mode. Other titles are the open
                // count followed by a localized suffix.
                label.text = (buttonOne == button && isFree) ? Locale.Locale.Localize("UI.GambleBox.Free") : requireOpenCount + Locale.Locale.Localize("UI.GambleBox.SelectPopup.Count.Text");
            }
        }

        UISprite disabled = buttonOneDisble;
        if (button == buttonMany)
        {
            disabled = buttonManyDisble;
            neededMany = count;
        }
        else
        {
            neededOne = count;
        }
        
        // Cash buttons are never disabled here; a shortage of cash is caught later in
        // OnButtonClick.
        if (!isCash && possessed < count)
        {
            disabled.gameObject.SetActive(true);
            button.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            disabled.gameObject.SetActive(false);
            button.GetComponent<UIButton>().isEnabled = true;
        }
    }

    private void OnButtonClick(GameObject _go)
    {
        int needed = 0;
        if (buttonMany == _go)
        {
            needed = neededMany;
        }
        else
        {
            needed = neededOne;
        }

        // When the player has too little, a Yes/No popup is shown where Yes opens the cash shop
        // list. The selector hides and nothing is opened.
        if (possessed < needed)
        {
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300,
                        Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"),
                        20, string.Empty,
                        Locale.Locale.Localize("UI.Common.Yes"),
                        Locale.Locale.Localize("UI.Common.No"), delegate
                        {
                            PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);

                        }, null);
            Hide();
            return;
        }

        int openCount = 0;
        // Enum.Parse throws unless the clicked object is named exactly "buttonOne" or
        // "buttonMany".
        switch ((ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name))
        {
            case ButtonType.buttonMany:
                openCount = maxOpenCount;
                break;
            case ButtonType.buttonOne:
                openCount = 1;
                break;
        }
        manager.UI_RequestOpen(info.Id, openCount, isCash, isFree);
        Hide();
    }
}
