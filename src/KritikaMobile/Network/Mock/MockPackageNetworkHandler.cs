using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KritikaMobile.Network.Mock
{
	/// <summary>
	/// Answers the growth packages offline: the level-up package (Package/Get/Levelup/Info and
	/// Reward) and the attack power packages (Package/Get/Powerup/Info and Reward) of a character;
	/// and the stamina consumption event's reward (Reward/Get/StaminaConsumption).
	/// The rewards are the CustomPackage table's rows (LevelUpPackageNormal, LevelUpPackageSpecial,
	/// PowerUpPackage1/2), each marked by its completion condition; a reward taken is sent by mail
	/// and marked in the package info, so it cannot be taken twice. The special level rewards and the
	/// power rewards need the package bought (product 1): a store purchase of the package, verified by
	/// the shop's in-app route, marks it bought (BuyGrowthPackage).
	/// </summary>
	public class MockPackageNetworkHandler
	{
		public delegate bool MatchUrl(string url, string path);

		// GeneralErrorModel.ErrorCode when the refusal has no server code
		private const int NoErrorCode = -1;

		// 레벨업 패키지의 보상 줄 (PopupEventGrowupLevel 의 줄 순서): 일반 줄 i 는 비트 0x40 >> i, 특별 줄 0 과 1 은 함께 0x80, 줄 i (1 부터) 는 0x80 >> (i - 1)
		private static readonly int[] NormalLevels = { 15, 25, 35, 45, 55, 65, 70 };
		private static readonly int[] SpecialLevels = { 0, 1, 15, 25, 35, 45, 55, 65, 70 };

		// 공격력 패키지의 받은 표시: 줄 (0 = 바로 받는 것, 1.. = 공격력 단계) 마다 열 자리 하나, 맨 앞이 줄 0
		private const int PowerUpRows = 9;

		public static bool Do(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
		{
			string[] routes = { "package/get/levelup/info", "package/get/levelup/reward", "package/get/powerup/info", "package/get/powerup/reward", "reward/get/staminaconsumption" };
			foreach (string route in routes)
			{
				string pattern = "account/{0}/character/{1}/" + route;
				if (!matchUrl(url, pattern))
				{
					continue;
				}
				CharacterModel character = MockModeRecords.FindCharacter(pattern, url);
				if (character == null)
				{
					MockItemNetworkHandler.Refuse(onError, (int)ERROR_CODE.NO_CHARACTER, "no character");
					return true;
				}
				switch (route)
				{
					case "package/get/levelup/info":
						onResponse(JsonMapper.ToJson(LevelUpPackage(character)));
						break;
					case "package/get/levelup/reward":
						GetLevelUpReward(character, Convert.ToInt32(param["level"]), param["type"] as string, onResponse, onError);
						break;
					case "package/get/powerup/info":
						onResponse(JsonMapper.ToJson(PowerUpPackage(character, param["type"] as string)));
						break;
					case "package/get/powerup/reward":
						GetPowerUpReward(character, param["type"] as string, Convert.ToInt32(param["power"]), onResponse, onError);
						break;
					case "reward/get/staminaconsumption":
						GetStaminaConsumptionReward(character, param["stageType"] as string, onResponse, onError);
						break;
				}
				return true;
			}
			return false;
		}

		public static LevelUpPackageInfoModel LevelUpPackage(CharacterModel character)
		{
			Dictionary<string, LevelUpPackageInfoModel> packages = MockDatabase.Instance.levelUpPackages;
			LevelUpPackageInfoModel package;
			if (!packages.TryGetValue(character.id, out package))
			{
				package = new LevelUpPackageInfoModel();
				packages.Add(character.id, package);
			}
			return package;
		}

		/// <summary>
		/// type is "powerup1" or "powerup2"; an unknown type answers an empty package of that type.
		/// </summary>
		public static PowerUpPackageInfoModel PowerUpPackage(CharacterModel character, string type)
		{
			Dictionary<string, PowerUpPackageInfoModel> packages = MockDatabase.Instance.powerUpPackages;
			string key = character.id + "/" + type;
			PowerUpPackageInfoModel package;
			if (!packages.TryGetValue(key, out package))
			{
				package = new PowerUpPackageInfoModel();
				package.type = type;
				packages.Add(key, package);
			}
			return package;
		}

		/// <summary>
		/// Whether product is a growth package sold in the store: the level-up package (LEVELUP) or
		/// an attack power package (CUSTOMIZED_POWERUP_PACKAGE1/2).
		/// </summary>
		public static bool IsGrowthPackage(InAppPurchaseProduct product)
		{
			return product.productType == InAppPurchaseProduct.ProductType.LEVELUP
				|| product.productType == InAppPurchaseProduct.ProductType.CUSTOMIZED_POWERUP_PACKAGE1
				|| product.productType == InAppPurchaseProduct.ProductType.CUSTOMIZED_POWERUP_PACKAGE2;
		}

		/// <summary>
		/// A verified store purchase of a growth package marks the character's package bought
		/// (product 1), and the purchase reply carries the package info the client keeps; the rewards
		/// are then taken row by row. Other products are left alone.
		/// </summary>
		public static void BuyGrowthPackage(CharacterModel character, InAppPurchaseProduct product, BuyKaratModel model)
		{
			switch (product.productType)
			{
				case InAppPurchaseProduct.ProductType.LEVELUP:
					model.levelUpPackageInfoModel = LevelUpPackage(character);
					model.levelUpPackageInfoModel.product = 1;
					break;
				case InAppPurchaseProduct.ProductType.CUSTOMIZED_POWERUP_PACKAGE1:
					model.powerUpPackageInfoModel1 = PowerUpPackage(character, "powerup1");
					model.powerUpPackageInfoModel1.product = 1;
					break;
				case InAppPurchaseProduct.ProductType.CUSTOMIZED_POWERUP_PACKAGE2:
					model.powerUpPackageInfoModel2 = PowerUpPackage(character, "powerup2");
					model.powerUpPackageInfoModel2.product = 1;
					break;
			}
		}

		/// <summary>
		/// The reward of the row for level: the character must have reached it, the special rows need
		/// the package bought, and a row is taken once.
		/// </summary>
		private static void GetLevelUpReward(CharacterModel character, int level, string type, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			LevelUpPackageInfoModel package = LevelUpPackage(character);
			bool special = type == "special";
			int row = Array.IndexOf(special ? SpecialLevels : NormalLevels, level);
			if (row < 0 || (type != "normal" && !special))
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "no level-up reward " + type + " " + level);
				return;
			}
			if (special && package.product != 1)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "level-up package not bought");
				return;
			}
			if (character.level < level)
			{
				MockItemNetworkHandler.Refuse(onError, (int)ERROR_CODE.LEVEL_IS_TOO_LOW, "level " + level + " not reached");
				return;
			}
			int bit = special ? 0x80 >> Math.Max(row - 1, 0) : 0x40 >> row;
			int received = special ? package.specialRewardInfo : package.normalRewardInfo;
			if ((received & bit) != 0)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "level-up reward " + level + " already taken");
				return;
			}

			// 특별 줄 0 과 1 (구매하면 바로 받는 것) 은 함께 받는다.
			List<CustomPackageData.RewardItem> rewards = Rewards(special ? "LevelUpPackageSpecial" : "LevelUpPackageNormal",
				item => item.completeCondition.type == CustomPackageData.RewardItem.CompleteCondition.ClearType.Level
					&& (item.completeCondition.Count == level || (special && bit == 0x80 && item.completeCondition.Count <= 1)));
			SendRewards(character, "Level-up package Lv." + level, rewards);
			if (special)
			{
				package.specialRewardInfo |= bit;
			}
			else
			{
				package.normalRewardInfo |= bit;
			}
			onResponse(JsonMapper.ToJson(package));
		}

		/// <summary>
		/// The reward of the row for power (0 is the row taken at once): only with the package bought,
		/// once the character's power is past it, once.
		/// </summary>
		private static void GetPowerUpReward(CharacterModel character, string type, int power, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			PowerUpPackageInfoModel package = PowerUpPackage(character, type);
			string id = type == "powerup1" ? "PowerUpPackage1" : type == "powerup2" ? "PowerUpPackage2" : null;
			if (id == null || package.product != 1)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "power-up package " + type + " not bought");
				return;
			}
			// 줄 번호: 0 은 바로 받는 것, 그 다음은 표의 공격력 단계 순서 (같은 단계는 한 줄)
			List<int> powers = new List<int>();
			foreach (CustomPackageData.RewardItem item in Rewards(id, obj => obj.completeCondition.Count > 0))
			{
				if (!powers.Contains(item.completeCondition.Count))
				{
					powers.Add(item.completeCondition.Count);
				}
			}
			int row = power == 0 ? 0 : powers.IndexOf(power) + 1;
			if (row < 0 || row >= PowerUpRows || (power != 0 && row == 0))
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "no power-up reward " + power);
				return;
			}
			if (character.power < power)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "power " + power + " not reached");
				return;
			}
			int digit = (int)Math.Pow(10, PowerUpRows - 1 - row);
			if (package.powerUpPackageInfo / digit % 10 != 0)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "power-up reward " + power + " already taken");
				return;
			}
			SendRewards(character, "Power-up package " + power, Rewards(id, obj => obj.completeCondition.Count == power));
			package.powerUpPackageInfo += digit;
			onResponse(JsonMapper.ToJson(package));
		}

		// 스태미나 소비 이벤트의 진행: 스테이지 종류마다 캐릭터의 티켓 하나 (level 은 지금 단계, 0 은 1 단계, count 는 그 단계로 쓴 스태미나)
		private static string StaminaTicket(string stageType)
		{
			return stageType == "EliteStage" ? StaticdataConstants.EliteStaminaEventTicket : StaticdataConstants.NormalStaminaEventTicket;
		}

		/// <summary>
		/// Counts stamina spent on a stage of stageType ("Normal" or "EliteStage") towards the
		/// character's stamina consumption event, while the event has rows for that stage type.
		/// </summary>
		public static void CountStaminaConsumption(CharacterModel character, string stageType, int stamina)
		{
			StaminaConsumptionEventData data = StaticDataManager.Instance.staminaConsumptionEventData;
			if (stamina <= 0 || data == null || data.staminaConsumptionEventRewardDataList == null || data.staminaConsumptionEventRewardDataList.Count == 0
				|| data.getRewardDataList(stageType) == null)
			{
				return;
			}
			MockItemNetworkHandler.Gain(character, StaminaTicket(stageType), stamina, 0);
		}

		/// <summary>
		/// The reward of the character's current step once the stamina spent reaches the step's
		/// StaminaConsumption: the step's rewards (cash to the account, the rest to the character),
		/// the spent stamina less the step's, and the next step (after the last, the first again).
		/// </summary>
		private static void GetStaminaConsumptionReward(CharacterModel character, string stageType, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
		{
			StaminaConsumptionEventData data = StaticDataManager.Instance.staminaConsumptionEventData;
			List<StaminaConsumptionEventData.RewardData> steps = data == null || data.staminaConsumptionEventRewardDataList == null || data.staminaConsumptionEventRewardDataList.Count == 0
				? null : data.getRewardDataList(stageType);
			InventoryModel ticket = character.inventory.Find(obj => obj.itemId == StaminaTicket(stageType));
			int step = ticket == null ? 1 : Math.Max(ticket.level, 1);
			StaminaConsumptionEventData.RewardData row = steps == null ? null : steps.Find(obj => obj.rewardStep == step);
			if (row == null)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "no stamina consumption event for " + stageType);
				return;
			}
			if (ticket == null || ticket.count < row.staminaConsumption)
			{
				MockItemNetworkHandler.Refuse(onError, NoErrorCode, "step " + step + " needs " + row.staminaConsumption + " stamina spent");
				return;
			}

			StaminaEventRewardModel model = new StaminaEventRewardModel();
			model.updateItemList = new List<InventoryModel>();
			ticket.count -= row.staminaConsumption;
			ticket.level = step >= steps.Count ? 1 : step + 1;
			model.updateItemList.Add(ticket);
			foreach (StaminaConsumptionEventData.RewardItem reward in row.rewardItems[0].rewardItem)
			{
				if (reward.id == StaticdataConstants.CASH)
				{
					MockDatabase.Instance.accountModel.cash += reward.count;
					character.cash = MockDatabase.Instance.accountModel.cash;
				}
				else if (reward.id == Constants.ITEM_STAMINA_FORCED_STRING)
				{
					character.stamina += reward.count;
				}
				else
				{
					model.updateItemList.Add(MockItemNetworkHandler.Gain(character, reward.id, reward.count, reward.enhancLevel));
				}
			}
			onResponse(JsonMapper.ToJson(model));
		}

		private static List<CustomPackageData.RewardItem> Rewards(string id, Predicate<CustomPackageData.RewardItem> match)
		{
			CustomPackageData data = StaticDataManager.Instance.customPackageData;
			CustomPackageData.CompleteReward reward = data == null || data.CompleteRewards == null ? null : data.CompleteRewards.Find(obj => obj.Id == id);
			return reward == null || reward.RewardItems == null ? new List<CustomPackageData.RewardItem>() : reward.RewardItems.FindAll(obj => obj.completeCondition != null && match(obj));
		}

		/// <summary>
		/// The rewards arrive as one event mail: gold in value1, cash in value2, the items attached.
		/// </summary>
		private static void SendRewards(CharacterModel character, string message, List<CustomPackageData.RewardItem> rewards)
		{
			Mail mail = MockMailNetworkHandler.SendSystemMail(character, Mail.Type.EVENT, message);
			foreach (CustomPackageData.RewardItem reward in rewards)
			{
				MockMailNetworkHandler.Attach(mail, reward.ItemId, reward.Count, reward.EnhanceLevel);
			}
		}
	}
}
