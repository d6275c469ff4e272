/*
 * Lists the arena point rewards: up to six rows of thresholds and reward descriptions, each with a
 * toggle marking whether the player has reached it. OnSetArenaPointRewardInfo fills the rows and
 * stores the list. Init then clears the toggles and sets them, asking the server for the player's
 * points in arena or revenge and using the stored round count in team arena.
 */
using System;
using System.Collections.Generic;
using Locale;
using StaticData;
using UnityEngine;

public class PopupArenaRewardInfo : PopupWindow {
    public UILabel labelHelp;
    public List<UILabel> rankList = new List<UILabel>();
    public List<UILabel> scoreList = new List<UILabel>();
    public List<UILabel> scoreRewardList = new List<UILabel>();
    public List<UIToggle> scoreReceiveList = new List<UIToggle>();
    /// <summary>
    /// Number of row widgets; every UI list has to hold at least this many entries.
    /// </summary>
    private int maxNum = 6;
    private List<ExstageRewardList> pointRewardList = new List<ExstageRewardList>();
    private int myPoint;

    // Use this for initialization
    public void Init() {
        // Clears all six toggles so rows without reward data stay unticked.
        for (int i = 0; i < maxNum; ++i) {
            this.scoreReceiveList[i].value = false;
        }

        if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Arena || SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.Revenge) {
            this.labelHelp.text = Locale.Locale.Localize("UI.Help.ArenaOpponent.Desc");
            this.GetMyRanking();
        }
        else if (SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena) {
            this.labelHelp.text = Locale.Locale.Localize("UI.Help.TeamArenaOpponent.Desc");

            // Team arena uses the round count given to OnSetArenaPointRewardInfo, so that must be
            // called first. This loop stops at the number of reward items.
            for (int i = 0; i < maxNum && i < this.pointRewardList[0].ItemList.Count; ++i) {
                this.scoreReceiveList[i].value = this.pointRewardList[0].ItemList[i].MinPoint <= this.myPoint;
            }
        }
    }

    // Update is called once per frame
    private void Update() {
    }

    public void GetMyRanking() {
        SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto(
            "Ranking/MyRanking",
            MessageData.Data(
                "RankingType", "Arena"), OnGetMyRanking);
    }

    private void OnGetMyRanking(string response) {
        KritikaMobile.Network.Model.RankingInfoModel data = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.RankingInfoModel>(response);

        // Points come from the ranking response's pointReward.
        this.myPoint = data.rankingInfo.pointReward;

        for (int i = 0; i < maxNum; ++i) {
            if (i < this.pointRewardList[0].ItemList.Count) {
                // The comparison here is strict. With thresholds 10, 20 and 30 and 20 points, only
                // the first row is ticked, while the team arena check in Init ticks two.
                this.scoreReceiveList[i].value = this.myPoint > this.pointRewardList[0].ItemList[i].MinPoint;
            }
        }
    }

    public void GetMyTeamArenaRanking() {
    }

    /// <summary>
    /// Only the first list entry is read. roundCount defaults to -1, which ticks no row with a
    /// non-negative threshold, and it is stored only when the list has at least one item.
    /// </summary>
    public void OnSetArenaPointRewardInfo(List<ExstageRewardList> _list, int roundCount = -1) {
        this.pointRewardList = _list;

        for (int i = 0; i < maxNum; ++i) {
            if (i < _list[0].ItemList.Count) {
                // Team arena thresholds are counted in rounds; the other types use points.
                this.scoreList[i].text = _list[0].ItemList[i].MinPoint.ToString() + ((SingletonMonoBehaviour<ArenaManager>.Instance.arenaType == ArenaManager.ArenaType.TeamArena)? Locale.Locale.Localize("UI.Arena.Round") : Locale.Locale.Localize("UI.Arena.Point"));
                this.scoreRewardList[i].text = (string)SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[_list[0].ItemList[i].DropRuleId].ItemDescription;
                this.myPoint = roundCount;
            }
        }
    }

    private void OnPressedButtonClosed() {
        this.Hide();
    }
}
