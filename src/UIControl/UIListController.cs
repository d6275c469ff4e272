/*
 * Shows a list of data objects as a paged grid of cloned slot objects. UIListController clones a
 * template ColumnCount × RowCount times. SetList then copies and optionally sorts the data, and
 * counts the items an optional filter accepts to find the last page index. SetPage fills the slots
 * for one page and updates the page label and the forward and back buttons. Each filled slot
 * receives its ItemSlot data and, through IListItem, the controller as its listener. The
 * controller is itself an IListControllerListener, whose Selected subclasses implement.
 */
namespace UIControl {
    /// <summary>
    /// UIListController derives from this base, so a controller can hand itself to each slot as the
    /// listener that receives Selected.
    /// </summary>
    public abstract class IListControllerListener<T> : UnityEngine.MonoBehaviour {
        public abstract void Selected(T obj);
        protected IListControllerListener() {
        }
    }
}

public abstract class UIListController<T> : UIControl.IListControllerListener<T> where T : class {
    public string ObjectPath;
    public UnityEngine.GameObject ObjectTemplate;
    public int ColumnCount;
    public int RowCount;
    public int Width;
    public int Height;
    protected System.Collections.Generic.List<T> dataList;
    public UnityEngine.Vector2 startPos = default(UnityEngine.Vector2);
    protected System.Collections.Generic.List<UnityEngine.GameObject> objectList = new System.Collections.Generic.List<UnityEngine.GameObject>();
    public UILabel labelPage;
    public UIButton buttonForward;
    public UIButton buttonBack;
    private UISoundController soundController;
    private bool initialized;
    /// <summary>
    /// This filter is applied both when counting pages and when filling slots. A null filter shows
    /// every item.
    /// </summary>
    protected UIListController<T>.CompareFunc compareFunc;
    /// <summary>
    /// Width and Height as set in the Inspector, captured in Start so that ChangeDisplay(column,
    /// row) can restore them.
    /// </summary>
    private int defaultWidth;
    private int defaultHeight;
    protected UIListController() {
    }
    public int itemsPerPage {
        get {
            return ColumnCount * RowCount;
        }
    }
    public int currentPage {
        get;
        set;
    }
    /// <summary>
    /// Zero-based index of the last page, not a page count.
    /// </summary>
    public int totalPage {
        get;
        set;
    }
    private void Start() {
        defaultWidth = Width;
        defaultHeight = Height;
        // SetList may already have run Initialize before Start. The flag keeps it from running
        // twice.
        if (!initialized) {
            Initialize();
        }
    }
    private void Initialize() {
        if (initialized) {
            return;
        }
        // A template assigned in the Inspector takes precedence, and the Resources path is used
        // only when none is set.
        if (ObjectTemplate == null && !string.IsNullOrEmpty(ObjectPath)) {
            ObjectTemplate = UnityEngine.Resources.Load(ObjectPath) as UnityEngine.GameObject;
        }
        soundController = base.gameObject.AddComponent<UISoundController>();
        soundController.prefabName = "Sound/Prefab/UI/Button_Click";
        InitSlot();
        if (labelPage != null) {
            labelPage.text = string.Empty;
        }
        // Both page buttons stay hidden until SetPageText decides which of them apply.
        if ((bool)(UnityEngine.Object)buttonForward) {
            ((UnityEngine.Component)buttonForward).gameObject.SetActive(false);
        }
        if ((bool)(UnityEngine.Object)buttonBack) {
            ((UnityEngine.Component)buttonBack).gameObject.SetActive(false);
        }
        initialized = true;
    }
    /// <summary>
    /// Restores the Inspector cell size and rebuilds the grid. The new slots show nothing until
    /// SetPage or SetList fills them.
    /// </summary>
    public void ChangeDisplay(int column, int row) {
        Width = defaultWidth;
        Height = defaultHeight;
        ColumnCount = column;
        RowCount = row;
        InitSlot();
    }
    /// <summary>
    /// Height comes before width in these parameters.
    /// </summary>
    public void ChangeDisplay(int column, int row, int height, int width) {
        Width = width;
        Height = height;
        ColumnCount = column;
        RowCount = row;
        InitSlot();
    }
    /// <summary>
    /// Destroys the previous slots at once, then clones the template once per cell, row by row. The
    /// column is i % ColumnCount and the row is i / ColumnCount; x grows right by Width and y falls
    /// by Height. With ColumnCount 3, Width 100 and Height 120, slot 4 is at column 1, row 1, so it
    /// sits at startPos + (100, -120).
    /// </summary>
    private void InitSlot() {
        foreach (UnityEngine.GameObject slot in objectList) {
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)slot);
        }
        objectList.Clear();
        for (int i = 0, count = ColumnCount * RowCount; i < count; i++) {
            UnityEngine.Vector3 position;
            position = new UnityEngine.Vector3();
            UnityEngine.GameObject item = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(ObjectTemplate);
            item.transform.parent = base.transform;
            item.transform.localScale = UnityEngine.Vector3.one;
            position.x = startPos.x + i % ColumnCount * Width;
            position.y = startPos.y - i / ColumnCount * Height;
            position.z = 0f;
            item.transform.localPosition = position;
            objectList.Add(item);
        }
    }
    /// <summary>
    /// Applies a new filter to the data already given to SetList, recomputes the last page index
    /// and returns to page 0. dataList must already be set.
    /// </summary>
    public void Reset(UIListController<T>.CompareFunc func) {
        compareFunc = func;
        int total = GetTotalDisplayableItem();
        // Integer division gives the number of full pages, and an exact multiple is stepped back
        // by one so that totalPage is the last index. With 9 items per page, 20 items give 20 / 9
        // = 2, so pages 0 to 2. 18 items give 2, then 1 after the decrement. 0 items give 0.
        totalPage = UnityEngine.Mathf.FloorToInt((float)(total / (ColumnCount * RowCount)));
        if (total != 0 && total % (RowCount * ColumnCount) == 0) {
            totalPage--;
        }
        SetPage(0);
    }
    public virtual void SetList(System.Collections.Generic.List<T> _list, UIListController<T>.CompareFunc func, System.Comparison<T> sortFunc) {
        compareFunc = func;
        SetList(_list, sortFunc);
    }
    /// <summary>
    /// Copies the caller's list so that sorting does not reorder it, then pages over the copy the
    /// same way Reset does.
    /// </summary>
    public virtual void SetList(System.Collections.Generic.List<T> _list, System.Comparison<T> sortFunc) {
        if (!initialized) {
            Initialize();
        }
        dataList = new System.Collections.Generic.List<T>((System.Collections.Generic.IEnumerable<T>)_list);
        if (sortFunc != null) {
            StaticFunctions.InsertionSort<T>(dataList, sortFunc);
        }
        int total = GetTotalDisplayableItem();
        totalPage = UnityEngine.Mathf.FloorToInt((float)(total / (ColumnCount * RowCount)));
        if (total != 0 && total % (RowCount * ColumnCount) == 0) {
            totalPage--;
        }
        SetPage(0);
    }
    /// <summary>
    /// Only slots carrying an IListItem are touched; the others are skipped.
    /// </summary>
    public void DeselectAllItem() {
        if (System.Collections.Generic.ListExtension.IsNullOrEmpty<UnityEngine.GameObject>(objectList)) {
            return;
        }
        foreach (UnityEngine.GameObject obj in objectList) {
            UIListController<T>.IListItem listItem = obj.GetComponent<UIListController<T>.IListItem>();
            if ((UnityEngine.Object)listItem != (UnityEngine.Object)null) {
                listItem.Deselect();
            }
        }
    }
    /// <summary>
    /// Selects the first slot whatever it shows. It does nothing when that slot has no IListItem.
    /// </summary>
    public void SelectFirstOne() {
        if (!System.Collections.Generic.ListExtension.IsNullOrEmpty<UnityEngine.GameObject>(objectList) && (UnityEngine.Object)objectList[0] != (UnityEngine.Object)null && (UnityEngine.Object)objectList[0].GetComponent<UIListController<T>.IListItem>() != (UnityEngine.Object)null) {
            objectList[0].GetComponent<UIListController<T>.IListItem>().Select();
        }
    }
    /// <summary>
    /// Only the upper bound is clamped, so a value past the last page lands on the last page.
    /// </summary>
    public virtual void SetPage(int _page) {
        currentPage = _page;
        if (currentPage > totalPage) {
            currentPage = totalPage;
        }
        SetPageText();
        SetPageItem();
    }
    private void SetPageText() {
        if (labelPage != null) {
            // A totalPage below zero clears the label. Otherwise the label shows one-based
            // numbers, so currentPage 0 with totalPage 2 reads "1 / 3".
            if (totalPage < 0) {
                labelPage.text = string.Empty;
            } else {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append(currentPage + 1);
                builder.Append(" / ");
                builder.Append(totalPage + 1);
                labelPage.text = builder.ToString();
            }
        }
        // The buttons are managed only when both exist. On the first page, forward appears only if
        // a second page exists. On the last page, only back appears. Between them, both appear.
        if ((bool)(UnityEngine.Object)buttonBack && (bool)(UnityEngine.Object)buttonForward) {
            if (currentPage <= 0) {
                if (totalPage < 1) {
                    ((UnityEngine.Component)buttonForward).gameObject.SetActive(false);
                    ((UnityEngine.Component)buttonBack).gameObject.SetActive(false);
                } else {
                    ((UnityEngine.Component)buttonForward).gameObject.SetActive(true);
                    ((UnityEngine.Component)buttonBack).gameObject.SetActive(false);
                }
            } else if (currentPage == totalPage) {
                ((UnityEngine.Component)buttonForward).gameObject.SetActive(false);
                ((UnityEngine.Component)buttonBack).gameObject.SetActive(true);
            } else {
                ((UnityEngine.Component)buttonForward).gameObject.SetActive(true);
                ((UnityEngine.Component)buttonBack).gameObject.SetActive(true);
            }
        }
    }
    protected virtual void SetPageItem() {
        // Each page starts after the items the filter accepted on earlier pages, so items the
        // filter rejects do not offset later pages.
        int dataIndex = 0;
        for (int skipped = 0, toSkip = currentPage * ColumnCount * RowCount; dataIndex < dataList.Count && skipped < toSkip; dataIndex++) {
            if (compareFunc == null || compareFunc.Invoke(dataList[dataIndex])) {
                skipped++;
            }
        }
        // Each slot takes the next item the filter accepts. Rejected items advance dataIndex
        // without using a slot, and once the data runs out the remaining slots are cleared with
        // null. With 4 slots per page and 6 accepted items, page 1 skips 4, fills slots 0 and 1,
        // and clears slots 2 and 3.
        int slotIndex = 0;
        int slotCount = ColumnCount * RowCount;
        while (slotIndex < slotCount) {
            if (dataIndex >= dataList.Count) {
                // Every slot must carry an ItemSlot, and filled slots an IListItem, since these
                // lookups are used without checks.
                objectList[slotIndex].GetComponent<ItemSlot>().SetItemSlotInfo(null);
                slotIndex++;
            } else if (compareFunc == null || compareFunc.Invoke(dataList[dataIndex])) {
                // The as cast yields null when T is not SlotData, which leaves the slot empty.
                Lobby.Inventory.SlotData slotData = (object)dataList[dataIndex] as Lobby.Inventory.SlotData;
                objectList[slotIndex].GetComponent<ItemSlot>().SetItemSlotInfo(slotData);
                // Registers the controller so that the slot's selection reaches Selected. Cleared
                // slots get no listener.
                objectList[slotIndex].GetComponent<UIListController<T>.IListItem>().SetListener(this);
                slotIndex++;
            }
            dataIndex++;
        }
    }
    /// <summary>
    /// soundController exists only after Initialize, so NextPage and PrevPage need SetList or Start
    /// to have run first.
    /// </summary>
    public void NextPage() {
        soundController.Play();
        SetPage(currentPage + 1);
    }
    public void PrevPage() {
        soundController.Play();
        SetPage(currentPage - 1);
    }
    /// <summary>
    /// Counts the items the filter accepts, or all items when there is no filter. dataList must be
    /// set.
    /// </summary>
    public int GetTotalDisplayableItem() {
        if (compareFunc == null) {
            return dataList.Count;
        }
        int count = 0;
        foreach (T item in dataList) {
            if (compareFunc.Invoke(item)) {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Component each slot object carries so the controller can select it, deselect it and register
    /// itself on it.
    /// </summary>
    public abstract class IListItem : UnityEngine.MonoBehaviour {
        public abstract void SetListener(UIControl.IListControllerListener<T> listener);
        public abstract void Select();
        public abstract void Deselect();
        protected IListItem() {
        }
    }
    /// <summary>
    /// Filter predicate: returning true keeps an item in the list.
    /// </summary>
    public delegate bool CompareFunc(T data);
}
