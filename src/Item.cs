/*
 * Pairs an item's static data row with its stacked count.
 */
using UnityEngine;
using StaticData;

public class Item
{
    public enum ItemType
    {
        EQUIPMENT,
        CONSUMABLES,
        GOLD,
        ETC,
    }

    public StaticData.ItemData itemData;
    public int StackCount;
}
