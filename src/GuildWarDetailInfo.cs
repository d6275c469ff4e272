/*
 * Fills the guild war detail panel from a GuildWarInfoModel: season number and remaining time,
 * today's remaining war time, attacker and defender role icons, both guilds' score boards, and the
 * reward item and points. otherGuild.SetInfo decides whether a countdown runs. The countdown is a
 * coroutine that waits a second, redraws the label and starts a new copy of itself while time
 * remains. buttonCalculation is shown only in war status 1.
 */
using System;
using UnityEngine;
using System.Collections;
using KritikaMobile.Network.Model;
using StaticData;
using SecureTypeForUnity;

public class GuildWarDetailInfo : MonoBehaviour, ITimeUpdate
{
	public UILabel seasonCountLabel;
	public UILabel seasonRemainLabel;
	public UILabel todayWarRemainLabel;
	public UILabel rewardPointLabel;
	public ItemSlot rewardItemSlot;

	public UILabel rewardItemLabel;

	public UISprite attackerIcon;
	public UISprite defenderIcon;
	public UILabel attackerLabel;
	public UILabel defenderLabel;

	public GuildWarScoreBoardContents myGuild;
	public GuildWarScoreBoardContents otherGuild;

	public GameObject buttonCalculation;

	public void SetGuildWarInfo(GuildWarInfoModel guildWarInfo)
	{
		// Server times arrive in milliseconds.
		TimeSpan ts = TimeSpan.FromMilliseconds(guildWarInfo.remainTime);
		TimeSpan seasonTs = TimeSpan.FromMilliseconds(guildWarInfo.seasonRemainTime);
		
		// seasonNo counts from 0, so 0 shows season 1.
		seasonCountLabel.text = string.Format(Locale.Locale.Localize("UI.GuildWar.Season"), guildWarInfo.seasonNo + 1);

		seasonRemainLabel.text = StaticFunctions.GetFormattedTime(seasonTs, "UI.GuildWar.Season.RemainTime");
		todayWarRemainLabel.text = StaticFunctions.GetFormattedTime(ts);

		attackerIcon.spriteName = guildWarInfo.attacker ? "icon_attacker_on" : "icon_attacker_off";
		defenderIcon.spriteName = guildWarInfo.defender ? "icon_defender_on" : "icon_defender_off";


		// teamInfos[0] is this guild; it is marked ahead only when its score is strictly higher,
		// so a tie marks neither board.
		myGuild.SetData(guildWarInfo.teamInfos[0], guildWarInfo.ourScore, guildWarInfo.ourScore > guildWarInfo.theirScore, guildWarInfo.totalRankingCount);

		if (guildWarInfo.teamInfos.Count == 2)
		{
			// The other board is filled only when two teams are listed.
			otherGuild.SetData(guildWarInfo.teamInfos[1], guildWarInfo.theirScore, guildWarInfo.ourScore < guildWarInfo.theirScore, guildWarInfo.totalRankingCount);
		}

		bool reward = otherGuild.SetInfo(guildWarInfo.errorCode, guildWarInfo.warStatus);

		// Stops any countdown chain still running from a previous call; the countdown is
		// the only coroutine this component runs.
		StopAllCoroutines();
		if (reward == true)
		{
			// In status 1 the countdown uses the calculation time instead.
			if (guildWarInfo.warStatus == 1)
			{
				ts = TimeSpan.FromMilliseconds(guildWarInfo.calculatingRemainTime);
			}

			StartCoroutine(UpdateTimeLabel(todayWarRemainLabel, ts));
		}
		else
		{
			todayWarRemainLabel.text = string.Empty;
		}

		// The reward is shown only with no error and outside status 2; the item's CountWin is used
		// as its stack size.
		if (guildWarInfo.errorCode == 0 && guildWarInfo.warStatus != 2)
		{
			rewardItemSlot.gameObject.SetActive(true);

			GuildWarRewardItem rewardItem = SingletonMonoBehaviour<StaticDataManager>.Instance.guildWarRewardData.getRewardItem(guildWarInfo.rewardItemIndex);

			Lobby.Inventory.SlotData data = new Lobby.Inventory.SlotData(rewardItem.ItemId);
			data.StackCount = rewardItem.CountWin;

			rewardItemSlot.SetItemSlotInfo(data);

			rewardItemLabel.text = rewardItem.CountWin.ToString();
			rewardPointLabel.text = "1000";
		}
		else
		{
			rewardItemSlot.gameObject.SetActive(false);
			rewardItemLabel.text = "-";
			rewardPointLabel.text = "-";
		}

		buttonCalculation.SetActive(guildWarInfo.warStatus == 1);
	}

	/// <summary>
	/// Each call redraws once. With 3 seconds left, it shows 2 after one second and starts another
	/// copy. That copy shows 1 and then clears the label, because 1 is not above 1.
	/// </summary>
	public IEnumerator UpdateTimeLabel(UILabel timeLabel, TimeSpan timeSpan)
	{
		yield return new WaitForSeconds(1.0f);

		timeSpan -= new TimeSpan(0, 0, 1);

		// The wording follows the manager's state read on each tick, not the status passed to
		// SetGuildWarInfo.
		if (SingletonMonoBehaviour<UIGuildWarManager>.Instance.GuildWarState == 1)
		{
			timeLabel.text = string.Format(Locale.Locale.Localize("UI.GuildWar.Calculation.Time"), StaticFunctions.GetFormattedTime(timeSpan));
		}
		else
		{
			timeLabel.text = StaticFunctions.GetFormattedTime(timeSpan);
		}

		if (timeSpan.TotalSeconds > 1.0)
		{
			StartCoroutine(UpdateTimeLabel(timeLabel, timeSpan));
		}
		else
		{
			timeLabel.text = string.Empty;
		}
	}
}
