/*
 * Fills the tower trial result screen. OnSetData shows the clear or fail banner, advances the
 * current guide mission on a clear, and writes the floor, time and gold labels. It shows the last
 * reward item and lists acquired non-gold items in the drop slots. It flags items whose count
 * would exceed their max stack and passes those IDs to the system message UI. Finally it clears
 * ItemManager's item containers, so it must run after the stage's acquisitions are gathered. A
 * screen tap reloads the tower trial scene for the current stage ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;

public class TowerTrialRewardController : MonoBehaviour
{
	public UILabel Label_ClearFloor;
	public UILabel Label_ClearTime;
	public UILabel Label_Gold_Hunting;
	public UILabel Label_Gold_Clear;
	public UILabel Label_Gold_Score;
	public UISprite newScore;
	public GameObject itemSlot;
	public GameObject Clear;
	public GameObject Fail;
	public ItemSlot clearItem;
	public UILabel labelClearItem;

	
	public List<ItemSlot> dropItemList = new List<ItemSlot>();

	public void OnSetData(StageManager.StageState _state, UITowerTrialManager.ResultModel resultModel, List<ItemModel> rewardItemList)
	{
		gameObject.SetActive(true);

		Clear.SetActive(false);
		Fail.SetActive(false);
		newScore.gameObject.SetActive(false);

		switch (_state) {
			case StageManager.StageState.CLEAR:
				Clear.SetActive(true);

				if (Clear.activeSelf) {
					Clear.GetComponentInChildren<UILabel>().text = String.Empty;
				}

				if (PlayerManager.Instance.currentCharacterInfo.currentGuidMission != null &&
					!PlayerManager.Instance.currentCharacterInfo.currentGuidMission.isDone) {
					int current = PlayerManager.Instance.currentCharacterInfo.currentGuidMission.current;
					// The first completion condition updates current by reference using the floor
					// reached; the result is written both to the current mission and to its
					// matching entry in the mission list.
					PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].IsDone(ref current, resultModel.Floor);
					PlayerManager.Instance.currentCharacterInfo.currentGuidMission.current = current;

					PlayerManager.Instance.currentCharacterInfo.guideMissionModelList.Find(
						obj => obj.guideMission.Id == PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id
					).current = current;
				}
				break;
			case StageManager.StageState.FAIL:
				Fail.SetActive(true);
				break;
		}
		Label_ClearFloor.text = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), resultModel.Floor.ToString());
		Label_ClearTime.text = StaticFunctions.GetHourMinSec((int)resultModel.TimeInSeconds);

		Label_Gold_Hunting.text = resultModel.Gold.ToString();
		Label_Gold_Clear.text = resultModel.GoldBonus.ToString();
		Label_Gold_Score.text = resultModel.GoldTotal.ToString();
		
		clearItem.SetItemNull();
		if (rewardItemList != null && rewardItemList.Count > 0)
		{
			// Only the last entry of the reward list is shown; with three entries, that is index
			// 2.
			SlotData clearTicket = new SlotData(rewardItemList[rewardItemList.Count - 1].itemId);
			clearTicket.enhanceLevel = rewardItemList[rewardItemList.Count - 1].enhanceLevel;
			clearTicket.StackCount = rewardItemList[rewardItemList.Count - 1].count;

			clearItem.SetItemSlotInfo(clearTicket);
			clearItem.SetCount((int)clearTicket.StackCount);
			
			// The item name serves as a format string, with the enhance level as its argument.
			labelClearItem.text = string.Format(clearTicket.itemData.Name, clearTicket.enhanceLevel.ToString());
		}
		List<Item> acquiredItems = new List<Item>();
		
		foreach (Item item in ItemManager.Instance.GetAcquiredItems()) {
			if (item.itemData.Id == StaticdataConstants.GOLD) continue;
			acquiredItems.Add(item);
		}

		List<string> overflowItemIDList = new List<string>();

		// Slots are filled in order; on a fail, or past the number of acquired items, a slot is
		// emptied.
		for (int i = 0, max = dropItemList.Count; i < max; i++) {
			if (_state == StageManager.StageState.CLEAR && i < acquiredItems.Count) {
				SlotData data = new SlotData();
				data.itemData = acquiredItems[i].itemData;
				data.StackCount = acquiredItems[i].StackCount;

				dropItemList[i].SetItemSlotInfo(data);
				dropItemList[i].SetCount((int)(data.StackCount));

				// For example, 5 picked up plus 97 already held, against a max stack of 99, gives
				// 102, so the item is flagged.
				if ((int)data.StackCount + InventoryManager.Instance.GetKeyCount(data.itemData.Id) > data.itemData.MaxStackCount)
					overflowItemIDList.Add(data.itemData.Id);
			} else {
				dropItemList[i].SetItemNull();
			}
		}

		UISystemMessage.UI_OnSetOverflowItemList("Root Panel", overflowItemIDList);

		// This runs last because GetAcquiredItems was read above.
		ItemManager.Instance.ClearItemContainers();
	}

	void OnTuchScreen()
	{
		LoadStage(StaticdataConstants.SCENE_TOWERTRIAL);
		gameObject.SetActive(false);
	}
	
	void LoadStage(string sceneName)
	{
		SceneLoader.Load( sceneName, StageManager.Instance.CurrentStageID );
	}
}
