/*
 * Fills one branch card of the awakening choice popup from a skill info: the name with level 1,
 * the level-1 spec text, the description and the point cost. It also sets the cost icon, choosing
 * the super-awaken point icon when the skill is a super awakening or can become one.
 */
using System.Text;

using UnityEngine;

public class PopupSkillAwakeningSelectTreeNode : MonoBehaviour
{
	[SerializeField]
	private UILabel labelSkillName;	//# NGUI > Label
	[SerializeField]
	private UILabel labelStatus;	//# NGUI > Label
	[SerializeField]
	private UILabel labelDesc;     //# NGUI > StatusLabel
	[SerializeField]
	private UILabel labelButton;	//# NGUI > StatusLabel
	[SerializeField]
	private UILabel labelCost;	//# NGUI > StatusLabel
	[SerializeField]
	private UISprite costIcon;	//# NGUI > StatusLabel

	private SkillContainer.SkillInfo skillInfo;	//# 각성 스킬

	public void Set(SkillContainer.SkillInfo _skillInfo)
	{
		skillInfo = _skillInfo;
		// The builder is a shared buffer, so it is cleared before the name is built.
		StringBuilder builder     = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		builder.Length            = 0;
		builder.Append(skillInfo.nameId);	//각성 스킬명
		builder.Append(" ");
		builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), "1"));
		labelSkillName.text       = builder.ToString();
		labelStatus.text          = StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(SingletonMonoBehaviour<UISkillManager>.Instance.classType, skillInfo.id, 1), skillInfo.type);	//각성 스킬 Tooltip
		labelDesc.text            = skillInfo.descId;	//각성 스킬 desc
		labelCost.text            = _skillInfo.nextLevelPoint.ToString();
		// Either flag selects the super-awaken point icon. The normal awakening icon shows only
		// when both flags are false.
		costIcon.spriteName       = skillInfo.isSuperAwakening || skillInfo.superAwakeningAvailable ? "icon_SuperAwaken_point" : "icon_awakenig_point";
	}
}
