/*
 * Holds an item id and count, taken from an Item's data and stack count or passed in directly.
 */
using UnityEngine;
using StaticData;

public class ItemToServer
{
    public string ItemId;
    public int Count;
    

    public ItemToServer(Item item)
    {
        ItemId = item.itemData.Id;
        Count = item.StackCount;
    }

    public ItemToServer(string id, int stackCount)
    {
        ItemId = id;
        Count = stackCount;
    }
}
