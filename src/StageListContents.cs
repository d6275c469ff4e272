/*
 * Represents one stage row in the stage-select list, which switches between a compact row and an
 * expanded view with difficulty buttons whenever IsSelected is assigned. OnSetData binds the row
 * to a stage and sets its lock state from the player's license dictionary and level. OnClick asks
 * the parent StageListController to deselect every row, selects this row, and updates the shared
 * selection in UISelectStageManager. Start snapshots that manager's selected stage and difficulty
 * so a row can restore its checked difficulty when the player returns to it.
 */
using UnityEngine;
using StaticData;

public class StageListContents : MonoBehaviour {
	// 해당 스테이지 정보
	[HideInInspector]
	public string stageId;
	[HideInInspector]
	public StageLicense stageLicense;
	
	// 스테이지 일반 화면 오브젝트 리스트
	public GameObject normal;
	public UISprite iconStageClear;
	public UISprite iconStageLock;
	public UILabel labelStageName;
	
	// 스테이지 선택 화면 오브젝트 리스트
	public GameObject selected;
	public UILabel labelStageNameSelected;

	public GameObject difficultyButtonEasy;
	public GameObject difficultyButtonNormal;
	public GameObject difficultyButtonHard;

	/// <summary>
	/// Selection captured in Start; it decides which difficulty is shown checked and is restored
	/// when the player clicks back onto this stage.
	/// </summary>
	private string originalStageId;
	private StageData.StageDifficultyType originalStageDifficulty;

	private string stageName;

	private bool selectFlag;
	/// <summary>
	/// Setting the property, even to its current value, redraws the row through OnSetStageList.
	/// </summary>
	public bool IsSelected {
		get { return selectFlag; }
		set
		{
			selectFlag = value;
			OnSetStageList();
		}
	}

	private bool isExist;
	private bool isHaveLicense;
	private bool isMinimumLevelToGetLicense;
	private bool isAllClear;

	void Start()
	{
		originalStageId = UISelectStageManager.Instance.SelectedStageId;
		originalStageDifficulty = UISelectStageManager.Instance.SelecedStageDifficulty;
		// Reassigning the flag redraws the row now that the original stage and difficulty are
		// captured. StageListController sets IsSelected right after instantiation, so that
		// selection was drawn before Start ran, while these fields were still unset.
		IsSelected = selectFlag;
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnSetData(string _scene, string _stage)
	{
		// The first argument is the stage id and the second is its display name, in the order
		// StageListController passes them.
		this.stageId = _scene;
		this.stageName = _stage;
		this.stageLicense = null;

		// A licensed row is unlocked and reads its all-clear state here; its difficulty locks are
		// applied later by OnSetStageListLock when the row expands.
		if(PlayerManager.Instance.StageLicenseDic.ContainsKey(stageId)) // 스테이지 라이선스가 있으면,
		{
			this.stageLicense = PlayerManager.Instance.StageLicenseDic[stageId];
			this.isAllClear = PlayerManager.Instance.isStageAllCleared(stageId);

			iconStageLock.gameObject.SetActive(false);
		}
		else
		{
			StageStaticData data = StaticDataManager.Instance.stageInfo[stageId];

			// 최소 요구 레벨만 만족하면, 쉬움 단계만 열림
			if(data.MinimumLevelToGetLicense <= PlayerManager.Instance.level &&
			   data.IsRequireLicense == false)
			{
				difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetLock(false);
				difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetLock(true);
				difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetLock(true);

				iconStageLock.gameObject.SetActive(false);
			}
			else
			{
				iconStageLock.gameObject.SetActive(true); // 아이콘만 보이게 한다.
			}
		}
	}

	public void OnSetIsSelected(bool _selectFlag)
	{
		IsSelected = _selectFlag;
	}

	/// <summary>
	/// 스테이지 선택 여부에 따라 리스트 화면에 차이 발생 
	/// </summary>
	private void OnSetStageList()
	{
		if(selectFlag == false) // 선택됨이 유지Flase면,
		{
			selected.SetActive(false);

			// Only the stage selected on entry keeps its checked difficulty; every other collapsed
			// row is unchecked.
			if(originalStageId == stageId)
			{
				difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetCheck(originalStageDifficulty == StageData.StageDifficultyType.EASY);
				difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetCheck(originalStageDifficulty == StageData.StageDifficultyType.NORMAL);
				difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetCheck(originalStageDifficulty == StageData.StageDifficultyType.HARD);
			}
			else
			{
				difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetCheck(false);
				difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetCheck(false);
				difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetCheck(false);
			}

			// Difficulty buttons are hidden in the collapsed row regardless of their check state.
			difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetShow(false);
			difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetShow(false);
			difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetShow(false);

			// 상세 정보들은 보이면 안됌.
			normal.SetActive(true);
			iconStageClear.gameObject.SetActive(isAllClear);
			labelStageName.text = stageName;
		}
		else
		{
			normal.SetActive(false);
			selected.SetActive(true);

			if(originalStageId == stageId)
			{
				difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetCheck(originalStageDifficulty == StageData.StageDifficultyType.EASY);
				difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetCheck(originalStageDifficulty == StageData.StageDifficultyType.NORMAL);
				difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetCheck(originalStageDifficulty == StageData.StageDifficultyType.HARD);
			}

			// All buttons are hidden first, and then only those listed in stageDifficultyList are
			// shown; a list of EASY and NORMAL leaves Hard hidden.
			difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetShow(false);
			difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetShow(false);
			difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetShow(false);

			// 상세 정보들을 보여준다.
			StageStaticData data = StaticDataManager.Instance.stageInfo[stageId];
			foreach (StageData.StageDifficultyType item in data.stageDifficultyList)
			{
				if(item == StageData.StageDifficultyType.EASY)
					difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetShow(true);
				else if(item == StageData.StageDifficultyType.NORMAL)
					difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetShow(true);
				else if(item == StageData.StageDifficultyType.HARD)
					difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetShow(true);		
			}

			labelStageNameSelected.text = stageName;
			OnSetStageListLock(stageLicense);
		}
	}

	/// <summary>
	/// 좌측 스테이지 리스트 클릭 시 처리
	/// </summary>
	private void OnClick()
	{
		// An already selected row ignores clicks, so the toggle below only ever sets IsSelected to
		// true.
		if(IsSelected == true) // 이미 선택됨
		{
			return;
		}

		// 라이선스가 없고, 최소 레벨이 부족한 스테이지는 클릭해도 아무 동작도 하지않는다.
		if(PlayerManager.Instance.StageLicenseDic.ContainsKey(stageId) == false && 
		   StaticDataManager.Instance.stageInfo[stageId].MinimumLevelToGetLicense > PlayerManager.Instance.level)
		{
			return;
		}

		// The parent clears every row's selection first, so at most one row stays expanded.
		gameObject.transform.parent.GetComponent<StageListController>().OnSelectStageContents(stageId, false);
		IsSelected = !IsSelected;

		// Switching to another stage clears the shared stage and difficulty, so game start asks
		// for a new choice. Returning to the stage selected on entry restores the saved pair.
		if(originalStageId != stageId)
		{
			UISelectStageManager.Instance.SelecedStageDifficulty = StageData.StageDifficultyType.NULL;
			UISelectStageManager.Instance.SelectedStageId = null;
		}
		else
		{
			UISelectStageManager.Instance.SelectedStageId = originalStageId;
			UISelectStageManager.Instance.SelecedStageDifficulty = originalStageDifficulty;
		}
	}

	/// <summary>
	/// 스테이지 라이선스에 맞춰 난이도 버튼 활성화 여부설정
	/// </summary> 
	private void OnSetStageListLock(StageLicense stageLicenseData)
	{
		// Without a license the difficulty stays NULL, and the locks set in OnSetData are left as
		// they are.
		StageData.StageDifficultyType difficulty = StageData.StageDifficultyType.NULL;

		if(stageLicenseData != null)
			difficulty = stageLicenseData.diffcult;
		
		// Each license level unlocks itself and every easier level. EASY opens Easy only, NORMAL
		// opens Easy and Normal, and HARD or ALL opens all three.
		switch(difficulty)
		{
			case StageData.StageDifficultyType.NULL:
			break;
			case StageData.StageDifficultyType.EASY:
				difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetLock(false);
				difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetLock(true);
				difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetLock(true);
			break;
			case StageData.StageDifficultyType.NORMAL:
				difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetLock(false);
				difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetLock(false);
				difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetLock(true);
			break;
			case StageData.StageDifficultyType.HARD:
			case StageData.StageDifficultyType.ALL:
				difficultyButtonEasy.GetComponent<StageDifficultyContents>().OnSetLock(false);
				difficultyButtonNormal.GetComponent<StageDifficultyContents>().OnSetLock(false);
				difficultyButtonHard.GetComponent<StageDifficultyContents>().OnSetLock(false);
			break;
		}
	}
}
