/*
 * Fills one row of the expedition reward list. The zero-based stage index selects a row of the
 * static stage table, whose reward box level sets the label color, the one-based number and the
 * box icon. The item slot is shown only when slot data is given.
 */
using UnityEngine;
using System.Text;
using StaticData;
using System;

public class ExpeditionRewardItem : MonoBehaviour {
	public UISprite iconReward;
	public UILabel labelIndex;
	public ItemSlot slot;
	private StringBuilder builder = new StringBuilder();

	// Use this for initialization
	void Start() {

	}
	
	// Update is called once per frame
	void Update() {
	}

	public void OnSetData(int _index, Lobby.Inventory.SlotData _slotData) {
		GambleBox.GambleBoxLevel rewardType = (GambleBox.GambleBoxLevel)Enum.Parse(typeof(GambleBox.GambleBoxLevel), SingletonMonoBehaviour<StaticDataManager>.Instance.expeditionStageTable.StageList[_index].RewardImagePath);

		// The color tag comes first, then the padded number, so index 0 shows "01" in the level's
		// color.
		builder.Length = 0; builder.Append(GetRewardIndexColor(rewardType)); builder.Append(StaticFunctions.GetAddZero(_index + 1));
		labelIndex.text = builder.ToString();

		builder.Length = 0; builder.Append("icon_expedition_"); builder.Append(rewardType.ToString().ToLower());
		iconReward.spriteName = builder.ToString();

		slot.gameObject.SetActive(_slotData != null);
		if (slot.gameObject.activeSelf) {
			slot.SetItemSlotInfo(_slotData);
			// The count is set only for stacks above 1.
			if (_slotData.StackCount > 1) {
				slot.GetComponent<ItemSlot>().SetCount((int)_slotData.StackCount);
			}
		}
	}

	/// <summary>
	/// Bronze, Silver and Golden each have a tag, and any other level is white.
	/// </summary>
	private string GetRewardIndexColor(GambleBox.GambleBoxLevel _rewardType) {
		switch (_rewardType) {
		case GambleBox.GambleBoxLevel.Bronze:
			return "[c18d65]";
		case GambleBox.GambleBoxLevel.Silver:
			return "[d2d2d2]";
		case GambleBox.GambleBoxLevel.Golden:
			return "[fbde20]";
		default:
			return "[ffffff]";
		}
	}

	/*=================================================================
	 * 스팟 클릭
	 * ================================================================*/
	private void OnClick() {
	}
}
