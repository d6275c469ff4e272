/*
 * Paged list of every meteor in the inventory, ordered by MeteorSortFunction. Refresh reloads the
 * list from InventoryManager, and the page overload then jumps to a given page. Selected notifies
 * the optional listener, then moves the highlight from the previously selected unique id to the
 * new one and clears the new mark on it. SetItem and ClearItem fill or empty each slot object and
 * set its new badge from UIMeteorManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UIControl;
using Lobby.Inventory;
using StaticData;

public class MeteorItemListController : UIListController2<SlotData>
{

    public delegate void SelectedEventDelegate(SlotData obj);
    private SelectedEventDelegate _selectEventListener;

    public SelectedEventDelegate selectEventListener
    {
        set { _selectEventListener = value; }
    }

    /// <summary>
    /// Unique id of the last selected meteor, used to remove its highlight; it starts at 0.
    /// </summary>
    private long selectedId;

    void Start()
    {
    }

    public void Refresh()
    {
        List<SlotData> list 
            = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(ItemData.InventoryTabType.METEOR_TAB);
        SetList(list, StaticFunctions.MeteorSortFunction);
    }

    public void Refresh(int page)
    {
        Refresh();
        SetPage(page);
    }

    public void RefreshCurrentPage()
    {
        Refresh(currentPage);
    }

    public override void Selected(SlotData data)
    {
        if (_selectEventListener != null)
        {
            _selectEventListener(data);
        }

        // Only the currently built slot objects are checked; the selected one skips the
        // unhighlight test through continue.
        foreach (GameObject item in objectList)
        {
            ItemSlot slot = item.GetComponent<ItemSlot>();
            if (slot.itemSlotInfo != null)
            {
                if (slot.itemSlotInfo.UniqueId == data.UniqueId)
                {
                    slot.IsSelected = true;
                    slot.SetNew(false);
                    continue;
                }
                else if (slot.itemSlotInfo.UniqueId == selectedId)
                {
                    slot.IsSelected = false;
                }
            }
        }

        selectedId = data.UniqueId;
    }

    protected override void SetItem(GameObject slotObject, SlotData data)
    {
        slotObject.GetComponent<ItemSlot>().SetItemSlotInfo(data);
        ItemSlot slot = slotObject.GetComponent<ItemSlot>();
        slot.SetNew(SingletonMonoBehaviour<UIMeteorManager>.Instance.IsNewMeteor(data.UniqueId));
    }

    protected override void ClearItem(GameObject slotObject, SlotData data)
    {
        slotObject.GetComponent<ItemSlot>().SetItemNull();
        ItemSlot slot = slotObject.GetComponent<ItemSlot>();
        slot.SetNew(false);
    }
}
