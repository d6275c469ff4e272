/*
 * Holds one character's guild state and sends guild requests through NetworkManager.RequestAuto.
 * Each success handler parses the JSON reply into GuildResponseModel, updates the cached guild,
 * own member record, member list, request list or daily AP, and then reports to the guild screen
 * if it is initialized. Each error handler turns the server code into a screen error type through
 * ToErrorType and reports it the same way. Leaving or disbanding wipes all cached state through
 * ClearMyGuild. The request list is fetched once and then served from the cache.
 */
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;

/// <summary>
/// 캐릭터의 길드 (CharInfo.guildController). 내 길드, 내 길드원 정보, 길드원 목록을 들고 있고, 길드 찾기,
/// 가입, 생성, 탈퇴, 관리 요청을 서버에 보낸 뒤 결과를 길드 화면 (UIGuildManager.UI_Result…) 에 알린다.
/// 서버의 길드 오류 코드는 GUILD_ERROR_BASE + UIGuildManager.ErrorType 이다.
/// </summary>
public class GuildController
{
	public const int GUILD_ERROR_BASE = 30200;

	public Guild myGuild;
	public GuildMember myGuildMember;
	public List<GuildMember> myGuildMemberList = new List<GuildMember>();
	public List<GuildMember> myGuildRequestList;

	private GuildDailyAP dailyAP;

	private static NetworkManager Network
	{
		get { return SingletonMonoBehaviour<NetworkManager>.Instance; }
	}

	private static UIGuildManager Screen
	{
		// Null when the guild screen is not initialized. Every handler checks it, so replies still
		// update cached state without a screen.
		get { return SingletonMonoBehaviour<UIGuildManager>.IsInit ? SingletonMonoBehaviour<UIGuildManager>.Instance : null; }
	}

	public static UIGuildManager.ErrorType ToErrorType(GeneralErrorModel error)
	{
		// Error code 30203 becomes 3 if ErrorType defines 3. Undefined results, and a null error
		// read as -1, become Fail unless those values are defined.
		int code = error == null ? -1 : error.ErrorCode - GUILD_ERROR_BASE;
		if (System.Enum.IsDefined(typeof(UIGuildManager.ErrorType), code))
		{
			return (UIGuildManager.ErrorType)code;
		}
		return UIGuildManager.ErrorType.Fail;
	}

	private static GuildResponseModel Parse(string response)
	{
		// An empty reply gives a default model, so the list checks below see null lists rather
		// than throwing.
		return string.IsNullOrEmpty(response) ? new GuildResponseModel() : JsonMapper.ToObject<GuildResponseModel>(response);
	}

	/// <summary>
	/// 길드원 한 명의 하루 활동 포인트 최대치 (GetGuildDailyAPInfo 로 받은 값).
	/// </summary>
	public int GetGuildMemberDailyMaxAP()
	{
		// 0 until GetGuildDailyAPInfo has answered, and again after ClearMyGuild.
		return dailyAP == null ? 0 : dailyAP.dailyAP;
	}

	#region 내 길드

	/// <summary>
	/// 내 길드 상태: 길드, 내 길드원 정보, 길드원 목록을 새로 받는다.
	/// </summary>
	public void GetMyGuildStatus()
	{
		Network.RequestAuto("Guild/MyStatus", MessageData.Data(), OnGetMyGuildStatus, error =>
		{
			if (Screen != null) Screen.UI_ResultMyGuildInfo(GuildMember.StatusType.ERROR);
			return true;
		});
	}

	private void OnGetMyGuildStatus(string response)
	{
		GuildResponseModel model = Parse(response);
		string myCharacterId = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id;

		// Only the first guild in the reply is used.
		myGuild = (model.guildList != null && model.guildList.Count > 0) ? model.guildList[0] : null;
		// Never null after this, even when the reply has no members.
		myGuildMemberList = model.guildMemberList ?? new List<GuildMember>();
		// Set only when status is ACCEPT. In any other status it is null, even if the list holds
		// members.
		myGuildMember = model.status == GuildMember.StatusType.ACCEPT ? myGuildMemberList.Find(obj => obj.characterId == myCharacterId) : null;

		if (Screen != null) Screen.UI_ResultMyGuildInfo(model.status);
		// The guild tower screen, when initialized, also gets the status.
		if (SingletonMonoBehaviour<UIGuildTowerManager>.IsInit) SingletonMonoBehaviour<UIGuildTowerManager>.Instance.UI_ResultMyGuildInfo(model.status);
	}

	public void GetGuildDailyAPInfo(long guildId)
	{
		Network.RequestAuto("Guild/DailyAP", MessageData.Data("guildId", guildId), response =>
		{
			GuildResponseModel model = Parse(response);
			// A missing value becomes a default object, so the max AP reads its default rather
			// than 0.
			dailyAP = model.guildDailyAP ?? new GuildDailyAP();
			if (Screen != null) Screen.UI_ResultOnGetGuildDailyAPInfo(dailyAP);
		});
	}

	#endregion

	#region 길드 찾기, 가입

	public void RecommendGuild(GuildRecommandOption option)
	{
		Network.RequestAuto("Guild/Recommend", MessageData.Data("option", (int)option), response =>
		{
			// Success always passes a non-null list; errors pass null.
			if (Screen != null) Screen.UI_ResultRecommandGuild(UIGuildManager.ErrorType.Success, Parse(response).guildList ?? new List<Guild>());
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultRecommandGuild(ToErrorType(error), null);
			return true;
		});
	}

	public void SearchGuild(string guildName)
	{
		Network.RequestAuto("Guild/Search", MessageData.Data("guildName", guildName), response =>
		{
			GuildResponseModel model = Parse(response);
			bool found = model.guildList != null && model.guildList.Count > 0;
			// Only the first match is reported. A successful reply with no guilds is reported as
			// NotFound.
			if (Screen != null) Screen.UI_ResultSearchGuild(found ? UIGuildManager.ErrorType.Success : UIGuildManager.ErrorType.NotFound, found ? model.guildList[0] : null);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultSearchGuild(ToErrorType(error), null);
			return true;
		});
	}

	/// <summary>
	/// 길드 가입 신청 (자동 가입 길드면 바로 길드원이 된다).
	/// </summary>
	public void RequestMember(long guildId)
	{
		Network.RequestAuto("Guild/Request", MessageData.Data("guildId", guildId), response =>
		{
			GuildResponseModel model = Parse(response);
			// On success the member may still be null if the reply lists none.
			GuildMember member = (model.guildMemberList != null && model.guildMemberList.Count > 0) ? model.guildMemberList[0] : null;
			if (Screen != null) Screen.UI_ResultJoinGuild(UIGuildManager.ErrorType.Success, member);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultJoinGuild(ToErrorType(error), null);
			return true;
		});
	}

	public void CancelRequest()
	{
		Network.RequestAuto("Guild/Request/Cancel", MessageData.Data(), response =>
		{
			if (Screen != null) Screen.UI_ResultJoinGuildCancel(UIGuildManager.ErrorType.Success);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultJoinGuildCancel(ToErrorType(error));
			return true;
		});
	}

	#endregion

	#region 길드 생성, 탈퇴, 해체

	public void CheckDuplicateNameGuild(string guildName)
	{
		Network.RequestAuto("Guild/CheckName", MessageData.Data("guildName", guildName), response =>
		{
			if (Screen != null) Screen.UI_ResultDuplicateCheckGuildName(UIGuildManager.ErrorType.Success);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultDuplicateCheckGuildName(ToErrorType(error));
			return true;
		});
	}

	public void CreateGuild(string guildName)
	{
		Network.RequestAuto("Guild/Create", MessageData.Data("guildName", guildName), response =>
		{
			GuildResponseModel model = Parse(response);
			// 길드 생성 비용이 빠진 골드.
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold = model.characterGold;
			Guild guild = (model.guildList != null && model.guildList.Count > 0) ? model.guildList[0] : null;
			if (Screen != null) Screen.UI_ResultCreateGuild(UIGuildManager.ErrorType.Success, guild);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultCreateGuild(ToErrorType(error), null);
			return true;
		});
	}

	public void LeaveMember()
	{
		Network.RequestAuto("Guild/Leave", MessageData.Data(), response =>
		{
			// State is cleared only after the server confirms. An error keeps the cached guild.
			ClearMyGuild();
			if (Screen != null) Screen.UI_ResultLeaveGuild(UIGuildManager.ErrorType.Success);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultLeaveGuild(ToErrorType(error));
			return true;
		});
	}

	public void DisbandGuild()
	{
		Network.RequestAuto("Guild/Disband", MessageData.Data(), response =>
		{
			ClearMyGuild();
			if (Screen != null) Screen.UI_ResultDestroyGuild(UIGuildManager.ErrorType.Success);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultDestroyGuild(ToErrorType(error));
			return true;
		});
	}

	private void ClearMyGuild()
	{
		myGuild = null;
		myGuildMember = null;
		// An empty list rather than null, matching OnGetMyGuildStatus. Nulling the request list
		// makes the next GetRequestList fetch again.
		myGuildMemberList = new List<GuildMember>();
		myGuildRequestList = null;
		dailyAP = null;
	}

	#endregion

	#region 길드 설정, 출석

	public void SetAutoAccept(bool autoAccept)
	{
		Network.RequestAuto("Guild/AutoAccept", MessageData.Data("autoAccept", autoAccept), response =>
		{
			// The local flag changes only after the server succeeds. No screen is told.
			if (myGuild != null) myGuild.autoAccept = autoAccept;
		});
	}

	public void ChangeGuildMessage(string message)
	{
		// Both message kinds use the same endpoint and handlers and differ only in the key sent.
		Network.RequestAuto("Guild/Message", MessageData.Data("message", message), OnChangeGuildMessage, OnChangeGuildMessageError);
	}

	public void ChangeGuildMessagePromo(string message)
	{
		Network.RequestAuto("Guild/Message", MessageData.Data("messagePromo", message), OnChangeGuildMessage, OnChangeGuildMessageError);
	}

	private void OnChangeGuildMessage(string response)
	{
		GuildResponseModel model = Parse(response);
		if (model.guildList != null && model.guildList.Count > 0)
		{
			// A reply without a guild keeps the old myGuild, which is still passed to the screen.
			myGuild = model.guildList[0];
		}
		if (Screen != null) Screen.UI_ResultChangeGuildMsg(UIGuildManager.ErrorType.Success, myGuild);
	}

	private bool OnChangeGuildMessageError(GeneralErrorModel error)
	{
		if (Screen != null) Screen.UI_ResultChangeGuildMsg(ToErrorType(error), myGuild);
		return true;
	}

	/// <summary>
	/// 길드 출석. 응답의 apDelta 는 출석으로 길드가 얻은 활동 포인트.
	/// </summary>
	public void AttendMember()
	{
		Network.RequestAuto("Guild/Attend", MessageData.Data(), response =>
		{
			GuildResponseModel model = Parse(response);
			if (myGuildMember != null)
			{
				// Uses the local clock, not a server time.
				myGuildMember.attendTime = TimeUtil.GetCurrentUnixTime();
			}
			if (Screen != null)
			{
				Screen.UI_CheckGuildAttendResult(UIGuildManager.ErrorType.Success);
				Screen.UI_ShowSystemMessage(model.apDelta);
			}
		}, error =>
		{
			if (Screen != null) Screen.UI_CheckGuildAttendResult(ToErrorType(error));
			return true;
		});
	}

	#endregion

	#region 길드원 관리

	/// <summary>
	/// 가입 신청 목록. 받아 둔 목록이 있으면 그것을 바로 알린다 (로비에 들어올 때마다 비워 다시 받는다).
	/// </summary>
	public void GetRequestList()
	{
		// Any non-null list, even an empty one, is reported without a request. AcceptMember and
		// DeclineMember leave this cached list unchanged.
		if (myGuildRequestList != null)
		{
			if (Screen != null) Screen.UI_ResultRequestListGuild(UIGuildManager.ErrorType.Success, myGuildRequestList);
			return;
		}
		Network.RequestAuto("Guild/RequestList", MessageData.Data(), response =>
		{
			myGuildRequestList = Parse(response).guildMemberList ?? new List<GuildMember>();
			if (Screen != null) Screen.UI_ResultRequestListGuild(UIGuildManager.ErrorType.Success, myGuildRequestList);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultRequestListGuild(ToErrorType(error), null);
			return true;
		});
	}

	public void AcceptMember(string characterId)
	{
		Network.RequestAuto("Guild/Accept", MessageData.Data("characterId", characterId), response =>
		{
			GuildResponseModel model = Parse(response);
			GuildMember member = (model.guildMemberList != null && model.guildMemberList.Count > 0) ? model.guildMemberList[0] : null;
			// Success needs a member in the reply; otherwise NotFound is reported.
			if (Screen != null) Screen.UI_ResultAcceptGuild(member != null ? UIGuildManager.ErrorType.Success : UIGuildManager.ErrorType.NotFound, member);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultAcceptGuild(ToErrorType(error), null);
			return true;
		});
	}

	public void DeclineMember(string characterId)
	{
		Network.RequestAuto("Guild/Decline", MessageData.Data("characterId", characterId), response =>
		{
			if (Screen != null) Screen.UI_ResultDeclineGuild(UIGuildManager.ErrorType.Success);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultDeclineGuild(ToErrorType(error));
			return true;
		});
	}

	public void ChangeMasterMember(string characterId)
	{
		Network.RequestAuto("Guild/ChangeMaster", MessageData.Data("characterId", characterId), response =>
		{
			if (Screen != null) Screen.UI_ResultChangeMaster(UIGuildManager.ErrorType.Success);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultChangeMaster(ToErrorType(error));
			return true;
		});
	}

	/// <summary>
	/// 부길드장 임명 (isManager true, authority 는 GuildMember.AuthorityType) 또는 해임.
	/// </summary>
	public void SetManager(string characterId, bool isManager, int authority)
	{
		// authority is sent even when isManager is false.
		Network.RequestAuto("Guild/SetManager", MessageData.Data("characterId", characterId, "isManager", isManager, "authority", authority), response =>
		{
			// isManager picks which screen callback receives the result, both here and in the
			// error handler.
			if (Screen == null) return;
			if (isManager) Screen.UI_RequestChangeManager(UIGuildManager.ErrorType.Success);
			else Screen.UI_RequestChangeMember(UIGuildManager.ErrorType.Success);
		}, error =>
		{
			if (Screen == null) return true;
			if (isManager) Screen.UI_RequestChangeManager(ToErrorType(error));
			else Screen.UI_RequestChangeMember(ToErrorType(error));
			return true;
		});
	}

	public void BanMember(string characterId)
	{
		Network.RequestAuto("Guild/Ban", MessageData.Data("characterId", characterId), response =>
		{
			if (Screen != null) Screen.UI_ResultBen(UIGuildManager.ErrorType.Success);
		}, error =>
		{
			if (Screen != null) Screen.UI_ResultBen(ToErrorType(error));
			return true;
		});
	}

	#endregion
}
