/*
 * Shows the arena season ranking rewards: up to six rank ranges with their reward descriptions,
 * plus a marker beside the row that contains the player's rank. Start hides the marker and
 * requests the player's ranking. The response reads rankingRewardList, so
 * OnSetArenaRankingRewardInfo has to have stored that list before the response arrives.
 */
using System;
using System.Collections.Generic;
using Locale;
using StaticData;
using UnityEngine;

public class PopupArenaSeasonRewardInfo : PopupWindow {
    public UILabel labelMyRank;
    public GameObject iconMyRank;
    private int maxNum = 6;
    public List<UILabel> rankList = new List<UILabel>();
    public List<UILabel> rankRewardList = new List<UILabel>();
    /// <summary>
    /// Y positions for the marker, one per row.
    /// </summary>
    private float[] myRankPosy = new float[6] { 60f, 23f, -12f, -40f, -78f, -113f };
    private int myRank;
    private List<RankingRewardData> rankingRewardList;

    private void Start() {
        this.iconMyRank.SetActive(false);
        GetMyRanking();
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
        this.labelMyRank.text = string.Format(Locale.Locale.Localize("UI.Rank.Placing"), data.rankingInfo.rank.ToString());

        this.myRank = data.rankingInfo.rank;

        for (int i = 0; i < maxNum; ++i) {
            // Rank r matches row i when Min <= r <= Max. For example, ranges 1–1, 2–3 and 4–10
            // with rank 5 select row 2, at y -12. The marker is shown only when some row matches.
            if (i < this.rankingRewardList[0].RewardItemList.Count && this.myRank >= this.rankingRewardList[0].RewardItemList[i].Min && this.myRank <= this.rankingRewardList[0].RewardItemList[i].Max) {
                this.iconMyRank.SetActive(true);
                this.iconMyRank.transform.localPosition = new Vector3(0f, myRankPosy[i], 0f);
            }
        }
    }

    public void OnSetArenaRankingRewardInfo(List<RankingRewardData> _list) {
        this.rankingRewardList = _list;

        for (int i = 0; i < maxNum; ++i) {
            if (i < _list[0].RewardItemList.Count) {
                // Uses myRank from an earlier response, if there was one, and only moves the
                // marker without showing it.
                if (this.myRank >= _list[0].RewardItemList[i].Min && this.myRank <= _list[0].RewardItemList[i].Max) {
                    this.iconMyRank.transform.localPosition = new Vector3(0f, this.myRankPosy[i], 0f);
                }

                // A single-rank range reads as one placing; any other range reads as Min to Max.
                if (_list[0].RewardItemList[i].Max == _list[0].RewardItemList[i].Min) {
                    this.rankList[i].text = string.Format(Locale.Locale.Localize("UI.Rank.Placing"), _list[0].RewardItemList[i].Min.ToString());
                }
                else {
                    this.rankList[i].text = string.Format(Locale.Locale.Localize("UI.Rank.RewardRankPlacing"), _list[0].RewardItemList[i].Min.ToString(), _list[0].RewardItemList[i].Max.ToString());
                }

                // The row text is the description of the first reward item's drop rule.
                this.rankRewardList[i].text = (string)SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[_list[0].RewardItemList[i].RankingRewardList[0].DropRuleId].ItemDescription;
            }
        }
    }

    private void OnPressedButtonClosed() {
        this.Hide();
    }
}
