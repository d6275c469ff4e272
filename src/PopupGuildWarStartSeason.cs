/*
 * Shows a guild war season's ranking and claims its reward. Set(int) requests the first 30 ranking
 * entries for a season when the player has a guild, and the response goes to Set(model).
 * Set(model) trims the list to 30, shows the popup, and fills the title, the guild's own rank and
 * the matching ranking reward tier. It then fills the rank scroll list and the personal kill-count
 * reward. Hide is overridden to call Confirm, which sends the reward claim and then hides through
 * the base class, so every close also claims the reward.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby;
using System;
using KritikaMobile;
using StaticData;
using KritikaMobile.Network.Model;
using LitJson;
using KritikaMobile.Network;

public class PopupGuildWarStartSeason : PopupWindow {
    // 순위 보상 슬롯 (rewardItemList) 의 자리.
    public enum RANKING { FIRST, SECOND }
	public UILabel labelTitle;
    public UILabel labelMyRank;

    [SerializeField]
    private UILabel personalKillCountLabel;

    public List<UIItemAndNameLabel> rewardItemList;
    public UIScrollViewExternal rankListControl;
    public GameObject rankContent;

    [SerializeField]
    private ItemSlot personalRewardItem;

    [SerializeField]
    private UILabel personalRewardItemLabel;

    /// <summary>
    /// Points at the response model's own list, which Set(model) trims in place.
    /// </summary>
    private List<GuildWarRankingModel> rankList;

    public void Set(int season)
    {
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController == null
            || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild == null)
            return;

        // Asks for page 1 of 30 entries, which matches the 30-entry cap applied when the response
        // is shown.
        int pageSizeInClient = 30;
        int pageNumInClient = 1;

        NetworkManager.Instance.RequestAuto("GuildWar/SeasonRanking", MessageData.Data("GuildId", SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildId,
            "SeasonNo", season, "PageSizeInClient", pageSizeInClient, "PageNumInClient", pageNumInClient), OnGetGuildWarRanking);
    }

    private void OnGetGuildWarRanking(string response)
    {
        GuildWarRankingListModel model = JsonMapper.ToObject<GuildWarRankingListModel>(response);
        Set(model);
    }

    public void Set(GuildWarRankingListModel rankings)
    {
        // RemoveRange works on the model's list itself. With 45 entries, it removes 15 starting at
        // index 30.
        rankList = rankings.rankingList;
        int size = 30;
        
        if (rankList.Count > size)
            rankList.RemoveRange(size, rankList.Count - size);

        Show();

        // The title shows seasonNo plus one, so season 3 is shown as 4.
        labelTitle.text = string.Format(Locale.Locale.Localize("UI.GuildWar.RewardSeason.Title"), (rankings.seasonNo + 1).ToString());

        // Both reward slots start hidden and stay hidden when there is no own ranking or no tier
        // matches.
        rewardItemList[(int)RANKING.FIRST].gameObject.SetActive(false);
        rewardItemList[(int)RANKING.SECOND].gameObject.SetActive(false);

        if (rankings.myRanking != null)
        {
            // With 12th place of 480 guilds, the label shows 12 and "2.50".
            if (rankings.rankingTotalCount != 0)
            {
                labelMyRank.text = string.Format(Locale.Locale.Localize("UI.GuildWar.RewardSeason.MyGuildRank"), rankings.myRanking.ranking,
                (((float)rankings.myRanking.ranking / (float)rankings.rankingTotalCount) * 100f).ToString("F2"));
            }

            // This rate is computed even when the total is 0. Float division then gives infinity
            // or NaN, so no RATE tier or 100% case matches and only COUNT tiers can.
            float rankingRate = ((float)rankings.myRanking.ranking / (float)rankings.rankingTotalCount) * 100f;

            List<RankingRewardItem> rankingRewardList = new List<RankingRewardItem>();
            // The new list built on the line above is replaced at once by the GuildWarSeason tier
            // list from static data.
            rankingRewardList = StaticData.StaticDataManager.Instance.GuildWarRankingRewardInfo[RankingRewardStaticData.RankingType.GuildWarSeason.ToString()].RewardItemList;

            foreach (RankingRewardItem data in rankingRewardList)
            {
                // COUNT tiers include both ends; RATE tiers exclude Max, so the last tier also
                // accepts exactly 100%. Example: rank 5 of 200 gives 2.5%. The first matching tier
                // wins.
                if ((data.Type == RankingRewardItem.RankingOrder.COUNT && data.Min <= rankings.myRanking.ranking && rankings.myRanking.ranking <= data.Max) ||
                    (data.Type == RankingRewardItem.RankingOrder.RATE && (float)data.Min <= rankingRate && rankingRate < (float)data.Max) ||
                    (data.Max == 100 && rankingRate == 100f))
                {
                    SetRankRewardItems(data);
                    break;
                }
            }
        }

        // Without a scroll control, the method ends before the personal reward section, leaving
        // those widgets unchanged.
        if (rankListControl == null)
            return;

        rankListControl.RemoveAll();
        rankListControl.Init(rankList.Count, (item, index) => {
            if (rankList.Count > index)
            {
                item.Target.GetComponent<GuildWarRankingContents>().Index = index;
                item.Target.GetComponent<GuildWarRankingContents>().OnSetData(rankList[index]);
            }
        }, rankContent);

        rankListControl.ResetPosition();

        // The loop runs from last to first and overwrites selectReward, so it ends on the lowest
        // index whose kill threshold is met. With thresholds 10, 50 and 100 and 60 kills, index 1
        // is set and then index 0.
        int selectReward = -1;

        for (int i = StaticData.StaticDataManager.Instance.guildWarRewardData.PersonalRewardItemList.Count - 1; i >= 0 ; i--)
        {
            if (rankings.myRanking != null && rankings.myRanking.seasonDefeatCount >= StaticData.StaticDataManager.Instance.guildWarRewardData.PersonalRewardItemList[i].MinimumKillCount)
                selectReward = i;
        }

        if (selectReward > -1)
        {
            personalKillCountLabel.text = string.Format(Locale.Locale.Localize("UI.GuildWar.Season.Personal.KillCount")
                , StaticData.StaticDataManager.Instance.guildWarRewardData.PersonalRewardItemList[selectReward].MinimumKillCount);

            Lobby.Inventory.SlotData personalItemSlotData = new Lobby.Inventory.SlotData(StaticData.StaticDataManager.Instance.guildWarRewardData.PersonalRewardItemList[selectReward].ItemId);
            personalRewardItem.SetItemSlotInfo(personalItemSlotData);

            personalRewardItemLabel.text = string.Format(Locale.Locale.Localize("UI.Rank.RewardItem.Desc")
                , personalItemSlotData.itemData.Name.Localize()
                , StaticData.StaticDataManager.Instance.guildWarRewardData.PersonalRewardItemList[selectReward].Count);
        }
        else
        {
            // With no own ranking or no threshold met, only the item slot is hidden. The
            // kill-count and item labels keep their text.
            personalRewardItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the slots in order, one per reward in the tier. Slots beyond the reward count keep the
    /// hidden state from the reset in Set.
    /// </summary>
    private void SetRankRewardItems(RankingRewardItem item)
    {
        int index = 0;

        foreach (RankingReward reward in item.RankingRewardList)
        {
            rewardItemList[index].gameObject.SetActive(true);
            rewardItemList[index].SetRankRewardItem(reward);
            index++;
        }
    }

    public void Confirm()
    {
        // The claim is sent with no data, and the popup hides without waiting for the response.
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Reward/Get/GuildWar", MessageData.Data(), onReceiveRankingReward);
        
        // base.Hide is used because this class's Hide calls Confirm, and calling it here would
        // repeat without end.
        base.Hide();
    }

    /// <summary>
    /// Routes every close through Confirm, so closing the popup also sends the reward claim.
    /// </summary>
    public override void Hide()
    {
        Confirm();
    }

    private void onReceiveRankingReward(string response)
    {
        // A successful claim sets the "GuildWar" stage reward status to 1 in the player's reward
        // info.
        SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["GuildWar"].status = 1;
    }
}
