/*
 * Shows one arena result row comparing player and opponent damage as percentages of their combined
 * total. The one-argument OnSetDamage only sets the localized title, built from "UI.Arena." plus
 * the type. The three-argument overload sets the bar images, the bar fills, the floored percentage
 * labels and a marker icon on the larger side. Start hides both icons, so they appear only once a
 * comparison shows a clear winner.
 */
using UnityEngine;
using System.Text;

public class ArenaResultDamageList : MonoBehaviour {
	public IncreaseprogressBar playerDamageBar;
	public IncreaseprogressBar opponentDamageBar;
	public UILabel labelTitle;
	public UILabel labelPlayerDamage;
	public UILabel labelOpponentDamage;
	public GameObject IconPlayerDamage;
	public GameObject IconOpponentDamage;
	// Use this for initialization
	void Start () {
		IconPlayerDamage.SetActive(false);
		IconOpponentDamage.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnSetDamage(string _type)
	{
		// Reuses the shared builder from UIStringBuilder; setting Length to 0 first drops text
		// left by earlier users.
		StringBuilder strBuild = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		strBuild.Length = 0;
		strBuild.Append("UI.Arena.");
		strBuild.Append (_type);
		
		labelTitle.text = Locale.Locale.Localize(strBuild.ToString());
	}

	public void OnSetDamage(string _type, int _playerDamageValue, int _opponentDamageValue)
	{
		// Each side's share of the sum, in percent: 30 and 70 give 30 and 70, while 1 and 2 give
		// about 33.3 and 66.7. Those are shown floored as 33 and 66, so the labels need not add to
		// 100.
		float playerDamageRate = (_playerDamageValue / ((float)_playerDamageValue + (float)_opponentDamageValue)) * 100f;
		float opponentDamageRate = (_opponentDamageValue / ((float)_playerDamageValue + (float)_opponentDamageValue)) * 100f;

		// The smaller share gets the _01 gauge image; on a tie both bars get the plain image.
		playerDamageBar.OnSetGaugeImage(playerDamageRate < opponentDamageRate ? "gauge_arena_result_01" : "gauge_arena_result");
		opponentDamageBar.OnSetGaugeImage(opponentDamageRate < playerDamageRate ? "gauge_arena_result_01" : "gauge_arena_result");

		playerDamageBar.gameObject.SetActive(true);
		opponentDamageBar.gameObject.SetActive(true);

		playerDamageBar.OnSetGaugeValue(100f);
		opponentDamageBar.OnSetGaugeValue(100f);

		// With both values 0, the divisions above yield NaN, so this branch shows zeros instead
		// and leaves the icons untouched.
		if(_playerDamageValue == 0 && _opponentDamageValue == 0)
		{
			playerDamageBar.OnUpdateGaugeValue(0);
			opponentDamageBar.OnUpdateGaugeValue(0);

			labelPlayerDamage.text = 0.ToString();
			labelOpponentDamage.text = 0.ToString();
			return ;
		}

		// Icons mark only a strictly larger share; on a tie both are hidden.
		IconPlayerDamage.SetActive(playerDamageRate > opponentDamageRate);
		IconOpponentDamage.SetActive(opponentDamageRate > playerDamageRate);

		playerDamageBar.OnUpdateGaugeValue(playerDamageRate);
		opponentDamageBar.OnUpdateGaugeValue(opponentDamageRate);

		labelPlayerDamage.text = Mathf.FloorToInt(playerDamageRate).ToString();
		labelOpponentDamage.text = Mathf.FloorToInt(opponentDamageRate).ToString();
	}
}
