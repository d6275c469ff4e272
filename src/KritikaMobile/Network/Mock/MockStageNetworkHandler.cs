using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the stage routes: the start (stamina times the KeyFactor, refused when short; the
	/// chosen stage buffs: a held one is used up, another is bought; a day dungeon past the day's
	/// free entries pays its fee; whether the Mao support runs; the drops its NPCs carry), the Mao support ticket purchase,
	/// the finish of a normal stage and of an elite stage (see Finish; an elite clear also puts a
	/// reward box into the first free elite slot and names it as the clear reward), the paid pick of
	/// the reward screen (selectReward), revive (paid from the account cash at the stage's revive fee)
	/// and the elite slots (the list the stage select shows, finish the box timer for cash (a bronze
	/// box for gold), collect a box whose timer has run out).
	/// The connector's own start, update and selectReward answers come after this one and are not
	/// reached. Elite slots, the start's KeyFactor and the rewards a clear offered live here, per
	/// character.
	/// </summary>
	public class MockStageNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		public const int ERROR_NOT_ENOUGH_CASH = 20021;
		public const int ERROR_SLOT_NOT_READY = 20040;
		public const int ERROR_NOT_ENOUGH_STAMINA = MockItemNetworkHandler.ErrorNotEnoughItem;
		// 요일 던전의 하루 무료 입장 수 (클라이언트 AccountManager.totalStageCount)
		public const int TODAY_STAGE_FREE_COUNT = 3;
		// Shop/Stage/Buff/Purchase 의 type: 마오 지원 티켓
		public const int PURCHASE_MAO_SUPPORT_TICKET = 1;
		public const int ELITE_SLOT_COUNT = 3;
		// 엘리트 보상 상자가 열릴 때까지의 시간 (ms)
		public const long ELITE_BOX_TIME = 3L * 60 * 60 * 1000;
		// 보상 화면의 두 번째 상자 값 (SelectRewardController 는 캐시가 이보다 적으면 상점을 연다)
		public const int SELECT_REWARD_CASH = 7;

		// 캐릭터 id -> 엘리트 슬롯 (상자 아이템 id 와 열리는 시각)
		public class EliteSlot
		{
			public string itemId;
			public long openTime;
		}

		private static Dictionary<string, List<EliteSlot>> eliteSlots { get { return MockDatabase.Instance.modeRecords.eliteSlots; } }

		// 캐릭터 id -> 지금 스테이지의 배수 (Stage/Start 의 KeyFactor, 끝날 때 보상에 곱한다)
		private static Dictionary<string, int> keyFactors { get { return MockDatabase.Instance.modeRecords.keyFactors; } }

		// 캐릭터 id -> 마지막 클리어가 보상 화면에 내놓은 보상 셋 (0 번은 받았고, 1 번은 selectReward 로 산다)
		private static Dictionary<string, List<ItemModel>> offeredRewards { get { return MockDatabase.Instance.modeRecords.offeredRewards; } }

		// 캐릭터 id -> 지금 스테이지의 NPC 들이 가진 드롭 (Stage/Start 가 굴린 것, 끝날 때 주운 것을 준다)
		private static Dictionary<string, List<ItemModel>> stageDrops { get { return MockDatabase.Instance.modeRecords.stageDrops; } }

		// 스테이지 데이터는 일반 NPC 의 수를 세지 않는다: 일반 NPC 의 드롭은 이만큼 굴린다
		public const int NORMAL_DROP_COUNT = 2;

		public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			if (matchUrl(url, "account/{0}/character/{1}/start"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/start", url);
				if (character == null) return true;

				AccountModel account = MockDatabase.Instance.accountModel;
				string stageId = hashTbl["StageId"] as string;
				if (stageId == null || !StaticDataManager.Instance.stageInfo.ContainKey(stageId))
				{
					onError(MockModeRecords.Error(MockItemNetworkHandler.ErrorDefault, "unknown stage " + stageId));
					return true;
				}
				int keyFactor = System.Math.Max(1, System.ObjectExtension.ToIntSafe(hashTbl["KeyFactor"]));
				int fatigue = StaticDataManager.Instance.stageInfo[stageId].Fatigue * keyFactor;
				if (character.stamina < fatigue)
				{
					onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_STAMINA, "not enough stamina"));
					return true;
				}

				List<string> buffs = BuffIds(hashTbl["BuffItemList"]);
				int gold = 0, cash = 0;
				foreach (string buffId in buffs)
				{
					if (MockModeRecords.ItemCount(character, buffId) > 0) continue;
					BuffShopData shop = StaticDataManager.Instance.buffShop[buffId];
					if (shop.PaymentType == BuffShopData.PriceType.CASH) cash += shop.Price;
					else gold += shop.Price;
				}
				// 요일 던전: 하루 무료 횟수를 넘긴 입장은 요금 (캐시) 을 낸다
				bool daily = StaticDataManager.Instance.todayStageInfo.TodayStageList.Contains(stageId);
				if (daily)
					cash += TodayStageFee(account);
				if (!MockItemNetworkHandler.Pay(character, gold, cash, onError)) return true;
				foreach (string buffId in buffs)
					MockModeRecords.UseItem(character, buffId, 1);

				keyFactors[character.id] = keyFactor;
				character.stamina -= fatigue;
				if (!daily) MockPackageNetworkHandler.CountStaminaConsumption(character, "Normal", fatigue);

				StageStartModel model = new StageStartModel();
				if (daily)
				{
					account.todayStageCount++;
					account.lastTodayStage = System.DateTime.UtcNow.ToString("yyyyMMddHHmmss");
					account.enableTodayStage = account.todayStageCount < TODAY_STAGE_FREE_COUNT;
					model.enableTodayStage = account.enableTodayStage;
				}
				model.updatedCharacterInfo = character;
				model.stageBuffList = MockArenaHandler.ToStageBuffs(buffs);
				model.friendId = hashTbl["FriendId"] as string;
				model.usingMaoSupport = !daily && IsMaoSupportRunning(account);
				RollDrops(character, StaticDataManager.Instance.stageInfo[stageId], (StageData.StageDifficultyType)System.ObjectExtension.ToIntSafe(hashTbl["StageDifficulty"]), model);
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/shop/stage/buff/purchase"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/shop/stage/buff/purchase", url);
				if (character == null) return true;

				PurchaseSupportTicket(character, hashTbl, onResponse, onError);
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/update"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/update", url);
				if (character == null) return true;

				StageResultModel result = Finish(character, hashTbl);
				onResponse(JsonMapper.ToJson(result));
				return true;
			}

			if (matchUrl(url, "account/{0}/character/{1}/selectReward"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/selectReward", url);
				if (character == null) return true;

				// The second box of the reward screen: the paid pick, the second of the rewards the
				// clear offered (the first was the free pick), once per clear.
				List<ItemModel> offered;
				if (!offeredRewards.TryGetValue(character.id, out offered) || offered.Count < 2)
				{
					onError(MockModeRecords.Error(ServerString.ResponseCode.ItemExchangeDataNotFind, "no reward to select"));
					return true;
				}
				if (!MockItemNetworkHandler.Pay(character, 0, SELECT_REWARD_CASH, onError)) return true;
				offeredRewards.Remove(character.id);

				SelectedRewardModel model = new SelectedRewardModel();
				model.rewardItem = offered[1];
				model.inventoryList.Add(MockItemNetworkHandler.Gain(character, offered[1].itemId, offered[1].count, offered[1].enhanceLevel));
				model.cash = MockDatabase.Instance.accountModel.cash;
				model.gold = character.gold;
				model.monsterWaveCount = character.monsterWaveCount;
				model.teamArenaCount = MockModeRecords.ItemCount(character, Constants.ITEM_TEAM_ARENA_TICKET_STRING);
				onResponse(JsonMapper.ToJson(model));
				return true;
			}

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

				StageResultModel result = Finish(character, hashTbl);
				result.rewardItemIdList = new List<ItemModel>();
				if (hashTbl["Clear"] is bool && (bool)hashTbl["Clear"])
				{
					string stageId = hashTbl["StageId"] as string;

					// The reward box goes into the first free slot; with every slot taken there is none.
					// The clear screen (EliteStageClearController) shows the box as the clear reward.
					EliteSlot slot = GetSlots(character.id).Find(o => string.IsNullOrEmpty(o.itemId));
					if (slot != null)
					{
						slot.itemId = EliteBoxItemId(stageId);
						slot.openTime = NowMillis() + EliteBoxTime(slot.itemId);
						ItemModel box = new ItemModel();
						box.itemId = slot.itemId;
						box.count = 1;
						result.rewardItemIdList.Add(box);
					}
				}
				onResponse(JsonMapper.ToJson(result));
				return true;
			}

			// 스테이지 선택 화면이 열릴 때: 캐릭터의 엘리트 칸
			if (matchUrl(url, "account/{0}/character/{1}/elite/slot/list"))
			{
				CharacterModel character = FindCharacter("account/{0}/character/{1}/elite/slot/list", url);
				if (character == null) return true;

				onResponse(JsonMapper.ToJson(SlotResponse(character, null, 0)));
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
				// 동 상자는 골드로, 다른 상자는 캐시로 연다 (EliteStageRewardBox)
				bool bronze = slot.itemId.EndsWith("_BronzeBox");
				if ((bronze ? character.gold : MockDatabase.Instance.accountModel.cash) < cash)
				{
					onError(MockModeRecords.Error(ERROR_NOT_ENOUGH_CASH, "not enough cash"));
					return true;
				}
				if (bronze) character.gold -= cash;
				else MockDatabase.Instance.accountModel.cash -= cash;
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

		/// <summary>
		/// 요일 던전 입장 요금: 서버 시각으로 오늘 들어간 수가 무료 횟수 안이면 0, 넘으면 넘긴 횟수의 요금
		/// (TodayStageInfo.GetFee). 날이 바뀌었으면 오늘 수를 0 부터 센다.
		/// </summary>
		private static int TodayStageFee(AccountModel account)
		{
			System.DateTime today = System.DateTime.UtcNow.AddMilliseconds(account.timezoneRawOffset).Date;
			System.DateTime last = System.DateTime.ParseExact(account.lastTodayStage, "yyyyMMddHHmmss", null).AddMilliseconds(account.timezoneRawOffset);
			if (last.Date < today)
				account.todayStageCount = 0;
			if (account.todayStageCount < TODAY_STAGE_FREE_COUNT)
				return 0;
			return StaticDataManager.Instance.todayStageInfo.GetFee(account.todayStageCount - TODAY_STAGE_FREE_COUNT);
		}

		/// <summary>
		/// 마오 지원이 시작한 뒤 MAOSUPPORT_DURATION_IN_MIN 분이 지나지 않았다.
		/// </summary>
		/// <summary>
		/// The drops the stage's NPCs carry, rolled at the start; the client hands them out in kill order
		/// per rank (ItemManager.CreateItem). For each rank the stage's drop rule of that rank (the
		/// stage's ItemDropRule, or its difficulty's, + "_" + the rank, as ItemManager names a wave's)
		/// is rolled once per NPC of the rank the stage counts (ChampionEnemyCount, BossEnemyCount,
		/// EpBossEnemyCount). The stage data does not count its normal NPCs: they get NORMAL_DROP_COUNT
		/// rolls (the ones killed after those drop nothing). The rolls are kept: the finish gives what
		/// of them was picked up.
		/// </summary>
		private static void RollDrops(CharacterModel character, StageStaticData stage, StageData.StageDifficultyType difficulty, StageStartModel model)
		{
			string rule = stage.ItemDropRule;
			StageStaticData.DifficultyItemDropRule byDifficulty = stage.DifficultyItemDropRules == null ? null : stage.DifficultyItemDropRules.Find(o => o.difficulty == difficulty);
			if (byDifficulty != null)
				rule = byDifficulty.itemDropRule;
			model.normalDropItemList = RollDrops(character, rule, NpcData.NPCRankType.NORMAL, NORMAL_DROP_COUNT);
			model.championDropItemList = RollDrops(character, rule, NpcData.NPCRankType.CHAMPION, stage.ChampionEnemyCount);
			model.bossDropItemList = RollDrops(character, rule, NpcData.NPCRankType.BOSS, stage.BossEnemyCount);
			model.epbossDropItemList = RollDrops(character, rule, NpcData.NPCRankType.EPBOSS, stage.EpBossEnemyCount);
			List<ItemModel> rolled = new List<ItemModel>();
			foreach (List<ItemModel> list in new List<ItemModel>[] { model.normalDropItemList, model.championDropItemList, model.bossDropItemList, model.epbossDropItemList })
				rolled.AddRange(list.FindAll(o => o.itemId != Constants.ITEM_NONE_STRING));
			stageDrops[character.id] = rolled;
		}

		private static List<ItemModel> RollDrops(CharacterModel character, string rule, NpcData.NPCRankType rank, int count)
		{
			List<ItemModel> drops = new List<ItemModel>();
			string ruleId = rule + "_" + rank;
			if (string.IsNullOrEmpty(rule) || !StaticDataManager.Instance.itemDropRuleInfo.ContainKey(ruleId))
				return drops;
			ItemDropRule.RandomDropInfoStruct drop = StaticDataManager.Instance.itemDropRuleInfo[ruleId].RandomDropInfo;
			for (int i = 0; i < count; i++)
				drops.Add(RollDrop(character, drop));
			return drops;
		}

		/// <summary>
		/// One roll of a drop rule by its weights: nothing (NONE), gold (Min to Max), an equipment the
		/// class wears or one of its items.
		/// </summary>
		private static ItemModel RollDrop(CharacterModel character, ItemDropRule.RandomDropInfoStruct drop)
		{
			ItemModel item = new ItemModel();
			item.itemId = Constants.ITEM_NONE_STRING;
			item.count = 1;
			int nothing = System.Math.Max(0, drop.DropNothingProbability);
			int goldWeight = drop.Gold == null ? 0 : drop.Gold.Probability;
			int equipWeight = drop.Equipable == null ? 0 : drop.Equipable.Probability;
			int total = nothing + goldWeight + equipWeight;
			if (drop.DropItemList != null)
				foreach (ItemDropRule.RandomDropInfoStruct.DropItemInfo info in drop.DropItemList) total += info.Probability;
			if (total <= 0)
				return item;

			int roll = UnityEngine.Random.Range(0, total);
			if ((roll -= nothing) < 0)
				return item;
			if ((roll -= goldWeight) < 0)
			{
				item.itemId = StaticdataConstants.GOLD;
				item.count = UnityEngine.Random.Range(drop.Gold.Min, drop.Gold.Max + 1);
				return item;
			}
			if ((roll -= equipWeight) < 0)
			{
				ItemData equip = MockGambleBoxNetworkHandler.RollEquipment(character, drop.Equipable);
				if (equip != null)
					item.itemId = equip.Id;
				return item;
			}
			foreach (ItemDropRule.RandomDropInfoStruct.DropItemInfo info in drop.DropItemList)
			{
				if ((roll -= info.Probability) < 0)
				{
					item.itemId = info.Id;
					item.count = System.Math.Max(1, info.Count);
					item.enhanceLevel = info.EnhanceLevel;
					break;
				}
			}
			return item;
		}

		/// <summary>
		/// The items picked up in the stage (ItemList: id and count; the gold comes as Gold) go to the
		/// inventory, as far as the start rolled them.
		/// </summary>
		private static void GivePickedUpItems(CharacterModel character, Hashtable hashTbl)
		{
			List<ItemModel> rolled;
			if (!stageDrops.TryGetValue(character.id, out rolled))
				return;
			stageDrops.Remove(character.id);
			IEnumerable<ItemToServer> pickedUp = hashTbl["ItemList"] as IEnumerable<ItemToServer>;
			if (pickedUp == null)
				return;
			foreach (ItemToServer picked in pickedUp)
			{
				if (picked.ItemId == StaticdataConstants.GOLD)
					continue;
				int left = picked.Count;
				foreach (ItemModel drop in rolled.FindAll(o => o.itemId == picked.ItemId))
				{
					int count = System.Math.Min(left, drop.count);
					if (count <= 0)
						break;
					MockItemNetworkHandler.Gain(character, drop.itemId, count, drop.enhanceLevel);
					left -= count;
				}
			}
		}

		private static bool IsMaoSupportRunning(AccountModel account)
		{
			System.DateTime start = System.DateTime.ParseExact(account.maoSupportStart, "yyyyMMddHHmmss", null);
			return start.AddMinutes(Constants.MAOSUPPORT_DURATION_IN_MIN) > System.DateTime.UtcNow;
		}

		/// <summary>
		/// Shop/Stage/Buff/Purchase (PopupBuyMaoSupport): count Mao support tickets for the gold price of
		/// each (Constants.MaoSupportGoldPrice), into the account's tickets, up to the ticket's stack plus
		/// the VIP level's AddMaoSupportMax. The answer is the ticket stack and the gold left.
		/// </summary>
		private static void PurchaseSupportTicket(CharacterModel character, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			int count = System.ObjectExtension.ToIntSafe(hashTbl["count"]);
			string ticketId = Constants.ITEM_MAO_SUPPORT_TICKET;
			if (System.ObjectExtension.ToIntSafe(hashTbl["type"]) != PURCHASE_MAO_SUPPORT_TICKET || count < 1 || !StaticDataManager.Instance.itemInfo.ContainKey(ticketId))
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorDefault, "unknown purchase");
				return;
			}
			int max = StaticDataManager.Instance.itemInfo[ticketId].MaxStackCount;
			List<VipData> vips = StaticDataManager.Instance.vipStaticData.VipDataList;
			if (vips != null && account.vipLevel >= 0 && account.vipLevel < vips.Count)
				max += vips[account.vipLevel].AddMaoSupportMax;
			if (account.petTicketList == null)
				account.petTicketList = new List<InventoryModel>();
			InventoryModel ticket = account.petTicketList.Find(o => o.itemId == ticketId);
			if ((ticket == null ? 0 : ticket.count) + count > max)
			{
				MockItemNetworkHandler.Refuse(onError, MockItemNetworkHandler.ErrorLimit, "over the ticket limit");
				return;
			}
			if (!MockItemNetworkHandler.Pay(character, StaticDataManager.Instance.constants.MaoSupportGoldPrice * count, 0, onError))
				return;
			if (ticket == null)
			{
				ticket = MockItemNetworkHandler.NewItem(ticketId, 0);
				account.petTicketList.Add(ticket);
			}
			ticket.count += count;

			StageBuffPurchaseModel model = new StageBuffPurchaseModel();
			model.resultItem = ticket;
			model.gold = character.gold;
			onResponse(JsonMapper.ToJson(model));
		}

		/// <summary>
		/// 엘리트 보상 상자가 열릴 때까지의 시간 (ms): 상자 표 (EliteStageBox) 의 RewardTime (분), 없으면 ELITE_BOX_TIME.
		/// </summary>
		private static long EliteBoxTime(string itemId)
		{
			EliteStageBoxStaticData boxes = StaticDataManager.Instance.eliteStageBox;
			if (boxes == null || boxes.list == null)
				return ELITE_BOX_TIME;
			foreach (EliteStageBoxData box in boxes.list)
				if (box.ItemId == itemId)
					return box.RewardTime * 60L * 1000L;
			return ELITE_BOX_TIME;
		}

		/// <summary>
		/// 스테이지에서 쓴 아이템 (UsedItemList: 고유 id 와 쓴 개수) 을 그 칸에서 뺀다. 다 쓴 칸은 지운다.
		/// </summary>
		public static void TakeUsedItems(CharacterModel character, Hashtable hashTbl)
		{
			IEnumerable<ConsumedItemToServer> usedItems = hashTbl["UsedItemList"] as IEnumerable<ConsumedItemToServer>;
			if (usedItems == null)
			{
				return;
			}
			foreach (ConsumedItemToServer used in usedItems)
			{
				InventoryModel item = character.inventory.Find(o => o.id == used.UniqueId);
				if (item == null) continue;
				item.count = System.Math.Max(0, item.count - used.Count);
				if (item.count == 0) character.inventory.Remove(item);
			}
		}

		/// <summary>
		/// A stage's end as the clear screen (ClearController) counts it, times the start's KeyFactor:
		/// the exp of the kills and the gold picked up, and on a clear the stage's clear exp and gold
		/// times the difficulty's reward ratio. A clear marks the difficulty cleared (and open); its
		/// first clear also gives the difficulty's clear reward (ClearRewardInfo: exp, gold, cash,
		/// items and licences, a licence opening its stage up to its difficulty) and offers the
		/// stage's drop rewards to pick from. A clear counts on the quests and missions: the clear, and
		/// the monsters felled as the battle report (BattleReport) lists them. The exp raises the level
		/// (AddExp). The items used in the stage (UsedItemList) come off their stacks; the drops picked
		/// up (ItemList) are given.
		/// </summary>
		private static StageResultModel Finish(CharacterModel character, Hashtable hashTbl)
		{
			AccountModel account = MockDatabase.Instance.accountModel;
			StageResultModel result = new StageResultModel();
			result.rewardItemIdList = new List<ItemModel>();
			int keyFactor;
			if (!keyFactors.TryGetValue(character.id, out keyFactor)) keyFactor = 1;
			keyFactors.Remove(character.id);

			float exp = System.ObjectExtension.ToIntSafe(hashTbl["Exp"]) * keyFactor;
			float gold = System.ObjectExtension.ToIntSafe(hashTbl["Gold"]) * keyFactor;
			string stageId = hashTbl["StageId"] as string;
			bool clear = hashTbl["Clear"] is bool && (bool)hashTbl["Clear"];
			if (clear && stageId != null && StaticDataManager.Instance.stageInfo.ContainKey(stageId))
			{
				StageStaticData stage = StaticDataManager.Instance.stageInfo[stageId];
				StageData.StageDifficultyType difficulty = (StageData.StageDifficultyType)System.ObjectExtension.ToIntSafe(hashTbl["StageDifficulty"]);
				DifficultyReward ratios = StaticDataManager.Instance.difficultyRewardInfo;
				float ratio = ratios != null && ratios.Contains(difficulty.ToString()) ? ratios[difficulty.ToString()].RewardRatio : 1f;
				exp += stage.ClearExp * ratio * keyFactor;
				gold += (int)(stage.ClearGold * ratio * keyFactor);

				StageLicenseModel license = License(character, stageId, difficulty);
				if (!SetClear(license, difficulty))
				{
					StageStaticData.DifficultyClearInfo clearInfo = stage.DifficultyClearInfoList == null ? null : stage.DifficultyClearInfoList.Find(o => o.difficulty == difficulty);
					ClearRewardInfo reward = clearInfo == null || string.IsNullOrEmpty(clearInfo.clearRewardInfoId) || !StaticDataManager.Instance.clearRewardInfo.ContainKey(clearInfo.clearRewardInfoId)
						? null : StaticDataManager.Instance.clearRewardInfo[clearInfo.clearRewardInfoId];
					if (reward != null)
					{
						exp += reward.Exp;
						gold += reward.Gold;
						account.cash += reward.Cash;
						if (reward.Items != null)
							foreach (ClearRewardInfo.Item item in reward.Items)
								MockModeRecords.AddItem(character, item.ItemId, item.Count);
						if (reward.Licenses != null)
							foreach (ClearRewardInfo.License open in reward.Licenses)
								License(character, open.StageId, open.Difficulty);
					}
				}

				MockQuestNetworkHandler.CountStageClear(character, stageId, difficulty, keyFactor);
				MockQuestNetworkHandler.CountKills(character, hashTbl["BattleReport"] as StageBattleReport, StaticData.AwakenMission.Condition.MonsterKill.StageTypeEnum.Normal);

				DropRewardInfo drops = StaticDataManager.Instance.dropRewardInfo.Get(stageId, difficulty);
				if (drops != null && drops.DropInfos != null)
				{
					foreach (DropRewardInfo.DropItemInfo drop in drops.DropInfos)
					{
						ItemModel item = new ItemModel();
						item.itemId = drop.Id;
						item.count = drop.Count;
						result.rewardItemIdList.Add(item);
					}
				}
				// The first offered reward is the free pick of the reward screen: given with the clear.
				// The rest wait for the paid pick (selectReward).
				offeredRewards[character.id] = result.rewardItemIdList;
				if (result.rewardItemIdList.Count > 0)
					MockItemNetworkHandler.Gain(character, result.rewardItemIdList[0].itemId, result.rewardItemIdList[0].count, result.rewardItemIdList[0].enhanceLevel);
			}

			TakeUsedItems(character, hashTbl);
			GivePickedUpItems(character, hashTbl);

			character.gold += (int)gold;
			AddExp(character, account, UnityEngine.Mathf.FloorToInt(exp));
			character.cash = account.cash;
			result.accountModel = account;
			result.updatedCharacterInfo = character;
			return result;
		}

		/// <summary>
		/// Adds exp with level-ups by the exp table (entry k-1 is what level k needs to go up, a
		/// negative one the top): several at once, up to MAXIMUM_LEVEL; at the top the character's
		/// exp goes to the account, which goes up by the account exp table.
		/// </summary>
		public static void AddExp(CharacterModel character, AccountModel account, int exp)
		{
			character.totalExp += exp;
			if (character.level < Constants.MAXIMUM_LEVEL)
			{
				character.exp += exp;
				List<int> table = StaticDataManager.Instance.expTable.ExpTableList;
				while (character.level < Constants.MAXIMUM_LEVEL && character.level - 1 < table.Count && table[character.level - 1] > 0 && character.exp >= table[character.level - 1])
				{
					character.exp -= table[character.level - 1];
					character.level++;
				}
				if (character.level < Constants.MAXIMUM_LEVEL) return;
				exp = character.exp;
				character.exp = 0;
			}

			account.exp += exp;
			List<int> accountTable = StaticDataManager.Instance.accountExpTable.ExpTableList;
			while (account.level >= 1 && account.level - 1 < accountTable.Count && accountTable[account.level - 1] > 0 && account.exp >= accountTable[account.level - 1])
			{
				account.exp -= accountTable[account.level - 1];
				account.level++;
			}
		}

		/// <summary>
		/// The character's licence of the stage, opened up to at least difficulty (made if it has none).
		/// </summary>
		private static StageLicenseModel License(CharacterModel character, string stageId, StageData.StageDifficultyType difficulty)
		{
			StageLicenseModel license = character.stageLicense.Find(o => o.stageId == stageId);
			if (license == null)
			{
				license = new StageLicenseModel();
				license.stageId = stageId;
				license.diffcult = StageData.StageDifficultyType.NULL;
				character.stageLicense.Add(license);
			}
			if (license.diffcult < difficulty)
				license.diffcult = difficulty;
			return license;
		}

		/// <summary>
		/// Marks the difficulty cleared; true if it had been cleared before.
		/// </summary>
		private static bool SetClear(StageLicenseModel license, StageData.StageDifficultyType difficulty)
		{
			bool before = new StageLicense(license).IsClear(difficulty);
			switch (difficulty)
			{
				case StageData.StageDifficultyType.EASY: license.clearEasy = true; break;
				case StageData.StageDifficultyType.NORMAL: license.clearNormal = true; break;
				case StageData.StageDifficultyType.HARD: license.clearHard = true; break;
				case StageData.StageDifficultyType.HELL: license.clearHell = true; break;
			}
			return before;
		}

		/// <summary>
		/// The buff shop ids of a request's BuffItemList.
		/// </summary>
		private static List<string> BuffIds(object buffItemList)
		{
			List<string> ids = new List<string>();
			IEnumerable list = buffItemList as IEnumerable;
			if (list == null || buffItemList is string) return ids;
			foreach (object id in list)
			{
				if (id != null && StaticDataManager.Instance.buffShop.ContainKey(id.ToString()))
					ids.Add(id.ToString());
			}
			return ids;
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
