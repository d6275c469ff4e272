/*
 * Previews a meteor enhancement before it is sent. SetData asks InventoryManager for the expected
 * level and leftover experience, then shows the level or a max label, a progress percent and
 * slider, and a message built from both item names. The enhance button passes the same target,
 * material and all flag to EnhanceMeteor and closes the popup.
 */
using UnityEngine;
using System;
using System.Text;
using StaticData;
using Lobby;

public class PopupMeteorEnhancePreview : PopupWindow
{
	public enum ButtonType
	{
		Button_Enhance,
		Button_Cancel,
	}

	public UISlider slider;
	public UILabel labelTitle;
	public UILabel labelMessage;
	public UILabel labelPercent;
	public UILabel labelLevel;

	Inventory.SlotData target;
	Inventory.SlotData material;
	bool all;
	StringBuilder builder = new StringBuilder();

	public void SetData(Inventory.SlotData _target, Inventory.SlotData _material, bool _all)
	{
		target = _target;
		material = _material;
		all = _all;

		int resultLevel = 0;
		int resultExp = 0;
		InventoryManager.Instance.GetExpectedMeteorEnhanceResult(_target, _material, all, ref resultLevel, ref resultExp);

		// 레벨
		MeteorLevelData meteorLevelData = StaticFunctions.GetMeteorLevelData(target);
		// Without level data for the target the labels are left unchanged.
		if(meteorLevelData == null)
		{
			return;
		}

		// 만렙 체크
		MeteorStatusData meteorStatusData = StaticDataManager.Instance.meteorStatusData[StaticFunctions.GetMeteorStatusCategoryName(_target)];
		string level;
		// The last index of MeteorLevelDataList is the max level: with 11 entries, level 10 shows
		// the max label.
		if(meteorStatusData != null && resultLevel == meteorStatusData.MeteorLevelDataList.Count - 1)
		{
			level = Locale.Locale.Localize("UI.Meteor.Enhance.Max");
		}
		else
		{
			builder.Length = 0;
			builder.Append("+ ");
			builder.Append(resultLevel);
			level = builder.ToString();
		}
		labelLevel.text = level;

		// 퍼센테이지
		MeteorLevelData resultLevelData = (meteorStatusData != null && resultLevel >= 0 && resultLevel < meteorStatusData.MeteorLevelDataList.Count) ? meteorStatusData.MeteorLevelDataList[resultLevel] : meteorLevelData;
		// The percent is truncated: 37 exp against a NextLevelExp of 120 gives 30%, while the
		// slider gets about 0.308.
		labelPercent.text = string.Format("{0}%", resultExp == 0 ? "0" : ((int)(resultExp * 100.0f / resultLevelData.NextLevelExp)).ToString());
		slider.value = resultExp == 0 ? 0 : (float)resultExp / resultLevelData.NextLevelExp;

		// Message
		if(_all)
		{
			builder.Length = 0;
			// NGUI colour tags wrap the message, with [-] closing the colour.
			builder.Append("[20170E]");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Meteor.EnhancePreview.All"), target.itemData.Name.Localize(), material.itemData.Name.Localize(), level, labelPercent.text));
			builder.Append("[-]");
			labelMessage.text = builder.ToString();
		}
		else
		{
			builder.Length = 0;
			builder.Append("[20170E]");
			builder.Append(string.Format(Locale.Locale.Localize("UI.Meteor.EnhancePreview.One"), target.itemData.Name.Localize(), material.itemData.Name.Localize(), level, labelPercent.text));
			builder.Append("[-]");
			labelMessage.text = builder.ToString();
		}
	}

	void OnClickEvent(GameObject _go)
	{
		if(!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}

		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		// The clicked object's name must match a ButtonType member exactly, or Enum.Parse throws.
		var type = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);
		switch(type)
		{
			case ButtonType.Button_Enhance:
				{
					InventoryManager.Instance.EnhanceMeteor(target, material, all);
					Hide();
				}
				break;

			case ButtonType.Button_Cancel:
				{
					Hide();
				}
				break;
		}
	}
}
