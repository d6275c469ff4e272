/*
 * Shows a list of slot data one page at a time, as a fixed grid of Row by Column slot objects.
 * InitItemList builds the grid once, stores the data and resets to page one. The left and right
 * page methods move the current page, play a click sound and redraw. setPageContents refreshes the
 * page label and arrow buttons, then fills each slot from the data at that page's offset and
 * clears any slot past the end.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Lobby.Inventory;

public class PageListController : MonoBehaviour, IChangePage
{
	public GameObject IChangePageContainer;
	public UIButton buttonLeft;
	public UIButton buttonRight;
	public int Row;								//몇행인지
	public int Column;							//몇열인지
	public int Width;							//슬룻이 떨어진 가로거리
	public int Height;							//슬룻이 떨어진 세로거리
	public string ITEM_SLOT = "UI/ItemSlot";	//슬롯 종류
	public Vector2 startPos = new Vector2();	//슬롯들의 시작 위치를 잡아준다.
	public UILabel	labelPage;
	protected int	totalPage;
	protected int	totalItemCount;

	public List<GameObject>	 itemList = new List<GameObject>();
	protected List<SlotData>	slotDataList = new List<SlotData>();
	
	protected IChangePage		onChangePageTarget;				//페이지 변경 이벤트가 발생하였을 시 타겟으로 삼은 오브젝트에 전달시켜준다.

	public int	currentPage { get; set; }			//현재 페이지를 저장			

	/// <summary>
	/// Must run before any paging, because it builds the slots and sets the page counts. With 13
	/// entries and a 3 by 4 grid, totalPage is 13 / 12 + 1 = 2.
	/// </summary>
	public virtual void InitItemList(List<SlotData> list)			//슬롯 정보를 가지고 온다 / 초기화
	{
		initItemSlotList(list);
		currentPage = 1;
		totalPage = slotDataList.Count / (Column * Row) + 1;
		totalItemCount = list.Count;
		setPageContents ();
	}

	/// <summary>
	/// Does nothing on the first page. Any onChangePageTarget is told before the page number
	/// changes.
	/// </summary>
	public virtual void ChangePageLeft()
	{
		if (currentPage > 1)
		{
			if (onChangePageTarget != null)
				onChangePageTarget.ChangePageLeft ();

			currentPage--;
			playClickSound();
			setPageContents();
		}
	}

	public virtual void ChangePageRight()
	{
		if (currentPage < totalPage)
		{
			if (onChangePageTarget != null)
				onChangePageTarget.ChangePageRight ();

			currentPage++;
			playClickSound();
			setPageContents();
		}
	}

	/// <summary>
	/// Slots are instantiated only while itemList is empty, so later calls reuse them and only swap
	/// the data. Slot i sits at column i % Column and row i / Column, with rows going down. With
	/// Column 4, slot 5 lands one Width right of startPos and one Height below it.
	/// </summary>
	protected virtual void initItemSlotList(List<SlotData> list)
	{
		//처음 실행 시
	
		if (itemList.IsNullOrEmpty())			//슬룻 리스트가 비어있으면
		{
			for (int i = 0; i < (Column * Row); i++)
			{
				Vector3 p = new Vector3();			//슬룻의 좌표
				GameObject go = Instantiate(Resources.Load(ITEM_SLOT)) as GameObject;	//슬룻 리소스에서 인스턴스 생성한 뒤 형변환
				go.transform.parent = transform;	//게임 리스트 부모변환
				go.transform.localScale = Vector3.one;
				p.x = startPos.x + (i % Column) * Width;
				p.y = startPos.y - (i / Column) * Height;
				p.z = 0;
				go.transform.localPosition = p;
				itemList.Add(go);
			}
		}

		slotDataList = new List<SlotData>();		//슬룻 정보를 가지고있는게 없다면 초기화
		// Keeps the caller's list object itself, not a copy.
		slotDataList = list;
	}

	protected virtual void setItemSlotList()
	{
		//공용 페이지에 슬롯 데이터 입력 혹은 해제하고 팝업 창 띄워주는 함수
		for (int i = 0; i < itemList.Count; i++)
		{
			// Data index for slot i on the current page. On page 2 of a 12-slot grid, slot 0 shows
			// entry 12.
			int index = (currentPage - 1) * (Column * Row) + i;
			if (index >= slotDataList.Count)
			{
				itemList[i].GetComponent<ItemSlot>().SetItemNull();
				continue;
			}
			itemList[i].GetComponent<ItemSlot>().SetItemSlotInfo(slotDataList[index]);
		}
	}

	protected void	setPageContents()
	{
		if (this.labelPage != null)
		{
			// The buffer belongs to a shared singleton, so it is emptied before use and turned
			// into a string straight away.
			StringBuilder str = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
			str.Length = 0;
			str.Append(currentPage);
			str.Append(" / ");
			str.Append(totalPage);

			if (totalPage <= 0)
				this.labelPage.text = string.Empty;
			else
				this.labelPage.text = str.ToString();
		}

		if(buttonLeft && buttonRight)
		{
			int maxPage = 0;
			// Page count for the arrows, taken from the item count. 0 items give 0, and 13 items
			// in 12 slots give (12 / 12) + 1 = 2. Both arrows are hidden when there is at most one
			// page.
			maxPage = (totalItemCount == 0) ? 0 : ((totalItemCount - 1) / (Row * Column) + 1);

			if (maxPage <= 1)
			{
				buttonLeft.gameObject.SetActive(false);
				buttonRight.gameObject.SetActive(false);
			}
			else
			{
				buttonLeft.gameObject.SetActive(currentPage > 1);
				buttonRight.gameObject.SetActive(currentPage < maxPage);
			}	
		}

		setItemSlotList();
	}

	protected void playClickSound()
	{
		// The sound component is added on first use and reused after that.
		if(!gameObject.GetComponent<UISoundController>())
			gameObject.AddComponent<UISoundController>();
		
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
	}
}
