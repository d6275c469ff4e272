/*
 * Every request goes to a Mail endpoint through NetworkManager.RequestAuto, and its reply is
 * parsed with JsonMapper inside the callback before any state changes. SetMailList builds four new
 * lists on each refresh, so a caller still holding a list taken earlier keeps the old one. The
 * new-mail flags come from comparing unread mails' sendTime with a last-seen time stored through
 * PlayerPrefsManager. After Read and Delete, the lobby UI and the shortcut controller are each
 * told only when their IsInit is true.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;

/// <summary>
/// 현재 캐릭터의 메일함. 메일함 탭 네 개(스트라이커, 스태미나, 계정, 캐릭터)의 목록과 새 메일 표시를
/// 들고 있고, 받기·삭제·스태미나 보내기를 서버에 요청한 뒤 결과를 캐릭터와 화면에 반영한다.
/// </summary>
public class MailContainer
{
	public List<Mail> strikerMailList = new List<Mail>();
	public List<Mail> staminaMailList = new List<Mail>();
	public List<Mail> accountMailList = new List<Mail>();
	public List<Mail> characterMailList = new List<Mail>();

	public bool strikerNew;
	public bool staminaNew;
	public bool accountNew;
	public bool characterNew;

	// 메일을 받아 첨부물을 얻을 때마다 알린다.
	public event System.Action<Mail> MailUpdated;

	/// <summary>
	/// Any type other than STRIKER, STAMINA and ACCOUNT falls to characterMailList, so EVENT mails
	/// live in the character tab.
	/// </summary>
	public List<Mail> GetList(Mail.Type type)
	{
		switch (type)
		{
		case Mail.Type.STRIKER:
			return strikerMailList;
		case Mail.Type.STAMINA:
			return staminaMailList;
		case Mail.Type.ACCOUNT:
			return accountMailList;
		default:
			return characterMailList;
		}
	}

	/// <summary>
	/// Walks the list of every enum value and returns the first match, or null; characterMailList
	/// may be searched more than once because several types map to it.
	/// </summary>
	public Mail Find(string mailId)
	{
		foreach (Mail.Type type in Enum.GetValues(typeof(Mail.Type)))
		{
			Mail mail = GetList(type).Find(obj => obj.mailId == mailId);
			if (mail != null)
			{
				return mail;
			}
		}
		return null;
	}

	#region List
	public void GetMailList()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Mail/List", MessageData.Data(), delegate(string data)
		{
			SetMailList(data);
			if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
			{
				SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnMailList();
			}
		});
	}

	/// <summary>
	/// Same request as GetMailList, but control goes to callback instead of the lobby screen; a
	/// null callback is allowed.
	/// </summary>
	public void GetMailListFromShortCut(System.Action callback)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Mail/List", MessageData.Data(), delegate(string data)
		{
			SetMailList(data);
			if (callback != null)
			{
				callback();
			}
		});
	}

	// 목록과 새 메일 표시만 새로 받는다.
	public void UpdateMailList()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Mail/List", MessageData.Data(), SetMailList);
	}

	/// <summary>
	/// Each mail goes to the list of its own mailType; a null mailList leaves all four lists empty,
	/// and the flags are recomputed either way.
	/// </summary>
	private void SetMailList(string data)
	{
		MailListModel model = JsonMapper.ToObject<MailListModel>(data);
		strikerMailList = new List<Mail>();
		staminaMailList = new List<Mail>();
		accountMailList = new List<Mail>();
		characterMailList = new List<Mail>();
		if (model.mailList != null)
		{
			foreach (Mail mail in model.mailList)
			{
				GetList(mail.mailType).Add(mail);
			}
		}
		UpdateNewMarks();
	}

	/// <summary>
	/// The tab of this type has been looked at: its unread mails are no longer new.
	/// </summary>
	public void SetMail(Mail.Type type)
	{
		// Starting from the stored time keeps it from going backwards: stored 500 with mails sent
		// at 300 and 450 stays 500. The mails' read state is not changed here.
		long newest = GetLastSeenTime(type);
		foreach (Mail mail in GetList(type))
		{
			newest = Math.Max(newest, mail.sendTime);
		}
		SetLastSeenTime(type, newest);
		UpdateNewMarks();
	}

	private string LastSeenKey(Mail.Type type)
	{
		// The key is PlayerPrefsManager.Mail followed by the enum name, so each tab keeps its own
		// time.
		return PlayerPrefsManager.Mail + type.ToString();
	}

	// 계정 메일은 계정 단위로, 나머지는 캐릭터 단위로 기억한다.
	private long GetLastSeenTime(Mail.Type type)
	{
		// A missing or unparsable value counts as 0, so every unread mail of that tab counts as
		// new.
		string text = (type == Mail.Type.ACCOUNT)
			? SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount(LastSeenKey(type), "0")
			: SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString(LastSeenKey(type), "0");
		long time;
		return long.TryParse(text, out time) ? time : 0;
	}

	private void SetLastSeenTime(Mail.Type type, long time)
	{
		if (type == Mail.Type.ACCOUNT)
		{
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetStringAccount(LastSeenKey(type), time.ToString());
		}
		else
		{
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString(LastSeenKey(type), time.ToString());
		}
	}

	private bool IsNew(Mail.Type type)
	{
		long lastSeen = GetLastSeenTime(type);
		// A mail lights the mark only while unread and sent after the last-seen time.
		return GetList(type).Exists(obj => !obj.read && obj.sendTime > lastSeen);
	}

	private void UpdateNewMarks()
	{
		strikerNew = IsNew(Mail.Type.STRIKER);
		staminaNew = IsNew(Mail.Type.STAMINA);
		accountNew = IsNew(Mail.Type.ACCOUNT);
		// EVENT is checked because GetList maps it to characterMailList.
		characterNew = IsNew(Mail.Type.EVENT);

		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateNewMailMark();
		}
		if (SingletonMonoBehaviour<ShortCutController>.IsInit)
		{
			SingletonMonoBehaviour<ShortCutController>.Instance.OnUpdateNewMailMark();
		}
	}
	#endregion

	#region Stamina
	/// <summary>
	/// A friend can get one stamina gift a day, while gifts are left today.
	/// </summary>
	public bool IsAbleToSendStamina(string friendId)
	{
		FriendContainer friendContainer = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer;
		FriendModel friend = friendContainer.friendList.Find(obj => obj.id == friendId);
		if (friend == null)
		{
			return false;
		}
		// A friend not in the friend list can never be sent stamina; otherwise the friend's
		// staminaAvlTime must have passed and gifts must be left.
		return friend.staminaAvlTime <= TimeUtil.GetCurrentUnixTime() && friendContainer.staminaGiftLeft > 0;
	}

	public void SendStamina(string friendId)
	{
		// Nothing is checked here; callers are expected to ask IsAbleToSendStamina first.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Mail/Send", MessageData.Data("FriendId", friendId, "MailType", (int)Mail.Type.STAMINA), OnSendStamina);
	}

	private void OnSendStamina(string data)
	{
		MailResponseModel model = JsonMapper.ToObject<MailResponseModel>(data);
		FriendContainer friendContainer = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer;
		// The friend is taken from the server's reply, not from the request; if it is gone, counts
		// stay as they are but the UI is still told.
		FriendModel friend = friendContainer.friendList.Find(obj => obj.id == model.friendId);
		if (friend != null)
		{
			friend.SetStaminaSendTime(TimeUtil.GetCurrentUnixTime());
			++friendContainer.staminaSendCount;
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateDailyQuestList(Stage.Quest.UIStruct.ConditionType.SendStaminaToFriends);
		}
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnMailSend(model);
		}
	}
	#endregion

	#region Read / Delete
	public void Read(string mailId, Mail.Type type)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Mail/Read", MessageData.Data("MailId", mailId, "MailType", (int)type), delegate(string data)
		{
			OnRead(mailId, type, data);
		});
	}

	/// <summary>
	/// The attachments come to the character: stamina, the ticket counts the server returns, gold
	/// and cash of the mail's values, and the changed inventory.
	/// </summary>
	private void OnRead(string mailId, Mail.Type type, string data)
	{
		MailResponseModel model = JsonMapper.ToObject<MailResponseModel>(data);
		// The mail is looked up across all lists, while type alone picks the reward branch below.
		Mail mail = Find(mailId);
		if (mail != null)
		{
			if (mail.read)
			{
				// An already-read mail stops everything, including inventory and UI updates, so a
				// repeated reply grants nothing twice.
				return;
			}
			mail.read = true;
			switch (type)
			{
			case Mail.Type.STAMINA:
				// Stamina comes from value1; STRIKER and any other unlisted type grants nothing
				// locally.
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina += mail.value1;
				break;
			case Mail.Type.EVENT:
			case Mail.Type.ACCOUNT:
				SingletonMonoBehaviour<PlayerManager>.Instance.gold += mail.value1;
				SingletonMonoBehaviour<AccountManager>.Instance.Cash += mail.value2;
				break;
			}
		}
		// Set from the reply even when the mail was not found.
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount = model.monsterWaveCount;

		if (!model.updatedInventory.IsNullOrEmpty())
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(model.updatedInventory);
		}
		if (mail != null && MailUpdated != null)
		{
			MailUpdated(mail);
		}
		UpdateNewMarks();

		// Picks which UI overload runs, so the screens show gained items only when the server
		// reported some.
		bool hasItems = !model.updatedInventory.IsNullOrEmpty() || !model.gainItemList.IsNullOrEmpty();
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			if (hasItems)
			{
				SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnMailRead(type, mailId, model.gainItemList);
			}
			else
			{
				SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnMailRead(type, mailId);
			}
		}
		if (SingletonMonoBehaviour<ShortCutController>.IsInit)
		{
			if (hasItems)
			{
				SingletonMonoBehaviour<ShortCutController>.Instance.OnMailRead(type, mailId, model.updatedInventory, model.gainItemList);
			}
			else
			{
				SingletonMonoBehaviour<ShortCutController>.Instance.OnMailRead(type, mailId);
			}
		}
	}

	public void Delete(string mailId, Mail.Type type)
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Mail/Delete", MessageData.Data("MailId", mailId, "MailType", (int)type), delegate(string data)
		{
			MailResponseModel model = JsonMapper.ToObject<MailResponseModel>(data);
			// Removes by the id in the reply from the list of the given type only; a type that
			// does not match the mail's list removes nothing.
			GetList(type).RemoveAll(obj => obj.mailId == model.mailId);
			UpdateNewMarks();
			if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
			{
				SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnMailDelete(type, model.mailId);
			}
			if (SingletonMonoBehaviour<ShortCutController>.IsInit)
			{
				SingletonMonoBehaviour<ShortCutController>.Instance.OnMailDelete(type, model.mailId);
			}
		});
	}
	#endregion
}
