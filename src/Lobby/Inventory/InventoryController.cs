using StaticData;

namespace Lobby.Inventory
{
	/// <summary>
	/// 장비 탭과 보석 탭: 기본 칸 관리에 더해 조합 승급의 결제 방식 (UpgradeType) 을 가진다.
	/// </summary>
	public class InventoryController : AbstractInventoryController
	{
		// 최대 레벨 장비 승급 때 강화 수치를 어떻게 옮기는지: 안 옮김, 골드로 이월, 캐시로 이월
		public enum UpgradeType
		{
			DEFAULT,
			GOLD_SUCCESSION,
			CASH_SUCCESSION,
		}

		public InventoryController(ItemData.InventoryTabType invenType) : base(invenType)
		{
		}

		// 인벤토리 화면에 새 아이템들을 넘기고 비운다 (새 표시는 한 번만)
		public void GetNewItemList()
		{
			SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_ResultNewItemList(newItemList);
			newItemList.Clear();
		}
	}
}
