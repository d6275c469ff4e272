/*
 * Builds a scrollable grid of comparison rows for two season classes, taken from the first two
 * entries of the season class list. Init destroys earlier rows and looks up each class's skill in
 * the "SeasonClass" skill group. It then fills the grid by tab: MainSub gives one row per skill
 * level with both classes' descriptions, and Individual gives one row per pros entry with a level
 * range. Finally it repositions the grid and resets the parent's UIScrollView, so the parent must
 * have one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

[RequireComponent(typeof(UIGrid))]
public class SeasonClassListController : MonoBehaviour
{
	public GameObject SeasonClassButton;
	public GameObject SeasonClassIndividualButton;
	private UIGrid grid;
	
	private List<GameObject> contentsList = new List<GameObject> ();
	
	private StaticData.SeasonClassInfo seasonClassInfo_0;
	private StaticData.SeasonClassInfo seasonClassInfo_1;
	
	private StaticData.Skill temp_0;
	private StaticData.Skill temp_1;
	
	StringBuilder builder = new StringBuilder();


	public void Init (PopupSeasonClassInfo.TabMenuType _tabMenuType)
	{
		// Old rows are destroyed immediately, so the Reposition call later in the same frame only
		// sees the new ones.
		OnResetGrid ();

		grid = GetComponent<UIGrid> ();
		if (grid == null)
		{
			throw new MissingComponentException("UIGrid Not Found");
		}
		
		contentsList = new List<GameObject>();
		// Requires at least two season classes, and each class's skillId must exist under
		// "SeasonClass".
		seasonClassInfo_0 = StaticData.StaticDataManager.Instance.seasonClassData.seasonClassList [0];
		temp_0 = StaticData.StaticDataManager.Instance.skill ["SeasonClass"] [seasonClassInfo_0.skillId];
		seasonClassInfo_1 = StaticData.StaticDataManager.Instance.seasonClassData.seasonClassList [1];
		temp_1 = StaticData.StaticDataManager.Instance.skill ["SeasonClass"] [seasonClassInfo_1.skillId];
		if (_tabMenuType == PopupSeasonClassInfo.TabMenuType.MainSub)
		{
			// Cell height depends on the tab: 32 for MainSub rows and 122 for individual rows.
			grid.cellHeight = 32f;
			OnSetMainSub ();
		}
		else if (_tabMenuType == PopupSeasonClassInfo.TabMenuType.Individual)
		{
			grid.cellHeight = 122f;
			OnSetIndividual ();
		}
		
		grid.Reposition ();

		gameObject.transform.parent.GetComponent<UIScrollView> ().ResetPosition ();
	}

	private void OnSetMainSub ()
	{
		// The row count comes from the first class's level list, so the second class's skill needs
		// at least as many levels.
		for (int i = 0, max = temp_0.skillInfoPerLevelList.Length; i < max; i++)
		{
			GameObject temp = Instantiate(SeasonClassButton) as GameObject;

			temp.transform.parent = transform;
			temp.transform.localScale = Vector3.one;
			
			// Each level's descParam values, as strings, fill the localized description's
			// placeholders in order.
			string[] arr_0 = new string[temp_0.skillInfoPerLevelList[i].descParamList.Length];
			
			int index_0 = 0;
			foreach (StaticData.DescParam param in temp_0.skillInfoPerLevelList[i].descParamList)
			{
				arr_0[index_0] = param.value.ToString();
				index_0++;
			}
			
			string desc_0 = string.Format(Locale.Locale.Localize(temp_0.descId), arr_0);
			
			
			string[] arr_1 = new string[temp_1.skillInfoPerLevelList[i].descParamList.Length];
			
			int index_1 = 0;
			foreach (StaticData.DescParam param in temp_1.skillInfoPerLevelList[i].descParamList)
			{
				arr_1[index_1] = param.value.ToString();
				index_1++;
			}
			
			string desc_1 = string.Format(Locale.Locale.Localize(temp_1.descId), arr_1);

			temp.GetComponent<SeasonClassListContents>().SetData(i, desc_0, desc_1);
			contentsList.Add(temp);
		}
	}
	
	private void OnSetIndividual ()
	{
		// The row count is the larger of the two pros lists; a shorter list leaves its column empty
		// past its end.
		int proSkillCount = seasonClassInfo_0.prosList.Count > seasonClassInfo_1.prosList.Count ? seasonClassInfo_0.prosList.Count : seasonClassInfo_1.prosList.Count;

		for (int i = 0, max = proSkillCount; i < max; i++)
		{
			GameObject temp = Instantiate(SeasonClassIndividualButton) as GameObject;
			
			temp.transform.parent = transform;
			temp.transform.localScale = Vector3.one;

			string desc_0 = i < seasonClassInfo_0.prosList.Count ? GetSeaseonClassSkillDesc (i, seasonClassInfo_0.prosList [i].skillIdList) : string.Empty;
			string desc_1 = i < seasonClassInfo_1.prosList.Count ? GetSeaseonClassSkillDesc (i, seasonClassInfo_1.prosList [i].skillIdList) : string.Empty;

			// The level range shown comes from the first class's pros entry, or the second's when the
			// first has none.
			var levelPros = i < seasonClassInfo_0.prosList.Count ? seasonClassInfo_0.prosList[i] : seasonClassInfo_1.prosList[i];
			temp.GetComponent<SeasonClassListContents>().SetData(i, levelPros.minLevel, levelPros.maxLevel, desc_0, desc_1);
			contentsList.Add(temp);
		}
	}

	/// <summary>
	/// Joins the descriptions of every skill id at level i, one per line. Ids that split on '_'
	/// into more than two parts are opal skills: they show the target skill's nameId in brackets,
	/// then each parameter as a localized status name with "+value%". Other ids format their
	/// localized descId with the parameter values.
	/// </summary>
	private string GetSeaseonClassSkillDesc (int i, List<string> _skillIdList)
	{
		builder.Length = 0;

		foreach (string skillId in _skillIdList)
		{
			string[] arr_0;
			
			int index_0 = 0;
			string[] skillIdSplitArr = skillId.Split ('_');

			if (skillIdSplitArr.Length > 2)
			{
				StaticData.SkillOpal opal = StaticData.StaticDataManager.Instance.skill["SeasonClass"].Get(skillId).AsSkillOpal();
				StaticData.Skill temp = StaticData.StaticDataManager.Instance.skill[opal.targetSkill.classTypeName.ToString()][opal.targetSkill.skillId];

				// A newline is added only between entries, since the builder is still empty for
				// the first one.
				if (!string.IsNullOrEmpty(builder.ToString()))
				{
					builder.Append("\n");
				}

				builder.Append("[");
				builder.Append(temp.nameId);
				builder.Append("] ");

				foreach (StaticData.DescParam param in opal.skillInfoPerLevelList[i].descParamList)
				{
					builder.Append(Locale.Locale.Localize("UI.Status." + param.name));
					builder.Append(" +");
					builder.Append(param.value.ToString());
					builder.Append("%");

					index_0++;
				}
			}
			else
			{
				StaticData.Skill temp = StaticData.StaticDataManager.Instance.skill["SeasonClass"][skillId];

				arr_0 = new string[temp.skillInfoPerLevelList[i].descParamList.Length];
				
				foreach (StaticData.DescParam param in temp.skillInfoPerLevelList[i].descParamList)
				{
					arr_0[index_0] = param.value.ToString();
					index_0++;
				}

				if (!string.IsNullOrEmpty(builder.ToString()))
				{
					builder.Append("\n");
				}
				builder.Append(string.Format(Locale.Locale.Localize(temp.descId), arr_0));
			}
		}

		return builder.ToString();
	}

	private void OnResetGrid ()
	{
		SeasonClassListContents[] contents = gameObject.GetComponentsInChildren <SeasonClassListContents> ();
		
		foreach (var child in contents)
		{
			DestroyImmediate(child.gameObject);
		}
	}
}
