/*
 * Fills in the monster-wave result screen. OnSetData shows the clear or fail banner, copies
 * conquer-point and gold figures from the result model into labels, fills the item slots from the
 * reward list, records a new best score on the current stage and shows the gold bonus rate. When
 * the stage manager's key factor is above 1, two coroutines reveal multiplier icons after a delay.
 * On a clear it also advances the current guide mission and copies that progress into the matching
 * entry of the mission list. LoadStage loads a scene with the current stage ID.
 */
using KritikaMobile.Network.Model;
using Locale;
using Lobby.Inventory;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterWaveRewardController : MonoBehaviour
{
	public List<GameObject> ItemList = new List<GameObject>();

	public UILabel Label_Subdue_Hunting;

	public UILabel Label_Subdue_Clear;

	public UILabel Label_Subdue_Score;

	public UILabel Label_Gold_Hunting;

	public UILabel Label_Gold_Clear;

	public UILabel Label_Gold_Score;

	public UISprite newScore;

	public GameObject iconScorex;

	public GameObject iconGoldx;

	public GameObject Clear;

	public GameObject Fail;

	public GameObject addedGold;

	public UILabel addedGoldLabel;

	public void OnSetData(StageManager.StageState _state, UIMonsterWaveManager.ResultModel resultModel, MonsterWaveRewardModel rewardModel)
	{
		base.gameObject.SetActive(value: true);
		Clear.SetActive(value: false);
		Fail.SetActive(value: false);
		if (SingletonMonoBehaviour<StageManager>.Instance.lastMonsterWaveKeyFactor > 1)
		{
			// Both icons use the same factor, and each coroutine waits before showing its icon, so
			// the multipliers appear after the labels are set.
			StartCoroutine(ShowIconX(iconScorex, SingletonMonoBehaviour<StageManager>.Instance.lastMonsterWaveKeyFactor));
			StartCoroutine(ShowIconX(iconGoldx, SingletonMonoBehaviour<StageManager>.Instance.lastMonsterWaveKeyFactor));
		}
		switch (_state)
		{
		case StageManager.StageState.CLEAR:
			Clear.SetActive(value: true);
			// The flag passed to SetClearText is true only when the reward list has more than
			// three entries, and that flag picks the first-clear notice.
			SetClearText(rewardModel.rewardList.Count > 3);
			if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission != null && !SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.isDone)
			{
				int current = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.current;
				// IsDone updates current through ref, using the stage ID, the kill count parsed
				// from the manager's label text and the key factor.
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].IsDone(ref current, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, int.Parse(SingletonMonoBehaviour<UIMonsterWaveManager>.Instance.Label_KillCount.text), SingletonMonoBehaviour<StageManager>.Instance.lastMonsterWaveKeyFactor);
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.current = current;
				// The same progress value is written into the list entry whose mission Id matches
				// the current mission, so both stay equal.
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guideMissionModelList.Find((GuideMissionModel obj) => obj.guideMission.Id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id).current = current;
			}
			break;
		case StageManager.StageState.FAIL:
			Fail.SetActive(value: true);
			break;
		}
		Label_Subdue_Hunting.text = resultModel.ConquerPoint.ToString();
		Label_Subdue_Clear.text = resultModel.ConquerPointBonus.ToString();
		Label_Subdue_Score.text = resultModel.ConquerPointTotal.ToString();
		Label_Gold_Hunting.text = resultModel.Gold.ToString();
		Label_Gold_Clear.text = resultModel.GoldBonus.ToString();
		Label_Gold_Score.text = resultModel.GoldTotal.ToString();
		if (!rewardModel.overflowItemIdList.IsNullOrEmpty())
		{
			UISystemMessage.UI_OnSetOverflowItemList("Root Panel", rewardModel.overflowItemIdList);
		}
		// Every slot is cleared first, so slots past the reward count keep the localized no-item
		// text; with four slots and two rewards, slots 2 and 3 show no item.
		for (int i = 0; i < ItemList.Count; i++)
		{
			string text = Locale.Locale.Localize("UI.MonsterWaveRewardController.NoItem");
			ItemList[i].GetComponentInChildren<ItemSlot>().SetItemNull();
			if (rewardModel.rewardList != null && i < rewardModel.rewardList.Count)
			{
				SlotData slotData = new SlotData(rewardModel.rewardList[i].itemId);
				slotData.enhanceLevel = rewardModel.rewardList[i].enhanceLevel;
				slotData.StackCount = rewardModel.rewardList[i].count;
				ItemList[i].GetComponentInChildren<ItemSlot>().SetItemSlotInfo(slotData);
				text = (string)slotData.itemData.Name;
			}
			UILabel[] componentsInChildren = ItemList[i].GetComponentsInChildren<UILabel>();
			foreach (UILabel uILabel in componentsInChildren)
			{
				// Only the first child label named "Label" gets the text; the break skips any
				// others.
				if (uILabel.name == "Label")
				{
					uILabel.text = text;
					break;
				}
			}
		}
		MonsterWaveController monsterWaveController = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage as MonsterWaveController;
		// The best score is saved only when IsNewScore reports the total as new, and the same flag
		// drives the badge below.
		bool isNewScore = monsterWaveController.IsNewScore(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, resultModel.ConquerPointTotal);
		if (isNewScore)
		{
			monsterWaveController.SetNewScore(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID, resultModel.ConquerPointTotal);
		}
		if (newScore != null)
		{
			newScore.gameObject.SetActive(isNewScore);
		}
		if (SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate > 0f)
		{
			addedGold.SetActive(value: true);
			// The rate becomes a whole percent by truncation; 0.255 gives 25.
			addedGoldLabel.text = string.Format(Locale.Locale.Localize("UI.MonsterWave.AddedGold"), ((int)(SingletonMonoBehaviour<PlayerManager>.Instance.MonsterWaveGoldBonusRate * 100f)).ToString());
		}
	}

	/// <summary>
	/// Waits 0.6 seconds, then shrinks the icon from scale 6 to 2 over 0.3 seconds with a bounce; a
	/// factor of 2 selects sprite "icon_x2".
	/// </summary>
	private IEnumerator ShowIconX(GameObject _go, int _index)
	{
		yield return new WaitForSeconds(0.6f);
		_go.SetActive(value: true);
		_go.transform.localScale = new Vector3(6f, 6f, 1f);
		_go.GetComponent<UISprite>().spriteName = "icon_x" + _index;
		TweenScale.Begin(_go, 0.3f, new Vector3(2f, 2f, 1f)).method = UITweener.Method.BounceIn;
	}

	private void SetClearText(bool isFirstClear)
	{
		// An empty string still overwrites the label, so earlier text does not carry over when
		// this is not a first clear.
		string clearText = string.Empty;
		if (isFirstClear)
		{
			string currentStageID = SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID;
			// The current stage ID is the key into the monster-wave group table.
			string arg = (string)SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo[currentStageID].Name;
			clearText = string.Format(Locale.Locale.Localize("UI.MonsterWaveRewardController.FirstClearNotie"), arg);
		}
		Clear.GetComponentInChildren<UILabel>().text = clearText;
	}

	private void LoadStage(string sceneName)
	{
		SceneLoader.Load(sceneName, SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID);
	}
}
