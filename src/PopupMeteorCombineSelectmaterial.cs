/*
 * Sets up the meteor combine or evolve panel. It shows the target, empties the material slot and
 * locks the combine button until SetMaterial supplies a material. SetTarget finds the gamble box
 * by an id built from "MeteorCombine_" plus the target's grade when combining, or taken from
 * EvolutionGambleBoxId when evolving. It stores that box's gold cost in fee and lists the items
 * the box's drop rules can produce.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Lobby;
using StaticData;
using KritikaMobile.Network.Model;

public class PopupMeteorCombineSelectmaterial : MonoBehaviour
{
	public ItemSlot target;
	public ItemSlot material;
	public UILabel targetName;
	public UILabel materialName;
	public UILabel price;
	public GameObject combineButtonLock;
	public MeteorItemListController resultListController;

	public int fee { get; set; }

	private void SetCombineExpectedItemList(GambleBox gambleBox, Inventory.SlotData data, bool isCombine)
	{
		// Only the first METEOR_SPECIAL item across all drop rules is listed, and later ones are
		// skipped.
		var exclusive = false;
		List<Inventory.SlotData> slotDatas = new List<Inventory.SlotData>();
		foreach (var dropRuleKey in gambleBox.ItemDropRuleIdList)
		{
			var dropRule = StaticData.StaticDataManager.Instance.itemDropRuleInfo[dropRuleKey];
			if (dropRule == null)
			{
				continue;
			}
			foreach (var dropItem in dropRule.RandomDropInfo.DropItemList)
			{
				var itemData = StaticData.StaticDataManager.Instance.itemInfo[dropItem.Id] as StaticData.ItemData;
				if (itemData != null && itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
				{
					if (exclusive)
					{
						continue;
					}
					exclusive = true;
				}

				var item = new Inventory.SlotData(dropItem.Id);
				item.StackCount = 1;
				// For evolution each listed item becomes a main-slot meteor with the target's
				// identified status.
				if (!isCombine)
				{
					item.MeteorSlot = LocalUser.Inventory.MeteorSlot.Main;
					item.identifiedStatus = data.identifiedStatus;
					// Superior normal meteors copy the target's identify entries, and each value
					// is replaced by the same-named field of the level-0 status in the matching
					// Normal_ data. The first two are then scaled, e.g. 100 becomes 30 and 20. At
					// least two identify entries are needed.
					if(itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL && item.itemData.Grade == ItemData.ItemGrade.Superior)
					{
						StaticData.ClassData.Status status = StaticDataManager.Instance.meteorStatusData["Normal_" + item.itemData.Grade.ToString()].MeteorLevelDataList[0].Status;

						for(int i=0; i<data.identifyInfo.Count; i++)
						{
							item.identifyInfo.Add(data.identifyInfo[i].Clone());

							// Entries are matched to Status fields by name through reflection. The
							// value is unboxed as float, so a matched field must hold a float.
							System.Reflection.FieldInfo[] fields = typeof(StaticData.ClassData.Status).GetFields();
							foreach (System.Reflection.FieldInfo field in fields)
							{
								if (field.Name == item.identifyInfo[i].statusName)
								{
									item.identifyInfo[i].value = (float)field.GetValue(status);
								}
							}
						}

						//평균 능력치를 내서 맞추기
						item.identifyInfo[0].value *= 0.3f;
						item.identifyInfo[1].value *= 0.2f;
					}
				}
				slotDatas.Add(item);
			}
		}

		resultListController.SetList(slotDatas, StaticFunctions.MeteorSortFunction);
	}

	public void SetTarget(Inventory.SlotData data, bool isCombine)
	{
		target.SetItemSlotInfo(data);
		targetName.text = data.itemData.Name;

		combineButtonLock.SetActive(true);

		// Hides the material slot and leaves the combine button locked until SetMaterial.
		material.SetItemSlotInfo(null);
		materialName.text = string.Empty;
		material.gameObject.SetActive(false);

		// 1. Hyper 진화로 받을 수 있는 것을 표시
		StringBuilder sb = new StringBuilder();
		if (isCombine)
		{
			sb.Append("MeteorCombine_");
			sb.Append(data.itemData.Grade.ToString());
		}
		else
		{
			sb.Append(data.itemData.EvolutionGambleBoxId);
		}
		// Every box with a matching id is applied. If none matches, fee and price keep their
		// earlier values and the list is not refreshed.
		foreach (var box in StaticData.StaticDataManager.Instance.gambleBoxData.GambleBoxList)
		{
			if (box.Id == sb.ToString())
			{
				fee = box.RequiredGold;
				price.text = Locale.Locale.Localize(isCombine ? "UI.Combine.Combine" : "UI.Meteor.Tab.EVOLUTION") + " : " + box.RequiredGold.ToString();

				SetCombineExpectedItemList(box, data, isCombine);
			}
		}
	}

	public void SetMaterial(Inventory.SlotData data)
	{
		material.SetItemSlotInfo(data);
		material.gameObject.SetActive(true);
		materialName.text = data.itemData.Name;

		combineButtonLock.SetActive(false);
	}
}
