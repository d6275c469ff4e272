/*
 * Decides, for a character level, whether each progression area meets the standard held in static
 * data for that level band. Most checks find the KnowHowInfo whose level range holds the level and
 * ask it for one StandardInfo type. A missing standard means the check passes; otherwise the
 * inputs (equipped slots, power figures, sub-characters) are compared with the standard's count,
 * grade or percent. The enhance, gamble box, craft and combine checks first run CheckItemLevel on
 * the main equipment. CheckSkill and CheckBuffItem use other rules, and the class keeps no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class StatusStandardChecker
{
	public StatusStandardChecker()
	{
	}

	/// <summary>
	/// Passes when there is no ENHANCE standard. Otherwise every main equipment slot must pass
	/// CheckItemLevel, and each of those slots must have an enhanceLevel of at least
	/// standard.count. Example: with standard.count 10, a weapon at +9 returns false at once,
	/// before the other slots are looked at.
	/// </summary>
	public bool CheckEquipmentEnhance(global::System.Int32 level, global::System.Collections.Generic.List<global::Lobby.Inventory.SlotData> itemList)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.ENHANCE);
		if (standard == null)
		{
			return true;
		}
		if (!this.CheckItemLevel(level, itemList))
		{
			return false;
		}
		int count = 0;
		foreach (global::Lobby.Inventory.SlotData slotData in itemList)
		{
			// These nine parts are the main equipment that EQUIPMENT_PART_TYPE_COUNT stands for.
			// Meteor, pet and avatar slots are skipped. count tallies slots, not distinct parts,
			// so two slots of one part both add to it.
			if (slotData.Part == global::StaticData.ItemData.Equip.PartType.WEAPON || slotData.Part == global::StaticData.ItemData.Equip.PartType.HEAD || slotData.Part == global::StaticData.ItemData.Equip.PartType.UPPER || slotData.Part == global::StaticData.ItemData.Equip.PartType.LOWER || slotData.Part == global::StaticData.ItemData.Equip.PartType.HAND || slotData.Part == global::StaticData.ItemData.Equip.PartType.FOOT || slotData.Part == global::StaticData.ItemData.Equip.PartType.EAR || slotData.Part == global::StaticData.ItemData.Equip.PartType.NECK || slotData.Part == global::StaticData.ItemData.Equip.PartType.FINGER)
			{
				// Here standard.count is used as a minimum enhance level, not as a number of
				// items: with count 10, +12 passes and +9 fails.
				if ((int)slotData.enhanceLevel < standard.count)
				{
					return false;
				}
				count++;
			}
		}
		// This catches empty slots. With eight parts at +10 and no ring, count is 8, which is below
		// 9, so the check fails.
		if (count < global::StatusStandardChecker.EQUIPMENT_PART_TYPE_COUNT)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Counts the main equipment slots whose item grade is at least standard.grade, and passes once
	/// that number reaches standard.count. Example: with grade 5 and count 6, six pieces of grade 5
	/// or higher pass; five such pieces fail.
	/// </summary>
	public bool CheckGambleBox(global::System.Int32 level, global::System.Collections.Generic.List<global::Lobby.Inventory.SlotData> itemList)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.GAMBLE_BOX);
		if (standard == null)
		{
			return true;
		}
		if (!this.CheckItemLevel(level, itemList))
		{
			return false;
		}
		int count = 0;
		foreach (global::Lobby.Inventory.SlotData slotData in itemList)
		{
			if (slotData.Part == global::StaticData.ItemData.Equip.PartType.WEAPON || slotData.Part == global::StaticData.ItemData.Equip.PartType.HEAD || slotData.Part == global::StaticData.ItemData.Equip.PartType.UPPER || slotData.Part == global::StaticData.ItemData.Equip.PartType.LOWER || slotData.Part == global::StaticData.ItemData.Equip.PartType.HAND || slotData.Part == global::StaticData.ItemData.Equip.PartType.FOOT || slotData.Part == global::StaticData.ItemData.Equip.PartType.EAR || slotData.Part == global::StaticData.ItemData.Equip.PartType.NECK || slotData.Part == global::StaticData.ItemData.Equip.PartType.FINGER)
			{
				if (slotData.itemData.Grade >= standard.grade)
				{
					count++;
				}
			}
		}
		return count >= standard.count;
	}

	/// <summary>
	/// Same rule as CheckGambleBox, applied to the CRAFT standard.
	/// </summary>
	public bool CheckCraft(global::System.Int32 level, global::System.Collections.Generic.List<global::Lobby.Inventory.SlotData> itemList)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.CRAFT);
		if (standard == null)
		{
			return true;
		}
		if (!this.CheckItemLevel(level, itemList))
		{
			return false;
		}
		int count = 0;
		foreach (global::Lobby.Inventory.SlotData slotData in itemList)
		{
			if (slotData.Part == global::StaticData.ItemData.Equip.PartType.WEAPON || slotData.Part == global::StaticData.ItemData.Equip.PartType.HEAD || slotData.Part == global::StaticData.ItemData.Equip.PartType.UPPER || slotData.Part == global::StaticData.ItemData.Equip.PartType.LOWER || slotData.Part == global::StaticData.ItemData.Equip.PartType.HAND || slotData.Part == global::StaticData.ItemData.Equip.PartType.FOOT || slotData.Part == global::StaticData.ItemData.Equip.PartType.EAR || slotData.Part == global::StaticData.ItemData.Equip.PartType.NECK || slotData.Part == global::StaticData.ItemData.Equip.PartType.FINGER)
			{
				if (slotData.itemData.Grade >= standard.grade)
				{
					count++;
				}
			}
		}
		return count >= standard.count;
	}

	/// <summary>
	/// Same rule as CheckGambleBox, applied to the COMBINE standard.
	/// </summary>
	public bool CheckCombine(global::System.Int32 level, global::System.Collections.Generic.List<global::Lobby.Inventory.SlotData> itemList)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.COMBINE);
		if (standard == null)
		{
			return true;
		}
		if (!this.CheckItemLevel(level, itemList))
		{
			return false;
		}
		int count = 0;
		foreach (global::Lobby.Inventory.SlotData slotData in itemList)
		{
			if (slotData.Part == global::StaticData.ItemData.Equip.PartType.WEAPON || slotData.Part == global::StaticData.ItemData.Equip.PartType.HEAD || slotData.Part == global::StaticData.ItemData.Equip.PartType.UPPER || slotData.Part == global::StaticData.ItemData.Equip.PartType.LOWER || slotData.Part == global::StaticData.ItemData.Equip.PartType.HAND || slotData.Part == global::StaticData.ItemData.Equip.PartType.FOOT || slotData.Part == global::StaticData.ItemData.Equip.PartType.EAR || slotData.Part == global::StaticData.ItemData.Equip.PartType.NECK || slotData.Part == global::StaticData.ItemData.Equip.PartType.FINGER)
			{
				if (slotData.itemData.Grade >= standard.grade)
				{
					count++;
				}
			}
		}
		return count >= standard.count;
	}

	/// <summary>
	/// Passes when the identified status supplies at least standard.percent of total power.
	/// </summary>
	public bool CheckRevaluationReIdentification(global::System.Int32 level, global::System.Int32 totalPower, global::System.Int32 powerWithoutIdentifiedStatus)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.REIDENTIFY_REVALUATION);
		if (standard == null)
		{
			return true;
		}
		// Float division never throws. With totalPower 0 the share is NaN or an infinity, and NaN
		// fails every comparison. Example: total 10000 and 8500 without gives 0.15, which fails
		// against a percent of 20 (0.2).
		float share = (float)(totalPower - powerWithoutIdentifiedStatus) / (float)totalPower;
		float requiredShare = standard.percent / 100f;
		return share >= requiredShare;
	}

	/// <summary>
	/// Counts meteor slots of at least standard.grade against standard.count. Item limit levels are
	/// not checked here.
	/// </summary>
	public bool CheckMeteor(global::System.Int32 level, global::System.Collections.Generic.List<global::Lobby.Inventory.SlotData> itemList)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.METEOR);
		if (standard == null)
		{
			return true;
		}
		int count = 0;
		foreach (global::Lobby.Inventory.SlotData slotData in itemList)
		{
			if (slotData.Part == global::StaticData.ItemData.Equip.PartType.METEOR && slotData.itemData.Grade >= standard.grade)
			{
				count++;
			}
		}
		return count >= standard.count;
	}

	/// <summary>
	/// Passes as soon as one pet slot meets all three conditions: grade at least standard.grade,
	/// enhanceLevel at least standard.count, and its own level at least the character's. An empty
	/// list, or one with no such pet, returns false.
	/// </summary>
	public bool CheckPet(global::System.Int32 level, global::System.Collections.Generic.List<global::Lobby.Inventory.SlotData> itemList)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.PET);
		if (standard == null)
		{
			return true;
		}
		foreach (global::Lobby.Inventory.SlotData slotData in itemList)
		{
			if (slotData.Part == global::StaticData.ItemData.Equip.PartType.PET && slotData.itemData.Grade >= standard.grade && (int)slotData.enhanceLevel >= standard.count && (int)slotData.level >= level)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts avatar accessory, body and weapon slots of any grade against standard.count.
	/// </summary>
	public bool CheckAvatar(global::System.Int32 level, global::System.Collections.Generic.List<global::Lobby.Inventory.SlotData> itemList)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.AVATAR);
		if (standard == null)
		{
			return true;
		}
		int count = 0;
		foreach (global::Lobby.Inventory.SlotData slotData in itemList)
		{
			if (slotData.Part == global::StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY || slotData.Part == global::StaticData.ItemData.Equip.PartType.AVATAR_BODY || slotData.Part == global::StaticData.ItemData.Equip.PartType.AVATAR_WEAPON)
			{
				count++;
			}
		}
		return count >= standard.count;
	}

	public bool CheckGuild(global::System.Int32 level, global::System.Boolean isInGuild)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.GUILD);
		return standard == null || isInGuild;
	}

	/// <summary>
	/// Only sub-characters at level 50 or above count toward standard.count. standard.grade plays
	/// no part here.
	/// </summary>
	public bool CheckSubCharacter(global::System.Int32 level, global::System.Collections.Generic.List<global::CharInfo> subCharacterList)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.SUBCHARACTER);
		if (standard == null)
		{
			return true;
		}
		int count = 0;
		foreach (global::CharInfo charInfo in subCharacterList)
		{
			if ((int)charInfo.level >= global::StatusStandardChecker.SUBCHARACTER_STANDARD_LEVEL)
			{
				count++;
			}
		}
		return count >= standard.count;
	}

	/// <summary>
	/// Returns false while any of the class's skills can still be learned or raised at this level,
	/// and true only when none can. A null skillContainer returns false. When the class skill
	/// lookup yields null, the check passes.
	/// </summary>
	public bool CheckSkill(global::System.Int32 level, global::CharInfo characterInfo)
	{
		if (characterInfo.skillContainer == null)
		{
			return false;
		}
		global::StaticData.SkillData skillData = global::SingletonMonoBehaviour<global::StaticData.StaticDataManager>.Instance.skill[characterInfo.classTypeString];
		if (skillData == null)
		{
			return true;
		}
		foreach (global::StaticData.Skill skillData2 in skillData.values)
		{
			global::CharInfo.Skill skill = characterInfo.skillContainer.skillList.Find((global::CharInfo.Skill obj) => obj.skillId == skillData2.id);
			if (skill != null)
			{
				// The entry read is the one indexed by the current skillLevel. When skillLevel
				// reaches the table length there is no entry, so the skill counts as maxed.
				// Example: with a 5-entry table, skillLevel 5 is skipped and skillLevel 3 reads
				// entry 3.
				if (skillData2.skillInfoPerLevelList.Length > skill.skillLevel)
				{
					global::StaticData.SkillInfoPerLevel skillInfoPerLevel = skillData2.skillInfoPerLevelList[skill.skillLevel];
					if (skillInfoPerLevel != null && skillInfoPerLevel.minLevelToLearn <= level)
					{
						return false;
					}
				}
			}
			else
			{
				// An unlearned skill is judged by entry 0, so every skill table needs at least one
				// entry.
				global::StaticData.SkillInfoPerLevel skillInfoPerLevel2 = skillData2.skillInfoPerLevelList[0];
				if (skillInfoPerLevel2 != null && skillInfoPerLevel2.minLevelToLearn <= level)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Same share formula and edge cases as CheckRevaluationReIdentification, here with the power
	/// that sockets contribute.
	/// </summary>
	public bool CheckSocket(global::System.Int32 level, global::System.Int32 totalPower, global::System.Int32 powerWithoutSocket)
	{
		global::StaticData.KnowHowInfo knowHowInfoForLevel = this.GetKnowHowInfoForLevel(level);
		global::StaticData.StandardInfo standard = knowHowInfoForLevel.GetStandard(global::StaticData.StandardInfo.StandardType.SOCKET);
		if (standard == null)
		{
			return true;
		}
		float share = (float)(totalPower - powerWithoutSocket) / (float)totalPower;
		float requiredShare = standard.percent / 100f;
		return share >= requiredShare;
	}

	/// <summary>
	/// Takes no level. Stages other than NORMAL always pass. A NORMAL stage needs exactly four buff
	/// items, so three or five both fail.
	/// </summary>
	public bool CheckBuffItem(global::System.Collections.Generic.List<global::KritikaMobile.Network.Model.StageBuffModel> buffItemList, global::StageData.StageType stageType)
	{
		return stageType != global::StageData.StageType.NORMAL || buffItemList.Count == global::StatusStandardChecker.STAGE_BUFF_COUNT;
	}

	/// <summary>
	/// Returns the first band in list order whose inclusive minLevel..maxLevel range holds the
	/// level, so an earlier band wins where bands overlap. Returns null when no band matches; the
	/// public checks call GetStandard on the result directly, so the level must fall inside some
	/// band.
	/// </summary>
	private global::StaticData.KnowHowInfo GetKnowHowInfoForLevel(int level)
	{
		foreach (global::StaticData.KnowHowInfo knowHowInfo in global::SingletonMonoBehaviour<global::StaticData.StaticDataManager>.Instance.knowHowData.knowHowList)
		{
			if (knowHowInfo.minLevel <= level && knowHowInfo.maxLevel >= level)
			{
				return knowHowInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Fails when any main equipment piece has a LimitLevel more than 10 below the character level.
	/// Example: at level 60, a LimitLevel of 49 is below 50 and fails, while 50 passes. An empty
	/// list passes.
	/// </summary>
	private bool CheckItemLevel(int level, List<global::Lobby.Inventory.SlotData> itemList)
	{
		foreach (global::Lobby.Inventory.SlotData slotData in itemList)
		{
			if (slotData.Part == global::StaticData.ItemData.Equip.PartType.WEAPON || slotData.Part == global::StaticData.ItemData.Equip.PartType.HEAD || slotData.Part == global::StaticData.ItemData.Equip.PartType.UPPER || slotData.Part == global::StaticData.ItemData.Equip.PartType.LOWER || slotData.Part == global::StaticData.ItemData.Equip.PartType.HAND || slotData.Part == global::StaticData.ItemData.Equip.PartType.FOOT || slotData.Part == global::StaticData.ItemData.Equip.PartType.EAR || slotData.Part == global::StaticData.ItemData.Equip.PartType.NECK || slotData.Part == global::StaticData.ItemData.Equip.PartType.FINGER)
			{
				if (slotData.itemData.EquipInfo.LimitLevel < level - 10)
				{
					return false;
				}
			}
		}
		return true;
	}

	private static readonly int STAGE_BUFF_COUNT = 4;

	/// <summary>
	/// Compared with CharInfo.level in CheckSubCharacter.
	/// </summary>
	private static readonly int SUBCHARACTER_STANDARD_LEVEL = 50;

	private static readonly int EQUIPMENT_PART_TYPE_COUNT = 9;
}
