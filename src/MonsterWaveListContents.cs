/*
 * One entry in a monster-wave stage list. It shows a stage's name, entry level, lock and clear
 * icons and best kill count, and it tracks whether it is selected. Setting IsSelected always
 * re-applies the normal/selected visuals. A click on an unselected, licensed entry notifies the
 * parent list controller, records the stage id on the select manager, marks itself selected and
 * plays a click sound.
 */
using UnityEngine;

public class MonsterWaveListContents : MonoBehaviour
{
	[HideInInspector]
	public string stageId;

	private string stageName;
	public UISprite iconStageLock;
	public UISprite iconStageClear;
	public UILabel labelStageName;
	public UILabel labelLevel;
	public UILabel labelMaxKill;
	public GameObject normal;
	public GameObject selected;

	private bool selectFlag;
	private bool isExist;
	private bool isHaveLicense;
	private bool isMinimumLevelToGetLicense;

	public bool IsSelected
	{
		get { return selectFlag; }
		set
		{
			selectFlag = value;
			OnSetStageList();
		}
	}

	void Start()
	{
		// Routes the stored flag through the setter so the visuals are applied at least once.
		IsSelected = selectFlag;
	}

	public void OnSetData(string _scene, string _stage, int _enterLvevl, bool isGetLicense, int _maxKill)
	{
		stageId = _scene;
		stageName = _stage;
		iconStageLock.gameObject.SetActive(!isGetLicense);
		labelLevel.text = string.Format(Locale.Locale.Localize("UI.MonsterWaveListContents.EnterLevel"), _enterLvevl);

		labelStageName.text = stageName;
		var s = _maxKill > 0 ? _maxKill.ToString() : Locale.Locale.Localize("UI.SelectMonsterWave.SeasonTopKill.NoData");
		labelMaxKill.text = string.Format(Locale.Locale.Localize("UI.SelectMonsterWave.MaxKill"), s);
		isHaveLicense = isGetLicense;
	}

	public void OnSetIsSelected(bool _selectFlag)
	{
		IsSelected = _selectFlag;
	}

	private bool isAllClear = false;
	public void OnSetClear(bool _isAllClear)
	{
		isAllClear = _isAllClear;
		iconStageClear.gameObject.SetActive(isAllClear);
	}

	void OnSetStageList()
	{
		// Deselecting restores the normal look, clear icon and name. Selecting only shows the
		// selected object and leaves normal untouched.
		if(selectFlag == false)
		{
			(selected as GameObject).SetActive(false);
			(normal as GameObject).SetActive(true);
			iconStageClear.gameObject.SetActive(isAllClear);
			labelStageName.text = stageName;
		}
		else
		{
			(selected as GameObject).SetActive(true);
		}
	}

	public void OnClick()
	{
		if(IsSelected == true)
		{
			return;
		}
		if(isHaveLicense == false)
		{
			return;
		}
		// The parent must carry a MonsterWaveListController. It deselects every entry, so this
		// entry is marked selected only afterwards.
		transform.parent.GetComponent<MonsterWaveListController>().OnSelectStageContents(stageId);

		SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.SelectedStageId = stageId;

		IsSelected = true;

		// Adds the sound component on the first click, then reuses it.
		if(!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}

		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
	}
}
