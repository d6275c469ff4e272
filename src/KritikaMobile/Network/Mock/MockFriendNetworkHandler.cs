using KritikaMobile.Network.Model;
using LitJson;
using System.Collections;
namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Handles friend routes offline and returns false for any other URL.
	/// </summary>
	public class MockFriendNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);
		public bool Handle(string url, Hashtable param, NetworkManager.OnResponse onResponse, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/friend/list"))
			{
				GetList(url, param, onResponse);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/friend/request"))
			{
				Request(url, param, onResponse);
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

			// The friend accept route is tested before this one, so whether accept/all reaches
			// AcceptAll depends on how matchUrl compares paths.
			if (matchUrl(url, "account/{0}/character/{1}/friend/accept/all"))
			{
				AcceptAll(url, param, onResponse);
				return true;
			}

			// Returns true without calling onResponse, so no response is sent for suggest.
			if (matchUrl(url, "account/{0}/character/{1}/friend/suggest"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Responds with an empty friend list.
		/// </summary>
		void Find(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			FriendListModel model = new FriendListModel();
			model.friendList = new System.Collections.Generic.List<FriendModel>();

			onResponse(JsonMapper.ToJson(model));
		}

		void Delete(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			onResponse(JsonMapper.ToJson(null));
		}

		void Accept(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			onResponse(JsonMapper.ToJson(null));
		}

		void AcceptAll(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			onResponse(JsonMapper.ToJson(string.Empty));
		}

		void Request(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			onResponse(JsonMapper.ToJson(null));
		}

		void GetList(string url, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			onResponse(JsonMapper.ToJson(null));
		}
	}
}
