/*
 * Fills the striker list through a recycling scroll view and keeps at most one row selected.
 * OnSetListData passes the list size and a fill callback, and the scroll view calls it for each
 * visible row. When a row is selected, OnSelectStrickerListContents records that striker in
 * UISelectStageModeManager and clears the highlight on the other rows.
 */
using System.Collections.Generic;
using Hall.Friend.UIStruct;
using UnityEngine;

public class StrickerListContoller : MonoBehaviour
{
	public GameObject StrickerButton;

	private List<Hall.Friend.UIStruct.Striker> strikerList;

	private void Start()
	{
	}

	public void OnSetListData(List<Hall.Friend.UIStruct.Striker> _list)
	{
		strikerList = _list;
		UIScrollViewExternal component = base.gameObject.GetComponent<UIScrollViewExternal>();
		if (component != null)
		{
			component.Init(strikerList.Count, delegate(UIListItem item, int index)
			{
				// Guards against the scroll view asking for a row past the end of the list.
				if (strikerList.Count > index)
				{
					item.Target.GetComponent<StrickerListContents>().OnSetData(strikerList[index], index);
				}
			}, StrickerButton);
			component.ResetPosition();
		}
	}

	public void OnSelectStrickerListContents(int _index)
	{
		// Only rows that currently exist as children are checked, and they are matched by their
		// Index.
		StrickerListContents[] componentsInChildren = base.gameObject.GetComponentsInChildren<StrickerListContents>();
		foreach (StrickerListContents strickerListContents in componentsInChildren)
		{
			if (strickerListContents.Index == _index)
			{
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stricker = strikerList[_index];
			}
			else
			{
				// Setting false does not call back here, so the loop ends.
				strickerListContents.IsSelected = false;
			}
		}
	}

	/// <summary>
	/// Returns the first striker with no cooldown left, or -1 when every striker is still waiting.
	/// </summary>
	public int GetAvailableStrikerIndex()
	{
		for (int i = 0; i < strikerList.Count; i++)
		{
			if (strikerList[i].remainTime <= 0)
			{
				return i;
			}
		}
		return -1;
	}
}
