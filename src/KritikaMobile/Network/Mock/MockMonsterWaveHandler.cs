using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the monster wave routes offline: start (tickets or cash; a sweep needs a recorded
	/// kill on the stage), the result (season points, gold, the stage's drops, the best run kept as
	/// the stage's license), the batch sweep (every ticket at once while a sweep is active) and
	/// StartSupport (the Mao support and monster wave sweep timers).
	/// </summary>
	public class MockMonsterWaveHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const string MONSTER_WAVE = "MonsterWave";

		public const int ERROR_NOT_ENOUGH_TICKET = 20024;
		public const int ERROR_NOT_ENOUGH_CASH = 20021;
		public const int ERROR_UNKNOWN_STAGE = 20404;
		public const int ERROR_NO_CLEAR_RECORD = 20026;
		public const int ERROR_SUPPORT = 20029;
		// 깬 판의 점수 보너스 (UIMonsterWaveManager 의 결과 화면과 같은 비율)
		public const float CLEAR_POINT_BONUS = 0.2f;

		private static MockModeRecords Records
		{
			get { return MockDatabase.Instance.modeRecords; }
		}

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			string[] routes = { "monsterwave/start", "monsterwave/startbatch", "monsterwave/finish", "support/start" };
			foreach (string route in routes)
			{
				string pattern = "account/{0}/character/{1}/" + route;
				if (!matchUrl(url, pattern))
				{
					continue;
				}
				CharacterModel me = MockModeRecords.FindCharacter(pattern, url);
				if (me == null)
				{
					onError(MockModeRecords.Error(ERROR_UNKNOWN_STAGE, "no character"));
					return true;
				}
				switch (route)
				{
					case "monsterwave/start": Start(me, param, onResponse, onError); break;
					case "monsterwave/startbatch": StartBatch(me, param, onResponse, onError); break;
					case "monsterwave/finish": Finish(me, param, onResponse, onError); break;
					case "support/start": StartSupport(me, param, onResponse, onError); break;
				}
				return true;
			}
			return false;
		}

		private static MonsterWaveGroup Group(Hashtable param)
		{
			string stageId = param["StageId"] == null ? null : param["StageId"].ToString();
			return (stageId != null && StaticDataManager.Instance.monsterWaveGroupInfo.ContainKey(stageId)) ? StaticDataManager.Instance.monsterWaveGroupInfo[stageId] : null;
		}

		private static int KeyFactor(Hashtable param)
		{
			return param["KeyFactor"] == null ? 1 : Math.Max(1, Convert.ToInt32(param["KeyFactor"]));
		}

		/// <summary>
		/// The character's best run of each stage (the base of a sweep).
		/// </summary>
		public static Dictionary<string, MwLicenseModel> Licenses(CharacterModel me)
		{
			return Records.Get(me.id).monsterWaveLicenses;
		}

		private static bool IsSweepActive()
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			DateTime start = DateTime.ParseExact(string.IsNullOrEmpty(account.mwSweepStart) ? "19700101000000" : account.mwSweepStart, "yyyyMMddHHmmss", null);
			return DateTime.UtcNow < start.AddMinutes(Constants.MONSTERWAVE_SWEEP_DURATION_IN_MIN);
		}

		/// <summary>
		/// Takes the stage's tickets (Ticket × KeyFactor, or Cash × KeyFactor when paid in cash).
		/// </summary>
		private static bool Pay(CharacterModel me, MonsterWaveGroup group, string paymentType, int times, NetworkManager.OnError onError)
		{
			if (paymentType == StageData.PaymentType.CASH.ToString())
			{
				AccountModel account = MockDatabase.Instance.accountModel;
				if (account.cash < group.Cash * times)
				{
					onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_CASH, "not enough cash"));
					return false;
				}
				account.cash -= group.Cash * times;
				me.cash = account.cash;
				return true;
			}
			if (me.monsterWaveCount < group.Ticket * times)
			{
				onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_TICKET, "not enough monster wave tickets"));
				return false;
			}
			me.monsterWaveCount -= group.Ticket * times;
			return true;
		}

		private static void Start(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			MonsterWaveGroup group = Group(param);
			if (group == null)
			{
				onError(MockModeRecords.Error(ERROR_UNKNOWN_STAGE, "unknown monster wave"));
				return;
			}
			bool sweep = param["Sweep"] != null && Convert.ToBoolean(param["Sweep"]);
			MwLicenseModel license;
			if (sweep && (!Licenses(me).TryGetValue(group.Id, out license) || license.maxKill == 0))
			{
				onError(MockModeRecords.Error(ERROR_NO_CLEAR_RECORD, "no record to sweep"));
				return;
			}
			int keyFactor = KeyFactor(param);
			if (!Pay(me, group, param["PaymentType"] == null ? null : param["PaymentType"].ToString(), keyFactor, onError))
			{
				return;
			}

			MockModeRecords.CharacterRecord record = Records.Get(me.id);
			record.monsterWaveStageId = group.Id;
			record.monsterWaveKeyFactor = keyFactor;

			StageStartModel model = new StageStartModel();
			model.updatedCharacterInfo = me;
			model.stageBuffList = MockArenaHandler.ToStageBuffs(param["BuffItemList"]);
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// Pays out cleared runs of a stage: for each, the best record's points and gold (a
		/// sweep) or the sent ones, and a roll of the stage's base drop.
		/// </summary>
		private static MonsterWaveRewardModel Reward(CharacterModel me, MonsterWaveGroup group, long point, int gold, int clearedCount, bool clear)
		{
			MockModeRecords.SeasonPoint season = Records.Point(me.id, MONSTER_WAVE);
			season.point += point;
			season.pointReward = Math.Max(season.pointReward, (int)season.point);
			season.count += Math.Max(1, clearedCount);
			me.gold += gold;

			MonsterWaveRewardModel model = new MonsterWaveRewardModel();
			model.rewardList = new List<MonsterWaveRewardModel.RewardModel>();
			model.overflowItemIdList = new List<string>();
			if (clear && group != null)
			{
				for (int i = 0; i < clearedCount; ++i)
				{
					me.gold += group.ClearGold;
					AddDrop(model, me, group.BaseRewardDropRuleId);
				}
			}
			model.updatedCharacterInfo = me;
			model.accountModel = MockDatabase.Instance.accountModel;
			model.currentPoint = (int)season.point;
			model.clearedCount = clearedCount;
			return model;
		}

		/// <summary>
		/// One roll of the drop rule for the character; what it gave goes into the reward list.
		/// </summary>
		public static void AddDrop(MonsterWaveRewardModel model, CharacterModel me, string dropRuleId)
		{
			int dropGold;
			foreach (ItemModel item in MockModeRecords.RollDrop(me, dropRuleId, out dropGold))
			{
				MonsterWaveRewardModel.RewardModel reward = new MonsterWaveRewardModel.RewardModel();
				reward.itemId = item.itemId;
				reward.count = item.count;
				reward.enhanceLevel = item.enhanceLevel;
				model.rewardList.Add(reward);
			}
		}

		/// <summary>
		/// The end of a run (or a sweep's result, Sweep true): points and gold are the sent ones (a
		/// sweep's the stage's best) times the tickets used; a run's are capped at the stage's
		/// MaxRewardPoint/MaxRewardGold (times the tickets) and a cleared run's point gets the clear
		/// bonus, as its result screen counts them.
		/// </summary>
		private static void Finish(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			MockModeRecords.CharacterRecord record = Records.Get(me.id);
			MonsterWaveGroup group = Group(param);
			string stageId = group != null ? group.Id : record.monsterWaveStageId;
			bool clear = param["Clear"] != null && Convert.ToBoolean(param["Clear"]);
			bool sweep = param["Sweep"] != null && Convert.ToBoolean(param["Sweep"]);
			int keyFactor = record.monsterWaveStageId == stageId ? record.monsterWaveKeyFactor : 1;

			long point = param["Point"] == null ? 0 : Convert.ToInt64(param["Point"]);
			int gold = param["Gold"] == null ? 0 : Convert.ToInt32(param["Gold"]);
			int kill = param["KillCount"] == null ? 0 : Convert.ToInt32(param["KillCount"]);
			MockStageNetworkHandler.TakeUsedItems(me, param);

			MwLicenseModel license;
			if (stageId == null)
			{
				license = null;
			}
			else if (!Licenses(me).TryGetValue(stageId, out license))
			{
				license = new MwLicenseModel();
				license.mwId = stageId;
				Licenses(me).Add(stageId, license);
			}

			if (sweep && license != null)
			{
				point = license.maxPoint;
				gold = license.maxGold;
				clear = true;
			}
			else if (license != null)
			{
				license.clear |= clear;
				license.maxKill = Math.Max(license.maxKill, kill);
				license.maxPoint = Math.Max(license.maxPoint, (int)point);
				license.maxGold = Math.Max(license.maxGold, gold);
			}
			// 캐릭터와 함께 가는 기록 (선택 화면의 목록과 소탕이 읽는다)
			me.mwLicense = new List<MwLicenseModel>(Licenses(me).Values);

			if (group == null && stageId != null && StaticDataManager.Instance.monsterWaveGroupInfo.ContainKey(stageId))
			{
				group = StaticDataManager.Instance.monsterWaveGroupInfo[stageId];
			}
			record.monsterWaveKeyFactor = 1;
			point *= keyFactor;
			gold *= keyFactor;
			if (!sweep && group != null)
			{
				// 한 판의 점수와 골드는 그 웨이브의 상한까지, 깬 판의 점수에는 클리어 보너스 (20%) 가 붙는다 (결과 화면이 보이는 합계)
				point = Math.Min(point, (long)group.MaxRewardPoint * keyFactor);
				gold = Math.Min(gold, group.MaxRewardGold * keyFactor);
				if (clear) point += (long)Math.Floor(point * CLEAR_POINT_BONUS);
			}
			onResponse(JsonMapper.ToJson(Reward(me, group, point, gold, clear ? keyFactor : 0, clear)));
		}

		/// <summary>
		/// While the sweep is active, sweeps the stage with every ticket the character has.
		/// </summary>
		private static void StartBatch(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			MonsterWaveGroup group = Group(param);
			MwLicenseModel license;
			if (group == null || group.Ticket <= 0)
			{
				onError(MockModeRecords.Error(ERROR_UNKNOWN_STAGE, "unknown monster wave"));
				return;
			}
			if (!IsSweepActive())
			{
				onError(MockModeRecords.Error(ERROR_SUPPORT, "the sweep is not active"));
				return;
			}
			if (!Licenses(me).TryGetValue(group.Id, out license) || license.maxKill == 0)
			{
				onError(MockModeRecords.Error(ERROR_NO_CLEAR_RECORD, "no record to sweep"));
				return;
			}
			int times = me.monsterWaveCount / group.Ticket;
			if (times < 1)
			{
				onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_TICKET, "not enough monster wave tickets"));
				return;
			}
			me.monsterWaveCount -= group.Ticket * times;
			onResponse(JsonMapper.ToJson(Reward(me, group, (long)license.maxPoint * times, license.maxGold * times, times, true)));
		}

		/// <summary>
		/// StartSupport: "MAO_SUPPORT" or "MW_SWEEP". A support needs a full stack of its ticket
		/// (the item's MaxStackCount), which it uses up, and runs from now.
		/// </summary>
		private static void StartSupport(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			string type = param["SupportType"] == null ? string.Empty : param["SupportType"].ToString();
			string ticket = type == "MW_SWEEP" ? Constants.ITEM_MONSTERWAVE_SWEEP_TICKET : Constants.ITEM_MAO_SUPPORT_TICKET;
			if (type != "MW_SWEEP" && type != "MAO_SUPPORT")
			{
				onError(MockModeRecords.Error(ERROR_SUPPORT, "unknown support " + type));
				return;
			}
			int full = StaticDataManager.Instance.itemInfo.ContainKey(ticket) ? Math.Max(1, StaticDataManager.Instance.itemInfo[ticket].MaxStackCount) : 1;
			if (!MockModeRecords.UseItem(me, ticket, full))
			{
				onError(MockModeRecords.Error(ERROR_SUPPORT, "not enough " + ticket));
				return;
			}

			AccountModel account = MockDatabase.Instance.accountModel;
			string now = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
			if (type == "MW_SWEEP") account.mwSweepStart = now; else account.maoSupportStart = now;

			StartSupportResultModel model = new StartSupportResultModel();
			model.mwSweepStart = account.mwSweepStart;
			model.maoSupportStart = account.maoSupportStart;
			model.accountTickets = account.petTicketList ?? new List<InventoryModel>();
			onResponse(JsonMapper.ToJson(model));
		}
	}
}
