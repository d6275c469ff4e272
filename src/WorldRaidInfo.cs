/*
 * Shows the player's world-raid season summary: season title with boss name, highest damage, rank
 * and percentile, plus LAPIS key and monster-wave ticket counts. Start and OnSetData both refresh
 * the counters, UpdateLapis refreshes only LAPIS, and the lapis info panel is toggled by its show
 * and close methods.
 */
using UnityEngine;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class WorldRaidInfo : MonoBehaviour {
	public UILabel LabelSeason;
	public UILabel LabelDamage;
	public UILabel LabelRank;
	public UILabel LabelLapis;
	public UILabel LabelMonsterWaveTicket;
	public GameObject lapisInfo;

	void Start () {
		UpdateMonsterWaveTicket();
	}
	
	public void OnSetData(WRRankingInfoModel _model, string _bossName)
	{
		// The season is shown one-based, so season 0 displays as 1.
		LabelSeason.text = string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.StartSeaonTitle"), (_model.season+1).ToString(),_bossName);
		LabelDamage.text = string.Format("{0} : {1}", Locale.Locale.Localize("UI.SelectWorldRaid.HighestDamage"), 
		                                 _model.rankingInfo == null ? "-" : Locale.Locale.GetFormattedNumber(_model.rankingInfo.point));

		RankingModel rankingModel = _model.rankingInfo;
		// Percentile is rank divided by total ranked times 100: rank 5 of 200 gives 2.5, shown as
		// "2.50"; no ranking data or zero points shows "--".
		float ranking = rankingModel == null || rankingModel.point == 0 ? 0.0f : ((float)rankingModel.rank / (float)rankingModel.cntRank) * 100;
		int rank = rankingModel == null || rankingModel.point == 0 ? 0 : ((int)rankingModel.rank);
		string rankInfo = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), rank > 0 ? rank.ToString() : "--",
		                                ranking > 0.0f ? ranking.ToString("f2") : "--");
		LabelRank.text = string.Format(Locale.Locale.Localize("UI.Rank.TotalRankValue"), rankInfo);

		UpdateMonsterWaveTicket();
	}

	public void UpdateMonsterWaveTicket()
	{
		LabelLapis.text = InventoryManager.Instance.GetKeyCount("LAPIS").ToString();
		LabelMonsterWaveTicket.text = PlayerManager.Instance.currentCharacterInfo.monsterWaveCount.ToString();
	}

	public void OnShowLapisInfo()
	{
		lapisInfo.SetActive(true);
	}

	public void OnCloseLapisInfo()
	{
		lapisInfo.SetActive(false);
	}

	public void UpdateLapis()
	{
		LabelLapis.text = InventoryManager.Instance.GetKeyCount("LAPIS").ToString();
	}

}
