// Stand-in for the NGUI library: NGUITools (hierarchy helpers) and NGUIMath (widget bounds and constraints).
using UnityEngine;

public static class NGUITools
{
	// The first T on the object or on any object above it.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	// A game object leaves its parent at once, so lookups in the same frame no longer find it; it is destroyed at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}
}

public static class NGUIMath
{
	// Share of the size that lies left of (x) and below (y) the pivot.
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		int col = (int)pv % 3, row = (int)pv / 3;
		return new Vector2(col * 0.5f, 1f - row * 0.5f);
	}

	// Bounds of the active widgets under content, in the local space of relativeTo.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(corner);
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		if (any) b.SetMinMax(min, max);
		return b;
	}

	// Offset that moves content [min, max] so it covers the area; content smaller than the area keeps to its left and top edges.
	public static Vector2 ConstrainRect(Vector2 min, Vector2 max, Vector2 areaMin, Vector2 areaMax)
	{
		Vector2 offset = Vector2.zero;
		if (max.x - min.x <= areaMax.x - areaMin.x) offset.x = areaMin.x - min.x;
		else if (min.x > areaMin.x) offset.x = areaMin.x - min.x;
		else if (max.x < areaMax.x) offset.x = areaMax.x - max.x;
		if (max.y - min.y <= areaMax.y - areaMin.y) offset.y = areaMax.y - max.y;
		else if (max.y < areaMax.y) offset.y = areaMax.y - max.y;
		else if (min.y > areaMin.y) offset.y = areaMin.y - min.y;
		return offset;
	}

	// Moves from towards to, closing the share of the gap that strength gives over deltaTime.
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		float t = 1f - Mathf.Exp(-strength * deltaTime);
		return Vector3.Lerp(from, to, t);
	}
}
