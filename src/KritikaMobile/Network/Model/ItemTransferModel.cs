using System;

namespace KritikaMobile.Network.Model
{
	/// <summary>
	/// Answer of Inventory/Transfer: the cash left after the ticket and the item that was moved to
	/// the other character.
	/// </summary>
	[Serializable]
	public class ItemTransferModel
	{
		public int cash;
		public InventoryModel item;
	}
}
