/*
 * Contract for a pet inventory page that receives slot lists, enhancement and combine outcomes,
 * and selection or equip events from its caller.
 */
using Lobby.Inventory;
using StaticData;
using System.Collections.Generic;
public interface IPetPage
{
	void SetPetList(List<SlotData> petList);
	void SetMaterialList(List<SlotData> materialList);
	void SetActive(bool value);
	/// <summary>
	/// The three status snapshots arrive in this order: original, current, next.
	/// </summary>
	void ResultPetEnhanceData(ClassData.Status originalStatus, ClassData.Status currentStatus, ClassData.Status nextStatus);
	void ShowEnhanceResult(bool success);
	void SpecialTypePetEquipped(PetInventoryController.PetEquipType type);
	void SpecialTypePetUnequipped(PetInventoryController.PetEquipType type);
	void PetEnhanceResult(SlotData result, bool success);
	void PetCombineResult(bool success);
	void UpdateEssenceAndLapis();
	void PetSelected(SlotData pet);
	void PetEquiped(SlotData pet, bool isActived);
	void Canceled();
	void Activated();
}
