/*
 * Fills a pet tooltip. Show rejects non-pet items and stores the slot in petSlotData for
 * subclasses. It then writes the name, grade, class (always All), level, status lines and special
 * abilities. Status text comes from the status module's GetPetStatusDesc, and skill names come
 * from the "Item" skill table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lobby.Inventory;
using Locale;
using SecureTypeForUnity;
using StaticData;

public class TooltipPet : TooltipWindow
{
	public UILabel labelName;
	public UILabel labelGrade;
	public UILabel labelClass;
	public UILabel labelLevel;
	public UILabel labelSpecialAbility;
	public ItemSlot itemImage;
	/// <summary>
	/// Set by each accepted Show call; TooltipPetLock reads it for the lock state and for lock
	/// requests.
	/// </summary>
	protected SlotData petSlotData;
	public List<UILabel> statusList = new List<UILabel>();
	public List<UILabel> statusTitleList = new List<UILabel>();
	public List<UILabel> specialAbility = new List<UILabel>();
	public override bool Show(SlotData itemSlotInfo, SlotData gemInfo)
	{
		if (itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.PET)
		{
			return false;
		}
		petSlotData = itemSlotInfo;
		foreach (UILabel status in statusList)
		{
			status.text = string.Empty;
		}
		foreach (UILabel statusTitle in statusTitleList)
		{
			statusTitle.text = string.Empty;
		}
		itemImage.SetItemSlotInfo(itemSlotInfo);
		itemImage.SetEquip(false);
		StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		buffer.Append(StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade));
		buffer.Append((string)itemSlotInfo.itemData.Name);
		buffer.Append(" ");
		// The name carries enhanceLevel, while labelLevel below shows level.
		buffer.Append(((int)itemSlotInfo.enhanceLevel >= 1) ? ("+" + itemSlotInfo.enhanceLevel.ToString()) : string.Empty);
		labelName.text = buffer.ToString();
		labelGrade.text = StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade) + Locale.Locale.Localize("UI.ItemGrade." + itemSlotInfo.itemData.Grade.ToString()) + Locale.Locale.Localize("UI.Lobby.Pet");
		buffer.Length = 0;
		buffer.Append("[FFFFFF]");
		buffer.Append(Locale.Locale.Localize("UI.Class.All"));
		labelClass.text = buffer.ToString();
		labelLevel.text = itemSlotInfo.level.ToString();
		// The second out list holds the titles and drives the loop. A value is written only where
		// the first list has an entry at the same index.
		SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPetStatusDesc(itemSlotInfo, string.Empty, "[f17919]", out var description, out var description2);
		for (int i = 0; i < description2.Count; i++)
		{
			statusTitleList[i].text = description2[i];
			if (i < description.Count)
			{
				statusList[i].text = description[i];
			}
		}
		StringBuilder stringBuilder = new StringBuilder();
		// ExSuperior pets with rolled skill ids list each id of the form "skill#x" by the part
		// before '#', skipping ids that don't split into exactly two parts. Without rolled ids,
		// they list the item's static skills followed by the ExSuperior status line.
		if (itemSlotInfo.itemData.Grade == ItemData.ItemGrade.ExSuperior)
		{
			if (!itemSlotInfo.itemSkillId.IsNullOrEmpty())
			{
				foreach (string item in itemSlotInfo.itemSkillId)
				{
					string[] array = item.Split('#');
					if (array.Length == 2)
					{
						stringBuilder.Append((string)SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Item"][array[0]].nameId);
						stringBuilder.Append("\n");
					}
				}
			}
			else if (!itemSlotInfo.itemData.ItemSkillList.IsNullOrEmpty())
			{
				foreach (ItemData.ItemSkill itemSkill in itemSlotInfo.itemData.ItemSkillList)
				{
					SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Item"];
					if (skillData != null && !skillData.empty)
					{
						global::StaticData.Skill skill = skillData[itemSkill.skillId];
						if (skill != null)
						{
							stringBuilder.Append(Locale.Locale.Localize((string)skill.nameId) + "\n");
						}
					}
				}
				stringBuilder.Append(Locale.Locale.Localize("UI.Pet.PetBook.ExSuperior.Status"));
			}
		}
		else if (!itemSlotInfo.itemData.ItemSkillList.IsNullOrEmpty())
		{
			// Other grades list at most two static skills, and skills missing from the table don't
			// count toward the two.
			int shownCount = 0;
			foreach (ItemData.ItemSkill itemSkill in itemSlotInfo.itemData.ItemSkillList)
			{
				SkillData itemSkillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Item"];
				if (itemSkillData != null && !itemSkillData.empty)
				{
					global::StaticData.Skill skill = itemSkillData[itemSkill.skillId];
					if (skill != null)
					{
						stringBuilder.Append(Locale.Locale.Localize((string)skill.nameId) + "\n");
						shownCount++;
					}
				}
				if (shownCount > 1)
				{
					break;
				}
			}
		}
		labelSpecialAbility.text = stringBuilder.ToString();
		return true;
	}
}
