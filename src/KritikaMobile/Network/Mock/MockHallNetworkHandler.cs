using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the character hall offline from MockDatabase's account: the name check, the delete
	/// check and the delete, the main/support order and opening a locked class with cash; and the
	/// lobby's play-time reward. Refusals go to onError with the server's codes, as the hall's error
	/// handlers read them.
	/// </summary>
	public class MockHallNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		// 캐릭터 이름 규칙 (글자 수)
		public const int NAME_MIN_LENGTH = 2;
		public const int NAME_MAX_LENGTH = 12;

		// 이름 검사 실패 코드 (CharacterCreate.NameError* 와 같은 값)
		public const string NameErrorOutOfForm = "outofform";
		public const string NameErrorInvalidLength = "INVALID_LENGTH";
		public const string NameErrorSpecialCharacter = "SPECIAL_CHARACTER";
		public const string NameErrorInvalidCharset = "INVALID_CHARSET";
		public const string NameErrorIncompleteKo = "INCOMPLETE_KO";
		public const string NameErrorInvalidWord = "INVALID_WORD";
		public const string NameErrorDuplication = "duplication";

		// 삭제 확인에서 삭제할 수 있을 때의 errorCode (0, 1 은 거절 코드), 없는 캐릭터의 errorCode
		private const int DeleteAllowed = -1;
		private const int DeleteNoCharacter = 2;

		// GeneralErrorModel.ErrorCode when the refusal has no server code
		private const int NoErrorCode = -1;

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/checkDuplicateName"))
			{
				string name = param["CharacterName"] as string;
				CheckDuplicationNameModel model = new CheckDuplicationNameModel();
				if (CheckNameForm(name) != null)
				{
					model.errorCode = NameErrorOutOfForm;
				}
				else if (IsNameTaken(name))
				{
					model.errorCode = NameErrorDuplication;
				}
				else
				{
					model.success = true;
				}
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/checkDelete"))
			{
				CharacterModel character = MockModeRecords.FindCharacter(MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/checkDelete", url, 1));
				DeleteCharacterModel model = new DeleteCharacterModel();
				model.errorCode = CheckDelete(character);
				model.success = model.errorCode == DeleteAllowed;
				onResponse(ToJson(model));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/delete"))
			{
				CharacterModel character = MockModeRecords.FindCharacter(MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/delete", url, 1));
				DeleteCharacterModel model = new DeleteCharacterModel();
				model.errorCode = CheckDelete(character);
				if (model.errorCode == DeleteAllowed)
				{
					Delete(MockDatabase.Instance.accountModel, character, model);
				}
				onResponse(ToJson(model));
				return true;
			}

			if (matchUrl(url, "account/{0}/updateOrder"))
			{
				UpdateOrder(MockDatabase.Instance.accountModel, param["characterId"] as string, Convert.ToInt32(param["order"]), onResponse, onError);
				return true;
			}

			if (matchUrl(url, "account/{0}/shop/openclass"))
			{
				BuyOpenClassType(MockDatabase.Instance.accountModel, (ClassData.ClassType)Convert.ToInt32(param["ClassType"]), onResponse, onError);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/reward/get/timeevent"))
			{
				CharacterModel character = MockModeRecords.FindCharacter(MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/reward/get/timeevent", url, 1));
				GetTimeEventReward(character, Convert.ToInt32(param["time"]), onResponse, onError);
				return true;
			}

			return false;
		}

		/// <summary>
		/// null when the name may be used; otherwise the first rule it breaks: 2 to 12 characters,
		/// letters and digits only, Latin, Hangul syllables, kana or CJK letters, no lone Korean
		/// jamo, no forbidden word.
		/// </summary>
		public static string CheckNameForm(string name)
		{
			if (name == null || name.Length < NAME_MIN_LENGTH || name.Length > NAME_MAX_LENGTH)
			{
				return NameErrorInvalidLength;
			}
			foreach (char c in name)
			{
				if (!char.IsLetterOrDigit(c))
				{
					return NameErrorSpecialCharacter;
				}
			}
			foreach (char c in name)
			{
				if (c >= '\u3131' && c <= '\u318E')
				{
					return NameErrorIncompleteKo;
				}
			}
			foreach (char c in name)
			{
				bool latin = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
				bool hangul = c >= '\uAC00' && c <= '\uD7A3';
				bool kana = c >= '\u3040' && c <= '\u30FF';
				bool cjk = c >= '\u4E00' && c <= '\u9FFF';
				if (!latin && !hangul && !kana && !cjk)
				{
					return NameErrorInvalidCharset;
				}
			}
			List<string> forbiddenWords = StaticDataManager.Instance.forbiddenWordChattingInfo;
			if (forbiddenWords != null)
			{
				string lower = name.ToLower();
				foreach (string word in forbiddenWords)
				{
					if (!string.IsNullOrEmpty(word) && lower.Contains(word))
					{
						return NameErrorInvalidWord;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Names are unique without regard to case.
		/// </summary>
		public static bool IsNameTaken(string name)
		{
			return MockDatabase.Instance.accountModel.characters.Exists(obj => string.Equals(obj.name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A character in a guild must leave it first (errorCode 1). An unknown character cannot
		/// be deleted either.
		/// </summary>
		private static int CheckDelete(CharacterModel character)
		{
			if (character == null)
			{
				return DeleteNoCharacter;
			}
			if (character.guildMember != null && character.guildMember.guildId > 0)
			{
				return DeleteCharacterModel.ErrorCodeGuildExist;
			}
			return DeleteAllowed;
		}

		/// <summary>
		/// Removes the character. Deleting the main character makes the highest-level remaining one
		/// main and clears the other slots; its equipped meteors go back to the account unequipped.
		/// </summary>
		private static void Delete(AccountModel account, CharacterModel character, DeleteCharacterModel model)
		{
			account.characters.Remove(character);
			model.success = true;

			if (character.order == (int)CharacterOrder.Main)
			{
				model.wasMain = true;
				CharacterModel newMain = null;
				foreach (CharacterModel other in account.characters)
				{
					if (newMain == null || other.level > newMain.level)
					{
						newMain = other;
					}
				}
				foreach (CharacterModel other in account.characters)
				{
					other.order = other == newMain ? (int)CharacterOrder.Main : (int)CharacterOrder.None;
				}
				model.newMainId = newMain == null ? string.Empty : newMain.id;
			}

			model.meteorList = new List<InventoryModel>();
			if (account.meteorList != null)
			{
				foreach (InventoryModel meteor in account.meteorList)
				{
					if (meteor.equipCharacterId == character.id)
					{
						meteor.equipCharacterId = null;
						meteor.equipSlot = 0;
						model.meteorList.Add(meteor);
					}
				}
			}
		}

		/// <summary>
		/// Puts the character in slot order (0 takes it out). A character already in that slot
		/// takes the moved character's old slot. Slots open once a character has reached the
		/// main-character level (or the account has them unlocked); a class may hold one slot;
		/// the main character changes at most once a day.
		/// </summary>
		private static void UpdateOrder(AccountModel account, string characterId, int order, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			CharacterModel character = MockModeRecords.FindCharacter(characterId);
			if (character == null)
			{
				MockItemNetworkHandler.Refuse(onError, (int)ERROR_CODE.NO_CHARACTER, "no character " + characterId);
				return;
			}
			if (order < (int)CharacterOrder.None || order > (int)CharacterOrder.Sub3)
			{
				MockItemNetworkHandler.Refuse(onError, (int)ERROR_CODE.ALREADY_USED_SLOT, "no slot " + order);
				return;
			}
			int unlockLevel = SingletonMonoBehaviour<GameUtilManager>.Instance.mainCharacterUnlockLevel;
			if (!account.unlockOrder && !account.characters.Exists(obj => obj.level >= unlockLevel))
			{
				MockItemNetworkHandler.Refuse(onError, (int)ERROR_CODE.LEVEL_IS_TOO_LOW, "slots open at level " + unlockLevel);
				return;
			}

			int oldOrder = character.order;
			CharacterModel holder = order == (int)CharacterOrder.None ? null : account.characters.Find(obj => obj.order == order && obj != character);

			if (order != (int)CharacterOrder.None && account.characters.Exists(obj => obj != character && obj != holder && obj.order != (int)CharacterOrder.None && IsSameClass(obj.classType, character.classType)))
			{
				MockItemNetworkHandler.Refuse(onError, (int)ERROR_CODE.ALREADY_USED_CLASS, "class already in a slot");
				return;
			}
			if (holder != null && oldOrder != (int)CharacterOrder.None && account.characters.Exists(obj => obj != character && obj != holder && obj.order != (int)CharacterOrder.None && IsSameClass(obj.classType, holder.classType)))
			{
				MockItemNetworkHandler.Refuse(onError, (int)ERROR_CODE.ALREADY_USED_CLASS, "class already in a slot");
				return;
			}

			bool mainChanges = (order == (int)CharacterOrder.Main || oldOrder == (int)CharacterOrder.Main) && order != oldOrder;
			DateTime now = DateTime.UtcNow;
			if (mainChanges && account.lastMainCharacterChanged > 0 && DateTimeOffset.FromUnixTimeMilliseconds(account.lastMainCharacterChanged).UtcDateTime.Date == now.Date)
			{
				MockItemNetworkHandler.Refuse(onError, (int)ERROR_CODE.MAIN_ALREADY_CHANGED, "main character changed today");
				return;
			}

			character.order = order;
			if (holder != null)
			{
				holder.order = oldOrder;
			}
			if (mainChanges)
			{
				account.lastMainCharacterChanged = new DateTimeOffset(now).ToUnixTimeMilliseconds();
			}

			AccountOrderModel model = new AccountOrderModel();
			model.lastMainCharacterChanged = account.lastMainCharacterChanged;
			model.characterOrderList = new List<CharacterOrderModel>();
			foreach (CharacterModel other in account.characters)
			{
				if (other.order != (int)CharacterOrder.None)
				{
					CharacterOrderModel orderModel = new CharacterOrderModel();
					orderModel.id = other.id;
					orderModel.order = other.order;
					model.characterOrderList.Add(orderModel);
				}
			}
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Awakened classes count as their base class.
		/// </summary>
		private static bool IsSameClass(ClassData.ClassType a, ClassData.ClassType b)
		{
			return ((int)a % 100) == ((int)b % 100);
		}

		/// <summary>
		/// Opens a locked class for its OpenCash (ClassOpenMission table), paid from the account's
		/// cash.
		/// </summary>
		private static void BuyOpenClassType(AccountModel account, ClassData.ClassType classType, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			ClassOpenMissionData.Mission mission = StaticDataManager.Instance.classOpenMission.Get(classType);
			if (mission == null)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "class " + classType + " cannot be opened");
				return;
			}
			if (account.openClassTypeList == null)
			{
				account.openClassTypeList = new List<int>();
			}
			if (!account.openClassTypeList.Contains((int)classType))
			{
				if (account.cash < mission.OpenCash)
				{
					MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.CashNotEnough, "not enough cash");
					return;
				}
				account.cash -= mission.OpenCash;
				account.openClassTypeList.Add((int)classType);
			}

			BuyOpenClassTypeModel model = new BuyOpenClassTypeModel();
			model.cash = account.cash;
			model.openClassType = (int)classType;
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// The lobby's play-time reward: time names a row of today's ConnectingTimeReward list
		/// (MockDatabase.timeRewardListIdx); bit i of MockDatabase.timeReward marks row i as taken.
		/// The row's first reward arrives as an event mail (gold in value1, cash in value2, an item
		/// attached).
		/// </summary>
		private static void GetTimeEventReward(CharacterModel character, int time, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			MockDatabase database = MockDatabase.Instance;
			List<ConnectingTimeReward.RewardData> rewardDataList = StaticDataManager.Instance.connectingTimeReward.getRewardDataList(database.timeRewardListIdx);
			int index = rewardDataList == null ? -1 : rewardDataList.FindIndex(obj => obj.rewardTime == time);
			if (character == null || index < 0)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "no play-time reward for " + time);
				return;
			}
			if ((database.timeReward & (1 << index)) != 0)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "play-time reward " + time + " already taken");
				return;
			}
			database.timeReward |= 1 << index;

			ConnectingTimeReward.RewardItem rewardItem = rewardDataList[index].rewardItems[0].rewardItem[0];
			Mail mail = MockMailNetworkHandler.SendSystemMail(character, Mail.Type.EVENT, "UI.Lobby.Popup.ConnectingReward.GetReward");
			MockMailNetworkHandler.Attach(mail, rewardItem.id, rewardItem.count, rewardItem.enhancLevel);

			RewardTimeEventModel model = new RewardTimeEventModel();
			model.timeReward = database.timeReward;
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// JsonMapper would also write DeleteCharacterModel's constants, which it then fails to read
		/// back; the reply holds the instance fields only.
		/// </summary>
		private static string ToJson(DeleteCharacterModel model)
		{
			JsonData reply = new JsonData();
			reply["wasMain"] = model.wasMain;
			reply["newMainId"] = model.newMainId;
			reply["success"] = model.success;
			reply["errorCode"] = model.errorCode;
			if (model.meteorList != null)
			{
				reply["meteorList"] = JsonMapper.ToObject(JsonMapper.ToJson(model.meteorList));
			}
			return reply.ToJson();
		}
	}
}
