/*
 * Pages inventory slots. InitItemList stores the slot list and page counts before setPageContents
 * runs, and the overridden setItemSlotList binds each slot and then refreshes the compare-power
 * and new-item icons through UIInventoryManager. The left and right buttons forward page changes
 * to an IChangePage component found on IChangePageContainer.
 */
using UnityEngine;
using Lobby.Inventory;

public class InvenPageListController : PageListController
{
	public void InitItemList(System.Collections.Generic.List<SlotData> list, int currentPage, int totalPage, int totalItemCount)
	{
		if(null != IChangePageContainer)
		{
			// The target is resolved on every init, so a changed container takes effect on the
			// next call.
			onChangePageTarget = IChangePageContainer.GetComponent(typeof(IChangePage)) as IChangePage;
		}

		initItemSlotList(list);
		this.currentPage = currentPage;
		this.totalPage = totalPage;
		this.totalItemCount = totalItemCount;
		setPageContents();
	}


	protected override void setItemSlotList()
	{
		for (int i = 0; i < itemList.Count; i++)
		{
			// Slots beyond the data count are cleared. Filled slots are marked equipped when their
			// data is not enabled.
			if (i >= slotDataList.Count)
			{
				itemList[i].GetComponent<ItemSlot>().SetItemNull();
				continue;
			}
			itemList[i].GetComponent<ItemSlot>().SetItemSlotInfo(slotDataList[i]);
			itemList[i].GetComponent<ItemSlot>().SetIsEquip(!slotDataList[i].IsEnable);
		}
		
		SingletonMonoBehaviour<UIInventoryManager>.Instance.OnSetItemComparePower ();
		SingletonMonoBehaviour<UIInventoryManager>.Instance.OnSetNewItemIcon ();
	}

	public void InitPage()
	{
		buttonLeft.gameObject.SetActive(false);
		buttonRight.gameObject.SetActive(false);
		if(null != labelPage)
		{
			labelPage.text = string.Empty;
		}
	}
	public override void ChangePageLeft()
	{
		// A page turn only happens inside 1..totalPage. The click sound plays whenever a turn is
		// allowed, even with no target set.
		if(currentPage > 1)
		{
			if(null != onChangePageTarget)
			{
				onChangePageTarget.ChangePageLeft();
			}
			
			playClickSound();
		}
	}
	
	public override void ChangePageRight()
	{
		if(currentPage < totalPage)
		{
			if(null != onChangePageTarget)
			{
				onChangePageTarget.ChangePageRight();
			}

			playClickSound();
		}
	}
}
