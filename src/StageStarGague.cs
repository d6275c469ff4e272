/*
 * Fills the episode star gauge: the earned and total star labels, the fill level and the reward
 * markers. Step markers and all but the last reward show only when the episode has more than 12
 * stars. A reward is ticked once the earned stars reach its share of the total. Each shown
 * reward's label gets its count from the episode's clear reward data, chosen by the reward
 * object's name.
 */
using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

public class StageStarGague : MonoBehaviour
{
	private const int stageGradeCount = 4;

	public UILabel currentStarCount;

	public UILabel maxStarCount;

	public GameObject step1;

	public GameObject step2;

	public GameObject step3;

	public UISlider gauge;

	public List<GameObject> rewardList = new List<GameObject>();

	public List<GameObject> rewardCheckList = new List<GameObject>();

	private static Dictionary<string, int> bnc;

	private void Start()
	{
		if (step1 != null)
		{
			step1.SetActive(false);
		}
		if (step2 != null)
		{
			step2.SetActive(false);
		}
		if (step3 != null)
		{
			step3.SetActive(false);
		}
	}

	public void OnSetData(string inEpisodeId, int inCurrentStartCount, int inMaxStartCount)
	{
		// Small episodes show only the final reward, with no step markers.
		bool showSteps = inMaxStartCount > 12;
		if (currentStarCount != null)
		{
			currentStarCount.text = "x" + inCurrentStartCount;
		}
		if (maxStarCount != null)
		{
			maxStarCount.text = inMaxStartCount.ToString();
		}
		if (step1 != null)
		{
			step1.SetActive(showSteps);
			if (step1.activeSelf)
			{
				// Step labels split the total evenly by reward count: 24 stars over four rewards
				// gives 6, 12 and 18, using integer division.
				step1.GetComponentInChildren<UILabel>().text = (inMaxStartCount / rewardList.Count).ToString();
			}
		}
		if (step2 != null)
		{
			step2.SetActive(showSteps);
			if (step2.activeSelf)
			{
				step2.GetComponentInChildren<UILabel>().text = (inMaxStartCount / rewardList.Count * 2).ToString();
			}
		}
		if (step3 != null)
		{
			step3.SetActive(showSteps);
			if (step3.activeSelf)
			{
				step3.GetComponentInChildren<UILabel>().text = (inMaxStartCount / rewardList.Count * 3).ToString();
			}
		}
		// Fill fraction, for example 13 of 24 gives about 0.54.
		float value = (float)inCurrentStartCount / (float)inMaxStartCount;
		gauge.value = value;
		for (int i = 0; i < rewardList.Count; i++)
		{
			if (rewardList[i] == null)
			{
				continue;
			}
			// The last reward always shows, whatever the total.
			if (i == rewardList.Count - 1)
			{
				rewardList[i].SetActive(true);
			}
			else
			{
				rewardList[i].SetActive(showSteps);
			}
			if (rewardList[i].activeSelf)
			{
				// Thresholds are quarters of the total, rounded: with 24 stars they are 6, 12, 18
				// and 24, so 13 earned ticks the first two. rewardCheckList must line up with
				// rewardList by index.
				bool active = Math.Round((float)inMaxStartCount / 4f * (float)(i + 1)) <= (double)inCurrentStartCount;
				rewardCheckList[i].SetActive(active);
			}
		}
		int j = 0;
		for (int count = rewardList.Count; j < count; j++)
		{
			if (rewardList[j] != null && rewardList[j].activeSelf)
			{
				rewardList[j].GetComponentInChildren<UILabel>().text = string.Format("x{0}", GetRewardStarCount(inEpisodeId, ((UnityEngine.Object)rewardList[j]).name));
			}
		}
	}

	private string GetKeyString(string _name)
	{
		// The text after the first underscore in the object name picks the box key; an unknown
		// word falls back to the gold key. Names need at least one underscore.
		switch (_name.Split('_')[1])
		{
		case "platinum":
			return Constants.ITEM_PLATINUM_GAMBLEBOX_KEY_STRING;
		case "gold":
			return Constants.ITEM_GOLDEN_GAMBLEBOX_KEY_STRING;
		case "silver":
			return Constants.ITEM_SILVER_GAMBLEBOX_KEY_STRING;
		case "bronze":
			return Constants.ITEM_BRONZE_GAMBLEBOX_KEY_STRING;
		default:
			return Constants.ITEM_GOLDEN_GAMBLEBOX_KEY_STRING;
		}
	}

	/// <summary>
	/// Returns the count of the first clear reward whose first item matches the key, or 0 when none
	/// does.
	/// </summary>
	private int GetRewardStarCount(string _episodeId, string _name)
	{
		List<EpisodeStaticData.EpisodeClearRewardData> list = SingletonMonoBehaviour<StaticDataManager>.Instance.episodeInfo[_episodeId].clearRewardList;
		int i = 0;
		for (int count = list.Count; i < count; i++)
		{
			if (GetKeyString(_name) == list[i].reward[0].Id)
			{
				return list[i].reward[0].Count;
			}
		}
		return 0;
	}
}
