/*
 * Shows a long list inside an NGUI scroll view by recycling a small pool of prefab cells instead
 * of creating one object per item. InitData finds the parent scroll view, sizes the pool from the
 * panel extent and creates it: maxLine rows, times cellLine cells per row for multi-column grids.
 * Each frame Update compares the scroll view's position with lastPos. When it has changed,
 * Validate moves pool cells to the rows now in view and asks the list controller to bind data to
 * any cell that was recycled. Row r uses pool slot r % maxLine (times cellLine with columns), so a
 * cell leaving one edge comes back at the other. AddSlot, DeleteSlot, SetPostion and
 * UpdateAllInform take list changes and jumps, and all of them rely on InitData having run first.
 */
using UnityEngine;
/// <summary>
/// Pooled grid that keeps cell positions, scroll bounds and bound data in step with a
/// TScrollViewTest ancestor and a UIListControllerBase data source.
/// </summary>
public class TCustomGrid : UIWidgetContainer
{
    #region PUBLIC
    /// <summary>
    /// Its movement picks the vertical or horizontal layout path and its disableDragIfFits flag
    /// decides whether short lists still refresh on scroll; its panel and transform are what
    /// SetPostion moves.
    /// </summary>
    public TScrollViewTest tScrollView;
    /// <summary>
    /// Cells per row. Values above 1 take the multi-column path only in vertical layouts; the
    /// horizontal path lays out a single line.
    /// </summary>
    public int cellLine = 1;
    /// <summary>
    /// Step in local units between columns, and between items in horizontal layouts; it is also the
    /// scroll distance that counts as one item when finding the first visible index.
    /// </summary>
    public int cellWidth;
    /// <summary>
    /// Step in local units between rows in vertical layouts; it also divides the scroll offset to
    /// find the first visible row.
    /// </summary>
    public int cellHeight;

    #endregion

    #region Private


    /// <summary>
    /// Data source that reports the item count and binds item data to a pooled cell through
    /// UpdateSlotData(cell, itemIndex).
    /// </summary>
    private UIListControllerBase listController;
    /// <summary>
    /// Prefab cloned once per pool slot in CreateListItem; it must carry a UIScrollItemBase
    /// component.
    /// </summary>
    private GameObject object_ScrollPrefab;
    /// <summary>
    /// Cached item count, refreshed from listController only by AddSlot, DeleteSlot and
    /// UpdateAllCellData, so it stays 0 after InitData until one of those runs.
    /// </summary>
    int itemListCount = 0;
    /// <summary>
    /// Ring pool of cells. Length is maxLine, or maxLine * cellLine for multi-column grids, and it
    /// is fixed when InitData runs.
    /// </summary>
    private UIScrollItemBase[] scrollItemList;
    /// <summary>
    /// Ancestor scroll view found in InitData; Update does nothing while this is null.
    /// </summary>
    TScrollViewTest scrollView;

    /// <summary>
    /// Rows (or columns, when horizontal) the pool covers: the number of whole cells that fit in
    /// the panel, rounded up, plus one spare so a partly scrolled row can show at both edges.
    /// </summary>
    int maxLine = 0;

    /// <summary>
    /// Parking position for multi-column cells that have no visible row: one cell beyond the scroll
    /// view's position.
    /// </summary>
    Vector3 defaultPos;

    /// <summary>
    /// Scroll position seen on the last check, y for vertical and x for horizontal; -1 forces a
    /// comparison on the first frame after InitData.
    /// </summary>
    float lastPos = -1f;

    //auto refresh
    UIScrollItemBase lastItem;

    //auto refresh
    UIScrollItemBase firstItem;
    #endregion

    /// <summary>
    /// Returns the cached count rather than asking listController.
    /// </summary>
    int GetListCount()
    {
        return itemListCount;
    }

    #region main function
    void Awake()
    {
        if (tScrollView == null)
        {
            return;
        }
        if (tScrollView.movement != TScrollViewTest.Movement.Horizontal && tScrollView.movement != TScrollViewTest.Movement.Vertical)
        {
            return;
        }
    }

    /// <summary>
    /// Polls the scroll view's position instead of listening for drag events. A move of more than
    /// one cell size in a single frame can skip rows whose cells were never recycled, so it asks
    /// for a full rebind; smaller moves rebind only the cells that wrapped around.
    /// </summary>
    void Update()
    {
        if (scrollView == null)
            return;
        if (tScrollView.movement == TScrollViewTest.Movement.Vertical)
        {
            float newPos = scrollView.transform.localPosition.y;
            if (newPos != lastPos)
            {
                // With disableDragIfFits off, a list shorter than the pool window can still be
                // dragged. All of its items are already placed, so only the position is recorded.
                if (tScrollView.disableDragIfFits == false)
                {
                    if (cellLine > 1)
                    {
                        // For example maxLine 6 and cellLine 3 give 18 cells, so a list of 17
                        // items skips the refresh here.
                        if (itemListCount < maxLine * cellLine)
                        {
                            lastPos = scrollView.transform.localPosition.y;

                            return;
                        }
                    }
                    else
                    {
                        if (itemListCount < maxLine)
                        {
                            lastPos = scrollView.transform.localPosition.y;

                            return;
                        }
                    }

                }
                float intervalPos;
                // Absolute distance scrolled since the last frame, compared against one row
                // height.
                if (lastPos > newPos)
                    intervalPos = lastPos - newPos;
                else
                    intervalPos = newPos - lastPos;
                if (intervalPos > cellHeight)
                {
                    // Moved more than one row this frame, for example 250 units with cellHeight
                    // 100, so every visible cell is rebound.
                    Validate(true, true);
                }
                else
                {
                    Validate(true, false);
                }
                // Recorded after Validate so the next frame measures from the position just used.
                lastPos = scrollView.transform.localPosition.y;
            }

        }
        else
        {
            // Horizontal path: only cellLine 1 is considered, so the fits check uses maxLine
            // alone.
            if (scrollView.transform.localPosition.x != lastPos)
            {
                float newPos = scrollView.transform.localPosition.x;
                if (newPos != lastPos)
                {
                    if (tScrollView.disableDragIfFits == false && (itemListCount < maxLine))
                    {
                        lastPos = scrollView.transform.localPosition.x;

                        return;
                    }
                    float intervalPos;
                    if (lastPos > newPos)
                        intervalPos = lastPos - newPos;
                    else
                        intervalPos = newPos - lastPos;
                    // Same rule as the vertical path, measured in column widths.
                    if (intervalPos > cellWidth)
                    {
                        Validate(true, true);
                    }
                    else
                        Validate(true, false);

                    lastPos = scrollView.transform.localPosition.x;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Must run before any other public call, because it sets up the controller, scroll view,
    /// maxLine and pool those calls depend on. Calling it again allocates and fills a new pool, and
    /// the cells created earlier stay children of this object.
    /// </summary>
    public void InitData(UIListControllerBase inListController, GameObject inPrefab)
    {
        listController = inListController;
        object_ScrollPrefab = inPrefab;
        if (scrollView == null)
        {
            // Found only once; later calls keep the first scroll view found.
            scrollView = NGUITools.FindInParents<TScrollViewTest>(gameObject);
        }
        // Reposition has to run before the pool is sized, because it computes maxLine from the
        // panel.
        Reposition();
        if (cellLine > 1)
        {
            // One slot per cell in the window, for example 6 rows times 3 columns gives 18 slots.
            scrollItemList = new UIScrollItemBase[maxLine * cellLine];

        }
        else
        {
            scrollItemList = new UIScrollItemBase[maxLine];
        }
        // Pool cells get no data here; binding happens on the next UpdateAllCellData, AddSlot,
        // DeleteSlot, SetPostion or scroll-triggered Validate.
        CreateListItem();
    }

    /// <summary>
    /// /1.Update Bounds
    /// </summary>
    /// <param name="count"></param>
    void UpdateBounds(int count)
    {
        // Builds a content box running from this grid's local position to count cells past it
        // along the scroll axis. For example, with the grid at y 0, count 10 and cellHeight 100,
        // the box reaches y -1000, which gives the scroll view 10 rows of extent.
        Vector3 center;
        center = new Vector3();
        if (tScrollView.movement == TScrollViewTest.Movement.Vertical)
        {
            center.x = -transform.localPosition.x;
            // Rows grow downward, so the far end is below the grid.
            center.y = transform.localPosition.y - count * cellHeight;
            center.z = transform.localPosition.z;
        }
        else
        {
            // Columns grow to the right, so the far end is at larger x.
            center.x = transform.localPosition.x + count * cellWidth;
            center.y = -transform.localPosition.y;
            center.z = transform.localPosition.z;
        }
        // A unit-sized box at the far end, then widened to include the grid position, so its size
        // follows count.
        Bounds newBound = new Bounds(center, Vector3.one);
        newBound.Encapsulate(transform.localPosition);

        // The new bounds are handed to the scroll view, and its scrollbars and clamping are
        // updated at once. When the list shrinks this can pull the view back inside the content.
        scrollView.bounds = newBound;
        scrollView.UpdateScrollbars(true);
        scrollView.RestrictWithinBounds(true);
    }

    /// <summary>
    /// Public wrapper for a full recount and rebind, for example after item data changed without a
    /// change in count.
    /// </summary>
    public void UpdateAllInform()
    {
        UpdateAllCellData();
    }

    /// <summary>
    /// Called after the controller already holds the new item. Bounds and maxLine are refreshed for
    /// any layout, but cells are rebound only in multi-column vertical grids, starting from the row
    /// of inIndex.
    /// </summary>
    public void AddSlot(int inIndex)
    {
        itemListCount = listController.GetListCount();
        if (cellLine > 1)
        {
            // Row count rounded up. For example, 10 items with cellLine 3 gives 3 full rows plus
            // 1, so 4 rows.
            int adjItemCount = itemListCount / cellLine;
            if (itemListCount % cellLine != 0)
                adjItemCount += 1;

            UpdateBounds(adjItemCount);

        }
        else
        {
            UpdateBounds(itemListCount);
        }

        // Updates maxLine and defaultPos after the bounds change may have moved the view.
        Reposition();

        if (tScrollView.movement == TScrollViewTest.Movement.Vertical)
        {
            if (cellLine > 1)
            {
                RefreshAddListVerColume(inIndex);
            }
            else
            {
            }
        }
        else
        {
        }

    }

    /// <summary>
    /// Mirrors AddSlot for a removal already applied in the controller. Only multi-column vertical
    /// grids rebind their cells here.
    /// </summary>
    public void DeleteSlot(int inIndex)
    {
        itemListCount = listController.GetListCount();
        // After a removal, the cell that showed the final item may have nothing left to show. The
        // refresh below rebinds from the removal row down and reactivates it if it still does; a
        // removal in a row below that cell leaves it as it is.
        if (lastItem && inIndex / cellLine * -cellHeight >= lastItem.transform.localPosition.y)
            lastItem.gameObject.SetActive(false);
        if (cellLine > 1)
        {
            int adjItemCount = itemListCount / cellLine;
            if (itemListCount % cellLine != 0)
                adjItemCount += 1;

            UpdateBounds(adjItemCount);

        }
        else
        {
            UpdateBounds(itemListCount);
        }

        Reposition();

        if (tScrollView.movement == TScrollViewTest.Movement.Vertical)
        {
            if (cellLine > 1)
            {
                RefreshListDelVerColumn(inIndex);
            }
            else
            {
            }
        }
        else
        {
        }

    }

    /// <summary>
    /// //2. Send Message to CellszList
    /// </summary>
    /// <param name="inMethodName"></param>

    public void SendMessageFromCellList(string inMethodName)
    {
        // Reaches every pool cell, hidden ones included; cells without a matching method are
        // ignored.
        for (int i = 0; i < scrollItemList.Length; i++)
        {
            scrollItemList[i].SendMessage(inMethodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// //3. Send Message to CellszList
    /// </summary>
    /// <param name="inMethodName"></param>

    public void SendMessageFromCellList(string inMethodName, int inIndex)
    {
        // inIndex is a pool slot and not a list item index, since slots are reused for different
        // items as the view scrolls. Out-of-range slots are ignored.
        if ((inIndex >= scrollItemList.Length) || (inIndex < 0))
            return;

        scrollItemList[inIndex].SendMessage(inMethodName, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Scrolls so the item at inIndex sits at the top, clamped so the window does not start too
    /// late in the list, then rebinds every cell.
    /// </summary>
    public void SetPostion(int inIndex)
    {
        //4.set postion

        if (tScrollView.movement == TScrollViewTest.Movement.Vertical)
        {
            if (cellLine > 1)
            {
                // Multi-column clamp: the margin is the number of items from the last allowed
                // start to the end of the list.
                int remaindItemCount = itemListCount % cellLine;
                if (remaindItemCount == 0)
                {
                    //나머지가 0인 경
                    int margin = (maxLine - 1) * cellLine;
                    // For example 30 items, cellLine 3 and maxLine 6 give a margin of 15, so an
                    // index above 15 becomes 15, which is row 5.
                    if (inIndex > (itemListCount - (margin)))
                    {
                        inIndex = itemListCount - (margin);
                    }
                }
                else
                {
                    //나머지가 0이 아닌 경
                    int margin = (maxLine - 2) * cellLine;
                    // For example 31 items (remainder 1), cellLine 3 and maxLine 6 give margin 12
                    // + 1 = 13, so the largest index is 18, which is row 6.
                    margin += remaindItemCount;
                    if (inIndex > (itemListCount - (margin)))
                    {
                        inIndex = itemListCount - (margin);
                    }
                }
                // Scrolling snaps to whole rows: index 16 with cellLine 3 becomes row 5, or 500
                // units with cellHeight 100.
                int tempIndex = inIndex / cellLine;
                float pos = tempIndex * cellHeight;
                // The panel's clip offset and the scroll view's position are set to opposite
                // values, so the same content region stays in view while the scroll view moves.
                tScrollView.panel.clipOffset = new Vector2(0, -pos);
                tScrollView.transform.localPosition = new Vector3(0, pos, 0);

                UpdateAllCellData();
            }
            else
            {
                // Single-column clamp. For example 20 items and maxLine 6 give a largest start
                // index of 15.
                if (inIndex > (itemListCount - (maxLine - 1)))
                {
                    inIndex = itemListCount - (maxLine - 1);
                }

                float pos = inIndex * cellHeight;
                tScrollView.panel.clipOffset = new Vector2(0, -pos);
                tScrollView.transform.localPosition = new Vector3(0, pos, 0);

                UpdateAllCellData();
            }
        }
        else
        {
            // Horizontal uses the same clamp. The view moves left, to negative x, while the clip
            // offset moves right.
            if (inIndex > (itemListCount - (maxLine - 1)))
            {
                inIndex = itemListCount - (maxLine - 1);
            }

            float pos = inIndex * cellWidth;
            tScrollView.panel.clipOffset = new Vector2(pos, 0);
            tScrollView.transform.localPosition = new Vector3(-pos, 0, 0);

            UpdateAllCellData();
        }
    }

    /// <summary>
    /// Full rebuild: recount, refresh the bounds, recompute maxLine, then Validate(false, true),
    /// which stops scroll momentum and rebinds every visible cell.
    /// </summary>
    void UpdateAllCellData()
    {
        itemListCount = listController.GetListCount();

        if (cellLine > 1)
        {
            int adjItemCount = itemListCount / cellLine;
            if (itemListCount % cellLine != 0)
                adjItemCount += 1;

            UpdateBounds(adjItemCount);
        }
        else
        {
            UpdateBounds(itemListCount);
        }

        Reposition();

        Validate(false, true);
    }

    #region Utility Method

    /// <summary>
    /// Recomputes maxLine from the live panel size but does not resize the pool, so it should match
    /// the maxLine used when InitData built the pool. For example, panel height 450 and cellHeight
    /// 100 give ceil(4.5) + 1 = 6.
    /// </summary>
    void Reposition()
    {
        if (tScrollView.movement == TScrollViewTest.Movement.Vertical)
        {
            defaultPos = scrollView.transform.localPosition;
            // Unused multi-column cells are parked one row below the scroll view's position.
            defaultPos.y -= cellHeight;

            float height = scrollView.panel.height;

            maxLine = Mathf.CeilToInt(height / cellHeight) + 1;
        }
        else
        {
            defaultPos = scrollView.transform.localPosition;
            defaultPos.x += cellWidth;

            float width = scrollView.panel.width;

            maxLine = Mathf.CeilToInt(width / cellWidth) + 1;
        }
    }

    /// <summary>
    /// Routes to one of three layouts. Scroll is true when called from Update; RefreshAll rebinds
    /// every visible cell instead of only the ones that wrapped.
    /// </summary>
    void Validate(bool Scroll, bool RefreshAll)
    {
        if (tScrollView.movement == TScrollViewTest.Movement.Vertical)
        {
            if (cellLine > 1)
            {
                UpdateListVerColumn(Scroll, RefreshAll);
            }
            else
            {
                UpdateListVer(Scroll, RefreshAll);
            }
        }
        else
        {
            UpdateListHor(Scroll, RefreshAll);

        }
    }

    /// <summary>
    /// Single-column vertical refresh. The pool works as a ring where row i uses slot i % maxLine.
    /// For example, with cellHeight 100 and maxLine 6, a scroll of 250 gives first row 2, so rows 2
    /// through 7 use slots 2, 3, 4, 5, 0 and 1.
    /// </summary>
    void UpdateListVer(bool scroll, bool RefreshAll)
    {
        if (RefreshAll == true)
        {
            for (int i = 0; i < scrollItemList.Length; i++)
            {
                // A full refresh hides everything first, so cells past the end of a shorter list
                // stay hidden; the loop below turns visible ones back on.
                scrollItemList[i].gameObject.SetActive(false);
            }
        }

        Vector3 v = scrollView.panel.transform.localPosition;

        if (!scroll && RefreshAll==true)
        {
            // Stops momentum from a drag so the forced rebuild is not overtaken by further motion.
            scrollView.StopScroll();
            if (scrollItemList.Length < maxLine && v.y != 0f)
            {
                v.y = 0f;
                scrollView.panel.clipOffset.Set(0f, 0f);
            }
        }

        // Negative offsets, such as overscroll past the top, count as row 0.
        float scrollPosY = Mathf.Max(v.y, 0f);

        int itemCountScrolled = Mathf.FloorToInt(scrollPosY / cellHeight);
        // Rows past the end of the list are not shown, even when the window has room for them.
        int itemCountVisible = Mathf.Min(itemListCount, itemCountScrolled + maxLine);

        float totalHeight = itemCountScrolled * cellHeight;
        // Position of the row one past the window bottom. The first row's slot sat there when it
        // held row first + maxLine, so finding it there means the view scrolled up and the slot
        // needs new data.
        float minYPos = -(maxLine * cellHeight + totalHeight);
        // Position of the row just above the window. The last row's slot held that row before, so
        // finding it there means the view scrolled down and it needs new data.
        float maxYPos = -(totalHeight - cellHeight);
        float defaultY = -(totalHeight);

        UIScrollItemBase item;
        int itemIndex = itemCountScrolled % maxLine;
        if (itemIndex >= maxLine)
            itemIndex = 0;
        for (int i = itemCountScrolled; i < itemCountScrolled + maxLine; ++i)
        {
            item = scrollItemList[itemIndex];

            if (i < itemCountVisible)
            {
                if (!item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                }

                if (RefreshAll == true)
                {
                    listController.UpdateSlotData(item, i);
                }
                else
                {
                    // Without RefreshAll only wrapped cells are rebound, which keeps the work per
                    // frame to about one cell per row crossed.
                    if (i == itemCountScrolled && item.transform.localPosition.y == minYPos)
                    {
                        listController.UpdateSlotData(item, i);
                    }
                    else if (i == itemCountScrolled && item.transform.localPosition.y == defaultY)
                    {
                        listController.UpdateSlotData(item, i);
                    }
                    else if (i == itemCountVisible - 1)
                    {
                        if (item.transform.localPosition.y == maxYPos)
                        {
                            listController.UpdateSlotData(item, i);
                        }
                    }

                }

                // Every visible cell is moved to its row's position, whether or not it was
                // rebound.
                item.transform.localPosition = new Vector3(0f, i * -cellHeight, 0f);
            }

            itemIndex++;
            if (itemIndex >= maxLine)
                itemIndex = 0;
        }
    }

    /// <summary>
    /// Multi-column version of UpdateListVer. Row r starts at pool slot (r % maxLine) * cellLine
    /// and each cell moves one slot on, wrapping at maxLine * cellLine. For example, maxLine 6 and
    /// cellLine 3 with first row 7 start at slot 3.
    /// </summary>
    void UpdateListVerColumn(bool scroll, bool RefreshAll)
    {
        if (RefreshAll == true)
        {
            for (int i = 0; i < scrollItemList.Length; i++)
            {
                scrollItemList[i].gameObject.SetActive(false);
            }
        }

        Vector3 v = scrollView.panel.transform.localPosition;

        if (!scroll && RefreshAll == true)
        {
            scrollView.StopScroll();
            if (scrollItemList.Length < maxLine && v.y != 0f)
            {
                v.y = 0f;
                scrollView.panel.clipOffset.Set(0f, 0f);
            }
        }

        float scrollPosY = Mathf.Max(v.y, 0f);

        int itemCountScrolled = Mathf.FloorToInt(scrollPosY / cellHeight);
        // Row count rounded up, so a partial last row still counts as visible.
        int oriItemCount = itemListCount / cellLine;
        if (itemListCount % cellLine != 0)
            oriItemCount += 1;
        int itemCountVisible = Mathf.Min(oriItemCount, itemCountScrolled + maxLine);

        float totalHeight = itemCountScrolled * cellHeight;
        float minYPos = -(maxLine * cellHeight + totalHeight);
        float maxYPos = -(totalHeight - cellHeight);
        float defaultY = -(totalHeight);

        UIScrollItemBase item;
        int itemIndex = itemCountScrolled % maxLine;
        if (itemIndex >= maxLine)
            itemIndex = 0;
        else
            itemIndex *= cellLine;

        int arrayLength = maxLine * cellLine;
        int itemIndex_forColumn = 0;
        int itemCount = itemListCount;

        Vector3 pos;

        string str = string.Empty;

        // The cell at the start of the ring for this window, which is the top-left visible cell.
        firstItem = scrollItemList[itemIndex];
        for (int row = itemCountScrolled; row < itemCountScrolled + maxLine; ++row)
        {
            for (int column = 0; column < cellLine; ++column)
            {
                itemIndex_forColumn = row * cellLine + column;
                // Cells past the last item are skipped without moving the slot index, so a partial
                // last row leaves its unused slots as they were.
                if (itemIndex_forColumn < itemCount)
                {
                    item = scrollItemList[itemIndex];
                    str += itemIndex.ToString() + " ";
                    if (row < itemCountVisible)
                    {
                        if (RefreshAll == true)
                        {
                            item.gameObject.SetActive(true);
                            listController.UpdateSlotData(item, itemIndex_forColumn);
                        }
                        else
                        {
                            // Rebinding rules match UpdateListVer: a cell found at the position
                            // one row below the window, or already at the current top, gets the
                            // top row's data, and a cell found one row above the window gets the
                            // bottom row's data.
                            if (row == itemCountScrolled && item.transform.localPosition.y == minYPos)
                            {
                                item.gameObject.SetActive(true);
                                listController.UpdateSlotData(item, itemIndex_forColumn);
                            }
                            else if (row == itemCountScrolled && item.transform.localPosition.y == defaultY)
                            {
                                item.gameObject.SetActive(true);
                                listController.UpdateSlotData(item, itemIndex_forColumn);
                            }
                            else if (row == itemCountVisible - 1)
                            {
                                if (item.transform.localPosition.y == maxYPos)
                                {
                                    item.gameObject.SetActive(true);
                                    listController.UpdateSlotData(item, itemIndex_forColumn);
                                }
                            }
                        }

                        // Reactivates cells that a full refresh hid or that CreateListItem left
                        // inactive, so every cell in a visible row shows.
                        if (!item.gameObject.activeSelf)
                        {
                            item.gameObject.SetActive(true);
                        }

                        pos = item.transform.localPosition;
                        // Columns grow to the right from x 0 and rows grow downward from y 0, both
                        // relative to this grid.
                        pos.x = column * cellWidth;
                        pos.y = row * -cellHeight;
                        item.transform.localPosition = pos;

                        // Ends as the cell of the last visible item in this pass.
                        lastItem = item;
                    }
                    else
                    {
                        // A slot whose row lies past the visible rows is parked at defaultPos.
                        item.transform.localPosition = defaultPos;
                        if ((itemIndex_forColumn >= minYPos) && item.gameObject.activeSelf == true)
                            item.gameObject.SetActive(false);
                    }

                    itemIndex++;
                    if (itemIndex >= arrayLength)
                        itemIndex = 0;
                }
            }
        }


    }

    /// <summary>
    /// Single-line horizontal refresh. It matches UpdateListVer but uses x: item i sits at i *
    /// cellWidth, and the scroll offset is the absolute x of the panel.
    /// </summary>
    void UpdateListHor(bool scroll, bool RefreshAll)
    {
        //#정시 처리
        if (scrollView.dragEffect == TScrollViewTest.DragEffect.MomentumAndSpring)
        {
            // No cells move or rebind while a momentum-and-spring view is springing left.
            if (scrollView.SpringDirection == TScrollViewTest.ESPRING_DIRECTION.Left)
            {
                return;
            }
        }

        if (RefreshAll == true)
        {
            for (int i = 0; i < scrollItemList.Length; i++)
            {
                scrollItemList[i].gameObject.SetActive(false);
            }
        }

        Vector3 v = scrollView.panel.transform.localPosition;

        if (!scroll && RefreshAll)
        {
            scrollView.StopScroll();
            if (scrollItemList.Length < maxLine && v.y != 0f)
            {
                v.y = 0f;
                scrollView.panel.clipOffset.Set(0f, 0f);
            }
        }

        // The panel moves to negative x as content scrolls left, so the absolute value gives the
        // distance scrolled.
        float scrollPosX = Mathf.Max(Mathf.Abs(v.x), 0f);

        int itemCountScrolled = Mathf.FloorToInt(scrollPosX / cellWidth);
        int itemCountVisible = Mathf.Min(itemListCount, itemCountScrolled + maxLine);

        float totalHeight = itemCountScrolled * cellWidth;
        // Slot position one column past the right edge of the window; a first-column cell found
        // there wrapped from the right and needs new data.
        float minYPos = +(maxLine * cellWidth + totalHeight);
        // Slot position one column before the window; a last-column cell found there wrapped from
        // the left.
        float maxYPos = totalHeight - cellWidth;

        UIScrollItemBase item;
        int itemIndex = itemCountScrolled % maxLine;
        if (itemIndex >= maxLine)
            itemIndex = 0;
        for (int i = itemCountScrolled; i < itemCountScrolled + maxLine; ++i)
        {
            item = scrollItemList[itemIndex];

            if (i < itemCountVisible)
            {
                if (!item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(true);
                }

                if (RefreshAll == true)
                {
                    listController.UpdateSlotData(item, i);
                }
                else
                {
                    if (i == itemCountScrolled && item.transform.localPosition.x == minYPos)
                    {
                        listController.UpdateSlotData(item, i);
                    }
                    else if (i == itemCountVisible - 1)
                    {
                        if (item.transform.localPosition.x == maxYPos)
                        {
                            listController.UpdateSlotData(item, i);
                        }
                    }
                }

                // Places the cell at its column whether or not it was rebound.
                item.transform.localPosition = new Vector3(i * cellWidth, 0f, 0f);

            }

            itemIndex++;
            if (itemIndex >= maxLine)
                itemIndex = 0;
        }
    }


    //최초 object 생성  maxLine 만듬
    void CreateListItem()
    {
        //if 여러줄 처리
        if (cellLine > 1)
        {
            //maxLine 수 만큼 곱해서 한 바퀴 돎.
            int itemIndex = 0;
            // Fills the pool row by row, so slot index = row * cellLine + column, the same order
            // the refresh methods walk.
            for (int i = 0; i < maxLine; i++)
            {
                for (int j = 0; j < cellLine; j++)
                {
                    GameObject go = null;
                    go = (GameObject)Object.Instantiate(object_ScrollPrefab);
                    // Cells are parented to this grid, so the positions set by the refresh methods
                    // are relative to it.
                    go.transform.parent = transform;

                    // Layer is copied to the cell and its children so the panel's camera renders
                    // them.
                    if (go.layer != gameObject.layer)
                    {
                        go.layer = gameObject.layer;
                        NGUITools.SetChildLayer(go.transform, gameObject.layer);
                    }

                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    // Names carry column, row and slot, for example "Cell: 2x1 , 5".
                    go.name = string.Format("{0}: {1}x{2} , {3}", go.name, j, i, itemIndex);

                    // Slots stay null if the prefab has no UIScrollItemBase, and later accesses to
                    // them then fail.
                    UIScrollItemBase item = go.GetComponent<UIScrollItemBase>();
                    scrollItemList[itemIndex] = item;
                    itemIndex++;
                }
            }
        }
        else
        {
            for (int i = 0; i < maxLine; i++)
            {
                GameObject go = null;
                go = (GameObject)Object.Instantiate(object_ScrollPrefab);
                go.transform.parent = transform;

                if (go.layer != gameObject.layer)
                {
                    go.layer = gameObject.layer;
                    NGUITools.SetChildLayer(go.transform, gameObject.layer);
                }

                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                // Single-column cells start hidden until a refresh binds and shows them.
                go.SetActive(false);
                go.name = string.Format("{0}: {1}", go.name, i);

                UIScrollItemBase item = go.GetComponent<UIScrollItemBase>();
                scrollItemList[i] = item;
            }
        }
    }

    /// <summary>
    /// 다시 초기화
    /// </summary>
    void RefreshListDelVerColumn(int inStartIndex)
    {
        Vector3 v = scrollView.panel.transform.localPosition;
        scrollView.StopScroll();

        // The lines below clear only the local copy v and a copy of the clip offset, so the scroll
        // position used next is unchanged.
        if (scrollItemList.Length < maxLine && v.y != 0f)
        {
            v.y = 0f;
            scrollView.panel.clipOffset.Set(0f, 0f);
        }

        // Row of the removed item. Rows above it still hold the same items, so rebinding starts
        // here.
        int startLine = inStartIndex / cellLine;

        if (startLine < 0)
            startLine = 0;

        // Pool slot where startLine begins in the ring, in the same layout as UpdateListVerColumn.
        int startLineIndex = startLine % maxLine;
        if (startLineIndex >= maxLine)
            startLineIndex = 0;
        else
            startLineIndex *= cellLine;

        int arrayLength = maxLine * cellLine;
        int oriItemCount = itemListCount / cellLine;
        if (itemListCount % cellLine != 0)
            oriItemCount += 1;

        float scrollPosY = Mathf.Max(v.y, 0f);

        int itemCountScrolled = Mathf.FloorToInt(scrollPosY / cellHeight);
        int itemCountVisible = Mathf.Min(oriItemCount, itemCountScrolled + maxLine);

        // Pool slot of the top visible row, used when rebinding rows between the top of the view
        // and startLine.
        int lastItemIndex = itemCountScrolled % maxLine;
        if (lastItemIndex >= maxLine)
            lastItemIndex = 0;
        else
            lastItemIndex *= cellLine;

        float totalHeight = startLine * cellHeight;
        float minYPos = -(maxLine * cellHeight + totalHeight);
        float maxYPos = -(totalHeight - cellHeight);
        float defaultY = -(totalHeight);

        int itemIndex_forColumn = 0;
        int itemCount = itemListCount;

        Vector3 pos;
        UIScrollItemBase item;

        // Runs only when the item count minus that slot is below the pool size; it then rebinds
        // the rows from the top visible row up to startLine. If startLine is at or above the top
        // row, the loop body does not run.
        if ((itemCount - lastItemIndex) < scrollItemList.Length)
        {
            //startLine 에서 움직이는 라인수) 전 최신화 해 줌. 
            for (int row = itemCountScrolled; row < startLine; ++row)
            {
                for (int column = 0; column < cellLine; ++column)
                {
                    itemIndex_forColumn = row * cellLine + column;
                    item = scrollItemList[lastItemIndex];
                    listController.UpdateSlotData(item, itemIndex_forColumn);
                    item.gameObject.SetActive(true);

                    pos = item.transform.localPosition;
                    pos.x = column * cellWidth;
                    pos.y = row * -cellHeight;
                    item.transform.localPosition = pos;

                    lastItemIndex++;
                    if (lastItemIndex >= arrayLength)
                        lastItemIndex = 0;
                }
            }

        }

        // Rebinds each row from startLine to the last visible row, hides slots past the last item,
        // and leaves lastItem on the final cell that has data.
        for (int row = startLine; row < itemCountVisible; ++row)
        {
            for (int column = 0; column < cellLine; ++column)
            {
                itemIndex_forColumn = row * cellLine + column;
                if (itemIndex_forColumn < itemCount)
                {
                    item = scrollItemList[startLineIndex];

                    listController.UpdateSlotData(item, itemIndex_forColumn);

                    item.gameObject.SetActive(true);
                    lastItem = item;

                    pos = item.transform.localPosition;
                    pos.x = column * cellWidth;
                    pos.y = row * -cellHeight;
                    item.transform.localPosition = pos;
                }
                else
                {
                    item = scrollItemList[startLineIndex];
                    item.gameObject.SetActive(false);
                }
                startLineIndex++;
                if (startLineIndex >= arrayLength)
                    startLineIndex = 0;
            }
        }
    }

    /// <summary>
    /// Insertion counterpart of RefreshListDelVerColumn. It rebinds from the row of inStartIndex
    /// down to the last visible row, because every item after the insertion point shifted by one.
    /// </summary>
    void RefreshAddListVerColume(int inStartIndex)
    {
        Vector3 v = scrollView.panel.transform.localPosition;
        scrollView.StopScroll();

        if (scrollItemList.Length < maxLine && v.y != 0f)
        {
            v.y = 0f;
            scrollView.panel.clipOffset.Set(0f, 0f);
        }

        // Row holding the new item. For example, index 7 with cellLine 3 gives row 2.
        int startLine = inStartIndex / cellLine;

        if (startLine < 0)
            startLine = 0;

        int startLineIndex = startLine % maxLine;
        if (startLineIndex >= maxLine)
            startLineIndex = 0;
        else
            startLineIndex *= cellLine;

        int arrayLength = maxLine * cellLine;
        int oriItemCount = itemListCount / cellLine;
        if (itemListCount % cellLine != 0)
            oriItemCount += 1;

        float scrollPosY = Mathf.Max(v.y, 0f);

        int itemCountScrolled = Mathf.FloorToInt(scrollPosY / cellHeight);
        // Rows past the new row count or the window's bottom need no rebinding.
        int itemCountVisible = Mathf.Min(oriItemCount, itemCountScrolled + maxLine);

        float totalHeight = startLine * cellHeight;
        float minYPos = -(maxLine * cellHeight + totalHeight);
        float maxYPos = -(totalHeight - cellHeight);
        float defaultY = -(totalHeight);

        int itemIndex_forColumn = 0;
        int itemCount = itemListCount;

        Vector3 pos;
        UIScrollItemBase item;
        for (int row = startLine; row < itemCountVisible; ++row)
        {
            for (int column = 0; column < cellLine; ++column)
            {
                itemIndex_forColumn = row * cellLine + column;
                // Cells past the new last item in a partial row are hidden but still move the slot
                // index, so the next row starts at its own ring position.
                if (itemIndex_forColumn < itemCount)
                {
                    item = scrollItemList[startLineIndex];

                    listController.UpdateSlotData(item, itemIndex_forColumn);

                    item.gameObject.SetActive(true);
                    // Tracks the cell of the final item that DeleteSlot checks later.
                    lastItem = item;

                    pos = item.transform.localPosition;
                    pos.x = column * cellWidth;
                    pos.y = row * -cellHeight;
                    item.transform.localPosition = pos;
                }
                else
                {
                    item = scrollItemList[startLineIndex];
                    item.gameObject.SetActive(false);
                }

                // Wraps at the pool length so rows past the end of the ring reuse slots from its
                // start.
                startLineIndex++;

                if (startLineIndex >= arrayLength)
                    startLineIndex = 0;
            }
        }
    }

    #endregion

}
