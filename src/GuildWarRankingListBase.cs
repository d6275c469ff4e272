/*
 * Shared base for paged guild war ranking lists. Subclasses load data in SetList, take the server
 * reply in OnSetList, and draw the current page into the grid in setContentList. This base keeps
 * the 1-based currentPage and maxPage, sets the increased/decreased direction flags when paging,
 * and sorts the grid rows by rank.
 */
using System;
using System.Collections.Generic;
using Locale;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;

public abstract class GuildWarRankingListBase : MonoBehaviour
{
    public GameObject rankButtonPrefab;
    public UIGrid grid;
    protected int currentPage = 1;
    protected int maxPage = 1;
    /// <summary>
    /// Starts as forward so the first load is treated like paging right.
    /// </summary>
    protected bool increased = true;
    protected bool decreased;
    public UILabel rankLabel;
    public UILabel contentLabel;
    public UILabel nameLabel;
    public UILabel myRankTitleLabel;
    public UILabel myRankLabel;
    public UILabel myContentLabel;
    public UILabel myNameLabel;
    public UILabel pageLabel;

    public abstract void SetList();
    public abstract void OnSetList(string response);
    protected abstract void setContentList();
    protected abstract void setMyList();

    void OnEnable()
    {
        // Set again on every enable so the grid always orders rows through guildWarRankSort.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = guildWarRankSort;
    }

    protected bool onSetListError(GeneralErrorModel error)
    {
        return false;
    }

    private int guildWarRankSort(Transform x, Transform y)
    {
        // Rows are ordered ascending by the number in their rank label. That text must be numeric,
        // because Int32.Parse throws on anything else.
        int compX = Int32.Parse(x.GetComponent<GuildWarButtonContents>().rankLabel.text);
        int compY = Int32.Parse(y.GetComponent<GuildWarButtonContents>().rankLabel.text);

        if (compX > compY)
        {
            return 1;
        }
        else if (compX < compY)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    public void OnLeftButtonClicked()
    {
        // Paging stops at page 1 on the left and at maxPage on the right. A click at either end
        // changes nothing.
        if (currentPage > 1)
        {
            currentPage--;
            decreased = true;
            increased = false;
            setContentList();
        }
    }

    public void OnRightButtonClicked()
    {
        if (currentPage < maxPage)
        {
            currentPage++;
            decreased = false;
            increased = true;
            setContentList();
        }
    }

    public void RemoveAllGrid()
    {
        // The child list is a snapshot taken before removal, so removing rows does not disturb the
        // loop. DestroyImmediate removes the old rows before the caller refills the grid in the
        // same call.
        List<Transform> childList = grid.GetChildList();
        for (int i = 0; i < childList.Count; i++)
        {
            grid.RemoveChild(childList[i]);
            DestroyImmediate(childList[i].gameObject);
        }
    }
}
