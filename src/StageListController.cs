/*
 * Builds the stage list for the episode that contains the selected stage, with one
 * StageListContents row per stage, and scrolls the grid to the selected row. When
 * UISelectStageManager has no selection, the values saved in PlayerPrefs are restored first,
 * falling back to the first stage and Easy. Rows call OnSelectStageContents to clear every
 * selection before selecting themselves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using StaticData;

[RequireComponent (typeof(UIGrid))]
public class StageListController : MonoBehaviour {

	public GameObject StageButton;
	
	private UIGrid grid;
	private List<GameObject> stageList = new List<GameObject>();

	void Start () {
		this.grid = GetComponent<UIGrid>();
		if (this.grid == null) 
		{
			throw new MissingComponentException("UIGrid Not Found");
		}

		// 이전 접속 기록이 없을 경우, 첫번째 스테이지를 보여준다.
		if(UISelectStageManager.Instance.SelectedStageId == null || UISelectStageManager.Instance.SelectedStageId == string.Empty)
		{
			var selectedStageId = PlayerPrefsManager.Instance.GetString("SelectedStageId");
			if (string.IsNullOrEmpty(selectedStageId))
				UISelectStageManager.Instance.SelectedStageId = StaticDataManager.Instance.stageInfo.Keys.ElementAt(0);
			else
				UISelectStageManager.Instance.SelectedStageId = selectedStageId;

			if (PlayerPrefsManager.Instance.HasKey("SelectedStageDifficulty"))
				UISelectStageManager.Instance.SelecedStageDifficulty = (StageData.StageDifficultyType)PlayerPrefsManager.Instance.GetInt("SelectedStageDifficulty");
			else
				UISelectStageManager.Instance.SelecedStageDifficulty = StageData.StageDifficultyType.EASY;
		}
		
		int selectedStageIndex = 0;
		EpisodeStaticData episode = CurrentEpisode (UISelectStageManager.Instance.SelectedStageId);
		// The episode name is written into the world-map label through the manager's property.
		UISelectStageManager.Instance.SelectedEpisodeName = episode.Name;
		for(int i = 0; i < episode.stageList.Count(); ++i)
		{
			
			GameObject go = Instantiate(StageButton) as GameObject;
			go.gameObject.transform.parent = transform;
			go.gameObject.transform.localScale = Vector3.one;
			stageList.Add(go);
			
			string stageId = episode.stageList[i];
			string stageName = StaticDataManager.Instance.stageInfo[stageId].Name;
			go.GetComponent<StageListContents>().OnSetData(stageId, stageName);
			
			if(UISelectStageManager.Instance.SelectedStageId == stageId)
			{
				selectedStageIndex = i;
				// The row matching the selected stage starts expanded.
				go.GetComponent<StageListContents>().IsSelected = true;
			}
		}
		
		this.grid.Reposition();
		// The grid shifts by one cell height per row before the selected one; for example, index 3
		// with cellHeight 80 gives y = 240.
		this.grid.transform.localPosition = new Vector3(0, (selectedStageIndex * this.grid.cellHeight), 0);
	}

	public static EpisodeStaticData CurrentEpisode(string stageId)
	{
		return GameUtilManager.Instance.FromStageToEpisode(stageId);
	}

	/// <summary>
	/// Deselects every selected row, and each change redraws that row.
	/// </summary>
	public void OnSelectStageContents(string _stageId, bool _isSelected)
	{
		foreach (GameObject item in stageList) {
			if(item.GetComponent<StageListContents>().IsSelected)
			{
				// 선택 상태 플래그 변경
				item.GetComponent<StageListContents>().IsSelected = false;
			}
		}
	}
}
