/*
 * Keeps the ranking list currently on screen and forwards reload and paging clicks to it.
 * SetCurrentRankingType swaps the list and reloads it at once.
 */
using Locale;
using StaticData;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using UnityEngine;

public class GuildWarRankListController : MonoBehaviour
{
    public GuildWarRankingListBase CurrentRankingList;

    public void SetCurrentRankingType(GuildWarRankingListBase newRanking)
    {
        CurrentRankingList = newRanking;
        SetRankingList();
    }

    public void SetRankingList()
    {
        // CurrentRankingList must be assigned before any of these forwarders run.
        CurrentRankingList.SetList();
    }

    public void OnClickLeft()
    {
        CurrentRankingList.OnLeftButtonClicked();
    }

    public void OnClickRight()
    {
        CurrentRankingList.OnRightButtonClicked();
    }
}
