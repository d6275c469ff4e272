/*
 * Shows the world raid season result popup: the player's class-rank title, the league and overall
 * rank rewards, and, when the boss was killed, the top damage dealers and the kill rewards. Init
 * fills everything in one pass and calls Show in both branches, so a null last ranking leaves only
 * the title set. Reward tiers come from the static world raid reward tables, one per ranking type,
 * and one shared StringBuilder builds each reward line. Any route that calls Hide also asks the
 * server for the world raid reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class PopupWorldRaidBossKillResult : PopupWindow
{
    #region component
    /// <summary>
    /// Unlike the reward labels, this one is written without a null check whenever a last ranking
    /// is given, so it must be assigned.
    /// </summary>
    public UILabel labelSesonInfo;
    public UILabel titleLeagueRankReward;
    public UILabel labelLeagueRankReward;
    public UILabel labelTotalRankReward;
    public UILabel labelBossKillReward;
    /// <summary>
    /// Slot objects for the top damage dealers, indexed in step with the ranking list. Each slot
    /// needs child UILabels named Label_Rank, Label_CharName and Label_Damge, and on a kill there
    /// must be at least as many slots as list entries.
    /// </summary>
    public List<GameObject> heroes = new List<GameObject>();
    #endregion

    /// <summary>
    /// Shared scratch buffer for one reward line. Every use resets Length to 0, and the text is
    /// copied out with ToString before the next line starts.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    /// <summary>
    /// _list is read only when _isKill is true. _last drives both rank reward blocks.
    /// </summary>
    public void Init(bool _isKill, int _season, string _bossName, RankingModel _last, List<RankingModel> _list)
    {
        string bc = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
        
        if(titleLeagueRankReward != null)
        {
            titleLeagueRankReward.text = string.Format(Locale.Locale.Localize("UI.Rank.ClassRank"), bc);
        }

        if(_last == null)
        {
            this.Show();
        }
        else
        {
            this.Show();

            if (this.labelLeagueRankReward != null)
            {
                // Percentile of the league rank, e.g. rank 30 of 200 gives 15, shown as 15.00. A
                // zero count makes this infinite, or NaN when the rank is also zero, so then only
                // a COUNT row or a row with Max 100 can match.
                float percent = (((float)_last.rankLeague / (float)_last.cntRankLeague)*100);
                // The league reward tiers are looked up with the enum member's name as the
                // dictionary key.
                List<StaticData.RankingRewardItem> list = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.WorldRaidRankRewardInfo[StaticData.RankingRewardStaticData.RankingType.WorldRaidLeague.ToString()].RewardItemList;
                var index = 0;

                string ht = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), _last.rankLeague.ToString(), percent.ToString("f2"));
                var message = ht.ToString();
                // message2 collects one coloured line per reward of the matching tier. If no tier
                // matches, labelLeagueRankReward keeps whatever text it already had.
                var message2 = string.Empty;

                int ranking = _last.rankLeague;

                // Takes the first row that matches: COUNT rows match the absolute rank
                // inclusively, and other rows match the percentile in a half-open range. A row
                // whose Max is 100 matches any percentile, so it acts as a catch-all and has to
                // come last.
                foreach (var info in list)
                {
                    if (info.Type == StaticData.RankingRewardItem.RankingOrder.COUNT)
                    {
                        if (info.Min <= ranking && ranking <= info.Max)
                        {
                            for (int i = 0; i < info.RankingRewardList.Count; ++i)
                            {
                                this.builder.Length = 0;
                                // Each line starts with a newline so it sits under the rank
                                // header. [fbe987] opens a colour and [-] closes it.
                                this.builder.Append("\n");
                                this.builder.Append("[fbe987]");
                                this.builder.Append(StaticFunctions.GetRewardInfo(info.RankingRewardList[i]));
                                this.builder.Append("[-]");
                                message2 += this.builder.ToString();
                            }

                            this.labelLeagueRankReward.text = message + message2;

                            break;
                        }
                    }
                    else if (info.Max == 100 || (info.Min <= percent && percent < info.Max))
                    {
                        // For percent 15.00, a row with Min 10 and Max 20 matches. A row with Min
                        // 5 and Max 15 does not match, because Max is exclusive for percentile
                        // rows.
                        for (int i = 0; i < info.RankingRewardList.Count; ++i)
                        {
                            this.builder.Length = 0;
                            this.builder.Append("\n");
                            this.builder.Append("[fbe987]");
                            this.builder.Append(StaticFunctions.GetRewardInfo(info.RankingRewardList[i]));
                            this.builder.Append("[-]");
                            message2 += this.builder.ToString();
                        }

                        this.labelLeagueRankReward.text = message + message2;

                        break;
                    }

                    ++index;
                }
            }

            if (this.labelTotalRankReward != null)
            {
                // The same tier rule as the league block, applied to the overall rank and the
                // overall-rank table; e.g. rank 1 of 50 gives 2.00.
                float percent = (((float)_last.rank / (float)_last.cntRank) * 100);
                List<StaticData.RankingRewardItem> list = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.WorldRaidRankRewardInfo[StaticData.RankingRewardStaticData.RankingType.WorldRaidRank.ToString()].RewardItemList;
                var index = 0;

                string ht = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), _last.rank.ToString(), percent.ToString("f2"));
                var message = ht.ToString();
                var message2 = string.Empty;

                int ranking = _last.rank;

                foreach (var info in list)
                {
                    if (info.Type == StaticData.RankingRewardItem.RankingOrder.COUNT)
                    {
                        if (info.Min <= ranking && ranking <= info.Max)
                        {
                            for (int i = 0; i < info.RankingRewardList.Count; ++i)
                            {
                                this.builder.Length = 0;
                                this.builder.Append("\n");
                                this.builder.Append("[fbe987]");
                                this.builder.Append(StaticFunctions.GetRewardInfo(info.RankingRewardList[i]));
                                this.builder.Append("[-]");
                                message2 += this.builder.ToString();
                            }

                            this.labelTotalRankReward.text = message + message2;

                            break;
                        }
                    }
                    else if (info.Max == 100 || (info.Min <= percent && percent < info.Max))
                    {
                        for (int i = 0; i < info.RankingRewardList.Count; ++i)
                        {
                            this.builder.Length = 0;
                            this.builder.Append("\n");
                            this.builder.Append("[fbe987]");
                            this.builder.Append(StaticFunctions.GetRewardInfo(info.RankingRewardList[i]));
                            this.builder.Append("[-]");
                            message2 += this.builder.ToString();
                        }

                        this.labelTotalRankReward.text = message + message2;

                        break;
                    }

                    ++index;
                }
            }

            string bg = _bossName;

            if(!_isKill)
            {
                // The season is shown one-based, so season 0 reads as 1.
                this.labelSesonInfo.text = string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.BossKillFail"), (_season+1).ToString(), bg);
            }
            else
            {
                this.labelSesonInfo.text = string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.BossKillSuccess"), (_season + 1).ToString(), bg);
                
                // Fills one hero slot per ranking entry in list order. The rank shown is the
                // position in _list, not a value from the model.
                for (int i = 0; i < _list.Count; ++i)
                {
                    UILabel[] labelArray = this.heroes[i].GetComponentsInChildren<UILabel>();

                    foreach (var label in labelArray)
                    {
                        if(label.name == "Label_Rank")
                        {
                            label.text = (i + 1).ToString();
                        }

                        if (label.name == "Label_CharName")
                        {
                            label.text = _list[i].name;
                        }

                        if (label.name == "Label_Damge")
                        {
                            // The damage column shows total points followed by the count in
                            // parentheses, e.g. 52000(3).
                            label.text = string.Format("{0}({1})", _list[i].totalPoint.ToString(), _list[i].count.ToString());
                        }
                    }
                }



                string message = string.Empty;
                // Kill rewards are not tiered: every row of the kill table adds all of its
                // rewards.
                List<StaticData.RankingRewardItem> list = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.WorldRaidRankRewardInfo[StaticData.RankingRewardStaticData.RankingType.WorldRaidKill.ToString()].RewardItemList;

                foreach (var info in list)
                {
                    for (int i = 0; i < info.RankingRewardList.Count; ++i)
                    {
                        this.builder.Length = 0;
                        // Here the newline follows each reward, so the text ends with a trailing
                        // newline.
                        this.builder.Append("[fbe987]");
                        this.builder.Append(StaticFunctions.GetRewardInfo(info.RankingRewardList[i]));
                        this.builder.Append("[-]");
                        this.builder.Append("\n");
                        message += this.builder.ToString();
                    }

                    // The label is rewritten after each row with the text so far, so it ends up
                    // holding every row's rewards.
                    if (this.labelBossKillReward != null)
                    {
                        this.labelBossKillReward.text = message;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Sends the world raid reward request with an empty payload and hides at once, without waiting
    /// for the reply. The reply goes to onReceiveRankingReward.
    /// </summary>
    public void Confirm()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Reward/Get/WorldRaid", MessageData.Data( new object[] { }), this.onReceiveRankingReward);   
        // base.Hide is called directly because this class's Hide routes back to Confirm, and
        // calling that override here would recurse.
        base.Hide();  
    }

    /// <summary>
    /// Closing the popup and confirming do the same thing: any Hide first requests the reward.
    /// </summary>
    public override void Hide()
    {        
        this.Confirm();     
    }

    /// <summary>
    /// Sets the WorldRaid entry of the stage reward info to status 1. The response text is not
    /// read.
    /// </summary>
    void onReceiveRankingReward(string response)
    {
        SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo["WorldRaid"].status = 1;
    }
    

}
