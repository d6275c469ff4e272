/*
 * Shows the popup that lets the player choose between one or two awakening branches of a skill,
 * then spends points to learn the chosen branch. Set gets the awaken versions from the current
 * character's skill container. It shows either one centred node or two nodes side by side, and
 * stores each option's skill info and required points for OnClickLevelUp. Set also picks the main
 * skill icon and the attack-type icon in much the same way as PopupSkillAwakening, but here the
 * awaken-passive check is a suffix match and there is no super-buff case. OnClickLevelUp hides the
 * popup and tells the branches apart by the clicked object's name. It then checks points, static
 * data and character level before asking the skill container to level up. While enabled, the
 * object is registered with the back-key manager.
 */
using System.Text;

using StaticData;

using UnityEngine;

public class PopupSkillAwakeningSelectTree : MonoBehaviour, IBackKeyResponse
{
	[SerializeField]
	private GameObject Awaken;
	[SerializeField]
	private GameObject SuperAwaken;

	public UISprite iconSkill;
	public UISprite iconSkillType;
	public UILabel labelDesc;

	public PopupSkillAwakeningSelectTreeNode leftNode;
	public PopupSkillAwakeningSelectTreeNode rightNode;

	[SerializeField]
	private UISprite leftIcon;
	[SerializeField]
	private UISprite rightIcon;

	/// <summary>
	/// Set resets these on every call. The right option stays null when only one branch exists.
	/// </summary>
	private SkillContainer.SkillInfo skillInfoLeft;
	private SkillContainer.SkillInfo skillInfoRight;
	private int awakeningPointRequiredLeft;
	private int awakeningPointRequiredRight;

	public void Set(SkillContainer.SkillInfo skillInfo)
	{
		// One flag drives the visible group, the per-branch cost icons and the message template.
		// It is true when the chosen skill's id contains the super-awaken marker.
		var isSuper = skillInfo.id.Contains(Constants.SUPER_AWAKEN);
		Awaken.SetActive(!isSuper);
		SuperAwaken.SetActive(isSuper);

		leftIcon.spriteName  = isSuper ? "icon_SuperAwaken_point" : "icon_awakenig_point";
		rightIcon.spriteName = isSuper ? "icon_SuperAwaken_point" : "icon_awakenig_point";

		var tree             = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetAwakenVersionSkillList(skillInfo.id);

		labelDesc.text       = isSuper
								? string.Format(Locale.Locale.Localize("UI.Skill.SuperAwakening.SelectTree.Message"), skillInfo.nameId)
								: string.Format(Locale.Locale.Localize("UI.Skill.Awakening.SelectTree.Message"), skillInfo.nameId);
		skillInfoLeft        = null;
		skillInfoRight       = null;
		// With exactly one version, the left node is centred at x 0 and the right node is hidden.
		// Otherwise the left node moves to x -220 and the right node is filled from the second
		// entry. Entries past the first two are not shown.
		if (tree.Count == 1)
		{
			leftNode.transform.localPosition = new Vector3(0, leftNode.transform.localPosition.y, 0);
			rightNode.gameObject.SetActive(false);
			leftNode.Set(tree[0]);
			skillInfoLeft               = tree[0];
			awakeningPointRequiredLeft  = tree[0].nextLevelPoint;
			// The right requirement is zeroed so that a value from an earlier two-branch Set is
			// not carried over.
			awakeningPointRequiredRight = 0;
		}
		else
		{
			leftNode.transform.localPosition = new Vector3(-220, leftNode.transform.localPosition.y, 0);
			rightNode.gameObject.SetActive(true);
			leftNode.Set(tree[0]);
			rightNode.Set(tree[1]);
			skillInfoLeft               = tree[0];
			skillInfoRight              = tree[1];
			awakeningPointRequiredLeft  = tree[0].nextLevelPoint;
			awakeningPointRequiredRight = tree[1].nextLevelPoint;
		}

		StringBuilder builder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		//# 스킬 이미지 셋팅
		StaticData.Skill skillinfo = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.GetBaseSkillStaticData(skillInfo.id);
		string IconSkillId = skillinfo != null ? skillinfo.id : string.Empty;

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
        else if (skillInfo.isAccount)
        {
            iconSkill.spriteName = IconSkillId;
        }
		else if (skillInfo.type == SkillBase.SkillType.SPECIAL)
		{
			iconSkill.spriteName = "Skill_Common_EX";
		}
		else if (skillInfo.type == SkillBase.SkillType.PASSIVE)
		{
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
			else if (IconSkillId.LastIndexOf("_Awaken_Passive") == IconSkillId.Length - 15)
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
			// Non-passive, non-special skills fall back to "Skill_" followed by the base id, with
			// no super-buff variant.
			builder.Length = 0;
			builder.Append("Skill_");
			builder.Append(IconSkillId);
			iconSkill.spriteName = builder.ToString();
		}
		// If the table or the id is missing, Set returns before the type icon is set, so the
		// previous sprite stays.
		var skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
		if (skillData == null) { return; }
		if (!skillData.IsContain(skillInfo.id)) { return; }
		var sk = skillData[skillInfo.id];
		// Only the first per-level entry decides the icon. Physical APR wins over magical, and
		// NONE is used otherwise.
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
	}

	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	public void OnClickLevelUp(GameObject gameObj)
	{
		// The popup is hidden first, so after a failed check only the error popup stays open.
		gameObject.SetActive(false);

		// The clicked node object's name decides the branch. "TreeNode0" selects the left option,
		// and any other name selects the right one.
		if (gameObj.name == "TreeNode0")
		{
			if (skillInfoLeft.id.Contains(Constants.SUPER_AWAKEN))
			{
				// Super-awakening points are counted as character tickets and normal awakening
				// points as key items. Both are compared with the requirement stored by Set.
				if (SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(Constants.ITEM_SUPER_AWAKENING_POINT) < awakeningPointRequiredLeft)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAcquire.NotEnoughSuperAwakenPoint.PopupMessage"), 100);
					return;
				}
			}
			else
			{
				if (SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_AWAKENING_POINT) < awakeningPointRequiredLeft)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAcquire.NotEnoughSkillPoint.PopupMessage"), 100);
					return;
				}
			}
			var data = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
			if (data == null) { return; }
			if (!data.IsContain(skillInfoLeft.id)) { return; }
			var sk = data[skillInfoLeft.id];
			// Only the first per-level entry's minimum level is compared with the character level.
			// An empty list skips this check.
			var curLevel = sk.skillInfoPerLevelList.Length > 0 ? sk.skillInfoPerLevelList[0] : null;
			if (curLevel != null && curLevel.minLevelToLearn > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level)
			{
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.LowLevel"), 100);
				return;
			}
			// Learning uses the same level-up call as the single awakening popup, with the
			// key-item constant passed as the second argument.
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.LevelUpSkill(skillInfoLeft.id, StaticData.StaticdataConstants.KEY_ITEM);
		}
		else
		{
			if (skillInfoLeft.id.Contains(Constants.SUPER_AWAKEN))
			{
				if (SingletonMonoBehaviour<InventoryManager>.Instance.GetCharacterTicketCount(Constants.ITEM_SUPER_AWAKENING_POINT) < awakeningPointRequiredRight)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAcquire.NotEnoughSuperAwakenPoint.PopupMessage"), 100);
					return;
				}
			}
			else
			{
				if (SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_AWAKENING_POINT) < awakeningPointRequiredRight)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.UnableToAcquire.NotEnoughSkillPoint.PopupMessage"), 100);
					return;
				}
			}
			var data = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString];
			if (data == null) { return; }
			if (!data.IsContain(skillInfoRight.id)) { return; }
			var sk = data[skillInfoRight.id];
			var curLevel = sk.skillInfoPerLevelList.Length > 0 ? sk.skillInfoPerLevelList[0] : null;
			if (curLevel != null && curLevel.minLevelToLearn > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level)
			{
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.LowLevel"), 100);
				return;
			}
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.LevelUpSkill(skillInfoRight.id, StaticData.StaticdataConstants.KEY_ITEM);
		}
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
