using Lobby.Inventory;
using StaticData;

/// <summary>
/// 익스 슈페리어 펫 제작에 드는 정수 칸. 펫의 정수 종류 (ItemData.EssenceType, 아이템 id 와 같은 이름) 로
/// 가진 개수를 보고, 모자라지 않으면 필요한 개수만큼 정수 아이콘을 보이고 아니면 칸을 비운다.
/// </summary>
public class EssenceItemSlot : ItemSlot
{
	/// <summary>
	/// 가진 정수가 requiredCount 이상이면 true.
	/// </summary>
	public bool SetEssenceData(SlotData pet, int requiredCount)
	{
		if (pet == null || pet.itemData == null || pet.itemData.EssenceType == ItemData.ItemEssenceType.None)
		{
			SetItemNull();
			return false;
		}

		string essenceId = pet.itemData.EssenceType.ToString();
		bool isEnough = SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(essenceId) >= requiredCount;

		if (isEnough && StaticDataManager.Instance.itemInfo.ContainKey(essenceId))
		{
			SlotData data = new SlotData();
			data.StackCount = requiredCount;
			data.itemData = StaticDataManager.Instance.itemInfo[essenceId];
			SetItemSlotInfo(data);
			SetEquip(false);
			SetIsEquip(false);
		}
		else
		{
			SetItemNull();
		}
		return isEnough;
	}
}
