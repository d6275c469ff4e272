/*
 * Shows the update-event attendance popup and then hands off to the regular monthly attendance
 * popup. Show displays itself when isShow allows and fills the grids once through setData.
 * Otherwise it goes straight to showAttendancePopup, and in the character select scene only if
 * isAttend is set. Hide also calls showAttendancePopup, so closing this popup opens the monthly
 * one. showAttendancePopup sends analytics events and then clears isAttend.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class PopupUpdateAttendReward : PopupWindow
{
    [SerializeField] private GameObject helpPanel;
    [SerializeField] private GameObject rewardPrefab;
    /// <summary>
    /// Set at the end of setData so a second Show does not add every reward item again.
    /// </summary>
    private bool isInit;

    [SerializeField] private List<UIGrid> weekRewardList = new List<UIGrid>();
    [SerializeField] private List<ReturnAccountRewardContents> rewardList = new List<ReturnAccountRewardContents>();

    public override void Show()
    {
        if (isShow())
        {
            base.Show();
            if (!isInit)
            {
                setData();
            }
        }
        else
        {
            if (SingletonMonoBehaviour<UICharacterManager>.IsInit)
            {
                if (SingletonMonoBehaviour<AccountManager>.Instance.isAttend)
                {
                    showAttendancePopup();
                }
            }
            else
            {
                showAttendancePopup();
            }
        }
    }

    public override void Hide()
    {
        base.Hide();
        showAttendancePopup();
    }

    public void ShowHelp()
    {
        helpPanel.SetActive(true);
    }

    /// <summary>
    /// A count of 8 or more never shows the popup. Below that, it shows only with isAttend in the
    /// character select scene and always elsewhere.
    /// </summary>
    private bool isShow()
    {
        // 傲 0(檬扁羔), 盲皋益 甘扼弊牢(眉农扒 阜扁)
        // 傲 1~7(捞亥飘扁埃), 盲皋益 海咙狼 巩力 某腐磐急琶(UICharacterManager);
        if (SingletonMonoBehaviour<AccountManager>.Instance.EventAttendCount < 8)
        {
            if (SingletonMonoBehaviour<UICharacterManager>.IsInit)
            {
                // 海咙错肺靛 郴俊急 巩力 眉农 阜扁
                if (SingletonMonoBehaviour<AccountManager>.Instance.isAttend)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads days 0–6 of updateAttendReward, so that table needs at least seven entries and
    /// weekRewardList at least seven grids.
    /// </summary>
    private void setData()
    {
        // 狼俊 公炼扒 秦扼郴 及
        for (var i = 0; i < 7; i++)
        {
            // 秦寸 event绰 焊惑疙 荐父怒 馆汗
            foreach (var reward in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.updateAttendReward.LoginRewardDataList[i].LoginRewardList)
            {
                var go = Instantiate(rewardPrefab);
                var itemSlot = go.GetComponent<ItemSlot>();
                var slotData = new global::Lobby.Inventory.SlotData(reward.RewardItem.Id);
                slotData.StackCount = reward.RewardItem.Count;
                slotData.enhanceLevel = reward.RewardItem.EnhanceLevel;
                itemSlot.SetItemSlotInfo(slotData);
                itemSlot.SetCount(reward.RewardItem.Count);

                weekRewardList[i].AddChild(go.transform);
                go.transform.localScale = Vector3.one*0.9f;
            }
            weekRewardList[i].Reposition();
        }

        // 免仿等 累诀 眉农
        for (var i = 0; i < SingletonMonoBehaviour<AccountManager>.Instance.EventAttendCount; i++)
        {
            // The rewardList.Count bound keeps a count above the number of day cells from indexing
            // past the list; a count of 3 marks cells 0–2 and animates cell 2.
            if (i <= SingletonMonoBehaviour<AccountManager>.Instance.EventAttendCount - 1 && i < rewardList.Count)
            {
                rewardList[i].received.gameObject.SetActive(true);

                if (i == SingletonMonoBehaviour<AccountManager>.Instance.EventAttendCount - 1)
                {
                    rewardList[i].selected.gameObject.SetActive(true);
                    StartCoroutine(rewardList[i].ShowIconReceived(1.2f));
                }
            }
        }

        isInit = true;
    }

    private void showAttendancePopup()
    {
        //event 免仿扼固 赣废荐
        var attendKey = System.DateTime.UtcNow.AddMilliseconds(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset).Month.ToString();
        // Falls back to DEFAULT_REWARD_MONTH when no reward table is keyed by the current month.
        attendKey = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.loginRewardData.ContainKey(attendKey) ? attendKey : StaticData.Constants.DEFAULT_REWARD_MONTH;
        UIEventAttend.UI_OnShowEventAttend("Root Panel", SingletonMonoBehaviour<AccountManager>.Instance.attendCount, SingletonMonoBehaviour<AccountManager>.Instance.isAttend, SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.loginRewardData[attendKey].LoginRewardList);

        //爱府炼 眉农
        if (SingletonMonoBehaviour<AccountManager>.Instance.isAttend)
        {
            // Analytics are sent only while isAttend is set; the label pads the count to two
            // digits, so 3 becomes "ATTEND-03".
            SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview(
                "/Lobby",
                "Attend_Normal",
                "Attend",
                "ATTEND-" + SingletonMonoBehaviour<AccountManager>.Instance.attendCount.ToString("D2"),
                1);

            //支刨募 朝锭付过
            if (SingletonMonoBehaviour<AccountManager>.Instance.EventAttendCount > 0 && SingletonMonoBehaviour<AccountManager>.Instance.EventAttendCount < 8)
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview(
                    "/Lobby",
                    "Attend_Event",
                    "Attend",
                    "ATTEND-" + SingletonMonoBehaviour<AccountManager>.Instance.EventAttendCount.ToString("D2"),
                    1);
            }

            //犁蜡流 矫累矫 绊沥 焊惑啊 惑困矫
            if (SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount > 0 && SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount < 8)
            {
                SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview(
                    "/Lobby",
                    "Attend_ReturnPlayer",
                    "Attend",
                    "ATTEND-" + SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount.ToString("D2"),
                    1);
            }
        }

        // Cleared after use, so a later call sends no analytics and passes false to the monthly
        // popup.
        SingletonMonoBehaviour<AccountManager>.Instance.isAttend = false;
    }
}
