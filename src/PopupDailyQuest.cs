/*
 * A mission popup with two tabs, daily quests and guide missions, switched through UIToggle change
 * events. Show picks the tab: below the daily quest level it forces the guide mission tab and a
 * lock overlay, and otherwise it restores the tab saved in player prefs. OnSelectTab saves the
 * choice and reconfigures the shared icon, labels and panels for that tab. While enabled, the
 * popup listens to quest and player manager events to update the new mark on each tab. Daily quest
 * data and bonus experience text arrive through OnSetData, OnSetDataChange and UpdateExpInfo, and
 * the quest list string is saved when the daily tab is selected and when the popup hides.
 */
using UnityEngine;
using System.Collections.Generic;
using Stage.Quest.UIStruct;

public class PopupDailyQuest : PopupWindow
{
	/// <summary>
	/// The values match both the indexes in tabs and newMarks and the numeric toggle names parsed
	/// in OnSelectTab.
	/// </summary>
	public enum TabMenu
	{
		DAILY_QUEST		= 0,
		GUIDE_MISSION	= 1
	};

    public DailyQuestListController dailyQuestListController;

    public GameObject addedExp;
    public UILabel labelAddedExp;
    public GameObject dailyQuestLock;
	public UISprite missionIcon;
	public UILabel missionDescLabel;
    public UILabel missionCompleteRateLabel;
    public GameObject missionCompleteGauge;
    public GameObject cashMilestone;
    public GameObject dailyMissionCashButton;
	public GameObject dailyQuest;
	public GameObject guideMissionSpecialReward;
	public GameObject guideMission;
	public GameObject guideMissionFinished;


	/// <summary>
	/// Expected in tab order, index 0 for daily quest and 1 for guide mission. Show reads the first
	/// two entries, and each toggle's object name must be its index written as digits.
	/// </summary>
	public List<UIToggle> tabs = new List<UIToggle>(); 
	public List<GameObject> newMarks = new List<GameObject>();

    /// <summary>
    /// Set by Show and OnSelectTab; OnSetData ignores incoming quest lists unless this is
    /// DAILY_QUEST.
    /// </summary>
    private TabMenu currentTabMenu;

	// Use this for initialization
	void Start()
	{
		foreach (var tab in tabs)
		{
			// Every toggle change, whether on or off, calls OnSelectTab.
			EventDelegate.Add(tab.onChange, OnSelectTab);
		}
	}

	void OnEnable()
	{
		base.OnEnable();

		// Subscribed in OnEnable and removed in OnDisable, so the managers only call these
		// handlers while the popup is enabled.
		SingletonMonoBehaviour<QuestManager>.Instance.onUpdateNewMark += updateDailyQuestTabNewMark;
		SingletonMonoBehaviour<PlayerManager>.Instance.onGuideMission += updateGuideMissionTabNewMark;
	}

	void OnDisable()
	{
		base.OnDisable();

		SingletonMonoBehaviour<QuestManager>.Instance.onUpdateNewMark -= updateDailyQuestTabNewMark;
		SingletonMonoBehaviour<PlayerManager>.Instance.onGuideMission -= updateGuideMissionTabNewMark;
	}

    public void OnClickTabButton()
    {
        playClickSound();
    }
    // Window Events
    public void Show()
    {
        gameObject.SetActive(true);

        // Below the open level the stored tab is ignored and index 1 is forced; otherwise the last
        // tab saved by OnSelectTab is used, defaulting to 0.
        int idx = -1;
        if (SingletonMonoBehaviour<PlayerManager>.Instance.level < StaticData.Constants.OPEN_DAILYQUEST_LEVEL)
        {
            idx = 1;
            dailyQuestLock.gameObject.SetActive(true);
        }
        else
        {
            idx = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("LastMissionTab", 0);
            dailyQuestLock.gameObject.SetActive(false);
        }

		// Any index other than 0 maps to GUIDE_MISSION.
		currentTabMenu = (TabMenu) (idx == 0 ? TabMenu.DAILY_QUEST : TabMenu.GUIDE_MISSION);

		// When a toggle changes to on, its onChange reaches OnSelectTab, which sets up that tab's
		// content.
		for (int i = 0; i < 2; ++i)
		{
			if (i == idx)
			{
				tabs[i].value = true;
			}
			else
			{
				tabs[i].value = false;
			}
		}

		// Both tab marks are refreshed regardless of which tab is selected.
		updateDailyQuestTabNewMark();
		updateGuideMissionTabNewMark();
    }
    public void Hide()
    {
        // When the popup is already hidden, saving and the lobby icon refresh are skipped.
        if (gameObject.activeSelf)
        {
            if (dailyQuestListController.questlistString != null)
            {
                SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("DailyQuest", dailyQuestListController.questlistString);
                SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Save();
            }
            if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
            {
                SingletonMonoBehaviour<UILobbyManager>.Instance.SetLobbyMissionIconNewMark();
            }
            gameObject.SetActive(false);
        }
    }

	private void OnSelectTab()
	{
		// Ignores the off half of a tab switch and acts only on the toggle that turned on.
		if (UIToggle.current.value)
		{
			// Toggle names must be digits; int.Parse throws a FormatException otherwise.
			int idx = int.Parse(UIToggle.current.name);
			currentTabMenu = (TabMenu) (idx == 0 ? TabMenu.DAILY_QUEST : TabMenu.GUIDE_MISSION);

			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt("LastMissionTab", idx);

			if (idx == 0)
			{
				setDailyQuestMode();
			}
			else if (idx == 1)
			{
				setGuideMissionMode();
			}
		}
	}

	private void setDailyQuestMode()
	{
		currentTabMenu = TabMenu.DAILY_QUEST;

		// The icon sprite, size and position differ per tab, so each mode sets all three.
		missionIcon.spriteName = "button_dailyQuest";
		missionIcon.SetDimensions(40, 52);
		missionIcon.transform.localPosition = new Vector2(-4f, 2f);

        missionDescLabel.text = Locale.Locale.Localize("UI.DailyQuestList.CompleteRate");
		missionDescLabel.width = 306;

		cashMilestone.SetActive(true);
		dailyMissionCashButton.SetActive(true);
		dailyQuest.SetActive(true);
		missionCompleteGauge.SetActive(true);
		missionCompleteRateLabel.gameObject.SetActive(true);
		guideMissionSpecialReward.SetActive(false);
		guideMission.SetActive(false);
		guideMissionFinished.SetActive(false);

		// Same save and lobby mark refresh as Hide; after that, the daily mark is updated and a
		// fresh quest list is requested from the quest manager.
		if (dailyQuestListController.questlistString != null)
		{
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString("DailyQuest", dailyQuestListController.questlistString);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Save();
		}
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.SetLobbyMissionIconNewMark();
		}

		newMarks[0].SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsDailyQuestNewMark);
		SingletonMonoBehaviour<QuestManager>.Instance.RequestDailyQuestList();
	}

	private void setGuideMissionMode()
	{
		currentTabMenu = TabMenu.GUIDE_MISSION;
		
		missionIcon.spriteName = "icon_mao";
		missionIcon.SetDimensions(58, 60);
		missionIcon.transform.localPosition = new Vector2(-4f, 9f);

		cashMilestone.SetActive(false);
		dailyMissionCashButton.SetActive(false);
		dailyQuest.SetActive(false);
		guideMissionFinished.SetActive(false);

		guideMissionSpecialReward.SetActive(true);
		missionCompleteGauge.SetActive(true);
		missionCompleteRateLabel.gameObject.SetActive(true);
		guideMission.SetActive(true);
		// The bonus experience label is shown only on the daily quest tab.
		addedExp.SetActive(false);
	}

	/// <summary>
	/// Swaps the gauge, rate label, cash button and special reward for the finished view.
	/// </summary>
	public void CompleteGuideMission()
	{
		guideMissionFinished.SetActive(true);
		missionCompleteGauge.SetActive(false);
		missionCompleteRateLabel.gameObject.SetActive(false);
		dailyMissionCashButton.SetActive(false);
		guideMissionSpecialReward.SetActive(false);
	}

    public void UpdateExpInfo()
    {
        dailyQuestListController.UpdateExpInfo();

        // Either an experience bonus, or a premium module with remainDays of 0 or more, turns on
        // the bonus label.
        bool inEvent = false;
        if (SingletonMonoBehaviour<PlayerManager>.Instance.IsExpBonus())
            inEvent = true;
        if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1)
            inEvent = true;
        addedExp.SetActive(inEvent);

        if (addedExp.activeSelf)
        {
            // The sum of the two bonuses is scaled by the event bonus and turned into a percent
            // above 100. For example, a sum of 1.2 with an event bonus of 0.25 gives 1.5, then
            // 150, then 50.
            float extMatcher = SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus();
            extMatcher += SingletonMonoBehaviour<PlayerManager>.Instance.PremiumBonusExp();
            extMatcher *= (1f + SingletonMonoBehaviour<PlayerManager>.Instance.ExpBonusEvent);
            extMatcher *= 100f;
            extMatcher -= 100f;
            string extMatcherString = extMatcher.ToString();
            // Cuts the text to one digit after the point without rounding, so 12.345 becomes 12.3,
            // while a whole number stays as it is.
            if (extMatcherString.IndexOf(".") != -1 && (extMatcherString.IndexOf(".") + 2) <= extMatcherString.Length)
            {
                extMatcherString = extMatcherString.Substring(0, extMatcherString.IndexOf(".") + 2);
            }
            labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), extMatcherString);
        }
    }

	public void OnSetData(List<Stage.Quest.UIStruct.QuestInfo> list)
    {
		// Lists that arrive while the guide mission tab is active are dropped.
		if (currentTabMenu == TabMenu.DAILY_QUEST)
		{
			dailyQuestListController.OnSetListData(list);

			bool inEvent = false;
			if (SingletonMonoBehaviour<PlayerManager>.Instance.IsExpBonus())
				inEvent = true;
			if (SingletonMonoBehaviour<AccountManager>.Instance.dailyPremiumKaratModule.remainDays > -1)
				inEvent = true;
			addedExp.SetActive(inEvent);

			// Same percent calculation and one-digit truncation as in UpdateExpInfo.
			if (addedExp.activeSelf)
			{
				float extMatcher = SingletonMonoBehaviour<PlayerManager>.Instance.SubCharacterExpBonus();
				extMatcher += SingletonMonoBehaviour<PlayerManager>.Instance.PremiumBonusExp();
				extMatcher *= (1f + SingletonMonoBehaviour<PlayerManager>.Instance.ExpBonusEvent);
				extMatcher *= 100f;
				extMatcher -= 100f;
				string extMatcherString = extMatcher.ToString();
				if (extMatcherString.IndexOf(".") != -1 && (extMatcherString.IndexOf(".") + 2) <= extMatcherString.Length)
				{
					extMatcherString = extMatcherString.Substring(0, extMatcherString.IndexOf(".") + 2);
				}
				labelAddedExp.text = string.Format(Locale.Locale.Localize("UI.Hall.SubAddedExp"), extMatcherString);
			}
		}
    }
    public void OnSetDataChange(string questId)
    {
        dailyQuestListController.OnSetDataChange(questId);
        // Refreshes the bonus label after the changed quest has been applied.
        UpdateExpInfo();
    }

	public void OnSetDataChangeFinalDailyQuest()
	{
		dailyQuestListController.OnSetDataChangeFinalDailyQuest();
	}

    public void OnPressedButtonClosed()
    {
        playClickSound();
        Hide();
    }

    public bool HaveNewQuest()
    {
        return dailyQuestListController.HaveNewQuest();
    }

	/// <summary>
	/// Handler for the quest manager event subscribed in OnEnable; it also refreshes the lobby
	/// mission icon mark when the lobby manager is initialized.
	/// </summary>
	private void updateDailyQuestTabNewMark()
	{
		newMarks[0].SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsDailyQuestNewMark);
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.SetLobbyMissionIconNewMark();
		}
	}

	/// <summary>
	/// Handler for the player manager's guide mission event, with the same lobby icon refresh.
	/// </summary>
	private void updateGuideMissionTabNewMark()
	{
		newMarks[1].SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsGuideMissionNewMark);
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.SetLobbyMissionIconNewMark();
		}
	}

    /// <summary>
    /// Adds the sound component on first use, so the click sound plays even if nothing else
    /// attached one.
    /// </summary>
    private void playClickSound()
    {
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play(); 
    }
}
