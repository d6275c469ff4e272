/*
 * Super-awakening point tab of the awaken popup. It is eligible only for classes that have already
 * super-awakened. It follows the same tabUpdated subscription as the mission tab. OnSetData shows
 * the reward for completing every mission and the current point total. It then shows either the
 * quest list with a reward or cooldown view, or a "not available" label when the awaken manager
 * reports LEVEL_MAX. Complete-all asks for confirmation unless every quest is already done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

public class PopupSuperAwakenPointMission : PopupAwakenBase
{
    public GameObject Reward;

	public GameObject Delay;

    public ItemSlot SuperAwakenPoint;

    public UILabel currentSuperAwakenPointLabel;

    public UILabel delayLabel;

	public UILabel superAwakenNotAvailableLabel;

	[SerializeField]
    private PopupAwakenBase parent;

	[SerializeField]
	private GameObject superAwakenPoint;

    void OnEnable()
    {
        // Paired with OnDisable, so only an enabled tab reacts.
        parent.tabUpdated += tabUpdated;
    }

    void OnDisable()
    {
        parent.tabUpdated -= tabUpdated;
    }

    public override void OnSetData(List<AwakenQuest> list)
    {
        base.OnSetData(list);

        SlotData superAwakeningPoint = new SlotData(StaticData.Constants.ITEM_SUPER_AWAKENING_POINT);
        // The reward slot shows the point item with the point count from the constants for
        // completing all missions.
        superAwakeningPoint.StackCount = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.constants.SuperAwakenPointMissionAllCompletePoint;
        SuperAwakenPoint.SetItemSlotInfo(superAwakeningPoint);
        
        currentSuperAwakenPointLabel.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.superAwakenMissionPoint.ToString();

        // Also picks between the delay timer and the reward when missions are not maxed.
        setAwakenMissionMAX(SingletonMonoBehaviour<AwakeningManager>.Instance.status == AwakenMissionListStatus.LEVEL_MAX);
    }

    public override void OnSetDataChange(string questId)
    {
        base.OnSetDataChange(questId);
        // Refreshes the point total after a single quest change.
        currentSuperAwakenPointLabel.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.superAwakenMissionPoint.ToString();
    }

    public override void OnPressedButtonMissionCompleteAll()
	{
		AwakenPointQuestListController awakenPointQuestListController = awakenQuestListController as AwakenPointQuestListController;
		
        // When the list controller is not an AwakenPointQuestListController, the button does
        // nothing.
        if (awakenPointQuestListController != null)
		{
			if (awakenPointQuestListController.isQuestCompletedAll())
			{
	            SingletonMonoBehaviour<AwakeningManager>.Instance.RequestSuperAwakeningMissionCompleteAll();
			}
			else
			{
				// Confirmation is needed before completing unfinished quests. "Yes" sends the
				// request and "No" has no callback.
				Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Lobby.Awaken.Popup.ImmediateComplete"), 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), () =>
				{
		            SingletonMonoBehaviour<AwakeningManager>.Instance.RequestSuperAwakeningMissionCompleteAll();
				}, null);
			}
		}

	}

	private void setDelayState()
	{
		// A positive value means the next missions have not started yet, so the timer replaces the
		// reward.
		if (SingletonMonoBehaviour<AwakeningManager>.Instance.superAwakenNextMissionStart > 0)
		{
			Delay.SetActive(true);
			Reward.SetActive(false);

			setDelayLabel();
		}
		else
		{
			Delay.SetActive(false);
			Reward.SetActive(true);
		}
	}

	private void setDelayLabel()
	{
		// Read as milliseconds remaining. For example, 90,061,000 ms gives 1 day, 1 hour, 1
		// minute, and the final second is dropped.
		TimeSpan remain = TimeSpan.FromMilliseconds(SingletonMonoBehaviour<AwakeningManager>.Instance.superAwakenNextMissionStart);
		delayLabel.text = getTimerStr(remain);
	}

    private string getTimerStr(TimeSpan remain)
    {
        // Shows only whole days, hours and minutes.
        return string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.WorldRaidTimer"), remain.Days.ToString(), remain.Hours.ToString(), remain.Minutes.ToString());
    }

	private void setAwakenMissionMAX(bool isMAX)
	{
		awakenQuestListController.gameObject.SetActive(!isMAX);
		superAwakenNotAvailableLabel.gameObject.SetActive(isMAX);
		
		// The completion rate is forced to "0%" at MAX, because the list that would report it is
		// hidden.
		if (!isMAX)
			setDelayState();
		else
            awakenQuestListController.labelcompleteRate.text = "0%";
	}

    void tabUpdated(AwakenTabType type)
    {
        if (type == AwakenTabType.SuperAwakenPoint)
        {
            StaticData.ClassData.ClassType selectClassType = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classType;

            // Only the super-awakened class types listed here can earn points. Other classes get
            // the "to be updated" notice.
            if ((selectClassType == StaticData.ClassData.ClassType.GradiberserkerSuperAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.DemonBladeSuperAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.BurstBreakerSuperAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.AssassinSuperAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.RipperSuperAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.Scythe_01SuperAwakening) ||
                (selectClassType == StaticData.ClassData.ClassType.Scythe_03SuperAwakening))
            {
                superAwakenPoint.SetActive(true);
                awakenQuestListController.OnResetGrid();
                SingletonMonoBehaviour<AwakeningManager>.Instance.RequestSuperAwakeningMissionList();
            }
            else
            {
                superAwakenPoint.SetActive(false);
                toBeUpdated.SetActive(true);
                
                string classTypeString = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString;

                // "XAwakening" becomes the key "UI.Class.X". Every occurrence of "Awakening" is
                // removed.
                if (classTypeString.Contains("Awakening")) classTypeString = classTypeString.Replace("Awakening", string.Empty);

                toBeUpdatedLabel.text = string.Format(Locale.Locale.Localize("UI.Lobby.SuperAwaken.ToBeUpdated"), Locale.Locale.Localize("UI.Class." + classTypeString));
            }
        }
        else
        {
            // Leaves toBeUpdated untouched when another tab is selected.
            superAwakenPoint.SetActive(false);
            return;
        }
    }

    public void PushStack()
    {
    }

    public void RemoveStack()
    {
    }

    /// <summary>
    /// Empty override, so the back key has no effect here.
    /// </summary>
    public override void BackKeyResponse()
    {
    }
}
