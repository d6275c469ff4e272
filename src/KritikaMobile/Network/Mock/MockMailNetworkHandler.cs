/// <summary>
/// Mock mail network handler.
/// </summary>
namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers mail requests from in-memory character data; Handle returns false when no mail route
	/// matches so the caller can try other handlers.
	/// </summary>
	public class MockMailNetworkHandler
	{
		public MockMailNetworkHandler()
		{
		}

		public bool Handle(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			// Routes are tested in order and MatchUrl needs equal segment counts, so
			// ".../mail/delete/read" and ".../mail/send/all" never reach the shorter "delete" or
			// "send" branches.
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
				// Claimed with no reply, so onResponse is never called for this route.
				return true;
			}

			return false;
		}

		private void Delete(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			// Index 1 selects the second placeholder, the character id; the account id at index 0
			// is ignored.
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/delete", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });

			string mailId = param["MailId"] as string;
			// Removes every mail with this id, so duplicates all go; an unknown id leaves the list
			// unchanged and still replies.
			characterModel.mailList.RemoveAll(obj => { return obj.mailId == mailId; });
			Model.MailResponseModel model = new Model.MailResponseModel();
			model.mailId = mailId;
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		private void DeleteRead(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/delete/read", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });

			string mailId = param["MailId"] as string;
			Mail.Type mailType = (Mail.Type)System.ObjectExtension.ToIntSafe(param["MailType"]);
			// Removes only mails of the given type already marked read; the MailId parameter is
			// echoed back but plays no part in the removal.
			characterModel.mailList.RemoveAll(obj => { return obj.mailType == mailType && obj.read; });
			Model.MailResponseModel model = new Model.MailResponseModel();
			model.mailId = mailId;
			model.mailType = mailType;
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		private void Read(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			// The pattern has the same segment count and placeholder positions as the read URL, so
			// index 1 still yields the character id.
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/delete", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });

			string mailId = param["MailId"] as string;
			Mail mail = characterModel.mailList.Find(obj => { return obj.mailId == mailId; });
			// An unknown mail id is tolerated and the id is echoed back anyway.
			if (mail != null)
			{
				mail.read = true;
			}
			Model.MailResponseModel model = new Model.MailResponseModel();
			model.mailId = mailId;
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		private void Send(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			Model.MailResponseModel model = new Model.MailResponseModel();
			// Sending stores nothing; the reply carries only a random id.
			model.mailId = "testmail_" + UnityEngine.Random.Range(0, int.MaxValue);
			onResponse(LitJson.JsonMapper.ToJson(model));
		}

		private void GetList(string url, System.Collections.Hashtable param, NetworkManager.OnResponse onResponse)
		{
			string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/mail/delete", url, 1);
			var characterModel = SingletonMonoBehaviour<MockDatabase>.Instance.accountModel.characters.Find(obj => { return obj.id == characterId; });

			Model.MailListModel model = new Model.MailListModel();
			// A null list is sent as an empty list so the client receives an array rather than
			// null.
			model.mailList = characterModel.mailList ?? new System.Collections.Generic.List<Mail>();
			onResponse(LitJson.JsonMapper.ToJson(model));
		}
	}
}
