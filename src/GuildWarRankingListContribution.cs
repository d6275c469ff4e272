/*
 * Shows the member contribution ranking of the player's guild from one GuildWar/Info request and
 * pages through it locally, five rows per page. The same reply also stores the season number and
 * info on the shared managers. It then decides, using PlayerPrefs keys, whether to show the
 * season-start popup, the previous battle result and the attacker message. The season popup is
 * stored per season number and the other two per day of month.
 */
using System;
using System.Collections.Generic;
using Locale;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;

public class GuildWarRankingListContribution : GuildWarRankingListBase
{
    public GuildWarContributionButtonContents myRanking;
    private GuildWarContributionModel myContribution;
    private List<GuildWarContributionModel> rankingList = new List<GuildWarContributionModel>();

    public override void SetList()
    {
        rankLabel.text = Locale.Locale.Localize("UI.GuildWar.Ranking");
        contentLabel.text = Locale.Locale.Localize("UI.GuildWar.Defeated.Title");
        nameLabel.text = Locale.Locale.Localize("UI.GuildWar.MemeberName");
        myRankTitleLabel.text = Locale.Locale.Localize("UI.GuildWar.MyRanking");

        // A missing member record or a guildId of -1 skips the request, and the list keeps its
        // previous content.
        if (PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember != null && PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMember.guildId != -1)
        {
            NetworkManager.Instance.RequestAuto("GuildWar/Info",
                MessageData.Data("GuildId", PlayerManager.Instance.currentCharacterInfo.guildController.myGuild.guildId),
                OnSetList, onSetListError);
        }
    }

    public override void OnSetList(string response)
    {
        GuildWarInfoModel info = JsonMapper.ToObject<GuildWarInfoModel>(response);

        // A null or empty contributions list leaves the earlier rankingList in place.
        if (!info.contributions.IsNullOrEmpty())
        {
            rankingList = info.contributions;
        }

        // Both steps read rankingList, so the own row and the first page show the same data.
        setMyList();
        setContentList();

        // The season number is stored here before the comparison below reads it back.
        PlayerManager.Instance.GuildWarSeason = info.seasonNo;
        GuildWarManager.Instance.guildWarInfo = info;
        UIGuildWarManager.Instance.guildWarInfo.SetGuildWarInfo(info);

        // The default of -1 makes the first reply of any season of 1 or more show the popup and
        // record that season.
        int lastSeason = PlayerPrefsManager.Instance.GetInt("GuildWar_LastSeasonNumber", -1);
        if (lastSeason != PlayerManager.Instance.GuildWarSeason && info.seasonNo >= 1)
        {
            PlayerPrefsManager.Instance.SetInt("GuildWar_LastSeasonNumber", info.seasonNo);
            showLastSeasonResult(info.seasonNo);
        }
        else if(PlayerManager.Instance.RewardInfo.stageRewardInfo["GuildWar"].status == (int)RewardStatusData.Status.None)
        {
            // Even when the season is already recorded, the popup is shown again on every reply
            // while the GuildWar reward status is None.
            showLastSeasonResult(info.seasonNo);
        }

        ShowLastResult(info);
        ShowAttackerMessage(info);
    }

    private void showLastSeasonResult(int lastSeason)
    {
        var prefab = Instantiate(Resources.Load("UI/Panel_GuildWar_StartSeason")) as GameObject;
        var rootPanel = GameObject.Find("Root Panel");

        prefab.transform.parent = rootPanel.transform;
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;
        // The popup is given the season before the current one, so seasonNo 5 shows season 4.
        prefab.GetComponent<PopupGuildWarStartSeason>().Set(lastSeason - 1);
    }

    private void ShowAttackerMessage(GuildWarInfoModel guildWarInfo)
    {
        if (!guildWarInfo.attacker)
        {
            return;
        }

        // Server-offset time, with the offset in milliseconds, moved back one day. Only its day of
        // month is stored, so the message appears once per day value.
        DateTime time = DateTime.UtcNow.AddMilliseconds(AccountManager.Instance.timezoneRawOffset).AddDays(-1);

        int attackerMessageShowDay = PlayerPrefsManager.Instance.GetInt("GuildWar_AttackerMessage", -1);
        if(attackerMessageShowDay != time.Day)
        {
            PlayerPrefsManager.Instance.SetInt("GuildWar_AttackerMessage", time.Day);
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Guild.GuildWarAttacker"), 101);
        }
    }

    private void ShowLastResult(GuildWarInfoModel guildWarInfo)
    {
        // The popup shows when the previous battle's day of month matches yesterday's and that day
        // is not the one already stored.
        DateTime time = DateTime.UtcNow.AddMilliseconds(AccountManager.Instance.timezoneRawOffset).AddDays(-1);
        int lastResultShowDay = PlayerPrefsManager.Instance.GetInt("GuildWar_LastResultShowDay", -1);
        // prevBattleDate must be in yyyyMMdd form, or ParseExact throws.
        int previousBattleDay = DateTime.ParseExact(guildWarInfo.prevBattleDate, "yyyyMMdd", null).Day;
        if (lastResultShowDay != time.Day &&
            previousBattleDay == time.Day)
        {
            PlayerPrefsManager.Instance.SetInt("GuildWar_LastResultShowDay", previousBattleDay);
            // Our side's name and level come from teamInfos[0].
            UIGuildWarManager.Instance.guildWarResult.Init(
                guildWarInfo.prevBattleResult, guildWarInfo.prevOurScore, guildWarInfo.prevTheirScore, guildWarInfo.teamInfos[0].name, guildWarInfo.teamInfos[0].level,
                guildWarInfo.prevOpponentGuildName, guildWarInfo.prevOpponentGuildLevel
            );
        }
    }

    protected override void setContentList()
    {
        RemoveAllGrid();

        // Rows are taken five per page. Page 3 with 12 entries gives beginIndex 10 and endIndex
        // min(15, 12) = 12, so rows 10 and 11 are shown.
        int beginIndex = (currentPage - 1) * 5;
        int endIndex = beginIndex + 5 > rankingList.Count ? rankingList.Count : beginIndex + 5;
        for (int i = beginIndex; i < endIndex; i++)
        {
            GameObject button = Instantiate(rankButtonPrefab) as GameObject;
            grid.AddChild(button.transform);
            button.transform.localScale = Vector3.one;
            button.GetComponent<GuildWarContributionButtonContents>().SetData(rankingList[i]);
        }
        grid.Reposition();

        // With 12 entries, (11/5)+1 = 3 pages. With 0 entries, integer division gives (-1/5)+1 =
        // 1, so an empty list still shows 1 / 1.
        maxPage = ((rankingList.Count - 1) / 5) + 1;
        pageLabel.text = currentPage + " / " + maxPage;
    }

    protected override void setMyList()
    {
        // The own row is matched by memberId equal to the character name. When there is no match,
        // null is passed on to SetData.
        myContribution = rankingList.Find(obj => obj.memberId == PlayerManager.Instance.currentCharacterInfo.name);
        myRanking.SetData(myContribution);
    }
}
