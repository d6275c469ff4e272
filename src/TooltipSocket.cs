/*
 * Fills a socket gem tooltip. Show rejects non-socket items, then writes the name with enhance
 * level, the grade and part, the class and level requirements, and the first positive enhanced
 * status. Opal gems add their description, and gemcrafted non-opal gems add their gemcrafting
 * effect. The background height depends on whether Desc1 has text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Lobby.Inventory;
using Locale;
using SecureTypeForUnity;
using StaticData;
using UnityEngine;

public class TooltipSocket : TooltipWindow
{
	public GameObject bg;
	public UILabel labelName;
	public UILabel part;
	public UILabel labelClass;
	public UILabel labelEquipableLevel;
	public UILabel labelMainEnhancedStatus;
	public UILabel desc1;
	public UILabel descOpal;
	public UILabel descGemcrafting;
	public ItemSlot itemImage;
	public List<UILabel> statusList = new List<UILabel>();
	public List<UILabel> statusTitleList = new List<UILabel>();
	public override bool Show(SlotData itemSlotInfo, SlotData gemInfo)
	{
		if (itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.SOCKET)
		{
			return false;
		}
		// A StackCount of 0 is raised to 1 on the passed slot data before the slot image is set.
		itemSlotInfo.StackCount = (SecureInt)(((int)itemSlotInfo.StackCount != 0) ? (int)itemSlotInfo.StackCount : 1);
		itemImage.SetItemSlotInfo(itemSlotInfo);
		itemImage.SetEquip(false);
		ItemData.ItemGrade grade = itemSlotInfo.itemData.Grade;
		StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		buffer.Append(StaticFunctions.GetColorItemGrade(grade));
		buffer.Append((string)itemSlotInfo.itemData.Name);
		buffer.Append(" ");
		buffer.Append(((int)itemSlotInfo.enhanceLevel >= 1) ? ("+" + itemSlotInfo.enhanceLevel.ToString()) : string.Empty);
		labelName.text = buffer.ToString();
		part.text = StaticFunctions.GetColorItemGrade(grade) + string.Format(Locale.Locale.Localize("UI.Common.TooltipPart"), Locale.Locale.Localize("UI.ItemGrade." + grade), Locale.Locale.Localize("UI.Part." + itemSlotInfo.itemData.EquipInfo.Part));
		buffer.Length = 0;
		bool classMatches = false;
		CharInfo currentCharacterInfo = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
		List<string> equipableClassNameList = itemSlotInfo.getEquipableClassNameList();
		if (equipableClassNameList.Count == Enum.GetValues(typeof(ClassData.ClassType)).Length)
		{
			classMatches = true;
			buffer.Append(Locale.Locale.Localize("UI.Class.All"));
		}
		else
		{
			foreach (string item in equipableClassNameList)
			{
				if (currentCharacterInfo.classType.ToString() == item)
				{
					classMatches = true;
				}
				if (buffer.Length == 0)
				{
					buffer.Append(Locale.Locale.Localize("UI.Class." + item));
				}
				else
				{
					buffer.Append("/");
					buffer.Append(Locale.Locale.Localize("UI.Class." + item));
				}
			}
		}
		labelClass.text = ((!classMatches) ? "[e84242]" : "[FFFFFF]") + buffer.ToString();
		buffer.Length = 0;
		buffer.Append(Locale.Locale.Localize("UI.Inven.EquipableLevel"));
		buffer.Append(" : ");
		buffer.Append(itemSlotInfo.LimitLevel);
		labelEquipableLevel.text = ((SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null && itemSlotInfo.LimitLevel > SingletonMonoBehaviour<PlayerManager>.Instance.level) ? "[e84242]" : "[FFFFFF]") + buffer.ToString();
		labelMainEnhancedStatus.text = string.Empty;
		// Each status field, named through FieldInfo.ToString(), is read from the status enhanced
		// for SOCKET at enhanceLevel. Only the first positive field is shown, in slot 0, and then
		// the loop stops.
		FieldInfo[] fields = typeof(ClassData.Status).GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			string[] nameParts = fieldInfo.ToString().Split(' ');
			ClassData.Status enhancedStatus = ItemEnhancer.GetEnhancedStatus(ItemData.Equip.PartType.SOCKET, itemSlotInfo.Status, (int)itemSlotInfo.enhanceLevel);
			float statusValue = (float)fieldInfo.GetValue(enhancedStatus);
			if (statusValue > 0f)
			{
				// Only these two statuses are shown times 100 with a percent sign here; all others
				// are floored to a whole number.
				if (nameParts[1] == "AttackDamage" || nameParts[1] == "ReceivingDamageReduction")
				{
					statusList[0].text = Locale.Locale.GetFormattedNumber(statusValue * 100f, "N");
					statusList[0].text += "%";
				}
				else
				{
					statusList[0].text = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(statusValue));
				}
				labelMainEnhancedStatus.text = " [cccc66]" + Locale.Locale.Localize("UI.Status." + nameParts[1]) + "[-]";
				statusTitleList[0].text = string.Empty;
				break;
			}
		}
		// Opal text needs a descOpal label and a non-empty Desc.
		if (itemSlotInfo.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.SOCKET_OPAL && descOpal != null && !string.IsNullOrEmpty((string)itemSlotInfo.itemData.Desc))
		{
			ShowOpalDescription(itemSlotInfo);
		}
		// Gemcrafting text appears only for non-opal gems with a reidentifyCount above zero.
		if (itemSlotInfo.reidentifyCount > 0 && descGemcrafting != null && itemSlotInfo.itemData.EquipInfo.Category != ItemData.Equip.CategoryType.SOCKET_OPAL)
		{
			ShowGemcraftingDescription(itemSlotInfo);
		}
		if (bg != null)
		{
			// The height is 320 with Desc1 text and 254 without.
			bg.GetComponent<UIWidget>().height = ((itemSlotInfo.itemData.Desc1 != string.Empty) ? 320 : 254);
		}
		if (itemSlotInfo.itemData.Desc1 != string.Empty && desc1 != null)
		{
			desc1.text = itemSlotInfo.itemData.Desc1;
		}
		else if (desc1 != null)
		{
			desc1.text = string.Empty;
		}
		return true;
	}

	private void ShowOpalDescription(SlotData itemSlotInfo)
	{
		descOpal.text = "[cccc66]" + StaticFunctions.GetOpalDescription(itemSlotInfo);
	}

	private void ShowGemcraftingDescription(SlotData itemSlotInfo)
	{
		descGemcrafting.text = "[e7e93c]" + Locale.Locale.Localize("UI.Socket.Gemcrafting.Result.Effect") + "\n[43B900]" + GemcraftingStatus.GetStatusValue(itemSlotInfo, false);
	}
}
