/*
 * Drives one row in the expedition member picker. OnSetData fills the row from a CharInfo for a
 * member who can still be picked. OnSetEndMember shows a member who is already finished, with
 * colored power and accumulated damage and with both buttons hidden. A click plays a sound and is
 * routed by the clicked object's name: selection goes to the parent's
 * ExpeditionSelectMemberController with this row's Index, and the skill button goes to
 * UIExpeditionManager. Setting IsSelected stores the flag and redraws the select button.
 */
using System;
using System.Text;
using UnityEngine;

public class ExpeditionSelectMemberContents : MonoBehaviour
{
	/// <summary>
	/// Member names must match the clicked GameObjects' names exactly, because OnClickButtonEvent
	/// turns _go.name into this enum with Enum.Parse; any other name throws.
	/// </summary>
	public enum ButtonType
	{
		Button_Select,
		Button_Skill
	}

	public UISprite iconClass;

	public UILabel labelLevel;

	public UILabel labelName;

	public UILabel labelPower;

	public UILabel labelDamage;

	public UILabel labelSkillSetNum;

	public UILabel labelDie;

	public UIButton buttonSelect;

	public UILabel labelButton;

	public UISprite iconButtonBg;

	public GameObject iconSelected;

	public GameObject buttonSkillSet;

	public GameObject awakenEffect;

	public GameObject superAwakenEffect;

	private CharInfo info;

	/// <summary>
	/// Position of this row in the parent list, sent back to the controller on select and on skill
	/// change.
	/// </summary>
	private int index;

	private StringBuilder builder = new StringBuilder();

	private bool selectFlag;

	private int skillSetNum;

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	/// <summary>
	/// The setter redraws the button through OnSelectList; calling OnSelectList directly changes
	/// only the look and leaves the flag as it was.
	/// </summary>
	public bool IsSelected
	{
		get
		{
			return selectFlag;
		}
		set
		{
			selectFlag = value;
			OnSelectList(selectFlag);
		}
	}

	/// <summary>
	/// Stored zero-based and shown one-based, so a value of 0 displays "1".
	/// </summary>
	public int SkillSetNum
	{
		get
		{
			return skillSetNum;
		}
		set
		{
			skillSetNum = value;
			labelSkillSetNum.text = (skillSetNum + 1).ToString();
		}
	}

	private void OnClickButtonEvent(GameObject _go)
	{
		// The sound component is added on the first click and reused on every later one.
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
		switch ((ButtonType)(int)Enum.Parse(typeof(ButtonType), _go.name))
		{
		case ButtonType.Button_Select:
			// Assumes the direct parent carries an ExpeditionSelectMemberController.
			base.gameObject.transform.parent.gameObject.GetComponent<ExpeditionSelectMemberController>().OnSelectExpeditionSelectMember(index);
			break;
		case ButtonType.Button_Skill:
			// The skill change is dropped when the manager is not initialized; when it runs, the
			// row index is also recorded on the controller.
			if (SingletonMonoBehaviour<UIExpeditionManager>.IsInit)
			{
				SingletonMonoBehaviour<UIExpeditionManager>.Instance.OnChangeSkillSet(info, SkillSetNum);
				base.gameObject.transform.parent.gameObject.GetComponent<ExpeditionSelectMemberController>().ChangeSkillSelectMemberIndex = index;
			}
			break;
		}
	}

	public void OnSetData(CharInfo _info)
	{
		info = _info;
		iconClass.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[_info.classType.ToString()].friendSpriteName;
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.level.ToString());
		labelName.text = _info.name;
		labelPower.text = string.Format(Locale.Locale.Localize("UI.Status.PowerValue"), _info.power.ToString());
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.GuildTower.CurrentDamage"));
		builder.Append(" : ");
		// No damage exists yet for a selectable member, so a "--" placeholder is shown.
		builder.Append("--");
		labelDamage.text = builder.ToString();
		labelDie.text = string.Empty;
		// info and _info are the same object, so this writes the last used skill slot into the
		// passed-in character, and SkillSetNum then shows it.
		info.skillContainer.useExpeditionSkillSlot = _info.skillContainer.lastSkillSlot;
		SkillSetNum = info.skillContainer.useExpeditionSkillSlot;
		awakenEffect.SetActive(_info.isAwakened);
		superAwakenEffect.SetActive(_info.isSuperAwakened);
	}

	public void OnSetEndMember(Expedition.ExpeditionPlayer _info)
	{
		// An ended member cannot be picked or re-skilled, so the row becomes display-only.
		buttonSelect.gameObject.SetActive(false);
		buttonSkillSet.SetActive(false);
		iconClass.spriteName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.ClassInfo[_info.classType].friendSpriteName;
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _info.level.ToString());
		labelName.text = _info.name.ToString();
		builder.Length = 0;
		// NGUI color markup; each colored run is closed by "[-]".
		builder.Append("[d73202]");
		builder.Append(string.Format(Locale.Locale.Localize("UI.Status.PowerValue"), _info.power.ToString()));
		builder.Append("[-]");
		labelPower.text = builder.ToString();
		builder.Length = 0;
		builder.Append("[084384]");
		builder.Append(Locale.Locale.Localize("UI.GuildTower.CurrentDamage"));
		builder.Append(" : ");
		builder.Append(_info.accumedDamage.ToString());
		builder.Append("[-]");
		labelDamage.text = builder.ToString();
		labelDie.text = Locale.Locale.Localize("UI.Expedition.Die");
		awakenEffect.SetActive(_info.isAwakened);
		superAwakenEffect.SetActive(_info.isSuperAwakened);
	}

	public void OnSelectList(bool _isSelect)
	{
		// Selected shows the release text on a blue background; normalSprite is copied so the
		// button keeps that background in its normal state.
		labelButton.text = (_isSelect ? Locale.Locale.Localize("UI.SelectStage.Release") : Locale.Locale.Localize("UI.SelectStage.Select"));
		iconButtonBg.spriteName = (_isSelect ? "button_blue" : "button_red");
		buttonSelect.normalSprite = iconButtonBg.spriteName;
		iconSelected.SetActive(_isSelect);
	}
}
