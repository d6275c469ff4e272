/*
 * Shows a seven-day reward popup for returning players. The static Show checks isShow, then either
 * refreshes an existing object named POPUP_RETURN_ACCOUNT_REWARD or loads the prefab, names it and
 * parents it under the root panel. setData fills one grid per day from returnLoginReward and marks
 * the days attended using returnAttendCount. Hide destroys the object, so the next Show builds a
 * new one.
 */
#region

using System.Collections.Generic;
using StaticData;
using UnityEngine;

#endregion

public class PopupReturnAccountReward : PopupWindow
{
    private const string POPUP_RETURN_ACCOUNT_REWARD = "PopupReturnAccountReward";
    public GameObject rewardPrefab;
    public GameObject helpPopup;
    public UILabel attendLabel;
    public List<UIGrid> weekRewardList = new List<UIGrid>();
    public List<ReturnAccountRewardContents> rewardList = new List<ReturnAccountRewardContents>();

    // static function
    public static void Show()
    {
        // 搬荐箭登绰 版快 饶厘炼嚎 惑镑
        if (isShow())
        {
            // Finding the popup by name lets a repeated Show refresh the open popup instead of
            // creating a second one.
            if (GameObject.Find(POPUP_RETURN_ACCOUNT_REWARD) != null)
            {
                GameObject.Find(POPUP_RETURN_ACCOUNT_REWARD).GetComponent<PopupReturnAccountReward>().setData();
                return;
            }

            var go = Instantiate(Resources.Load("UI/PopupReturnAccountReward")) as GameObject;
            var rootPanel = GameObject.Find(StaticData.Constants.ROOT_PANEL);

            // Only when the root panel is found does the instance get its name and data; otherwise
            // it keeps the prefab's clone name and empty grids.
            if (rootPanel != null)
            {
                go.name = POPUP_RETURN_ACCOUNT_REWARD;
                go.transform.parent = rootPanel.transform;
                go.GetComponent<PopupReturnAccountReward>().setData();
            }

            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    private void setData()
    {
        // Requires exactly seven day entries; any other count returns, leaving the grids empty and
        // the attend label unset.
        if (SingletonMonoBehaviour<StaticDataManager>.Instance.returnLoginReward.LoginRewardDataList.Count != 7)
        {
            return;
        }

        // 狼俊 公炼扒 秦扼郴 及
        for (var i = 0; i < 7; i++)
        {
            // 秦寸 event绰 焊惑疙 荐父怒 馆汗
            foreach (var reward in SingletonMonoBehaviour<StaticDataManager>.Instance.returnLoginReward.LoginRewardDataList[i].LoginRewardList)
            {
                var go = Instantiate(rewardPrefab);
                var itemSlot = go.GetComponent<ItemSlot>();
                // Each reward becomes an item slot carrying the item id, stack count and enhance
                // level, and it is added to that day's grid at 0.9 scale.
                var slotData = new Lobby.Inventory.SlotData(reward.RewardItem.Id);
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
        for (var i = 0; i < SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount; i++)
        {
            // Days 0 through returnAttendCount - 1 get the received mark. The last of them also
            // gets the selected mark and the delayed stamp animation, so a count of 3 marks days
            // 0–2 and animates day 2.
            if (i <= SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount - 1)
            {
                rewardList[i].received.gameObject.SetActive(true);
                if (i == SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount - 1)
                {
                    rewardList[i].selected.gameObject.SetActive(true);
                    StartCoroutine(rewardList[i].ShowIconReceived(1.2f));
                }
            }
        }

        var attend = SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount;
        var remain = 7 - attend;
        // remain is 7 minus the days attended, so 3 attended gives the arguments 3 and 4.
        attendLabel.text = string.Format(Locale.Locale.Localize("UI.Popup.Return.Reward.Attend"), attend, remain);
    }

    /// <summary>
    /// In the character select scene, the popup depends on isReturnAttend. In the lobby it shows
    /// while returnAttendCount is 1 to 7. Anywhere else it never shows.
    /// </summary>
    private static bool isShow()
    {
        if (SingletonMonoBehaviour<UICharacterManager>.IsInit)
        {
            return SingletonMonoBehaviour<AccountManager>.Instance.isReturnAttend;
        }
        if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
        {
            return SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount > 0 && SingletonMonoBehaviour<AccountManager>.Instance.returnAttendCount < 8;
        }
        return false;
    }

    public void Hide()
    {
        // Destroys rather than hides, which is why Show must instantiate again afterwards.
        Destroy(gameObject);
    }

    public void ClickHelp()
    {
        helpPopup.SetActive(true);
    }
}
