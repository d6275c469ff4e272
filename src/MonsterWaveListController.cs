/*
 * Populates a fixed set of monster-wave list entries from static stage-group data and the player's
 * license records, then restores a saved selection. Entry i is paired with the i-th key of
 * monsterWaveGroupInfo, so the list order and that key order must line up. Entries call
 * OnSelectStageContents to clear every selection and refresh power values on the select manager.
 * SetStageSelect chooses an entry by id by simulating its click.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using StaticData;

public class MonsterWaveListController : MonoBehaviour
{
	UIGrid grid;
	public List<MonsterWaveListContents> buttonList = new List<MonsterWaveListContents>();

	string selectContentId;

	void Start()
	{
		// Holds the saved stage id, or an empty string when none is stored, which skips the
		// restore at the end of Start.
		selectContentId = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString("MonsterWaveStageId", string.Empty);

		// List 만큼 추가
		for(int i = 0; i < buttonList.Count; ++i)
		{
			var _monsterWaveListContents = buttonList[i];
			_monsterWaveListContents.transform.parent = this.transform;
			_monsterWaveListContents.transform.localScale = Vector3.one;

			// ElementAt throws if buttonList has more entries than the dictionary has keys.
			string _scene = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo.Keys.ElementAt(i);
			string _name = (string)SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[_scene].Name;
			int enterLevel = SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[_scene].MinimumLicenseLevel;

			// NULL means no license record. An existing record maps to LA_1 if cleared and to LA_0
			// otherwise, so "> NULL" reads as "has record" and "> LA_0" as "has cleared".
			StageData.StageDifficultyType licenseRank = StageData.StageDifficultyType.NULL;
			if(SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic.ContainsKey(_scene))
			{
				licenseRank = (SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic[_scene].clear == true ? StageData.StageDifficultyType.LA_1 : StageData.StageDifficultyType.LA_0);
			}
			bool enableLicense = false;
			// A stage is enterable if it needs no license or the player holds a record, but the
			// level check below can still lock it. Example: MinimumLicenseLevel 30 against a level
			// 25 character gives false.
			if (!SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[_scene].IsRequireLicense ||
				licenseRank > StageData.StageDifficultyType.NULL)
			{
				enableLicense = true;
				OnSelectStageContents(SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.SelectedStageId);
			}
			if (SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[_scene].MinimumLicenseLevel >
				(int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.level)
			{
				enableLicense = false;
			}

			// The clear icon needs both an enterable stage and a cleared record.
			if (enableLicense && licenseRank > StageData.StageDifficultyType.LA_0)
			{
				_monsterWaveListContents.OnSetClear(true);
			}
			else
			{
				_monsterWaveListContents.OnSetClear(false);
			}

			int maxKill = 0;
			if(SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic.ContainsKey(_scene))
			{
				maxKill = SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic[_scene].maxKill;
			}

			// enableLicense becomes the entry's license flag, and clicks on an entry without it
			// are ignored.
			_monsterWaveListContents.GetComponent<MonsterWaveListContents>().OnSetData(_scene, _name, enterLevel, enableLicense, maxKill);
		}

		// Restores the selection only when the saved stage has a positive best kill. The saved id
		// is looked up directly in mwLicenseDic.
		if(string.IsNullOrEmpty(selectContentId) == false && SingletonMonoBehaviour<PlayerManager>.Instance.mwLicenseDic[selectContentId].maxKill > 0)
		{
			SetStageSelect(selectContentId);

			// For these four stage ids the parent UIScrollView is set to drag amount (0, 1).
			if(selectContentId == "MW_St05" || selectContentId == "MW_St06" || selectContentId == "MW_St07" || selectContentId == "MW_St08")
			{
				transform.parent.gameObject.GetComponent<UIScrollView>().SetDragAmount(0.0f, 1.0f, false);
			}
		}
	}
	/// <summary>
	/// Clears every selected entry and clicks the one whose stageId matches. That click still
	/// returns early if the entry has no license.
	/// </summary>
	public void SetStageSelect(string _stageId)
	{
		foreach(var _button in buttonList)
		{
			var _content = _button.GetComponent<MonsterWaveListContents>();

			if(_content.IsSelected == true)
			{
				_content.IsSelected = false;
			}

			if(_content.stageId == _stageId)
			{
				_content.OnClick();
			}
		}
	}

	/// <summary>
	/// An entry's click calls this before marking itself selected. The stage id only goes to the
	/// select manager for the power refresh.
	/// </summary>
	public void OnSelectStageContents(string _stageId)
	{
		foreach(var _button in buttonList)
		{
			var _content = _button.GetComponent<MonsterWaveListContents>();

			if(_content.IsSelected == true)
			{
				_content.IsSelected = false;
			}
		}

		SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.OnSetRecommandPower(_stageId);
		SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_UpdatePlayerPower();
	}
}
