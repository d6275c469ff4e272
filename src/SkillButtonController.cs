/*
 * Shows one skill slot. OnSetData stores the skill id and sets the icon from the static skill data
 * of a class type. While a StageManager exists, Update reads that skill's remaining cooldown from
 * a SkillController each frame. The class type comes from TargetCharInfo, then
 * TargetCharacterInfoModel, then the player's current character, so slots shown for another
 * character look up that character's skills.
 */
using UnityEngine;
using StaticData;
using KritikaMobile.Network.Model;

/// <summary>
/// One skill button: in the stage it fires the skill in slot `index` and shows its cooldown; in
/// the skill-slot editor it shows the skill set in that slot and whether it is selected.
/// </summary>
public class SkillButtonController : MonoBehaviour
{
	public int index;
	public string skillname;
	public UISprite skillIcon;
	public UISprite spriteCooldown;
	public UILabel labelNum;
	public GameObject selectedObject;

	// 스테이지에서 쿨타임을 읽어 올 스킬 컨트롤러 (없으면 플레이어의 것)
	public SkillController skillController;

	// 다른 캐릭터의 슬롯을 보일 때 (팀 아레나 동료, 원정대원) 그 캐릭터의 정보
	public CharInfo TargetCharInfo;
	public CharacterInfoModel TargetCharacterInfoModel;

	private bool isSelected;

	public bool IsSelected
	{
		get { return isSelected; }
		set
		{
			isSelected = value;
			if (selectedObject != null)
				selectedObject.SetActive(value);
		}
	}

	private string ClassTypeString
	{
		get
		{
			if (TargetCharInfo != null)
				return TargetCharInfo.classTypeString;
			if (TargetCharacterInfoModel != null)
				return TargetCharacterInfoModel.classType.ToString();
			if (SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null)
				return SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;
			return null;
		}
	}

	public void OnSetData(string skillId)
	{
		OnSetData(skillId, default(ClassData.Status));
	}

	public void OnSetData(string skillId, ClassData.Status status)
	{
		this.skillname = skillId;

		StaticData.Skill skill = FindSkillData(skillId);
		if (skillIcon != null)
		{
			// The icon is hidden when the id is empty, static data is not loaded, no class type is
			// known or the class has no such skill.
			skillIcon.gameObject.SetActive(skill != null);
			if (skill != null)
				skillIcon.spriteName = "skill_" + skill.subType;
		}

		if (labelNum != null)
			labelNum.text = string.Empty;
		if (spriteCooldown != null)
			spriteCooldown.fillAmount = 0f;
	}

	private StaticData.Skill FindSkillData(string skillId)
	{
		if (string.IsNullOrEmpty(skillId) || !SingletonMonoBehaviour<StaticDataManager>.IsInit)
			return null;

		string classType = ClassTypeString;
		if (string.IsNullOrEmpty(classType))
			return null;

		SkillData skillData = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[classType];
		// The entry must be a StaticData.Skill. Any other entry type counts as missing.
		if (skillData == null || !skillData.IsContain(skillId) || !(skillData.Get(skillId) is StaticData.Skill))
			return null;
		return skillData[skillId];
	}

	private SkillController CurrentSkillController
	{
		get
		{
			if (skillController != null)
				return skillController;
			if (SingletonMonoBehaviour<StageManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.IsInit
				&& SingletonMonoBehaviour<PlayerManager>.Instance.Player != null && SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject != null)
			{
				// The found controller is kept in the field, so later frames skip the lookup.
				skillController = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<SkillController>();
			}
			return skillController;
		}
	}

	void Update()
	{
		if (string.IsNullOrEmpty(skillname) || !SingletonMonoBehaviour<StageManager>.IsInit)
			return;

		SkillController controller = CurrentSkillController;
		if (controller == null)
			return;

		Skill skill = controller.FindSkill(skillname);
		// If the controller has no skill with this id, the display keeps its last values.
		if (skill == null)
			return;

		float remain = skill.CoolDown;
		float total = skill.levelInfo != null ? skill.levelInfo.cooldown : 0f;

		if (spriteCooldown != null)
			spriteCooldown.fillAmount = (remain > 0f && total > 0f) ? remain / total : 0f;
		if (labelNum != null)
			labelNum.text = remain > 0f ? Mathf.CeilToInt(remain).ToString() : string.Empty;
	}
}
