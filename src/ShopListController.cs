/*
 * Builds and manages the grid of ShopListContents rows inside a scroll view. OnSetPotionListData
 * instantiates one row per product, keeps the row objects in shopList and records the products in
 * allList, adding equipped or owned ones to ownedList. OnSetOwenedListData later rebuilds the rows
 * from one of those two lists without new data. The OnChangeShopListData overloads keep rows,
 * ownedList and allList in step after a purchase or equip, and OnSelecShopList highlights the
 * matching row and clears the others. The parent transform must carry a UIScrollView and a
 * UIPanel.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.Shop;
using StaticData;
using Lobby.Inventory;
using UIStruct = Lobby.Shop.UIStruct;

/// <summary>
/// Unity adds a UIGrid when this component is added, though both setup methods still check for it.
/// </summary>
[RequireComponent(typeof(UIGrid))]
/// <summary>
/// Shop list controller.
/// </summary>
public class ShopListController : MonoBehaviour
{
    #region delegates

    #endregion

    #region constants

	#endregion

	#region public_members

    // Shop ListButton Prefab
    public GameObject ShopButton = null;
    #endregion

    #region private_members

    UIGrid grid = null;                                     // ShopList의 UIGrid

    ShopListContents selectedShopListContents = null;       // 선택된 상점 리스트

    /// <summary>
    /// Row GameObjects in display order; for rows built by OnSetPotionListData, each Index is the
    /// row's position in this list.
    /// </summary>
    List<GameObject> shopList = new List<GameObject>();     // ShopList 원본 데이터

    /// <summary>
    /// Products that are Equipped or Owned, filled on load and appended to after purchases; used
    /// when the owned filter is on.
    /// </summary>
    BetterList<UIStruct.Product> ownedList = new BetterList<UIStruct.Product>(); // Owned List 원본 데이터

    /// <summary>
    /// Every product loaded since the last non-append load; the source for the unfiltered rebuild.
    /// </summary>
    BetterList<UIStruct.Product> allList = new BetterList<UIStruct.Product>();

    bool isOwned;
    #endregion

    #region properties
	
	#endregion

    #region constructors

    #endregion
    
    #region mono_behaviours

    #endregion

    #region privates

    /// <summary>
    /// Shop list 갱신
    /// </summary>
    /// <param name="_shopDataList">Data.</param>
    public void OnSetPotionListData(BetterList<UIStruct.Product> _shopDataList, bool append = false)
    {
        // A fresh load destroys the existing rows and drops all three lists. An append keeps them
        // and adds new rows after the existing ones.
        if (!append)
        {
            OnResetGrid();
            shopList = new List<GameObject>();
            ownedList = new BetterList<UIStruct.Product>();
            allList = new BetterList<UIStruct.Product>();
        }

        grid = GetComponent<UIGrid>();

        if (grid == null)
        {
            throw new MissingComponentException("UIGrid Not Found");
        }


        // Character power is computed once and passed to every row for its comparison.
        StaticData.ClassData.Status status = PlayerManager.Instance.PlayerStatus;
        float currentPower = PlayerManager.Instance.CalculateCurrentCharacterPower(status);

        for (int i = 0; i < _shopDataList.size; i++)
        {
            GameObject list = Instantiate(ShopButton) as GameObject;
            list.transform.parent = transform;
            list.transform.localScale = Vector3.one;
            // Index is the position within the whole list, so it stays unique across appends.
            list.GetComponent<ShopListContents>().Index = shopList.Count;
            list.GetComponent<ShopListContents>().OnSetData(_shopDataList[i], currentPower);

            shopList.Add(list);

            // Equipped and Owned products also go to ownedList. Each Equipped one is selected
            // right away, so when several are equipped the last one stays selected.
            if (_shopDataList[i].avataState == UIStruct.AvataStateType.Equipped || _shopDataList[i].avataState == UIStruct.AvataStateType.Owned)
            {
                ownedList.Add(_shopDataList[i]);
            }

            if (_shopDataList[i].avataState == UIStruct.AvataStateType.Equipped)
                OnSelecShopList(list.GetComponent<ShopListContents>().Index);

            // 상점 아이템 리스트 갱신
            allList.Add(_shopDataList[i]);
        }

        // 상점 아이템 리스트 갱신
        foreach (UIStruct.Product product in _shopDataList)
        {
            // Each product's ItemId is merged, without duplicates, into the account-level
            // ShopProductList preference, which is read and written back once per product.
            List<string> idList = PlayerPrefsManager.Instance.GetAccount<List<string>>("ShopProductList");
            if (idList.IsNullOrEmpty())
            {
                idList = new List<string>();
            }
            if (!idList.Contains(product.ItemId))
            {
                idList.Add(product.ItemId);
            }
            PlayerPrefsManager.Instance.SetAccount<List<string>>("ShopProductList", idList);
        }

        grid.Reposition();

        // 스크롤뷰 리사이징

        transform.parent.GetComponent<UIScrollView>().ResetPosition();
        // After the scroll view and clip offset are reset, the panel is moved by category: BODY,
        // WEAPON and ACCESSORY sit at y 174, 0 and -174, and any other category sits at x 20.
        transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(0, 1);

        if (UIShopManager.Instance.requestShopListType == StaticData.Shop.CategoryType.BODY)
            transform.parent.localPosition = new Vector3(0, 174, 0);
        else if (UIShopManager.Instance.requestShopListType == StaticData.Shop.CategoryType.WEAPON)
            transform.parent.localPosition = new Vector3(0, 0, 0);
        else if (UIShopManager.Instance.requestShopListType == StaticData.Shop.CategoryType.ACCESSORY)
            transform.parent.localPosition = new Vector3(0, -174, 0);
        else
            transform.parent.localPosition = new Vector3(20, 0, 0);
    }

    /// <summary>
    /// Rebuilds the rows from ownedList when _isOwned is true and from allList otherwise, without
    /// changing either list. Index is the position in the chosen list, and the panel moves to x 0
    /// while keeping its current y.
    /// </summary>
    public void OnSetOwenedListData(bool _isOwned)
    {
        isOwned = _isOwned;
        OnResetGrid();
        shopList = new List<GameObject>();

        grid = GetComponent<UIGrid>();

        if (grid == null)
        {
            throw new MissingComponentException("UIGrid Not Found");
        }

        StaticData.ClassData.Status status = PlayerManager.Instance.PlayerStatus;
        float currentPower = PlayerManager.Instance.CalculateCurrentCharacterPower(status);

        int count = isOwned == true ? ownedList.size : allList.size;
        for (int i = 0; i < count; i++)
        {
            GameObject list = Instantiate(ShopButton) as GameObject;
            list.transform.parent = transform;
            list.transform.localScale = Vector3.one;
            list.GetComponent<ShopListContents>().Index = i;
            list.GetComponent<ShopListContents>().OnSetData(isOwned == true ? ownedList[i] : allList[i], currentPower);
            shopList.Add(list);
        }

        grid.Reposition();

        // 스크롤뷰 리사이징
        transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(0, 1);
        transform.parent.GetComponent<UIScrollView>().ResetPosition();
        transform.parent.localPosition = new Vector3(0, transform.parent.localPosition.y, 0);
    }

    /// <summary>
    /// Searches the live child components, which skips inactive rows by default. The row whose
    /// Index matches is selected, all others are cleared, and if nothing matches every row ends up
    /// unselected.
    /// </summary>
    public void OnSelecShopList(int _index)
    {
        ShopListContents[] itemList = gameObject.GetComponentsInChildren<ShopListContents>();
        
        
        foreach (ShopListContents item in itemList)
        {
            if (item.Index == _index)
            {
                item.IsSelected = true;
            }
            else
            {
                item.IsSelected = false;
            }
        }
    }

    /// <summary>
    /// Selects by ItemId instead, so every row that shares the id becomes selected.
    /// </summary>
    public void OnSelecShopList(string _itemId)
    {
        ShopListContents[] itemList = gameObject.GetComponentsInChildren<ShopListContents>();


        foreach (ShopListContents item in itemList)
        {
            if (item.info.ItemId == _itemId)
            {
                item.IsSelected = true;
            }
            else
            {
                item.IsSelected = false;
            }
        }
    }

    /// <summary>
    /// 구매 아이템 리스트 갱신
    /// </summary>
    /// <param name="_pdata"></param>
    public void OnChangeShopListData(UIStruct.Product _pdata, UIStruct.AvataStateType _state)
    {
        // After a purchase, the first row with the same ItemId gets the new state. _pdata takes
        // that row's product id and state and is appended to ownedList. The matching allList entry
        // then copies UniqueId and the state, but takes the product id only if a row was found.
        string productId = string.Empty;

        foreach (GameObject item in shopList)
        {
            if (item.GetComponent<ShopListContents>().info.ItemId == _pdata.ItemId)
            {
                item.GetComponent<ShopListContents>().OnChangeState(_state);
                _pdata.avataState = _state;
                _pdata.ProductId = item.GetComponent<ShopListContents>().ShopListProductId;

                productId = item.GetComponent<ShopListContents>().ShopListProductId;
                ownedList.Add(_pdata);

                break;
            }
        }

        foreach (UIStruct.Product item in allList)
        {
            if (item.ItemId == _pdata.ItemId)
            {
                item.UniqueId = _pdata.UniqueId;
                item.avataState = _state;
                if (productId != string.Empty)
                {
                    item.ProductId = productId;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Handles a change for one owned item. The row with this UniqueId gets the new state in
    /// ownedList, allList and on screen. When the new state is Equipped, any other row still
    /// Equipped is shown as Owned and updated in ownedList only.
    /// </summary>
    public void OnChangeShopListData(long _uid, UIStruct.AvataStateType _state)
    {
        foreach (GameObject item in shopList)
        {
            ShopListContents isc = item.GetComponent<ShopListContents>();
            if (isc.info.UniqueId == _uid)
            {
                foreach (UIStruct.Product product in ownedList)
                {
                    if (product.ItemId == isc.info.ItemId)
                    {
                        product.avataState = _state;
                        break;
                    }
                }

                foreach (UIStruct.Product product in allList)
                {
                    if (product.ItemId == isc.info.ItemId)
                    {
                        product.avataState = _state;
                        break;
                    }
                }

                isc.OnChangeState(_state);

                // power stays 0 unless the item is being equipped, so every row then compares its
                // own itemPower against zero; itemPower 40, for example, shows an up arrow.
                int power = 0;
                if (_state == UIStruct.AvataStateType.Equipped)
                {
                    StaticData.ItemData itemData = StaticDataManager.Instance.itemInfo[isc.info.ItemId];
                    SlotData slot = new SlotData();
                    slot.itemData = itemData;
                    slot.StackCount = isc.info.Count;
                    slot.enhanceLevel = isc.info.enhanceLevel;
                    slot.UpdatePower();

                    power = slot.itemPower;
                }

                foreach (GameObject reset in shopList)
                {
                    reset.GetComponent<ShopListContents>().UpdatePower(power);
                }
                // The manager's selected avatar data is cleared after the matched row is handled.
                UIShopManager.Instance.selectedAvatarData = null;
            }
            else if (_state == UIStruct.AvataStateType.Equipped &&
                item.GetComponent<ShopListContents>().info.avataState == UIStruct.AvataStateType.Equipped)
            {
                item.GetComponent<ShopListContents>().OnChangeState(UIStruct.AvataStateType.Owned);

                foreach (UIStruct.Product product in ownedList)
                {
                    if (product.ItemId == item.GetComponent<ShopListContents>().info.ItemId)
                    {
                        product.avataState = UIStruct.AvataStateType.Owned;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when the first row with this ItemId is still OnSale; returns false when no
    /// row matches.
    /// </summary>
    public bool OnCheckBuyingAvaterItem(string _itemId)
    {
        bool result = false;
        ShopListContents[] items = gameObject.GetComponentsInChildren<ShopListContents>();

        foreach (GameObject item in shopList)
        {
            if (item.GetComponent<ShopListContents>().info.ItemId == _itemId)
            {
                result = item.GetComponent<ShopListContents>().info.avataState == UIStruct.AvataStateType.OnSale;
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// 리스트 그리드 리셋
    /// </summary>
    private void OnResetGrid()
    {
        // DestroyImmediate removes the rows at once, so the GetComponentsInChildren and Reposition
        // calls that follow do not see them, as they would with a deferred Destroy.
        ShopListContents[] items = gameObject.GetComponentsInChildren<ShopListContents>();

        foreach (ShopListContents item in items)
        {
            DestroyImmediate(item.gameObject);
        }
    }

    #endregion
}
