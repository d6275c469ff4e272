/*
 * Runs the trade shop popup. It is a single window created from a resource prefab that requests
 * the exchange list from the server, fills a list controller for the current tab and marks tabs
 * holding entries not yet seen. Clicking an entry stores it in selectedContent and opens the
 * confirm popup. ConfirmBuy then picks concrete inventory items for each material and sends the
 * exchange request. OnBuy applies the server result to account, character and inventory state,
 * adds system messages and analytics events, and refreshes the counters. The chosen tab index is
 * kept on DontDestroyOnLoadManager, so it persists while the window is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using System;

public class PopupTradeWindow : PopupWindow
{
    /// <summary>
    /// Member names must match the tab GameObject names exactly, because OnClickTab parses go.name
    /// into this enum.
    /// </summary>
    public enum TabType
    {
        Tab_0,
        Tab_1,
        Tab_2,
        Tab_3,
    }
    public List<UIToggle> tabs = new List<UIToggle>();
    public TradeItemListController tradeItemListController;
    public PopupTradeConfirmWindow popupConfirm;
    public UILabel kCoinCount;
    public List<GameObject> tabNewIcons = new List<GameObject>();
    public GameObject helpKCoin;
    TradeContent selectedContent;

    /// <summary>
    /// Cached window. GetTradePopup creates it once from "UI/Panel_Trade", parents it under the
    /// object named "Root Panel", and resets its position and scale so it sits at the parent's
    /// origin at unit size.
    /// </summary>
    private static PopupTradeWindow popupTradeWindow = null;
    public static bool IsInit()
    {
        return popupTradeWindow != null;
    }
    public static PopupTradeWindow GetTradePopup() {
        if (popupTradeWindow == null) {
            GameObject panel = Instantiate(Resources.Load("UI/Panel_Trade")) as GameObject;
            GameObject rootPanel = GameObject.Find("Root Panel");
            popupTradeWindow = panel.GetComponent<PopupTradeWindow>();
			popupTradeWindow.transform.parent = rootPanel.transform;
			popupTradeWindow.transform.localPosition = Vector3.zero;
			popupTradeWindow.transform.localScale = Vector3.one;
        }
        return popupTradeWindow;
    }

    void Start()
    {

    }

    /// <summary>
    /// Refreshes the ticket count each time the window becomes active.
    /// </summary>
    void OnEnable()
    {
        UpdateKCoinCount();
    }

    public void UpdateKCoinCount()
    {
        // The count is turned into a string and parsed back as a long to feed the number
        // formatter.
        kCoinCount.text = Locale.Locale.GetFormattedNumber(long.Parse(SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount("KCOIN").ToString()));

    }

    public void Show()
    {
        // The list request is sent before the base Show runs. OnProductList fills the content
        // later, when the reply arrives.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/ExchangeItemList", MessageData.Data(), OnProductList, OnError);
        base.Show();
    }

    void OnProductList(string data)
    {
        // On an empty reply nothing is updated, so the list and tabs keep their previous state.
        if (string.IsNullOrEmpty(data))
            return;
        ItemExchangeModelListModel content = LitJson.JsonMapper.ToObject<ItemExchangeModelListModel>(data);
        tradeItemListController.SetList(content.itemExchangeModelList, OnClickEvent, SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex);
        // Four tabs are fixed here, so tabs and tabNewIcons must each hold at least four entries.
        // Exactly one toggle ends up on: the one at the stored tab index.
        for (int  i = 0; i < 4; ++i) {
            
            if (i == SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex)
            {
                tabs[i].value = true;
            }
            else
            {
                tabs[i].value = false;
            }
        }
        
        // Icons are only switched on in this loop. For example, an entry with tabIndex 2 whose id
        // is not recorded under ItemExchangeTab + 2 in the new-list manager lights tab 2's icon.
        for (int i = 0; i < 4; ++i)
        {
            foreach (ItemExchangeModeModel model in content.itemExchangeModelList)
            {
                if (model.tabIndex == i && SingletonMonoBehaviour<UINewListManager>.Instance.Exist(UINewListManager.ItemExchangeTab + i, model.itemExchangeId.ToString()) == false)
                {
                    tabNewIcons[i].SetActive(true);
                }
            }
        }

        // The icon of the tab being viewed is switched off after the loop, even if that tab has
        // unseen entries.
        tabNewIcons[SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex].SetActive(false);

        tradeItemListController.UpdateTabNewList(content.itemExchangeModelList);
        tradeItemListController.UpdateNewList(content.itemExchangeModelList, SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex);
    }

    /// <summary>
    /// Returns true only for the missing-material code, after showing its own popup. Every other
    /// code, listed or not, returns false.
    /// </summary>
    bool OnError(GeneralErrorModel errorModel)
    { 
        int errorCode = errorModel.ErrorCode;
        switch(errorCode)
        {
            //20014	ItemExchangeDataNotFind	交換アイテムが見つかりません。
            case ServerString.ResponseCode.ItemExchangeDataNotFind:
                return false;
            //20015	ItemExchangeTimeout	交換期限が終了しました。
            case ServerString.ResponseCode.ItemExchangeTimeout:
                return false;
            //20020	LackOfSoulGem	ソウルジェムが足りません。
            case ServerString.ResponseCode.LackOfSoulGem:
                return false;
            //20021	LackOfStackSpace	アイテムを所持するにはインベントリの空きが足りません。
            case ServerString.ResponseCode.LackOfStackSpace:
                return false;
            //20022	LackOfInventorySpace	アイテムを所持するにはインベントリの空きが足りません。
            case ServerString.ResponseCode.LackOfInventorySpace:
                return false;
			//20029	ItemExchangeMaterialNotFind	素材を満たしていないため、交換失敗しました。
			case ServerString.ResponseCode.ItemExchangeMaterialNotFind:
				// A 500 by 300 one-button popup is shown under "Root Panel".
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Trade.UnableToBuyOwnedItem"));
				return true;
            //20024	ItemCategoryInvalid	アイテムのカテゴリが異なっています。
            case ServerString.ResponseCode.ItemCategoryInvalid:
                return false;
        }
        return false;
    }

    public void OnClickEvent(TradeContent content)
    {
        // ConfirmBuy and OnBuy both read selectedContent, so an entry must be clicked before a
        // purchase can be confirmed.
        selectedContent = content;
        popupConfirm.Set(content);
    }
    public void OnClickTab(GameObject go)
    {
        // Enum.Parse throws if the clicked object's name is not one of the TabType names.
        TabType type = (TabType)Enum.Parse(typeof(TabType), go.name);
        switch (type)
        {
            case TabType.Tab_0:
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex = 0;
                break;
            case TabType.Tab_1:
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex = 1;
                break;
            case TabType.Tab_2:
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex = 2;
                break;
            case TabType.Tab_3:
                SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex = 3;
                break;
        }
        tabNewIcons[SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.TradeShopTabIndex].SetActive(false);
        // Show requests the full list again, and OnProductList then sets the toggles and lists for
        // the new index.
        Show();
    }
    /// <summary>
    /// Builds MaterialIdList with one entry per material, in materialList order. The entry is -1
    /// for non-equipment or when no matching copy exists; otherwise it is the UniqueId of the
    /// lowest-itemPower matching copy not already picked. It returns without sending anything if a
    /// material's static data is null or every matching copy is already taken. Example: two
    /// materials naming the same sword with one matching copy; the first gets that copy's id, the
    /// second finds none unused, and the purchase stops.
    /// </summary>
    public void ConfirmBuy()
    {
        if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
            SingletonMonoBehaviour<UILobbyManager>.Instance.OnPressButtonEvent();
            
        // The confirm popup is hidden before the list is built, so it closes even when the
        // purchase stops early.
        popupConfirm.Hide();
        List<long> idList = new List<long>();
        foreach (ItemExchangeMeterialModel model in selectedContent.productInfo.materialList)
        {
            var item = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[model.itemId];
            if (item == null)
                return;
            if (!StaticFunctions.IsEquipment(item))
            {
                idList.Add(-1);
            }
            else
            {
                List<Lobby.Inventory.SlotData> youngerEquipmentList;
                // These are the same filters the confirm popup used to count owned copies, so the
                // items picked match what the player was shown.
                if (item.EquipInfo != null && StaticData.ItemData.IsMeteorCategory(item.EquipInfo.Category))
                {
                    youngerEquipmentList = SingletonMonoBehaviour<InventoryManager>.Instance.GetItems(item.InventoryTab,
                                                                                                           (obj) => 
                                                                                                          (obj.itemData.Id == item.Id 
                                                                                                           && obj.IsEquipped == false 
                                                                                                           && obj.isLock == false
                                                                                                           && obj.enhanceLevel == model.enhanceLevel
                                                                                                           && obj.level == 0));
                }
                else
                {
                    youngerEquipmentList = SingletonMonoBehaviour<InventoryManager>.Instance.GetItems(item.InventoryTab,
                                                                                                           (obj => 
                                                                                                          (obj.itemData.Id == item.Id 
                                                                                                           && obj.IsEquipped == false 
                                                                                                           && obj.enhanceLevel == model.enhanceLevel)));
                }

                if (youngerEquipmentList.Count > 0)
                {
                    // Ascending itemPower, so the weakest matching copy is spent first.
                    youngerEquipmentList.Sort((a, b) => { return a.itemPower.CompareTo(b.itemPower); });
                    bool copyChosen = false;
                    foreach (Lobby.Inventory.SlotData each in youngerEquipmentList)
                    {
                        // The Contains check stops one copy from being sent twice when the
                        // material list names the same item more than once.
                        if (idList.Contains((each.UniqueId)) == false)
                        {
                            idList.Add(each.UniqueId);
                            copyChosen = true;
                            break;
                        }
                    }

                    if (copyChosen == false)
                    {
                        return;
                    }
                }
                else
                {
                    idList.Add(-1);
                }
            }
        }

        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Shop/ExchangeItemGet", 
            MessageData.Data("ItemExchangeId", selectedContent.productInfo.itemExchangeId,
            "MaterialIdList", idList), OnBuy, OnError);
    }

    /// <summary>
    /// Overwrites local cash, avatar counts, gold, wave and arena counts and stamina with the
    /// values the server returned.
    /// </summary>
    void OnBuy(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;
        ItemExchangeResultModel content = LitJson.JsonMapper.ToObject<ItemExchangeResultModel>(data);
        SingletonMonoBehaviour<AccountManager>.Instance.Cash = content.cash;
        SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount = content.avatarBodyCount;
        SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount = content.avatarWeaponCount;        
        SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount = content.avatarWingCount;
        
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold = content.gold;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount = content.monsterWaveCount;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount = content.teamArenaCount;
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina = content.stamina;

        // The character list entry whose id matches the current character is replaced with
        // currentCharacterInfo.Clone(), so the list shows the updated values. Only the first match
        // is replaced.
        for (int i = 0; i < SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Count; ++i)
        {
            if (SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList[i].id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id)
            {
                SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList[i] = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.Clone();
                break;
            }
        }
        
        // update inventory
        if (content.buyItemList != null && content.buyItemList.Count > 0)
        {
            // Both inventory updates run only when the server returned bought items.
            SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(content.buyItemList);
            SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(StaticData.ItemData.InventoryTabType.STAGE_BUFF_TAB, content.buyItemList, true);
            // The shop result view is fed only if the shop UI manager exists, with one Product
            // built from each returned item.
            if (SingletonMonoBehaviour<UIShopManager>.IsInit)
            {
                List<Lobby.Shop.UIStruct.Product> productList = new List<Lobby.Shop.UIStruct.Product>();
                foreach (InventoryModel model in content.buyItemList)
                {
                    Lobby.Inventory.SlotData item = new Lobby.Inventory.SlotData(model);
                    Lobby.Shop.UIStruct.Product product = new Lobby.Shop.UIStruct.Product(item);
                    productList.Add(product);
                }
                SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.Succeess, productList);
            }
        }


        
        if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
        {
            SingletonMonoBehaviour<UILobbyManager>.Instance.UI_UpdateModeList();
            SingletonMonoBehaviour<UILobbyManager>.Instance.UpdateNewMarks();
        }

        // add log message
        var itemInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[selectedContent.productInfo.itemId];
        if (itemInfo != null)
        {
            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(
                    string.Format(Locale.Locale.Localize("UI.Guild.Shop.Purchase.Success"), itemInfo.Name.Localize(), selectedContent.productInfo.amount));

        }
        // An extra acquired-item message is added only when the product has a drop rule and the
        // server returned a result item id; its count comes from the server.
        if (!string.IsNullOrEmpty(selectedContent.productInfo.dropRuleId) && content.resultItem != null && !string.IsNullOrEmpty(content.resultItem.itemId))
        {
            var resultItemInfo = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[content.resultItem.itemId];
            SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(
                    string.Format(Locale.Locale.Localize("UI.UISystemMessage.AcquiredItem"), resultItemInfo.Name.Localize(), content.resultItem.count));
        }


        // ga
        foreach (ItemExchangeMeterialModel model in selectedContent.productInfo.materialList)
        {
            SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
            SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/Lobby", "Item-ChangeStore", "ITEM-USE", model.itemId, model.amount);
        }
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/Lobby", "Item-ChangeStore", "ITEM-GET", selectedContent.productInfo.itemId, selectedContent.productInfo.amount);

        if (SingletonMonoBehaviour<ShortCutController>.IsInit)
        {
            SingletonMonoBehaviour<ShortCutController>.Instance.OnTradeItem(content);
        }

        // The messages queued above are shown by a coroutine running on this window.
        StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
        
        // Refreshes remaining counts, the ticket count and the pet essence display after the
        // exchange.
        tradeItemListController.UpdateCount();
        UpdateKCoinCount();
        UpdateEssences();
    }

    public void UpdateEssences()
    {
        // Skipped when the pet UI manager is not initialized.
        if (SingletonMonoBehaviour<UIPetManager>.IsInit)
            SingletonMonoBehaviour<UIPetManager>.Instance.UpdateEssenceAndLapis();
    }
    public void OnShowKCoinInfo()
    {
        helpKCoin.SetActive(true);
    }
    public void OnCloseKCoinInfo()
    {
        helpKCoin.SetActive(false);
    }
}
