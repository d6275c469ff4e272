/*
 * Base module whose Init always reports the module as available for any slot.
 */
using UnityEngine;
using Lobby.Inventory;

public class PopupItemInfoModule : MonoBehaviour
{
    public virtual bool Init(SlotData itemSlot)
    {
        return true;
    }
}
