using UnityEngine;

/// <summary>
/// TCustomGrid에 목록을 대는 컨트롤러: 항목 수와, 한 칸에 항목을 채우는 방법.
/// </summary>
public abstract class UIListControllerBase : MonoBehaviour
{
	public abstract int GetListCount();

	public abstract void UpdateSlotData(UIScrollItemBase item, int index);
}
