/*
 * Holds the buff slot objects and the pending ChangeGold/ChangeCash totals that slots adjust as
 * buffs are checked. Each OnSet...Data variant zeroes those totals, then binds models to slots:
 * the stage variant uses the stage manager's buffListData by index, the arena variant takes
 * PvP-category buffs in order, and the monster-wave variant takes Stage-category buffs. It also
 * relays the selected buff's text and sweep reward counts to the slots.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;

public class StageBuffListController : MonoBehaviour {

	public enum ButtonType
	{
		Button_Plus,
		Check_Buff
	}
	
	public UILabel labelStageBuffName;
	public UILabel labelStageBuffDesc;

	public List<GameObject> buffList = new List<GameObject>();
	/// <summary>
	/// Negative sums of the prices of checked but unowned buffs. Slots read them to test whether
	/// the player can still afford another buff.
	/// </summary>
	public int ChangeGold = 0;
	public int ChangeCash = 0;


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Dims every widget and disables every collider so the slot can no longer be clicked.
	/// </summary>
	public void DisableBuffButton(GameObject go) {	
		UIWidget[] widgetList = go.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgetList) {
			widget.color = new Color(0.2f, 0.2f, 0.2f);
		}
		
		BoxCollider[] boxList = go.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider box in boxList) {
			box.enabled = false;
		}
	}
	
	
	public void OnSetStageBuffData(List<StageBuffUiModel> _list)
	{
		ChangeGold = 0;
		ChangeCash = 0;
		// Binds from the stage manager's buffListData, which needs at least as many entries as
		// buffList.
		for (int i = 0 , count = buffList.Count; i < count; ++i) {

			if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.buffListData [i] != null) {
				buffList[i].GetComponent<StageBuffListContents>().OnSetBuff(SingletonMonoBehaviour<UISelectStageModeManager>.Instance.buffListData[i]);
			}
		}
	}
	
	public void OnSetAreanaBuffData(List<StageBuffUiModel> _list)
	{
		ChangeGold = 0;
		ChangeCash = 0;

		if (Application.loadedLevelName == StaticdataConstants.ARENA_BUFF) {

			// The index carries over between slots so each model is used at most once. For
			// example, [Stage, PvP, PvP] gives slot 0 the model at position 1, slot 1 the one at
			// position 2, and later slots nothing.
			int index = 0;

			for (int i = 0, count = buffList.Count; i < count; i++) {

				StageBuffUiModel data = null;

				for (int index2 = index; index2 < _list.Count; index2++) {

					index = index2 + 1;
					if(SingletonMonoBehaviour<StaticDataManager>.Instance.buff[_list[index2].BuffId].Category == "PvP")
					{
						data = _list[index2];
						break;
					}
				}
				
				// Slots with no PvP model left are not rebound.
				if(data != null)
				{
					buffList[i].GetComponent<StageBuffListContents>().OnSetBuff(data);
				}
			}
		}
	}
	
	public void OnSetMonsterWaveBuffData(List<StageBuffUiModel> _list)
	{
		ChangeGold = 0;
		ChangeCash = 0;

		List<StageBuffUiModel> listInStage = new List<StageBuffUiModel> ();

		foreach (StageBuffUiModel data in _list) {

			if (SingletonMonoBehaviour<StaticDataManager>.Instance.buff [data.BuffId].Category == "Stage") {
			
				listInStage.Add(data);
			
			}
		
		}

		// In tower trial the saved used-buff list is reset before binding, so OnSetBuff reads the
		// reset list instead of earlier selections.
		if (Application.loadedLevelName == StaticdataConstants.SCENE_TOWERTRIAL) {
		
			SingletonMonoBehaviour<LocalDatabaseManager>.Instance.InitUsedBuffItemList();		
		
		}

		for (int i = 0, count = listInStage.Count; i < count; i++) {
			// Models beyond the number of slots are dropped.
			if (buffList.Count > i) {

				buffList [i].GetComponent<StageBuffListContents> ().OnSetBuff (listInStage [i]);

			}
		}
	}

	public void OnCheckStageBuffData(List<string> _checkedBuffList){
		ChangeGold = 0;
		ChangeCash = 0;
		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UI_OnResetBuffGoldCash ();

		if(!SingletonMonoBehaviour<UISelectStageModeManager>.IsInit)
			return;
		
		for(int i=0,count = buffList.Count;i<count;++i){
			buffList[i].GetComponent<StageBuffListContents>().OnSetCheckBuff(_checkedBuffList);
		}
	}

	public void OnShowSelectedStageBuffInfo(string _id , string _desc){

		// The name label is optional; the description label is not.
		if (labelStageBuffName != null) {
			labelStageBuffName.text = _id;
		}

		labelStageBuffDesc.text = _desc;
	}

	public void OnUpdateMonsterSweepResult(KritikaMobile.Network.Model.MonsterWaveRewardModel waveModel)
	{
		// Each reward item is matched against every slot by unique id.
		foreach(KritikaMobile.Network.Model.MonsterWaveRewardModel.RewardModel reward in waveModel.rewardList)
		{
			for(int i = 0; i < buffList.Count; i++)
			{
				StageBuffListContents buffContents = buffList[i].GetComponent<StageBuffListContents>();
				
				if(buffContents.uniqueId == reward.itemId)
				{
					buffContents.UpdateBuffCount(reward.count);
				}
			}
		}
	}
}
