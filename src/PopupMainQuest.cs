/*
 * Main-quest dialog popup. Init fills the NPC portrait, dialog text, reward values, item slots and
 * button states from a QuestInfo according to its state. dialogList, dialogCount and
 * completedCondition are set by Init and read by OnClickEvent, so Init must run before any click.
 * Each Next press moves one line forward; for acceptable or completable quests, stepping past the
 * last line shows the quest title and objective in green and enables the main quest button.
 */
using System.Collections.Generic;
using StaticData;
using Stage.Quest.UIStruct;
using Lobby.Inventory;
using Locale;

public class PopupMainQuest : PopupWindow
{
	public enum ButtonType
	{
		Button_MainQuest,
		Button_Next,
	}

	public UISprite iconQuestNpc;
	public UILabel labelQuest;
	public UILabel labelCashValue;
	public UILabel labelGoldValue;
	public UILabel labelExpValue;
	public UILabel labelButtonMainQuest;
	public List<ItemSlot> rewardItemList;
	public UIButton buttonNext;
	public UIButton buttonMainQuest;

	/// <summary>
	/// True only for COMPLETABLE; it selects the completing NPC's portrait and the reward button
	/// label.
	/// </summary>
	private bool IsMainQuestCompletable;

	//Comment: Dialog:list
	List<string> dialogList = new List<string>();
	StaticData.QuestState mainQuestState;
	int dialogCount;

	/// <summary>
	/// "[Title]\n" followed by the objective text; the only line of an ACCEPTED quest and the final
	/// page after other states' dialog.
	/// </summary>
	string completedCondition = string.Empty;

    System.Text.StringBuilder builder = new System.Text.StringBuilder();

	void Start()
	{

	}

	void Update()
	{

	}

	public void Init(Stage.Quest.UIStruct.QuestInfo _data)
	{
		dialogCount = 0;

		mainQuestState = _data.State;

		IsMainQuestCompletable = mainQuestState == StaticData.QuestState.COMPLETABLE;

		if (IsMainQuestCompletable)
		{
            // Sprite name is "NPC_" plus the upper-cased portrait path, so a path "elder" gives
            // "NPC_ELDER". With no NPC or an empty path the sprite keeps its previous name.
            if (_data.QuestData.CompleteNpc != null && _data.QuestData.CompleteNpc.PortraitPath.ToString() != string.Empty)
            {
                builder.Length = 0;
                builder.Append("NPC_");
                builder.Append(_data.QuestData.CompleteNpc.PortraitPath.ToString().ToUpper());
				iconQuestNpc.spriteName = builder.ToString();
			}
		}
		else
		{
            if (_data.QuestData.AcceptNpc != null && _data.QuestData.AcceptNpc.PortraitPath.ToString() != string.Empty)
            {
                builder.Length = 0;
                builder.Append("NPC_");
                builder.Append(_data.QuestData.AcceptNpc.PortraitPath.ToString().ToUpper());
				iconQuestNpc.spriteName = builder.ToString();
			}
		}
		// MakePixelPerfect sizes the sprite to its source, and the scale then enlarges it 1.4
		// times on x and y.
		iconQuestNpc.MakePixelPerfect();
		iconQuestNpc.gameObject.transform.localScale = new UnityEngine.Vector3(1.4f, 1.4f, 1.0f);

        builder.Length = 0;
		builder.Append("[");
        builder.Append(_data.QuestData.MainTitle.ToString());
		builder.Append("]\n");
		completedCondition = builder.ToString();

		Stage.Quest.UIStruct.ConditionType conditionType = Stage.Quest.UIStruct.ConditionType.None;
        completedCondition += _data.GetQuestObjectString(ref conditionType );

		dialogList = new List<string>();

		// ACCEPTABLE uses the begin dialog and COMPLETABLE the end dialog; ACCEPTED shows only
		// completedCondition; any other state leaves the list empty.
		if (mainQuestState == StaticData.QuestState.ACCEPTABLE)
		{
			dialogList = _data.QuestData.BeginDialog;
		}
		else if (mainQuestState == StaticData.QuestState.ACCEPTED)
		{
			dialogList.Add(completedCondition);
		}
		else if (mainQuestState == StaticData.QuestState.COMPLETABLE)
		{
			dialogList = _data.QuestData.EndDialog;
		}

		// Green marks objective text and gold NPC dialog; OnClickEvent uses the same two colours.
		labelQuest.color = mainQuestState == StaticData.QuestState.ACCEPTED ? UIUtil.GetColor(127f, 224f, 93f) : UIUtil.GetColor(208f, 178f, 98f);
		if (dialogList.Count == 0)
		{
			labelQuest.text = string.Empty;
		}
		else
		{
			labelQuest.text = dialogList[dialogCount].ToString();
		}
		labelCashValue.text = _data.QuestData.CompleteReward.Cash.ToString();
		labelGoldValue.text = _data.QuestData.CompleteReward.Gold.ToString();
		labelExpValue.text = _data.QuestData.CompleteReward.Exp.ToString();
		// All four slots are cleared, so rewardItemList needs at least four entries. Up to four
		// reward items fill them, looked up by ItemId in itemInfo; further items are not shown.
		for (int i = 0, max = 4; i < max; i++)
		{
			rewardItemList[i].SetItemSlotInfo(null);
			if (i < _data.QuestData.CompleteReward.Items.Length)
			{
				SlotData slotData = new SlotData();
				slotData.itemData = StaticDataManager.Instance.itemInfo[_data.QuestData.CompleteReward.Items[i].ItemId];
				rewardItemList[i].SetItemSlotInfo(slotData);
			}
		}
		// An acceptable quest always shows Next, even with one line, since Next leads to the
		// objective page. Other states show it only with two or more lines and one still ahead.
		if (mainQuestState == StaticData.QuestState.ACCEPTABLE)
		{
			buttonNext.gameObject.SetActive(true);
		}
		else
		{
			buttonNext.gameObject.SetActive(dialogList.Count >= 2 && dialogCount < dialogList.Count - 1);
		}

		string labelString = IsMainQuestCompletable ? "UI.Lobby.ReceiveReward" : "UI.Lobby.GoMainQuest";
		labelButtonMainQuest.text = Locale.Locale.Localize(labelString);
		// Enabled at once for ACCEPTED or when the first line is the last; with three lines it
		// stays off, and an empty list gives 0 >= -1, so on.
		buttonMainQuest.isEnabled = (mainQuestState == StaticData.QuestState.ACCEPTED || dialogCount >= dialogList.Count - 1);
	}

	/// <summary>
	/// The clicked object's name must be a ButtonType name, or Enum.Parse throws; the main quest
	/// button throws here by design, so only Next is handled.
	/// </summary>
	void OnClickEvent(UnityEngine.GameObject _go)
	{
		ButtonType type = (ButtonType)(System.Enum.Parse(typeof(ButtonType), _go.name));
		switch (type)
		{
			case ButtonType.Button_MainQuest:
				{
					throw new System.Exception("ButtonType MainQuest Should not be Clicked");
				}
			case ButtonType.Button_Next:
				{
					++dialogCount;
					if (mainQuestState == StaticData.QuestState.ACCEPTABLE || IsMainQuestCompletable)
					{
						if (dialogCount >= dialogList.Count)
						{
							labelQuest.color = UIUtil.GetColor(127f, 224f, 93f);
							labelQuest.text = completedCondition;
                            _go.SetActive(false);
							buttonMainQuest.isEnabled = true;
							return;
						}
					}
					else
					{
						_go.SetActive(dialogCount != dialogList.Count - 1);
						buttonMainQuest.isEnabled = true;
					}
					labelQuest.color = UIUtil.GetColor(208f, 178f, 98f);
					labelQuest.text = dialogList[dialogCount].ToString();
					break;
				}
		}
	}

	public void OnPressedButtonClosed()
	{
		Hide();
	}
}
