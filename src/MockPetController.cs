using System.Collections.Generic;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using KritikaMobile.Network.Model;

public class MockPetController : SingletonMonoBehaviour<MockPetController>
{

    private List<SlotData> petList;

    private PetInventoryController petInven;

    public override void Init()
    {
        petList = new List<SlotData>();

        // 아이템 정보에서 펫 장비만 가져오기.
        var itemKeys = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo.Keys;
        var keyEnumerator = itemKeys.GetEnumerator();
        // 인벤토리 정보 
        InventoryModel inventory = new InventoryModel();
        while (keyEnumerator.MoveNext())
        {
            ItemData itemInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[keyEnumerator.Current];
            // Null entries and every non-PET part are skipped, so only pet equipment becomes a
            // slot.
            if (itemInfo == null || itemInfo.EquipInfo.Part != ItemData.Equip.PartType.PET)
                continue;
            // The upper bound is exclusive, so ids fall in 0 to 999999.
            inventory.id = Random.Range(0, 1000000);
            inventory.level = 1;
            inventory.identifyInfo = new List<ItemIdentifyModel>();
            inventory.itemId = keyEnumerator.Current;
            inventory.tabIndex = 6;
            inventory.count = 1;
            petList.Add(new SlotData(inventory));
        }
    }

    public List<SlotData> GetTotalPetList()
    {
        return petList;
    }

    public SortedList<long, SlotData> GetInvenItems(ItemData.InventoryTabType invenType)
    {
        SortedList<long, SlotData> dic = new SortedList<long, SlotData>();

        int count = 0;
        foreach (SlotData item in petList)
        {
            count += 1;
            // The SortedList orders slots by UniqueId, and its Add throws if two slots share a
            // UniqueId.
            dic.Add(item.UniqueId, item);
            // The count is raised before this check, so the loop stops after the fourth slot: at
            // count 4, 4 > 3 breaks.
            if (count > 3)
                break;
        }
        return dic;
    }
}
