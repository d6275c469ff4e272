// Stand-in for the NGUI library: UIGrid (children on a fixed cell grid), UITable (children stacked by their own sizes) and UIWrapContent (recycled children of a scroll view).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public bool repositionNow = false;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Insertion sort keeps equal children in hierarchy order.
	internal static void SortStable(List<Transform> list, System.Comparison<Transform> cmp)
	{
		if (cmp == null) return;
		// NGUI sorts these lists with List.Sort, which does not keep equal children in their
		// hierarchy order as this insertion sort does.
		for (int i = 1; i < list.Count; ++i)
		{
			Transform t = list[i];
			int j = i - 1;
			while (j >= 0 && cmp(list[j], t) > 0) { list[j + 1] = list[j]; --j; }
			list[j + 1] = t;
		}
	}

	internal static System.Comparison<Transform> Comparer(int sorting, System.Comparison<Transform> custom)
	{
		switch (sorting)
		{
			// The comparison here is ordinal, but NGUI's name sorting uses string.Compare, which
			// is culture-aware, so names that differ in case or accents can come out in another
			// order.
			case (int)Sorting.Alphabetic: return (a, b) => string.CompareOrdinal(a.name, b.name);
			case (int)Sorting.Horizontal: return (a, b) => a.localPosition.x.CompareTo(b.localPosition.x);
			case (int)Sorting.Vertical: return (a, b) => b.localPosition.y.CompareTo(a.localPosition.y);
			case (int)Sorting.Custom: return custom;
		}
		return null;
	}

	// The children that take part in the layout, in layout order.
	public List<Transform> GetChildList()
	{
		return ChildList(transform, hideInactive, Comparer((int)sorting, onCustomSort));
	}

	// The children of t (only the active ones when hideInactive), sorted by cmp.
	internal static List<Transform> ChildList(Transform t, bool hideInactive, System.Comparison<Transform> cmp)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		SortStable(list, cmp);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		ResetPosition(GetChildList());
	}

	// Lays out the other children without this one; the caller keeps or destroys it.
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		ResetPosition(list);
		return true;
	}

	public void Reposition()
	{
		ResetPosition(GetChildList());
		if (onReposition != null) onReposition();
	}

	// Cell (x, y) sits at (x * cellWidth, -y * cellHeight); a line holds maxPerLine cells (0: no limit).
	void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0f) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0f) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else if (arrangement == Arrangement.Horizontal) pos = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
			else pos = new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot == UIWidget.Pivot.TopLeft || arrangement == Arrangement.CellSnap) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float cols = arrangement == Arrangement.Horizontal ? maxX : maxY, rows = arrangement == Arrangement.Horizontal ? maxY : maxX;
		Vector3 shift = new Vector3(Mathf.Lerp(0f, cols * cellWidth, po.x), Mathf.Lerp(-rows * cellHeight, 0f, po.y), 0f);
		foreach (Transform t in list) t.localPosition -= shift;
	}
}

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow = false;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public List<Transform> GetChildList()
	{
		return UIGrid.ChildList(transform, hideInactive, UIGrid.Comparer((int)sorting, onCustomSort));
	}

	// Rows and columns take the size of their largest child (its widgets' bounds) plus padding on each side; columns 0 means one row.
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int n = list.Count;
		int cols = columns > 0 ? columns : Mathf.Max(n, 1);
		int rows = (n + cols - 1) / cols;
		Bounds[] bounds = new Bounds[n];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < n; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < n; ++c)
			{
				int i = r * cols + c;
				Bounds b = bounds[i];
				Vector3 pos = list[i].localPosition;
				pos.x = x + padding.x - b.min.x;
				pos.y = direction == Direction.Down ? -(y + padding.y) - b.max.y : y + padding.y - b.min.y;
				list[i].localPosition = pos;
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public bool hideInactive = false;
	public OnInitializeItem onInitializeItem;

	List<Transform> mChildren = new List<Transform>();
	UIPanel mPanel;
	UIScrollView mScroll;
	bool mHorizontal = false;
	Vector2 mLastOffset;

	void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
	}

	// Wraps again whenever the scroll view's clip area has moved.
	void Update()
	{
		if (mPanel == null || mPanel.clipOffset == mLastOffset) return;
		WrapContent();
	}

	void CacheScrollView()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		mHorizontal = mScroll != null && mScroll.movement == UIScrollView.Movement.Horizontal;
	}

	void CollectChildren()
	{
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeInHierarchy) mChildren.Add(t);
		}
	}

	// Orders the children along the scroll direction (left to right, top to bottom) and lines them up itemSize apart.
	public void SortBasedOnScrollMovement()
	{
		CacheScrollView();
		CollectChildren();
		if (mHorizontal) UIGrid.SortStable(mChildren, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else UIGrid.SortStable(mChildren, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions();
	}

	public void SortAlphabetically()
	{
		CacheScrollView();
		CollectChildren();
		// Ordinal here as well, unlike NGUI, which compares names with string.Compare for this
		// sorting.
		UIGrid.SortStable(mChildren, (a, b) => string.CompareOrdinal(a.name, b.name));
		ResetChildPositions();
	}

	void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	int RealIndex(Vector3 pos) { return Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize); }

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null) onInitializeItem(item.gameObject, index, RealIndex(item.localPosition));
	}

	// Children that fall more than half the strip's length behind the visible centre jump to its other end, within minIndex..maxIndex (equal: no limit).
	public void WrapContent()
	{
		if (mPanel == null) CacheScrollView();
		if (mPanel == null || mChildren.Count == 0 || itemSize <= 0) return;
		mLastOffset = mPanel.clipOffset;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		Vector3 center = Vector3.Lerp(transform.InverseTransformPoint(corners[0]), transform.InverseTransformPoint(corners[2]), 0.5f);
		bool allWithinRange = true;
		// This stub has no cullContent, so children outside the visible area stay active; NGUI's
		// UIWrapContent switches them off by default.
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			bool moved = false;
			// Here a child keeps jumping by the strip's full length until it lies within extents
			// of the centre; NGUI's UIWrapContent moves each child at most one jump per call.
			for (;;)
			{
				Vector3 pos = t.localPosition;
				float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
				float shift = distance < -extents ? extents * 2f : distance > extents ? -extents * 2f : 0f;
				if (shift == 0f) break;
				if (mHorizontal) pos.x += shift; else pos.y += shift;
				int realIndex = RealIndex(pos);
				if (minIndex != maxIndex && (realIndex < minIndex || realIndex > maxIndex)) { allWithinRange = false; break; }
				t.localPosition = pos;
				moved = true;
			}
			if (moved) UpdateItem(t, i);
		}
		if (mScroll != null && minIndex != maxIndex)
		{
			mScroll.restrictWithinPanel = !allWithinRange;
			mScroll.InvalidateBounds();
		}
	}
}
