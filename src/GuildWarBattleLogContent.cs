/*
 * Fills one guild war battle log row from a GuildWarLogModel: attacker and defender names, HP
 * before and after as percentages, hours since the battle, and a win or lose label with its own
 * gradient.
 */
using System;
using UnityEngine;
using System.Globalization;
using KritikaMobile.Network.Model;
using Locale;

public class GuildWarBattleLogContent : MonoBehaviour
{
	public UILabel labelResult;
	public UILabel labelName;
	public UILabel labelTimeElapsed;
	public UILabel labelOpponentName;
	public UILabel labelHPFrom;
	public UILabel labelHPTo;
	

	int index;
	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	public void OnSetData(GuildWarLogModel data)
	{
		labelName.text = data.attackerName;
		labelOpponentName.text = data.defenderName;
		// "p" multiplies by 100 and uses the current culture, so 0.5 shows as 50 percent.
		labelHPFrom.text = data.hpBefore.ToString("p", NumberFormatInfo.CurrentInfo);
		labelHPTo.text = data.hpAfter.ToString("p", NumberFormatInfo.CurrentInfo);
		// timeStamp is milliseconds since the Unix epoch in UTC, compared with TimeUtil.NowUtc.
		DateTime dtDateTime = (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds(data.timeStamp);
		TimeSpan difTime = TimeUtil.NowUtc().Subtract(dtDateTime);
		// Only the Hours part of the gap is shown: 25 hours gives 1, 30 minutes gives 0.
		labelTimeElapsed.text = String.Format(Locale.Locale.Localize("UI.GuildWar.BattleLog.BattleTimeElapsed"), Mathf.Abs(difTime.Hours).ToString());
		
		if (data.won == true)
		{
			labelResult.text = Locale.Locale.Localize("UI.GuildWar.BattleLog.ResultWin");

			labelResult.gradientTop = new Color32(255, 255, 38, 255);
			labelResult.gradientBottom = new Color32(253, 200, 42, 255);
		}
		else
		{
			labelResult.text = Locale.Locale.Localize("UI.GuildWar.BattleLog.ResultLose");
			labelResult.gradientTop = new Color32(210, 239, 255, 255);
			labelResult.gradientBottom = new Color32(148, 183, 229, 255);
		}
	}
}
