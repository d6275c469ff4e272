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

		// 모드(아레나, 몬스터 웨이브, 타워, 월드 레이드, 원정)와 길드의 기록 (MockModeRecords)
		public MockModeRecords modeRecords = new MockModeRecords();

		// 계정 차단 여부 (CheckLoginForbidden의 답)
		public bool loginForbidden;

		// 접속 시간 이벤트: 마지막으로 물은 서버 날짜(yyyyMMdd), 그날 받은 보상 수와 받은 보상 번호들
		public string timeEventDate;
		public int timeReward;
		public string timeRewardListIdx;

		public override void Init()
		{
			DontDestroyOnLoad(gameObject);

			// Static data is loaded as part of this init.
			SingletonMonoBehaviour<StaticDataManager>.Instance.InitDataEditor();

			// 길드원은 상수 (GuildMember.GUILDMEMBER_GRADE_*) 없이 값만 보낸다.
			LitJson.JsonMapper.RegisterExporter<GuildMember>(MockGuildHandler.WriteMember);

			// The account storage lives in the account's item list (petTicketList), so every reply that carries the account takes it to the client.
			if (accountModel != null)
			{
				if (accountModel.petTicketList == null) accountModel.petTicketList = new List<InventoryModel>();
				if (accountInvenModel != null) accountModel.petTicketList.AddRange(accountInvenModel);
				accountInvenModel = accountModel.petTicketList;
			}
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
