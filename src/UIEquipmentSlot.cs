using UnityEngine;

/// <summary>
/// Item slot displaying currently equipped items in the Inventory Example.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// Source of the visual and logical data.
	/// </summary>

	public InvEquipment equipment;
	
	/// <summary>
	/// Equipment slot to observe and edit.
	/// </summary>

	public InvBaseItem.Slot slot;
	
	/// <summary>
	/// Return the assigned item.
	/// </summary>

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }
	
	/// <summary>
	/// Replace item in the slot with the specified value.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
