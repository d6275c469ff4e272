/*
 * Runs a daily expedition against the mock account. Start checks that today's run has not happened
 * yet, picks up to four distinct characters and saves their ids and starting health in the
 * caller's MockModeRecords record. Each Play call then fights the next area against that saved
 * state, so health carries over between areas and fallen members stay down, while drops pile up in
 * the same record. Calls must go Start, then Play one area at a time in order. When a run ends,
 * the account's clear stamp is set, and that blocks both routes until the next day start.
 */
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers Expedition/Start and Expedition/Play offline. Once a day (06:00 UTC boundary) up to
	/// four characters set out; each area of the expedition stage table is a battle against its four
	/// NPCs (health and attack from their rank's level status), fought turn by turn (members attack
	/// a living NPC, then NPCs a living member). The expedition ends when the members fall or the
	/// last area is cleared: the cleared areas' rewards are rolled and every member gets the
	/// reward experience of the areas cleared.
	/// </summary>
	public class MockExpeditionHandler
	{
		public delegate bool MatchUrl(string url, string path);

		/// <summary>
		/// Caps the party size and also offsets NPC positions in turn records: members are 0 to 3,
		/// and NPC n is MAX_MEMBER + 1 + n, so the first NPC is 5.
		/// </summary>
		public const int MAX_MEMBER = 4;
		/// <summary>
		/// Caps the rounds in one area; if both sides still stand after 300 rounds, the area counts
		/// as not cleared and the run ends.
		/// </summary>
		public const int MAX_TURN = 300;
		public const int CRITICAL_PERCENT = 10;

		/// <summary>
		/// Shared by every request; Do takes a lock on it so that Start and Play never run at the
		/// same time.
		/// </summary>
		private static readonly Random random = new Random();

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			bool start = matchUrl(url, "account/{0}/character/{1}/expedition/start");
			if (!start && !matchUrl(url, "account/{0}/character/{1}/expedition/play"))
			{
				return false;
			}
			CharacterModel me = MockModeRecords.FindCharacter(start ? "account/{0}/character/{1}/expedition/start" : "account/{0}/character/{1}/expedition/play", url);
			if (me == null)
			{
				// A missing character answers the code one below ERROR_ALREADY_CLEAR, and a bad
				// start or play answers the code one above it.
				onError(MockModeRecords.Error(ExpeditionController.ERROR_ALREADY_CLEAR - 1, "no character"));
				return true;
			}
			lock (random)
			{
				if (start) Start(me, param, onResponse, onError);
				else Play(me, param, onResponse, onError);
			}
			return true;
		}

		private static DateTime LastClear()
		{
			string last = MockDatabase.Instance.accountModel.expeditionLastClear;
			// An empty stamp falls back to the Unix epoch start, which is before any day start, so
			// an account that has never finished an expedition can start one.
			return DateTime.ParseExact(string.IsNullOrEmpty(last) ? "19700101000000" : last, "yyyyMMddHHmmss", null);
		}

		/// <summary>
		/// Today's expedition day began at the last 06:00.
		/// </summary>
		private static bool IsDoneToday()
		{
			DateTime now = DateTime.UtcNow;
			DateTime dayStart = now.Date.AddHours(6);
			// At 03:00 UTC the day began at 06:00 the day before; at 07:00 UTC it began at 06:00
			// today.
			if (now < dayStart) dayStart = dayStart.AddDays(-1);
			return LastClear() >= dayStart;
		}

		private static int MemberHp(CharacterModel member)
		{
			// Power 50 at level 10 gives 50*10 + 10*100 = 1500; power 0 counts as 1, giving 10 +
			// 1000.
			return Math.Max(1, member.power) * 10 + member.level * 100;
		}

		private static int MemberAttack(CharacterModel member)
		{
			// Power 50 at level 10 gives 10 + 20 = 30; never less than 1.
			return Math.Max(1, member.power / 5 + member.level * 2);
		}

		private static StaticData.NpcStatusData.NpcStatus NpcStatus(StaticData.Expedition.NpcInfo npc)
		{
			string rank = npc.Rank.ToString();
			StaticDataManager data = StaticDataManager.Instance;
			// Null when the rank has no table or Level falls outside 1..Count; Play then gives the
			// NPC 0 health and Level * 10 attack.
			if (!data.npcLevelStatusInfo.ContainKey(rank) || data.npcLevelStatusInfo[rank].StatusList == null || data.npcLevelStatusInfo[rank].StatusList.Count < npc.Level || npc.Level < 1)
			{
				return null;
			}
			return data.npcLevelStatusInfo[rank].StatusList[npc.Level - 1];
		}

		private static void Start(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			if (IsDoneToday())
			{
				onError(MockModeRecords.Error(ExpeditionController.ERROR_ALREADY_CLEAR, "the expedition is done for today"));
				return;
			}

			// Starting again throws away any unfinished run, including the rewards it collected so
			// far.
			MockModeRecords.CharacterRecord record = MockDatabase.Instance.modeRecords.Get(me.id);
			record.expeditionMembers = new List<string>();
			record.expeditionHps = new List<int>();
			record.expeditionRewards = new List<ItemModel>();
			record.expeditionArea = 0;
			for (int i = 1; i <= MAX_MEMBER; ++i)
			{
				// Reads CharacterId1 to CharacterId4. Unknown and repeated ids are skipped, so
				// list positions (the member indexes in turns) follow the valid ids in order.
				CharacterModel member = MockModeRecords.FindCharacter(param["CharacterId" + i] == null ? null : param["CharacterId" + i].ToString());
				if (member == null || record.expeditionMembers.Contains(member.id)) continue;
				record.expeditionMembers.Add(member.id);
				record.expeditionHps.Add(MemberHp(member));
			}
			if (record.expeditionMembers.Count == 0)
			{
				onError(MockModeRecords.Error(ExpeditionController.ERROR_ALREADY_CLEAR + 1, "no members"));
				return;
			}

			ExpeditionStartResponseModel model = new ExpeditionStartResponseModel();
			model.expeditionInfo = new ExpeditionInfoModel();
			model.expeditionInfo.area = 0;
			model.expeditionInfo.hpList = new List<int>(record.expeditionHps);
			onResponse(JsonMapper.ToJson(model));
		}

		private static string RandomAttribute()
		{
			return random.Next(2) == 0 ? NpcAttribute.PHYSICAL.ToString() : NpcAttribute.MAGICAL.ToString();
		}

		private static void Play(CharacterModel me, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			MockModeRecords.CharacterRecord record = MockDatabase.Instance.modeRecords.Get(me.id);
			List<StaticData.Expedition.StageInfo> stages = StaticDataManager.Instance.expeditionStageTable.StageList;
			// Area defaults to the next one; any other value is refused, so areas can be neither
			// skipped nor replayed.
			int area = param["Area"] == null ? record.expeditionArea + 1 : Convert.ToInt32(param["Area"]);
			if (record.expeditionMembers.Count == 0 || area != record.expeditionArea + 1 || area > stages.Count || IsDoneToday())
			{
				onError(MockModeRecords.Error(ExpeditionController.ERROR_ALREADY_CLEAR + 1, "no expedition at this area"));
				return;
			}

			StaticData.Expedition.StageInfo stage = stages[area - 1];
			// Same order as expeditionHps, so members[m] and memberHp[m] belong to one character.
			List<CharacterModel> members = record.expeditionMembers.ConvertAll(id => MockModeRecords.FindCharacter(id));
			int[] memberHp = record.expeditionHps.ToArray();
			// NPCs beyond the fourth in a stage are left out.
			int npcCount = Math.Min(MAX_MEMBER, stage.NpcList.Count);
			int[] npcHp = new int[npcCount];
			int[] npcAttack = new int[npcCount];
			for (int n = 0; n < npcCount; ++n)
			{
				StaticData.NpcStatusData.NpcStatus status = NpcStatus(stage.NpcList[n]);
				// An NPC without a status starts dead: Alive skips it, and it never attacks.
				npcHp[n] = status == null ? 0 : (int)status.HealthPoint;
				npcAttack[n] = status == null ? stage.NpcList[n].Level * 10 : Math.Max(1, (int)status.AttackPower);
			}

			ExpeditionPlayResponseModel model = new ExpeditionPlayResponseModel();
			model.npcGroup = new ExpeditionGroupModel();
			// The attributes shown to the client are coin flips and do not change the damage.
			model.npcGroup.attack1 = RandomAttribute(); model.npcGroup.defense1 = RandomAttribute();
			model.npcGroup.attack2 = RandomAttribute(); model.npcGroup.defense2 = RandomAttribute();
			model.npcGroup.attack3 = RandomAttribute(); model.npcGroup.defense3 = RandomAttribute();
			model.npcGroup.attack4 = RandomAttribute(); model.npcGroup.defense4 = RandomAttribute();
			model.turnList = new List<ExpeditionTurnModel>();

			// Each round, the living members attack first, then the living NPCs; either inner loop
			// stops as soon as the other side is wiped out.
			for (int turn = 0; turn < MAX_TURN && Alive(memberHp) && Alive(npcHp); ++turn)
			{
				for (int m = 0; m < memberHp.Length && Alive(npcHp); ++m)
				{
					if (memberHp[m] <= 0) continue;
					int target = PickAlive(npcHp);
					// A 10% chance that doubles the damage; a 30-attack hit becomes 60.
					bool critical = random.Next(100) < CRITICAL_PERCENT;
					int damage = MemberAttack(members[m]) * (critical ? 2 : 1);
					npcHp[target] = Math.Max(0, npcHp[target] - damage);
					// Target 2 is recorded as defender MAX_MEMBER + 1 + 2 = 7.
					model.turnList.Add(Turn(m, MAX_MEMBER + 1 + target, SkillIndex(members[m], param["SkillSlot" + (m + 1)]), damage, critical));
				}
				for (int n = 0; n < npcHp.Length && Alive(memberHp); ++n)
				{
					if (npcHp[n] <= 0) continue;
					int target = PickAlive(memberHp);
					bool critical = random.Next(100) < CRITICAL_PERCENT;
					int damage = npcAttack[n] * (critical ? 2 : 1);
					memberHp[target] = Math.Max(0, memberHp[target] - damage);
					// NPC attacks record skill index 0.
					model.turnList.Add(Turn(MAX_MEMBER + 1 + n, target, 0, damage, critical));
				}
			}

			bool cleared = !Alive(npcHp);
			// Saving the remaining health is what makes damage carry into the next area.
			record.expeditionHps = new List<int>(memberHp);
			record.expeditionArea = area;
			if (cleared)
			{
				int gold;
				record.expeditionRewards.AddRange(MockModeRecords.RollDrop(me, stage.RewardItemRuleId, out gold));
			}

			// Losing at area 3 leaves 2 areas cleared; clearing it leaves 3.
			int lastFloor = cleared ? area : area - 1;
			model.cleared = cleared;
			model.lastFloor = lastFloor;
			// The run goes on only after a clear with someone still alive and another area left.
			model.playing = cleared && Alive(memberHp) && area < stages.Count;
			model.expeditionInfo = new ExpeditionInfoModel();
			model.expeditionInfo.area = area;
			model.expeditionInfo.hpList = new List<int>(memberHp);

			// Finishing stamps today's clear, keeps the best area and pays out. Emptying the
			// member list makes any later Play refuse.
			if (!model.playing)
			{
				AccountModel account = MockDatabase.Instance.accountModel;
				account.expeditionLastClear = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
				account.expeditionMaxArea = Math.Max(account.expeditionMaxArea, lastFloor);
				model.rewardList = record.expeditionRewards;
				model.rewardExpList = new List<int>();
				foreach (CharacterModel member in members)
				{
					int exp = RewardExp(member, lastFloor);
					member.exp += exp;
					member.totalExp += exp;
					model.rewardExpList.Add(exp);
				}
				model.accountModel = account;
				model.updatedCharacterInfo = me;
				record.expeditionMembers = new List<string>();
			}
			onResponse(JsonMapper.ToJson(model));
		}

		private static ExpeditionTurnModel Turn(int attacker, int defender, int skillIndex, int damage, bool critical)
		{
			ExpeditionTurnModel turn = new ExpeditionTurnModel();
			turn.attackerIndex = attacker;
			turn.defenderIndex = defender;
			turn.skillIndex = skillIndex;
			turn.damage = damage;
			turn.critical = critical;
			return turn;
		}

		/// <summary>
		/// A skill of the member's chosen expedition skill set (one of its slots).
		/// </summary>
		private static int SkillIndex(CharacterModel member, object skillSet)
		{
			// Uses the SkillSlotN parameter, or else the member's lastSkillSlot; a set outside
			// skillSlotLists falls back to skillSlots.
			int set = skillSet == null ? member.lastSkillSlot : Convert.ToInt32(skillSet);
			List<string> slots = (member.skillSlotLists != null && set >= 0 && set < member.skillSlotLists.Count) ? member.skillSlotLists[set] : member.skillSlots;
			return (slots == null || slots.Count == 0) ? 0 : random.Next(slots.Count);
		}

		private static bool Alive(int[] hps)
		{
			foreach (int hp in hps) if (hp > 0) return true;
			return false;
		}

		private static int PickAlive(int[] hps)
		{
			List<int> alive = new List<int>();
			for (int i = 0; i < hps.Length; ++i) if (hps[i] > 0) alive.Add(i);
			// Callers check Alive before picking, so the alive list is never empty here.
			return alive[random.Next(alive.Count)];
		}

		/// <summary>
		/// The character table's reward experience for the member's level, once per cleared area.
		/// </summary>
		private static int RewardExp(CharacterModel member, int clearedAreas)
		{
			ExpeditionRewardExpTbls tables = StaticDataManager.Instance.expeditionRewardExpTbls;
			if (tables == null || clearedAreas <= 0) return 0;
			foreach (StaticData.Expedition.RewardExpTbl table in tables.ExpTables)
			{
				// Only the first table with the Character level type is used; a level missing from
				// that table gives 0. Exp 200 with 3 cleared areas gives 600.
				if (table.LevelType != StaticData.Expedition.LevelInfoType.Character) continue;
				StaticData.Expedition.RewardExp match = table.RewardExps.Find(obj => obj.Level == member.level);
				return match == null ? 0 : match.Exp * clearedAreas;
			}
			return 0;
		}
	}
}
