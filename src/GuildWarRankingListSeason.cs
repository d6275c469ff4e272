/*
 * Loads the guild season ranking from the server, either current or previous season depending on
 * IsCurrentSeason. It treats a window of up to ten client pages starting from the requested page
 * as loaded. When paging leaves that window, setContentList sends a new request instead of
 * drawing. The reply recomputes the window from the paging direction and then draws the current
 * page.
 */
using System;
using System.Collections.Generic;
using Locale;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;

public class GuildWarRankingListSeason : GuildWarRankingListBase
{
    private const int pageSizeInServer = 50;
    private const int pageSizeInClient = 5;
    /// <summary>
    /// Number of five-row client pages treated as loaded after one request.
    /// </summary>
    private const int pageCountPerRequest = 10;

    public bool IsCurrentSeason;
    public GuildWarRankingButtonContents myRanking;

    private int availableBeginIndex;
    private int availableEndIndex;

    private int requestedPage;

    private int totalRankingListCount;

    private GuildWarRankingModel myGuildRank;
    private List<GuildWarRankingModel> rankingList = new List<GuildWarRankingModel>();

    public override void SetList()
    {
        rankLabel.text = Locale.Locale.Localize("UI.GuildWar.Ranking");
        contentLabel.text = Locale.Locale.Localize("UI.GuildWar.Point");
        nameLabel.text = Locale.Locale.Localize("UI.GuildWar.GuildName");
        myRankTitleLabel.text = Locale.Locale.Localize("UI.GuildWar.MyGuildRanking");

        requestRankingList(currentPage);
    }

    public override void OnSetList(string response)
    {
        GuildWarRankingListModel model = JsonMapper.ToObject<GuildWarRankingListModel>(response);

        rankingList = model.rankingList;
        myGuildRank = model.myRanking;

        totalRankingListCount = model.rankingTotalCount;

        // Five rows per page, so 123 guilds give ((122)/5)+1 = 25 pages.
        maxPage = ((totalRankingListCount - 1) / 5) + 1;

        // When paging forward, the window runs from the requested page to nine pages later, capped
        // at maxPage. For example, a request for page 3 with 25 pages gives 3..12. When paging
        // back, it runs from nine pages earlier, floored at 0, to the requested page, so page 12
        // gives 3..12.
        if (increased)
        {
            availableBeginIndex = requestedPage;
            availableEndIndex = Math.Min(requestedPage + pageCountPerRequest - 1, maxPage);
        }
        else if (decreased)
        {
            availableBeginIndex = Math.Max(requestedPage - pageCountPerRequest + 1, 0);
            availableEndIndex = requestedPage;
        }

        setMyList();
        setContentList();
    }

    private void requestRankingList(int page)
    {
        // Zero or negative pages are ignored, and no request is sent.
        if(page <= 0)
        {
            return;
        }

        requestedPage = page;

        if (IsCurrentSeason)
        {
            NetworkManager.Instance.RequestAuto("GuildWar/CurrentRanking",
                MessageData.Data("GuildId", PlayerManager.Instance.currentCharacterInfo.guildController.myGuild.guildId, "SeasonNo", 0, "PageSizeInClient", pageSizeInClient, "PageNumInClient", requestedPage),
                OnSetList, onSetListError);
        }
        else
        {
            // The previous season is GuildWarSeason - 1. GuildWarSeason is set when the
            // contribution list's GuildWar/Info reply is handled.
            NetworkManager.Instance.RequestAuto("GuildWar/SeasonRanking",
                MessageData.Data("GuildId", PlayerManager.Instance.currentCharacterInfo.guildController.myGuild.guildId, "SeasonNo", PlayerManager.Instance.GuildWarSeason - 1, "PageSizeInClient", 5, "PageNumInClient", requestedPage),
                OnSetList, onSetListError);
        }
    }

    private bool isAvailablePage(int currentPage)
    {
        if (availableBeginIndex <= currentPage && currentPage <= availableEndIndex)
        {
            return true;
        }
        return false;
    }

    protected override void setContentList()
    {
        if (!isAvailablePage(currentPage))
        {
            // The reply calls setContentList again, and then the page lies inside the new window.
            requestRankingList(currentPage);
            return;
        }

        RemoveAllGrid();

        // The offset inside the loaded rows is taken within the ten-page window. Page 13 gives (12
        // % 10) * 5 = 10, so rows 10 to 14 are drawn, cut short at the list's end.
        int beginIndex = (currentPage-1) % pageCountPerRequest * 5;
        int endIndex = beginIndex + 5 > rankingList.Count ? rankingList.Count : beginIndex + 5;
        for (int i = beginIndex; i < endIndex; i++)
        {
            GameObject button = Instantiate(rankButtonPrefab) as GameObject;
            grid.AddChild(button.transform);
            button.transform.localScale = Vector3.one;
            button.GetComponent<GuildWarRankingButtonContents>().SetData(rankingList[i]);
        }
        grid.Reposition();

        pageLabel.text = currentPage + " / " + maxPage;
    }

    protected override void setMyList()
    {
        myRanking.SetData(myGuildRank);
    }
}
