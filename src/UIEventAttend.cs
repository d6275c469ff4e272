/*
 * Runs the monthly attendance popup. The static UI_OnShowEventAttend either refills an existing
 * window named UIEventAttend or loads one from Resources, then names it and parents it.
 * OnSetEventAttend lays out one reward cell per entry in a seven-column grid, and shows the
 * attended day with the days left until the next reset. While enabled, the window is registered
 * with the back-key stack. Hiding it clears the cells' descriptions, opens the return-account
 * reward popup and destroys the window.
 */
using KritikaMobile;
using System;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

public class UIEventAttend : MonoBehaviour, IBackKeyResponse
{
    public GameObject helpPopup;
    public GameObject AttendList;
    public GameObject AttendListParent;
    public UILabel labelAttendCount;

    private List<EventAttendRewardList> attendRewardList = new List<EventAttendRewardList>();
    /// <summary>
    /// Grid layout in local units: seven cells per row, with rows running downward from the
    /// top-left cell.
    /// </summary>
    private int columnCount = 7;
    private float startX = -358f;
    private float startY = 209f;
    private float widthX = 120f;
    private float heightY = -105.5f;

    public void Hide()
    {
        foreach (EventAttendRewardList list in this.attendRewardList)
        {
            list.OnClearDesc();
        }
        // Deactivating first runs OnDisable, which takes the window off the back-key stack before
        // it is destroyed.
        base.gameObject.SetActive(false);

        PopupReturnAccountReward.Show();
        UnityEngine.Object.Destroy(gameObject);
    }
    public void Show()
    {
        base.gameObject.SetActive(true);
    }

    public static void UI_OnShowEventAttend(string parent, int day, bool isAttend, List<LoginReward> loginRewardList)
    {
        if (GameObject.Find("UIEventAttend") != null)
        {
            GameObject.Find("UIEventAttend").GetComponent<UIEventAttend>().OnSetEventAttend(day, isAttend, loginRewardList);
        }
        else
        {
            // The prefab is loaded by path on each call that finds no existing window.
            GameObject attendWindow = UnityEngine.Object.Instantiate(Resources.Load("UI/UIEventAttend")) as GameObject;
            if (!string.IsNullOrEmpty(parent))
            {
                GameObject parentObject = GameObject.Find(parent);
                if (parentObject != null)
                {
                    // The name must be set before calling OnSetEventAttend, which returns early if
                    // no object named UIEventAttend can be found.
                    attendWindow.name = "UIEventAttend";
                    attendWindow.transform.parent = parentObject.transform;
                    attendWindow.transform.localScale = Vector3.one;
                    attendWindow.GetComponent<UIEventAttend>().OnSetEventAttend(day, isAttend, loginRewardList);
                }
            }
            attendWindow.transform.localScale = Vector3.one;
            attendWindow.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }

    public void OnSetEventAttend(int _day, bool _isAttend, List<LoginReward> _loginRewardList)
    {
        this.OnHideHelpPopup();
        // Cells from an earlier fill are deactivated before the list is replaced below.
        this.OnResetAttendRewardList();

        if (GameObject.Find("UIEventAttend") == null)
        {
            return;
        }

        this.attendRewardList = new List<EventAttendRewardList>();

        int _index = 0;
        int _count = _loginRewardList.Count;
        while (_index < _count)
        {
            // The list was just emptied, so each index gets a newly instantiated cell.
            GameObject rewardCell = (this.attendRewardList.Count <= _index) ? UnityEngine.Object.Instantiate<GameObject>(this.AttendList) : this.attendRewardList[_index].gameObject;
            // Each cell reads its index back from this name, so the format must stay
            // "AttendRewardList_<index>".
            rewardCell.name = "AttendRewardList_" + _index.ToString();
            rewardCell.transform.parent = this.AttendListParent.transform;
            rewardCell.transform.localScale = Vector3.one;
            rewardCell.transform.localPosition = this.GeticonAttendPosition(_index);
            rewardCell.GetComponent<EventAttendRewardList>().OnSetData(_loginRewardList[_index].RewardItem.Id, _loginRewardList[_index].RewardItem.Count, _loginRewardList[_index].RewardItem.EnhanceLevel, _day, _loginRewardList[_index].VipLevel);
            this.attendRewardList.Add(rewardCell.GetComponent<EventAttendRewardList>());
            _index++;
        }

        var now = TimeUtil.Now();
        // The reset is 06:00 on the 2nd. Before 06:00 on the 2nd the target is still this month;
        // after that, December moves to January of the next year.
        var year = (now.Month == 12 && !(now.Day == 1 || (now.Day == 2 && now.Hour < 6))) ? now.Year + 1 : now.Year;
        var month = (now.Day == 1 || (now.Day == 2 && now.Hour < 6)) ? now.Month 
                  : (now.Month == 12) ? 1
                  : (now.Month + 1);
        // On 15 December at 10:00 the target is 2 January of the next year at 06:00; on 2 March at
        // 05:00 it is 2 March at 06:00, one hour away.
        var nextMonth1stDate = new DateTime(year, month, 2);
        nextMonth1stDate = nextMonth1stDate.AddHours(6.0f);        

        var diff = nextMonth1stDate.Subtract(now);


        // diff.Days counts whole days only, so the one-hour case shows 0. The day number is
        // wrapped in NGUI colour tags.
        this.labelAttendCount.text = string.Format(Locale.Locale.Localize("UI.Event.AttendCountInfo"), "[0dffb2]" + _day.ToString() + "[-]", diff.Days);
    }
    private Vector3 GeticonAttendPosition(int i)
    {
        // Index 9 lands in column 2, row 1: x = 2 * 120 - 358 = -118 and y = 1 * -105.5 + 209 =
        // 103.5.
        float x = Mathf.FloorToInt((float)(i % this.columnCount)) * this.widthX + this.startX;
        float y = Mathf.FloorToInt((float)(i / this.columnCount)) * this.heightY + this.startY;
        return new Vector3(x, y, 1f);
    }

    /// <summary>
    /// Waits _delay seconds and then runs the same Hide as the public overload.
    /// </summary>
    private IEnumerator Hide(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        this.Hide();
    }

    private void OnResetAttendRewardList()
    {
        using (List<EventAttendRewardList>.Enumerator enumerator = this.attendRewardList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                EventAttendRewardList current = enumerator.Current;
                current.gameObject.SetActive(false);
            }
        }
    }

    public void OnShowHelpPopup()
    {
        if (!this.helpPopup.activeSelf)
        {
            this.helpPopup.SetActive(true);
        }
    }

    public void OnHideHelpPopup()
    {
        if (this.helpPopup.activeSelf)
        {
            this.helpPopup.SetActive(false);
        }
    }

    void OnEnable()
    {
        this.PushStack();
    }

    void OnDisable()
    {
        this.RemoveStack();
    }

    public void PushStack()
    {
        StartCoroutine(this.registerLate());
    }

    IEnumerator registerLate()
    {
        yield return new WaitForSeconds(0.1f);

        // The window joins the back-key stack 0.1 s after it is enabled, and BackKeyResponse then
        // hides it.
        BackKeyManager.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Removal is skipped when BackKeyManager is not initialised.
        if (BackKeyManager.IsInit)
        {
            BackKeyManager.Instance.RemovePopup(this);
        }
    }

    public void BackKeyResponse()
    {
        this.Hide();
    }
}
