using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the guild tower routes offline. A guild has one tower of each
	/// UIGuildTowerManager.TowerType: finishFloor is the floor built (0: none), floor the floor whose boss
	/// is out (-1: none). Opening the next floor (finishFloor + 1) costs the guild its BuildTowerAP (the
	/// Redemption tower: victory points and supplies), summoning the built floor's boss again costs its
	/// RepeatClearAP; either opens a battle for the floor's BuildTowerTime hours. Members fight the boss
	/// (Start, at most GUILD_TOWER_COUNT_MAX times a day, and Finish with the damage dealt) until their
	/// damage reaches its health: the floor is built and the boss leaves (floor -1). A battle whose time
	/// ran out keeps its floor: the build failed.
	/// </summary>
	public class MockGuildTowerHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const int ERROR_OPEN_FAIL = 30250;
		public const int ERROR_ALREADY_OPEN = 30251;
		public const int ERROR_BATTLE_CLOSED = 30252;
		public const int ERROR_OVER_BATTLE_COUNT = 30253;
		public const int ERROR_PERMISSION = 30210;

		private static MockModeRecords Records
		{
			get { return MockDatabase.Instance.modeRecords; }
		}

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			string[] routes = { "guildtower/list", "guildtower/otherlist", "guildtower/info", "guildtower/open", "guildtower/start", "guildtower/finish", "guildtower/sendpush" };
			foreach (string route in routes)
			{
				string pattern = "account/{0}/character/{1}/" + route;
				if (!matchUrl(url, pattern))
				{
					continue;
				}
				CharacterModel me = MockModeRecords.FindCharacter(pattern, url);
				Guild guild = me == null ? null : MockGuildHandler.MyGuild(me);
				if (route == "guildtower/otherlist")
				{
					guild = MockGuildHandler.FindGuild(param["GuildId"] == null ? -1 : Convert.ToInt64(param["GuildId"]));
				}
				if (guild == null)
				{
					onError(MockModeRecords.Error(ERROR_PERMISSION, "no guild"));
					return true;
				}
				GeneralErrorModel error = Answer(route, me, guild, param, onResponse);
				if (error != null)
				{
					onError(error);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// The guild's towers, one per tower type; the members' character models carry copies.
		/// </summary>
		public static List<GuildTowerModel> Towers(Guild guild)
		{
			List<GuildTowerModel> towers;
			if (!Records.guildTowers.TryGetValue(guild.guildId, out towers))
			{
				towers = new List<GuildTowerModel>();
				foreach (UIGuildTowerManager.TowerType type in Enum.GetValues(typeof(UIGuildTowerManager.TowerType)))
				{
					GuildTowerModel tower = new GuildTowerModel();
					tower.strTowerId = type.ToString();
					tower.floor = -1;
					tower.battleTime = "19700101000000";
					towers.Add(tower);
				}
				Records.guildTowers.Add(guild.guildId, towers);
			}
			return towers;
		}

		/// <summary>
		/// The towers built or with a boss out, as the list routes send them.
		/// </summary>
		private static List<GuildTowerModel> Listed(Guild guild)
		{
			return Towers(guild).FindAll(obj => obj.floor > 0 || obj.finishFloor > 0);
		}

		private static void ShareTowers(Guild guild)
		{
			foreach (CharacterModel member in MockGuildHandler.Members(guild.guildId, GuildMember.StatusType.ACCEPT))
			{
				member.guildTowerList = Listed(guild).ConvertAll(obj => obj.Clone());
			}
		}

		private static GuildTowerFloorData FloorData(string towerId, int floor)
		{
			StaticDataManager data = StaticDataManager.Instance;
			if (towerId == null || !data.guildTowerData.ContainKey(towerId) || floor < 1 || data.guildTowerData[towerId].FloorList.Count < floor)
			{
				return null;
			}
			return data.guildTowerData[towerId].FloorList[floor - 1];
		}

		private static bool IsBattleOpen(GuildTowerModel tower)
		{
			GuildTowerFloorData floor = FloorData(tower.strTowerId, tower.floor);
			return floor != null && GuildTowerInfo.RemainTime(tower.battleTime, floor.BuildTowerTime) > TimeSpan.Zero;
		}

		/// <summary>
		/// The members' battle records on the tower's open floor, most damage first.
		/// </summary>
		private static List<GuildTowerBattleMemberModel> Battle(Guild guild, GuildTowerModel tower)
		{
			List<GuildTowerBattleMemberModel> list = new List<GuildTowerBattleMemberModel>();
			foreach (CharacterModel member in MockGuildHandler.Members(guild.guildId, GuildMember.StatusType.ACCEPT))
			{
				GuildTowerBattleMemberModel battle;
				if (Records.Get(member.id).guildTowerBattles.TryGetValue(BattleKey(tower), out battle) && battle.totalCount > 0)
				{
					list.Add(battle);
				}
			}
			list.Sort((a, b) => b.damage.CompareTo(a.damage));
			for (int i = 0; i < list.Count; ++i) list[i].rank = i + 1;
			return list;
		}

		// 한 번 연 보스전 (열 때마다 battleTime 이 바뀐다): 보스를 잡아 floor 가 -1 이 된 뒤에도 그 순위를 읽는다.
		private static string BattleKey(GuildTowerModel tower)
		{
			return tower.strTowerId + "#" + tower.battleTime;
		}

		private static GuildTowerBattleMemberModel MyBattle(CharacterModel me, GuildTowerModel tower)
		{
			Dictionary<string, GuildTowerBattleMemberModel> battles = Records.Get(me.id).guildTowerBattles;
			GuildTowerBattleMemberModel battle;
			if (!battles.TryGetValue(BattleKey(tower), out battle))
			{
				battle = new GuildTowerBattleMemberModel();
				battles.Add(BattleKey(tower), battle);
			}
			battle.characterName = me.name;
			battle.characterLevel = me.level;
			// 도전 횟수는 날마다 새로 센다.
			string today = DateTime.UtcNow.ToString("yyyyMMdd");
			string countDay;
			if (!Records.Get(me.id).guildTowerCountDays.TryGetValue(BattleKey(tower), out countDay) || countDay != today)
			{
				battle.count = 0;
				Records.Get(me.id).guildTowerCountDays[BattleKey(tower)] = today;
			}
			return battle;
		}

		private static long BossHp(GuildTowerModel tower)
		{
			GuildTowerFloorData floor = FloorData(tower.strTowerId, tower.floor);
			StaticDataManager data = StaticDataManager.Instance;
			if (floor == null || !data.npcLevelStatusInfo.ContainKey("RAID") || data.npcLevelStatusInfo["RAID"].StatusList.Count < floor.MonsterLevel || floor.MonsterLevel < 1)
			{
				return 1;
			}
			return Math.Max(1, (long)data.npcLevelStatusInfo["RAID"].StatusList[floor.MonsterLevel - 1].HealthPoint);
		}

		private static GeneralErrorModel Answer(string route, CharacterModel me, Guild guild, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			string towerId = param["TowerId"] == null ? null : param["TowerId"].ToString();
			GuildTowerModel tower = towerId == null ? null : Towers(guild).Find(obj => obj.strTowerId == towerId);
			switch (route)
			{
				case "guildtower/list":
				case "guildtower/otherlist":
				{
					GuildTowerListModel list = new GuildTowerListModel();
					list.guildTowerList = Listed(guild);
					ShareTowers(guild);
					onResponse(JsonMapper.ToJson(list));
					return null;
				}
				case "guildtower/info":
				case "guildtower/sendpush":
				{
					if (tower == null) return MockModeRecords.Error(ERROR_OPEN_FAIL, "no such tower");
					if (route == "guildtower/sendpush")
					{
						int type = param["Type"] == null ? 0 : Convert.ToInt32(param["Type"]);
						if (!GuildTowerInfo.EnablePush(tower.pushFlag, (Guild.PushType)type)) return MockModeRecords.Error(ERROR_ALREADY_OPEN, "push already sent");
						tower.pushFlag |= 1 << type;
					}
					GuildTowerInfoModel info = new GuildTowerInfoModel();
					info.towerInfo = tower;
					info.battleMemberList = Battle(guild, tower);
					// 이 보스와 싸운 적이 없으면 내 기록은 없다.
					GuildTowerBattleMemberModel fought;
					info.myInfo = Records.Get(me.id).guildTowerBattles.TryGetValue(BattleKey(tower), out fought) && fought.totalCount > 0 ? MyBattle(me, tower) : null;
					onResponse(JsonMapper.ToJson(info));
					return null;
				}
				case "guildtower/open":
					return Open(me, guild, tower, param, onResponse);
				case "guildtower/start":
				{
					if (tower == null || tower.floor < 1) return MockModeRecords.Error(ERROR_OPEN_FAIL, "the tower is not built");
					if (!IsBattleOpen(tower)) return MockModeRecords.Error(ERROR_BATTLE_CLOSED, "the battle is over");
					GuildTowerBattleMemberModel mine = MyBattle(me, tower);
					if (mine.count >= Constants.GUILD_TOWER_COUNT_MAX) return MockModeRecords.Error(ERROR_OVER_BATTLE_COUNT, "no battles left today");
					// 전투 중 순위는 내 이번 전투를 따로 센다: 목록은 나를 세기 전에 만든다 (처음 싸우면 나는 없다).
					GuildTowerStartModel start = new GuildTowerStartModel();
					start.guildTowerBattleMemberList = Battle(guild, tower);
					mine.count++;
					mine.totalCount++;

					start.myInfo = mine;
					start.updateItemList = new List<InventoryModel>();
					start.overflowItemIdList = new List<string>();
					onResponse(JsonMapper.ToJson(start));
					return null;
				}
				case "guildtower/finish":
				{
					if (tower == null) return MockModeRecords.Error(ERROR_OPEN_FAIL, "no such tower");
					// 다른 길드원이 보스를 잡았거나 시간이 다 됐다.
					if (tower.floor < 1 || !IsBattleOpen(tower)) return MockModeRecords.Error(ERROR_BATTLE_CLOSED, "the battle is over");
					long damage = param["Damage"] == null ? 0 : Math.Max(0, Convert.ToInt64(param["Damage"]));
					GuildTowerBattleMemberModel mine = MyBattle(me, tower);
					mine.damage += damage;
					mine.maxDamage = (int)Math.Min(int.MaxValue, Math.Max(mine.maxDamage, damage));
					MockModeRecords.AddItem(me, Constants.ITEM_GSP, Constants.GUILD_TOWER_BATTLE_DEFAULT_GSP);
					me.guildMember.guildStorePoint = MockModeRecords.ItemCount(me, Constants.ITEM_GSP);

					List<GuildTowerBattleMemberModel> battle = Battle(guild, tower);
					long total = 0;
					foreach (GuildTowerBattleMemberModel member in battle) total += member.damage;
					GuildTowerFinishModel finish = new GuildTowerFinishModel();
					finish.guildTowerBattleMemberList = battle;
					finish.myInfo = mine;
					finish.towerInfo = tower.Clone();
					if (total >= BossHp(tower))
					{
						// 보스를 잡았다: 층이 지어지고 보스는 떠난다. 마지막 일격을 한 길드원이 그 층의 보상을 받는다.
						GuildTowerFloorData floor = FloorData(tower.strTowerId, tower.floor);
						tower.finishFloor = Math.Max(tower.finishFloor, tower.floor);
						tower.floor = -1;
						finish.towerInfo.finishFloor = tower.finishFloor;
						int gold;
						MockModeRecords.RollDrop(me, floor.ItemDropRule, out gold);
						ShareTowers(guild);
					}
					onResponse(JsonMapper.ToJson(finish));
					return null;
				}
			}
			return MockModeRecords.Error(ERROR_OPEN_FAIL, "unknown guild tower request");
		}

		/// <summary>
		/// Opens "Floor" of the tower: the next floor to build (finishFloor + 1) or the built floor's boss again
		/// (finishFloor), for the guild master or a manager with full authority (PopupSelectGuildTower).
		/// </summary>
		private static GeneralErrorModel Open(CharacterModel me, Guild guild, GuildTowerModel tower, Hashtable param, NetworkManager.OnResponse onResponse)
		{
			if (me.guildMember.grade != GuildMember.GUILDMEMBER_GRADE_MASTER
				&& !(me.guildMember.grade == GuildMember.GUILDMEMBER_GRADE_MANAGER && me.guildMember.authority == (int)GuildMember.AuthorityType.ADMIN))
			{
				return MockModeRecords.Error(ERROR_PERMISSION, "only the master and full managers build");
			}
			int floorIndex = param["Floor"] == null ? 0 : Convert.ToInt32(param["Floor"]);
			if (tower == null) return MockModeRecords.Error(ERROR_OPEN_FAIL, "no such tower");
			if (tower.floor > 0 && IsBattleOpen(tower)) return MockModeRecords.Error(ERROR_ALREADY_OPEN, "a battle is already open");
			bool repeat = floorIndex == tower.finishFloor;
			GuildTowerFloorData floor = FloorData(tower.strTowerId, floorIndex);
			StaticDataManager data = StaticDataManager.Instance;
			if (floor == null || (floorIndex != tower.finishFloor + 1 && !repeat) || guild.level < data.guildTowerData[tower.strTowerId].OpenGuildLevel)
			{
				return MockModeRecords.Error(ERROR_OPEN_FAIL, "this floor cannot be built");
			}

			if (tower.strTowerId == UIGuildTowerManager.TowerType.Redemption.ToString())
			{
				if (guild.victoryPoint < floor.BuildTowerVP || guild.guildSupplies < floor.BuildTowerSupplies) return MockModeRecords.Error(ERROR_OPEN_FAIL, "not enough victory points or supplies");
				guild.victoryPoint -= floor.BuildTowerVP;
				guild.guildSupplies -= floor.BuildTowerSupplies;
			}
			else
			{
				int cost = repeat ? floor.RepeatClearAP : floor.BuildTowerAP;
				if (guild.activityPoint < cost) return MockModeRecords.Error(ERROR_OPEN_FAIL, "not enough activity points");
				guild.activityPoint -= cost;
			}

			tower.floor = floorIndex;
			tower.battleTime = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
			tower.pushFlag = 0;
			ShareTowers(guild);

			GuildTowerOpenModel model = new GuildTowerOpenModel();
			model.guildTowerInfo = tower;
			model.guildInfo = guild;
			onResponse(JsonMapper.ToJson(model));
			return null;
		}
	}
}
