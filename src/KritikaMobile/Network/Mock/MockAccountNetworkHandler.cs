using KritikaMobile.Network.Model;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the account routes of the start and the lobby offline from MockDatabase: the login
	/// ban check, the daily connecting-time event, the account update (running game events) and the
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
