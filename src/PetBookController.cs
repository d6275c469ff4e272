/*
 * Shows the pet collection book page. On activation it copies every catalog pet from UIPetManager,
 * stamps each copy with how many pets of that item Id the inventory holds, fills the list and info
 * view, then asks the manager for the pet list. SetPetList passes a list to the info view and
 * selects the first entry, while PetSelected forwards selections to the info view; the remaining
 * page callbacks do nothing here.
 */
using UnityEngine;
using Lobby.Inventory;
using System.Collections.Generic;
using StaticData;
using Lobby;

public class PetBookController : MonoBehaviour, IPetPage {
    public PetListController petListController;
    public UIPetInfoViewController petInfoView;
    [SerializeField]	public GameObject popupPetSet;

    public void ShowPetSetPopup ()
    {
        popupPetSet.SetActive(true);
    }

    public void Activated ()
    {
        petListController.selectedType = UIPetManager.TabMenuType.PetBook;
        petListController.selectedId = 0;

        List<SlotData> totalList = new List<SlotData>();


        foreach (SlotData pet in SingletonMonoBehaviour<UIPetManager>.Instance.totalPetList)
        {
            SlotData item = pet.Clone();
            // Counts owned pets with the same item Id, so a catalog pet owned three times gets
            // StackCount 3 and one never owned gets 0.
            List<SlotData> petList = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList().FindAll(obj => obj.itemData.Id == pet.itemData.Id);
            if(petList.IsNullOrEmpty())
                item.StackCount = 0;
            else
                item.StackCount = petList.Count;

            totalList.Add(item);
            }
        // No sort function is passed here, unlike the merge page, which sorts with
        // StaticFunctions.PetSortFunction.
        petListController.SetList(totalList, null);
            petInfoView.Init();

        // The info view gets the catalog list itself, not the counted copies built above.
        petInfoView.SetTotalPetList(SingletonMonoBehaviour<UIPetManager>.Instance.totalPetList);

        // The book list is built before this request is made, so it does not depend on the list
        // requested here.
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetList();
    }

    public void Canceled ()
    {
    }

    public void PetCombineResult (bool success)
    {
    }

    public void PetEnhanceResult (SlotData result, bool success)
    {
    }

    public void PetEquiped (SlotData pet, bool isActived)
    {
    }

    /// <summary>
    /// Selection handling is left entirely to the info view.
    /// </summary>
    public void PetSelected (SlotData pet)
    {
            petInfoView.PetSelected(pet);
    }

    public void ResultPetEnhanceData (StaticData.ClassData.Status originalStatus, StaticData.ClassData.Status currentStatus, StaticData.ClassData.Status nextStatus)
    {
    }

    public void SetActive (bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetMaterialList (List<SlotData> materialList)
    {
    }

    public void SetPetList (List<SlotData> petList)
    {
        petInfoView.SetPetList(petList);

        // Selecting the first entry after the info view has the new list gives it something to
        // show at once.
        petListController.SelectFirstOne();

        SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_ClearNewMark();
    }

    public void ShowEnhanceResult (bool success)
    {
    }

    public void SpecialTypePetEquipped (PetInventoryController.PetEquipType type)
    {
    }
    
    public void SpecialTypePetUnequipped (PetInventoryController.PetEquipType type)
    {
    }
    
    public void UpdateEssenceAndLapis ()
    {
    }
}
