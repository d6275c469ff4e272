// Stand-in for the NGUI library: UIPanel (clip region, alpha, depth), UIRoot (scaling height) and UICamera (current touch state).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	public Clipping clipping = Clipping.None;
	public List<UIWidget> widgets = new List<UIWidget>();
	float mAlpha = 1f;
	int mDepth = 0;
	Vector2 mClipOffset = Vector2.zero;
	Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	// Centre (x, y) and size (z, w) of the clip area in the panel's local space, before clipOffset.
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	// The visible area (centre, size) in local space; without clipping it is the screen, moved by clipOffset.
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (clipping == Clipping.None) return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
		}
	}

	public Vector4 clipRange
	{
		get { return finalClipRegion; }
		set { mClipRange = new Vector4(value.x - mClipOffset.x, value.y - mClipOffset.y, value.z, value.w); }
	}

	// A panel without a clip area sees the whole screen.
	public Vector2 GetViewSize()
	{
		if (clipping != Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		return new Vector2(Screen.width, Screen.height);
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	// Bottom-left, top-left, top-right, bottom-right of the visible area in the panel's local space.
	public override Vector3[] localCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	// Gathers again the widgets that this panel holds, in drawing (depth) order.
	public void Refresh()
	{
		widgets.Clear();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) if (w.panel == this) widgets.Add(w);
		widgets.Sort((a, b) => a.depth.CompareTo(b.depth));
	}

	protected virtual void Start() { Refresh(); }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight { get { return Mathf.Max(manualHeight, 2); } }

	// The root scales its children so that activeHeight units span the screen height.
	protected virtual void Update()
	{
		float s = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (ls.x != s || ls.y != s || ls.z != s) transform.localScale = new Vector3(s, s, s);
	}
}

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class Touch
	{
		public int fingerId;
		public TouchPhase phase = TouchPhase.Began;
		public Vector2 position;
		public int tapCount = 0;
	}

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -100;
}
