/*
 * Fills a meteor item tooltip from a SlotData. Show rejects non-meteor items and clears every
 * label it may fill later. It then decides whether the lock button appears and writes the name,
 * grade, part, class and level requirements and experience progress. Next it branches on the
 * meteor category: normal meteors show a main status and up to two sub statuses, special meteors a
 * percent bonus and an optional skill, and evolution meteors the normal meteor they evolve into.
 * Status names are matched to ClassData.Status fields by reflection, and one shared StringBuilder
 * from UIStringBuilder is reset before each piece of text is built.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using Locale;
using SecureTypeForUnity;
using StaticData;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TooltipMeteor : TooltipWindow
{
	public GameObject bg;
	public UILabel labelName;
	public UILabel part;
	public UILabel labelClass;
	public UILabel labelLevel;
	public UILabel labelEquipableLevel;
	public UILabel LabelMainStateName;
	public UILabel LabelMainStateValue;
	public UILabel LabelEvolutionTarget;
	public UILabel LabelPercent;
	public UILabel LabelSkillName;
	public UILabel LabelSkillValue;
	public UILabel LabelSkillName2;
	public UILabel desc1;
	public UISlider slider;
	public UILabel labelStatusEvolution;
	public ItemSlot itemImage;
	public GameObject btnLock;
	public List<UILabel> subStatusList = new List<UILabel>();
	public List<UILabel> subStatusTitleList = new List<UILabel>();
	/// <summary>
	/// Returns false without touching any label when the item's part is not METEOR; otherwise it
	/// fills the labels and always returns true.
	/// </summary>
	public override bool Show(SlotData itemSlotInfo, SlotData gemInfo)
	{
		if (itemSlotInfo.itemData.EquipInfo.Part != ItemData.Equip.PartType.METEOR)
		{
			return false;
		}
		// Clearing first keeps text from an earlier Show call out of labels that the branch taken
		// below never writes.
		foreach (UILabel subStatus in subStatusList)
		{
			subStatus.text = string.Empty;
		}
		foreach (UILabel subStatusTitle in subStatusTitleList)
		{
			subStatusTitle.text = string.Empty;
		}
		if (labelStatusEvolution != null)
		{
			labelStatusEvolution.text = string.Empty;
		}
		if (LabelEvolutionTarget != null)
		{
			LabelEvolutionTarget.text = string.Empty;
		}
		if (LabelMainStateName != null)
		{
			LabelMainStateName.text = string.Empty;
		}
		if (LabelMainStateValue != null)
		{
			LabelMainStateValue.text = string.Empty;
		}
		// The lock button shows only when the item is in the player's own meteor tab and the
		// meteor list is in Manage mode. A preview of an item that is not owned gets no lock
		// control.
		bool showLock = false;
		if (SceneManager.GetActiveScene().name == StaticdataConstants.SCENE_METEOR)
		{
			bool owned = false;
			// Ownership is decided by matching UniqueId against the slots in the player's meteor
			// tab inventory.
			List<SlotData> all = SingletonMonoBehaviour<InventoryManager>.Instance.GetAll(ItemData.InventoryTabType.METEOR_TAB);
			foreach (SlotData item in all)
			{
				if (item.UniqueId == itemSlotInfo.UniqueId)
				{
					owned = true;
					break;
				}
			}
			if (owned)
			{
				// The first MeteorListManagerController found in the scene supplies the current
				// list mode.
				MeteorListManagerController meteorListManagerController = UnityEngine.Object.FindObjectOfType<MeteorListManagerController>();
				if (meteorListManagerController.mode == MeteorListManagerController.InvenMode.Manage)
				{
					showLock = true;
				}
			}
		}
		if (btnLock != null)
		{
			btnLock.SetActive(showLock);
			if (showLock)
			{
				// The toggle receives the inverse of the item's lock flag.
				btnLock.GetComponent<LockButtonToggle>().SetState(!itemSlotInfo.isLock);
			}
		}
		itemImage.SetItemSlotInfo(itemSlotInfo);
		itemImage.SetEquip(false);
		// The buffer is shared UI state, so each use starts by setting Length to 0, and its text
		// is copied out with ToString before the next reset.
		StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		buffer.Length = 0;
		buffer.Append(StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade));
		buffer.Append((string)itemSlotInfo.itemData.Name);
		buffer.Append(" ");
		// The "+N" suffix is added only from level 1 on; at level 0 the name ends with the
		// trailing space.
		buffer.Append(((int)itemSlotInfo.level >= 1) ? ("+" + itemSlotInfo.level.ToString()) : string.Empty);
		labelName.text = buffer.ToString();
		// Grade and part names are localized from keys built from the enum names, such as
		// "UI.Part." followed by the part name.
		part.text = StaticFunctions.GetColorItemGrade(itemSlotInfo.itemData.Grade) + string.Format(Locale.Locale.Localize("UI.Common.TooltipPart"), Locale.Locale.Localize("UI.ItemGrade." + itemSlotInfo.itemData.Grade.ToString()), Locale.Locale.Localize("UI.Part." + itemSlotInfo.itemData.EquipInfo.Part.ToString()));
		buffer.Length = 0;
		bool classMatches = false;
		CharInfo currentCharacterInfo = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
		List<string> equipableClassNameList = itemSlotInfo.getEquipableClassNameList();
		// When the item fits every class, the label shows the single "All" text instead of listing
		// each class. Otherwise classMatches becomes true only when the current character's class is in
		// the list.
		if (equipableClassNameList.Count == Enum.GetValues(typeof(ClassData.ClassType)).Length)
		{
			classMatches = true;
			buffer.Append(Locale.Locale.Localize("UI.Class.All"));
		}
		else
		{
			foreach (string className in equipableClassNameList)
			{
				if (currentCharacterInfo.classType.ToString() == className)
				{
					classMatches = true;
				}
				if (buffer.Length == 0)
				{
					buffer.Append(Locale.Locale.Localize("UI.Class." + className));
				}
				else
				{
					buffer.Append("/");
					buffer.Append(Locale.Locale.Localize("UI.Class." + className));
				}
			}
		}
		if (labelClass != null)
		{
			// The text gets the [e84242] color tag when the current character's class is not in
			// the list, and [FFFFFF] otherwise.
			labelClass.text = ((!classMatches) ? "[e84242]" : "[FFFFFF]") + buffer.ToString();
		}
		if (labelLevel != null)
		{
			buffer.Length = 0;
			buffer.Append("+ ");
			buffer.Append((int)itemSlotInfo.level);
			labelLevel.text = buffer.ToString();
		}
		// The requirement gets [e84242] only when a character is selected and LimitLevel exceeds
		// PlayerManager's level: LimitLevel 40 at level 35 is tagged, but 40 at level 40 is not.
		labelEquipableLevel.text = ((SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null && itemSlotInfo.LimitLevel > SingletonMonoBehaviour<PlayerManager>.Instance.level) ? "[e84242]" : "[FFFFFF]") + Locale.Locale.Localize("UI.Inven.EquipableLevel") + " : " + itemSlotInfo.LimitLevel;
		// Level data is looked up by the name from GetMeteorStatusCategoryName and then indexed by
		// the item's level, so entry n holds the values for level n.
		MeteorStatusData meteorStatusData = SingletonMonoBehaviour<StaticDataManager>.Instance.meteorStatusData[StaticFunctions.GetMeteorStatusCategoryName(itemSlotInfo)];
		MeteorLevelData meteorLevelData = null;
		if (meteorStatusData != null)
		{
			meteorLevelData = meteorStatusData.MeteorLevelDataList[(int)itemSlotInfo.level];
		}
		if (meteorLevelData != null)
		{
			if (LabelPercent != null)
			{
				// Integer truncation of exp over NextLevelExp: 30 of 120 shows "25%", and 119 of
				// 120 shows "99%". The slider gets the same ratio without truncation (0.25).
				LabelPercent.text = $"{(int)((float)(int)itemSlotInfo.exp / (float)meteorLevelData.NextLevelExp * 100f)}%";
			}
			if (slider != null)
			{
				slider.value = (float)(int)itemSlotInfo.exp / (float)meteorLevelData.NextLevelExp;
			}
			LabelSkillName.text = string.Empty;
			LabelSkillName2.text = string.Empty;
			LabelSkillValue.text = string.Empty;
			switch (itemSlotInfo.itemData.EquipInfo.Category)
			{
			case ItemData.Equip.CategoryType.METEOR_NORMAL:
			{
				// FieldInfo.ToString() yields "Type Name", so element 1 of the split is the field
				// name. It is compared with the MeteorMainStatus enum name to find the matching
				// field.
				FieldInfo[] statusFields = typeof(ClassData.Status).GetFields();
				foreach (FieldInfo field in statusFields)
				{
					string[] nameParts = field.ToString().Split(' ');
					if (nameParts[1] == itemSlotInfo.itemData.EquipInfo.MeteorMainStatus.ToString())
					{
						// The value comes from the level data's Status, not from the item, so it
						// is the main status at the meteor's current level.
						float mainStatusValue = (float)field.GetValue(meteorLevelData.Status);
						buffer.Length = 0;
						buffer.Append("[cccc66]");
						buffer.Append(Locale.Locale.Localize("UI.Status." + nameParts[1]));
						buffer.Append("[-]");
						LabelMainStateName.text = buffer.ToString();
						// These six statuses are fractions and are shown times 100 with a percent
						// sign, so 0.035 shows as 3.5 before GetFormattedNumber formats it. Other
						// statuses are floored to a whole number, so 12.7 shows as 12.
						if (nameParts[1] == "AttackDamage" || nameParts[1] == "ReceivingDamageReduction" || nameParts[1] == "PTAttackPowerRate" || nameParts[1] == "MTAttackPowerRate" || nameParts[1] == "PTDamageReductionRate" || nameParts[1] == "MTDamageReductionRate")
						{
							buffer.Length = 0;
							buffer.Append(Locale.Locale.GetFormattedNumber(mainStatusValue * 100f, "N"));
							buffer.Append("%");
							LabelMainStateValue.text = buffer.ToString();
						}
						else
						{
							LabelMainStateValue.text = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(mainStatusValue));
						}
						break;
					}
				}
				int subStatusCount = 0;
				// Identified meteors list their rolled extra stats. Only positive values count,
				// and at most two are shown, because the loop stops once subStatusCount passes 1.
				if (itemSlotInfo.identifyInfo.Count > 0)
				{
					foreach (ItemIdentifyModel identify in itemSlotInfo.identifyInfo)
					{
						// Zero or negative values take no slot, so subStatusCount always indexes
						// the next free value and title label pair.
						float identifyValue = (float)identify.value;
						if (identifyValue > 0f)
						{
							if (identify.statusName == "AttackDamage" || identify.statusName == "ReceivingDamageReduction" || identify.statusName == "PTAttackPowerRate" || identify.statusName == "MTAttackPowerRate" || identify.statusName == "PTDamageReductionRate" || identify.statusName == "MTDamageReductionRate")
							{
								buffer.Length = 0;
								buffer.Append(Locale.Locale.GetFormattedNumber(identifyValue * 100f, "N"));
								buffer.Append("%");
								subStatusList[subStatusCount].text = buffer.ToString();
							}
							else
							{
								subStatusList[subStatusCount].text = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(identifyValue));
							}
							buffer.Length = 0;
							buffer.Append("UI.Status.");
							buffer.Append(identify.statusName);
							subStatusTitleList[subStatusCount].text = Locale.Locale.Localize(buffer.ToString());
							subStatusCount++;
						}
						if (subStatusCount > 1)
						{
							break;
						}
					}
					// A Superior meteor shows a random-skill placeholder until it has a skill id.
					// After that it shows the first id's localized name and that skill's first
					// description parameter at the current level as a percent.
					if (itemSlotInfo.itemData.Grade == ItemData.ItemGrade.Superior)
					{
						if (itemSlotInfo.itemSkillId.IsNullOrEmpty())
						{
							LabelSkillName.text = string.Format(Locale.Locale.Localize("UI.Meteor.IdentifySkill.RandomSkill"), 1);
						}
						else
						{
							SkillData meteorSkillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Meteor"];
							string skillName = Locale.Locale.Localize("UI.Meteor.IdentifySkill." + itemSlotInfo.itemSkillId[0]);
							string skillValue = meteorSkillData.Get(itemSlotInfo.itemSkillId[0]).AsSkillMeteor().skillInfoPerLevelList[(int)itemSlotInfo.level].descParamList[0].value + "%";
							// UpdateNGUIText loads this label's font settings into NGUIText so
							// that CalculatePrintedSize measures with them. If name and value
							// together are wider than the label width minus 30, the value moves to
							// LabelSkillValue.
							LabelSkillName.UpdateNGUIText();
							if (NGUIText.CalculatePrintedSize(skillName + " " + skillValue).x > LabelSkillName.width - 30)
							{
								LabelSkillName.text = skillName;
								LabelSkillValue.text = skillValue;
							}
							else
							{
								LabelSkillName.text = skillName + " " + skillValue;
							}
						}
					}
				}
				else
				{
					// Unidentified meteors preview each status whose identifiedStatus value is
					// positive, at 0.2 times that status in the current level data; a level value
					// of 50 previews as 10. The break before a third entry keeps the preview to
					// two statuses.
					FieldInfo[] identifiedFields = typeof(ClassData.Status).GetFields();
					foreach (FieldInfo identifiedField in identifiedFields)
					{
						string[] identifiedNameParts = identifiedField.ToString().Split(' ');
						float previewValue = (float)identifiedField.GetValue(itemSlotInfo.identifiedStatus);
						if (previewValue > 0f)
						{
							if (subStatusCount > 1)
							{
								break;
							}
							previewValue = Convert.ToSingle(identifiedField.GetValue(meteorLevelData.Status)) * 0.2f;
							if (identifiedNameParts[1] == "AttackDamage" || identifiedNameParts[1] == "ReceivingDamageReduction" || identifiedNameParts[1] == "PTAttackPowerRate" || identifiedNameParts[1] == "MTAttackPowerRate" || identifiedNameParts[1] == "PTDamageReductionRate" || identifiedNameParts[1] == "MTDamageReductionRate")
							{
								buffer.Length = 0;
								buffer.Append(Locale.Locale.GetFormattedNumber(previewValue * 100f, "N"));
								buffer.Append("%");
								subStatusList[subStatusCount].text = buffer.ToString();
							}
							else
							{
								subStatusList[subStatusCount].text = Locale.Locale.GetFormattedNumber(Mathf.FloorToInt(previewValue));
							}
							buffer.Length = 0;
							buffer.Append("UI.Status.");
							buffer.Append(identifiedNameParts[1]);
							subStatusTitleList[subStatusCount].text = Locale.Locale.Localize(buffer.ToString());
							subStatusCount++;
						}
					}
					if (itemSlotInfo.itemData.Grade == ItemData.ItemGrade.Superior)
					{
						LabelSkillName.text = string.Format(Locale.Locale.Localize("UI.Meteor.IdentifySkill.RandomSkill"), 1);
					}
				}
				// The remaining count is StatusCount - (subStatusCount + 1): with StatusCount 3
				// and one sub status shown, the hint reads 1 and goes into title slot 1. The hint
				// is written only while title slot 0 or 1 is still free.
				if (subStatusCount < meteorStatusData.StatusCount - 1)
				{
					string randomStatusText = string.Format(Locale.Locale.Localize("UI.Pet.PetBook.RandomStatus"), meteorStatusData.StatusCount - (subStatusCount + 1));
					if (subStatusCount < 2)
					{
						subStatusTitleList[subStatusCount].text = randomStatusText;
					}
				}
				break;
			}
			case ItemData.Equip.CategoryType.METEOR_SPECIAL:
				// A MeteorSlot of -1 gets placeholders only: one random status and, for Superior,
				// one random option.
				if (itemSlotInfo.MeteorSlot == -1)
				{
					string randomStatusText = string.Format(Locale.Locale.Localize("UI.Pet.PetBook.RandomStatus"), 1);
					subStatusTitleList[0].text = randomStatusText;
					if (itemSlotInfo.itemData.Grade == ItemData.ItemGrade.Superior)
					{
						LabelSkillName2.text = string.Format(Locale.Locale.Localize("UI.Meteor.IdentifySkill.RandomOption"), 1);
					}
				}
				else
				{
					float specialValue = 0f;
					// The All main status reads the level's AllStatus. Any other status is found
					// in the level's Status by field name, as for normal meteors, and is shown
					// times 100 in the Special text.
					if (itemSlotInfo.itemData.EquipInfo.MeteorMainStatus == ItemIdentify.StatusType.All)
					{
						specialValue = meteorLevelData.AllStatus;
					}
					else
					{
						FieldInfo[] statusFields = typeof(ClassData.Status).GetFields();
						foreach (FieldInfo field in statusFields)
						{
							string[] nameParts = field.ToString().Split(' ');
							if (nameParts[1] == itemSlotInfo.itemData.EquipInfo.MeteorMainStatus.ToString())
							{
								specialValue = (float)field.GetValue(meteorLevelData.Status);
								break;
							}
						}
					}
					if (labelStatusEvolution != null)
					{
						buffer.Length = 0;
						buffer.Append("UI.Status.");
						buffer.Append(itemSlotInfo.itemData.EquipInfo.MeteorMainStatus);
						labelStatusEvolution.text = string.Format(Locale.Locale.Localize("UI.Meteor.Tooltip.Special"), Locale.Locale.Localize(buffer.ToString()), Locale.Locale.GetFormattedNumber(specialValue * 100f, "N"));
					}
					if (itemSlotInfo.itemData.Grade == ItemData.ItemGrade.Superior)
					{
						if (itemSlotInfo.itemSkillId.IsNullOrEmpty())
						{
							LabelSkillName2.text = string.Format(Locale.Locale.Localize("UI.Meteor.IdentifySkill.RandomOption"), 1);
						}
						else
						{
							// The localization key is the skill id with its first
							// underscore-separated part replaced, so an id a_b_c becomes
							// UI.Socket.Opal.Sck_OPAL_b_c. It is formatted with the skill's first
							// description parameter at the current level.
							string[] skillIdParts = itemSlotInfo.itemSkillId[0].Split('_');
							skillIdParts[0] = "UI.Socket.Opal.Sck_OPAL";
							SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill["Meteor"];
							SkillSimpleInfoPerLevel skillSimpleInfoPerLevel = skillData.Get(itemSlotInfo.itemSkillId[0]).AsSkillMeteor().skillInfoPerLevelList[(int)itemSlotInfo.level];
							LabelSkillName2.text = string.Format(Locale.Locale.Localize(string.Join("_", skillIdParts)), skillSimpleInfoPerLevel.descParamList[0].value);
						}
					}
				}
				break;
			case ItemData.Equip.CategoryType.METEOR_EVOLUTION:
				// Ids with this prefix show only their localized grade.
				if (itemSlotInfo.itemData.Id.StartsWith("Meteor_Evolution_Special_"))
				{
					if (labelStatusEvolution != null)
					{
						buffer.Length = 0;
						buffer.Append("UI.ItemGrade.");
						buffer.Append(itemSlotInfo.itemData.Grade);
						labelStatusEvolution.text = string.Format(Locale.Locale.Localize("UI.Meteor.Evolution.Tooltip.Special"), Locale.Locale.Localize(buffer.ToString()));
					}
				}
				else
				{
					// The matching normal meteor is found by replacing "Evolution" with "Normal"
					// in the id, so Meteor_Evolution_X becomes Meteor_Normal_X. Its main status
					// names the evolution target, and "Unknown" is used when no such item exists.
					string id = itemSlotInfo.itemData.Id.Replace("Evolution", "Normal");
					ItemData itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[id];
					buffer.Length = 0;
					buffer.Append("UI.Status.");
					buffer.Append((itemData != null) ? itemData.EquipInfo.MeteorMainStatus.ToString() : "Unknown");
					LabelEvolutionTarget.text = Locale.Locale.Localize(buffer.ToString());
					if (labelStatusEvolution != null)
					{
						// LabelEvolutionTarget is set first because its text is reused as the
						// second format argument. Legendary items use the ".Max" key.
						labelStatusEvolution.text = string.Format(Locale.Locale.Localize((itemSlotInfo.itemData.Grade != ItemData.ItemGrade.Legendary) ? "UI.Meteor.Evolution.Tooltip" : "UI.Meteor.Evolution.Tooltip.Max"), Locale.Locale.Localize((itemData != null) ? itemData.Name.Localize() : "Unknown"), LabelEvolutionTarget.text, itemSlotInfo.itemData.Name.Localize());
					}
				}
				break;
			}
		}
		if (bg != null)
		{
			// The height is 530 when Desc1 has text and 460 when it is empty, and desc1 below is
			// filled or cleared to match.
			bg.GetComponent<UIWidget>().height = ((itemSlotInfo.itemData.Desc1 != string.Empty) ? 530 : 460);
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
}
