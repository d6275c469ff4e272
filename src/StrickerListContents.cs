/*
 * Shows one striker row in the selection list: class icon, name with a type prefix, level, power
 * and a select/release button. Rows still on cooldown show the time left and block the button.
 * Selecting a row tells the parent StrickerListContoller, which records the striker in
 * UISelectStageModeManager and deselects the other rows.
 */
using Hall.Friend.UIStruct;
using StaticData;
using UnityEngine;

public class StrickerListContents : MonoBehaviour
{
	public enum ButtonType
	{
		Button_Select = 0
	}

	public UIButton buttonSelect;

	public GameObject iconSelected;

	public UISprite iconClass;

	public UILabel labelName;

	public UILabel labelPower;

	public UILabel labelLevel;

	public UILabel labelButton;

	public GameObject buttonBlocker;

	public UILabel remainTime;

	public GameObject awakeningEffect;

	public GameObject superAwakeningEffect;

	private int index;

	private bool selectFlag;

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

	public bool IsSelected
	{
		get
		{
			return selectFlag;
		}
		set
		{
			// Changes are ignored while the blocker is active, so a striker on cooldown keeps its
			// state.
			if (!buttonBlocker.activeSelf)
			{
				selectFlag = value;
				labelButton.text = (selectFlag ? Locale.Locale.Localize("UI.SelectStage.Release") : Locale.Locale.Localize("UI.SelectStage.Select"));
				iconSelected.SetActive(selectFlag);
				// Only selecting notifies the parent. Deselecting does not, which keeps the
				// parent's loop from calling back into itself.
				if (selectFlag)
				{
					base.gameObject.transform.parent.gameObject.GetComponent<StrickerListContoller>().OnSelectStrickerListContents(index);
				}
			}
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnClickButtonEvent(GameObject _go)
	{
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
		// The object name must match a ButtonType member.
		switch ((ButtonType)(int)System.Enum.Parse(typeof(ButtonType), _go.name))
		{
		case ButtonType.Button_Select:
			IsSelected = !IsSelected;
			// Releasing a row also clears the striker recorded in the stage manager.
			if (!IsSelected)
			{
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stricker = null;
			}
			break;
		}
	}

	public void OnSetData(Hall.Friend.UIStruct.Striker _stricker, int _index)
	{
		index = _index;
		// The blocker is turned off before IsSelected is set so that the assignment is not ignored
		// when a row is reused.
		buttonBlocker.SetActive(false);
		// A row keeps its highlight when rebuilt if the manager already holds a striker with the
		// same Id.
		if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stricker != null && SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stricker.Id == _stricker.Id)
		{
			IsSelected = true;
		}
		else
		{
			IsSelected = false;
		}
		iconClass.spriteName = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[_stricker.classType.ToString()].friendSpriteName;
		// NPC names are localization keys; other names are shown as they are.
		labelName.text = ((_stricker.Type == Striker.StrikerType.NPC) ? Locale.Locale.Localize(_stricker.Name) : _stricker.Name);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (_stricker.Type == Striker.StrikerType.ACCOUNT)
		{
			stringBuilder.Length = 0;
			stringBuilder.Append(Locale.Locale.Localize("UI.SelectStage.AccountStriker"));
			stringBuilder.Append(labelName.text);
			labelName.text = stringBuilder.ToString();
		}
		else if (_stricker.Type == Striker.StrikerType.NPC)
		{
			stringBuilder.Length = 0;
			stringBuilder.Append(Locale.Locale.Localize("UI.SelectStage.NpcStriker"));
			stringBuilder.Append(labelName.text);
			labelName.text = stringBuilder.ToString();
		}
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _stricker.level.ToString());
		stringBuilder.Length = 0;
		stringBuilder.Append(Locale.Locale.Localize("UI.Status.Power"));
		stringBuilder.Append(" : ");
		stringBuilder.Append(_stricker.power);
		labelPower.text = stringBuilder.ToString();
		// remainTime is in milliseconds. For example 5,400,000 gives hours 1 and minutes 30, shown
		// as "1:30".
		if (_stricker.remainTime > 0)
		{
			labelButton.text = string.Empty;
			buttonBlocker.SetActive(true);
			long hours = _stricker.remainTime / 3600000;
			long minutes = _stricker.remainTime / 60000 % 60;
			stringBuilder.Length = 0;
			stringBuilder.Append(hours);
			stringBuilder.Append(":");
			stringBuilder.Append(minutes);
			remainTime.text = stringBuilder.ToString();
		}
		else
		{
			buttonBlocker.SetActive(false);
			labelButton.text = (selectFlag ? Locale.Locale.Localize("UI.SelectStage.Release") : Locale.Locale.Localize("UI.SelectStage.Select"));
		}
		// The awakening effects follow the class data for the striker's class.
		awakeningEffect.SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[_stricker.classType.ToString()].isAwakened);
		superAwakeningEffect.SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[_stricker.classType.ToString()].isSuperAwakened);
	}
}
