/*
 * Tracks the daily quest set on top of the shared quest container. A server reply supplies each
 * quest's status, which is merged through UpdateState and then turned into UI records for the
 * lobby. Completing a quest reports the reward result to the lobby UI and then checks whether the
 * final sub-quest can be unlocked. A flag is raised by Clear and lowered once the list arrives,
 * and it decides the summary status that SendQuestInfo reports.
 */
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using Stage.Quest.UIStruct;
using StaticData;

public class DailyQuestController : IQuestController
{
	/// <summary>
	/// True from Clear until the next list reply; it starts false, so before any Clear the summary
	/// is computed from the container.
	/// </summary>
	private bool isNew;

	public DailyQuestController ()
	{
	}

	public void RequestDailyQuestList ()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto (
			"Quest/DailyQuests", MessageData.Data (), OnDailyQuestList);
	}

	void OnDailyQuestList (string data)
	{
		// The reply is a JSON array of quest states; each numeric questStatus is cast straight to
		// the QuestState enum, so the server's numbers must match its values.
		var questStateList = JsonMapper.ToObject<List<QuestStateModel>> (data);

		foreach(QuestStateModel questState in questStateList)
		{
			UpdateState(questState.questId, (StaticData.QuestState)questState.questStatus);
		}

		SendDailyQuestListToUI ();
		isNew = false;
	}

	public override void Clear()
	{
		base.Clear();
		isNew = true;
	}

	public override void ChangeState(string questId, QuestState state)
	{
		base.ChangeState(questId, state);

		if(state == QuestState.COMPLETED)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_ResultDailyQuestGetReward(UILobbyManager.ErrorType.Success, questId);

			CheckFinalSubQuest();
		}
	}

	/// <summary>
	/// Promotes the final sub-quest from ACCEPTED to COMPLETABLE once every other quest in the
	/// container is COMPLETED; UpdateState's condition-based promotion skips that quest, so this
	/// check runs after each completion.
	/// </summary>
	void CheckFinalSubQuest()
	{
		if(questContainer.ContainsKey(Constants.DAILY_FINAL_SUB_QUEST) == false)
		{
			return;
		}

		QuestInfo finalQuestInfo = questContainer[Constants.DAILY_FINAL_SUB_QUEST];

		if(finalQuestInfo.State != QuestState.ACCEPTED)
		{
			return;
		}

		foreach(var item in questContainer.Values)
		{
			if(item.QuestData.Id == Constants.DAILY_FINAL_SUB_QUEST)
			{
				continue;
			}

			if(item.State != QuestState.COMPLETED)
			{
				return;
			}
		}

		finalQuestInfo.State = QuestState.COMPLETABLE;

		SingletonMonoBehaviour<UILobbyManager>.Instance.UI_ChangeFinalDailyQuestStateToCompletable();
	}

	/// <summary>
	/// Converts each container entry into a UI quest record, with its reward items as inventory
	/// slots whose stack count is the reward count; the list is delivered only if the lobby UI
	/// manager is initialized.
	/// </summary>
	void SendDailyQuestListToUI ()
	{
		List<ItemData.Equip.CategoryType> categoryList = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo [SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType.ToString ()].ItemCategoryAbleToEquip;

		List<Stage.Quest.UIStruct.QuestInfo> uiInfoList = new List<Stage.Quest.UIStruct.QuestInfo> ();

		foreach (QuestInfo info in questContainer.Values) {
			Stage.Quest.UIStruct.QuestInfo uiInfo = new Stage.Quest.UIStruct.QuestInfo ();
			uiInfo.QuestData = info.QuestData;
			uiInfo.State = info.State;
			uiInfo.RewardItemInfo = new List<Lobby.Inventory.SlotData> ();

			foreach (var itemInfo in info.QuestData.CompleteReward.Items) {
				ItemData itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo [itemInfo.ItemId];
				
					Lobby.Inventory.SlotData data = new Lobby.Inventory.SlotData ();
					data.ItemData = itemData;
					data.StackCount = itemInfo.Count;

					uiInfo.RewardItemInfo.Add (data);
			}
			uiInfo.ObjectList = info.GetUIConditionData ();
			uiInfoList.Add (uiInfo);
		}

		if(SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_ResultDailyQuestList (UILobbyManager.ErrorType.Success, uiInfoList);
		}
	}

	/// <summary>
	/// Picks one summary: New while the flag is up, otherwise AllCompleted, Completable or Working
	/// in that priority; an empty container with the flag down counts as AllCompleted.
	/// </summary>
	public override void SendQuestInfo()
	{
		UILobbyManager.DailyQuestStatus status;

		if(isNew)
		{
			status = UILobbyManager.DailyQuestStatus.New;
		}
			else 
		{
			bool isAllCompleted = true;
			bool isCompletable = false;
			foreach(var item in questContainer.Values)
			{
				if(item.State != QuestState.COMPLETED)
				{
					isAllCompleted = false;
				}

				if(item.State == QuestState.COMPLETABLE)
				{
					isCompletable = true;
					// Stopping early is enough, because a COMPLETABLE quest has already cleared
					// isAllCompleted just above.
					break;
				}
			}

			if(isAllCompleted)
			{
				status = UILobbyManager.DailyQuestStatus.AllCompleted;
			}
			else if(isCompletable)
			{
				status = UILobbyManager.DailyQuestStatus.Completable;
			}
			else
			{
				status = UILobbyManager.DailyQuestStatus.Working;
			}
		}

		SingletonMonoBehaviour<UILobbyManager>.Instance.UI_DailyQuestStatus(status);
	}
}
