using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the tower trial routes (Exstage/Tower/Start, Finish) offline. The floor data come
	/// from the physical and magical ordeal tower lists: start takes the floor's monster wave tickets and
	/// picks one of its maps with the drops rolled from its drop rule; the result keeps the best
	/// floor and time as the season's tower ranking and pays the clear gold and clear reward, or the
	/// fail gold.
	/// </summary>
	public class MockTowerHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const string TOWER_TRIAL = "TowerTrial";

		public const int ERROR_NOT_ENOUGH_TICKET = 20024;
		public const int ERROR_UNKNOWN_FLOOR = 20032;

		private static readonly Random random = new Random();

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			bool start = matchUrl(url, "account/{0}/character/{1}/tower/start");
			if (!start && !matchUrl(url, "account/{0}/character/{1}/tower/finish"))
			{
				return false;
			}

			CharacterModel me = MockModeRecords.FindCharacter(start ? "account/{0}/character/{1}/tower/start" : "account/{0}/character/{1}/tower/finish", url);
			OrdealTowerFloorData floor = Floor(param["StageId"] == null ? null : param["StageId"].ToString());
			if (me == null || floor == null)
			{
				onError(MockModeRecords.Error(ERROR_UNKNOWN_FLOOR, "unknown tower floor"));
				return true;
			}

			if (start)
			{
				Start(me, floor, onResponse, onError);
			}
			else
			{
				Finish(me, floor, param, onResponse);
			}
			return true;
		}

		/// <summary>
		/// 탑마다 따로 센다: 물리 탑은 TowerTrial, 마법 탑은 TowerTrial.MAGICAL (순위 요청의 TowerType, 없으면 물리 탑).
		/// </summary>
		public static string Mode(string towerType)
		{
			return towerType == TowerStageManager.TowerType.MAGICAL.ToString() ? TOWER_TRIAL + "." + towerType : TOWER_TRIAL;
		}

		private static OrdealTowerFloorData Floor(string stageId)
		{
			if (stageId == null) return null;
			StaticDataManager data = StaticDataManager.Instance;
			if (data.physicalTowerFloorList.ContainKey(stageId)) return data.physicalTowerFloorList[stageId];
			if (data.magicalTowerFloorList.ContainKey(stageId)) return data.magicalTowerFloorList[stageId];
			return null;
		}

		private static void Start(CharacterModel me, OrdealTowerFloorData floor, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			// 탑은 몬스터 웨이브 입장권으로 들어간다 (선택 화면이 그 수를 보이고, 시작 실패는 몬스터 웨이브의 것으로 받는다).
			if (me.monsterWaveCount < floor.TicketCount)
			{
				onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_TICKET, "not enough monster wave tickets"));
				return;
			}
			me.monsterWaveCount -= floor.TicketCount;

			TowerStartModel model = new TowerStartModel();
			model.updateCharacterInfo = me;
			lock (random)
			{
				model.mapId = (floor.TowerMapList == null || floor.TowerMapList.Count == 0) ? floor.Id : floor.TowerMapList[random.Next(floor.TowerMapList.Count)];
			}
			// The floor's monsters drop what its drop rule rolls; the run collects them.
			model.itemDropModel = new ItemDropModel();
			int gold;
			CharacterModel scratch = new CharacterModel();
			model.itemDropModel.normalDropItemList = MockModeRecords.RollDrop(scratch, floor.ItemDropRule, out gold);
			model.itemDropModel.bossDropItemList = MockModeRecords.RollDrop(scratch, floor.ItemDropRule, out gold);
			onResponse(JsonMapper.ToJson(model));
		}

		private static void Finish(CharacterModel me, OrdealTowerFloorData floor, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			MockModeRecords records = MockDatabase.Instance.modeRecords;
			MockModeRecords.CharacterRecord record = records.Get(me.id);
			bool clear = param["Clear"] != null && Convert.ToBoolean(param["Clear"]);
			int duration = param["Duration"] == null ? 0 : Convert.ToInt32(param["Duration"]);

			// 가장 높은 층이 먼저, 같은 층이면 짧은 시간이 더 좋은 기록이다 (층이 든 탑의 기록).
			string mode = Mode(StaticDataManager.Instance.magicalTowerFloorList.ContainKey(floor.Id) ? TowerStageManager.TowerType.MAGICAL.ToString() : null);
			MockModeRecords.SeasonPoint point = records.Point(me.id, mode);
			// 한 판은 탑의 한 층이다: 맵의 층 (LastClearFloor 는 그 가운데 깬 수) 을 모두 깨면 (Clear) 그 층에 오른다.
			int reached = clear ? floor.FloorIndex : floor.FloorIndex - 1;
			int best = record.towerFloor.GetValueOrDefault(mode);
			if (reached > best || (reached == best && duration < record.towerDuration.GetValueOrDefault(mode)))
			{
				record.towerFloor[mode] = reached;
				record.towerDuration[mode] = duration;
			}
			point.point = Math.Max(point.point, reached);
			point.count++;

			TowerFinishModel model = new TowerFinishModel();
			model.rewardItemIdList = new List<ItemModel>();
			model.overflowItemIdList = new List<string>();
			if (clear)
			{
				me.gold += floor.ClearRewardGold;
				int gold;
				model.rewardItemIdList.AddRange(MockModeRecords.RollDrop(me, floor.ClearRewardDropRuleId, out gold));
			}
			else
			{
				me.gold += floor.FailRewardGold;
			}

			// The drops the run picked up go to the inventory.
			ItemDropModel drops = null;
			if (param["ItemDrop"] is ItemDropModel)
			{
				drops = (ItemDropModel)param["ItemDrop"];
			}
			if (drops != null)
			{
				foreach (List<ItemModel> list in new List<ItemModel>[] { drops.normalDropItemList, drops.championDropItemList, drops.bossDropItemList, drops.epbossDropItemList, drops.eventDropItemList })
				{
					if (list == null) continue;
					foreach (ItemModel item in list)
					{
						MockModeRecords.AddItem(me, item.itemId, Math.Max(1, item.count));
						model.rewardItemIdList.Add(item);
					}
				}
			}

			model.updatedCharacterInfo = me;
			model.accountModel = MockDatabase.Instance.accountModel;
			onResponse(JsonMapper.ToJson(model));
		}
	}
}
