using System.Collections;
using UnityEngine;

/// <summary>
/// Stage difficulty contents.
/// </summary>
public class StageDifficultyContents : MonoBehaviour
{
	public UIToggle checkDifficulty;

	public UISprite iconClear;

	public UISprite iconSelected;

	public UISprite iconLock;

	public GameObject iconReward;
	public UILabel labelReward;

	public StageData.StageDifficultyType type;

	float duration = 1.4f;

	// Use this for initialization
	void Awake()
	{
		// Hidden until OnSetShow(true).
		this.gameObject.SetActive(false);
	}

	void Start()
	{
		// Value changes made before Start do not run OnCheckState.
		EventDelegate.Add(this.checkDifficulty.onChange, OnCheckState);
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	void OnClickEvent()
	{
		// 임시로 리워드 퍼센트를 보여줌.
		float rateReward = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.difficultyRewardInfo[type.ToString()].RewardRatio;
		this.StopCoroutine("ShowReward");
		// Ratio 1.25 shows 25 percent.
		this.StartCoroutine(this.ShowReward("보상 " + ((rateReward - 1.0f) * 100.0f).ToString() + "% 상승"));
	}

	/// <summary>
	/// Raises the state event.
	/// </summary>
	void OnCheckState()
	{
		iconSelected.gameObject.SetActive(this.checkDifficulty.value);
		iconSelected.spriteName = "STAGEDIFFICULTY_" + type.ToString();

		// This expects the stage button as the parent and a StageListContents on the grandparent;
		// moving this object breaks the lookup.
		GameObject targetButton = this.gameObject.transform.parent.gameObject;	// 스테이지 버튼
		GameObject targeStageListContent = targetButton.transform.parent.gameObject; // 스테이지 버튼 부모 목록

		OnSetClear(targeStageListContent.GetComponent<StageListContents>().stageLicense);

		// Only the checked toggle writes the stage and difficulty; unchecking leaves the manager's
		// previous selection.
		if (this.checkDifficulty.value == true)
		{
			OnSetStageDifficulty();

			// 선택된 스테이지 아이디.
			SingletonMonoBehaviour<UISelectStageManager>.Instance.SelectedStageId = targeStageListContent.GetComponent<StageListContents>().stageId;

			// 선택된 스테이지 난이도.
			SingletonMonoBehaviour<UISelectStageManager>.Instance.SelecedStageDifficulty = type;
		}
		else
		{
			iconReward.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the reward label color for the difficulty.
	/// </summary>
	void OnSetStageDifficulty()
	{
		// Other difficulty types keep the current colour.
		if (type == StageData.StageDifficultyType.EASY)
		{
			labelReward.color = UIUtil.GetColor(54.0f, 228.0f, 54.0f);
		}
		else if (type == StageData.StageDifficultyType.NORMAL)
		{
			labelReward.color = UIUtil.GetColor(31.0f, 169.0f, 241.0f);
		}
		else if (type == StageData.StageDifficultyType.HARD)
		{
			labelReward.color = UIUtil.GetColor(241.0f, 31.0f, 46.0f);
		}
	}

	/// <summary>
	/// Raises the set check event.
	/// </summary>
	public void OnSetCheck(bool _isCheck)
	{
		// Group 0 while setting the value, so other group-1 toggles are not switched off; group 1
		// is restored after.
		this.checkDifficulty.group = 0;
		this.checkDifficulty.value = _isCheck;
		iconSelected.gameObject.SetActive(_isCheck);
		this.checkDifficulty.group = 1;
	}

	/// <summary>
	/// Raises the set lock event.
	/// </summary>
	/// <param name="_isLock">If set to <c>true</c> is lock.</param>
	public void OnSetLock(bool _isLock)
	{
		iconLock.gameObject.SetActive(_isLock);
	}

	/// <summary>
	/// Raises the set show event.
	/// </summary>
	public void OnSetShow(bool _isShow)
	{
		this.gameObject.SetActive(_isShow);
	}

	IEnumerator ShowReward(string _txt)
	{
		if (_txt == string.Empty || _txt == null)
		{
			this.StopCoroutine("ShowReward");
		}

		iconReward.SetActive(true);
		labelReward.text = _txt;

		yield return new WaitForSeconds(duration);

		this.StopCoroutine("ShowReward");
		iconReward.SetActive(false);
	}

	void OnSetClear(StageLicense stageLicenseData)
	{
		// A missing license counts as not cleared.
		if (stageLicenseData == null || !stageLicenseData.IsClear(this.type))
		{
			iconClear.gameObject.SetActive(false);
		}
		else
		{
			iconClear.gameObject.SetActive(true);
		}
	}
}
