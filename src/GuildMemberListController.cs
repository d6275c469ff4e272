/*
 * Drives a scrolling list of guild members. Assigning the data list rebuilds the scroll view
 * through UIScrollViewExternal, which calls back to fill each button with its member and index,
 * and the object hides itself when the list is empty. Selection comes back in by row index and
 * clears the highlight on every other visible row, and attendance toggles are pushed to all rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildMemberListController : MonoBehaviour
{
    public GameObject GuildMemberButton = null;
    [HideInInspector]
    public int SelectedIndex = -1;

    private List<GuildMember> guildMemberListData;
    private GuildMember selectedGuildMember;

    void Awake ()
    {
        // Assigning null here only empties the scroll view's rows. It leaves the stored list
        // untouched.
        GuildMemberListData = null;
    }

    public List<GuildMember> GuildMemberListData
    {
        get { return guildMemberListData; }
        set
        {
            // Null empties the scroll view but keeps the previous list and selected member, so the
            // getter still returns the old data.
            if(value == null)
                gameObject.GetComponent<UIScrollViewExternal>().RemoveAll();
            else
            {
                guildMemberListData = value;
                OnSetListData();
            }
        }
    }

    public GuildMember SelectedGuildMember
    {
        get { return selectedGuildMember; }
        set { selectedGuildMember = value; }
    }

    public void OnSetListData()
    {
        // New data resets the index to -1, but SelectedGuildMember keeps its old value.
        SelectedIndex = -1;

        if(GuildMemberListData != null && GuildMemberListData.Count > 0)
        {
            GuildMemberListScrollView();
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnSelectGuildMemberListContents(int _index)
    {
        // Only rows that currently exist as children are visited. By default,
        // GetComponentsInChildren skips inactive ones.
        GuildMemberListContents[] infos = gameObject.GetComponentsInChildren<GuildMemberListContents>();

        foreach(GuildMemberListContents info in infos)
        {
            if(info.Index == _index)
            {
                SelectedIndex = _index;
                if(GuildMemberListData != null)
                {
                    selectedGuildMember = GuildMemberListData[_index];
                }
            }
            else
                info.IsSelected = false;
        }
    }

    private void GuildMemberListScrollView()
    {
        UIScrollViewExternal scrollView = gameObject.GetComponent<UIScrollViewExternal>();

        if(scrollView != null)
        {
            scrollView.Init(GuildMemberListData.Count,
                            (item, index) => {
                                // This guard stops the callback from reading past the list if the
                                // view asks for an index of Count or higher.
                                if(GuildMemberListData.Count > index)
                                {
                                    item.Target.GetComponent<GuildMemberListContents>().Index = index;
                                    item.Target.GetComponent<GuildMemberListContents>().OnSetData(GuildMemberListData[index]);
                                }
                            },
                            GuildMemberButton);
            scrollView.ResetPosition();
        }
    }

    public void OnChageAttendCheck(bool _isAttend)
    {
        GuildMemberListContents[] infos = gameObject.GetComponentsInChildren<GuildMemberListContents>();

        foreach(GuildMemberListContents info in infos)
        {
            info.OnChangeAttendCheck(_isAttend);
        }
    }
}
