/*
 * After a click, plays the optional sound, then equips or unequips the assigned pet in the slot of
 * this type, depending on the toggle's new state.
 */
using UnityEngine;

public class SpecialTypePetButtonController : MonoBehaviour
{
	public Lobby.Inventory.PetInventoryController.PetEquipType type;
	public UIToggle toggle;
	public UISoundController soundController;

	public Lobby.Inventory.SlotData pet;

	private void OnClick()
	{
		if (soundController)
		{
			soundController.Play();
		}

		if (toggle.value)
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.EquipSpecialTypePet(type, pet.UniqueId);
		}
		else
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.UnequipSpecialTypePet(type, pet.UniqueId);
		}
	}
}
