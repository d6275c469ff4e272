/*
 * Fills one team's guild war scoreboard and decides whether the war panel or an info message is
 * shown. SetData writes the team's record, ranking percentage and points, and passes ranking and
 * percentage to the reward panel once UIGuildWarManager is initialised. SetInfo stores the match
 * error code and war status on UIGuildWarManager first. It then checks, in order, for Sunday,
 * ended status, success, count mismatch and level mismatch, and returns true only on success.
 */
using System;
using Locale;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;

public class GuildWarScoreBoardContents : MonoBehaviour
{
    public GameObject available;
    public GameObject winning;
    public UILabel infoLabel;
    public UILabel defeatedCountLabel;
    public UILabel guildLevel;
    public UILabel guildName;
    public UILabel scoreLabel;
    public UILabel rankingLabel;
    public UILabel pointLabel;

    public void SetData(GuildWarTeamInfoModel model, int defeatedCount, bool isWinning, int totalGuildCount)
    {
        // A count of 3 is shown as "x3".
        defeatedCountLabel.text = "x" + defeatedCount;

        winning.SetActive(isWinning);

        guildLevel.text = model.level.ToString();
        guildName.text = model.name;
        scoreLabel.text = string.Format(Locale.Locale.Localize("UI.GuildWar.ScoreBoard.WinLoseCount"), model.winCount, model.loseCount, model.drawCount);

        // A ranking of 0 gives 0%. Otherwise the ranking is divided by the total guild count, so
        // rank 12 of 400 gives 3, shown as "3.00".
        float rankingPercentage = (model.ranking == 0 ? 0 : (float)model.ranking / (float)totalGuildCount) * 100f;

        rankingLabel.text = string.Format(Locale.Locale.Localize("UI.GuildWar.ScoreBoard.Ranking"), model.ranking, rankingPercentage.ToString("f2"));

		pointLabel.text = string.Format(Locale.Locale.Localize("UI.GuildWar.ScoreBoard.GuildScore"), model.point);

        if(UIGuildWarManager.IsInit)
            UIGuildWarManager.Instance.rewardInfo.OnSetCharacterData(model.ranking, rankingPercentage);
    }

    public bool SetInfo(int errorCode, int warStatus)
    {
        
        // Both values are stored before any check, even when the method returns early.
        UIGuildWarManager.Instance.GuildMatchState = errorCode;
        UIGuildWarManager.Instance.GuildWarState = warStatus;

        // Sunday server time is checked first and overrides every status and error code.
        if (TimeUtil.GetServerTime(AccountManager.Instance.timezoneRawOffset).DayOfWeek == DayOfWeek.Sunday)
        {
            setGuildWarAvailable(false);
            infoLabel.text = Locale.Locale.Localize("UI.GuildWar.NotAvailable.Desc5");
            return false;
        }

        if(warStatus == (int)UIGuildWarManager.GuildWarStatus.Ended)
        {
            setGuildWarAvailable(false);
            // Whether the guild has fewer members than the minimum chooses which ended message
            // appears.
            if (PlayerManager.Instance.currentCharacterInfo.guildController.myGuildMemberList.Count < UIGuildWarManager.GUILD_WAR_MINIMUM_MEMBER_COUNT)
            {
                infoLabel.text = Locale.Locale.Localize("UI.GuildWar.NotAvailable.Desc");
            }
            else
            {
                infoLabel.text = Locale.Locale.Localize("UI.GuildWar.NotAvailable.Desc2");
            }
            return false;
        }

        if (errorCode == (int)UIGuildWarManager.GuildMatchErrorCode.Success)
        {
            setGuildWarAvailable(true);
            infoLabel.text = string.Empty;
            return true;
        }
        else if (errorCode == (int)UIGuildWarManager.GuildMatchErrorCode.CountMismatch)
        {
            setGuildWarAvailable(false);
            infoLabel.text = Locale.Locale.Localize("UI.GuildWar.NotAvailable.Desc4");
            return false;
        }
        else if (errorCode == (int)UIGuildWarManager.GuildMatchErrorCode.LevelMismatch)
        {
            setGuildWarAvailable(false);
            infoLabel.text = Locale.Locale.Localize("UI.GuildWar.NotAvailable.Desc3");
            return false;
        }
        // Any other error code changes neither the panel nor the message and returns false.
        return false;
    }

    private void setGuildWarAvailable(bool isAvailable)
    {
        // The war panel and the info label are always shown as opposites.
        available.SetActive(isAvailable);
        infoLabel.gameObject.SetActive(!isAvailable);
    }
}
