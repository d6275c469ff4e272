using KritikaMobile.Network.Model;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the account routes of the start and the lobby offline from MockDatabase: the day's
	/// attendance at login, the login ban check, the daily connecting-time event, the account update (running game events) and the
	/// refresh of the account and the current character.
	/// </summary>
	public class MockAccountNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		// 서버의 "캐릭터 없음" 코드 (UICharacterManager.ErrorType.NoCharacter)
		private const int ErrorNoCharacter = (int)ERROR_CODE.NO_CHARACTER;

		// 접속 시간 이벤트의 하루가 바뀌는 서버 시각 형식
		private const string DayFormat = "yyyyMMdd";

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			MockDatabase database = MockDatabase.Instance;

			if (matchUrl(url, "account/{0}/checkLoginForbidden"))
			{
				// 값 하나는 JsonMapper가 쓰지 못하므로 JSON 글자로 바로 답한다.
				onResponse(database.loginForbidden ? "true" : "false");
				return true;
			}

			if (matchUrl(url, "account/{0}/event/time/info"))
			{
				onResponse(JsonMapper.ToJson(GetTimeEventInfo(database)));
				return true;
			}

			if (matchUrl(url, "account/{0}/update"))
			{
				AccountUpdateModel model = new AccountUpdateModel();
				model.success = true;
				model.gameEvents = RunningGameEvents(database.accountModel.gameEvents);
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/common/refreshinfo"))
			{
				string characterId = MockNetworkConnector.GetPathVariable("account/{0}/character/{1}/common/refreshinfo", url, 1);
				CharacterModel character = database.accountModel.characters == null ? null : database.accountModel.characters.Find(o => o.id == characterId);
				if (character == null)
				{
					onError(MockModeRecords.Error(ErrorNoCharacter, "no character " + characterId));
					return true;
				}
				RefreshInfoModel model = new RefreshInfoModel();
				model.accountModel = database.accountModel;
				model.characterModel = character;
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

			return false;
		}

		// 이벤트·복귀 출석은 7일이고, 그 다음 날 8이 되어 끝난다. 이만큼 오지 않다가 오면 복귀 출석을 시작한다.
		private const int AttendWeek = 7;
		private const int ReturnAbsentDays = 7;

		/// <summary>
		/// 서버 날짜로 그날 처음 계정을 받으면 (Player/Account/Get) 출석이다: 이번 달 출석 수 (달이 바뀌면 처음부터), 이벤트 출석 수,
		/// 복귀 출석 수를 올리고 그날의 보상 (LoginRewardList, EventLoginReward, ReturnLoginReward) 을 계정 메일로 보낸다.
		/// 같은 날 다시 받으면 attend, returnAttend 가 false 이고 보상은 없다.
		/// </summary>
		public static void Attend(MockDatabase database)
		{
			AccountModel account = database.accountModel;
			DateTime now = TimeUtil.GetServerTime(account.timezoneRawOffset);
			string today = now.ToString(DayFormat);
			account.attend = false;
			account.returnAttend = false;
			if (database.attendDate == today)
			{
				return;
			}
			DateTime last = string.IsNullOrEmpty(database.attendDate) ? DateTime.MinValue : DateTime.ParseExact(database.attendDate, DayFormat, null);
			database.attendDate = today;
			StaticData.StaticDataManager data = StaticData.StaticDataManager.Instance;

			// 이번 달 출석
			string month = data.loginRewardData.ContainKey(now.Month.ToString()) ? now.Month.ToString() : StaticData.Constants.DEFAULT_REWARD_MONTH;
			List<StaticData.LoginReward> monthly = data.loginRewardData[month].LoginRewardList;
			if (last.Year != now.Year || last.Month != now.Month)
			{
				account.attendCnt = 0;
			}
			if (account.attendCnt < monthly.Count)
			{
				account.attendCnt++;
				account.attend = true;
				SendAttendReward(database, "Attendance day " + account.attendCnt, new List<StaticData.LoginReward> { monthly[account.attendCnt - 1] });
			}

			// 이벤트 출석: 7일 동안 하루에 하나씩
			List<StaticData.LoginRewardData> eventDays = data.updateAttendReward == null ? null : data.updateAttendReward.LoginRewardDataList;
			if (eventDays != null && eventDays.Count == AttendWeek && account.eventAttendCount <= AttendWeek)
			{
				account.eventAttendCount++;
				if (account.eventAttendCount <= AttendWeek)
				{
					SendAttendReward(database, "Event attendance day " + account.eventAttendCount, eventDays[account.eventAttendCount - 1].LoginRewardList);
				}
			}

			// 복귀 출석: 한동안 오지 않다가 온 날부터 7일
			List<StaticData.LoginRewardData> returnDays = data.returnLoginReward == null ? null : data.returnLoginReward.LoginRewardDataList;
			bool returning = last != DateTime.MinValue && (now.Date - last.Date).TotalDays >= ReturnAbsentDays;
			if (returning)
			{
				account.returnAttendCnt = 0;
			}
			if (returnDays != null && returnDays.Count == AttendWeek && (returning || (account.returnAttendCnt > 0 && account.returnAttendCnt <= AttendWeek)))
			{
				account.returnAttendCnt++;
				if (account.returnAttendCnt <= AttendWeek)
				{
					account.returnAttend = true;
					SendAttendReward(database, "Return attendance day " + account.returnAttendCnt, returnDays[account.returnAttendCnt - 1].LoginRewardList);
				}
			}
		}

		/// <summary>
		/// 페이스북 초대 보상 (계정을 받을 때, Player/Account/Get): 플랫폼이 알린 새 초대가 있고 지난 초대 보상 기간이 끝났으면
		/// 주간 매일 캐럿 기간을 시작한다 (fbInviteReward, dailyKaratPurchaseTime2 는 지금, dailyKaratCount2 는 0). 기간은 클라이언트의
		/// DailyKaratModule 처럼 시작에서 DAILY_KARAT_MAX_DAYS_WEEKTYPE + 1 일이다. 기간 동안에는 시작한 날부터 오늘까지 아직 받지 않은
		/// 날마다 (7일까지) 그날의 캐럿 (DAILY_KARAT_DAILY_KARAT_WEEKTYPE) 을 계정 메일로 보내고 dailyKaratCount2 로 센다.
		/// 기간 중에 온 초대는 보상이 없다.
		/// </summary>
		public static void InviteReward(MockDatabase database)
		{
			AccountModel account = database.accountModel;
			DateTime now = TimeUtil.ServerTime;
			DateTime start = DateTime.ParseExact(account.dailyKaratPurchaseTime2, "yyyyMMddHHmmss", null);
			int days = StaticData.Constants.DAILY_KARAT_MAX_DAYS_WEEKTYPE;
			bool running = now < start.AddDays(days + 1);
			if (Ralratia.RalratiaSdk.ReportNewInvites() > 0 && !running)
			{
				start = now;
				running = true;
				account.fbInviteReward = true;
				account.dailyKaratPurchaseTime2 = now.ToString("yyyyMMddHHmmss");
				account.dailyKaratCount2 = 0;
			}
			if (!account.fbInviteReward || !running)
			{
				return;
			}
			int due = Math.Min(days, (now.Date - start.Date).Days + 1);
			while (account.dailyKaratCount2 < due)
			{
				account.dailyKaratCount2++;
				StaticData.LoginReward karat = new StaticData.LoginReward();
				karat.RewardItem = new StaticData.SimpleItemModel();
				karat.RewardItem.Id = StaticData.StaticdataConstants.CASH;
				karat.RewardItem.Count = StaticData.Constants.DAILY_KARAT_DAILY_KARAT_WEEKTYPE;
				SendAttendReward(database, "Facebook invite day " + account.dailyKaratCount2, new List<StaticData.LoginReward> { karat });
			}
		}

		/// <summary>
		/// 보상 하나마다 계정 메일 하나: 골드는 value1, 캐시는 value2, 아이템은 첨부로.
		/// </summary>
		private static void SendAttendReward(MockDatabase database, string message, List<StaticData.LoginReward> rewards)
		{
			foreach (StaticData.LoginReward reward in rewards)
			{
				Mail mail = MockMailNetworkHandler.SendSystemMail(null, Mail.Type.ACCOUNT, message);
				MockMailNetworkHandler.Attach(mail, reward.RewardItem.Id, reward.RewardItem.Count, reward.RewardItem.EnhanceLevel);
			}
		}

		/// <summary>
		/// 날이 바뀐 뒤 처음 물으면 reset 1과 함께 그날의 받은 보상 기록을 비운다.
		/// </summary>
		private static TimeEventInfo GetTimeEventInfo(MockDatabase database)
		{
			string today = TimeUtil.GetServerTime(database.accountModel.timezoneRawOffset).ToString(DayFormat);

			TimeEventInfo info = new TimeEventInfo();
			if (database.timeEventDate != today)
			{
				database.timeEventDate = today;
				database.timeReward = 0;
				database.timeRewardListIdx = TodayRewardListId(today);
				info.reset = 1;
			}
			info.timeReward = database.timeReward;
			info.timeRewardListIdx = database.timeRewardListIdx ?? string.Empty;
			return info;
		}

		/// <summary>
		/// 오늘의 접속 시간 보상 목록: 정적 데이터의 목록들을 날짜 순으로 돌아가며 쓴다. 목록이 없으면 빈 문자열.
		/// </summary>
		private static string TodayRewardListId(string today)
		{
			StaticData.ConnectingTimeReward table = StaticData.StaticDataManager.Instance.connectingTimeReward;
			if (table == null || table.connectingTimeRewardDataList == null || table.connectingTimeRewardDataList.Count == 0
				|| table.connectingTimeRewardDataList[0].connectingTimeRewardData == null
				|| table.connectingTimeRewardDataList[0].connectingTimeRewardData.Count == 0)
			{
				return string.Empty;
			}
			List<StaticData.ConnectingTimeReward.ConnectingTimeRewardData> lists = table.connectingTimeRewardDataList[0].connectingTimeRewardData;
			int day = (int)(DateTime.ParseExact(today, DayFormat, null) - new DateTime(1970, 1, 1)).TotalDays;
			return lists[day % lists.Count].id;
		}

		/// <summary>
		/// 끝나는 시각(밀리초)이 지나지 않은 이벤트만. 끝나는 시각이 없으면(0) 계속 진행 중이다.
		/// </summary>
		private static List<GameEvent> RunningGameEvents(List<GameEvent> gameEvents)
		{
			List<GameEvent> result = new List<GameEvent>();
			if (gameEvents == null)
			{
				return result;
			}
			long now = TimeUtil.GetCurrentUnixTime();
			foreach (GameEvent gameEvent in gameEvents)
			{
				if (gameEvent.endDtDetail == 0 || gameEvent.endDtDetail > now)
				{
					result.Add(gameEvent);
				}
			}
			return result;
		}
	}
}
