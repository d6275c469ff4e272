/*
 * Shows the confirmation popup for resetting an awakened or super-awakened skill, with the
 * awakening points returned and the karat the reset costs. SetAwakeningReset or
 * SetSuperAwakeningReset must run first. Each one refreshes the sale event and stores the skill
 * info that OnReset and the cost helpers read. Each then formats the message from a localized
 * template. The karat cost is read from a reset cost table, scaled by discountRatio and floored.
 * discountRatio is set through the IDiscountRatio methods and starts at 1. OnReset hides the popup
 * and asks the current character's skill container to reset the stored skill.
 */
using StaticData;

using UnityEngine;

public class PopupSkillAwakeningReset : PopupWindow, IDiscountRatio
{
	public UILabel labelMessage;
	public UILabel labelCash;

	private SkillContainer.SkillInfo skillInfo;
	private bool isBaseAwakeningSkill;
	/// <summary>
	/// This multiplier applies to karat costs, with 1 meaning full price. Results are floored, so
	/// 0.5 on a cost of 151 gives 75.
	/// </summary>
	private float discountRatio = 1f;

	public void SetAwakeningReset(SkillContainer.SkillInfo _skillInfo)
	{
		SingletonMonoBehaviour<UISkillManager>.Instance.UpdateSaleEvent();
		skillInfo                = _skillInfo;
		// A level-1 skill with no next level counts as the base of its awakening line. It shows
		// "--" as its level and pays the flat awakening reset cost.
		isBaseAwakeningSkill     = skillInfo.level == 1 && !skillInfo.nextLevelAvailable;	//# awakening 속성에 대한 base category인 상태
		StaticData.Skill data    = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetBaseSkillStaticData(skillInfo.id);

		if (data != null)
		{
			SkillContainer.SkillInfo baseSkill = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetBaseSkillInfo(skillInfo.id);	//id에서 Awakening_1 스킬의 경우 Base 스킬
			// GetRequiredKarat reads isBaseAwakeningSkill and skillInfo, so both have to be
			// assigned above before this point.
			int cost		= GetReturnedPoint(skillInfo.id, skillInfo.level);
			int karatCost	= GetRequiredKarat();
			if (labelCash != null)
			{
				labelCash.text = karatCost.ToString();
			}

			// Non-awakening skills use the reset-to-normal template and awakening skills use the
			// reset-to-not-acquired one. Both receive the same six arguments.
			if (!data.isAwakeningSkill)
			{
				labelMessage.text = string.Format(Locale.Locale.Localize("UI.Skill.Awakening.ResetToNormalSkill.Tooltip"),
					skillInfo.nameId,
					(isBaseAwakeningSkill ? "--" : skillInfo.level.ToString()),						//# 각성 레벨
					baseSkill.nameId,																	//# 일반 스킬명
					baseSkill.level,																	//# 일반 스킬 레벨
					cost,																				//# 반환할 각성 포인트
					karatCost);																			//# 소요 카라트
			}
			else
			{
				labelMessage.text = string.Format(Locale.Locale.Localize("UI.Skill.Awakening.ResetToNotAcquired.Tooltip"),
					skillInfo.nameId,
					(isBaseAwakeningSkill?"--":skillInfo.level.ToString()),							//# 각성 레벨
					baseSkill.nameId,																	//# 일반 스킬명
					baseSkill.level,																	//# 일반 스킬 레벨
					cost,																				//# 반환할 각성 포인트
					karatCost);																			//# 소요 카라트
			}
		}
	}

	public void SetSuperAwakeningReset(SkillContainer.SkillInfo _skillInfo)
	{
		SingletonMonoBehaviour<UISkillManager>.Instance.UpdateSaleEvent();
		skillInfo                = _skillInfo;

		// Static data is looked up by the id with the super-awaken marker replaced by the awaken
		// one, and that entry supplies the skill name shown in the message.
		var awakenID = skillInfo.id.Replace(Constants.SUPER_AWAKEN, Constants.AWAKEN);
		StaticData.Skill data    = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString][awakenID];

		int cost		= GetReturnedSuperAwakeningPoint(skillInfo.id, skillInfo.level);
		int karatCost	= getSuperAwakenRequiredKarat();
		if (labelCash != null)
		{
			labelCash.text = karatCost.ToString();
		}

		// Super-awaken buffs show "--" in the fourth slot. Other super awakenings show the
		// per-level entry count of the looked-up skill.
		if(_skillInfo.id.Contains("Buff_SuperAwaken"))
		{
			labelMessage.text = string.Format(Locale.Locale.Localize("UI.Skill.SuperAwakening.ResetToNormalSkill.Tooltip"),
				skillInfo.nameId,													//# 현재(초월각성)로 변한 스킬명
				skillInfo.level.ToString(),											//# 각성 레벨
				data.nameId.Localize(),												//# 대상 기본 스킬명
				"--",
				cost,																//# 소요될 각성 포인트
				karatCost);															//# 소요 카라트
		}
		else
		{
 			labelMessage.text =
					string.Format(
						Locale.Locale.Localize("UI.Skill.SuperAwakening.ResetToNormalSkill.Tooltip"),
						skillInfo.nameId,													//# 현재(초월각성)로 변한 스킬명
						skillInfo.level.ToString(),											//# 각성 레벨
						data.nameId.Localize(),												//# 대상 기본 스킬명
						data.skillInfoPerLevelList.Length,			
						cost,																//# 소요될 각성 포인트
						karatCost);															//# 소요 카라트
		}
		
	}

	//# 각성으로 인해 추가된 효과, 역각성 Skill = default(각성단계 기본 효과)
	private int GetRequiredKarat()
	{
		// Returns 0 when the skill is absent from this class's table. Otherwise, base awakening
		// skills pay the flat awakeningCost, and others pay costList at level - 1 (for example,
		// level 3 reads costList[2]). The discount is applied before flooring.
		var data = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		if (!data.IsContain(skillInfo.id)) { return 0; }

		StaticData.Skill sk = data[skillInfo.id];

		if (sk == null) { return 0; }

		if (isBaseAwakeningSkill)
		{
			return Mathf.FloorToInt(StaticData.StaticDataManager.Instance.resetCostTable.awakeningCost * discountRatio);
		}
		else
		{
			return Mathf.FloorToInt(StaticData.StaticDataManager.Instance.resetCostTable.costList[skillInfo.level - 1] * discountRatio);
		}
	}

	//# 각성으로 인해 추가된 효과, 초월 역각성 Skill = default(각성단계 기본 효과)
	private int getSuperAwakenRequiredKarat()
	{
		// This uses the same lookup guard as GetRequiredKarat, but always indexes the super-awaken
		// reset table by level - 1.
		var data = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		if (!data.IsContain(skillInfo.id)) { return 0; }

		var sk = data[skillInfo.id];

		if (sk == null) { return 0; }

		return Mathf.FloorToInt(StaticData.StaticDataManager.Instance.superAwakenResetCostTable.costList[skillInfo.level - 1] * discountRatio);
	}

	private int GetReturnedPoint(string id, int level)
	{
		// Sums awakeningPointToLearn over this skill's levels 1..level, then recurses into the
		// first prerequisite with level 0, which counts that skill's whole level list. A
		// non-awakening skill adds 0 and ends the chain. For example, a level-2 skill with costs 3
		// and 4, whose prerequisite has costs 5, 5 and 5, returns 7 + 15 = 22.
		int ret			= 0;
		var data		= SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		if (!data.IsContain(id)) { return 0; }

		StaticData.Skill skill = data[id];

		if (!skill.isAwakeningSkill)
		{
			return 0;
		}
		if (level == 0)
		{
			level = skill.skillInfoPerLevelList.Length;
		}
		for (int i = level - 1; i >= 0; i--)
		{
			ret += skill.skillInfoPerLevelList[i].awakeningPointToLearn;//# 같은 스킬 Options을 Lv. 1~Max Lv까지 획득할 때 필요한 포인트의 합 = 이 스킬을 반환받을 수 있는 각성 포인트
		}
		// The chain stops at a missing, empty or blank first prerequisite, and only the first
		// prerequisite entry is ever followed.
		if (skill.prerequisites == null || skill.prerequisites.Length == 0 || string.IsNullOrEmpty(skill.prerequisites[0])) { return ret; }
		return ret + GetReturnedPoint(skill.prerequisites[0], 0);
	}

	private int GetReturnedSuperAwakeningPoint(string id, int level)
	{
		// Unlike GetReturnedPoint, this counts only the given skill's own levels and follows no
		// prerequisites. Level 0 yields 0 here.
		int ret			= 0;
		var data		= SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		if (!data.IsContain(id)) { return 0; }

		StaticData.Skill skill = data[id];

		if (!skill.isSuperAwakeningSkill)
		{
			return 0;
		}

		for (int i = level - 1; i >= 0; i--)
		{
			ret += skill.skillInfoPerLevelList[i].awakeningPointToLearn;//# 같은 스킬 Options을 Lv. 1~Max Lv까지 획득할 때 필요한 포인트의 합 = 이 스킬을 반환받을 수 있는 각성 포인트
		}

		return ret;
	}

	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	public void OnReset()
	{
		// The popup is hidden before the reset request, and no balance is checked in this class.
		gameObject.SetActive(false);
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.ResetSkill(skillInfo.id);
	}

	public void SetDiscountRatio(float discountRatio)
	{
		this.discountRatio = discountRatio;
	}

	public float GetDiscountRatio()
	{
		return discountRatio;
	}
}
