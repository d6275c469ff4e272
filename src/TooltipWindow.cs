/*
 * Abstract base: each tooltip type fills itself from slot data in Show.
 */
using Lobby.Inventory;
using UnityEngine;

public abstract class TooltipWindow : MonoBehaviour
{
	public abstract bool Show(SlotData itemSlotInfo, SlotData gemInfo);
}
