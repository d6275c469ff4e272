/*
 * Adds lock controls to the pet tooltip. Show sets the icon and either the lock or the unlock
 * button from petSlotData, and the buttons send lock requests. The petLockUpdated event,
 * subscribed only while the tooltip is enabled, refreshes the controls.
 */
using Lobby.Inventory;
using SecureTypeForUnity;
using UnityEngine;

public class TooltipPetLock : TooltipPet
{
	[SerializeField]
	private GameObject lockIcon;

	[SerializeField]
	private GameObject lockButton;

	[SerializeField]
	private GameObject unlockButton;

	public override bool Show(SlotData itemSlotInfo, SlotData gemInfo)
	{
		// base.Show stores petSlotData, which the three toggles below read.
		base.Show(itemSlotInfo, gemInfo);
		lockIcon.SetActive(petSlotData.isLock);
		lockButton.SetActive(!petSlotData.isLock);
		unlockButton.SetActive(petSlotData.isLock);
		return true;
	}

	public void ClickLockButton()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPetInventoryController().Lock(petSlotData, true);
	}

	public void ClickUnlockButton()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPetInventoryController().Lock(petSlotData, false);
	}

	private void OnEnable()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPetInventoryController().petLockUpdated += petUpdated;
	}

	private void OnDisable()
	{
		SingletonMonoBehaviour<InventoryManager>.Instance.GetPetInventoryController().petLockUpdated -= petUpdated;
	}

	/// <summary>
	/// Reacts only to the pet this tooltip shows, matched by UniqueId.
	/// </summary>
	private void petUpdated(long uniqueId, bool isLock)
	{
		if (petSlotData.UniqueId == uniqueId)
		{
			lockIcon.SetActive(isLock);
			lockButton.SetActive(!isLock);
			unlockButton.SetActive(isLock);
		}
	}
}
