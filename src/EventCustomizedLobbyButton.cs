/*
 * Lobby button for the current customized event. Start sets its localized name and shows the icon
 * for the active period. It also shows the new badge when the account has not yet opened this
 * event type, and writes the time left until the period ends. OnClick records the type as seen and
 * opens the event popup through LimitedPackageManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class EventCustomizedLobbyButton : MonoBehaviour {

    public UILabel timeLeft;
    public UILabel name;
    public GameObject newIcon;

    public List<GameObject> iconList;
    
    // Use this for initialization
    void Start () {
        var serverTime = TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
		DateTime end;

        string type = PopupEventCustomized.GetCustomizedProductType().ToString();

        StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

        // The shared buffer is cleared before use; the key is
        // UI.EventCustomized.<type>.ButtonLabel.
        sb.Length = 0;
        sb.Append("UI.EventCustomized.");
        sb.Append(type);
        sb.Append(".ButtonLabel");

        name.text = Locale.Locale.Localize(sb.ToString());

        foreach (GameObject item in iconList)
        {
            item.SetActive(false);
        }

        int currentIndex = PopupEventCustomized.nowPeriod;
        // Length counts every element of the two-dimensional period table, so with two columns
        // Length / 2 - 1 is the last row. The last period ends at midnight after the month's final
        // day, and others at midnight after their end day; an end day of 10 gives day 11 at 00:00.
        if (currentIndex == PopupEventCustomized.period.Length / 2 - 1)
        {
            var now = new DateTime(serverTime.Year, serverTime.Month, DateTime.DaysInMonth(serverTime.Year, serverTime.Month));
            end = now.AddDays(1);
        }
        else
        {
            end = new DateTime(serverTime.Year, serverTime.Month, PopupEventCustomized.period[currentIndex, 1] + 1);
        }

        // Icons repeat every four periods.
        iconList[currentIndex % 4].SetActive(true);

        // The badge shows while the stored value differs from the current type, so a new event
        // type shows it again.
        if (SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount("EventCustomizedState") != type)
        {
            newIcon.SetActive(true);
        }

        TimeSpan ts = end - serverTime;
        // Days, then hours padded to two digits; 2 days 5 hours gives 2 and 05.
        timeLeft.text = string.Format(Locale.Locale.Localize ("UI.EventCustomized.TimeLeft"), ts.Days, ts.Hours.ToString ("00"));
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void OnClick()
    {
        // Hides the badge and stores the type, which Start compares against next time.
        newIcon.SetActive(false);
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount("EventCustomizedState", PopupEventCustomized.GetCustomizedProductType().ToString());
        
        SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopupSingle(LimitedPackageManager.LimitedPackageType.EventCustomized);
    }
}
