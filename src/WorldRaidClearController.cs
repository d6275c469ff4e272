/*
 * Shows the world raid result: damage, gold, play time, the first reward item and a new-score
 * mark. When the current guide mission has a world raid condition, it also adds the damage dealt
 * to that mission. SetReward resets a timer that Update counts up, and OnClickCloseResult reloads
 * the world raid scene only after more than one second has passed.
 */
using System;
using UnityEngine;
using Locale;
using KritikaMobile.Network.Model;
using StaticData;
using GuideMissionCondition = StaticData.GuideMissionCondition;
using Lobby.Inventory;

public class WorldRaidClearController : MonoBehaviour
{
	public UILabel labelDamage;
	public UILabel labelTime;
	public UILabel labelGold;
	public UILabel labelItemName;
	public ItemSlot rewardItem;

	public GameObject newScore;


	private float displayedTime;

	/// <summary>
	/// Sets the reward.
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="damage">Damage.</param>
	/// <param name="playTime">Play time in seconds.</param>
	public void SetReward( MonsterWaveRewardModel result, long damage, long playTime, int gold )
	{
		labelDamage.text = Locale.Locale.GetFormattedNumber(damage);
		labelGold.text = gold.ToString();
		labelTime.text = string.Format( Locale.Locale.Localize("UI.Raid.InGame.Result.PlayTime"), playTime );

		// The slot is filled only when the first entry has a positive count; otherwise the slot
		// and name label keep whatever they held before.
		if (result.rewardList != null && result.rewardList.Count > 0 && result.rewardList[0].count > 0)
		{
			SlotData item = new SlotData(result.rewardList[0].itemId);
			item.enhanceLevel = result.rewardList[0].enhanceLevel;
			item.StackCount = result.rewardList[0].count;
			rewardItem.SetItemSlotInfo(item);
			labelItemName.text = item.itemData.Name.Localize();
		}

		
		displayedTime = 0;

		if(UIRaidInGameManager.Instance.newScore) {
			newScore.SetActive(true);
		}

		if (PlayerManager.Instance.currentCharacterInfo.currentGuidMission != null && 
		    !PlayerManager.Instance.currentCharacterInfo.currentGuidMission.isDone &&
		    PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0] is GuideMissionCondition.WorldRaid) {
			int current = PlayerManager.Instance.currentCharacterInfo.currentGuidMission.current;
			int beforeCurrent = current;

			// Damage is clamped to int and the sum is capped at Int32.MaxValue. For example,
			// current 2,000,000,000 plus damage 500,000,000 gives 2,500,000,000 as a long, so
			// current becomes 2,147,483,647 instead of wrapping.
			if (current < Int32.MaxValue) {
				int addDamage = damage >= Int32.MaxValue ? Int32.MaxValue : (int)damage;
				long addResult = (long)current + addDamage;
				current = addResult > Int32.MaxValue ? Int32.MaxValue : current + addDamage;			

				// The condition may adjust current by reference before it is stored on the mission
				// and on its entry in the list.
				PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].IsDone(ref current);
				PlayerManager.Instance.currentCharacterInfo.currentGuidMission.current = current;
			
				PlayerManager.Instance.currentCharacterInfo.guideMissionModelList.Find(
					obj => obj.guideMission.Id == PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id
				).current = current;

				// A progress message is queued only if the mission was below its Max before this
				// raid and the value changed.
				if (beforeCurrent < PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].Max &&
					current != beforeCurrent) {
					SystemManager.Instance.AddSystemMessage(PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.CompleteCondition[0].LocalizePrefix(current));
					SystemManager.Instance.StartCoroutine(SystemManager.Instance.ShowSystemMessage());
				}
			}
		} 
	}

	void Update()
	{
		displayedTime += Time.deltaTime;
	}

	public void OnClickCloseResult()
	{
		if(displayedTime > 1f) {
			SceneLoader.Load(StaticdataConstants.SCENE_WORLDRAID, StageManager.Instance.CurrentStageID);
		}
	}
}
