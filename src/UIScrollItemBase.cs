using UnityEngine;

/// <summary>
/// TCustomGrid가 재활용하는 스크롤 목록의 한 칸. 목록 컨트롤러(UIListControllerBase.UpdateSlotData)가 내용을 채우고,
/// 그리드는 SendMessage로 칸들에 알린다.
/// </summary>
public class UIScrollItemBase : MonoBehaviour
{
}
