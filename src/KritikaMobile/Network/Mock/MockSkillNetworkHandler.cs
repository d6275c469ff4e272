/*
 * Handles the skill routes against the shared mock account and its characters. Do picks the
 * handler from the URL. Character skill level-ups, slot sets and awakening resets change the
 * character, while master skills and their reset change accountModel. Cash is taken from
 * account.cash and copied into character.cash before the character is sent back as JSON. Each
 * refusal goes through MockItemNetworkHandler.Refuse with one of the codes below.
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
	/// Answers Skill/* offline from the mock character: learning a level pays its gold, cash or
	/// awakening points (the character's AWAKENING_POINT / SUPER_AWAKENING_POINT items), slot
	/// sets are stored as sent, and an awakening reset takes its karat and gives the points of
	/// the skill and of its prerequisite chain back. Master (account) skills live in
	/// accountModel.skillList. Refusals carry the codes SkillContainer reads.
	/// </summary>
	public class MockSkillNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		// SkillContainer.OnLevelUpSkillError 가 읽는 서버 코드
		public const int ErrorNotEnoughGold = 20021;
		public const int ErrorNotEnoughCash = 20022;
		public const int ErrorLowLevel = 20026;
		public const int ErrorNotEnoughAwakeningPoint = 20085;
		public const int ErrorNoSkill = 20027;

		/// <summary>
		/// Returns true once a route matches, even when the handler then refuses, so the caller
		/// stops looking. Returns false only when no skill route matches.
		/// </summary>
		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/skill/add"))
			{
				LevelUp(MockItemNetworkHandler.FindCharacter(url), param["SkillId"] as string, param["PaymentType"] as string, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/skill/setSlots"))
			{
				SetSlots(MockItemNetworkHandler.FindCharacter(url), param["SkillSlots"] as IList, Convert.ToInt32(param["SelectSlot"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/skill/reset"))
			{
				Reset(MockItemNetworkHandler.FindCharacter(url), param["SkillId"] as string, onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/skill/account/add"))
			{
				// A request without Count raises the skill by one level.
				AccountLevelUp(param["SkillId"] as string, param["Count"] == null ? 1 : Convert.ToInt32(param["Count"]), onResponse, onError);
				return true;
			}
			if (matchUrl(url, "account/{0}/character/{1}/skill/account/reset"))
			{
				AccountReset(MockItemNetworkHandler.FindCharacter(url), onResponse, onError);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Raises a master skill Count levels: each level takes one point (points = account level -
		/// the learned master levels) and needs the account level of
		/// AccountSkillContainer.GetLevelData. The reply is the account.
		/// </summary>
		private static void AccountLevelUp(string skillId, int count, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			MasterSkillData masterSkills = StaticDataManager.Instance.masterSkill;
			// A missing master skill table, an empty or unknown id, and a Count below 1 are all
			// refused as ErrorNoSkill.
			if (masterSkills == null || string.IsNullOrEmpty(skillId) || !masterSkills.IsContain(skillId) || count < 1)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorNoSkill, "no master skill " + skillId);
				return;
			}
			// Free points are the account level minus the sum of all learned master levels. For
			// example, account level 30 with learned levels 10 and 12 leaves 8 points, so a Count
			// of 9 is refused.
			int used = 0;
			foreach (CharInfo.Skill learnedSkill in account.skillList)
			{
				used += learnedSkill.skillLevel;
			}
			if (account.level - used < count)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorNotEnoughAwakeningPoint, "master skill points");
				return;
			}
			CharInfo.Skill learned = account.skillList.Find(obj => obj.skillId == skillId);
			int level = learned == null ? 0 : learned.skillLevel;
			// Only the target level (level + count) is checked, not the levels in between. A null
			// result is refused as low level, and so is a target whose minLevelToLearn is above
			// the account level.
			MasterSkillInfoPerLevel last = AccountSkillContainer.GetLevelData(masterSkills[skillId], level + count);
			if (last == null || last.minLevelToLearn > account.level)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorLowLevel, "account level");
				return;
			}
			// The new entry is added only after every check passes, so a refused request leaves
			// skillList unchanged.
			if (learned == null)
			{
				learned = new CharInfo.Skill();
				learned.skillId = skillId;
				account.skillList.Add(learned);
			}
			learned.skillLevel = level + count;
			onResponse(JsonMapper.ToJson(account));
		}

		/// <summary>
		/// Forgets every master skill for the character's Constants.MASTERSKILL_RESET_GOLD.
		/// </summary>
		private static void AccountReset(CharacterModel character, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			// A reset needs a character to pay the gold and at least one learned master skill.
			if (character == null || account.skillList.Count == 0)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorNoSkill, "no master skill");
				return;
			}
			// When Pay returns false, nothing more is sent from here and the skill list stays as
			// it was.
			if (!MockItemNetworkHandler.Pay(character, Constants.MASTERSKILL_RESET_GOLD, 0, onError))
			{
				return;
			}
			account.skillList.Clear();
			onResponse(JsonMapper.ToJson(account));
		}

		/// <summary>
		/// The class skill table is keyed by the class type's enum name. Returns null when the
		/// class has no entry.
		/// </summary>
		private static SkillData ClassSkills(CharacterModel character)
		{
			string classType = character.classType.ToString();
			return StaticDataManager.Instance.skill.ContainKey(classType) ? StaticDataManager.Instance.skill[classType] : null;
		}

		private static StaticData.Skill FindSkill(CharacterModel character, string skillId)
		{
			SkillData skills = ClassSkills(character);
			if (skills == null || string.IsNullOrEmpty(skillId) || !skills.IsContain(skillId))
			{
				return null;
			}
			return skills[skillId];
		}

		private static void LevelUp(CharacterModel character, string skillId, string paymentType, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			// A missing character, an unknown skill or a skill without per-level data is refused
			// before anything is spent.
			StaticData.Skill skill = character == null ? null : FindSkill(character, skillId);
			if (skill == null || skill.skillInfoPerLevelList == null)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorNoSkill, "no skill " + skillId);
				return;
			}

			CharInfo.Skill learned = character.skillList.Find(obj => obj.skillId == skillId);
			int level = learned == null ? 0 : learned.skillLevel;
			// 서버 레벨은 1부터, 레벨별 목록은 0부터: 다음 레벨 N+1 은 목록의 N 번째
			if (level >= skill.skillInfoPerLevelList.Length)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorNoSkill, "max level " + skillId);
				return;
			}
			SkillInfoPerLevel next = skill.skillInfoPerLevelList[level];
			// 레벨이 모자란 스킬은 캐시로 배운다 (스킬 화면이 그때 캐시 값을 보인다)
			if (next.minLevelToLearn > character.level && paymentType != StaticdataConstants.CASH)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorLowLevel, "level " + next.minLevelToLearn);
				return;
			}
			// Each non-empty prerequisite only needs to have been learned at level 1 or higher.
			// Its exact level is not checked.
			if (skill.prerequisites != null)
			{
				foreach (string prerequisite in skill.prerequisites)
				{
					if (!string.IsNullOrEmpty(prerequisite) && !character.skillList.Exists(obj => obj.skillId == prerequisite && obj.skillLevel > 0))
					{
						MockItemNetworkHandler.Refuse(onError, ErrorNoSkill, "prerequisite " + prerequisite);
						return;
					}
				}
			}

			AccountModel account = MockDatabase.Instance.accountModel;
			// paymentType picks the currency. CASH takes account cash, KEY_ITEM takes awakening
			// point items, and any other value, null included, takes character gold.
			if (paymentType == StaticdataConstants.CASH)
			{
				if (account.cash < next.cashToLearn)
				{
					MockItemNetworkHandler.Refuse(onError, ErrorNotEnoughCash, "cash");
					return;
				}
				account.cash -= next.cashToLearn;
			}
			else if (paymentType == StaticdataConstants.KEY_ITEM)
			{
				// Super awakening skills spend the super awakening point item. All other skills
				// spend the plain awakening point item.
				string pointId = skill.isSuperAwakeningSkill ? Constants.ITEM_SUPER_AWAKENING_POINT : Constants.ITEM_AWAKENING_POINT;
				if (!MockItemNetworkHandler.SpendItem(character, pointId, next.awakeningPointToLearn))
				{
					MockItemNetworkHandler.Refuse(onError, ErrorNotEnoughAwakeningPoint, "awakening point");
					return;
				}
			}
			else
			{
				if (character.gold < next.goldToLearn)
				{
					MockItemNetworkHandler.Refuse(onError, ErrorNotEnoughGold, "gold");
					return;
				}
				character.gold -= next.goldToLearn;
			}

			if (learned == null)
			{
				learned = new CharInfo.Skill();
				learned.skillId = skillId;
				character.skillList.Add(learned);
			}
			// Each successful call raises the skill by exactly one level, whatever the payment.
			learned.skillLevel = level + 1;
			// Cash is paid from the account, so it is copied onto the character so that the reply
			// shows the balance after payment.
			character.cash = account.cash;
			onResponse(JsonMapper.ToJson(character));
		}

		/// <summary>
		/// Stores the slot sets as sent and picks the set to use; the current slots follow it.
		/// </summary>
		private static void SetSlots(CharacterModel character, IList skillSlots, int selectSlot, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			// selectSlot must index one of the sent sets, because its set becomes the current
			// slots.
			if (character == null || skillSlots == null || selectSlot < 0 || selectSlot >= skillSlots.Count)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorNoSkill, "slot set " + selectSlot);
				return;
			}

			List<List<string>> lists = new List<List<string>>();
			foreach (object slotSet in skillSlots)
			{
				List<string> slots = new List<string>();
				// An entry that is not a list becomes an empty set. A slot id that is not a string
				// becomes an empty string, so slot positions are kept.
				if (slotSet is IList)
				{
					foreach (object id in (IList)slotSet)
					{
						slots.Add(id as string ?? string.Empty);
					}
				}
				lists.Add(slots);
			}

			character.skillSlotLists = lists;
			character.lastSkillSlot = selectSlot;
			// The current slots are a new list copied from the chosen set, so later edits to one
			// do not change the other.
			character.skillSlots = new List<string>(lists[selectSlot]);

			SetSkillSlotModel result = new SetSkillSlotModel();
			result.skillSlotLists = lists;
			result.lastSkillSlot = selectSlot;
			result.slots = character.skillSlots;
			onResponse(JsonMapper.ToJson(result));
		}

		/// <summary>
		/// Unlearns an awakening skill and the awakening skills of its prerequisite chain (a super
		/// awakening skill alone), pays the karat of PopupSkillAwakeningReset's price and gives
		/// their awakening points back.
		/// </summary>
		private static void Reset(CharacterModel character, string skillId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			StaticData.Skill skill = character == null ? null : FindSkill(character, skillId);
			CharInfo.Skill learned = skill == null ? null : character.skillList.Find(obj => obj.skillId == skillId);
			// Only a learned awakening or super awakening skill can be reset.
			if (learned == null || learned.skillLevel <= 0 || !(skill.isAwakeningSkill || skill.isSuperAwakeningSkill))
			{
				MockItemNetworkHandler.Refuse(onError, ErrorNoSkill, "no awakening skill " + skillId);
				return;
			}

			int cost;
			// 초기화 창 (PopupSkillAwakeningReset) 처럼: 다음 레벨이 없는 1 레벨 각성 스킬은 각성 초기화 값, 나머지는 레벨의 값
			SkillInfoPerLevel nextLevel = learned.skillLevel < skill.skillInfoPerLevelList.Length ? skill.skillInfoPerLevelList[learned.skillLevel] : null;
			// For example, a skill learned at level 1 whose level list has one entry has no next
			// level, so it counts as a base awakening and costs the table's awakeningCost.
			bool baseAwakening = learned.skillLevel == 1 && (nextLevel == null || nextLevel.hideInUi || nextLevel.minLevelToLearn > character.level);
			if (skill.isSuperAwakeningSkill)
			{
				// Super awakening skills take their cost from their own table by learned level,
				// even at level 1.
				cost = CostAt(StaticDataManager.Instance.superAwakenResetCostTable, learned.skillLevel);
			}
			else if (baseAwakening)
			{
				cost = StaticDataManager.Instance.resetCostTable == null ? 0 : StaticDataManager.Instance.resetCostTable.awakeningCost;
			}
			else
			{
				cost = CostAt(StaticDataManager.Instance.resetCostTable, learned.skillLevel);
			}

			AccountModel account = MockDatabase.Instance.accountModel;
			if (account.cash < cost)
			{
				MockItemNetworkHandler.Refuse(onError, ErrorNotEnoughCash, "cash");
				return;
			}
			// Cash is taken before any skill is unlearned, so a refusal for lack of cash leaves
			// the skills unchanged.
			account.cash -= cost;

			if (skill.isSuperAwakeningSkill)
			{
				MockItemNetworkHandler.AddItem(character, Constants.ITEM_SUPER_AWAKENING_POINT, Unlearn(character, skill, learned.skillLevel));
			}
			else
			{
				int points = 0;
				// Follows only the first prerequisite, as long as each link is an awakening skill.
				// Links that are not learned still pass the walk on but add no points. For
				// example, if C (level 2) needs B (level 1) and B needs a skill that is not an
				// awakening skill, C and B are unlearned and the last skill is kept.
				for (StaticData.Skill current = skill; current != null && current.isAwakeningSkill; )
				{
					CharInfo.Skill currentLearned = character.skillList.Find(obj => obj.skillId == current.id);
					if (currentLearned != null)
					{
						points += Unlearn(character, current, currentLearned.skillLevel);
					}
					current = current.prerequisites == null || current.prerequisites.Length == 0 || string.IsNullOrEmpty(current.prerequisites[0]) ? null : FindSkill(character, current.prerequisites[0]);
				}
				MockItemNetworkHandler.AddItem(character, Constants.ITEM_AWAKENING_POINT, points);
			}

			character.cash = account.cash;
			onResponse(JsonMapper.ToJson(character));
		}

		private static int CostAt(SkillResetCostTable table, int level)
		{
			// A missing or empty cost table makes the reset free.
			if (table == null || table.costList == null || table.costList.Count == 0)
			{
				return 0;
			}
			// The level is capped at the table length and counts from 1. For example, with costs
			// [100, 200, 300], level 2 costs 200 and level 5 costs 300.
			return table.costList[Math.Min(level, table.costList.Count) - 1];
		}

		// 배운 레벨까지의 포인트를 돌려주고 스킬을 지운다 (슬롯에서도 뺀다)
		private static int Unlearn(CharacterModel character, StaticData.Skill skill, int level)
		{
			// Adds the awakeningPointToLearn of the first level entries, capped at the list
			// length. For example, per-level points [1, 2, 3] at level 2 give back 3.
			int points = 0;
			for (int i = 0; i < level && i < skill.skillInfoPerLevelList.Length; i++)
			{
				points += skill.skillInfoPerLevelList[i].awakeningPointToLearn;
			}
			character.skillList.RemoveAll(obj => obj.skillId == skill.id);
			if (character.skillSlotLists != null)
			{
				foreach (List<string> slots in character.skillSlotLists)
				{
					for (int i = 0; i < slots.Count; i++)
					{
						if (slots[i] == skill.id)
						{
							slots[i] = string.Empty;
						}
					}
				}
			}
			// The current slots are a separate copy of one slot set, so they are cleared on their
			// own. Clearing a slot writes an empty string, which keeps every position in place.
			for (int i = 0; character.skillSlots != null && i < character.skillSlots.Count; i++)
			{
				if (character.skillSlots[i] == skill.id)
				{
					character.skillSlots[i] = string.Empty;
				}
			}
			return points;
		}
	}
}
