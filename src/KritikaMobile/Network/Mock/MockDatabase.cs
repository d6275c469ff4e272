using KritikaMobile.Network.Model;
using StaticData;
using System.Collections.Generic;
using UnityEngine;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Holds offline login, account and inventory state, kept across scene loads.
	/// </summary>
	public class MockDatabase : SingletonMonoBehaviour<MockDatabase>
	{
		public string userId;
		public string userPw;
		public LoginModel loginModel;
		public AccountModel accountModel;
		public List<InventoryModel> accountInvenModel;

		public GuildWarPlayerModel guildWarOpponentModel;

		public override void Init()
		{
			DontDestroyOnLoad(gameObject);

			// Static data is loaded as part of this init.
			SingletonMonoBehaviour<StaticDataManager>.Instance.InitDataEditor();
		}

		/// <summary>
		/// Derived from userId and userPw on each call.
		/// </summary>
		public string GetKey()
		{
			return MockAuthServer.GetUserKey(userId, userPw);
		}
	}
}
