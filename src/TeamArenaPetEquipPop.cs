/*
 * Fills a scrollable grid popup with one slot per inventory pet. Slots are built from copied slot
 * data whose part is PET when the pet has a team arena character id and NONE otherwise. Show sets
 * the title from the player name and then calls Init. Init clears old slots, builds and sorts the
 * copies, instantiates the slots and repositions the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamArenaPetEquipPop : PopupWindow
{
    public UIScrollView scrollView;
    public GameObject slotPrefab;
    public UIGrid grid;
    public UILabel titleLabel;

    public void Init()
    {
        // DestroyImmediate removes old slots now rather than at frame end, so they are not laid
        // out by Reposition below.
        ClearGrid();

        var petList = getTeamArenaPetList(SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList());
        petList.Sort(petSort);
        for (int i = 0; i < petList.Count; i++)
        {            
            GameObject go = Instantiate(slotPrefab);
            go.transform.parent = grid.transform;
            go.transform.localScale = Vector3.one;
            
            var slot = go.GetComponent<ItemSlot>();
            slot.SetItemSlotInfo(petList[i]);
            // Pointing each slot at scrollView lets a drag that starts on a slot scroll the list.
            var sv = go.AddComponent<UIDragScrollView>();
            sv.scrollView = scrollView;
        }
        grid.Reposition();
    }

    private void ClearGrid()
    {
        var grids = grid.GetComponentsInChildren<ItemSlot>();
        foreach (var itemSlot in grids)
        {
            DestroyImmediate(itemSlot.gameObject);
        }
    }

    private int petSort(Lobby.Inventory.SlotData pet1, Lobby.Inventory.SlotData pet2)
    {
        // False sorts before true, so assigned pets come first. Ties then fall to higher grade,
        // then higher power; for example, an assigned grade 3 pet precedes an unassigned grade 5
        // one.
        int compare = string.IsNullOrEmpty(pet1.teamArenaCharacterId).CompareTo(string.IsNullOrEmpty(pet2.teamArenaCharacterId));
        if (compare == 0)
            compare = pet2.itemData.Grade.CompareTo(pet1.itemData.Grade);
        if (compare == 0)
            compare = pet2.itemPower.CompareTo(pet1.itemPower);

        return compare;
    }

    private List<Lobby.Inventory.SlotData> getTeamArenaPetList(List<Lobby.Inventory.SlotData> inventoryPetList)
    {
        List<Lobby.Inventory.SlotData> petList = new List<Lobby.Inventory.SlotData>();
        foreach (var inventoryPet in inventoryPetList)
        {
            petList.Add(inventoryPet.Clone());
        }

        foreach (var pet in petList)
        {
            // 포지션 조건이 달라서 SlotData 복사해서 Equip.PartType.NONE 으로 변경해준다.
            pet.Part = StaticData.ItemData.Equip.PartType.NONE;

            // A null or empty id leaves NONE, matching the IsNullOrEmpty test in petSort.
            if(pet.teamArenaCharacterId != null && pet.teamArenaCharacterId.Length > 0)
            {
                pet.Part = StaticData.ItemData.Equip.PartType.PET;
            }
        }

        return petList;
    }

    public void Show(string playerName)
    {
        base.Show();
        titleLabel.text = string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.SelectPet"), playerName);
        Init();
    }

    public void OnClickClose()
    {
        // Deactivating keeps the slots, which the next Init clears.
        gameObject.SetActive(false);
    }
}
