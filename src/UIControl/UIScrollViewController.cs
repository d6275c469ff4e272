/*
 * Shows a filtered, sorted list in an NGUI scroll view while creating only as many slot objects as
 * fit the panel plus one; UIWrapContent recycles those slots and calls OnInitializeItem to refill
 * each one from filteredList. SetData copies the list, filters and sorts it, creates the slots and
 * calls Reposition. AddItem and RemoveItem adjust the lists in place and need SetData to have run
 * first. Selection is kept by data in selectedItemList, so it survives recycling. Each change is
 * reported to the subclass through OnSelectImpl.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace UIControl
{
	/// <summary>
	/// The component is required because InitializeComponent falls back to
	/// GetComponent&lt;UIScrollView&gt; when scrollView is unassigned.
	/// </summary>
	[RequireComponent(typeof(UIScrollView))]
	public abstract class UIScrollViewController<T> : MonoBehaviour where T : class
	{
		public GameObject prefab;
		/// <summary>
		/// Slot spacing along the scroll axis; it is copied into UIWrapContent and used to count
		/// how many slots fit.
		/// </summary>
		public int itemSize = 100;
		/// <summary>
		/// Live slot instances, at most GetShowItemCount of them, reused for different items as the
		/// view scrolls.
		/// </summary>
		private List<IScrollViewItem> instanceList = new List<IScrollViewItem>();
		public bool multySelect = false;
		public UIScrollView scrollView;
		private bool initialized = false;
		private Transform attachItemTarget;
		private UIWrapContent wrapContent;
		protected List<T> itemList;
		private bool horizontalScroll;
		/// <summary>
		/// Selection is stored by data item, not by slot, so OnInitializeItem can restore
		/// highlights on recycled slots.
		/// </summary>
		private List<T> selectedItemList = new List<T>();
		private UIPanel panel;
		/// <summary>
		/// Subclass hook called with the item and its new selection state.
		/// </summary>
		public abstract void OnSelectImpl(T selectedItem, bool select);
		private Comparison<T> comparison = null;
		private FilterFunc filter = null;
		private List<T> filteredList = null;

		/// <summary>
		/// AddItem uses these values, but SetData replaces both filter and comparison with its own
		/// arguments, which are null in the one-argument overload.
		/// </summary>
		public FilterFunc filterFunc
		{
			set { filter = value; }
		}

		public Comparison<T> comparisonFunc
		{
			set { comparison = value; }
		}

		public delegate bool FilterFunc(T a);

		void Start()
		{
			if (initialized)
			{
				return;
			}

			// initialized is set only when a scroll view was found.
			if (InitializeComponent())
			{
				initialized = true;
			}
		}

		/// <summary>
		/// Finds the scroll view and takes the scroll axis from its movement. Uses the first
		/// UIWrapContent child, or creates an "ItemList" child holding one, and registers
		/// OnInitializeItem as its fill callback. Also finds the parent UIPanel used to measure the
		/// visible area. Returns false without doing the rest when there is no UIScrollView.
		/// </summary>
		private bool InitializeComponent()
		{
			if (scrollView == null)
			{
				scrollView = this.gameObject.GetComponent<UIScrollView>();
			}

			if (scrollView == null)
			{
				return false;
			}

			horizontalScroll = scrollView.movement == UIScrollView.Movement.Horizontal;

			wrapContent = this.gameObject.GetComponentInChildren<UIWrapContent>();
			if (wrapContent == null)
			{
				//wrapContent이 붙어있는 오브젝트가 없으면 강제로 만들어준다.
				GameObject itemListObject = new GameObject("ItemList");
				itemListObject.transform.parent = this.transform;
				itemListObject.transform.localPosition = Vector3.zero;
				itemListObject.transform.localRotation = Quaternion.identity;
				itemListObject.transform.localScale = Vector3.one;
				wrapContent = itemListObject.AddComponent<UIWrapContent>();
			}

			attachItemTarget = wrapContent.transform;

			//콜백 등록
			wrapContent.onInitializeItem = OnInitializeItem;
			wrapContent.itemSize = itemSize;

			panel = NGUITools.FindInParents<UIPanel>(gameObject);
			return true;
		}

		/// <summary>
		/// Base component that the prefab must carry; the controller keeps the selected flag in
		/// step with Select and Deselect.
		/// </summary>
		public abstract class IScrollViewItem : MonoBehaviour
		{
			public delegate void Callback(IScrollViewItem item, T obj);

			protected Callback callbackFunc;
			public bool selected { get; set; }
			public abstract void SetData(T data);
			public abstract T GetData();
			public abstract void Select();
			public abstract void Deselect();

			/// <summary>
			/// CreateItem passes OnSelected here, so invoking callbackFunc runs the controller's
			/// toggle logic for this slot.
			/// </summary>
			public void SetListener(Callback _callbackFunc)
			{
				callbackFunc = _callbackFunc;
			}
		};

		private void OnSelected(IScrollViewItem item, T obj)
		{
			IScrollViewItem thisItem = null;
			//현재 갖고있는 리스트 중에 있는지 확인
			foreach (IScrollViewItem t in this.instanceList)
			{
				// Only slots this controller created are accepted.
				if (t == item)
				{
					thisItem = t;
				}
			}

			//없을 시에는 잘못 지정한것이므로 리턴한다.
			if (thisItem == null)
			{
				return;
			}

			// Clicking a selected slot deselects it; clicking an unselected slot selects it.
			if (thisItem.selected)
			{
				thisItem.selected = false;
				thisItem.Deselect();
				this.RemoveSelectedItemList(thisItem.GetData());
			}
			else
			{
				if (multySelect == false)
				{
					//멀티셀렉트가 아닐때는 하나만 선택해야한다 때문에 선택된슬롯을 해제시켜준다.
					foreach (IScrollViewItem t in this.instanceList)
					{
						if (t.selected)
						{
							t.Deselect();
							t.selected = false;
							this.RemoveSelectedItemList(t.GetData());
							break;
						}
					}
					// Clearing the whole list also drops selected items whose slot is not
					// currently live, so at most one item stays selected.
					this.selectedItemList.Clear();
				}
				//선택해준다.
				thisItem.selected = true;
				thisItem.Select();
				this.selectedItemList.Add(obj);
			}
			//콜백을 호출해준다.
			OnSelectImpl(obj, thisItem.selected);
		}

		private void RemoveAll()
		{
			for (int i = 0; i < instanceList.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(instanceList[i].gameObject);
			}

			instanceList.Clear();
			selectedItemList.Clear();

			// The lists are reset to empty rather than null, so later lookups find nothing instead
			// of failing.
			itemList = new List<T>();
			filteredList = new List<T>();
		}

		//UIWrapContent의 콜백
		private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			IScrollViewItem item = go.GetComponent<IScrollViewItem>();
			if (item == null)
			{
				return;
			}

			//선택을 해제해준다.
			item.Deselect();
			// A recycled slot may still show an earlier item's highlight, so it is cleared before
			// being marked again.
			item.selected = false;

			// Reposition makes real indices run from 0 down to -(Count-1); Abs maps them to
			// filteredList positions, for example realIndex -3 gives item 3.
			int fixedRealIndex = Math.Abs(realIndex);

			// An index past the end leaves the slot's previous data in place.
			if (fixedRealIndex < filteredList.Count)
			{
				//데이터 넣어준다.
				item.SetData(filteredList[fixedRealIndex]);
				if (selectedItemList.Contains(filteredList[fixedRealIndex]))
				{
					item.selected = true;
					item.Select();
				}
			}
		}

		/// <summary>
		/// 보여지는 슬롯의 갯수를 구해서 리턴.
		/// </summary>
		private int GetShowItemCount()
		{
			Vector3[] corners = this.panel.worldCorners;
			for (int i = 0; i < 4; i++)
			{
				Vector3 v = corners[i];
				// Corners are brought into this object's local space so their span can be compared
				// with itemSize.
				v = transform.InverseTransformPoint(v);
				corners[i] = v;
			}
			// Example: a vertical panel 450 units high with itemSize 100 gives ceil(4.5) = 5, plus
			// one, so 6 slots.
			return (1 + (horizontalScroll ?
				Mathf.CeilToInt(Mathf.Abs(corners[2].x - corners[0].x) / itemSize)
				: Mathf.CeilToInt(Mathf.Abs(corners[2].y - corners[0].y) / itemSize)));
		}

		/// <summary>
		/// 선택된거 리스트에서 지우는 코드
		/// </summary>
		private bool RemoveSelectedItemList(T obj)
		{
			if (this.selectedItemList.Contains(obj))
			{
				//포이치 쓸 수 없어서 Find써서 지움
				selectedItemList.Remove(selectedItemList.Find(i => i == obj));
				return true;
			}
			return false;
		}

		/// <summary>
		/// 슬롯 생성
		/// </summary>
		private IScrollViewItem CreateItem(T data, float pos)
		{
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = attachItemTarget;
			go.transform.localScale = Vector3.one;
			// Items are laid along the negative axis; SetData and AddItem both call Reposition
			// afterwards, which has UIWrapContent re-sort the children.
			go.transform.localPosition = horizontalScroll ? new Vector3(-pos, 0, 0) : new Vector3(0, -pos, 0);
			IScrollViewItem item = go.GetComponent<IScrollViewItem>();
			item.SetData(data);
			item.SetListener(OnSelected); //OnSelected == IScrollViewItem.Callback

			return item;
		}

		private void Reposition()
		{
			// Example: 10 filtered items give minIndex -9 and maxIndex 0.
			wrapContent.minIndex = -(filteredList.Count - 1);
			wrapContent.maxIndex = 0;
			wrapContent.SortBasedOnScrollMovement();

			if (scrollView != null)
			{
				// Scrolls the view back to its start after every rebuild.
				scrollView.ResetPosition();
			}
		}

		/// <summary>
		/// 정렬, 필터 없이 받은 순서대로 보여준다.
		/// </summary>
		public void SetData(List<T> list)
		{
			SetData(list, null, null);
		}

		/// <summary>
		/// 받아온 list와 정렬, 필터용 함수로 데이터를 보여주기 시작한다.
		/// </summary>
		/// <param name="list">데이터 원본 리스트</param>
		/// <param name="_comparison">정렬을 적용하기위한 정렬용함수</param>
		/// <param name="filterFunc">필터를 적용하기위한 필터용 함수</param>
		public void SetData(List<T> list, Comparison<T> _comparison, FilterFunc filterFunc)
		{
			if (!this.initialized) InitializeComponent();

			// This also clears the selection, so earlier selections don't carry over.
			RemoveAll();

			itemList = new List<T>(list);

			filter = filterFunc;

			if (filter != null)
			{
				filteredList = new List<T>();
				foreach (T item in itemList)
				{
					if (filter(item))
					{
						filteredList.Add(item);
					}
				}
			}
			else
			{
				filteredList = new List<T>(itemList);
			}

			comparison = _comparison;

			if (comparison != null)
			{
				// Only filteredList is sorted; itemList keeps the caller's order.
				StaticFunctions.InsertionSort<T>(filteredList, comparison);
			}

			// No more slots are created than fit or than there are items.
			for (int i = 0, count = Math.Min(GetShowItemCount(), filteredList.Count); i < count; ++i)
			{
				instanceList.Add(CreateItem(filteredList[i], i));
			}

			Reposition();
		}

		/// <summary>
		/// 아이템리스트에서 item을 삭제한다, 현재 리스트에서 삭제된 object와 일치하는 객체를 찾아 그 슬롯을 제거(파괴)한다.
		/// </summary>
		/// <param name="item">삭제할 아이템</param>
		/// <returns>리스트안에 대상이 있어서 제거를 했는가?</returns>
		public bool RemoveItem(T item)
		{
			// An unknown item returns false with nothing changed; itemList is null until SetData
			// runs.
			if (!itemList.Contains(item)) return false;

			// A removed selected item is reported to the subclass as deselected.
			if (RemoveSelectedItemList(item))
			{
				OnSelectImpl(item, false);
			}

			itemList.Remove(item);
			if (filteredList.Contains(item))
			{
				filteredList.Remove(item);

				//삭제라면 현재 가지고있는 인스턴스의 갯수가 충분한지 검사한다
				if (GetShowItemCount() > filteredList.Count)
				{
					// The slot is destroyed only when more slots fit than items remain; otherwise
					// the slots are kept and Reposition refills them with the remaining items.
					for (int i = 0; i < instanceList.Count; i++)
					{
						if (instanceList[i].GetData() == item)
						{
							UnityEngine.Object.DestroyImmediate(instanceList[i].gameObject);
							instanceList.Remove(instanceList[i]);
						}
					}
				}

				Reposition();
			}

			return true;
		}

		/// <summary>
		/// 리스트에 가지고있는 화면에 보여지는 슬롯의 갯수 내에 들어와있으면 화면에 보여지지 않아도 생성!
		/// </summary>
		/// <param name="item">추가할 아이템</param>
		public void AddItem(T item)
		{
			// Items already present are ignored.
			if (itemList.Contains(item)) return;

			itemList.Add(item);
			// The stored filter is applied to the new item only.
			if (filter == null || filter(item))
			{
				filteredList.Add(item);

				if (comparison != null)
				{
					StaticFunctions.InsertionSort<T>(filteredList, comparison);
				}

				// A new slot is created only while fewer slots exist than fit the panel.
				if (GetShowItemCount() > instanceList.Count)
				{
					instanceList.Add(CreateItem(item, -((instanceList.Count + 1) * itemSize)));
				}

				Reposition();
			}
		}



		/// <summary>
		/// 필터된 리스트의 index 번째 아이템을 선택한다.
		/// </summary>
		/// <param name="index">필터된 리스트에서의 인덱스</param>
		public void Select(int index)
		{

			// An index past the end of the filtered list is ignored.
			if (filteredList == null || filteredList.Count <= index) return;

			T target = filteredList[index];

			if (multySelect == false)
			{
				//멀티셀렉트가 아닐때는 하나만 선택해야한다 때문에 선택된슬롯을 해제시켜준다.
				foreach (IScrollViewItem t in this.instanceList)
				{
					if (t.selected)
					{
						t.Deselect();
						t.selected = false;
						this.RemoveSelectedItemList(t.GetData());
						break;
					}
				}
				this.selectedItemList.Clear();
			}

			//선택시켜줄 슬롯을 찾아서 선택시켜준다.
			foreach (IScrollViewItem t in this.instanceList)
			{
				// Every live slot showing the target is marked.
				if (t.GetData() == target)
				{
					t.selected = true;
					t.Select();
				}
			}

			// The target is recorded even when no live slot shows it, so OnInitializeItem
			// highlights it once it scrolls into view.
			this.selectedItemList.Add(target);

			OnSelectImpl(filteredList[index], true);
		}

		/// <summary>
		/// 전체 해제
		/// </summary>
		public void DeselectAll()
		{
			// Cleared items are not reported through OnSelectImpl.
			foreach (IScrollViewItem t in this.instanceList)
			{
				if (t.selected)
				{
					t.Deselect();
					t.selected = false;
				}
			}
			selectedItemList.Clear();
		}

		public void Clear()
		{
			// Destroys all slots and empties every list, the selection included.
			RemoveAll();
		}
	}
}
