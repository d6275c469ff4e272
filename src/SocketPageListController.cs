/*
 * Runs the paged item list on the socket screen, with a filter for which items are listed.
 * InitItemList stores the page state and the filter label, then renders the page. Page turns and
 * filter changes do not change the list here: they are sent to the IChangePage target or to
 * UISocketManager, which supplies a new list. OnSetSelectItem marks which visible slot matches a
 * given unique id.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.Inventory;

public class SocketPageListController : PageListController
{
    public FilterType currentFilterType = FilterType.All;
    public GameObject filterOption;
    public UILabel labelChangeFilter;

    public void InitItemList(List<SlotData> list, int currentPage, int totalPage, int totalItemCount)
    {
        if (IChangePageContainer != null)
        {
            // The page-change handler is looked up again on every init; with no container, page
            // buttons only play a sound.
            onChangePageTarget = IChangePageContainer.GetComponent(typeof(IChangePage)) as IChangePage;
        }

        initItemSlotList(list);
        this.currentPage = currentPage;
        this.totalPage = totalPage;
        this.totalItemCount = totalItemCount;
        labelChangeFilter.text = Locale.Locale.Localize("UI.Socket.Filter." + currentFilterType);

        setPageContents();
    }

    protected override void setItemSlotList()
    {
        // Slots beyond the data count are cleared, and every selection marker is reset on each
        // redraw.
        for (int i = 0; i < itemList.Count; i++)
        {
            if (i >= slotDataList.Count)
            {
                itemList[i].GetComponent<ItemSlot>().SetItemNull();
            }
            else
            {
                itemList[i].GetComponent<ItemSlot>().SetItemSlotInfo(slotDataList[i]);
            }

            itemList[i].transform.Find("Icon_Selected").gameObject.SetActive(false);
        }

        // New-socket icons are refreshed only when the active scene is the socket scene.
        if (Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_SOCKET)
        {
            SingletonMonoBehaviour<UISocketManager>.Instance.OnSetNewSocketIcon();
        }
    }

    public override void ChangePageLeft()
    {
        // Pages count from 1, so nothing happens on the first page; likewise the right button does
        // nothing when currentPage reaches totalPage.
        if (currentPage > 1)
        {
            if (onChangePageTarget != null)
            {
                onChangePageTarget.ChangePageLeft();
            }

            playClickSound();
        }
    }

    public override void ChangePageRight()
    {
        if (currentPage < totalPage)
        {
            if (onChangePageTarget != null)
            {
                onChangePageTarget.ChangePageRight();
            }

            playClickSound();
        }
    }

    public void ShowChangeFilterPopup()
    {
        filterOption.SetActive(true);
    }

    public void CloseFilterOption()
    {
        filterOption.SetActive(false);
    }

    public void ChangeFilter(GameObject go)
    {
        filterOption.SetActive(false);
        labelChangeFilter.text = Locale.Locale.Localize("UI.Socket.Filter." + go.name);
        // The button's name must be a FilterType name, or Enum.Parse throws before the manager is
        // updated.
        currentFilterType = (FilterType)System.Enum.Parse(typeof(FilterType), go.name);
        SingletonMonoBehaviour<UISocketManager>.Instance.itemFilterType = currentFilterType;
        // Asks for a fresh list under the new filter; the list returns later through InitItemList.
        SingletonMonoBehaviour<UISocketManager>.Instance.UI_RequestItemList();
        CloseFilterOption();
    }

    public void OnSetSelectItem(long uniqueId)
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            ItemSlot itemSlotInfo = itemList[i].GetComponent<ItemSlot>();
            if (itemSlotInfo.itemSlotInfo == null)
            {
                // Stops at the first empty slot, so slots after it keep their previous selection
                // state.
                return;
            }

            if (itemSlotInfo.itemSlotInfo.UniqueId == uniqueId)
            {
                itemSlotInfo.IsSelected = true;
            }
            else
            {
                itemSlotInfo.IsSelected = false;
            }
        }
    }
    
    public enum FilterType
    {
        All,
        Normal,
        Legendary
    }
}
