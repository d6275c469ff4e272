/*
 * Superior-grade enhance panel that adds a lapis slot and its required-count label to the normal
 * enhance flow, and shows material names in their grade colour.
 */
using Lobby.Inventory;
using UnityEngine;
using StaticData;
using Locale;

public class Superior15EnhanceController : NormalEnhanceController
{
	public ItemSlot lapis;
	public UILabel lapisLabel;

	/// <summary>
	/// Runs the base Init first, then overwrites the material name with the localized Superior
	/// title, wrapped in its grade colour and closed by "[-]".
	/// </summary>
	public virtual void Init(SlotData target, SlotData lapisData)
	{
		Init(target);
		SetLapisData(lapisData);

		builder.Length = 0;
		builder.Append(StaticFunctions.GetColorItemGrade(ItemData.ItemGrade.Superior));
		builder.Append(Locale.Locale.Localize("UI.Pet.Superior"));
		builder.Append("[-]");
		materialName.text = builder.ToString();
	}

	public override bool SetMaterial(SlotData material)
	{
		// The slot is updated before the null check, so a null material also clears the slot.
		this.material.SetItemSlotInfo(material);
		if (material == null)
		{
			materialName.text = string.Empty;
			return false;
		}
		builder.Length = 0;
		builder.Append(StaticFunctions.GetColorItemGrade(material.itemData.Grade));
		builder.Append(material.itemData.Name);
		builder.Append("[-]");
		materialName.text = builder.ToString();

		return true;
	}

	public void SetLapisData(SlotData lapisData)
	{
		lapisLabel.text = string.Format(Locale.Locale.Localize("UI.Socket.Enhance.LapisCount"), parent.selectMaterialController.enhanceRequiredLapis);
		if (lapisData == null)
		{
			lapis.SetItemNull();
		}
		else
		{
			lapis.SetItemSlotInfo(lapisData);
			lapis.SetEquip(false);
			lapis.SetIsEquip(false);
		}
	}
}
