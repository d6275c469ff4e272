/*
 * Rebuilds a stage's reward list from slot data. It destroys the slots it made last time, creates
 * one per item under the UITable, lays them out and resets the parent scroll view.
 */
using System.Collections.Generic;
using Lobby.Inventory;
using UnityEngine;

[RequireComponent(typeof(UITable))]
public class StageRewardItemListController : MonoBehaviour
{
	public GameObject RewardItemSlot;

	private int firstClearCount;

	private List<GameObject> rewardItemSlotList = new List<GameObject>();

	private UITable table;

	private void Start()
	{
	}

	public void OnSetListData(int _firstClearCount, List<SlotData> _list)
	{
		firstClearCount = _firstClearCount;
		OnSetListDataInternal(_list);
	}

	private void OnSetListDataInternal(List<SlotData> _list)
	{
		table = GetComponent<UITable>();
		if (table == null)
		{
			throw new MissingComponentException("UITable Not Found");
		}
		// DestroyImmediate removes the old slots at once, so the table does not lay them out next
		// to the new ones.
		foreach (GameObject rewardItemSlot in rewardItemSlotList)
		{
			Object.DestroyImmediate(rewardItemSlot);
		}
		rewardItemSlotList.Clear();
		for (int i = 0; i < _list.Count; i++)
		{
			GameObject slot = Object.Instantiate(RewardItemSlot);
			slot.transform.parent = base.transform;
			slot.transform.localScale = Vector3.one;
			// The first firstClearCount items get the badge; for example 2 with five items marks
			// items 0 and 1.
			slot.GetComponent<StageRewardItemContents>().OnSetData(firstClearCount > i, _list[i]);
			rewardItemSlotList.Add(slot);
		}
		table.Reposition();
		// The table's parent must carry a UIScrollView.
		table.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}
}
