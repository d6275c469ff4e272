/*
 * Shows the confirmation popup for awakening or super-awakening one skill, and on confirm spends
 * points to level that skill up. Set must run before the confirm button is used. Set stores the
 * awaken skill info that OnClickAwaken reads later. It switches between the normal and super
 * visuals depending on whether the id contains the super-awaken marker. It fills the title, name,
 * description, cost and two icons from the current character and the static skill data.
 * OnClickAwaken hides the popup first, then checks the point balance, the static data entry and
 * the character level, and stops at the first failed check with an error popup. While the object
 * is enabled it sits on the back-key manager's stack, so the back key closes it.
 */
using System.Text;

using StaticData;

using UnityEngine;


public class PopupSkillAwakening : MonoBehaviour, IBackKeyResponse
{
	[SerializeField]
	private GameObject Awaken;
	[SerializeField]
	private GameObject SuperAwaken;

	[SerializeField]
	private UIPanel skillSpecPanel;
	[SerializeField]
	private UIPanel skillDescPanel;

	[SerializeField]
	private UILabel labelTitle;
	public UILabel labelMessage;
	public UILabel labelTooltip;
	public UILabel labelSkillName;
	public UILabel labelSkillDesc;
	public UILabel labelCost;
	public UISprite iconSkill;
	public UISprite iconSkillType;

	[SerializeField]
	private UISprite buttonIcon;
	[SerializeField]
	private UILabel buttonTitleLabel;

	/// <summary>
	/// Written by Set and read by OnClickAwaken, so the confirm handler always acts on the skill
	/// most recently passed to Set.
	/// </summary>
	private SkillContainer.SkillInfo awakenSkillInfo;

	/// <summary>
	/// Set calls this first so that a popup reopened for another skill does not keep the old scroll
	/// state. Both panels go back to local position zero. The spec panel's clip offset is set to
	/// -28 on y, while the description panel's offset goes to zero. Each scroll view is then
	/// scrolled by a tiny amount.
	/// </summary>
	private void initScrollPanelPos()
	{
		skillSpecPanel.clipOffset = new Vector2(0f, -28f);
		skillSpecPanel.transform.localPosition = Vector3.zero;
		skillSpecPanel.GetComponent<UIScrollView>().Scroll(0.001f);

		skillDescPanel.clipOffset = Vector3.zero;
		skillDescPanel.transform.localPosition = Vector3.zero;
		skillDescPanel.GetComponent<UIScrollView>().Scroll(0.001f);
	}

	public void Set(SkillContainer.SkillInfo skillInfo, SkillContainer.SkillInfo _awakenSkillInfo, int additionalLevel)
	{
		initScrollPanelPos();
		awakenSkillInfo	= _awakenSkillInfo;
		// Super-awakening is detected only by the id containing the super-awaken constant. This
		// one flag drives the visible group, the title, the button label and the button icon
		// below.
		var isSuper		= awakenSkillInfo.id.Contains(Constants.SUPER_AWAKEN);

		Awaken.SetActive(!isSuper);
		SuperAwaken.SetActive(isSuper);

		labelTitle.text		= isSuper ? Locale.Locale.Localize("UI.Skill.SuperAwakening.SkillSuperAwakening")	: Locale.Locale.Localize("UI.Skill.Awakening.SkillAwakening");
		buttonTitleLabel.text	= isSuper ? Locale.Locale.Localize("UI.Common.SuperAwaken")							: Locale.Locale.Localize("UI.Skill.Awakening");
		buttonIcon.spriteName	= isSuper ? "icon_SuperAwaken_point"											: "icon_awakenig_point";

		// The builder is a shared singleton buffer, so its length is reset to zero before each
		// string is built here.
		StringBuilder builder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		builder.Length = 0;
		builder.Append(awakenSkillInfo.nameId);
		builder.Append(" ");
		// Super awakenings show level 1 and normal awakenings show a "--" placeholder. For
		// example, a normal awaken with additionalLevel 2 gives the name, a space, the localized
		// level text with "--", then " + 2". When additionalLevel is 0 or negative, no suffix is
		// added.
		if (isSuper)
		{
			builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), "1"));
		}
		else
		{
			builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), "--"));
		}
		if (additionalLevel > 0)
		{
			builder.Append(" + ");
			builder.Append(additionalLevel);
		}
		labelSkillName.text	= builder.ToString();
		labelMessage.text   = string.Format(Locale.Locale.Localize("UI.Skill.Awaken.Tooltip"), skillInfo.nameId, awakenSkillInfo.nameId);
		labelTooltip.text   = awakenSkillInfo.descId;
		// The spec is read at level 1 + additionalLevel, so additionalLevel 2 makes the
		// description show level 3 values.
		labelSkillDesc.text = StaticFunctions.GetSkillDesc(StaticFunctions.GetSkillSpec(SingletonMonoBehaviour<UISkillManager>.Instance.classType, awakenSkillInfo.id, 1 + additionalLevel), awakenSkillInfo.type);
		StaticData.Skill skillinfo = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetBaseSkillStaticData(awakenSkillInfo.id);
		// The icon id comes from the base skill's static data, and becomes an empty string when no
		// base skill data is found.
		string IconSkillId = skillinfo != null ? skillinfo.id : string.Empty;

		// Icon choice runs in a fixed order. A normal attack gets a class-specific name such as
		// "Skill_<base class type name>_NormalAttack". Account skills use the id as the sprite
		// name. SPECIAL skills share the common EX icon. Passives are matched by suffix.
		// Everything else is prefixed with "Skill_".
		if (IconSkillId == "NormalAttack")
		{
			var cI = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
			builder.Length = 0;
			builder.Append("Skill_");
			builder.Append(cI.classData.GetBaseClassTypeName());
			builder.Append("_");
			builder.Append(IconSkillId);
			iconSkill.spriteName = builder.ToString();
		}
		else if (awakenSkillInfo.isAccount)
		{
			iconSkill.spriteName = IconSkillId;
		}
		else if (awakenSkillInfo.type == SkillBase.SkillType.SPECIAL)
		{
			iconSkill.spriteName = "Skill_Common_EX";
		}
		else if (awakenSkillInfo.type == SkillBase.SkillType.PASSIVE)
		{
			// Each test checks that the id ends with the suffix. LastIndexOf gives the start of
			// the last match, and that equals Length minus the suffix length only at the very end.
			// For example, "X_HP" has length 4 and "_HP" starts at index 1 = 4 - 3.
			if (IconSkillId.LastIndexOf("_HP") == IconSkillId.Length - 3)
			{
				iconSkill.spriteName = "Skill_Common_HP";
			}
			else if (IconSkillId.LastIndexOf("_MP") == IconSkillId.Length - 3)
			{
				iconSkill.spriteName = "Skill_Common_MP";
			}
			else if (IconSkillId.LastIndexOf("_ARMOR") == IconSkillId.Length - 6)
			{
				iconSkill.spriteName = "Skill_Common_ARMOR";
			}
			else if (IconSkillId.Contains("Passive"))
			{
				iconSkill.spriteName = "Skill_Common_Awaken_Passive";
			}
			else
			{
				builder.Length = 0;
				builder.Append("Skill_");
				builder.Append(IconSkillId);				
				iconSkill.spriteName = builder.ToString();
			}
			
		}
		else
		{
			builder.Length = 0;
			builder.Append("Skill_");

			// For super-awaken buffs, the icon name is built from the first one or two
			// underscore-separated parts of the base id, plus "_SuperBuff". For example, "A_B_C"
			// gives "Skill_A_B_SuperBuff" and "A_B" gives "Skill_A_SuperBuff".
			if (_awakenSkillInfo.id.Contains("Buff_SuperAwaken"))
			{
				string[] spliteds = IconSkillId.Split('_');
				builder.Append(spliteds[0]);
				if(spliteds.Length == 3)
				{
					builder.Append("_");
					builder.Append(spliteds[1]);
				}
				builder.Append("_SuperBuff");
			}
			else
			{
				builder.Append(IconSkillId);
			}
			
			iconSkill.spriteName = builder.ToString();
		}

		// If the class's skill table or the awaken id is missing, Set returns here, leaving the
		// type icon and the cost label with their previous values.
		var skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		if (skillData == null) { return; }
		if (!skillData.IsContain(awakenSkillInfo.id)) { return; }
		var sk = skillData[awakenSkillInfo.id];
		// Only the first per-level entry decides the type icon. Physical APR wins over magical,
		// and NONE is used when both are zero or below.
		var perlv = sk.skillInfoPerLevelList.Length > 0 ? sk.skillInfoPerLevelList[0] : null;
		if (perlv != null)
		{
			builder.Length = 0;
			builder.Append("skillslot_");
			//# physicalDamage > 0 ? 물리 : 마법
			if (perlv.physicalApr > 0)
			{
				builder.Append("PTAP");
			}
			else if (perlv.magicalApr > 0)
			{
				builder.Append("MTAP");
			}
			else
			{
				builder.Append("NONE");
			}
			iconSkillType.spriteName = builder.ToString();
		}
		labelCost.text = _awakenSkillInfo.nextLevelPoint.ToString();
	}

	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	public void OnClickAwaken()
	{
		// The popup is hidden before any check, so on failure only the error popup remains open.
		gameObject.SetActive(false);

		// The learn type decides which balance is checked. Learn types other than these two skip
		// the point check entirely.
		var learnType = SkillContainer.SkillInfo.GetSkillLearnType(awakenSkillInfo);

		if(learnType == SkillContainer.SkillInfo.SkillLearnType.AwakenPoint)
		{
			// Normal awakening points are counted as key items, while super-awakening points are
			// counted as character tickets.
			if (SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_AWAKENING_POINT) < awakenSkillInfo.nextLevelPoint)
			{
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAwaken.NotEnoughSkillPoint.PopupMessage"), 100);
				return;
			}
		}
		else if(learnType == SkillContainer.SkillInfo.SkillLearnType.SuperAwakenPoint)
		{
			if (SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(Constants.ITEM_SUPER_AWAKENING_POINT) < awakenSkillInfo.nextLevelPoint)
			{
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAcquire.NotEnoughSuperAwakenPoint.PopupMessage"), 100);
				return;
			}
		}

		var data = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		if (data == null) { return; }
		if (!data.IsContain(awakenSkillInfo.id)) { return; }
		StaticData.Skill sk = data[awakenSkillInfo.id];
		// Only the first per-level entry's minimum level is compared with the character level. An
		// empty list skips the level check.
		var curLevel = sk.skillInfoPerLevelList.Length > 0 ? sk.skillInfoPerLevelList[0] : null;
		if (curLevel != null && curLevel.minLevelToLearn > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level)
		{
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.LowLevel"), 100);
			return;
		}
		
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.LevelUpSkill(awakenSkillInfo.id, StaticData.StaticdataConstants.KEY_ITEM);
	}

	#region Back key
	private void OnEnable()
	{ 
		// Registering on enable and removing on disable keeps the back-key stack in step with the
		// popup's visibility.
		PushStack();
	}

	private void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		// Removal is skipped while the back-key manager reports it is not initialised.
		if (BackKeyManager.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	public void BackKeyResponse()
	{
		OnCancel();
	}
	#endregion Back key
}
