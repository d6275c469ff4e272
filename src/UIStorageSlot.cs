using UnityEngine;

/// <summary>
/// Item slot element specific to the Item Storage from the inventory example.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// Inventory that the slot observes.
	/// </summary>

	public UIItemStorage storage;
	
	/// <summary>
	/// Inventory slot to obseve and replace.
	/// </summary>

	public int slot = 0;
	
	/// <summary>
	/// Return the assigned item.
	/// </summary>

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }
	
	/// <summary>
	/// Replace the inventory slot's item with the specified one.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
