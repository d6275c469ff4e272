/*
 * Fills a grid with one TradeContent row per offer on the selected tab and keeps the rows keyed by
 * exchange id. It also refreshes all row counts together and records offer ids in the new-list
 * manager, both per tab and per tab group.
 */
using System.Collections.Generic;
using UnityEngine;

using StaticData;
using KritikaMobile.Network.Model;

[RequireComponent(typeof(UIGrid))]
public class TradeItemListController : MonoBehaviour
{
    public TradeContent Content;

    UIGrid                                  grid;


    /// <summary>
    /// Rows created by SetList, keyed by itemExchangeId; cleared and destroyed on the next SetList.
    /// </summary>
    Dictionary<long, TradeContent>          contents = new Dictionary<long, TradeContent>();

    /// <summary>
    /// Offers are skipped when their item is missing from static data or they belong to another
    /// tab. Duplicate exchange ids make Dictionary.Add throw.
    /// </summary>
    public void SetList(List<ItemExchangeModeModel> productList, TradeContent.OnClickEvent onClick, int tabIndex)
    {
        // Old rows are removed before the grid is fetched and refilled, so a second call never
        // mixes lists.
        OnResetGrid();
        grid = GetComponent<UIGrid>();
        if (grid == null)
            throw new MissingComponentException("UIGrid Not Found");


        foreach (var p in productList)
        {
            var item = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[p.itemId];
            if (item == null)
                continue;
            if (p.tabIndex != tabIndex)
                continue;
            var go = (GameObject)Instantiate(Content.gameObject);
            
            go.transform.parent = this.transform;
            go.transform.localScale = Vector3.one;
            var comp = go.GetComponent<TradeContent>();

            comp.SetData(p, onClick);

            contents.Add(p.itemExchangeId, comp);
        }
        this.grid.Reposition();
        // mini_scroll는 맨 처음 한번만 Drag를 인식함. 따라서 다시 세팅을 해줌.
        this.gameObject.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Both the general key and this tab's key are cleared, and then this tab's ids are registered.
    /// TradeContent.SetData reads that same tab key when deciding whether to show its "new" icon.
    /// </summary>
    public void UpdateNewList(List<ItemExchangeModeModel> productList, int tabIndex)
    {
        var newList = new List<ItemExchangeModeModel>();
        foreach (var p in productList)
        {
            if (p.tabIndex != tabIndex)
                continue;
            newList.Add(p);
        }

        SingletonMonoBehaviour<UINewListManager>.Instance.ClearNewList(UINewListManager.ItemExchange);
        // 각 Tab에 대한 데이터도 구별
        SingletonMonoBehaviour<UINewListManager>.Instance.ClearNewList(UINewListManager.ItemExchange + tabIndex);
        SingletonMonoBehaviour<UINewListManager>.Instance.AddItem(UINewListManager.ItemExchange + tabIndex, newList,
            new UINewListManager.GetValueFunc<ItemExchangeModeModel>(m => m.itemExchangeId.ToString()));
    }

    /// <summary>
    /// Groups offers by tabIndex and replaces each tab's entry under the tab-group key. Tabs with
    /// no offers in the list are left untouched.
    /// </summary>
    public void UpdateTabNewList(List<ItemExchangeModeModel> productList)
    {
        var tabIndexList = new Dictionary<int, List<ItemExchangeModeModel>>();
        foreach (var p in productList)
        {
            if (tabIndexList.ContainsKey(p.tabIndex) == false)
                tabIndexList[p.tabIndex] = new List<ItemExchangeModeModel>();

            tabIndexList[p.tabIndex].Add(p);
        }

        foreach (var key in tabIndexList.Keys)
        {
            SingletonMonoBehaviour<UINewListManager>.Instance.ClearNewList(UINewListManager.ItemExchangeTab + key);
            SingletonMonoBehaviour<UINewListManager>.Instance.AddItem(UINewListManager.ItemExchangeTab + key, tabIndexList[key],
                new UINewListManager.GetValueFunc<ItemExchangeModeModel>(m => m.itemExchangeId.ToString()));
        }
    }

    public void ItemClicked(TradeContent content)
    {
    }

    /// <summary>
    /// DestroyImmediate removes old rows at once rather than at frame end, so they are gone before
    /// the grid repositions in the same SetList call.
    /// </summary>
    void OnResetGrid()
    {
        foreach (var pair in contents)
            DestroyImmediate(pair.Value.gameObject);
        contents.Clear();
    }

    /// <summary>
    /// Each row re-evaluates its owned counts and purchase availability.
    /// </summary>
    public void UpdateCount()
    {
        foreach (var pair in contents)
        {
            pair.Value.UpdateCount();
        }
    }
}
