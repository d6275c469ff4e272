using UnityEngine;

/// <summary>
/// TCustomGrid용 스크롤 뷰: 내용의 범위(bounds)를 그리드가 직접 정하고, 되돌아가는(spring) 방향을 알려준다.
/// </summary>
public class TScrollViewTest : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public enum DragEffect { None, Momentum, MomentumAndSpring }
	public enum ESPRING_DIRECTION { None, Left, Right, Up, Down }

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	// 내용이 보이는 영역에 다 들어가면 끌지 않는다
	public bool disableDragIfFits = false;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	// 지금 되돌아가고 있는 방향 (멈춰 있으면 None)
	public ESPRING_DIRECTION SpringDirection = ESPRING_DIRECTION.None;

	private UIPanel mPanel;
	private Bounds mBounds;
	private bool mBoundsSet = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	// 그리드가 정해 준 범위, 정하지 않았으면 자식 위젯들의 범위 (이 오브젝트 기준)
	public Bounds bounds
	{
		get { return mBoundsSet ? mBounds : NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
		set { mBounds = value; mBoundsSet = true; }
	}

	private bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	private bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	/// <summary>
	/// 되돌아가는 움직임을 멈춘다.
	/// </summary>
	public void StopScroll()
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		if (spring != null) spring.enabled = false;
		SpringDirection = ESPRING_DIRECTION.None;
	}

	/// <summary>
	/// 보이는 영역이 범위의 어디에 있는지(0~1)를 스크롤바에 옮긴다.
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		UIPanel p = panel;
		if (p == null) return;
		if (recalculateBounds && !mBoundsSet) mBounds = bounds;
		Bounds b = bounds;
		Vector4 clip = p.finalClipRegion;
		if (horizontalScrollBar != null)
		{
			float range = b.size.x - clip.z;
			horizontalScrollBar.value = range > 0f ? Mathf.Clamp01((clip.x - clip.z * 0.5f - b.min.x) / range) : 0f;
		}
		if (verticalScrollBar != null)
		{
			float range = b.size.y - clip.w;
			verticalScrollBar.value = range > 0f ? Mathf.Clamp01((b.max.y - (clip.y + clip.w * 0.5f)) / range) : 0f;
		}
	}

	/// <summary>
	/// 내용이 보이는 영역을 덮도록 되돌린다: instant이면 바로, 아니면 되돌아가는 움직임으로. 움직였으면 true.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		Vector4 clip = p.finalClipRegion;
		Vector2 areaMin = new Vector2(clip.x - clip.z * 0.5f, clip.y - clip.w * 0.5f);
		Vector2 areaMax = new Vector2(clip.x + clip.z * 0.5f, clip.y + clip.w * 0.5f);
		Vector2 offset = NGUIMath.ConstrainRect(b.min, b.max, areaMin, areaMax);
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		if (offset.sqrMagnitude <= 0.1f) return false;

		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
		{
			if (Mathf.Abs(offset.x) >= Mathf.Abs(offset.y)) SpringDirection = offset.x < 0f ? ESPRING_DIRECTION.Left : ESPRING_DIRECTION.Right;
			else SpringDirection = offset.y > 0f ? ESPRING_DIRECTION.Up : ESPRING_DIRECTION.Down;
			SpringPanel spring = SpringPanel.Begin(gameObject, transform.localPosition + new Vector3(offset.x, offset.y, 0f), 13f);
			spring.onFinished = () => { SpringDirection = ESPRING_DIRECTION.None; };
		}
		else
		{
			transform.localPosition += new Vector3(offset.x, offset.y, 0f);
			p.clipOffset = new Vector2(p.clipOffset.x - offset.x, p.clipOffset.y - offset.y);
			SpringDirection = ESPRING_DIRECTION.None;
		}
		return true;
	}
}
