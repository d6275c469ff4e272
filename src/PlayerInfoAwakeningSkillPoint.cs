/*
 * Shows one awakening point count in a player info label, picked by the serialized type. It
 * registers with PlayerInfoController, which calls UpdateControl, and listens to inventory updates
 * while enabled; a click shows a tooltip that HideTooltip closes.
 */
using UnityEngine;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class PlayerInfoAwakeningSkillPoint : MonoBehaviour, PlayerInfoController.IPlayerInfo
{
	private enum AwakeningSkillPointType
	{
		Awakening = 0,
		SuperAwakening = 1
	}

	[SerializeField]private AwakeningSkillPointType type;
	[SerializeField]private UILabel label;
	[SerializeField]private GameObject tooltip;

	void Start()
	{
		PlayerInfoController.Instance.Regist(this);
	}

	/// <summary>
	/// Subscribed here and removed in OnDisable, so only enabled instances receive inventory
	/// updates.
	/// </summary>
	void OnEnable()
	{
		InventoryManager.Instance.HandlerUpdateInventories += inventoryUpdated;
	}

	void OnDisable()
	{
		InventoryManager.Instance.HandlerUpdateInventories -= inventoryUpdated;
	}

	public void UpdateControl(CharInfo info)
	{
		// Nothing is written until UISkillManager reports it is initialized.
		if (UISkillManager.IsInit)
		{
			if (type == AwakeningSkillPointType.Awakening)
			{
				label.text = InventoryManager.Instance.GetKeyCount(StaticData.Constants.ITEM_AWAKENING_POINT).ToString();
			}
			else if (type == AwakeningSkillPointType.SuperAwakening)
			{
				label.text =
					InventoryManager.Instance.GetCharacterTicketCount(StaticData.Constants.ITEM_SUPER_AWAKENING_POINT)
						.ToString();
			}
		}
	}

	void OnClick()
	{
		tooltip.SetActive(true);
	}

	public void HideTooltip()
	{
		tooltip.SetActive(false);
	}

	private void inventoryUpdated(System.Collections.Generic.List<InventoryModel> invenList)
	{
		// Only the SuperAwakening variant reacts to inventory events; if several entries match,
		// the last one sets the label.
		if (type == AwakeningSkillPointType.SuperAwakening)
		{
			foreach (InventoryModel model in invenList)
			{
				if (model.itemId == StaticData.Constants.ITEM_SUPER_AWAKENING_POINT)
				{
					label.text = model.count.ToString();
				}
			}
		}
	}
}
