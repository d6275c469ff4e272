/*
 * Draws one stage node on the stage map. OnSetData picks the connecting line sprite and pivot from
 * the node's index and the manager's group size, shows the icon for the stage's boss type, and
 * shows either a lock or clear stars from the player's licenses. OnSetStageList then shows a star
 * slot for each difficulty the stage offers. Clicking the node plays a sound and asks
 * UISelectStageModeManager to open that stage's popup.
 */
using System.Collections.Generic;
using StaticData;
using UnityEngine;

public class StageListIconContents : MonoBehaviour
{
	[HideInInspector]
	public int maxStarCount;

	[HideInInspector]
	public int currentStarCount;

	public UISprite line;

	public GameObject iconSelected;

	public GameObject iconStageLock;

	public GameObject iconEpBossLock;

	public GameObject iconNormal;

	public GameObject iconBoss;

	public GameObject iconDemiBoss;

	public GameObject iconNormalBoss;

	public GameObject buttonTip;

	public GameObject tipInfo;

	public UILabel labelIndex;

	public UILabel labelBossIndex;

	public GameObject iconHellLock;

	/// <summary>
	/// starIcons and starBgs are paired by position: easy, normal, hard, hell.
	/// </summary>
	public List<GameObject> starIcons = new List<GameObject>();

	public List<GameObject> starBgs = new List<GameObject>();

	/// <summary>
	/// Line sprite suffixes looked up by node index.
	/// </summary>
	private string[] lineNumList;

	private int index;

	private bool selectFlag;

	private StageLicense stageLicense;

	private string stageId;

	private string stageName;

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
			selectFlag = value;
			iconSelected.SetActive(selectFlag);
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnSetData(string _id, string _stage, string _bossImgPath)
	{
		// Star state is cleared first so a reused node shows nothing from its last stage.
		OnResetStars();
		lineNumList = new string[13] { "01", "02", "03", "04", "03", "05", "01", "02", "03", "04", "03", "03", "03" };
		line.spriteName = "deco_mapline_" + lineNumList[index];
		line.MakePixelPerfect();
		line.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		int perGroup = SingletonMonoBehaviour<UISelectStageModeManager>.Instance.numPerGroup;
		// Nodes in the first group count along the row; later groups count back from the end, so
		// rows zigzag. With numPerGroup 6 and index 8: 8/6=1, 8%6=2, so rowPosition = 6-2-1 = 3.
		int rowPosition = ((Mathf.FloorToInt((float)(index / perGroup)) != 0) ? (perGroup - Mathf.FloorToInt((float)(index % perGroup)) - 1) : Mathf.FloorToInt((float)(index % perGroup)));
		// Index 5 always uses TopLeft, whatever its row position.
		if (index == 5)
		{
			line.gameObject.GetComponent<UIWidget>().pivot = UIWidget.Pivot.TopLeft;
		}
		else if (Mathf.FloorToInt((float)(index / perGroup)) == 0)
		{
			// Odd row positions anchor the line at the bottom and even ones at the top; the first
			// group anchors on the left and later groups on the right, so the example above gets
			// BottomRight.
			line.gameObject.GetComponent<UIWidget>().pivot = ((Mathf.FloorToInt((float)(rowPosition % 2)) != 0) ? UIWidget.Pivot.BottomLeft : UIWidget.Pivot.TopLeft);
		}
		else
		{
			line.gameObject.GetComponent<UIWidget>().pivot = ((Mathf.FloorToInt((float)(rowPosition % 2)) != 0) ? UIWidget.Pivot.BottomRight : UIWidget.Pivot.TopRight);
		}
		line.transform.localPosition = Vector3.zero;
		labelIndex.text = GetAddZero(index + 1);
		stageId = _id;
		stageName = _stage;
		stageLicense = null;
		StageStaticData stageStaticData = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[stageId];
		iconNormal.SetActive(stageStaticData.stageBossType != StageStaticData.StageBossType.EPBOSS);
		iconDemiBoss.SetActive(stageStaticData.stageBossType == StageStaticData.StageBossType.BOSS);
		iconNormalBoss.SetActive(stageStaticData.stageBossType == StageStaticData.StageBossType.DEMIEPBOSS);
		iconBoss.SetActive(stageStaticData.stageBossType == StageStaticData.StageBossType.EPBOSS);
		// Only boss stages get the tip button, placed a bit higher and further out for episode
		// bosses.
		buttonTip.SetActive(stageStaticData.isBossStage());
		if (buttonTip.activeSelf)
		{
			buttonTip.transform.localPosition = ((stageStaticData.stageBossType != StageStaticData.StageBossType.EPBOSS) ? new Vector3(42f, 42f, 0f) : new Vector3(50f, 70f, 0f));
		}
		// The selection ring is scaled to fit the icon: 1.4 for episode bosses, 0.9 for other
		// bosses, 0.8 for normal stages.
		if (stageStaticData.stageBossType == StageStaticData.StageBossType.EPBOSS)
		{
			iconSelected.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
		}
		else if (stageStaticData.stageBossType == StageStaticData.StageBossType.BOSS || stageStaticData.stageBossType == StageStaticData.StageBossType.DEMIEPBOSS)
		{
			iconSelected.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		}
		else
		{
			iconSelected.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		}
		// Only episode-boss icons take the passed boss sprite and their own number label.
		if (iconBoss.activeSelf)
		{
			iconBoss.GetComponent<UISprite>().spriteName = _bossImgPath;
			iconBoss.GetComponent<UISprite>().MakePixelPerfect();
			labelBossIndex.text = GetAddZero(index + 1);
		}
		iconStageLock.SetActive(false);
		iconEpBossLock.SetActive(false);
		// A held license means the stage has been reached, so clear stars are shown. Without one,
		// the lock shows if the player is below the stage's minimum level or the stage requires a
		// license. Otherwise neither lock nor stars show.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic.ContainsKey(stageId))
		{
			stageLicense = SingletonMonoBehaviour<PlayerManager>.Instance.StageLicenseDic[stageId];
			OnSetStagClear();
		}
		else if (stageStaticData.MinimumLevelToGetLicense > SingletonMonoBehaviour<PlayerManager>.Instance.level || stageStaticData.IsRequireLicense)
		{
			iconStageLock.SetActive(stageStaticData.stageBossType != StageStaticData.StageBossType.EPBOSS);
			iconEpBossLock.SetActive(stageStaticData.stageBossType == StageStaticData.StageBossType.EPBOSS);
		}
		OnSetStageList();
	}

	public void OnSetEndLine()
	{
		line.gameObject.SetActive(false);
	}

	/// <summary>
	/// Pads to two digits, for example 7 gives "07" and 12 gives "12".
	/// </summary>
	private string GetAddZero(int _num)
	{
		if (_num < 10)
		{
			return "0" + _num;
		}
		return _num.ToString();
	}

	private void OnSetStagClear()
	{
		// Clear flags in star order. starIcons must have no more than four entries.
		bool[] array = new bool[4]
		{
			stageLicense.clearEasy,
			stageLicense.clearNormal,
			stageLicense.clearHard,
			stageLicense.clearHell
		};
		for (int i = 0; i < starIcons.Count; i++)
		{
			starIcons[i].SetActive(array[i]);
			if (array[i])
			{
				// currentStarCount is cleared in OnResetStars each time this icon is set up.
				currentStarCount++;
			}
		}
	}

	private void OnSetStageList()
	{
		StageStaticData stageStaticData = SingletonMonoBehaviour<StaticDataManager>.Instance.stageInfo[stageId];
		// maxStarCount takes the value of the last difficulty listed rather than the largest, so
		// EASY, NORMAL, HARD gives 3.
		foreach (StageData.StageDifficultyType stageDifficulty in stageStaticData.stageDifficultyList)
		{
			switch (stageDifficulty)
			{
			case StageData.StageDifficultyType.EASY:
				starBgs[0].SetActive(true);
				maxStarCount = 1;
				break;
			case StageData.StageDifficultyType.NORMAL:
				starBgs[1].SetActive(true);
				maxStarCount = 2;
				break;
			case StageData.StageDifficultyType.HARD:
				starBgs[2].SetActive(true);
				maxStarCount = 3;
				break;
			case StageData.StageDifficultyType.HELL:
				starBgs[3].SetActive(true);
				// The hell lock covers the hell star when StageManager says hell cannot be chosen
				// yet.
				iconHellLock.SetActive(!SingletonMonoBehaviour<StageManager>.Instance.IsSelectableHellStage(stageId));
				maxStarCount = 4;
				break;
			}
		}
	}

	private void OnResetStars()
	{
		currentStarCount = 0;
		// starBgs must have at least as many entries as starIcons.
		for (int i = 0; i < starIcons.Count; i++)
		{
			starIcons[i].SetActive(false);
			starBgs[i].SetActive(false);
		}
		iconHellLock.SetActive(false);
	}

	private void OnClick()
	{
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnShowStagePopup(index, stageId, stageName);
	}

	private void OnClickTipInfo()
	{
		// Moves the tip sideways for nodes near the map edges: 30 for indexes 0 and 11, -50 for 5
		// and 6, and 3 for the rest. It keeps its current y.
		float tipX = ((index == 0 || index == 11) ? 30f : ((index != 5 && index != 6) ? 3f : (-50f)));
		tipInfo.transform.localPosition = new Vector3(tipX, tipInfo.transform.localPosition.y, 1f);
		tipInfo.SetActive(true);
	}

	private void OnHideTipInfo()
	{
		tipInfo.SetActive(false);
	}
}
