/// <summary>
/// Mock mail network handler.
/// </summary>
namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Both lists start empty so GiveItem can append to them, and the reply carries them even when
	/// nothing is given.
	/// </summary>
	public class MockMailNetworkHandler
	{
		// 게임이 보내는 메일 (보상, 출석) 의 보낸 이: 메일 목록은 보낸 이를 번역해서 보인다.
		public const string SYSTEM_SENDER = "UI.Mail.Sender.System";

		/// <summary>
		/// 게임이 보내는 메일 하나 (보낸 이 SYSTEM_SENDER, 지금 보냄): 계정 메일은 계정 메일함에, 그 밖은 캐릭터의 메일함에
		/// 넣는다. 보상은 Attach 로 붙인다.
		/// </summary>
		public static Mail SendSystemMail(Model.CharacterModel character, Mail.Type type, string message)
		{
			MockDatabase database = SingletonMonoBehaviour<MockDatabase>.Instance;
			// Account mail goes to the database's shared list. The character is dereferenced only
			// for other types, so it may be null when type is ACCOUNT.
			System.Collections.Generic.List<Mail> box = type == Mail.Type.ACCOUNT ? database.accountMailList : character.mailList;
			long now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			Mail mail = new Mail();
			// The conditional covers only the prefix. For character 3, a time of 5000 ms and two
			// mails already in the box, the id is "mail_3_5000_2"; account mail gives
			// "account_5000_2". The trailing count keeps two mails sent to the same box in the
			// same millisecond apart.
			mail.mailId = (type == Mail.Type.ACCOUNT ? "account_" : "mail_" + character.id + "_") + now + "_" + box.Count;
			mail.mailType = type;
			mail.fromCharacterName = SYSTEM_SENDER;
			mail.message = message;
			mail.sendTime = now;
			box.Add(mail);
			return mail;
		}

		/// <summary>
		/// 보상 하나를 메일에 붙인다: 골드는 value1, 캐시는 value2 에 더하고, 그 밖의 아이템은 첨부로.
		/// </summary>
		public static void Attach(Mail mail, string itemId, int count, int enhanceLevel)
		{
			if (itemId == StaticData.StaticdataConstants.GOLD)
			{
				mail.value1 += count;
			}
			else if (itemId == StaticData.StaticdataConstants.CASH)
			{
				mail.value2 += count;
			}
			else
			{
				// Each call adds its own entry, so attaching the same item twice gives two entries
				// rather than one larger count. Gold and cash instead accumulate in value1 and
				// value2.
				Mail.MailItem item = new Mail.MailItem();
				item.itemId = itemId;
				item.count = count;
				item.enhanceLevel = enhanceLevel;
				mail.mailItemList.Add(item);
			}
		}

		public MockMailNetworkHandler()
		{
		}

		/// <summary>
		/// Tries each mail route in turn and returns false when none matches, so the connector can
		/// go on to its later handlers. MatchUrl needs equal segment counts, so "mail/delete" and
		/// "mail/delete/read", or "send" and "send/all", never match the same URL, and their order
		/// here does not matter.
		/// </summary>
		public bool Handle(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			if (MockNetworkConnector.MatchUrl(url, "account/{0}/character/{1}/mail/list"))
			{
				GetList(url, param, onResponse);
				return true;
			}
			else if (MockNetworkConnector.MatchUrl(url, "account/{0}/character/{1}/mail/send"))
			{
				Send(url, param, onResponse);
				return true;
			}
			else if (MockNetworkConnector.MatchUrl(url, "account/{0}/character/{1}/mail/read"))
			{
				Read(url, param, onResponse);
				return true;
			}
			else if (MockNetworkConnector.MatchUrl(url, "account/{0}/character/{1}/mail/delete"))
			{
				Delete(url, param, onResponse);
				return true;
			}
			else if (MockNetworkConnector.MatchUrl(url, "account/{0}/character/{1}/mail/delete/read"))
			{
				DeleteRead(url, param, onResponse);
				return true;
			}
			else if (MockNetworkConnector.MatchUrl(url, "account/{0}/character/{1}/mail/send/all"))
			{
				SendAll(url, param, onResponse);
				return true;
			}
			else if (MockNetworkConnector.MatchUrl(url, "account/{0}/character/{1}/mail/read/all"))
			{
				ReadAll(url, param, onResponse);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes the mail by id from both the character's box and the shared account box, because
		/// the id alone does not say which box holds it. An unknown id removes nothing, and the id
		/// is still echoed.
		/// </summary>
		private void Delete(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/delete", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });

			string mailId = param["MailId"] as string;
			characterModel.mailList.RemoveAll(obj => { return obj.mailId == mailId; });
			SingletonMonoBehaviour<MockDatabase>.Instance.accountMailList.RemoveAll(obj => { return obj.mailId == mailId; });
			Model.MailResponseModel model = new Model.MailResponseModel();
			model.mailId = mailId;
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		private void DeleteRead(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/delete/read", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });

			string mailId = param["MailId"] as string;
			// Every read mail of this type leaves both the character's box and the account box,
			// while unread mails stay. MailId is only echoed back in the reply.
			Mail.Type mailType = (Mail.Type)System.ObjectExtension.ToIntSafe(param["MailType"]);
			characterModel.mailList.RemoveAll(obj => { return obj.mailType == mailType && obj.read; });
			SingletonMonoBehaviour<MockDatabase>.Instance.accountMailList.RemoveAll(obj => { return obj.mailType == mailType && obj.read; });
			Model.MailResponseModel model = new Model.MailResponseModel();
			model.mailId = mailId;
			model.mailType = mailType;
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		private void Read(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			// GetPathVariable checks only that the URL has as many segments as the pattern. So
			// this six-segment pattern still yields the character id from a mail/read URL.
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/delete", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });

			string mailId = param["MailId"] as string;
			// 계정 메일은 읽은 캐릭터가 받는다.
			Mail mail = characterModel.mailList.Find(obj => { return obj.mailId == mailId; })
				?? SingletonMonoBehaviour<MockDatabase>.Instance.accountMailList.Find(obj => { return obj.mailId == mailId; });
			Model.MailResponseModel model = new Model.MailResponseModel();
			model.updatedInventory = new System.Collections.Generic.List<Model.InventoryModel>();
			model.gainItemList = new System.Collections.Generic.List<Model.InventoryModel>();
			// The attachments are given once, when an unread mail is first read.
			if (mail != null && !mail.read)
			{
				GiveAttachments(characterModel, mail, model);
			}
			if (mail != null)
			{
				// The read flag lives on the Mail object itself. An account mail that one
				// character has read therefore pays out to no other character.
				mail.read = true;
				model.mailType = mail.mailType;
			}
			model.mailId = mailId;
			// This is returned because a monster wave ticket attachment raises the count in
			// GiveItem.
			model.monsterWaveCount = characterModel.monsterWaveCount;
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		private void Send(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			Model.MailResponseModel model = new Model.MailResponseModel();
			// A gift that can't go keeps this random id.
			model.mailId = "testmail_" + UnityEngine.Random.Range(0, int.MaxValue);
			// A stamina gift goes into the friend's mailbox, once a day per friend.
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/send", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });
			string friendId = param["FriendId"] as string;
			model.mailType = Mail.Type.STAMINA;
			Mail mail = SendStamina(characterModel, friendId);
			// A gift that can't go now (not a friend, or sent within the day) names no friend.
			if (mail != null)
			{
				model.mailId = mail.mailId;
				model.friendId = friendId;
			}
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		// 친구 한 명에게 보내는 스태미나
		private const int FRIEND_STAMINA_GIFT = 1;

		/// <summary>
		/// Puts a stamina mail from the sender into the friend's mailbox, or null when the friend
		/// can't get one now (not a friend, or gifted within the day).
		/// </summary>
		private Mail SendStamina(Model.CharacterModel sender, string friendId)
		{
			var friend = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == friendId; });
			// Existence is checked first, so a missing sender or friend never reaches the
			// MockFriendNetworkHandler checks.
			if (sender == null || friend == null || !MockFriendNetworkHandler.IsFriend(sender.id, friendId) || !MockFriendNetworkHandler.CanSendStamina(sender.id, friendId))
			{
				return null;
			}
			Mail mail = new Mail();
			// This uses the same id shape as a character mail from SendSystemMail, keyed by the
			// receiving friend's id and the size of that friend's mailbox.
			mail.mailId = "mail_" + friend.id + "_" + System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "_" + friend.mailList.Count;
			mail.mailType = Mail.Type.STAMINA;
			mail.fromCharacterId = sender.id;
			mail.fromCharacterName = sender.name;
			mail.message = "UI.Mail.Message.Stamina";
			mail.sendTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			mail.value1 = FRIEND_STAMINA_GIFT;
			friend.mailList.Add(mail);
			// The send record and the daily quest progress are both updated only after a mail was
			// actually placed, so a refused gift changes neither.
			MockFriendNetworkHandler.RecordStaminaSend(sender.id, friendId);
			MockQuestNetworkHandler.AddDailyProgress(sender.id, condition => condition is StaticData.Quest.Condition.SendStaminaToFriends, 1);
			return mail;
		}

		/// <summary>
		/// A stamina gift to every friend who can get one now; the reply names them.
		/// </summary>
		private void SendAll(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/send/all", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });
			Model.MailAllResponseModel model = new Model.MailAllResponseModel();
			model.friendIdList = new System.Collections.Generic.List<string>();
			model.mailIdList = new System.Collections.Generic.List<string>();
			if (characterModel != null)
			{
				// Every character of the account is tried, the sender included, and SendStamina
				// decides. Only the characters it returns a mail for are listed, in list order.
				foreach (var friend in SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters)
				{
					Mail mail = SendStamina(characterModel, friend.id);
					if (mail != null)
					{
						model.friendIdList.Add(friend.id);
						model.mailIdList.Add(mail.mailId);
					}
				}
				// SendStamina itself leaves the sender's stamina unchanged, and the reply reports
				// its current value.
				model.stamina = characterModel.stamina;
			}
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Reads the unread stamina mails, oldest first, while the stamina stays within its maximum.
		/// </summary>
		private void ReadAll(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/read/all", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });
			Model.MailAllResponseModel model = new Model.MailAllResponseModel();
			model.mailIdList = new System.Collections.Generic.List<string>();
			if (characterModel != null)
			{
				// Only the character's own box is scanned, not the account box. The sort puts
				// older mails first, so the oldest gifts are the ones claimed.
				var mails = characterModel.mailList.FindAll(obj => { return obj.mailType == Mail.Type.STAMINA && !obj.read; });
				mails.Sort((a, b) => a.sendTime.CompareTo(b.sendTime));
				foreach (Mail mail in mails)
				{
					// The loop stops at the first mail that would overflow, leaving it and every
					// later mail unread. With stamina 9, a maximum of 10 and three one-point
					// gifts, the first gift brings stamina to 10 and the second would make 11, so
					// one mail is read and two remain.
					if (characterModel.stamina + mail.value1 > characterModel.staminaMax)
					{
						break;
					}
					characterModel.stamina += mail.value1;
					mail.read = true;
					model.mailIdList.Add(mail.mailId);
				}
				model.stamina = characterModel.stamina;
			}
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Gives a mail's attachments to the character: stamina (STAMINA), Bronze keys (STRIKER),
		/// or gold (value1), cash (value2) and the attached items. Keys and other stackable items
		/// join the stack held; monster wave tickets raise the ticket count.
		/// </summary>
		private void GiveAttachments(Model.CharacterModel character, Mail mail, Model.MailResponseModel model)
		{
			var account = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel;
			// Stamina and striker mails hand over only value1 and return early, so their value2
			// and item list are not given.
			switch (mail.mailType)
			{
			case Mail.Type.STAMINA:
				character.stamina += mail.value1;
				return;
			case Mail.Type.STRIKER:
				// value1 is the key count here, and GiveItem ignores a count of zero or less.
				GiveItem(character, "Bronze_GambleBox_Key", mail.value1, 0, model);
				return;
			}
			character.gold += mail.value1;
			// Cash lives on the account, and the character's copy is overwritten so that both
			// agree after the gift.
			account.cash += mail.value2;
			character.cash = account.cash;
			if (mail.mailItemList == null)
			{
				return;
			}
			foreach (Mail.MailItem item in mail.mailItemList)
			{
				GiveItem(character, item.itemId, item.count, item.enhanceLevel, model);
			}
		}

		private void GiveItem(Model.CharacterModel character, string itemId, int count, int enhanceLevel, Model.MailResponseModel model)
		{
			// A zero or negative count gives nothing and adds no entries to the reply.
			if (count <= 0)
			{
				return;
			}
			var account = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel;
			if (itemId == StaticData.StaticdataConstants.GOLD)
			{
				character.gold += count;
				return;
			}
			if (itemId == StaticData.StaticdataConstants.CASH)
			{
				account.cash += count;
				character.cash = account.cash;
				return;
			}
			// Gold, cash and monster wave tickets change counters directly and never appear in
			// gainItemList or updatedInventory.
			if (itemId == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING)
			{
				character.monsterWaveCount += count;
				return;
			}

			Model.InventoryModel gain = new Model.InventoryModel();
			gain.itemId = itemId;
			gain.count = count;
			gain.enhanceLevel = enhanceLevel;
			gain.equipPart = -1;
			model.gainItemList.Add(gain);

			// The gain entry takes the id of the stack that MockItemNetworkHandler.Gain returns,
			// so each gain in the reply can be matched to its inventory row.
			Model.InventoryModel stack = MockItemNetworkHandler.Gain(character, itemId, count, enhanceLevel);
			model.updatedInventory.Add(stack);
			gain.id = stack.id;
			// GSP 는 길드 상점 포인트로도 센다
			if (itemId == StaticData.Constants.ITEM_GSP && character.guildMember != null) character.guildMember.guildStorePoint = MockModeRecords.ItemCount(character, StaticData.Constants.ITEM_GSP);
		}

		private void GetList(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			// As in Read, only the segment count of this pattern matters when taking the character
			// id.
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/delete", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });

			Model.MailListModel model = new Model.MailListModel();
			// The character's list is copied first, so appending the account mails changes only
			// the reply and not the stored box. A null box counts as empty.
			model.mailList = new System.Collections.Generic.List<Mail>(characterModel.mailList ?? new System.Collections.Generic.List<Mail>());
			// 계정 메일함은 어느 캐릭터의 목록에도 있다.
			model.mailList.AddRange(SingletonMonoBehaviour<MockDatabase>.Instance.accountMailList);
			onResponse(LitJson.JsonMapper.ToJson(model));
		}
	}
}
