/*
 * Shows daily connection-time rewards. Each ConnectingRewardInfo row holds one reward's minute
 * threshold and moves from TimeNotYet to PossibleGet once today's connected minutes reach it. It
 * moves on to AleadyGet after a successful server claim, or when the account's claimed-bit mask
 * says so. PopupConnectingReward fills its rows from static data for the current reward list index
 * and marks claimed rows from AccountManager.timeReward. It polls once a second to refresh the
 * remaining-time label until every row is claimed, listens for the account's reset-time event
 * while enabled, and joins the back-key stack so the back key closes it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using StaticData;


using Lobby.Inventory;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

/// <summary>
/// One reward row. Its state drives the button's enabled flag, its caption text and colour, and
/// which child sprite is visible.
/// </summary>
public class ConnectingRewardInfo : MonoBehaviour
{
    public enum RewardState
    {
        TimeNotYet,
        PossibleGet,
        AleadyGet
    }

    public UILabel lbTime;
    public ItemSlot itemSlot;
    public UILabel lbItemName;
    public UIButton rewardButton;

    /// <summary>
    /// rewardState holds its default, TimeNotYet, until setState runs. rewardTime is the threshold
    /// in connected minutes, compared against TodayTotalConnectingTick divided by TicksPerMinute.
    /// </summary>
    private RewardState rewardState;
    private int rewardTime;

    public RewardState CurrentRewardState
    {
        get { return rewardState; }
    }
    public int RewardTime
    {
        get { return rewardTime; }
    }

    /// <summary>
    /// Only the first item of the first reward group is shown, so an empty rewardItems or
    /// rewardItem list makes the indexing throw. Gold, lapis and cash get a count-formatted label;
    /// any other id shows the static item name.
    /// </summary>
    public void init(ConnectingTimeReward.RewardData data)
    {
        rewardTime = data.rewardTime;
		lbTime.text = string.Format(Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.RewardTime"), data.rewardTime.ToString());

		ConnectingTimeReward.RewardItem rewardItem = data.rewardItems[0].rewardItem[0];
		SlotData StaticdataItem = new SlotData(rewardItem.id);
		StaticdataItem.StackCount = rewardItem.count;
		StaticdataItem.enhanceLevel = rewardItem.enhancLevel;

		itemSlot.SetItemSlotInfo(StaticdataItem);

		if (rewardItem.id.CompareTo(StaticData.StaticdataConstants.GOLD) == 0)
		{
			lbItemName.text = string.Format(Locale.Locale.Localize("Item.Count.Gold"), rewardItem.count);
		}
		else if (rewardItem.id.CompareTo("LAPIS") == 0)
		{
			lbItemName.text = string.Format(Locale.Locale.Localize("Item.Count.Lapis"), rewardItem.count);
		}
		else if (rewardItem.id.CompareTo(StaticData.StaticdataConstants.CASH) == 0)
		{
			lbItemName.text = string.Format(Locale.Locale.Localize("Item.Count.Cash"), rewardItem.count);
		}
		else
		{
			lbItemName.text = StaticdataItem.itemData.Name;
		}

        // Resets the row to TimeNotYet. The poll is restarted here only if the row had left that
        // state and is active, because OnEnable otherwise starts it and UpdateRewardTime ends its
        // chain once the state is no longer TimeNotYet.
        RewardState previousState = rewardState;
        setState(RewardState.TimeNotYet);
        if (previousState != RewardState.TimeNotYet && isActiveAndEnabled)
        {
            StartCoroutine(UpdateRewardTime(1.0f));
        }
    }

    void OnEnable()
    {
        StartCoroutine(UpdateRewardTime(1.0f));
    }

    /// <summary>
    /// Reschedules itself: each pass either flips the row to PossibleGet, which ends the chain, or
    /// waits delaySec and starts a fresh coroutine. With rewardTime 30, a connection of 29 minutes
    /// keeps polling and 30 minutes makes the row claimable. Integer division truncates, so 30
    /// minutes 59 seconds counts as 30.
    /// </summary>
    IEnumerator UpdateRewardTime(float delaySec)
    {
        if (rewardState == RewardState.TimeNotYet)
        {
            if (rewardTime <= (SingletonMonoBehaviour<AccountManager>.Instance.TodayTotalConnectingTick / System.TimeSpan.TicksPerMinute))
            {
                setState(RewardState.PossibleGet);
            }
            else
            {
                yield return new WaitForSeconds(delaySec);
                StartCoroutine(UpdateRewardTime(1.0f));
            }
        }
    }

    /// <summary>
    /// Either path ends in AleadyGet. Without isForce, a row already in that state is left alone,
    /// so setState's side effects, such as clearing the lobby icon mark, are not repeated.
    /// </summary>
    public void gotReward(bool isForce = false)
    {
        if (isForce)
        {
            setState(RewardState.AleadyGet);
        }
        else
        {
            if (rewardState != RewardState.AleadyGet)
            {
                setState(RewardState.AleadyGet);
            }
        }
    }

    /// <summary>
    /// The caption is the first UILabel under the button; if none is found, only the text and
    /// colour step is skipped. Child sprites, inactive ones included, are matched by a name
    /// substring of Blue, Red or Gray. Those whose names contain the chosen word are shown and all
    /// others are hidden.
    /// </summary>
    private void setState(RewardState state)
    {
        rewardState = state;

        UILabel b = this.rewardButton.gameObject.GetComponentInChildren<UILabel>();

        string spriteName = string.Empty;
        switch (rewardState)
        {
            case RewardState.TimeNotYet:
                rewardButton.enabled = false;
                spriteName = "Blue";
                if (b)
                {
                    b.text = Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.ButtonTitle1");
                    b.color = new Color(1, 1, 1);
                }
                break;

            case RewardState.PossibleGet:
                rewardButton.enabled = true;
                spriteName = "Red";
                if (b)
                {
                    b.text = Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.ButtonTitle2");
                    b.color = new Color(1.0f, (float)245.0f / 255.0f, (float)121.0f / 255.0f);
                }
                break;

            case RewardState.AleadyGet:
                rewardButton.enabled = false;
                spriteName = "Gray";

                if (b)
                {
                    b.text = Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.ButtonTitle3");
                    b.color = new Color(0.8235294f, 0.8235294f, 0.8235294f);
                }

                SingletonMonoBehaviour<UILobbyManager>.Instance.UpdateTimeRewardIconNewMark(false);
                break;
        }

        UISprite []sprites =this.rewardButton.gameObject.GetComponentsInChildren<UISprite>(true);
        foreach(UISprite s in sprites)
        {
            if(s.gameObject.name.Contains(spriteName)==true)
            {
                s.gameObject.SetActive(true);
            }
            else
            {
                s.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sends the threshold minute as "time". The row changes only in OnReceiveReward, so a failed
    /// request leaves it claimable.
    /// </summary>
    public void clickRewardButton()
    {
        NetworkManager.Instance.RequestAuto("Reward/Get/TimeEvent",
			MessageData.Data("time", rewardTime),
			OnReceiveReward,
			OnReceiveRewardError);

    }

    public void OnReceiveReward(string response)
    {
		RewardTimeEventModel model = LitJson.JsonMapper.ToObject<RewardTimeEventModel>(response);
		// Stores the server's updated claimed-bit mask on the account before this row is marked
		// claimed.
		SingletonMonoBehaviour<AccountManager>.Instance.timeReward = model.timeReward;
		this.gotReward(false);
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview("/Lobby", "Attend_Time", "Attend", "Duration-" + rewardTime.ToString(), 1);
		UISystemMessage.UI_OnSetMessage("Root Panel", Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.GetReward"));
    }

    /// <summary>
    /// Returns true for every error; what that value means is decided by the caller in
    /// NetworkManager.
    /// </summary>
    public bool OnReceiveRewardError(GeneralErrorModel error)
    {
		return true;
	}
}

/// <summary>
/// Popup that owns the rows. The order of rewardInfoList matters: row i pairs with entry i of the
/// static reward list and with bit i of the claimed mask.
/// </summary>
public class PopupConnectingReward : MonoBehaviour, IBackKeyResponse
{
    public UILabel lbNextRewardTime;
    public List<ConnectingRewardInfo> rewardInfoList;

    /// <summary>
    /// Threshold of the last filled row. Once connected minutes pass it, the remaining-time label
    /// switches to its "over" text.
    /// </summary>
    private int lastRewardTime;

    /// <summary>
    /// Cached copies of the account's claimed mask and reward list index. ResetTime compares the
    /// index to decide whether the rows must be rebuilt.
    /// </summary>
    private int timeReward;
    private string timeRewardIdx;

    /// <summary>
    /// Awake runs before the first OnEnable, so the rows are built and their claimed bits applied
    /// before any polling starts.
    /// </summary>
    void Awake()
    {
        timeReward = SingletonMonoBehaviour<AccountManager>.Instance.timeReward;
        timeRewardIdx = SingletonMonoBehaviour<AccountManager>.Instance.timeRewardListIdx;

        refreshRewardList();
        updateRewardState();
    }

    void OnEnable()
    {
        // The handler is added here and removed in OnDisable, so ResetTime only responds while the
        // popup is shown.
        SingletonMonoBehaviour<AccountManager>.Instance.HandlerResetTimeEvent += ResetTime;
        SingletonMonoBehaviour<AccountManager>.Instance.RequestGetTimeEventInfo();

        StartCoroutine(UpdateRemainTime(1.0f));
        PushStack();
    }

    void OnDisable()
    {
        SingletonMonoBehaviour<AccountManager>.Instance.HandlerResetTimeEvent -= ResetTime;

        StopCoroutine(UpdateRemainTime(1.0f));
        RemoveStack();
    }

    /// <summary>
    /// Polls once a second while connected minutes are at most lastRewardTime, then hands off to
    /// CheckGetAllReward and stops. With lastRewardTime 60 and 61 minutes connected, the "over"
    /// text is shown.
    /// </summary>
    IEnumerator UpdateRemainTime(float delaySec)
    {
        int currentMinTick = (int)(SingletonMonoBehaviour<AccountManager>.Instance.TodayTotalConnectingTick / System.TimeSpan.TicksPerMinute);
        if (lastRewardTime < currentMinTick)
        {
            lbNextRewardTime.text = Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.RemainTime.Over");
            StartCoroutine(CheckGetAllReward(delaySec));
        }
        else
        {
            lbNextRewardTime.text = string.Format(Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.RemainTime"), currentMinTick);
            yield return new WaitForSeconds(delaySec);
            StartCoroutine(UpdateRemainTime(delaySec));
        }
    }

    /// <summary>
    /// Counts claimed rows every delaySec until all are claimed, then shows the all-claimed text
    /// and stops. An empty list counts as all claimed at once.
    /// </summary>
    IEnumerator CheckGetAllReward(float delaySec)
    {
        int gotRewardCount = 0;
        for (int i = 0; i < rewardInfoList.Count; ++i)
        {
            if (rewardInfoList[i].CurrentRewardState == ConnectingRewardInfo.RewardState.AleadyGet)
            {
                gotRewardCount++;
            }
        }

        if (gotRewardCount == rewardInfoList.Count)
        {
            lbNextRewardTime.text = Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.AllGet");
        }
        else
        {
            yield return new WaitForSeconds(delaySec);
            StartCoroutine(CheckGetAllReward(delaySec));
        }
    }

    /// <summary>
    /// A new list index rebuilds the rows before updateRewardState applies the account's claimed
    /// bits. A reset flag of 1 rebuilds again after that, and init returns every filled row to
    /// TimeNotYet.
    /// </summary>
    public void ResetTime(TimeEventInfo timeInfo)
    {
        if (timeRewardIdx != timeInfo.timeRewardListIdx)
        {
            timeRewardIdx = timeInfo.timeRewardListIdx;
            refreshRewardList();
        }
        timeReward = timeInfo.timeReward;

        updateRewardState();

        if (timeInfo.reset == 1)
        {
            refreshRewardList();
        }

		SingletonMonoBehaviour<UILobbyManager>.Instance.UpdateTimeRewardIconNewMark(false);
    }

    /// <summary>
    /// Fills as many rows as the smaller of the data count and the row count; for example, 5 data
    /// entries and 4 rows fill 4 rows. Extra rows are not hidden. With zero data entries,
    /// refreshCount is 0 and the lastRewardTime lookup at index -1 throws.
    /// </summary>
    private void refreshRewardList()
    {
        List<ConnectingTimeReward.RewardData> rewardData = SingletonMonoBehaviour<StaticDataManager>.Instance.connectingTimeReward.getRewardDataList(timeRewardIdx);

        int refreshCount = rewardData.Count < rewardInfoList.Count ? rewardData.Count : rewardInfoList.Count;

        for (int i = 0; i < refreshCount; i++)
        {
            rewardInfoList[i].init(rewardData[i]);
            rewardInfoList[i].gameObject.SetActive(true);
        }

        lastRewardTime = rewardInfoList[refreshCount - 1].RewardTime;
    }

    /// <summary>
    /// Bit i of AccountManager.timeReward marks row i as claimed; for example, a mask of 5 (binary
    /// 101) forces rows 0 and 2 to AleadyGet. A clear bit never reverts a row.
    /// </summary>
    private void updateRewardState()
    {
        for (int i = 0; i < rewardInfoList.Count; ++i)
        {
            if ((SingletonMonoBehaviour<AccountManager>.Instance.timeReward & (1 << i)) != 0)
            {
                rewardInfoList[i].gotReward(true);
            }
        }
    }

    /// <summary>
    /// Deactivating the object fires OnDisable, which unhooks the reset handler and leaves the
    /// back-key stack. The lobby button's new-icon mark is then cleared, but only if the lobby
    /// manager is initialised.
    /// </summary>
    public void OnClose()
    {
        gameObject.SetActive(false);
        if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
        {
            SingletonMonoBehaviour<UILobbyManager>.Instance.OnActiveNewIcon(UILobbyManager.ButtonType.Button_ConnectingReward, false);
        }
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    public void BackKeyResponse()
    {
        OnClose();
    }
}
