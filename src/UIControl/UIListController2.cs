/*
 * Shows a filtered, sorted copy of a data list one page at a time, in a fixed grid of slot objects
 * cloned from a template. Initialize runs once and builds ColumnCount × RowCount slots. SetList
 * copies and sorts the caller's list, while Reset only swaps the filter; both rebuild
 * displayableDataList, recompute totalPage and call SetPage. SetPage clamps the page, updates the
 * "current / total" label and the forward/back buttons, then SetPageItem gives each slot its item
 * through the subclass's SetItem or empties it with ClearItem. Selection and listener wiring go
 * through each slot's UIListController<T>.IListItem component.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace UIControl
{
    /// <summary>
    /// UIList
    /// 이거 쓰지말고 UIListControoler를 계속 쓸 것
    /// </summary>
    /// <typeparam name="T">TabInfo , ItemInfo</typeparam>
    public abstract class UIListController2<T> : IListControllerListener<T> where T : class
    {
        /// <summary>
        /// Resources path from which ObjectTemplate is loaded when no template is assigned.
        /// </summary>
        public string ObjectPath;
        public GameObject ObjectTemplate;
        public int ColumnCount;
        public int RowCount;
        /// <summary>
        /// Width is the horizontal step between slot columns and Height the vertical step between
        /// rows, in local units; ChangeDisplay overwrites both.
        /// </summary>
        public int Width;
        public int Height;
        /// <summary>
        /// Local position of the top-left slot; later columns go to the right of it and later rows
        /// go downward.
        /// </summary>
        public Vector2 startPos = new Vector2();
        public Vector3 itemScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Slot instances in row-major order: index i is column i % ColumnCount and row i /
        /// ColumnCount, and SetPageItem fills them in this order.
        /// </summary>
        protected List<GameObject> objectList = new List<GameObject>();

        /// <summary>
        /// dataList is the caller's list copied and sorted by SetList; displayableDataList (next
        /// line) holds the entries of dataList that pass compareFunc, in the same order. Both stay
        /// null until SetList runs.
        /// </summary>
        protected List<T> dataList = null;
        protected List<T> displayableDataList = null;

        public int itemsPerPage
        {
            get { return ColumnCount * RowCount; }
        }

        public int currentPage { get; set; }

        /// <summary>
        /// Zero-based index of the last page, not a page count; Reset and SetList compute it.
        /// </summary>
        public int totalPage { get; set; }

        public int lastPage { get; set; }

        public UILabel labelPage;
        public UIButton buttonForward;
        public UIButton buttonBack;

        private UISoundController soundController = null;
        public bool initialized = false;
        /// <summary>
        /// Filter used to build displayableDataList; null lets every item through.
        /// </summary>
        protected CompareFunc compareFunc = null;

        public delegate bool CompareFunc(T data);

        /// <summary>
        /// Width and Height as they were when Initialize ran, restored by the two-argument
        /// ChangeDisplay; they stay 0 until Initialize has run.
        /// </summary>
        private int defaultWidth = 0;
        private int defaultHeight = 0;

        /// <summary>
        /// The subclass fills one slot with one data item; ClearItem below receives null data for
        /// slots beyond the end of the list.
        /// </summary>
        protected abstract void SetItem(GameObject slotObject, T data);

        protected abstract void ClearItem(GameObject slotObject, T data);

        private void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            // The guard means repeated calls, from Start and from SetList, never build a second
            // set of slots or add another UISoundController.
            if (initialized)
            {
                return;
            }
            defaultWidth = Width;
            defaultHeight = Height;
            if (ObjectTemplate == null && string.IsNullOrEmpty(ObjectPath) == false)
            {
                ObjectTemplate = Resources.Load(ObjectPath) as GameObject;
            }

            // Click sound played by NextPage and PrevPage, so those two need Initialize to have
            // run first.
            this.soundController = gameObject.AddComponent<UISoundController>();
            this.soundController.prefabName = "Sound/Prefab/UI/Button_Click";

            //slot 초기화
            InitSlot();

            if (labelPage != null)
            {
                labelPage.text = string.Empty;
            }
            // Both page buttons stay hidden until the first SetPage decides which of them apply.
            buttonForward.gameObject.SetActive(false);
            buttonBack.gameObject.SetActive(false);

            initialized = true;
        }

        public void ChangeDisplay(int column, int row)
        {
            // Restores the spacing captured by Initialize; if called before Initialize, both are
            // still 0 and every slot lands on startPos. The rebuilt slots hold no data until the
            // next SetPage or SetList.
            Width = defaultWidth;
            Height = defaultHeight;
            ColumnCount = column;
            RowCount = row;
            //slot 초기화
            InitSlot();
        }

        /// <summary>
        /// column, row 바꾸기
        /// </summary>
        /// <param name="column">열의갯수</param>
        /// <param name="row">행의갯수</param>
        public void ChangeDisplay(int column, int row, int height, int width)
        {
            // The argument order is height before width, unlike the field order.
            Width = width;
            Height = height;
            ColumnCount = column;
            RowCount = row;
            //slot 초기화
            InitSlot();
        }

        /// <summary>
        /// Row, Column 갯수에 맞춰서 표시할 프리팹을 생성
        /// </summary>
        private void InitSlot()
        {
            // DestroyImmediate removes the old slots at once, and the list is then cleared so it
            // holds no destroyed objects.
            foreach (GameObject removeObj in this.objectList)
            {
                UnityEngine.Object.DestroyImmediate(removeObj);
            }
            this.objectList.Clear();

            for (int i = 0; i < ColumnCount * RowCount; i++)
            {
                Vector3 pos = new Vector3();
                GameObject go = Instantiate(ObjectTemplate) as GameObject;
                go.transform.parent = transform;
                go.transform.localScale = Vector3.one;

                // Example with 3 columns, Width 100 and Height 80: i = 4 gives column 1, row 1, so
                // the slot sits at startPos + (100, -80).
                pos.x = startPos.x + (i % ColumnCount) * Width;
                pos.y = startPos.y - (i / ColumnCount) * Height;
                pos.z = 0f;
                go.transform.localPosition = pos;
                go.transform.localScale = itemScale;

                this.objectList.Add(go);
            }
        }

        /// <summary>
        /// Applies a new filter to the existing dataList without re-sorting it, shows the requested
        /// page and returns the number of displayable items; SetList must have run first so that
        /// dataList is set.
        /// </summary>
        public int Reset(CompareFunc func, int page)
        {
            compareFunc = func;
            MakeDisplayableList();
            int count = displayableDataList.Count;
            // The integer division already floors. Example with 6 slots per page: 13 items give 2
            // (pages 0–2); 12 items also give 2, then drop to 1 because the last page is exactly
            // full; 0 items keep 0.
            totalPage = Mathf.FloorToInt(count / (ColumnCount * RowCount));
            if (count != 0 && (count % (RowCount * ColumnCount)) == 0)
            {
                totalPage--;
            }
            SetPage(page);
            return count;
        }

        public void SetList(List<T> _list, CompareFunc func, Comparison<T> sortFunc)
        {
            // The filter is stored before the two-argument overload runs, so MakeDisplayableList
            // there applies it.
            compareFunc = func;
            this.SetList(_list, sortFunc);
        }

        /// <summary>
        /// 받아온 _list 에서 해당 슬롯에 맞는 데이터를 뽑아옴
        /// dataList는 원본리스트
        /// displayableDataList는 원본리스트에서 compareFunc에 해당되는거만 추려놓은것
        /// </summary>
        /// <param name="_list">T형 리스트</param>
        /// <param name="sortFunc">정렬</param>
        public virtual void SetList(List<T> _list, Comparison<T> sortFunc)
        {            
            if (!this.initialized)
            {
                Initialize();
            }

            // Copying means later changes to the caller's list don't alter the pages, and sorting
            // never reorders the caller's list.
            this.dataList = new List<T>(_list);

            if (sortFunc != null)
            {
                StaticFunctions.InsertionSort(this.dataList, sortFunc);
            }
            MakeDisplayableList();
            int count = displayableDataList.Count;
            totalPage = Mathf.FloorToInt(count / (ColumnCount * RowCount));
            if (count != 0 && (count % (RowCount * ColumnCount)) == 0)
            {
                totalPage--;
            }
            // A new list always starts on the first page.
            SetPage(0);
        }

        /// <summary>
        /// 모든 슬롯의 UI 선택을 해제
        /// </summary>
        public void DeselectAllItem()
        {
            if (objectList.IsNullOrEmpty())
            {
                return;
            }

            foreach (GameObject go in objectList)
            {
                // Slots without an IListItem component are skipped.
                UIListController<T>.IListItem listItem = go.GetComponent<UIListController<T>.IListItem>();
                if (listItem != null)
                {
                    listItem.Deselect();
                }
            }
        }

        /// <summary>
        /// 슬롯중 0번 슬롯의 UI를 선택
        /// </summary>
        public void SelectFirstOne()
        {
            // Selects slot 0 even when the current page leaves it empty.
            if (objectList.IsNullOrEmpty() == false)
            {
                if (this.objectList[0] != null)
                {
                    if (this.objectList[0].GetComponent<UIListController<T>.IListItem>() != null)
                    {
                        this.objectList[0].GetComponent<UIListController<T>.IListItem>().Select();
                    }
                }
            }
        }
        /// <summary>
        /// 페이지 표시
        /// </summary>
        /// <param name="_page">페이지 인덱스</param>
        public virtual void SetPage(int _page)
        {
            currentPage = _page;
            // Only the upper end is clamped; values below zero pass through unchanged.
            if (currentPage > totalPage)
            {
                currentPage = totalPage;
            }
            this.SetPageText();
            this.SetPageItem();
        }

        /// <summary>
        /// 페이지 텍스트 설정
        /// </summary>
        private void SetPageText()
        {
            if (labelPage != null)
            {
                // A negative last-page index empties the label instead of showing a count.
                if ((totalPage) < 0)
                {
                    labelPage.text = string.Empty;
                }
                else
                {
                    StringBuilder buffer = new StringBuilder();
                    // Shown 1-based: currentPage 0 with totalPage 2 reads "1 / 3".
                    buffer.Append(currentPage + 1);
                    buffer.Append(" / ");
                    buffer.Append(totalPage + 1);
                    labelPage.text = buffer.ToString();
                }
            }

            // The buttons are updated only when both are assigned.
            if (buttonBack && buttonForward)
            {
                // Cases: on the only page both buttons are hidden; on the first of several pages
                // only Forward shows; on the last page only Back shows; on any middle page both
                // show.
                if (currentPage <= 0)
                {
                    if (totalPage < 1)
                    {
                        buttonForward.gameObject.SetActive(false);
                        buttonBack.gameObject.SetActive(false);
                    }
                    else
                    {
                        buttonForward.gameObject.SetActive(true);
                        buttonBack.gameObject.SetActive(false);
                    }
                }
                else if (currentPage == totalPage)
                {
                    buttonForward.gameObject.SetActive(false);
                    buttonBack.gameObject.SetActive(true);
                }
                else
                {
                    buttonForward.gameObject.SetActive(true);
                    buttonBack.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 슬롯에 데이터를 넣음.
        /// </summary>
        protected virtual void SetPageItem()
        {
            // Example with 6 slots per page, 13 items and page 2: index starts at 12, so slot 0
            // gets item 12 and slots 1–5 are cleared.
            int index = Convert.ToInt32(currentPage * ColumnCount * RowCount);
            for (int i = 0, count = ColumnCount * RowCount; i < count; i++)
            {
                if (index < displayableDataList.Count)
                {
                    SetItem(objectList[i], displayableDataList[index]);
                    UIListController<T>.IListItem listItem = objectList[i].GetComponent<UIListController<T>.IListItem>();
                    if (listItem != null)
                    {
                        // Each filled slot is re-pointed at this controller every time a page is
                        // shown.
                        listItem.SetListener(this);
                    }
                }
                else
                {
                    ClearItem(objectList[i], null);
                }
                index++;
            }
        }

        /// <summary>
        /// 다음페이지
        /// </summary>
        public void NextPage()
        {
            soundController.Play();
            SetPage(currentPage + 1);
        }

        /// <summary>
        /// 이전페이지
        /// </summary>
        public void PrevPage()
        {
            soundController.Play();
            SetPage(currentPage - 1);
        }

        /// <summary>
        /// 보여질 데이터만 추린다.
        /// </summary>
        private void MakeDisplayableList()
        {
            // The previous list is emptied and replaced with a new one rather than reused.
            if (displayableDataList != null)
            {
                displayableDataList.Clear();
            }
            displayableDataList = null;

            if (compareFunc == null)
            {
                // With no filter, every item in dataList is shown, in its sorted order.
                displayableDataList = new List<T>(dataList);
            }
            else
            {
                displayableDataList = new List<T>();

                foreach (T data in dataList)
                {
                    if (compareFunc(data))
                    {
                        displayableDataList.Add(data);
                    }
                }
            }
        }


        public int GetTotalDisplayableItem()
        {
            // Counts matches straight from dataList without building a list; returns 0 before
            // SetList has run.
            if (dataList == null)
            {
                return 0;
            }

            if (compareFunc == null)
            {
                return dataList.Count;
            }
            int result = 0;

            foreach (T data in dataList)
            {
                if (compareFunc(data))
                {
                    ++result;
                }
            }

            return result;
        }


        protected virtual void OnChangePage(GameObject _go)
        {
            // Only a sender named exactly "Button_ItemList_Forward" moves forward; any other name
            // moves back.
            bool isNext = _go.name == "Button_ItemList_Forward" ? true : false;
            if (isNext)
            {
                this.NextPage();
            }
            else
            {
                this.PrevPage();
            }
        }
    }
}
