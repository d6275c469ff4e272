/*
 * Shows one reward item in a stage's reward list, with an optional first-clear badge; clicks on
 * the entry open the item tooltip.
 */
using Lobby.Inventory;
using UnityEngine;

public class StageRewardItemContents : MonoBehaviour
{
	public GameObject firstClear;

	public GameObject slot;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnSetData(bool _isFirst, SlotData _slotData)
	{
		firstClear.SetActive(_isFirst);
		((Collider)slot.GetComponent<BoxCollider>()).enabled = false;
		slot.GetComponent<ItemSlot>().SetItemSlotInfo(_slotData);
		slot.GetComponent<ItemSlot>().SetCount((int)_slotData.StackCount);
	}

	private void OnClick()
	{
		slot.GetComponent<ItemSlot>().OnShowTooltip();
	}
}
