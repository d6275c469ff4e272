/*
 * Reports game events to an analytics service, tagging each one with player and equipment custom
 * dimensions and choosing the tracking profile from the current server region. The analytics
 * client is made at most once per instance, eagerly by Init or lazily by the analytics property,
 * and every tracking method goes through that property. Before each event the player dimensions
 * are set again from the player and account managers, so each event carries current values.
 */
using System.Collections.Generic;
using UnityEngine;
using StaticData;
using KritikaMobile.Network;

public class GoogleAnalytics : SingletonMonoBehaviour<GoogleAnalytics>
{
    private const string _GlobalProfileId = "UA-00000000-8";
    private const string _JPProfileId = "UA-00000000-4";
    private const string _KoreaProfileId = "UA-00000000-2";
    private const string _TWProfileId = "UA-00000000-5";
    private const string _SEAProfileId = "UA-00000000-6";
    private const string _TESTProfileId = "UA-00000000-3";
    private const string _ChinaProfileId = "UA-00000000-9";

    public bool isAppType = false;
    public string appname = "KritikaMobile";
    public string appversion = "0.0.1";
    public bool autoConnect = true;

    GoogleAnalyticsForApps m_ga;
    /// <summary>
    /// Creates the client on first access when autoConnect is true; if autoConnect is false and
    /// Connect was never called, this returns null and callers that use it directly will throw.
    /// </summary>
    public GoogleAnalyticsForApps analytics
    {
        get
        {
            if (m_ga == null && autoConnect)
                Connect();
            return m_ga;
        }
    }

    /// <summary>
    /// Keeps this object alive across scene loads and connects at once, so the profile is chosen
    /// from the network manager's server info as it stands at this moment.
    /// </summary>
    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
        Connect();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Connect()
    {
        // The client is built only once, so a region change after connecting does not switch the
        // profile.
        if (m_ga == null)
            m_ga = new GoogleAnalyticsForApps(GetProfileId(), appname, appversion, this);
    }

    public void SetPlayerCustomDimension()
    {
        SetPlayerCustomDimension(SingletonMonoBehaviour<PlayerManager>.Instance.level, SingletonMonoBehaviour<PlayerManager>.Instance.GetPower(),
                 SingletonMonoBehaviour<PlayerManager>.Instance.Player.ClassData.Id);
    }

    /// <summary>
    /// Level is padded to three digits (7 gives "007"); power is divided by 1000 with integer
    /// division and padded to four (12345 gives "0012").
    /// </summary>
    public void SetPlayerCustomDimension(int level, int power, string classId)
    {
        analytics.SetCustomDimension(CustomDimension.DIMENSION.PLAYER_LEVEL, level.ToString("D3"));
        analytics.SetCustomDimension(CustomDimension.DIMENSION.PLAYER_POWER, (power / 1000).ToString("D4"));
        analytics.SetCustomDimension(CustomDimension.DIMENSION.PLAYER_CLASS, classId);
        // The attend value is the server time's four-digit year, its two-digit month and the
        // account's attend count as two digits, joined by hyphens; an attend count of 5 ends in
        // "-05".
        var time = TimeUtil.GetServerTime();
        var sb = new System.Text.StringBuilder();
        sb.Append(time.Year.ToString("D4"));
        sb.Append("-");
        sb.Append(time.Month.ToString("D2"));
        sb.Append("-");
        sb.Append(SingletonMonoBehaviour<AccountManager>.Instance.attendCount.ToString("D2"));
        analytics.SetCustomDimension(CustomDimension.DIMENSION.PLAYER_ATTEND, sb.ToString());

    }

    public void SetEquipmentCustomDimension(string itemId)
    {
        ItemData data = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[itemId];
        // Items without equipment info leave whatever equipment dimensions were set before.
        if (data.EquipInfo == null)
            return;

        analytics.SetCustomDimension(CustomDimension.DIMENSION.EQUIP_LEVEL, data.EquipInfo.LimitLevel.ToString("D3"));
        analytics.SetCustomDimension(CustomDimension.DIMENSION.EQUIP_PART, data.EquipInfo.Part.ToString());

    }

    public void TrackItemGetInfo(string itemId, int itemCount, string page, string category)
    {
        // Gold, cash and the "NONE" id produce no event.
        if (itemId == "NONE" || itemId == StaticdataConstants.GOLD || itemId == StaticdataConstants.CASH)
            return;

        //각 Event 마다 Player에 대한 Custom Dimension을 다시 설정한다
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();

        string action = "ITEM-GET";
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetEquipmentCustomDimension(itemId);
        // The item count is sent as the event's value.
        SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview(page, category, action, itemId, itemCount);
    }

    public void TrackBuffUseInfo(List<string> buffList, string page, string category)
    {
        if (buffList != null)
        {
            foreach (var buffId in buffList)
            {
                // Only buffs the inventory still holds (count above zero) are reported, each as
                // one event with value 1.
                if (SingletonMonoBehaviour<InventoryManager>.Instance.GetBuffCount(buffId) > 0)
                {
                    SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
                    SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview(page, category, "ITEM-USE", buffId, 1);
                }
            }
        }
    }

    string GetProfileId()
    {
        string profileId;
        string region = SingletonMonoBehaviour<NetworkManager>.Instance.currentServerInfo.region;


        // The "review", "qa" and "alpha" server regions all report to the test profile, whatever
        // GetRegion returns.
        if (region.Equals("review") || region.Equals("qa") || region.Equals("alpha"))
        {
            return _TESTProfileId;
        }
        else
        {
            profileId = _GlobalProfileId;
            switch (SingletonMonoBehaviour<NetworkManager>.Instance.GetRegion())
            {
                case "kr":
                    profileId = _KoreaProfileId;
                    break;
                case "cn":
                    profileId = _TWProfileId;
                    break;
                case "cn_1":
                    profileId = _ChinaProfileId;
                    break;
                case "jp":
                    profileId = _JPProfileId;
                    break;
                case "sea":
                    profileId = _SEAProfileId;
                    break;
                case "global":
                    profileId = _GlobalProfileId;
                    break;
                // Any region string not listed falls back to the global profile.
                default:
                    profileId = _GlobalProfileId;
                    break;
            }
            return profileId;
        }
    }
}
