/*
 * Edits the skill-button layout of the current player or of a character passed in. It shows either
 * the normal or the super-awaken button panel and loads one skill set from a list of sets into the
 * buttons. Skills can then be placed or swapped between buttons. ConfirmChange writes the buttons
 * back into a working copy of the sets and sends all sets, with the active index, to the skill or
 * expedition UI manager. Show must run before ChangeSkillSet or ConfirmChange, because Show builds
 * that working copy.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using Locale;
using StaticData;
using UnityEngine;

public class SkillSlotController : MonoBehaviour
{
	[SerializeField]
	private GameObject skillSlots;
	[SerializeField]
	private GameObject superAwakenSkillSlots;
	[SerializeField]
	private GameObject superAwakenSkillLock;
	[SerializeField]
	private GameObject superAwakenBuffHelp;
	[SerializeField]
	private UILabel superAwakenBuffLabel;
	[SerializeField]
	private List<SkillButtonController> normalSkillButtonList;
	[SerializeField]
	private List<SkillButtonController> superAwakenSkillButtonList;

	/// <summary>
	/// Working copy of all skill sets, each one a list of skill ids ordered by button index; it is
	/// built by SetSlotSkills and is never the caller's lists.
	/// </summary>
	private List<List<string>> currentSkillSlotList;

	private CharInfo targetCharInfo;

	private int lastSkillSlot;

	private bool isSuperAwakenSlot;

	/// <summary>
	/// The current player's panel choice from Start, restored by the parameterless Show after
	/// another character has been shown.
	/// </summary>
	private bool ownSuperAwakenSlot;

	public List<SkillButtonController> skillSlotList
	{
		get
		{
			if (isSuperAwakenSlot)
			{
				return superAwakenSkillButtonList;
			}
			return normalSkillButtonList;
		}
	}

	public bool opened
	{
		get
		{
			if (isSuperAwakenSlot)
			{
				return superAwakenSkillSlots.activeSelf;
			}
			return skillSlots.activeSelf;
		}
	}

	private void Start()
	{
		string classTypeString = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;
		// Only these class strings get the super-awaken panel, and only once the character is
		// awakened or super-awakened.
		if ((classTypeString.Contains("Gradiberserker") || classTypeString.Contains("DemonBlade") || classTypeString.Contains("BurstBreaker") || classTypeString.Contains("Ripper") || classTypeString.Contains("Assassin") || classTypeString.Contains("Scythe_03") || classTypeString.Contains("Scythe_01")) && (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened))
		{
			isSuperAwakenSlot = true;
		}
		// Whenever the expedition UI manager is initialised, the normal panel is used.
		if (SingletonMonoBehaviour<UIExpeditionManager>.IsInit)
		{
			isSuperAwakenSlot = false;
		}
		ownSuperAwakenSlot = isSuperAwakenSlot;
		skillSlots.SetActive(false);
		superAwakenSkillSlots.SetActive(false);
		// The lock covers the super-awaken slots until the current character is super-awakened.
		superAwakenSkillLock.SetActive(!SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened);
		SingletonMonoBehaviour<InventoryManager>.Instance.UpdateSkillModifier();
	}

	public void Close()
	{
		skillSlots.SetActive(false);
		superAwakenSkillSlots.SetActive(false);
	}

	public void ChangeSkillSet(int index)
	{
		// Saves the buttons into the set being left before the new one loads, so switching back
		// keeps those edits; ids missing from the new set show as empty buttons.
		currentSkillSlotList[lastSkillSlot] = GetCurrentSlotSkills();
		lastSkillSlot = index;
		foreach (SkillButtonController skillSlot in skillSlotList)
		{
			if (currentSkillSlotList[lastSkillSlot].Count > skillSlot.index)
			{
				skillSlot.OnSetData(currentSkillSlotList[lastSkillSlot][skillSlot.index], default(ClassData.Status));
			}
			else
			{
				skillSlot.OnSetData(string.Empty, default(ClassData.Status));
			}
		}
	}

	public void ChangeSlotSkill(string index, string skillId)
	{
		// The target is the button whose index matches the given index; the source is the first
		// button already holding skillId.
		SkillButtonController targetSlot = skillSlotList.Find((SkillButtonController obj) => obj.index.ToString() == index);
		SkillButtonController sourceSlot = null;
		int sourceIndex = -1;
		for (int i = 0; i < skillSlotList.Count; i++)
		{
			if (skillSlotList[i].skillname == skillId)
			{
				sourceIndex = i;
				sourceSlot = skillSlotList[i];
				break;
			}
		}
		if (sourceSlot != null)
		{
			// Moving an already placed skill to button 4 is refused with a popup when the fifth
			// button in the list is empty.
			if (index == "4" && string.IsNullOrEmpty(skillSlotList[4].skillname))
			{
				SingletonMonoBehaviour<UISkillManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Skill.Slot.Empty");
				return;
			}
			// A skill taken from the fifth button moves into a target that holds no super-awaken
			// skill, and the target's old skill is dropped rather than swapped. A target holding
			// the super-awaken buff is refused with a popup naming that buff.
			if (sourceIndex == 4)
			{
				if (!targetSlot.skillname.Contains(Constants.SUPER_AWAKEN))
				{
					targetSlot.OnSetData(sourceSlot.skillname, default(ClassData.Status));
					sourceSlot.OnSetData(null, default(ClassData.Status));
					targetSlot.IsSelected = true;
					return;
				}
				if (targetSlot.skillname.Contains("Buff_SuperAwaken"))
				{
					global::StaticData.Skill skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString][targetSlot.skillname];
					SingletonMonoBehaviour<UISkillManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, string.Format(Locale.Locale.Localize("UI.Skill.SuperAwakening.Slot.Buff"), skill.nameId.Localize()));
					return;
				}
			}
			// Otherwise the two buttons swap. With A on button 0 and B on button 2,
			// ChangeSlotSkill("2", "A") leaves B on button 0 and A on button 2.
			sourceSlot.OnSetData(null, default(ClassData.Status));
			if (targetSlot.skillname != skillId)
			{
				sourceSlot.OnSetData(targetSlot.skillname, default(ClassData.Status));
			}
		}
		// When there is no source, the target's old skill is simply replaced; afterwards only the
		// target is selected.
		targetSlot.OnSetData(skillId, default(ClassData.Status));
		foreach (SkillButtonController skillSlot in skillSlotList)
		{
			skillSlot.IsSelected = skillSlot.index.ToString() == index;
		}
	}

	private int getSkillSlotIndex(string skillId)
	{
		foreach (SkillButtonController skillSlot in skillSlotList)
		{
			if (skillSlot.skillname == skillId)
			{
				return skillSlot.index;
			}
		}
		return -1;
	}

	public void Show()
	{
		targetCharInfo = null;
		// Clears any other character and returns to the current player's panel choice and saved
		// sets.
		isSuperAwakenSlot = ownSuperAwakenSlot;
		SetSlotSkills(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillSlotLists, SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.lastSkillSlot);
	}

	public void Show(CharacterInfoModel _model, CharInfo _info, List<List<string>> _skillSlotList, int _lastSkillSlot)
	{
		targetCharInfo = _info;
		// For another character, the panel depends only on that character's super-awakened state.
		isSuperAwakenSlot = _info.isSuperAwakened;
		skillSlots.SetActive(!isSuperAwakenSlot);
		superAwakenSkillSlots.SetActive(isSuperAwakenSlot);
		foreach (SkillButtonController skillSlot in skillSlotList)
		{
			// Only buttons whose index exists in the shown set receive the character and its
			// model.
			if (_skillSlotList[_lastSkillSlot].Count > skillSlot.index)
			{
				skillSlot.TargetCharInfo = targetCharInfo;
				skillSlot.TargetCharacterInfoModel = _model;
			}
		}
		SetSlotSkills(_skillSlotList, _lastSkillSlot);
	}

	private void SetSlotSkills(List<List<string>> _skillSlotList, int _lastSkillSlot)
	{
		lastSkillSlot = _lastSkillSlot;
		// An incomplete set of the own character is filled with active skills outside expedition;
		// this writes into the caller's list itself, not the copy.
		if (targetCharInfo == null && !isSkillSlotFull(_skillSlotList[_lastSkillSlot]) && Application.loadedLevelName != StaticdataConstants.SCENE_EXPEDITION)
		{
			_skillSlotList[_lastSkillSlot] = getFullSlotSkills(_skillSlotList[_lastSkillSlot]);
		}
		skillSlots.SetActive(!isSuperAwakenSlot);
		superAwakenSkillSlots.SetActive(isSuperAwakenSlot);
		// Copies each set so that button edits never touch the caller's lists; null sets stay
		// null.
		currentSkillSlotList = new List<List<string>>();
		foreach (List<string> skills in _skillSlotList)
		{
			currentSkillSlotList.Add((skills != null) ? new List<string>(skills) : null);
		}
		// Pads the copy to at least three sets, so ChangeSkillSet can switch to any index from 0
		// to 2.
		for (int j = currentSkillSlotList.Count; j < 3; j++)
		{
			currentSkillSlotList.Add(new List<string>());
		}
		foreach (SkillButtonController skillSlot in skillSlotList)
		{
			if (_skillSlotList[_lastSkillSlot].Count > skillSlot.index)
			{
				skillSlot.OnSetData(_skillSlotList[_lastSkillSlot][skillSlot.index], default(ClassData.Status));
			}
			else
			{
				skillSlot.OnSetData(string.Empty, default(ClassData.Status));
			}
		}
	}

	private List<string> GetCurrentSlotSkills()
	{
		// Sized to the button count and filled through each button's index field, so every index
		// must be below that count.
		List<string> list = new List<string>();
		for (int i = 0; i < skillSlotList.Count; i++)
		{
			list.Add(string.Empty);
		}
		foreach (SkillButtonController skillSlot in skillSlotList)
		{
			list[skillSlot.index] = skillSlot.skillname;
		}
		return list;
	}

	public void ConfirmChange()
	{
		currentSkillSlotList[lastSkillSlot] = GetCurrentSlotSkills();
		// The skill UI manager takes precedence. When neither manager is initialised, the change
		// stays only in the working copy.
		if (SingletonMonoBehaviour<UISkillManager>.IsInit)
		{
			SingletonMonoBehaviour<UISkillManager>.Instance.UI_SetCurrentSkillSlot(currentSkillSlotList, lastSkillSlot);
		}
		else if (SingletonMonoBehaviour<UIExpeditionManager>.IsInit)
		{
			SingletonMonoBehaviour<UIExpeditionManager>.Instance.UI_SetCurrentSkillSlot(currentSkillSlotList, lastSkillSlot);
		}
		skillSlots.SetActive(false);
		superAwakenSkillSlots.SetActive(false);
	}

	private bool isSkillSlotFull(List<string> skillList)
	{
		// Only the first four entries count, and a list shorter than four throws.
		for (int i = 0; i < 4; i++)
		{
			if (string.IsNullOrEmpty(skillList[i]))
			{
				return false;
			}
		}
		return true;
	}

	private List<string> getFullSlotSkills(List<string> skillList)
	{
		// Each active skill of the current player goes into the first empty entry, unless a
		// slotted skill shares its base skill id or no empty entry is left.
		foreach (CharInfo.Skill item in SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetActiveSkillList())
		{
			SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
			global::StaticData.Skill skill = skillData[item.skillId];
			string baseSkillId = skill.BaseSkillId;
			// Compares against the base id of each slotted skill but stores the skill's own id.
			if (!skillList.Exists((string id) => !string.IsNullOrEmpty(id) && skillData.IsContain(id) && skillData[id].BaseSkillId == baseSkillId) && skillList.Contains(string.Empty))
			{
				skillList[skillList.FindIndex((string obj) => obj.ToString() == string.Empty)] = item.skillId;
			}
		}
		return skillList;
	}

	public void ClickSuperAwakenHelpButton()
	{
		superAwakenBuffHelp.SetActive(true);
		SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		global::StaticData.Skill skill = null;
		// Uses the first skill of the class whose id contains the super-awaken buff marker. If
		// there is none, the help panel opens with its label unchanged.
		foreach (global::StaticData.Skill value in skillData.values)
		{
			if (value.id.Contains("_Buff_SuperAwaken"))
			{
				skill = value;
				break;
			}
		}
		if (skill != null)
		{
			if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
			{
				superAwakenBuffLabel.text = string.Format(Locale.Locale.Localize("UI.Skill.SuperAwakening.Buff.SuperAwaken.Help"), skill.nameId.Localize());
			}
			else
			{
				superAwakenBuffLabel.text = string.Format(Locale.Locale.Localize("UI.Skill.SuperAwakening.Buff.Help"), skill.nameId.Localize());
			}
		}
	}
}
