// Stand-in for the NGUI library: UIScrollView (moves its content against the panel's clip area), UIDragScrollView and SpringPanel.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public float scrollWheelFactor = 0.25f;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	Bounds mBounds;
	bool mCalculatedBounds = false;
	bool mPressed = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	// The content's extent in this object's local space, measured again after InvalidateBounds.
	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

	public void InvalidateBounds() { mCalculatedBounds = false; }

	// The content moves by relative while the clip area stays where it is on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	// Brings the content back to cover the clip area: at once, or sprung when the drag effect springs.
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		if (b.size.x == 0f && b.size.y == 0f) return false;
		Vector4 clip = p.finalClipRegion;
		Vector2 areaMin = new Vector2(clip.x - clip.z * 0.5f, clip.y - clip.w * 0.5f);
		Vector2 areaMax = new Vector2(clip.x + clip.z * 0.5f, clip.y + clip.w * 0.5f);
		Vector2 offset = NGUIMath.ConstrainRect(b.min, b.max, areaMin, areaMax);
		if (!horizontal || !canMoveHorizontally) offset.x = 0f;
		if (!vertical || !canMoveVertically) offset.y = 0f;
		if (offset.sqrMagnitude <= 0.1f) return false;
		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
			SpringPanel.Begin(gameObject, transform.localPosition + new Vector3(offset.x, offset.y, 0f), 13f);
		else MoveRelative(new Vector3(offset.x, offset.y, 0f));
		return true;
	}

	// 0 shows the left / top end of the content, 1 the right / bottom end.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		// updateScrollbars is ignored because this stub has no scroll bars; NGUI refreshes the
		// view's scroll bars when it is true.
		UIPanel p = panel;
		if (p == null) return;
		InvalidateBounds();
		Bounds b = bounds;
		if (b.size.x == 0f && b.size.y == 0f) return;
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx;
		float top = b.max.y - hy, bottom = b.min.y + hy;
		float cx = canMoveHorizontally ? left + (right - left) * Mathf.Clamp01(x) : clip.x;
		float cy = canMoveVertically ? top + (bottom - top) * Mathf.Clamp01(y) : clip.y;
		MoveRelative(new Vector3(clip.x - cx, clip.y - cy, 0f));
	}

	public void ResetPosition()
	{
		InvalidateBounds();
		SetDragAmount(0f, 0f, false);
	}

	// A wheel step of 1 moves the content by scrollWheelFactor of a 100-unit stride along the scroll direction.
	public void Scroll(float delta)
	{
		if (!enabled || delta == 0f) return;
		// The content moves at once; NGUI adds the wheel delta to scroll momentum and moves the
		// content over the following frames.
		float d = delta * scrollWheelFactor * 100f;
		if (canMoveVertically) MoveRelative(new Vector3(0f, -d, 0f));
		else if (canMoveHorizontally) MoveRelative(new Vector3(d, 0f, 0f));
		if (restrictWithinPanel) RestrictWithinBounds(true);
	}

	public void Press(bool pressed)
	{
		if (!enabled) return;
		if (pressed)
		{
			mPressed = true;
			InvalidateBounds();
			if (onDragStarted != null) onDragStarted();
			return;
		}
		if (!mPressed) return;
		mPressed = false;
		if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None);
		if (onDragFinished != null) onDragFinished();
	}

	public void Drag(Vector2 delta)
	{
		if (!enabled) return;
		Vector3 offset = new Vector3(delta.x, delta.y, 0f);
		if (movement == Movement.Horizontal) offset.y = 0f;
		else if (movement == Movement.Vertical) offset.x = 0f;
		else if (movement == Movement.Custom) offset = new Vector3(offset.x * customMovement.x, offset.y * customMovement.y, 0f);
		// The drag delta moves the content one to one, and nothing glides after release; NGUI
		// projects the touch onto the panel's plane and, with a Momentum drag effect, keeps the
		// content moving after the press ends.
		MoveRelative(offset);
		if (restrictWithinPanel && dragEffect == DragEffect.None) RestrictWithinBounds(true);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScroll;

	// The scroll view above this object unless one was given.
	public UIScrollView scrollView
	{
		get
		{
			if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
			return mScroll;
		}
		set { mScroll = value; }
	}

	void OnPress(bool pressed) { if (enabled && scrollView != null) scrollView.Press(pressed); }
	void OnDrag(Vector2 delta) { if (enabled && scrollView != null) scrollView.Drag(delta); }
	void OnScroll(float delta) { if (enabled && scrollView != null) scrollView.Scroll(delta); }
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	// Pulls the panel's object towards target each frame, keeping the clip area still on screen.
	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - (after.x - before.x), p.clipOffset.y - (after.y - before.y));
		if (!done) return;
		enabled = false;
		if (onFinished == null) return;
		SpringPanel prev = current;
		current = this;
		try { onFinished(); }
		finally { current = prev; }
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
