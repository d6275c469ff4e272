using UnityEngine;

/// <summary>
/// The emergency-escape (evade) button. It is usable only while IsActiveButton is set (the
/// player was just knocked down) and its cooldown has run out; SetEvadeSkillCooldown starts the
/// cooldown of the escape skill after a use.
/// </summary>
public class SpecialButtonController : MonoBehaviour
{
	public int index;
	public SkillController skillController;
	public UISprite spriteCooldown;
	public UILabel labelCooldown;

	private bool isActiveButton;
	private float cooldown;
	private float remainCooldown;

	public bool IsActiveButton
	{
		get { return isActiveButton; }
		set
		{
			isActiveButton = value;
			RefreshButton();
		}
	}

	void Start()
	{
		if (skillController == null && SingletonMonoBehaviour<PlayerManager>.IsInit && SingletonMonoBehaviour<PlayerManager>.Instance.Player != null
			&& SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject != null)
		{
			skillController = SingletonMonoBehaviour<PlayerManager>.Instance.Player.PlayerGameObject.GetComponent<SkillController>();
		}
		RefreshButton();
	}

	/// <summary>
	/// The escape skill's own cooldown, as the player's skill list holds it at its level.
	/// </summary>
	private float GetEscapeCooldown()
	{
		if (skillController == null || string.IsNullOrEmpty(skillController.defaultEscapeId))
			return 0f;

		Skill skill = skillController.FindSkill(skillController.defaultEscapeId);
		if (skill != null && skill.levelInfo != null)
			return skill.levelInfo.cooldown;

		return Skill.getSkillCoolTime(skillController.defaultEscapeId);
	}

	public void SetEvadeSkillCooldown()
	{
		cooldown = GetEscapeCooldown();
		remainCooldown = cooldown;
		isActiveButton = false;
		RefreshButton();
	}

	/// <summary>
	/// A new round starts with the escape ready.
	/// </summary>
	public void InitCoolDownEmergencyButton()
	{
		cooldown = GetEscapeCooldown();
		remainCooldown = 0f;
		isActiveButton = false;
		RefreshButton();
	}

	void Update()
	{
		if (remainCooldown <= 0f)
			return;

		float dt = SingletonMonoBehaviour<StageManager>.IsInit ? SingletonMonoBehaviour<StageManager>.Instance.GetDeltaTime(true) : Time.deltaTime;
		remainCooldown = Mathf.Max(0f, remainCooldown - dt);
		RefreshButton();
	}

	private void RefreshButton()
	{
		if (spriteCooldown != null)
			spriteCooldown.fillAmount = cooldown > 0f ? remainCooldown / cooldown : 0f;

		if (labelCooldown != null)
			labelCooldown.text = remainCooldown > 0f ? Mathf.CeilToInt(remainCooldown).ToString() : string.Empty;

		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
			box.enabled = isActiveButton && remainCooldown <= 0f;
	}
}
