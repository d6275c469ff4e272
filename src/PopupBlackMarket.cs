/*
 * Runs the black market popup: it loads the item list from a per-character cache or the server,
 * fills the slot rows, counts down to the next refresh and handles buying, opening slots and paid
 * refreshes. Each action stores a PopupType in popupType before showing a confirm popup, and
 * SendPopupOk later reads that value to choose the server call. Server replies are parsed with
 * LitJson, copied into the account, player and inventory singletons, and written to or cleared
 * from LobbyCacheManager. After a purchase the cache entry is cleared and the list is requested
 * again, so the server supplies the new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;


using KritikaMobile.Network;
using KritikaMobile.Network.Model;

using Locale;

using LitJson;

using SecureTypeForUnity;

using StaticData;

using UnityEngine;

/// <summary>
/// Popup component that also answers the back key through BackKeyManager and receives a discount
/// ratio that scales the paid refresh price.
/// </summary>
public class PopupBlackMarket : MonoBehaviour, IBackKeyResponse, IDiscountRatio
{
    /// <summary>
    /// Tells SendPopupOk which confirm popup is open; it is set just before each Popup.ShowPopup
    /// call and reset to None after either answer.
    /// </summary>
    public enum PopupType
    {
        None,
        Error,
        RequestBuyingItemWithCash,
        RequestBuyingItem,
        RequestOpenSlot,
        NotEnoughExpense,
        NotEnoughCash,
        NotExist,
        OverFlowItem,
        UpdateBlackMarketListWithCash,
    }

    public GameObject PopupHelp;

    public UILabel labelRemainTime;

    public UILabel labelUpdateCashValue;

    public GameObject resultSuccess;
    public UILabel labelSuccess;

    public UIGrid gridScrollView;

    public CaratSaleEventController saleEvent;

    /// <summary>
    /// One entry per visible slot row. InitBlackMarketList reads the item list by the same index,
    /// so the server list must have at least this many items.
    /// </summary>
    public List<BlackMarketListContents> bmList = new List<BlackMarketListContents>();

    [HideInInspector]
    public PopupType popupType = PopupType.None;

    [HideInInspector]
    public ResultSuccessCallback resultSuccessCallback;
    public delegate void ResultSuccessCallback();

    private List<BlackMarketModel> blackMarketList = new List<BlackMarketModel>();

    private StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Item from the last OnShowRequestBuyingItem call; SendPopupOk sends its blackMarketId, and
    /// OnBlackMarketBuy reads its itemId and amount for the success message.
    /// </summary>
    private BlackMarketModel buyingItem;
    public BlackMarketModel BuyingItem
    {
        get { return buyingItem; }
        set { buyingItem = value; }
    }

    /// <summary>
    /// Multiplier on BlackMarketRefreshCash, 1.0 until SetDiscountRatio is called.
    /// </summary>
    private float discountRatio = 1.0f;

    /// <summary>
    /// Display name kept for the "bought" banner in ShowResultSuccess.
    /// </summary>
    private string buyItemName = string.Empty;

    public static void ShowPopupBlackMarket(string parent, int depth)
    {
        ShowPopupBlackMarket(parent, depth, null);
    }

    /// <summary>
    /// Setup and the list request only happen when a parent object with that name is found;
    /// otherwise the instance stays unnamed and unparented, and no list request is made.
    /// </summary>
    public static void ShowPopupBlackMarket(string parent, int depth, ResultSuccessCallback callback)
    {
        GameObject prefab = Instantiate(Resources.Load("UI/PopupBlackMarket")) as GameObject;

        if (!string.IsNullOrEmpty(parent))
        {
            GameObject parentFile = GameObject.Find(parent);

            if (parentFile != null)
            {
                // The name must be exactly "PopupBlackMarket" because OnBlackMarketListInfo and
                // UI_ResultBuySuccess look the popup up by this name and return early if it is
                // missing.
                prefab.name = "PopupBlackMarket";
                prefab.transform.parent = parentFile.transform;
                prefab.GetComponent<PopupBlackMarket>().ReqeustBlackMarketList();
                prefab.GetComponent<PopupBlackMarket>().resultSuccessCallback = callback;
            }
        }

        prefab.transform.localScale = Vector3.one;
        prefab.transform.localPosition = Vector3.zero;

        // LocalPush
        SingletonMonoBehaviour<LocalPushManager>.Instance.RegisterBlackMarket();
    }

    /// <summary>
    /// Stops any running countdown first so that two timers never update the label at once. Cached
    /// data is shown at once; only a cache miss calls the server with ForceRefresh false.
    /// </summary>
    public void ReqeustBlackMarketList()
    {
        StopAllCoroutines();

        var model = SingletonMonoBehaviour<LobbyCacheManager>.Instance.GetBlackMarketInfo(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);
        if (model != null)
            OnBlackMarketListInfo(model);
        else
            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto(
                "Shop/BlackMarketList",
                MessageData.Data(
                    "ForceRefresh", false),
                    OnBlackMarketListInfo,
                    OnError);
    }

    /// <summary>
    /// The price is read back from the label that InitBlackMarketList filled, so this must run
    /// after the list has been shown.
    /// </summary>
    public void UpdateBlackMarketListWithCash()
    {
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        int cash = int.Parse(labelUpdateCashValue.text);

        if (cash > SingletonMonoBehaviour<AccountManager>.Instance.Cash)
        {
            popupType = PopupType.NotEnoughCash;

            builder.Length = 0;
            builder.Append(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"));

            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "PopupBlackMarket", 500, 300, builder.ToString(), 101);
        }
        else
        {
            string _value = string.Format(Locale.Locale.Localize("UI.Common.CashValue"), cash.ToString());

            popupType = PopupType.UpdateBlackMarketListWithCash;

            builder.Length = 0;
            builder.Append(string.Format(Locale.Locale.Localize("UI.BlackMarket.UpdateListWithCash"), _value));

            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "PopupBlackMarket", 500, 300, builder.ToString(), 101);
        }
    }

    /// <summary>
    /// Takes a second off before showing, so a remainTime of 3,661,000 ms first shows 3,660,000 ms
    /// as "1:01:00". Each step starts a new coroutine one second later. Once the value reaches zero
    /// or below, the list is requested again, and that request stops this chain.
    /// </summary>
    private IEnumerator ActivatedTimer(UILabel _label, long _remainTime)
    {
        _remainTime -= 1000;

        TimeSpan span = TimeSpan.FromMilliseconds(_remainTime);
        _label.text = GetActivatedTimerStr(span);

        if (_remainTime <= 0)
        {
            ReqeustBlackMarketList();
        }
        else
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(ActivatedTimer(_label, _remainTime));
        }
    }

    /// <summary>
    /// Uses the shared UIStringBuilder buffer, so the returned string must be copied out before
    /// anyone else uses that buffer. Hours is the hour component of the TimeSpan, 0 to 23, so whole
    /// days are not shown: 25 hours renders as "1:00:00". Zero or negative parts become "0" or
    /// "00".
    /// </summary>
    private string GetActivatedTimerStr(TimeSpan remain)
    {
        StringBuilder timerBuffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

        timerBuffer.Length = 0;

        // Hours
        if (remain.Hours > 0)
            timerBuffer.Append(remain.Hours.ToString());
        else
            timerBuffer.Append("0");
        timerBuffer.Append(":");

        // Minutes
        if (remain.Minutes > 0)
            timerBuffer.Append(remain.Minutes.ToString("d2"));
        else
            timerBuffer.Append("00");
        timerBuffer.Append(":");

        // Seconds
        if (remain.Seconds > 0)
            timerBuffer.Append(remain.Seconds.ToString("d2"));
        else
            timerBuffer.Append("00");

        return timerBuffer.ToString();
    }

    /// <summary>
    /// Server reply path: the parsed model is cached under the current character's name, so the
    /// next ReqeustBlackMarketList call uses the cache and skips the network.
    /// </summary>
    public void OnBlackMarketListInfo(string res)
    {
        BlackMarketListModel blackMarketModel = JsonMapper.ToObject<BlackMarketListModel>(res);
        SingletonMonoBehaviour<LobbyCacheManager>.Instance.AddBlackMarketInfo(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name, blackMarketModel);
        OnBlackMarketListInfo(blackMarketModel);
    }

    /// <summary>
    /// Does nothing unless a "PopupBlackMarket" object exists. The list is then passed to the
    /// component found by that name rather than to this instance.
    /// </summary>
    public void OnBlackMarketListInfo(BlackMarketListModel model)
    {
        if (GameObject.Find("PopupBlackMarket") == null)
            return;

        PopupBlackMarket popupBlackMarket = GameObject.Find("PopupBlackMarket").GetComponent<PopupBlackMarket>();

        SingletonMonoBehaviour<AccountManager>.Instance.Cash = model.cash;
        SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();

        // remainTime is in milliseconds, as ActivatedTimer converts it with
        // TimeSpan.FromMilliseconds.
        StartCoroutine(ActivatedTimer(labelRemainTime, model.remainTime));

        for (int i = 0, count = bmList.Count; i < count; i++)
        {
            // Each row gets its own index and the unlocked slot count, and decides its lock state
            // from the two.
            bmList[i].OnSetLock(i, model.slotSize);
        }

        // A new list is built on every call, so rows never hold items left over from an earlier
        // reply.
        blackMarketList = new List<BlackMarketModel>();

        foreach (BlackMarketModel _data in model.itemList)
        {
            blackMarketList.Add(_data);
        }
        
        popupBlackMarket.InitBlackMarketList(blackMarketList);

        SingletonMonoBehaviour<UILobbyManager>.Instance.UpdateSaleEvent(saleEvent);
    }

    /// <summary>
    /// Handles only code 32001 (the feature is not open): it shows a one-button notice and returns
    /// true. For any other code it shows nothing and returns false.
    /// </summary>
    private bool OnError(GeneralErrorModel errorModel)
    {
        if (errorModel.ErrorCode == 32001) // 기능 비오픈 (미확정)
        {
            popupType = PopupType.NotExist;
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "PopupBlackMarket", 500, 300, Locale.Locale.Localize("UI.BlackMarket.NotExist"), 101);
            return true;
        }

        return false;
    }

    public void InitBlackMarketList(List<BlackMarketModel> _list)
    {
        // Refresh price, rounded down: a constant of 100 with a ratio of 0.7 gives 70.
        labelUpdateCashValue.text = Mathf.FloorToInt(SingletonMonoBehaviour<StaticDataManager>.Instance.constants.BlackMarketRefreshCash * discountRatio).ToString();

        for (int i = 0, count = bmList.Count; i < count; i++)
        {
            BlackMarketListContents _target = bmList[i];
            _target.gameObject.SetActive(true);

            _target.Index = i;
            // Slot i takes item i; a list shorter than bmList throws here.
            _target.OnSetData(_list[i]);
            _target.popupBlackMarket = this;
        }

        gridScrollView.Reposition();
    }

    /// <summary>
    /// Name and item are stored first because the overflow popup, the confirm popup and the later
    /// purchase reply all use them.
    /// </summary>
    public void OnShowRequestBuyingItem(BlackMarketModel _info, string _name)
    {
        buyItemName = _name;

        BuyingItem = _info;

        // 오버플로 체크
        if (StaticFunctions.Overflow(_info.itemId, _info.amount))
        {
            // If the item has no static data, the overflow warning is skipped and the purchase
            // goes on to the payment check.
            ItemData data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[_info.itemId];

            if (data != null)
            {
                popupType = PopupType.OverFlowItem;
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "PopupBlackMarket", 500, 300,
                    string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), data.Name.Localize()), 100);
                return;
            }
        }

        // 보유여부 확인
        float _paymentCnt = _info.paymentCnt;
        // paymentType 1 is checked against cash and 0 against gold; any other value passes this
        // check.
        if ((_paymentCnt > SingletonMonoBehaviour<AccountManager>.Instance.Cash && _info.paymentType == 1) ||
            (_paymentCnt > SingletonMonoBehaviour<PlayerManager>.Instance.gold && _info.paymentType == 0))
        {
            popupType = PopupType.NotEnoughExpense;

            builder.Length = 0;

            // 캐시
            if (_info.paymentType == 1)
                builder.Append(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"));
            // 골드
            else
                builder.Append(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"));

            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "PopupBlackMarket", 500, 300, builder.ToString(), 101);
            return;
        }

        RequestBuyingItem(_info, _name);
    }

    /// <summary>
    /// The message holds the item line, the price inside the NGUI color tags [990a0a]...[-], and a
    /// confirm prompt. Answering OK leads to the Shop/BlackMarketBuy request in SendPopupOk.
    /// </summary>
    private void RequestBuyingItem(BlackMarketModel _info, string _name)
    {
        popupType = PopupType.RequestBuyingItem;

        string _payment = _info.paymentType == 1 ? string.Format(Locale.Locale.Localize("UI.Common.CashValue"), Locale.Locale.GetFormattedNumber((long)_info.paymentCnt)) :
                                                    string.Format(Locale.Locale.Localize("UI.GambleBox.Item.GetGold"), Locale.Locale.GetFormattedNumber((long)_info.paymentCnt));

        builder.Length = 0;
        builder.Append(string.Format("[{0}]", string.Format(Locale.Locale.Localize("UI.BlackMarket.ListName"),_name, _info.amount)));
        builder.Append("\n[990a0a]");
        builder.Append(_payment);
        builder.Append("[-]\n");
        builder.Append(Locale.Locale.Localize("UI.Guild.Shop.Purchase.Message"));

        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "PopupBlackMarket", 500, 300, builder.ToString(), 101);
    }

    public void OnBlackMarketBuy(string res)
    {
        BlackMarketBuyModel _blackMarketBuyModel = JsonMapper.ToObject<BlackMarketBuyModel>(res);

        // A cash total that differs from the local one marks this as a cash purchase; it is
        // compared before the local value is overwritten. The result only chooses the analytics
        // event name.
        bool buyCash = !(SingletonMonoBehaviour<AccountManager>.Instance.Cash == _blackMarketBuyModel.cash);

        SingletonMonoBehaviour<AccountManager>.Instance.Cash = _blackMarketBuyModel.cash;
        SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount = _blackMarketBuyModel.avatarBodyCount;
        SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount = _blackMarketBuyModel.avatarWeaponCount;
        SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount = _blackMarketBuyModel.avatarWingCount;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold = (SecureInt)_blackMarketBuyModel.gold;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount = _blackMarketBuyModel.monsterWaveCount;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount = _blackMarketBuyModel.teamArenaCount;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina = _blackMarketBuyModel.stamina;

        // Puts a clone of the updated current character back into the account's character list,
        // matched by id, so the list is not left with the old gold and counts.
        for (int i = 0; i < SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Count; ++i)
        {
            if (SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList[i].id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)
            {
                SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList[i] = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.Clone();
                break;
            }
        }

        // Inventory updates and analytics run only when the reply actually lists items.
        if (_blackMarketBuyModel.buyItemList != null && _blackMarketBuyModel.buyItemList.Count > 0)
        {
            SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(_blackMarketBuyModel.buyItemList);
            SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, _blackMarketBuyModel.buyItemList, true);

            foreach (InventoryModel data in _blackMarketBuyModel.buyItemList)
            {
                if (data.gainCount > 0)
                {
                    string eventName = buyCash ? "ITEM-CASH-GET" : "ITEM-GOLD-GET";

                    builder.Length = 0;
                    // Analytics label is the item id, followed by "#" and the enhance level when
                    // it is above zero; for example, item 1234 at level 3 gives "1234#3".
                    builder.Append(data.itemId);
                    if (data.enhanceLevel > 0)
                    {
                        builder.Append("#");
                        builder.Append(data.enhanceLevel);
                    }

                    SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
                    SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview
					(
					  "Lobby/BlackMarket",
                      "Item-BlackMarket",
                      eventName,
                      builder.ToString(),
                      data.gainCount
                    );
                }
            }
        }

        ItemData _itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[BuyingItem.itemId];

        if (_itemData != null)
        {
            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(string.Format(Locale.Locale.Localize("UI.Guild.Shop.Purchase.Success"), 
                _itemData.Name.Localize(), BuyingItem.amount.ToString()));
            SingletonMonoBehaviour<UILobbyManager>.Instance.UpdateNewMarks();
        }

        StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());

        SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();

        // Clearing the cached entry makes the next ReqeustBlackMarketList go to the server, so the
        // list shown after a purchase comes from the server.
        SingletonMonoBehaviour<LobbyCacheManager>.Instance.ClearBlackMarketInfo(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name);

        ReqeustBlackMarketList();

        if (Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY)
        {
            SingletonMonoBehaviour<UILobbyManager>.Instance.ModeListController.UpdateModeList();
        }
    }

    /// <summary>
    /// Static entry point that looks up the open popup by name. It does nothing while the success
    /// banner is already visible, so a repeated call does not start a second banner.
    /// </summary>
    public static void UI_ResultBuySuccess()
    {
        if (GameObject.Find("PopupBlackMarket") == null)
            return;

        PopupBlackMarket popupBlackMarket = GameObject.Find("PopupBlackMarket").GetComponent<PopupBlackMarket>();

        if (popupBlackMarket.resultSuccess.activeSelf)
            return;

        SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();

        popupBlackMarket.OnShowResultSuccess();
    }

    /// <summary>
    /// The callback runs right away, while the banner coroutine is still running.
    /// </summary>
    public void OnShowResultSuccess()
    {
        StartCoroutine(ShowResultSuccess());
        
        if (resultSuccessCallback != null)
        {
            resultSuccessCallback();
        }
    }

    /// <summary>
    /// Shows the banner with buyItemName for 1.6 seconds, then hides it.
    /// </summary>
    public IEnumerator ShowResultSuccess()
    {
        resultSuccess.SetActive(true);

        builder.Length = 0;
        string locale = Locale.Locale.Localize("UI.Shop.BuyResultSuccess");
        string newStr = string.Format(locale, buyItemName);
        builder.Append(newStr);

        labelSuccess.text = builder.ToString();

        yield return new WaitForSeconds(1.6f);
        resultSuccess.SetActive(false);
    }

    /// <summary>
    /// Convert.ToUInt32 throws on text that is not a non-negative whole number. When cash is short,
    /// the NotEnoughCash popup is shown in place of the slot request.
    /// </summary>
    public void OnShowRequestOpenSlotPopup(string _cashValue)
    {
        if (Convert.ToUInt32(_cashValue) > SingletonMonoBehaviour<AccountManager>.Instance.Cash)
        {
            popupType = PopupType.NotEnoughCash;

            builder.Length = 0;
            builder.Append(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"));

            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "PopupBlackMarket", 500, 300, builder.ToString(), 101);

            return;
        }

        popupType = PopupType.RequestOpenSlot;

        string _value = string.Format(Locale.Locale.Localize("UI.Common.CashValue"), _cashValue.ToString());
        string _message = string.Format(Locale.Locale.Localize("UI.BlackMarket.RequestOpenSlot"), _value);

        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "PopupBlackMarket", 500, 300, _message, 101);
    }

    /// <summary>
    /// The cached list is updated in place with the new slot data rather than cleared, and the rows
    /// are locked or unlocked again with the new slot size.
    /// </summary>
    public void OnBlackMarketOpenSlot(string res)
    {
        BlackMarketOpenSlotModel _blackMarketOpenSlotModel = JsonMapper.ToObject<BlackMarketOpenSlotModel>(res);
        
        SingletonMonoBehaviour<LobbyCacheManager>.Instance.UpdateBlackMarketInfo(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name, _blackMarketOpenSlotModel);

        SingletonMonoBehaviour<AccountManager>.Instance.Cash = _blackMarketOpenSlotModel.cash;
        
        SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
        
        for (int i = 0, count = bmList.Count; i < count; i++)
        {
            bmList[i].OnSetLock(i, _blackMarketOpenSlotModel.slotSize);
        }
    }

    public void SetDiscountRatio(float discountRatio)
    {
        this.discountRatio = discountRatio;
    }
    public float GetDiscountRatio()
    {
        return discountRatio;
    }

    public void OnReset()
    {
        foreach (BlackMarketListContents _target in bmList)
        {
            _target.gameObject.SetActive(false);
        }
    }

    public void OnShowHelp()
    {
        PopupHelp.SetActive(true);
    }

    public void OnHideHelp()
    {
        PopupHelp.SetActive(false);
    }

    /// <summary>
    /// Destroying the object disables it, which runs OnDisable and takes the popup off the back key
    /// stack.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs the action for the stored popupType. NotEnoughCash and NotEnoughExpense open the cash
    /// or gold shop list; the request types call the server. popupType is set back to None
    /// afterward in every case.
    /// </summary>
    private void SendPopupOk()
    {
        switch (popupType)
        {
            case PopupType.NotEnoughCash:
                PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel",
                    UIShopManager.ShopListType.Cash, 100);
                break;
            case PopupType.NotEnoughExpense:
                if (BuyingItem.paymentType == 1)
                    PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel",
                        UIShopManager.ShopListType.Cash, 100);
                else
                    PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel",
                        UIShopManager.ShopListType.Gold, 100);
                break;
            case PopupType.RequestBuyingItem:
                SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/BlackMarketBuy",
                    MessageData.Data("ItemId", BuyingItem.blackMarketId),
                    OnBlackMarketBuy,
                    OnError);
                break;
            case PopupType.RequestOpenSlot:
                SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/BlackMarketOpenSlot",
                   MessageData.Data(),
                    OnBlackMarketOpenSlot,
                    OnError);
                break;
            case PopupType.OverFlowItem:
                break;
            // Stops the countdown and asks the server directly with ForceRefresh true, skipping
            // the cache. The reply goes through the string overload, so it is cached again.
            case PopupType.UpdateBlackMarketListWithCash:
                StopAllCoroutines();

                SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto(
                    "Shop/BlackMarketList",
                    MessageData.Data(
                        "ForceRefresh", true),
                        OnBlackMarketListInfo,
                        OnError);
                break;
        }

        popupType = PopupType.None;
    }

    private void SendPopupNo()
    {
        popupType = PopupType.None;
    }

    void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // The manager is only used when IsInit is true, so disabling during teardown does not
        // touch an uninitialized manager.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    public void BackKeyResponse()
    {
        Hide();
    }
}
