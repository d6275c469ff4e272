using KritikaMobile.Network.Model;
using LitJson;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the stage routes that the connector itself does not: revive (paid from the account
	/// cash at the stage's revive fee), the elite stage finish (exp, gold and the elite license, and
	/// a reward box put into the first free elite slot) and the elite slots (finish the box timer
	/// for cash, collect a box whose timer has run out). Elite slots live here, per character.
	/// </summary>
	public class MockStageNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const int ERROR_NOT_ENOUGH_CASH = 20021;
		public const int ERROR_SLOT_NOT_READY = 20040;
		public const int ELITE_SLOT_COUNT = 3;
		// 엘리트 보상 상자가 열릴 때까지의 시간 (ms)
		public const long ELITE_BOX_TIME = 3L * 60 * 60 * 1000;

		// 캐릭터 id -> 엘리트 슬롯 (상자 아이템 id 와 열리는 시각)
		private class EliteSlot
		{
			public string itemId;
			public long openTime;
		}

		private static Dictionary<string, List<EliteSlot>> eliteSlots = new Dictionary<string, List<EliteSlot>>();

		public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/revive"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/revive", url);
				if (character == null) return true;

				// The first death of the tutorial is revived for free.
				int fee = SingletonMonoBehaviour<StageManager>.IsInit && SingletonMonoBehaviour<StageManager>.Instance.firstDeathTutorial ? 0 : PopupDie.GetResurrectCash();
				if (MockDatabase.Instance.accountModel.cash < fee)
				{
					onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_CASH, "not enough cash"));
					return true;
				}
				MockDatabase.Instance.accountModel.cash -= fee;

				StageReviveModel model = new StageReviveModel();
				model.cash = MockDatabase.Instance.accountModel.cash;
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/elite/finish"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/elite/finish", url);
				if (character == null) return true;

				StageResultModel result = new StageResultModel();
				result.rewardItemIdList = new List<ItemModel>();
				bool clear = hashTbl["Clear"] is bool && (bool)hashTbl["Clear"];
				character.gold += System.ObjectExtension.ToIntSafe(hashTbl["Gold"]);
				if (clear)
				{
					character.totalExp += System.ObjectExtension.ToIntSafe(hashTbl["Exp"]);
					string stageId = hashTbl["StageId"] as string;
					if (!string.IsNullOrEmpty(stageId) && character.stageLicense.Find(o => o.stageId == stageId) == null)
					{
						StageLicenseModel license = new StageLicenseModel();
						license.stageId = stageId;
						license.diffcult = StageData.StageDifficultyType.EASY;
						license.clearEasy = true;
						character.stageLicense.Add(license);
					}

					// The reward box goes into the first free slot; with every slot taken there is none.
					EliteSlot slot = GetSlots(character.id).Find(o => string.IsNullOrEmpty(o.itemId));
					if (slot != null)
					{
						slot.itemId = EliteBoxItemId(stageId);
						slot.openTime = NowMillis() + ELITE_BOX_TIME;
					}
				}
				result.updatedCharacterInfo = character;
				onResponse(JsonMapper.ToJson(result));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/elite/slot/sealedoff"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/elite/slot/sealedoff", url);
				if (character == null) return true;

				EliteSlot slot = GetSlot(character.id, hashTbl["SlotIndex"]);
				int cash = System.ObjectExtension.ToIntSafe(hashTbl["Cash"]);
				if (slot == null || string.IsNullOrEmpty(slot.itemId))
				{
					onError(MockModeRecords.Error(ERROR_SLOT_NOT_READY, "empty slot"));
					return true;
				}
				if (MockDatabase.Instance.accountModel.cash < cash)
				{
					onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_CASH, "not enough cash"));
					return true;
				}
				MockDatabase.Instance.accountModel.cash -= cash;
				slot.openTime = NowMillis();

				onResponse(JsonMapper.ToJson(SlotResponse(character, null, 0)));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/elite/slot/open"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/elite/slot/open", url);
				if (character == null) return true;

				EliteSlot slot = GetSlot(character.id, hashTbl["SlotIndex"]);
				if (slot == null || string.IsNullOrEmpty(slot.itemId) || slot.openTime > NowMillis())
				{
					onError(MockModeRecords.Error(ERROR_SLOT_NOT_READY, "box not ready"));
					return true;
				}

				// The box goes to the inventory as an item, stacked on one of the same id.
				InventoryModel item = character.inventory.Find(o => o.itemId == slot.itemId);
				if (item == null)
				{
					item = new InventoryModel();
					item.id = NextInventoryId(character);
					item.itemId = slot.itemId;
					item.equipPart = -1;
					character.inventory.Add(item);
				}
				item.count++;
				slot.itemId = null;
				slot.openTime = 0;

				onResponse(JsonMapper.ToJson(SlotResponse(character, item, item.count)));
				return true;
			}

			return false;
		}

		private static StageSlotResponseModel SlotResponse(CharacterModel character, InventoryModel item, int count)
		{
			StageSlotResponseModel model = new StageSlotResponseModel();
			model.accountModel = MockDatabase.Instance.accountModel;
			model.updatedCharacterInfo = character;
			model.resultItem = item;
			model.resultItemCount = count;
			// The client reads rewardTime as the time left (ms); an empty slot is sent as null.
			model.stageSlotList = new List<StageSlotModel>();
			long now = NowMillis();
			foreach (EliteSlot slot in GetSlots(character.id))
			{
				StageSlotModel slotModel = null;
				if (!string.IsNullOrEmpty(slot.itemId))
				{
					slotModel = new StageSlotModel();
					slotModel.itemId = slot.itemId;
					slotModel.rewardTime = System.Math.Max(0L, slot.openTime - now);
				}
				model.stageSlotList.Add(slotModel);
			}
			return model;
		}

		/// <summary>
		/// "EliteBox&lt;episode&gt;_&lt;tier&gt;Box", the form EliteStageRewardBox reads: the episode is the
		/// first two digits in the stage id ("RG01_..." gives 01), the tier grows with the stage's
		/// number after "St" (bronze up to 4, silver up to 8, gold after).
		/// </summary>
		private static string EliteBoxItemId(string stageId)
		{
			string episode = "01";
			int number = 0;
			if (!string.IsNullOrEmpty(stageId))
			{
				System.Text.RegularExpressions.Match ep = System.Text.RegularExpressions.Regex.Match(stageId, @"\d\d");
				if (ep.Success)
					episode = ep.Value;
				int index = stageId.LastIndexOf("St");
				if (index >= 0)
					int.TryParse(stageId.Substring(index + 2), out number);
			}
			string tier = number > 8 ? "Gold" : (number > 4 ? "Silver" : "Bronze");
			return "EliteBox" + episode + "_" + tier + "Box";
		}

		private static List<EliteSlot> GetSlots(string characterId)
		{
			List<EliteSlot> slots;
			if (!eliteSlots.TryGetValue(characterId, out slots))
			{
				slots = new List<EliteSlot>();
				for (int i = 0; i < ELITE_SLOT_COUNT; i++)
					slots.Add(new EliteSlot());
				eliteSlots.Add(characterId, slots);
			}
			return slots;
		}

		private static EliteSlot GetSlot(string characterId, object index)
		{
			List<EliteSlot> slots = GetSlots(characterId);
			int i = System.ObjectExtension.ToIntSafe(index);
			return i >= 0 && i < slots.Count ? slots[i] : null;
		}

		private static long NextInventoryId(CharacterModel character)
		{
			long id = 0;
			foreach (InventoryModel item in character.inventory)
				if (item.id > id) id = item.id;
			return id + 1;
		}

		private static long NowMillis()
		{
			return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds;
		}

		private static CharacterModel FindCharacter(string pattern, string url)
		{
			string characterId = MockNetworkConnector.GetPathVariable(pattern, url, 1);
			return MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == characterId);
		}
	}
}
