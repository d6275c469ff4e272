/*
 * Runs the guild war lobby screen. Clicks are routed by the clicked object's name, and the Enter
 * button either loads the guild tower scene or shows a one-button popup. That choice depends on
 * the guild member count, GuildWarState, GuildMatchState and, in one case, the server-time
 * weekday. While enabled, the screen sits on the BackKeyManager stack, and the back key replays
 * the lobby button through the same click handler.
 */
using System;
using StaticData;
using UnityEngine;

public class UIGuildWarManager : SingletonMonoBehaviour<UIGuildWarManager>, IBackKeyResponse
{
	private enum ButtonType
	{
		Button_Enter_GuildWar = 0,
		Button_ShowRankingReward = 1,
		Button_GoLobby = 2,
		Button_Help = 3
	}

	public GuildWarRankListController rankingListController;

	public GuildWarDetailInfo guildWarInfo;

	public PopupCharDetailInfo characterInfo;

	public SeasonRewardInfoList rewardInfo;

	public PopupWindow helpPopup;

	public PopupGuildWarResult guildWarResult;

	public static int GUILD_WAR_MINIMUM_MEMBER_COUNT = 24;

	// 길드전 진행 상태 (GuildWarInfoModel.warStatus): 0 대전 중, 1 정산 중, 2 종료.
	public enum GuildWarStatus
	{
		Processing = 0,
		Calculating = 1,
		Ended = 2,
	}

	// 길드전 매칭 결과 (GuildWarInfoModel.errorCode).
	public enum GuildMatchErrorCode
	{
		Success = 0,
		CountMismatch = 1,	// 길드원 수 부족
		LevelMismatch = 2,	// 맞는 레벨의 상대 길드 없음
	}

	public int GuildMatchState
	{
		get;
		set;
	}

	public int GuildWarState
	{
		get;
		set;
	}

	/// <summary>
	/// A GuildMatchState of -1 matches no match-state branch, so with enough members an Enter click
	/// does nothing until another value is assigned.
	/// </summary>
	public override void Init()
	{
		GuildMatchState = -1;
		rankingListController.SetRankingList();
	}

	private void SendPopupOk()
	{
	}

	public void OnClickButtonEvent(GameObject button)
	{
		// The GameObject name must spell an enum member exactly, or Enum.Parse throws
		// ArgumentException.
		ButtonType buttonType = (ButtonType)(int)Enum.Parse(typeof(ButtonType), button.name);
		switch (buttonType)
		{
		case ButtonType.Button_Enter_GuildWar:
			// Here only the member count decides: 23 members shows the minimum-member popup, while
			// 24 or more clears isShowOurField and loads the guild tower scene.
			if (GuildWarState == 2)
			{
				if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMemberList.Count < GUILD_WAR_MINIMUM_MEMBER_COUNT)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildWar.Popup.MinimumMemberRequired"), 100);
				}
				else
				{
					SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShowOurField = false;
					SingletonMonoBehaviour<PlayerManager>.Instance.showGuildWar = true;
					SceneLoader.Load(StaticdataConstants.SCENE_GUILDTOWER, null, true, false, null);
				}
			}
			else if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMemberList.Count < GUILD_WAR_MINIMUM_MEMBER_COUNT && GuildMatchState != 0)
			{
				// Reached when members are short and the match state is not 0; a match state of 0
				// skips the count check and enters.
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildWar.Popup.MinimumMemberRequired"), 100);
			}
			else if (GuildMatchState == 0)
			{
				// Unlike the other two scene loads, this path leaves isShowOurField unchanged.
				SingletonMonoBehaviour<PlayerManager>.Instance.showGuildWar = true;
				SceneLoader.Load(StaticdataConstants.SCENE_GUILDTOWER, null, true, false, null);
			}
			else if (GuildMatchState == 1)
			{
				// State 1 enters only on a Sunday in server time, using the account timezone
				// offset; other days show the minimum-member popup.
				if (TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset).DayOfWeek == DayOfWeek.Sunday)
				{
					SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.isShowOurField = false;
					SingletonMonoBehaviour<PlayerManager>.Instance.showGuildWar = true;
					SceneLoader.Load(StaticdataConstants.SCENE_GUILDTOWER, null, true, false, null);
				}
				else
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildWar.Popup.MinimumMemberRequired"), 100);
				}
			}
			else if (GuildMatchState == 2)
			{
				Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.GuildWar.Popup.WonByDefault"), 100);
			}
			break;
		case ButtonType.Button_ShowRankingReward:
			// Runs only while the list is hidden, so clicking again does not reinitialise an open
			// list.
			if (rewardInfo != null && !rewardInfo.gameObject.activeSelf)
			{
				rewardInfo.Show();
				rewardInfo.Init(RankingController.RankType.GuildWar);
			}
			break;
		case ButtonType.Button_GoLobby:
			SceneLoader.LoadBack();
			break;
		case ButtonType.Button_Help:
			helpPopup.Show();
			break;
		}
	}

	private void OnEnable()
	{
		PushStack();
	}

	private void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	public void BackKeyResponse()
	{
		// GameObject.Find returns only active objects, so the lobby button must be active under
		// this exact name.
		GameObject button = GameObject.Find("Button_GoLobby");
		OnClickButtonEvent(button);
	}
}
