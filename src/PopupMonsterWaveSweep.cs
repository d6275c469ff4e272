/*
 * Shows a monster wave sweep result: the clear or fail marker, the conquer-point and gold
 * breakdowns, the clear count when its label is assigned, and one item slot per reward. Entries
 * past the reward list keep an emptied slot and the no-item text, and overflowed item ids go to
 * the system message.
 */
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using UnityEngine;

/// <summary>
/// 몬스터 웨이브 소탕 결과 팝업. 선택 화면에서 소탕 요청이 끝나면 (UISelectMonsterWaveManager) 얻은 점수,
/// 골드와 보상 아이템을 보여준다.
/// </summary>
public class PopupMonsterWaveSweep : PopupWindow
{
	public GameObject Clear;
	public GameObject Fail;

	public UILabel Label_Subdue_Hunting;
	public UILabel Label_Subdue_Clear;
	public UILabel Label_Subdue_Score;
	public UILabel Label_Gold_Hunting;
	public UILabel Label_Gold_Clear;
	public UILabel Label_Gold_Score;
	public UILabel Label_ClearCount;

	public List<GameObject> ItemList = new List<GameObject>();

	public void OnSetData(StageManager.StageState _state, UIMonsterWaveManager.ResultModel resultModel, MonsterWaveRewardModel rewardModel)
	{
		Clear.SetActive(_state == StageManager.StageState.CLEAR);
		Fail.SetActive(_state == StageManager.StageState.FAIL);

		Label_Subdue_Hunting.text = resultModel.ConquerPoint.ToString();
		Label_Subdue_Clear.text = resultModel.ConquerPointBonus.ToString();
		Label_Subdue_Score.text = resultModel.ConquerPointTotal.ToString();
		Label_Gold_Hunting.text = resultModel.Gold.ToString();
		Label_Gold_Clear.text = resultModel.GoldBonus.ToString();
		Label_Gold_Score.text = resultModel.GoldTotal.ToString();
		if (Label_ClearCount != null)
		{
			Label_ClearCount.text = rewardModel.clearedCount.ToString();
		}

		// 보상 칸은 모두 비우고 받은 만큼만 채운다.
		for (int i = 0; i < ItemList.Count; i++)
		{
			// Each ItemList entry must hold an ItemSlot child; clearing it first drops anything a
			// previous call put there.
			ItemSlot slot = ItemList[i].GetComponentInChildren<ItemSlot>();
			string text = Locale.Locale.Localize("UI.MonsterWaveRewardController.NoItem");
			slot.SetItemNull();
			if (rewardModel.rewardList != null && i < rewardModel.rewardList.Count)
			{
				SlotData slotData = new SlotData(rewardModel.rewardList[i].itemId);
				slotData.enhanceLevel = rewardModel.rewardList[i].enhanceLevel;
				slotData.StackCount = rewardModel.rewardList[i].count;
				slot.SetItemSlotInfo(slotData);
				text = (string)slotData.itemData.Name;
			}
			foreach (UILabel label in ItemList[i].GetComponentsInChildren<UILabel>())
			{
				// Only the first child label named "Label" gets the text; with 2 rewards and 4
				// entries, entries 2 and 3 show the no-item text.
				if (label.name == "Label")
				{
					label.text = text;
					break;
				}
			}
		}

		if (!rewardModel.overflowItemIdList.IsNullOrEmpty())
		{
			// Overflowed item ids are shown as a system message on the root panel.
			UISystemMessage.UI_OnSetOverflowItemList(UIManager.RootPanelName, rewardModel.overflowItemIdList);
		}
	}

	private void OnPressedButtonClosed()
	{
		Hide();
	}
}
