/*
 * One row of a functional shop list. OnSetData fills the row from a shop Product priced in gold or
 * cash, and OnSetCashData fills it from an in-app purchase description; each stores its source for
 * the buy button. When the buy button is clicked on a non-Cash list, the effective price is
 * checked against the player's cash or gold. If funds are short, the current scene's manager is
 * flagged for an error popup and a two-button prompt is shown; otherwise the owning popup's
 * purchase request starts. On Cash lists the popup is hidden and the product id goes to
 * RalratiaManager.Buy.
 */
using UnityEngine;
using System;
using System.Text;

public class FunctionallySaleListContents : MonoBehaviour
{
    /// <summary>
    /// Each member name must match the name of the clicked GameObject, because OnClickButtonEvent
    /// parses that name into this enum.
    /// </summary>
    public enum ButtonType
    {
        Button_Buying,
    }

    public int index;				// 상품 index

    public UIButton buttonBuying;	// 구매 버튼
	
    public GameObject iconBonus;	// 보너스 아이콘 (+##)
    public UISprite iconType;		// 상품아이콘
    public UISprite iconPrice;		// 상품 가격 아이콘
    public GameObject iconSalePrice;// 상품 할인가 아이콘
    public GameObject iconEvent;    // 이벤트 아이콘
    public GameObject iconOnceLimited;  // Once 제한 아이콘
    public GameObject iconFirstOfMonth;

    public UILabel labelCurrency;	// 결제 방식
    public UILabel labelCount;		// 아이템 수량
    public UILabel labelBonusCount;	// 보너스 수량
    public UILabel labelName;		// 아이템 이름
    public UILabel labelPrice;		// 아이템 가격
    public UILabel labelSalePrice;	// 아이템 할인된 가격
    public UILabel labelFirstOfMonth;

    public PopupFunctionallyList popupFunctionallyList;	// 해당 리스트 팝업창

    private StringBuilder builder = new StringBuilder();
    /// <summary>
    /// Only OnSetData sets info, and only OnSetCashData sets cashInfo. The buy path reads cashInfo
    /// on Cash lists and info on all others, so the row must be filled by the matching setter.
    /// </summary>
    private Lobby.Shop.UIStruct.Product info;
    private KritikaMobile.Network.Model.InAppDescriptionData cashInfo;
    /// <summary>
    /// Read by OnSetData when it builds the "+N" bonus label, so set BonusValue before calling
    /// OnSetData.
    /// </summary>
    private int bonusValue;

    public int Index
    {
        get { return index; }
        set { index = value; }
    }
    public int BonusValue
    {
        get { return bonusValue; }
        set { bonusValue = value; }
    }

    void Start() { }

    void Update() { }

    void OnClickButtonEvent(GameObject _go)
    {
        if (!this.gameObject.GetComponent<UISoundController>())
        {
            this.gameObject.AddComponent<UISoundController>();
        }
        this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        this.gameObject.GetComponent<UISoundController>().Play();

        // Enum.Parse throws ArgumentException if the clicked object's name is not a ButtonType
        // member.
        ButtonType buttonType = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);
        switch (buttonType)
        {
            // 구매 버튼 클릭
            case ButtonType.Button_Buying:
                {
                    // Unity's object test skips the purchase when the popup is unassigned or
                    // destroyed.
                    if (popupFunctionallyList)
                    {
                        UIShopManager.ShopListType shopType = popupFunctionallyList.shopType;
                        if (shopType != UIShopManager.ShopListType.Cash)
                        {
                            // The sale price counts only when it is positive and below the list
                            // price. Price 100 with SalePrice 80 gives 80; SalePrice 0 or 120
                            // gives 100. IsSale is not checked here.
                            float buyPrice = (info.SalePrice > 0 && info.Price > info.SalePrice) ? (float)info.SalePrice : (float)info.Price;

                            // 구매 불가
                            if ((buyPrice > AccountManager.Instance.Cash && info.PaymentType == Lobby.Shop.UIStruct.PayType.Cash) ||		// 캐시 부족
                                (buyPrice > PlayerManager.Instance.gold && info.PaymentType == Lobby.Shop.UIStruct.PayType.Gold))		// 골드 부족
                            {
                                // The loaded scene's name chooses which manager gets popupType
                                // Error. A scene not in this chain sets none, and the prompt below
                                // is still shown.
                                if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_LOBBY)
                                {
                                    UILobbyManager.Instance.popupType = UILobbyManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_INVENTORY)
                                {
                                    UIInventoryManager.Instance.popupType = UIInventoryManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SKILL)
                                {
                                    UISkillManager.Instance.popupType = UISkillManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SOCKET)
                                {
                                    UISocketManager.Instance.popupType = UISocketManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_RANK)
                                {
                                    UIRankManager.Instance.popupType = UIRankManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SHOP)
                                {
                                    UIShopManager.Instance.popupType = UIShopManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_GAMBLE)
                                {
                                    UIGambleBoxManager.Instance.popupType = UIGambleBoxManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_MANUFACTURE)
                                {
                                    UIManufactureManager.Instance.popupType = UIManufactureManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_ENHANCE)
                                {
                                    UIEnhanceManager.Instance.popupType = UIEnhanceManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SELECT_STAGE)
                                {
                                    UISelectStageModeManager.Instance.popupType = UISelectStageModeManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_MODE)
                                {
                                    UIArenaModeManager.Instance.popupType = UIArenaModeManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_RIVALBATTLEOPPONENT)
                                {
                                    UIRivalBattleOpponentManager.Instance.popupType = UIRivalBattleOpponentManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_BUFF)
                                {
                                    UIArenaBuffManager.Instance.popupType = UIArenaBuffManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_OPPONENT)
                                {
                                    UIArenaOpponentManager.Instance.popupType = UIArenaOpponentManager.PopupType.Error;
                                }
                                else if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_MONSTERWAVE)
                                {
                                    UISelectMonsterWaveManager.Instance.popupType = UISelectMonsterWaveManager.PopupType.Error;
                                }

                                // This branch only runs when shopType is not Cash, so only
                                // PaymentType decides: Cash gives 1, anything else gives 0, and
                                // the value is cast back to PayType.
                                int payType = (shopType == UIShopManager.ShopListType.Cash || info.PaymentType == Lobby.Shop.UIStruct.PayType.Cash) ? 1 : 0;

                                // 구입 금액 부족시 팝업 표시
                                PopupFunctionallyList.PopupPayType = (Lobby.Shop.UIStruct.PayType)(payType);

                                // The text names whichever currency was short, with the same test
                                // used for payType.
                                string message = ((shopType == UIShopManager.ShopListType.Cash || info.PaymentType == Lobby.Shop.UIStruct.PayType.Cash) ? 
                                    Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash") : Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"));
                                    
                                // The two-button prompt is 450 by 300 and passes
                                // "PopupFunctionallyList" and code 101 to Popup.ShowPopup.
                                Popup.ShowPopup (Popup.PopupSetType.TwoButton, "PopupFunctionallyList", 450, 300, message, 101);
                            }
                            else
                            {
                                // The Cash and Gold branches do the same steps; a payment type
                                // that is neither starts no request.
                                if (info.PaymentType == Lobby.Shop.UIStruct.PayType.Cash)
                                {
                                    // BuyingItem and the request flag are set before
                                    // OnShowRequestBuyingItem, so they are in place when the
                                    // request popup opens.
                                    popupFunctionallyList.BuyingItem = info;
                                    popupFunctionallyList.shopController.IsRquestPopupFunctionallyProduct = true;
                                    popupFunctionallyList.OnShowRequestBuyingItem(info);
                                }
                                else if(info.PaymentType == Lobby.Shop.UIStruct.PayType.Gold)
                                {
                                    popupFunctionallyList.BuyingItem = info;
                                    popupFunctionallyList.shopController.IsRquestPopupFunctionallyProduct = true;
                                    popupFunctionallyList.OnShowRequestBuyingItem(info);
                                }
                            }
                        }
                        else
                        {
                            // Relies on cashInfo from OnSetCashData. The popup is hidden before
                            // the purchase call to RalratiaManager.Buy.
                            popupFunctionallyList.BuyingItem = info;
                            popupFunctionallyList.shopController.IsRquestPopupFunctionallyProduct = true;
                            popupFunctionallyList.Hide();
                            RalratiaManager.Instance.Buy(cashInfo.pid);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Stores the product, then sets the type icon, the price and sale labels, the name, and the
    /// bonus badge.
    /// </summary>
    public void OnSetData(UIShopManager.ShopListType _type, Lobby.Shop.UIStruct.Product _info)
    {
        bool On = true, Off = false;

        info = _info;

        // The list type picks the type icon; a list type not named below leaves spriteName at its
        // initial value.
        String spriteName = string.Empty;

        // 상품 아이콘
        // 상품 타입에 따라 다르게 추가한다.
        if (_type == UIShopManager.ShopListType.STAMINA)
        {
            spriteName = "icon_stamina";
        }
        else if (_type == UIShopManager.ShopListType.ARENA_TICKET)
        {
            spriteName = "icon_Card_2";
        }
        else if (_type == UIShopManager.ShopListType.TEAM_ARENA_TICKET)
        {
            spriteName = "icon_Card_4";
        }
        else if (_type == UIShopManager.ShopListType.MONSTER_WAVE_TICKET)
        {
            spriteName = "icon_Card_1";
        }
        else if (_type == UIShopManager.ShopListType.Gold)
        {
            spriteName = "icon_GOLD";
        }
        else if (_type == UIShopManager.ShopListType.Cash)
        {
            spriteName = "icon_CASH";
        }
        // Scale is set after MakePixelPerfect, so the icon is shown at 1.2 times its pixel-perfect
        // size.
        iconType.gameObject.SetActive(true);
        iconType.spriteName = spriteName;
        iconType.MakePixelPerfect();
        iconType.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1f);

        // 상품 가격 아이콘
        iconPrice.gameObject.SetActive(true);
        // Gold-priced items show the gold icon; every other payment type shows the cash icon.
        iconPrice.spriteName = (_info.PaymentType == Lobby.Shop.UIStruct.PayType.Gold) ? "icon_GOLD" : "icon_CASH";
        iconPrice.MakePixelPerfect();
        iconPrice.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

        labelPrice.text = _info.Price.ToString();
        // The sale price is shown only when SalePrice is positive and IsSale is true. The same
        // test below turns the sale icon on or off.
        labelSalePrice.text = (_info.SalePrice > 0 && _info.IsSale) ? info.SalePrice.ToString() : string.Empty;

		if (_info.SalePrice > 0 && _info.IsSale == true)
			iconSalePrice.SetActive(true);
		else
			iconSalePrice.SetActive(false);

        builder.Length = 0;
        // The NGUI color tags [000000] and [-] wrap the name to show it in black.
        builder.Append("[000000]");

        // A name containing {0} gets the item count filled in; for example, "Stamina x{0}" with
        // Count 5 becomes "Stamina x5".
        if (((string)_info.Name).Contains("{0}") == true)
        {
            builder.Append(string.Format((string)_info.Name, _info.Count));
        }
        else
        {
            builder.Append((string)_info.Name);
        }

        builder.Append("[-]");
        labelName.text = builder.ToString();
        builder.Length = 0;
        // The label is always written, e.g. BonusValue 3 gives "+3", but the bonus icon shows only
        // when the value is not zero.
        builder.Append("+");
        builder.Append(BonusValue);
        labelBonusCount.text = builder.ToString();

        iconBonus.SetActive((BonusValue != 0) ? On : Off);

        // This setter always hides the event and once-limited icons.
        iconEvent.SetActive(false);      // 이벤트 아이콘
		iconOnceLimited.SetActive (false);	// Once 제한 아이콘
    }

    /// <summary>
    /// Fills the row from an in-app purchase entry, and stores it so the buy button can pass its
    /// pid to the store.
    /// </summary>
    public void OnSetCashData(UIShopManager.ShopListType _type, KritikaMobile.Network.Model.InAppDescriptionData _info)
    {
        cashInfo = _info;

        iconEvent.SetActive(false);
        iconOnceLimited.SetActive(false);

        // 상품 아이콘
        iconType.gameObject.SetActive(true);
        iconType.spriteName = "icon_CASH";
        iconType.MakePixelPerfect();
        iconType.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1f);

        labelSalePrice.text = string.Empty;
        iconSalePrice.SetActive(false);

        bool enabled = (Convert.ToInt32(_info.bonus) > 0) ? true : false;

        string priceText = string.Empty;

        // The price text is the currency prefix that StaticFunctions.GetCurrency returns for
        // paymentCode, followed directly by the raw price.
        priceText = string.Format("{0}{1}", StaticFunctions.GetCurrency(_info.paymentCode), _info.price);

        builder.Length = 0;
        builder.Append("[000000]");
        builder.Append(_info.localizedTitle);
        labelName.text = builder.ToString();
        labelPrice.text = priceText;

        // The price icon is hidden because the price text already carries the currency.
        iconPrice.gameObject.SetActive(false);
    }
}
