/*
 * Keeps the current character's friends, received friend requests and suggested friends. Each
 * public request method sends one server call through RequestAuto, paired with its own response
 * handler and the shared OnError. The handlers parse the JSON reply, replace or trim the lists,
 * and only then notify UILobbyManager, and only if it is initialized, so the lists stay current
 * even when the lobby is not open. suggestList stays null until the first Suggest reply, so
 * Suggest can tell "never fetched" apart from "fetched but empty". staminaSendCount is recounted
 * on every friend list reply and is combined with MaxStaminaSendCount in staminaGiftLeft.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;

/// <summary>
/// 현재 캐릭터의 친구 목록, 받은 친구 신청, 추천 친구. 요청은 서버로 보내고, 답을 받으면 목록을
/// 고친 다음 로비 화면(UILobbyManager)에 알린다.
/// </summary>
public class FriendContainer
{
	public List<FriendModel> friendList = new List<FriendModel>();
	public List<FriendApplyModel> friendApplyList = new List<FriendApplyModel>();
	public List<FriendModel> suggestList;

	// 오늘 스태미나를 보낸 친구 수
	public int staminaSendCount;

	/// <summary>
	/// Friends (and daily stamina gifts) allowed at the character's level: the Max of the last
	/// FriendData row whose Level the character has reached.
	/// </summary>
	public int MaxStaminaSendCount
	{
		get
		{
			int max = 0;
			int level = SingletonMonoBehaviour<PlayerManager>.Instance.level;
			FriendData data = SingletonMonoBehaviour<StaticDataManager>.Instance.friendMaxInfo;
			if (data != null)
			{
				// The rows need not be sorted. Because the test is >=, a later row with the same
				// Level wins over an earlier one. For example, with rows (Level 1, Max 10), (20,
				// 15), (40, 20) and character level 25, rows 1 and 20 qualify and max ends at 15.
				// If no row's Level is at or below the character level, the result stays 0.
				int bestLevel = int.MinValue;
				foreach (FriendMaxData row in data.FriendMaxDataList)
				{
					if (row.Level <= level && row.Level >= bestLevel)
					{
						bestLevel = row.Level;
						max = row.Max;
					}
				}
			}
			return max;
		}
	}

	public int staminaGiftLeft
	{
		// The result is floored at zero, so a max of 15 with 17 sent gives 0 and never a negative
		// count.
		get { return Math.Max(0, MaxStaminaSendCount - staminaSendCount); }
	}

	public FriendModel GetFriendByName(string name)
	{
		// Returns the first friend with that exact name, or null if none matches.
		return friendList.Find(obj => obj.name == name);
	}

	public FriendApplyModel GetFriendApply(string friendApplyId)
	{
		return friendApplyList.Find(obj => obj.id == friendApplyId);
	}

	#region Requests
	public void GetFriendList()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/List", MessageData.Data(), OnFriendList, OnError);
	}

	/// <summary>
	/// The suggested friends; the list already held is shown again unless refresh asks for new ones.
	/// </summary>
	public void Suggest(bool refresh)
	{
		if (!refresh && suggestList != null)
		{
			if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
			{
				// The lobby is handed a copy, so anything the UI does to that list leaves the
				// cached suggestList unchanged.
				SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateRecommendedFriendList(new List<FriendModel>(suggestList));
			}
			return;
		}
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/Suggest", MessageData.Data(), OnSuggest, OnError);
	}

	public void RequestFriend(string friendCharacterId)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/Request", MessageData.Data("FriendCharacterId", friendCharacterId), OnRequestFriend, OnError);
	}

	public void AcceptFriend(string friendApplyId)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/Accept", MessageData.Data("FriendApplyId", friendApplyId), OnAcceptFriend, OnError);
	}

	public void AcceptAll()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/AcceptAll", MessageData.Data(), OnAcceptAll, OnError);
	}

	public void DeleteFriend(string friendId)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/Delete", MessageData.Data("FriendId", friendId), OnDeleteFriend, OnError);
	}

	// 받은 친구 신청 거절
	public void DeleteFriendApply(string friendApplyId)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/Delete/Request", MessageData.Data("FriendApplyId", friendApplyId), OnDeleteFriendApply, OnError);
	}

	public void FindFriend(string characterName)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Friend/Find", MessageData.Data("CharacterName", characterName), OnFindFriend, OnError);
	}
	#endregion

	#region Responses
	private void OnFriendList(string data)
	{
		FriendListModel model = JsonMapper.ToObject<FriendListModel>(data);
		// Null lists from the server become empty lists, so later Find and RemoveAll calls on them
		// do not throw.
		friendList = model.friendList ?? new List<FriendModel>();
		friendApplyList = model.friendApplyList ?? new List<FriendApplyModel>();

		// 지난 하루 안에 스태미나를 보낸 친구는 staminaAvlTime 이 아직 오지 않았다.
		long now = TimeUtil.GetCurrentUnixTime();
		// staminaAvlTime is compared with the value TimeUtil.GetCurrentUnixTime returns, so both
		// must use the same unit.
		staminaSendCount = friendList.FindAll(obj => obj.staminaAvlTime > now).Count;

		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateFriendList(friendList, friendApplyList);
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateNewFriendMark();
		}
	}

	private void OnSuggest(string data)
	{
		FriendListModel model = JsonMapper.ToObject<FriendListModel>(data);
		suggestList = model.friendList ?? new List<FriendModel>();
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateRecommendedFriendList(new List<FriendModel>(suggestList));
		}
	}

	private void OnRequestFriend(string data)
	{
		FriendResponseModel model = JsonMapper.ToObject<FriendResponseModel>(data);
		// On any status other than success, requestedId stays null. The suggestions are then left
		// as they are, and the lobby receives null.
		string requestedId = (model.status == FriendResponseModel.Status.StatusSuccess) ? model.characterId : null;
		if (requestedId != null && suggestList != null)
		{
			suggestList.RemoveAll(obj => obj.id == requestedId);
		}
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnFriendRequest(requestedId);
		}
	}

	private void OnAcceptFriend(string data)
	{
		FriendResponseModel model = JsonMapper.ToObject<FriendResponseModel>(data);
		if (model.status != FriendResponseModel.Status.StatusSuccess)
		{
			// A failed accept leaves both lists untouched and only shows the common friend error.
			UI_OnFriendError(UILobbyManager.ErrorType.FriendCommon);
			return;
		}
		friendApplyList.RemoveAll(obj => obj.id == model.friendApplyId);
		if (model.friend != null)
		{
			// Any entry with the same id is removed before adding, so accepting never leaves the
			// friend in the list twice.
			friendList.RemoveAll(obj => obj.id == model.friend.id);
			friendList.Add(model.friend);
		}
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnFriendAccept(model.friendApplyId, model.friend);
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateNewFriendMark();
		}
	}

	private void OnAcceptAll(string data)
	{
		FriendResponseListModel model = JsonMapper.ToObject<FriendResponseListModel>(data);
		List<string> success = model.successFriendApplyList ?? new List<string>();
		List<string> fail = model.failFriendApplyList ?? new List<string>();
		if (model.friendList != null)
		{
			// The friend list is replaced only when the reply carries one; otherwise the list
			// already held is kept and passed to the lobby.
			friendList = model.friendList;
		}
		// 실패한 신청은 다시 수락할 수 있게 남긴다.
		friendApplyList.RemoveAll(obj => success.Contains(obj.id));
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnFriendAcceptAll(success, fail, friendList);
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateNewFriendMark();
		}
	}

	private void OnDeleteFriend(string data)
	{
		FriendResponseModel model = JsonMapper.ToObject<FriendResponseModel>(data);
		friendList.RemoveAll(obj => obj.id == model.friendId);
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnFriendDelete(model.friendId);
		}
	}

	private void OnDeleteFriendApply(string data)
	{
		FriendResponseModel model = JsonMapper.ToObject<FriendResponseModel>(data);
		friendApplyList.RemoveAll(obj => obj.id == model.friendApplyId);
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			// 받은 신청 탭에서는 친구창이 같은 결과 함수로 목록을 지운다.
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnFriendDelete(model.friendApplyId);
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateNewFriendMark();
		}
	}

	private void OnFindFriend(string data)
	{
		FriendResponseModel model = JsonMapper.ToObject<FriendResponseModel>(data);
		// When no character is found, only the not-found error is shown and UI_OnFriendFind is not
		// called.
		if (model.friend == null)
		{
			UI_OnFriendError(UILobbyManager.ErrorType.FriendNotFoundCharacter);
			return;
		}
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnFriendFind(model);
		}
	}

	/// <summary>
	/// A friend error code of the server (UILobbyManager.ErrorType) is shown by the lobby; any other
	/// code goes on to the common error handling.
	/// </summary>
	private bool OnError(GeneralErrorModel errorModel)
	{
		// Codes of zero or below, and codes that are not a UILobbyManager.ErrorType value, return
		// false, which leaves the error to the common handler. Returning true marks the error as
		// handled here.
		if (errorModel.ErrorCode <= 0 || !Enum.IsDefined(typeof(UILobbyManager.ErrorType), errorModel.ErrorCode))
		{
			return false;
		}
		UI_OnFriendError((UILobbyManager.ErrorType)errorModel.ErrorCode);
		return true;
	}

	private void UI_OnFriendError(UILobbyManager.ErrorType errorType)
	{
		// Errors are dropped silently when the lobby is not initialized.
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnFriendError(errorType);
		}
	}
	#endregion
}
