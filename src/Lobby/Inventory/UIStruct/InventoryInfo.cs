using StaticData;

namespace Lobby.Inventory.UIStruct
{
	/// <summary>
	/// One inventory tab as the screens see it: which tab, how many items it holds and how many
	/// slots it has (InventoryManager.GetInventoriesInfo gives one per inventory).
	/// </summary>
	public class InventoryInfo
	{
		public ItemData.InventoryTabType InvenType;
		public int ItemCount;
		public int Size;

		public InventoryInfo(ItemData.InventoryTabType invenType, int itemCount, int size)
		{
			InvenType = invenType;
			ItemCount = itemCount;
			Size = size;
		}
	}
}
