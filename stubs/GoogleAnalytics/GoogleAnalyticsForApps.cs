// Stand-in for the Google Analytics for Unity plug-in: GoogleAnalyticsForApps. No analytics service here: each hit is kept in Hits and logged through Debug.Log, nothing is sent.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GoogleAnalyticsForApps
{
    private const int MaxHits = 100;

    private readonly string profileId;
    private readonly string appName;
    private readonly string appVersion;
    private readonly SortedDictionary<string, string> customDimensions = new SortedDictionary<string, string>();

    public readonly List<string> Hits = new List<string>();

    public GoogleAnalyticsForApps(string profileId, string appName, string appVersion, MonoBehaviour owner)
    {
        this.profileId = profileId;
        this.appName = appName;
        this.appVersion = appVersion;
    }

    public void SetCustomDimension(Enum dimension, string value)
    {
        customDimensions[dimension.ToString()] = value;
    }

    public void TrackPageView(string page)
    {
        AddHit("pageview", page, null);
    }

    public void TrackEventWithPageview(string page, string category, string action, string label = null, int? value = null)
    {
        TrackPageView(page);
        StringBuilder ev = new StringBuilder();
        ev.Append(" category=").Append(category).Append(" action=").Append(action);
        if (label != null)
            ev.Append(" label=").Append(label);
        if (value.HasValue)
            ev.Append(" value=").Append(value.Value);
        AddHit("event", page, ev.ToString());
    }

    private void AddHit(string type, string page, string eventPart)
    {
        StringBuilder hit = new StringBuilder();
        hit.Append(type).Append(' ').Append(profileId).Append(' ').Append(appName).Append('/').Append(appVersion);
        hit.Append(" page=").Append(page);
        if (eventPart != null)
            hit.Append(eventPart);
        foreach (KeyValuePair<string, string> dimension in customDimensions)
            hit.Append(' ').Append(dimension.Key).Append('=').Append(dimension.Value);

        string text = hit.ToString();
        if (Hits.Count == MaxHits)
            Hits.RemoveAt(0);
        Hits.Add(text);
        Debug.Log("[GoogleAnalytics] " + text);
    }
}
