/*
 * Serves the friend routes offline against the characters of the single mock account. Handle
 * compares the URL with each route and calls the matching private method. That method finds the
 * calling character from the URL with MockItemNetworkHandler.FindCharacter, reads its params and
 * answers with LitJson. Friend lists, open applications, the last application id and stamina gift
 * times all live in MockDatabase.modeRecords, reached through the static properties below. Because
 * of that, every instance and the static helpers RecordStaminaSend, CanSendStamina and IsFriend
 * share one state. Each friendship is stored on both sides, and a character's list is capped by
 * GetFriendMax.
 */
using KritikaMobile.Network.Model;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Handles friend routes offline and returns false for any other URL. The offline world's
	/// players are the mock account's characters: any other character can be suggested, asked and
	/// befriended. Friendships, open applications and stamina gifts are kept in MockDatabase.modeRecords.
	/// </summary>
	public class MockFriendNetworkHandler
	{
		/// <summary>
		/// The caller supplies this to test a URL against a route template; Handle relies on it for
		/// every route.
		/// </summary>
		public delegate bool MatchUrl(string url, string path);

		/// <summary>
		/// One open friend application, kept until it is accepted, refused or cleared once a day
		/// old.
		/// </summary>
		public class Apply
		{
			/// <summary>
			/// A numeric string taken from the incremented modeRecords.lastApplyId, so ids do not
			/// repeat while those records last.
			/// </summary>
			public string id;
			public string fromCharacterId;
			public string toCharacterId;
			/// <summary>
			/// Set from MockModeRecords.NowUnixTime. DeleteRequestsAll compares it against
			/// STAMINA_SEND_INTERVAL, and GetList reports it as lastAccessTime.
			/// </summary>
			public long time;
		}

		// 캐릭터 id -> 친구 캐릭터 id
		private static Dictionary<string, List<string>> friends { get { return MockDatabase.Instance.modeRecords.friends; } }
		private static List<Apply> applies { get { return MockDatabase.Instance.modeRecords.applies; } }
		// "보낸 캐릭터>받은 캐릭터" -> 스태미나를 보낸 시간 (ms)
		private static Dictionary<string, long> staminaSendTimes { get { return MockDatabase.Instance.modeRecords.staminaSendTimes; } }

		// 하루에 한 번 스태미나를 보낼 수 있다 (ms). 받은 친구 신청도 하루가 지나면 지워진다.
		private const long STAMINA_SEND_INTERVAL = 24L * 60 * 60 * 1000;

		/// <summary>
		/// Returns true when a friend route matched and was answered through onResponse or onError.
		/// For every other URL it returns false and calls no callback.
		/// </summary>
		public bool Handle(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/friend/list"))
			{
				GetList(url, param, onResponse);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/request"))
			{
				Request(url, param, onResponse, onError);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/accept"))
			{
				Accept(url, param, onResponse);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/delete"))
			{
				Delete(url, param, onResponse);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/find"))
			{
				Find(url, param, onResponse);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/accept/all"))
			{
				AcceptAll(url, param, onResponse);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/suggest"))
			{
				Suggest(url, param, onResponse);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/delete/request"))
			{
				DeleteRequest(url, param, onResponse);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/delete/requests/all"))
			{
				DeleteRequestsAll(url, param, onResponse);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Answers the character of that name (not oneself) as a friend-to-be, or no friend.
		/// </summary>
		void Find(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			// The name must match exactly and the first hit is used. A missing caller, an unknown
			// name or the caller's own name gives StatusFail.
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			string name = param["CharacterName"] as string;
			CharacterModel target = MockDatabase.Instance.accountModel.characters.Find(obj => obj.name == name);

			FriendResponseModel model = new FriendResponseModel();
			if (me != null && target != null && target.id != me.id)
			{
				model.status = FriendResponseModel.Status.StatusSuccess;
				model.characterId = target.id;
				model.friend = ToFriend(me, target);
			}
			else
			{
				model.status = FriendResponseModel.Status.StatusFail;
			}
			onResponse(JsonMapper.ToJson(model));
		}

		void Delete(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			string friendId = param["FriendId"] as string;

			FriendResponseModel model = new FriendResponseModel();
			model.friendId = friendId;
			model.status = FriendResponseModel.Status.StatusFail;
			// Remove returns false when friendId is not on the caller's list; then nothing changes
			// and StatusFail goes back. Otherwise the caller is also taken off the friend's list.
			if (me != null && GetFriends(me.id).Remove(friendId))
			{
				GetFriends(friendId).Remove(me.id);
				model.status = FriendResponseModel.Status.StatusSuccess;
			}
			onResponse(JsonMapper.ToJson(model));
		}

		void Accept(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			string applyId = param["FriendApplyId"] as string;

			FriendResponseModel model = new FriendResponseModel();
			model.friendApplyId = applyId;
			model.status = FriendResponseModel.Status.StatusFail;
			// The application must be addressed to the caller, so a matching id sent to another
			// character is not found. Even when it is found, MakeFriends can refuse because either
			// list is full, and the application then stays open.
			Apply apply = applies.Find(obj => obj.id == applyId && me != null && obj.toCharacterId == me.id);
			if (apply != null && MakeFriends(me, apply))
			{
				// The sender is looked up again only for the reply; MakeFriends has already
				// checked that it exists.
				CharacterModel friend = MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == apply.fromCharacterId);
				model.status = FriendResponseModel.Status.StatusSuccess;
				model.friend = ToFriend(me, friend);
			}
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Accepts every open application while the friend list has room; the rest fail and stay.
		/// </summary>
		void AcceptAll(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			FriendResponseListModel model = new FriendResponseListModel();
			model.successFriendApplyList = new List<string>();
			model.failFriendApplyList = new List<string>();
			if (me != null)
			{
				// FindAll returns a new list, so MakeFriends can remove accepted applications from
				// applies without disturbing this loop.
				foreach (Apply apply in applies.FindAll(obj => obj.toCharacterId == me.id))
				{
					if (MakeFriends(me, apply))
					{
						model.successFriendApplyList.Add(apply.id);
					}
					else
					{
						model.failFriendApplyList.Add(apply.id);
					}
				}
				model.friendList = ToFriendList(me);
			}
			// complete is true only when no application failed. That includes a missing caller,
			// who gets both lists empty.
			model.complete = model.failFriendApplyList.Count == 0;
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Applies to another character: not oneself, not a friend, not asked twice, and only while
		/// both friend lists have room. A refusal is the friend error code the lobby shows.
		/// </summary>
		void Request(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			string targetId = param["FriendCharacterId"] as string;
			CharacterModel target = MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == targetId);

			// FriendCommon stands for no refusal. The checks run in order and the first that holds
			// picks the error, so a caller who is both full and already a friend gets
			// FriendAlreadyExist.
			UILobbyManager.ErrorType refusal = UILobbyManager.ErrorType.FriendCommon;
			if (me == null || target == null) refusal = UILobbyManager.ErrorType.FriendNotFound;
			else if (target.id == me.id) refusal = UILobbyManager.ErrorType.FriendSameAccount;
			else if (GetFriends(me.id).Contains(target.id)) refusal = UILobbyManager.ErrorType.FriendAlreadyExist;
			else if (applies.Exists(obj => obj.fromCharacterId == me.id && obj.toCharacterId == target.id)) refusal = UILobbyManager.ErrorType.FriendAlreadyRequest;
			else if (applies.Exists(obj => obj.fromCharacterId == target.id && obj.toCharacterId == me.id)) refusal = UILobbyManager.ErrorType.FriendHaveRequestFromHim;
			else if (GetFriends(me.id).Count >= GetFriendMax(me)) refusal = UILobbyManager.ErrorType.FriendMaxSelf;
			else if (GetFriends(target.id).Count >= GetFriendMax(target)) refusal = UILobbyManager.ErrorType.FriendMaxTarget;
			if (refusal != UILobbyManager.ErrorType.FriendCommon)
			{
				onError(MockModeRecords.Error((int)refusal, refusal.ToString()));
				return;
			}

			Apply apply = new Apply();
			// This is a pre-increment: with lastApplyId at 4, the new application gets id 5 and
			// the counter stays at 5.
			apply.id = (++MockDatabase.Instance.modeRecords.lastApplyId).ToString();
			apply.fromCharacterId = me.id;
			apply.toCharacterId = target.id;
			apply.time = MockModeRecords.NowUnixTime;
			applies.Add(apply);

			FriendResponseModel model = new FriendResponseModel();
			model.characterId = targetId;
			model.status = FriendResponseModel.Status.StatusSuccess;
			// The returned id is the one Accept and DeleteRequest later take as FriendApplyId.
			model.friendApplyId = apply.id;
			onResponse(JsonMapper.ToJson(model));
		}

		void GetList(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			FriendListModel model = new FriendListModel();
			// Both lists start empty, so a missing caller still gets a well-formed reply with no
			// entries.
			model.friendList = new List<FriendModel>();
			model.friendApplyList = new List<FriendApplyModel>();
			if (me != null)
			{
				model.friendList = ToFriendList(me);
				foreach (Apply apply in applies.FindAll(obj => obj.toCharacterId == me.id))
				{
					CharacterModel from = MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == apply.fromCharacterId);
					// An application whose sender no longer exists is left out of the reply but
					// stays in applies.
					if (from == null)
					{
						continue;
					}
					FriendApplyModel applyModel = new FriendApplyModel();
					applyModel.id = apply.id;
					applyModel.characterName = from.name;
					applyModel.characterLevel = from.level;
					applyModel.classType = from.classType;
					applyModel.power = from.power;
					applyModel.lastAccessTime = apply.time;
					model.friendApplyList.Add(applyModel);
				}
			}
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// The other characters that are neither friends nor already asked.
		/// </summary>
		void Suggest(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			FriendListModel model = new FriendListModel();
			model.friendList = new List<FriendModel>();
			if (me != null)
			{
				foreach (CharacterModel other in MockDatabase.Instance.accountModel.characters)
				{
					// Characters who have applied to the caller are not skipped, so they can still
					// be suggested.
					if (other.id == me.id || GetFriends(me.id).Contains(other.id)
						|| applies.Exists(obj => obj.fromCharacterId == me.id && obj.toCharacterId == other.id))
					{
						continue;
					}
					model.friendList.Add(ToFriend(me, other));
				}
			}
			onResponse(JsonMapper.ToJson(model));
		}

		// 받은 친구 신청 하나 거절
		void DeleteRequest(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			string applyId = param["FriendApplyId"] as string;
			FriendResponseModel model = new FriendResponseModel();
			model.friendApplyId = applyId;
			// RemoveAll counts only applications addressed to the caller, so an id sent to another
			// character fails.
			model.status = (me != null && applies.RemoveAll(obj => obj.id == applyId && obj.toCharacterId == me.id) > 0)
				? FriendResponseModel.Status.StatusSuccess : FriendResponseModel.Status.StatusFail;
			onResponse(JsonMapper.ToJson(model));
		}

		// 로비가 하루에 한 번 보낸다: 받은 지 하루가 지난 신청을 지운다.
		void DeleteRequestsAll(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			CharacterModel me = MockItemNetworkHandler.FindCharacter(url);
			FriendResponseListModel model = new FriendResponseListModel();
			model.successFriendApplyList = new List<string>();
			if (me != null)
			{
				// An application is old once a full day has passed: one sent at t ms goes at t +
				// 86,400,000 or later. The same predicate is used twice, so the ids reported are
				// exactly the ones removed.
				Predicate<Apply> old = obj => obj.toCharacterId == me.id && obj.time + STAMINA_SEND_INTERVAL <= MockModeRecords.NowUnixTime;
				foreach (Apply apply in applies.FindAll(old))
				{
					model.successFriendApplyList.Add(apply.id);
				}
				applies.RemoveAll(old);
			}
			// complete is always true here, even with no caller or nothing removed.
			model.complete = true;
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Records a stamina gift (mail/send): the receiver can get the next one a day later.
		/// </summary>
		public static void RecordStaminaSend(string fromCharacterId, string toCharacterId)
		{
			// The key joins sender and receiver with >, so a gift in each direction is tracked
			// separately, and a new gift overwrites the old time.
			staminaSendTimes[fromCharacterId + ">" + toCharacterId] = MockModeRecords.NowUnixTime;
		}

		public static bool IsFriend(string characterId, string friendId)
		{
			// GetFriends adds an empty entry for an unknown id, so this check also records that id
			// in friends.
			return GetFriends(characterId).Contains(friendId);
		}

		public static bool CanSendStamina(string fromCharacterId, string toCharacterId)
		{
			long sendTime;
			// True when no gift was recorded or a day has passed since it: a gift at 1,000 ms
			// allows the next one from 86,401,000 ms.
			return !staminaSendTimes.TryGetValue(fromCharacterId + ">" + toCharacterId, out sendTime) || sendTime + STAMINA_SEND_INTERVAL <= MockModeRecords.NowUnixTime;
		}

		private bool MakeFriends(CharacterModel me, Apply apply)
		{
			CharacterModel from = MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == apply.fromCharacterId);
			// Both sides are checked against their own caps before anything changes, so a refusal
			// leaves the application and both lists as they were.
			if (from == null || GetFriends(me.id).Count >= GetFriendMax(me) || GetFriends(from.id).Count >= GetFriendMax(from))
			{
				return false;
			}
			applies.Remove(apply);
			// The Contains checks keep the lists free of duplicates if the two characters were
			// already friends.
			if (!GetFriends(me.id).Contains(from.id)) GetFriends(me.id).Add(from.id);
			if (!GetFriends(from.id).Contains(me.id)) GetFriends(from.id).Add(me.id);
			return true;
		}

		private List<FriendModel> ToFriendList(CharacterModel me)
		{
			List<FriendModel> list = new List<FriendModel>();
			foreach (string friendId in GetFriends(me.id))
			{
				// A friend id with no character left still yields an entry: ToFriend returns a
				// blank model, and its id and deleted flag are filled in below.
				CharacterModel friend = MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == friendId);
				FriendModel model = ToFriend(me, friend);
				if (friend == null)
				{
					// 지워진 캐릭터
					model.id = friendId;
					model.deleted = true;
				}
				list.Add(model);
			}
			return list;
		}

		/// <summary>
		/// A null character gives an empty model. accountLevel comes from the account, since every
		/// player here is one of its characters, and lastAccessTime is always now.
		/// </summary>
		private FriendModel ToFriend(CharacterModel me, CharacterModel character)
		{
			FriendModel friend = new FriendModel();
			if (character == null)
			{
				return friend;
			}
			friend.id = character.id;
			friend.name = character.name;
			friend.level = character.level;
			friend.accountLevel = MockDatabase.Instance.accountModel.level;
			friend.classType = character.classType;
			friend.order = character.order;
			friend.power = character.power;
			friend.lastAccessTime = MockModeRecords.NowUnixTime;
			friend.skillList = character.skillList;
			friend.skillSlotList = character.skillSlots;
			friend.meteorSet = character.meteorSet;
			friend.equipments = MockCommonNetworkHandler.Equipments(character);
			// If more than one equipment has the WEAPON part, the last one with item data sets
			// weaponMesh.
			foreach (Common.Equipment equipment in friend.equipments)
			{
				if (equipment.equipPart == (int)StaticData.ItemData.Equip.PartType.WEAPON && StaticData.StaticDataManager.Instance.itemInfo.ContainKey(equipment.itemId))
				{
					friend.weaponMesh = StaticData.StaticDataManager.Instance.itemInfo[equipment.itemId].EquipInfo.MeshPath;
				}
			}
			long sendTime;
			// staminaAvlTime is set only after a gift from the caller to this character, and it is
			// the time from which the next gift is possible.
			if (me != null && staminaSendTimes.TryGetValue(me.id + ">" + character.id, out sendTime))
			{
				friend.staminaAvlTime = sendTime + STAMINA_SEND_INTERVAL;
			}
			return friend;
		}

		/// <summary>
		/// Creates and stores an empty list on first use, so callers always get the live list, and
		/// additions or removals persist in modeRecords.
		/// </summary>
		private static List<string> GetFriends(string characterId)
		{
			List<string> list;
			if (!friends.TryGetValue(characterId, out list))
			{
				list = new List<string>();
				friends.Add(characterId, list);
			}
			return list;
		}

		/// <summary>
		/// Friends allowed at the character's level (the last FriendData row it has reached).
		/// </summary>
		private static int GetFriendMax(CharacterModel character)
		{
			// Keeps the Max of the highest row Level not above the character's level. With rows at
			// levels 1, 20 and 40, a level 25 character gets the level 20 row. On equal levels the
			// later row wins. With no table, or no row reached, the cap is 0.
			int max = 0;
			int bestLevel = int.MinValue;
			StaticData.FriendData data = StaticData.StaticDataManager.Instance.friendMaxInfo;
			if (data == null)
			{
				return max;
			}
			foreach (StaticData.FriendMaxData row in data.FriendMaxDataList)
			{
				if (row.Level <= character.level && row.Level >= bestLevel)
				{
					bestLevel = row.Level;
					max = row.Max;
				}
			}
			return max;
		}
	}
}
