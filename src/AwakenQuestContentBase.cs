/// <summary>
/// Binds one AwakenQuest to a list row. OnSetData caches the quest, its state and its id, sets the
/// title from GetAwakenQuestString, and calls OnSetButton, which hides all three state buttons and
/// then shows the one matching the state. A click sends an ACCEPTED quest to the awakening popup if
/// that popup is initialized, and asks AwakeningManager to complete a COMPLETABLE quest.
/// ChangeState marks the row COMPLETED, requests the mission list again and redraws the buttons.
/// </summary>
public class AwakenQuestContentBase : UnityEngine.MonoBehaviour
{
	public UILabel Title;

	public UnityEngine.GameObject Button_ACCEPTED;

	public UnityEngine.GameObject Button_COMPLETABLE;

	public UnityEngine.GameObject Button_COMPLETED;

	public string questId;

	protected AwakenQuest info;

	protected StaticData.QuestState state;

	public virtual void OnSetData(AwakenQuest questInfo)
	{
		this.info = questInfo;
		this.state = questInfo.questState;
		this.questId = questInfo.questId;
		this.Title.text = questInfo.GetAwakenQuestString();
		this.OnSetButton();
	}

	protected virtual void OnSetButton()
	{
		this.Button_COMPLETED.SetActive(false);
		this.Button_COMPLETABLE.SetActive(false);
		this.Button_ACCEPTED.SetActive(false);
		if (this.state == StaticData.QuestState.COMPLETABLE)
		{
			this.Button_COMPLETABLE.SetActive(true);
		}
		else if (this.state == StaticData.QuestState.COMPLETED)
		{
			this.Button_COMPLETED.SetActive(true);
		}
		else if (this.state == StaticData.QuestState.ACCEPTED)
		{
			this.Button_ACCEPTED.SetActive(true);
		}
	}

	public virtual void ChangeState()
	{
		this.state = StaticData.QuestState.COMPLETED;
		global::SingletonMonoBehaviour<global::AwakeningManager>.Instance.RequestAwakeningMissionList(true);
		this.OnSetButton();
	}

	private void OnButtonClickEvent()
	{
		switch (this.state)
		{
		case StaticData.QuestState.ACCEPTED:
			if (global::PopupAwakenBase.IsInit())
			{
				global::PopupAwakenBase.GetAwakeningPopup().RequestAwakenQuestGo(this.info);
			}
			break;
		case StaticData.QuestState.COMPLETABLE:
			global::SingletonMonoBehaviour<global::AwakeningManager>.Instance.RequestAwakeningMissionComplete(this.questId, false);
			break;
		case StaticData.QuestState.COMPLETED:
			break;
		}
	}

	public StaticData.QuestState getState()
	{
		return this.state;
	}
}
