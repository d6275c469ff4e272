/*
 * Pages through a fixed set of event entries shown in the eventList slots. Start fills the slots
 * with two entry types. OnChangePage moves currentPage within 0..totalPage, plays a click sound,
 * and refreshes the page label and arrow buttons through SetPageText.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupEventWindow : PopupWindow {
	
	public enum EventListType {
		ATTENDCOUNT,
		VIP
	}
	/// <summary>
	/// label page.
	/// </summary>
	public UILabel labelPage;
	public UIButton buttonForward;
	public UIButton buttonBack;
	/// <summary>
	/// Page indices are zero-based, and the label shows each one plus one.
	/// </summary>
	private int currentPage;
	private int totalPage;
	/// <summary>
	/// List contents.
	/// </summary>
	public List<EventListContents> eventList =new List<EventListContents>();
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		List<EventListType> tempList = new List<EventListType>();
		tempList.Add(EventListType.ATTENDCOUNT);
		tempList.Add(EventListType.VIP);
		OnSetEventList(tempList);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {

	}

	/// <summary>
	/// Raises the set list event.
	/// </summary>
	/// <param name="_list">List.</param>
	void OnSetEventList(List<EventListType> _list) {
		// Slots beyond the entries for the current page are hidden. For example, with three slots,
		// page 0 and two types, slots 0 and 1 show ATTENDCOUNT and VIP, and slot 2 is hidden.
		int eventCount = eventList.Count;
		for (int i = 0, max = eventCount; i < max; ++i) {
			int startPurchase = System.Convert.ToInt32( currentPage * eventCount) ;
			if(startPurchase + i >= _list.Count) {
				eventList[i].gameObject.SetActive(false);
				continue;
			} else {
				eventList[i].gameObject.SetActive(true);
			}
			eventList[i].OnSetData(_list[i]);
		}
	}

	/// <summary>
	/// Sets the page text.
	/// </summary>
	private void SetPageText() {
		if(labelPage != null) {
			// For example, currentPage 0 and totalPage 2 give "1 / 3".
			labelPage.text = (currentPage + 1).ToString() + " / " + (totalPage + 1).ToString();
		}

		// The arrows are updated only when both buttons are assigned. A single page hides both
		// arrows, the first page hides Back, and the last page hides Forward.
		if(buttonBack && buttonForward) {
			if(totalPage == 0) {
				buttonForward.gameObject.SetActive(false);
				buttonBack.gameObject.SetActive(false);
			}
			else if(currentPage == 0 && totalPage > 0) {
				buttonForward.gameObject.SetActive(currentPage < totalPage);
				buttonBack.gameObject.SetActive(false);
			}
			else if(currentPage == totalPage && totalPage >= 0) {
				buttonForward.gameObject.SetActive(false);
				buttonBack.gameObject.SetActive(true);
			}
			else {
				buttonForward.gameObject.SetActive(true);
				buttonBack.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Raises the process event.
	/// </summary>
	/// <param name="_go">Go.</param>
	public void OnChangePage(GameObject _go)
	{
		if(!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		int nextPage;

		// Any sender not named Button_ItemList_Forward counts as Back. Both directions clamp at
		// the ends, and the label is left alone when the page does not change.
		if(_go.name == "Button_ItemList_Forward")
		{
			nextPage = currentPage < totalPage ? currentPage + 1 : currentPage;
		}
		else
		{
			nextPage = currentPage > 0 ? currentPage - 1 : currentPage;
		}
		
		if(currentPage != nextPage) {
			currentPage = nextPage;
			SetPageText();
		}
	}

	#region PressedButton mothod group.

	/// <summary>
	/// Raises the pressed button close event.
	/// </summary>
	void OnPressedButtonClosed()
	{
		Hide();
	}

	#endregion
}
