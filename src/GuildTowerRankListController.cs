/*
 * Holds the guild tower ranking data and shows it in a recycling scroll view on the same object.
 * Assigning GuildTowerRankListData trims it to viewMax entries, stores it and rebuilds the view.
 * The scroll view then asks for rows by index, and the callback fills each
 * GuildTowerRankListContents with its index, the current tab type and its model.
 * OnSelectGuildTowerRankListContents marks one row as selected and remembers its model.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;

public class GuildTowerRankListController : MonoBehaviour
{
    public GameObject GuildTowerRankButton;
    [HideInInspector]
    public int SelectedIndex = -1;
    GuildTowerRankListContents.TabType selectedTabType;
    List<GuildTowerBattleMemberModel> guildTowerRankListData;
    GuildTowerBattleMemberModel selectedGuilMemeberList;
    /// <summary>
    /// Most rows shown; the setter cuts longer lists down to this.
    /// </summary>
    int viewMax = 100;

    void Awake()
    {
        // Goes through the setter, so a null list only resets SelectedIndex and builds no view.
        GuildTowerRankListData = null;
    }

    public GuildTowerRankListContents.TabType SelectedTabType
    {
        get { return selectedTabType; }
        set { selectedTabType = value; }
    }

    public List<GuildTowerBattleMemberModel> GuildTowerRankListData
    {
        get { return guildTowerRankListData; }
        set
        {
            // Trims the caller's list in place: 130 entries lose the last 30, leaving indexes
            // 0-99.
            if (value != null && value.Count > viewMax)
            {
                // 최대 표현 유저 수
                value.RemoveRange(viewMax, value.Count - viewMax);
            }

            guildTowerRankListData = value;
            OnSetListData();
        }
    }

    public GuildTowerBattleMemberModel SelectedGuilMemeberList
    {
        get { return selectedGuilMemeberList; }
        set { selectedGuilMemeberList = value; }
    }

    public void OnSetListData()
    {
        SelectedIndex = -1;

        if (GuildTowerRankListData != null && GuildTowerRankListData.Count > 0)
        {
            GuildListScrollView();
        }
    }

    public void OnSelectGuildTowerRankListContents(int _index)
    {
        // Only rows that currently exist as children are visited and marked.
        GuildTowerRankListContents[] contents = gameObject.GetComponentsInChildren<GuildTowerRankListContents>();
        foreach (GuildTowerRankListContents content in contents)
        {
            if (content.Index == _index)
            {
                SelectedIndex = _index;
                if (GuildTowerRankListData != null)
                {
                    content.IsSelected = true;
                    selectedGuilMemeberList = GuildTowerRankListData[_index];
                }
            }
            else
            {
                content.IsSelected = false;
            }
        }
    }

    void GuildListScrollView()
    {
        var scrollView = gameObject.GetComponent<UIScrollViewExternal>();
        if (scrollView != null)
        {
            scrollView.RemoveAll();
            // Rows are filled on demand; the count check skips indexes past the data.
            scrollView.Init(GuildTowerRankListData.Count, delegate(UIListItem item, int index)
            {
                if (GuildTowerRankListData.Count > index)
                {
                    item.Target.GetComponent<GuildTowerRankListContents>().Index = index;
                    // The tab type is set before OnSetData, which reads it to pick maxDamage or
                    // damage.
                    item.Target.GetComponent<GuildTowerRankListContents>().SelectedTabType = selectedTabType;
                    item.Target.GetComponent<GuildTowerRankListContents>().OnSetData(GuildTowerRankListData[index]);
                }
            }, GuildTowerRankButton);

            scrollView.ResetPosition();
        }
    }
}
