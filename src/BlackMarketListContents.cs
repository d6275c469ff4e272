/*
 * Displays one black-market row. OnSetData shows an item's slot, name, amount, purchase state and
 * price. OnSetLock marks rows at or past the opened count as locked and lets only the first locked
 * row be opened. Buy and unlock clicks both go to PopupBlackMarket, and a click on the row shows
 * the slot's tooltip.
 */
using KritikaMobile.Network;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class BlackMarketListContents : MonoBehaviour {
    /// <summary>
    /// Names must match the button GameObject names, because OnClickButtonEvent parses the clicked
    /// object's name with Enum.Parse, which throws on an unknown name.
    /// </summary>
    public enum ButtonType {
        Button_Buying,
    }

    public ItemSlot slot;

    public UILabel labelName;
    public UILabel labelLockCashValue;
    public UILabel labelBuyingComplete;
    public UILabel labelPrice;

    public UISprite iconPrice;

    public GameObject buttonBuying;
    public GameObject buttonLock;

    public PopupBlackMarket popupBlackMarket;

    KritikaMobile.Network.Model.BlackMarketModel info;

    bool isPossibleOpen;
    string cashValue;

    private int index = 0;

    SlotData slotData = new SlotData();

    public int Index {
        get {
            return index;
        }
        set {
            index = value;
        }
    }

    void Start() {
    }

    void Update() {
    }

    void OnClickButtonEvent(GameObject _go) {
        // The sound component is added on the first click and reused afterwards.
        if (!gameObject.GetComponent<UISoundController>()) {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();


        ButtonType type = (ButtonType)System.Enum.Parse(typeof(ButtonType), _go.name);
        switch (type) {
        case ButtonType.Button_Buying:

            // Passes the model and item name cached by the last OnSetData.
            popupBlackMarket.OnShowRequestBuyingItem(info, slotData.itemData.Name);
            break;
        }
    }

    public void OnSetData(KritikaMobile.Network.Model.BlackMarketModel _info) {
        info = _info;
        gameObject.SetActive(true);

        // Get item info
        var itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[info.itemId];


        // A fresh SlotData on each call carries the new item's stack count and enhance level into
        // the slot.
        slotData = new SlotData();
        slotData.itemData = itemData;
        slotData.StackCount = info.amount;
        slotData.enhanceLevel = (SecureTypeForUnity.SecureInt)info.enhanceLv;
        slot.SetItemSlotInfo(slotData);
        slot.SetIsEquip (false);
        

        string name = itemData.Name;
        labelName.text = string.Format(Locale.Locale.Localize("UI.BlackMarket.ListName"), name, Locale.Locale.GetFormattedNumber (info.amount));

        labelBuyingComplete.text = info.purchase ? Locale.Locale.Localize("UI.BlackMarket.BuyingComplete") : string.Empty;
        // Bought rows show the completion text and hide the buy button; the price is refreshed
        // only while the button is shown.
        buttonBuying.SetActive(!info.purchase);

        if (buttonBuying.gameObject.activeSelf) {
            // paymentType 0 shows the gold icon; any other value shows cash.
            iconPrice.spriteName = info.paymentType == 0 ? "icon_GOLD" : "icon_CASH";
            labelPrice.text = Locale.Locale.GetFormattedNumber(info.paymentCnt);
        }
    }

    /// <summary>
    /// Example with openSize 4: row 4 shows the lock, is openable and caches price list entry 1.
    /// Row 5 shows the lock and entry 2 but cannot be opened. Rows below 4 have no lock.
    /// </summary>
    public void OnSetLock(int i,int openSize) {
        isPossibleOpen = (i == openSize) ? true : false;

        buttonLock.SetActive((i >= openSize));

        if (i >= openSize) {
            if (isPossibleOpen) {
                cashValue = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.BlackMarketSlotPriceList[i - 3].ToString();
            }
            labelLockCashValue.text = SingletonMonoBehaviour<StaticDataManager>.Instance.constants.BlackMarketSlotPriceList[i - 3].ToString();
        }
    }

    public void OnClickLock() {
        // Only the row flagged by OnSetLock opens the unlock request, with the price cached there.
        if (isPossibleOpen) {
            popupBlackMarket.OnShowRequestOpenSlotPopup(cashValue);
        }
    }

    public void OnClick() 
    {
        slot.OnShowTooltip();
    }	
}
