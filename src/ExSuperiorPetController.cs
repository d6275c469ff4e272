/*
 * Runs the ExSuperior pet tab of the pet UI. On activation it fills a fixed row of item slots with
 * every ExSuperior-grade pet found in the static item data, records this tab as selected on the
 * shared pet list controller, and asks the pet manager for the player's pets. SetPetList then
 * updates the count label and the owned-pet list. Clicking an ExSuperior pet opens the manufacture
 * screen for it, and clicking a Superior pet passes it to that screen as a selection. A finished
 * pet is shown through the summons result popup.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class ExSuperiorPetController : MonoBehaviour, IPetPage
{

    #region 변수
    public PetListController petListController;
    public ExSuperiorPetManufacture manufactureController;

    public PopupPetSummonsResult summonsResult;

    public UILabel petCountLabel;

    public List<ItemSlot> petList;
    public List<UILabel> petNameList;

    /// <summary>
    /// Reused for every count label, so its Length is reset to 0 before each new text is built.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    #endregion


    #region 함수

    // 펫 목록 초기화
    public void InitExSuperiorPetList()
    {
        List<StaticData.ItemData> list = new List<StaticData.ItemData>();

        foreach (StaticData.ItemData item in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo.Values)
        {
            // Keeps only items that are pets and have ExSuperior grade; their order follows the
            // enumeration of the itemInfo dictionary.
            if (item.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET &&
                item.Grade == StaticData.ItemData.ItemGrade.ExSuperior)
            {
                list.Add(item);
            }
        }
        // Every slot is cleared and wired to the list controller first, so slots past the number
        // of pets found stay empty.
        foreach (var item in petList)
        {
            item.SetItemNull();
            item.SetListener(petListController);
        }
        // Indexes petList and petNameList by position, so both must hold at least as many entries
        // as pets found.
        for (int i = 0; i < list.Count; i++)
        {
            petList[i].SetItemSlotInfo(new Lobby.Inventory.SlotData(list[i]));
            petList[i].itemSlotInfo.level = 1;
            // Ids are assigned by position, so the first pet gets 1 and the third gets 3.
            petList[i].itemSlotInfo.UniqueId = i + 1;
            petNameList[i].text = StaticFunctions.GetColorItemGrade(StaticData.ItemData.ItemGrade.ExSuperior) + list[i].Name.Localize();
        }
    }

    public void ShowExSuperiorPetResult(Lobby.Inventory.SlotData exSuperiorPet)
    {
        List<Lobby.Inventory.SlotData> list = new List<Lobby.Inventory.SlotData>();
        list.Add(exSuperiorPet);

        // An open popup is restarted instead of shown again; either way it gets a one-element list
        // with the Highest summons type.
        if (summonsResult.gameObject.activeSelf)
        {
            summonsResult.Restart();
            summonsResult.Init(PetSummonsController.SummonsType.Highest, list);
            summonsResult.OnSetResult(PetSummonsController.SummonsType.Highest);
        }
        else
        {
            summonsResult.Show();
            summonsResult.Init(PetSummonsController.SummonsType.Highest, list);
            summonsResult.OnSetResult(PetSummonsController.SummonsType.Highest);
        }
        // The manufacture screen is closed once its result is displayed.
        manufactureController.Hide();
    }

    #endregion

    #region 인터페이스

    /// <summary>
    /// 탭이 눌렸을 경우 호출되는 함수
    /// </summary>
    public void Activated()
    {
        gameObject.SetActive(true);
        petListController.selectedType = UIPetManager.TabMenuType.ExSuperior;
        // 펫 정보가 있으니 펫 리스트 체크와 UI_PetEquiped 등은 호출하지않음.
        InitExSuperiorPetList();
        petListController.SetMode(PetListController.Mode.DEFAULT);

        // Asks the manager for the player's own pets, separate from the catalog slots filled
        // above.
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetList();
    }
    public void Canceled()
    {
        // Cancelling this tab always returns to the Management tab.
        SingletonMonoBehaviour<UIPetManager>.Instance.ChangeTab(UIPetManager.TabMenuType.Management);
    }
    public void PetCombineResult(bool success)
    {
    }
    public void PetEnhanceResult(Lobby.Inventory.SlotData result, bool success)
    {
    }
    public void PetEquiped(Lobby.Inventory.SlotData pet, bool isActived)
    {
    }
    public void PetSelected(Lobby.Inventory.SlotData pet)
    {
        // 현재 보고있는 탭이 초월이면 클릭한 펫으로 제작하고
        // 그 이외의 펫 일 경우 클릭한 펫을 사용자 선정 펫으로 사용한다.
        if (pet.itemData.Grade == StaticData.ItemData.ItemGrade.ExSuperior)
        {
            manufactureController.Init(pet);
            // This tab is hidden while the manufacture screen takes over.
            gameObject.SetActive(false);
        }
        else if (pet.itemData.Grade == StaticData.ItemData.ItemGrade.Superior)
        {
            manufactureController.SelectPet(pet);
        }
    }
    public void ResultPetEnhanceData(StaticData.ClassData.Status originalStatus, StaticData.ClassData.Status currentStatus, StaticData.ClassData.Status nextStatus)
    {
    }
    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
    public void SetMaterialList(List<Lobby.Inventory.SlotData> materialList)
    {

    }
    public void SetPetList(List<Lobby.Inventory.SlotData> petList)
    {
        // A null list counts as zero pets: the label reads " : 0" and the list controller is not
        // updated.
        if (petList == null)
        {
            builder.Length = 0;
            builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
            builder.Append(" : 0");
            petCountLabel.text = builder.ToString();
            return;
        }

        builder.Length = 0;
        builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
        builder.Append(" : ");
        builder.Append(petList.Count);
        petCountLabel.text = builder.ToString();
        // The list is sorted with PetSortFunction, then equip and new markers are refreshed
        // against it.
        petListController.SetList(petList, StaticFunctions.PetSortFunction);
        petListController.Reset(null);
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_SetNewMark();
    }
    public void ShowEnhanceResult(bool success)
    {
    }
    public void SpecialTypePetEquipped(Lobby.Inventory.PetInventoryController.PetEquipType type)
    {
    }
    public void SpecialTypePetUnequipped(Lobby.Inventory.PetInventoryController.PetEquipType type)
    {
    }
    public void UpdateEssenceAndLapis()
    {
        // Only the manufacture screen shows currency here, so the refresh is passed on to it.
        manufactureController.UpdateEssence();
    }

    #endregion
}
