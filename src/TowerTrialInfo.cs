/*
 * Fills the tower trial ranking card with rank and top percentage, best floor with elapsed time,
 * and the character's monsterWaveCount. UpdateMonsterWaveTicket refreshes only the count.
 */
using UnityEngine;
using KritikaMobile.Network.Model;

public class TowerTrialInfo : MonoBehaviour
{
	public UILabel LabelRank;
	public UILabel LabelScore;
	public UILabel LabelNumber;

	public GameObject CardInfo;
	
	public void OnSetData(RankingModel _model)
	{
		float duration = _model.duration;
		float floor = _model.floor;
		// 상위 1% 표기
		float topRate = (float)_model.rank / (float)_model.cntRank * 100;
		int rank = _model.rank;
		// A rank or rate of zero or less is shown as "--".
		string rankInfo = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), rank > 0 ? rank.ToString() : "--", topRate > 0 ? topRate.ToString("f2") : "--");
		this.LabelRank.text = rankInfo;

		System.Text.StringBuilder rankScore = new System.Text.StringBuilder();
		rankScore.Append(string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), _model.floor.ToString()));
		rankScore.Append(" / ");
		rankScore.Append(StaticFunctions.GetHourMinSec(_model.duration));

		this.LabelScore.text = rankScore.ToString();

		// Writes to the first UILabel found under CardInfo, the same label that
		// UpdateMonsterWaveTicket refreshes.
		CardInfo.GetComponentInChildren<UILabel>().text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount.ToString();
	}

	public void UpdateMonsterWaveTicket()
	{
		CardInfo.GetComponentInChildren<UILabel>().text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount.ToString();
	}
}
