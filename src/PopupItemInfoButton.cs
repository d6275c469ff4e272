/*
 * Standalone MonoBehaviour button base whose Init always reports itself as available, with an
 * overload that accepts raw item data.
 */
using UnityEngine;
using Lobby.Inventory;

public class PopupItemInfoButton : MonoBehaviour
{
    public virtual bool Init(SlotData itemSlot)
    {
        return true;
    }

    public virtual bool Init(StaticData.ItemData itemData)
    {
        // Wraps the item data in a new SlotData so the virtual SlotData overload, including any
        // override, makes the decision.
        SlotData itemSlot  = new SlotData(itemData);
        return Init(itemSlot);
    }
}
