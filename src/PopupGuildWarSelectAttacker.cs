/*
 * Lets a guild member with the right grade choose the guild war attackers and save that list to
 * the server. OnEnable requests the current list, and its response fills attackerList with
 * character ids and calls Set. Set builds the member scroll view, updates the count title, starts
 * the 30-minute save cooldown countdown and starts the daily save-window check. Each row gets this
 * popup as its handler and the same attackerList instance, and OnClick only re-reads the count. A
 * successful save stores the save time locally, rebuilds the view from the response and hides the
 * popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using UnityEngine;
using LitJson;
using Lobby;

public class PopupGuildWarSelectAttacker : PopupWindow, GuildWarSelectAttackerEventHandler
{
    public UILabel labelListTitle;
    public UILabel labelSaveButton;
    public UILabel labelSaveHelp;
    public UIButton buttonSave;

    public GameObject objectAttackerContent;
    public UIScrollViewExternal attackerListControl;

    PopupCharDetailInfo popupCharDetailInfo;
    /// <summary>
    /// Holds the character ids of the chosen attackers. It stays null until the first list
    /// response, and the count title and the save check both handle that null.
    /// </summary>
    private List<string> attackerList;
    /// <summary>
    /// Holds the earliest time the next save is allowed, which is the stored last save time plus 30
    /// minutes, compared against UTC now. It keeps the default DateTime until SetSaveButtonTimer
    /// runs, so until then the cooldown check in OnClickSave passes.
    /// </summary>
    private DateTime lastSaveDate;

    private void OnEnable()
    {
        // With no guild controller or no guild, no request is sent, so attackerList stays null and
        // Set is not called from here.
        if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController != null
            && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild != null)
            SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GuildWar/Lobby/AttackerList", MessageData.Data("GuildId", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildId), OnGuildWarAttackerList, OnGuildWarError);
    }

    private void OnGuildWarAttackerList(string response)
    {
        GuildWarAttackerListModel model = JsonMapper.ToObject<GuildWarAttackerListModel>(response);

        attackerList = new List<string>();

        foreach (var x in model.memberList)
        {
            attackerList.Add(x.characterId);
        }

        Set();
    }

    private bool OnGuildWarError(GeneralErrorModel errorModel)
    {
        // The four known codes each show a one-button localized message, and any other code shows
        // nothing here. In every case the popup then hides and false is returned.
        switch (errorModel.ErrorCode)
        {
            case 30273:
                Popup.ShowPopup(
                    Popup.PopupSetType.OneButton,
                    "Root Panel",
                    500,
                    300,
                    Locale.Locale.Localize("UI.GuildWar.Error.GuildWarInvalidTimeRequest"),
                    (int)Popup.PopupButtonType.OK
                );
                break;
            case 30279:
                Popup.ShowPopup(
                    Popup.PopupSetType.OneButton,
                    "Root Panel",
                    500,
                    300,
                    Locale.Locale.Localize("UI.GuildWar.Error.GuildWarInvalidGuildMember"),
                    (int)Popup.PopupButtonType.OK
                );
                break;
            case 30276:
                Popup.ShowPopup(
                    Popup.PopupSetType.OneButton,
                    "Root Panel",
                    500,
                    300,
                    Locale.Locale.Localize("UI.GuildWar.Error.GuildWarInvalidAttackMemberList"),
                    (int)Popup.PopupButtonType.OK
                );
                break;
            case 30280:
                Popup.ShowPopup(
                    Popup.PopupSetType.OneButton,
                    "Root Panel",
                    500,
                    300,
                    Locale.Locale.Localize("UI.GuildWar.Error.GuildWarNotEnoughAttackMemberList"),
                    (int)Popup.PopupButtonType.OK
                );
                break;
        }

        Hide();
        return false;
    }

    /// <summary>
    /// The scroll view is built before the count title, and both read attackerList as it was set by
    /// the last list response.
    /// </summary>
    public void Set()
    {
        SetScrollView();
        SetSelectedAttackerCount();
        SetSaveButtonTimer();

        CheckSavePossibleTime();
    }

    private void CheckSavePossibleTime()
    {
        // Unity cannot start a coroutine on an inactive GameObject, and this method can be reached
        // again from the NextSaveCheck timer, so it stops early when the object is inactive.
        if (!gameObject.activeSelf)
            return;
        
        DateTime now = TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
        // next is the coming midnight and limitTime is 11:30 today, both on the server clock
        // adjusted by the account's timezone offset.
        DateTime next = now.Date.AddDays(1);
        DateTime limitTime = new DateTime(now.Year, now.Month, now.Day, 11, 30, 0);

        // Only grade 2, or grade 1 with authority 0, may save. Anyone else gets a hidden button,
        // an empty help text and no timer.
        bool authority = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 2
         || (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 1
         && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.authority == 0);

        buttonSave.gameObject.SetActive(authority);

        labelSaveHelp.text = string.Empty;

        if (authority)
        {
            // After 11:30, saving is off until midnight. At 20:00 the span is 4h, so the recheck
            // waits 4*3600+1 = 14401 seconds and runs just after midnight, where now is before
            // limitTime again. The Days part is dropped, but both spans here are under a day.
            if (now > limitTime)
            {
                labelSaveHelp.text = Locale.Locale.Localize("UI.GuildWar.SelectAttacker.SaveDisableInfo");
                buttonSave.isEnabled = false;

                TimeSpan waitForNextSave = next - now;

                StartCoroutine(NextSaveCheck(waitForNextSave.Hours * 3600 + waitForNextSave.Minutes * 60 + waitForNextSave.Seconds + 1));
            }
            else
            {
                // Before 11:30, saving is on until the cutoff. At 09:15:20 the span is 2h14m40s,
                // so the recheck waits 8081 seconds. The extra second makes the recheck land just
                // past the boundary.
                labelSaveHelp.text = Locale.Locale.Localize("UI.GuildWar.SelectAttacker.SaveInfo");
                buttonSave.isEnabled = true;

                TimeSpan waitForNextSave = limitTime - now;

                StartCoroutine(NextSaveCheck(waitForNextSave.Hours * 3600 + waitForNextSave.Minutes * 60 + waitForNextSave.Seconds + 1));
            }
        }
    }

    /// <summary>
    /// Each pass waits once and calls CheckSavePossibleTime, which schedules the next pass, so the
    /// check keeps flipping the button at 11:30 and at midnight while the popup stays active.
    /// </summary>
    IEnumerator NextSaveCheck(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        CheckSavePossibleTime();
    }

    private void SetSaveButtonTimer()
    {
        // The saved time comes from local PlayerPrefs, so the cooldown is per device. Adding 30
        // minutes turns it into the time the cooldown ends.
        lastSaveDate = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Get<DateTime>("GuildWarSelectAttackerSaveTime");
        lastSaveDate = lastSaveDate.AddMinutes(30);

        DateTime now = DateTime.UtcNow;

        if (now > lastSaveDate)
        {
            labelSaveButton.text = Locale.Locale.Localize("UI.GuildWar.SelectAttacker.ButtonSave");
        }
        else
        {
            // Only Minutes and Seconds are shown because the remaining span is at most 30 minutes.
            // Saved at 10:00 UTC and opened at 10:12:05, it shows 17 and "55".
            TimeSpan remain = lastSaveDate.Subtract(now);
            labelSaveButton.text = string.Format(Locale.Locale.Localize("UI.GuildWar.SelectAttacker.ButtonSaveTimeLeft"), remain.Minutes.ToString(),
               remain.Seconds.ToString("d2"));
            StartCoroutine(ActivatedTimer());
        }
    }

    /// <summary>
    /// Refreshes the countdown label once a second by starting a new instance of itself after each
    /// wait. When the cooldown has passed, it puts the plain save text back and stops.
    /// </summary>
    IEnumerator ActivatedTimer()
    {
        DateTime now = TimeUtil.NowUtc();

        if (now > lastSaveDate)
        {
            labelSaveButton.text = Locale.Locale.Localize("UI.GuildWar.SelectAttacker.ButtonSave");
            yield break;
        }

        TimeSpan remain = lastSaveDate.Subtract(now);
        labelSaveButton.text = string.Format(Locale.Locale.Localize("UI.GuildWar.SelectAttacker.ButtonSaveTimeLeft"), remain.Minutes.ToString(),
               remain.Seconds.ToString("d2"));

        yield return new WaitForSeconds(1);

        StartCoroutine(ActivatedTimer());
    }

    private void SetSelectedAttackerCount()
    {
        // The first argument is the number of chosen attackers, or 0 while the list is null, and
        // the second is the fixed maximum.
        labelListTitle.text = string.Format(Locale.Locale.Localize("UI.GuildWar.SelectAttacker.ListTitle"), 
            attackerList == null? 0 : attackerList.Count,
            StaticData.Constants.GUILD_WAR_ATTACKER_MAX.ToString());
    }

    private void SetScrollView()
    {
        if (attackerListControl == null)
            return;

        List<GuildMember> attackerListData = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMemberList;
        // Sorts the guild controller's own member list in place with List.Sort, so anything else
        // reading myGuildMemberList also sees the power order.
        attackerListData.Sort(StaticFunctions.SortGuildMemberPower);

        attackerListControl.RemoveAll();
        // Each row gets its index, its member and the shared attackerList. The bounds check skips
        // any index past the member count.
        attackerListControl.Init(attackerListData.Count, (item, index) => {

            if (attackerListData.Count > index)
            {
                item.Target.GetComponent<GuildWarSelectAttackerContents>().Index = index;
                item.Target.GetComponent<GuildWarSelectAttackerContents>().OnSetData(attackerListData[index], this, attackerList);
            }
        }, objectAttackerContent);

        attackerListControl.ResetPosition();
    }

    /// <summary>
    /// The clicked member is not used here, and only the title count is refreshed from
    /// attackerList.
    /// </summary>
    public void OnClick(GuildMember content)
    {
        SetSelectedAttackerCount();
    }

    public void OnClickDetailInfo(string name)
    {
        NetworkManager.Instance.RequestAuto("Common/CharacterInfo", MessageData.Data("Name", name),
            OnRecvDetailInfo, OnDetailInfoError);
    }

    /// <summary>
    /// Detail lookup errors show nothing and leave the popup open.
    /// </summary>
    private bool OnDetailInfoError(GeneralErrorModel errorModel)
    {
        return false;
    }

    private void OnRecvDetailInfo(string data)
    {
        CharacterInfoModel m = JsonMapper.ToObject<CharacterInfoModel>(data);
        if (m == null)
        {
            return;
        }

        // The detail popup is loaded from Resources once, put under "Root Panel" when that object
        // exists, and reused on later clicks.
        if (popupCharDetailInfo == null)
        {
            var obj = Instantiate(Resources.Load("UI/PopupCharDetailInfo")) as GameObject;
            var rootPanel = GameObject.Find("Root Panel");
            if (rootPanel != null)
            {
                obj.transform.parent = rootPanel.transform;
            }
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.name = "PopupCharDetailInfo";
            popupCharDetailInfo = obj.GetComponent<PopupCharDetailInfo>();
        }

        if (popupCharDetailInfo != null)
        {
            popupCharDetailInfo.gameObject.SetActive(true);
            popupCharDetailInfo.OnSetCharacterStatusInfo(m);
        }
    }

    // 저장 버튼
    public void OnClickSave()
    {
        // The checks run in order: cooldown, then list size, then grade. Only the first two tell
        // the user why the save stopped.
        DateTime now = TimeUtil.NowUtc();

        if (now < lastSaveDate)
        {
            Popup.ShowPopup(
                    Popup.PopupSetType.OneButton,
                    "Root Panel",
                    500,
                    300,
                    Locale.Locale.Localize("UI.GuildWar.SelectAttacker.Error.TimeLeftForNextSave"),
                    (int)Popup.PopupButtonType.OK
                );
            return;
        }

        // Saving needs at least GUILD_WAR_ATTACKER_MAX attackers. With a maximum of 5, a list of 4
        // shows the NotEnoughAttacker message.
        if (attackerList == null || attackerList.Count < StaticData.Constants.GUILD_WAR_ATTACKER_MAX)
        {
            Popup.ShowPopup(
                    Popup.PopupSetType.OneButton,
                    "Root Panel",
                    500,
                    300,
                    Locale.Locale.Localize("UI.GuildWar.SelectAttacker.Error.NotEnoughAttacker"),
                    (int)Popup.PopupButtonType.OK
                );
            return;
        }

        // Grade 0 members return here without any message.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.grade == 0)
            return;

        // The whole attacker id list is sent with the guild id. Errors go through OnGuildWarError,
        // which also hides the popup.
        NetworkManager.Instance.RequestAuto("GuildWar/Lobby/UpdateAttackerList", MessageData.Data("GuildId", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildId, "AttackerList", attackerList), OnResponseSave, OnGuildWarError);
    }

    public void OnResponseSave(string data)
    {
        // The save time is stored in UTC before anything else, and SetSaveButtonTimer reads this
        // value the next time Set runs.
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set("GuildWarSelectAttackerSaveTime", TimeUtil.NowUtc());
        // The save response is parsed as an attacker list, so Set rebuilds the view and restarts
        // the timers before the popup hides.
        OnGuildWarAttackerList(data);
        
        
        Hide();
    }
}
