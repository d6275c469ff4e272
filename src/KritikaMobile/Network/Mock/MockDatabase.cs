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

		// 출석: 마지막으로 출석한 서버 날짜(yyyyMMdd). 계정 메일함 (어느 캐릭터로도 받는 메일, 출석 보상)
		public string attendDate;
		public List<Mail> accountMailList = new List<Mail>();

		// 성장 패키지: 캐릭터 id -> 레벨업 패키지, "캐릭터 id/종류" (powerup1, powerup2) -> 공격력 패키지
		public Dictionary<string, LevelUpPackageInfoModel> levelUpPackages = new Dictionary<string, LevelUpPackageInfoModel>();
		public Dictionary<string, PowerUpPackageInfoModel> powerUpPackages = new Dictionary<string, PowerUpPackageInfoModel>();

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
