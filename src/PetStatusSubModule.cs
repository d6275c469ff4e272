/*
 * Builds color-tagged, localized status lines for a pet item. GetPetStatusDesc walks
 * ClassData.Status fields by reflection and compares the item's total status with its base status,
 * which is scaled by Prime. When enhanceDic is given, only its keys are shown, with the dictionary
 * values as bonuses. At most three stats with a positive total are listed; if none qualify, a
 * single "random status" title is produced instead. GetPetStatusDesc2 calls it with fixed colors
 * and interleaves titles and values into one newline-separated string.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby;
using Lobby.Inventory;
using StaticData;
using System;
using System.Reflection;
using System.Text;
using Locale;

public class PetStatusSubModule
{
	public PetStatusSubModule()
	{

	}
	
	public void GetPetStatusDesc(SlotData itemSlotInfo, Dictionary<string, float> enhanceDic, string titleColor, string valueColor, out List<string> statusList, out List<string> statusTitleList)
	{
		int showCount = 0;
		if(titleColor == null)
			titleColor = string.Empty;
		if(valueColor == null)
			valueColor = string.Empty;

		string primeColor = string.Empty;
		if(itemSlotInfo.itemData.Prime > 0)
			primeColor = "[ff0000]";

		statusList = new List<string>();
		statusTitleList = new List<string>();

		ClassData.Status eStatus = itemSlotInfo.TotalItemStatus;

		ClassData.Status hStatus;
		// Without a stored base status, the base is computed from the identify info and the item
		// grade.
		if(itemSlotInfo.baseStatus == null)
			hStatus = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPetBaseStatus(itemSlotInfo.identifyInfo, itemSlotInfo.itemData.Grade);
		else
			hStatus = itemSlotInfo.baseStatus.status;

		if(itemSlotInfo.itemData.Prime > 0)
			hStatus *= (100 + itemSlotInfo.itemData.Prime) * 0.01f;

		StringBuilder multiStr = new StringBuilder();
		string addStatus = string.Empty;

		float eFloat = 0f;
		float hFloat = 0f;
		float addValue = 0f;

		string[] splitValue = null;
		foreach(FieldInfo info in typeof(ClassData.Status).GetFields())
		{
			// FieldInfo.ToString yields "Type Name", so index 1 is the field name used as the
			// dictionary key and localization suffix.
			splitValue = info.ToString().Split(' ');

			if(enhanceDic != null)
			{
				if(!enhanceDic.ContainsKey(splitValue[1]))
					continue;
			}

			// Each public field is unboxed as float, so every public field of ClassData.Status
			// must be a float.
			eFloat = (float)info.GetValue(eStatus);
			hFloat = (float)info.GetValue(hStatus);

			if(enhanceDic == null)
				addValue = eFloat - hFloat;
			else
				addValue = enhanceDic[splitValue[1]];

			addStatus = string.Empty;

			// A bonus suffix appears whenever total and base differ; with enhanceDic, it appears
			// for every listed field.
			if(!Mathf.Approximately(eFloat, hFloat) || enhanceDic != null)
			{
				// 강화치 표현
				if(splitValue[1] == "AttackDamage" || splitValue[1] == "ReceivingDamageReduction")
				{
					// These two stats are fractions shown as percentages; the bonus is clamped to
					// at least 0.0001, so a zero or negative difference still prints as a small
					// positive value.
					if(addValue < 0.0001f)
						addValue = 0.0001f;

					multiStr.Length = 0;
					multiStr.Append(valueColor);
					multiStr.Append(" (+");
					multiStr.Append(Locale.Locale.GetFormattedNumber(addValue * 100f, "N"));
					multiStr.Append("%)");
					multiStr.Append("[-]");
					addStatus = multiStr.ToString();
				}
				else
				{
					multiStr.Length = 0;
					multiStr.Append(valueColor);
					multiStr.Append(" (+");
					multiStr.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(addValue)));
					multiStr.Append(")");
					multiStr.Append("[-]");
					addStatus = multiStr.ToString();
				}
			}

			// Only fields with a positive total are listed; reaching a fourth such field stops the
			// whole loop, capping the output at three.
			if(eFloat > 0f)
			{
				if(showCount > 2)
					break;

				multiStr.Length = 0;
				multiStr.Append(titleColor);
				multiStr.Append(Locale.Locale.Localize("UI.Status." + splitValue[1]));
				multiStr.Append("[-]");
				statusTitleList.Add(multiStr.ToString());

				if(splitValue[1] == "AttackDamage" || splitValue[1] == "ReceivingDamageReduction")
				{
					multiStr.Length = 0;
					multiStr.Append(primeColor);
					// The value shown is the base, which is red when Prime is set, followed by the
					// bonus suffix; for example, base 0.05 is printed from 5.
					multiStr.Append(Locale.Locale.GetFormattedNumber(hFloat * 100f, "N"));
					multiStr.Append("%");
					multiStr.Append("[-]");
					multiStr.Append(addStatus);
					statusList.Add(multiStr.ToString());
				}
				else
				{
					multiStr.Length = 0;
					multiStr.Append(primeColor);
					multiStr.Append(Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(hFloat)));
					multiStr.Append("[-]");
					multiStr.Append(addStatus);
					statusList.Add(multiStr.ToString());
				}

				showCount++;
			}
		}

		// With no listed field, the grade's statusCount fills the localized template, and
		// statusList stays empty.
		if(showCount == 0)
		{
			PetStatusData petStatusData = SingletonMonoBehaviour<StaticDataManager>.Instance.petStatusData[itemSlotInfo.itemData.Grade.ToString()];
			string statusResult = string.Format(Locale.Locale.Localize("UI.Pet.PetBook.RandomStatus"), petStatusData.statusCount);
			statusTitleList.Add(statusResult);
		}
	}

	public string GetPetStatusDesc2(SlotData itemSlotInfo)
	{  
		List<string> statusList;
		List<string> statusTitleList;
		GetPetStatusDesc(itemSlotInfo, null, "[03ca0d]", "[f17919]", out statusList, out statusTitleList);

		StringBuilder returnValue = new StringBuilder();

		for(int i = 0; i < statusTitleList.Count; i++)
		{
			returnValue.Append(statusTitleList[i]).Append("\n");
			
			// Guards the fallback case, where a title has no matching value line.
			if(i < statusList.Count)
			{
				returnValue.Append(statusList[i]).Append("\n");
			}
		}
		return returnValue.ToString();
	}
}
