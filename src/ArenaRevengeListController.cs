/*
 * Holds the revenge list data and rebuilds the scroll view whenever RevengeListData is assigned. A
 * non-empty list initializes UIScrollViewExternal with one item per entry and a callback that
 * fills each item's ArenaRevengeListContents. A null or empty list clears the view. Each rebuild
 * resets SelectedIndex to -1.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;

public class ArenaRevengeListController : MonoBehaviour {
	
	public GameObject RevengeListButton;
	
	private List<UIRevengeModel> revengeListData;
	private UIRevengeModel selectedRevengeList;
	
	[HideInInspector()]
	public int SelectedIndex = -1;
	
	void Awake()
	{
		// Assigns through the setter rather than the field, so the scroll view is cleared at
		// startup.
		RevengeListData = null;
	}
	
	public List<UIRevengeModel> RevengeListData
	{
		get { return revengeListData;}
		set
		{
			revengeListData = value;
			
			OnSetListData();
		}
	}

	public UIRevengeModel SelectedRevengeList
	{
		get { return selectedRevengeList; }
		set
		{
			selectedRevengeList = value;
		}
	}
	
	public void OnSetListData()
	{
		SelectedIndex = -1;
		
		if(RevengeListData != null && RevengeListData.Count > 0)
		{
			RevengeListScrollView();
		}
		else
		{
			UIScrollViewExternal scrollView = this.gameObject.GetComponent<UIScrollViewExternal>();
			scrollView.RemoveAll();
		}
	}

	private void RevengeListScrollView ()
	{
		UIScrollViewExternal scrollView = this.gameObject.GetComponent<UIScrollViewExternal> ();
		if (scrollView != null) {
			scrollView.RemoveAll ();
			
			scrollView.Init (RevengeListData.Count, delegate(UIListItem item, int index) {
				// The callback reads RevengeListData when it runs, not when Init was called, so it
				// checks the index against the current list.
				if (RevengeListData.Count > index) {
					item.Target.GetComponent<ArenaRevengeListContents> ().Index = index;
					item.Target.GetComponent<ArenaRevengeListContents> ().OnSetData (RevengeListData[index]);
				}
			}, RevengeListButton);
			
			scrollView.ResetPosition ();
		}
	}
}
