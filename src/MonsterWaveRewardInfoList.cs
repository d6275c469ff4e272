/*
 * Fills the monster wave score reward popup from the MonsterWave entry of the point reward table,
 * and ticks each tier that the stored conquer point reaches.
 */
using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// 몬스터 웨이브 점수 보상표. 누적 점수(정복 점수)가 넘은 단계에 체크를 한다.
/// </summary>
public class MonsterWaveRewardInfoList : PopupWindow
{
	public List<UILabel> scoreList = new List<UILabel>();
	public List<UILabel> scoreRewardList = new List<UILabel>();
	public List<UIToggle> scoreReceiveList = new List<UIToggle>();

	private int conquerPoint;

	private List<ExstageRewardItem> RewardItems
	{
		get
		{
			return SingletonMonoBehaviour<StaticDataManager>.Instance.MonsterWavePointRewardInfo[ExstageRewardStaticData.RankingType.MonsterWave.ToString()].ItemList;
		}
	}

	public void OnSetData()
	{
		List<ExstageRewardItem> items = RewardItems;
		for (int i = 0; i < scoreList.Count; i++)
		{
			// Rows past the table's item count are hidden, so a table of 3 items shows only the
			// first 3 rows.
			bool exists = i < items.Count;
			scoreList[i].gameObject.SetActive(exists);
			if (i < scoreRewardList.Count)
			{
				scoreRewardList[i].gameObject.SetActive(exists);
			}
			if (!exists)
			{
				continue;
			}
			scoreList[i].text = items[i].MinPoint.ToString() + Locale.Locale.Localize("UI.Arena.Point");
			if (i < scoreRewardList.Count)
			{
				scoreRewardList[i].text = (string)SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[items[i].DropRuleId].ItemDescription;
			}
		}
		UpdateReceived();
	}

	public void SetConquerPoint(int point)
	{
		conquerPoint = point;
		UpdateReceived();
	}

	private void UpdateReceived()
	{
		List<ExstageRewardItem> items = RewardItems;
		for (int i = 0; i < scoreReceiveList.Count; i++)
		{
			// A tier is ticked when its MinPoint is at most the point: tiers at 100 and 300 with
			// 250 points give on, off, and toggles with no tier are off.
			scoreReceiveList[i].value = i < items.Count && items[i].MinPoint <= conquerPoint;
		}
	}

	private void OnPressedButtonClosed()
	{
		Hide();
	}
}
