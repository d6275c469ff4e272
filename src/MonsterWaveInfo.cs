/*
 * Fills a monster-wave ranking panel from a ranking model: rank with percentile, score, and the
 * current character's monster-wave count on the card label.
 */
using UnityEngine;
using Network = KritikaMobile.Network;
using StaticData;

public class MonsterWaveInfo : MonoBehaviour
{	
	public UILabel LabelRank;
	public UILabel LabelScore;
	public UILabel LabelNumber;
	public GameObject CardInfo;

	public void OnSetData(Network.Model.RankingModel _model)
	{
		// A zero point score counts as unranked, so both rank and percentile become 0 and are
		// shown as "--". Example: rank 5 of cntRank 200 gives 2.5, shown as "2.50".
		float percentile = _model.point == 0 ? 0f : (float)_model.rank / (float)_model.cntRank * 100f;
		int rank = _model.point == 0 ? 0 : _model.rank;

		string rankInfo = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), rank > 0 ? rank.ToString() : "--", percentile > 0 ? percentile.ToString("f2") : "--");
		LabelRank.text = string.Format(Locale.Locale.Localize("UI.Rank.TotalRankValue"), rankInfo);

		LabelScore.text = string.Format(Locale.Locale.Localize("UI.SelectMonsterWave.Title.Score"), _model.point.ToString());
		CardInfo.GetComponentInChildren<UILabel>().text = PlayerManager.Instance.currentCharacterInfo.monsterWaveCount.ToString();
	}

	/// <summary>
	/// Refreshes only the card count and leaves rank and score as they are.
	/// </summary>
	public void UpdateMonsterWaveTicket()
	{
		CardInfo.GetComponentInChildren<UILabel>().text = PlayerManager.Instance.currentCharacterInfo.monsterWaveCount.ToString();
	}
}
