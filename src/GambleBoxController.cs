using System;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Lobby.GambleBox.UIStruct;
using LitJson;
using StaticData;
using GambleBox = StaticData.GambleBox;

/// <summary>
/// 뽑기 상자, 유물 제작, 펫 소환 화면 뒤의 로직. 상자 목록(열쇠/티켓 보유 수)과 상자 레벨을 들고
/// 있고, 열기·경험치 올리기·레벨업을 확인한 뒤 서버에 보내고, 결과를 그 종류의 화면에 돌려준다.
/// </summary>
public class GambleBoxController
{
	// 유물 제작 등급 (낮은 것부터)
	public enum QualityType
	{
		None,
		Low,
		High,
		Special,
		Hero,
	}

	// 상자 Id (정적 데이터 GambleBox.Id 와 같은 이름)
	public enum BoxId
	{
		// 뽑기 상자
		BronzeBox,
		SilverBox,
		GoldenBox,
		PlatinumBox,
		SpecialBox,
		WeaponBox,
		HeadBox,
		UpperBox,
		LowerBox,
		GloveBox,
		ShoeBox,
		EarringBox,
		NecklaceBox,
		RingBox,

		// 유물 제작
		WeaponMakingBox,
		HeadMakingBox,
		UpperMakingBox,
		LowerMakingBox,
		GloveMakingBox,
		ShoeMakingBox,
		EaringMakingBox,
		NecklaceMakingBox,
		RingMakingBox,

		// 보석 상자
		SocketBronzeBox,
		SocketSilverBox,
		SocketGoldenBox,
		SocketLegendaryBox,

		// 펫 소환
		PetSummonBox_Low,
		PetSummonBox_Middle,
		PetSummonBox_Rare,
		PetSummonBox_Legendary,
		PetSummonBox_Superior,
		PetSummonBox_Ticket_Low,
		PetSummonBox_Ticket_Middle,
		PetSummonBox_Ticket_Rare,
		PetSummonBox_Ticket_Legendary,
		PetSummonBox_Ticket_Superior,

		// 합성
		Combine,
		PetCombineBox_Low,
		PetCombineBox_Middle,
		PetCombineBox_High,
		PetCombineBox_Rare,
		PetCombineBox_Legendary,
		MeteorCombine_Low,
		MeteorCombine_Middle,
		MeteorCombine_High,
		MeteorCombine_Rare,
		MeteorCombine_Legendary,
		MeteorCombineEvo_Low,
		MeteorCombineEvo_Middle,
		MeteorCombineEvo_High,
	}

	// 상자를 여는 열쇠/티켓 아이템 Id (GOLD, CASH 는 재화)
	public enum BoxKeyId
	{
		Bronze_GambleBox_Key,
		Silver_GambleBox_Key,
		Golden_GambleBox_Key,
		Platinum_GambleBox_Key,
		Special_GambleBox_Key,
		Weapon_GambleBox_Ticket,
		Head_GambleBox_Ticket,
		Upper_GambleBox_Ticket,
		Lower_GambleBox_Ticket,
		Glove_GambleBox_Ticket,
		Shoes_GambleBox_Ticket,
		Earring_GambleBox_Ticket,
		Necklace_GambleBox_Ticket,
		Ring_GambleBox_Ticket,
		Socket_Bronze_GambleBox_Key,
		Socket_Silver_GambleBox_Key,
		Socket_Golden_GambleBox_Key,
		Socket_Legendary_GambleBox_Key,
		GOLD,
		CASH,
	}

	// None 과 Success 는 같은 값 (화면마다 성공을 부르는 이름이 다르다)
	public enum ErrorType
	{
		None = 0,
		Success = None,
		WrongBoxId,
		CantBuyByCash,
		NotEnoughKeyOrTicket,
		NotEnoughGold,
		NotEnoughCash,
		NotEnoughExp,
		CantUpgrade,
	}

	private UIGambleManager manager;
	private GambleBox.GambleBoxType gambleBoxType;

	public GambleInfo gambleInfo = new GambleInfo();

	public GambleBoxController(UIGambleManager manager, GambleBox.GambleBoxType gambleBoxType)
	{
		this.manager = manager;
		this.gambleBoxType = gambleBoxType;
	}

	public GambleBoxController(GambleBox.GambleBoxType gambleBoxType)
		: this(null, gambleBoxType)
	{
	}

	#region Static rules
	/// <summary>
	/// Tier of a box level: 1-10 Bronze, 11-20 Silver, 21 and up Golden.
	/// </summary>
	public static GambleBox.GambleBoxLevel GetBoxLevelType(int level)
	{
		if (level <= 10)
		{
			return GambleBox.GambleBoxLevel.Bronze;
		}
		if (level <= 20)
		{
			return GambleBox.GambleBoxLevel.Silver;
		}
		return GambleBox.GambleBoxLevel.Golden;
	}

	/// <summary>
	/// Step within the tier: levels 1-20 count in tens (15 gives 5), above 20 in twenties (35 gives
	/// 15).
	/// </summary>
	public static int GetBoxEnhanceLevel(int level)
	{
		return level > 20 ? ((level - 21) % 20) + 1 : ((level - 1) % 10) + 1;
	}

	private static GambleBox FindBox(string boxId)
	{
		List<GambleBox> boxes = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList;
		return boxes == null ? null : boxes.Find(obj => obj.Id == boxId);
	}

	/// <summary>
	/// The static box a manufacture of this grade uses: "{boxId}_{grade}" if there is one, else the
	/// part's box; the Hero grade takes the hero material box of the part's family (weapon, armor
	/// under the head box, accessory under the earring box).
	/// </summary>
	public static GambleBox GetManufactureBox(string boxId, QualityType grade)
	{
		GambleBox box = FindBox(boxId + "_" + grade.ToString());
		if (box != null)
		{
			return box;
		}
		if (grade == QualityType.Hero)
		{
			string heroBoxId = "Hero" + BoxId.EaringMakingBox.ToString();
			if (boxId == BoxId.WeaponMakingBox.ToString())
			{
				heroBoxId = "Hero" + BoxId.WeaponMakingBox.ToString();
			}
			else if (boxId == BoxId.HeadMakingBox.ToString() || boxId == BoxId.UpperMakingBox.ToString() || boxId == BoxId.LowerMakingBox.ToString()
				|| boxId == BoxId.GloveMakingBox.ToString() || boxId == BoxId.ShoeMakingBox.ToString())
			{
				heroBoxId = "Hero" + BoxId.HeadMakingBox.ToString();
			}
			box = FindBox(heroBoxId);
			if (box != null)
			{
				return box;
			}
		}
		return FindBox(boxId);
	}

	/// <summary>
	/// Cash for materials that are short: the box's cash price per required material, rounded up.
	/// </summary>
	public static int MaterialToCash(string boxId, int shortageMaterial, QualityType grade)
	{
		GambleBox box = GetManufactureBox(boxId, grade);
		if (box == null || shortageMaterial <= 0 || box.RequiredCash < 0)
		{
			return 0;
		}
		if (box.RequiredItemCount <= 0)
		{
			return box.RequiredCash;
		}
		return (box.RequiredCash * shortageMaterial + box.RequiredItemCount - 1) / box.RequiredItemCount;
	}

	private static GambleLevel GetLevelData(GambleBox.GambleBoxType type, int level)
	{
		GambleLevelData data = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleLevelData;
		if (data == null || data.GambleLevelTables == null)
		{
			return null;
		}
		GambleLevelTable table = data.GambleLevelTables.Find(obj => obj.Id == type.ToString());
		if (table == null || table.GambleLevelList == null || level < 1 || level > table.GambleLevelList.Count)
		{
			return null;
		}
		return table.GambleLevelList[level - 1];
	}

	/// <summary>
	/// Gold to fill the rest of this level's exp and level up (as GambleBoxUpGrade shows it).
	/// </summary>
	public static int GetLevelUpCost(GambleBox.GambleBoxType type, int level, int exp)
	{
		GambleLevel data = GetLevelData(type, level);
		if (data == null)
		{
			return -1;
		}
		int restExp = Math.Max(0, data.RequireExp - exp);
		return (data.Exp > 0 ? restExp / data.Exp * data.Gold : 0) + data.LevelUpGold;
	}
	#endregion

	#region Box info
	/// <summary>
	/// Asks the server for the box level of this kind and shows the boxes with the keys held.
	/// </summary>
	public void OnPopupWindowOpen()
	{
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GambleBox/Info", MessageData.Data("GambleType", (int)gambleBoxType), delegate(string data)
		{
			GambleBoxModel model = JsonMapper.ToObject<GambleBoxModel>(data);
			gambleInfo.BoxInfos = new List<Lobby.GambleBox.UIStruct.GambleBox>();
			List<GambleBox> boxes = SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList;
			if (boxes != null)
			{
				foreach (GambleBox box in boxes)
				{
					if (IsBoxOfThisKind(box))
					{
						gambleInfo.BoxInfos.Add(new Lobby.GambleBox.UIStruct.GambleBox(box));
					}
				}
			}
			SetLevel(model.gambleBoxLevel, model.gambleBoxExp);
			UpdateTicketbyInventory();
			UI_ResultShowWindow();
		});
	}

	private bool IsBoxOfThisKind(GambleBox box)
	{
		return box.GambleType == gambleBoxType;
	}

	private void SetLevel(int level, int exp)
	{
		gambleInfo.BoxLevel = Math.Max(1, level);
		gambleInfo.BoxExp = exp;
		GambleLevel data = GetLevelData(gambleBoxType, gambleInfo.BoxLevel);
		GambleLevel next = GetLevelData(gambleBoxType, gambleInfo.BoxLevel + 1);
		if (data == null || next == null)
		{
			// 마지막 레벨: 더 올릴 수 없다.
			gambleInfo.BoxTotalExp = data == null ? 0 : data.RequireExp;
			gambleInfo.ExpUpGold = -1;
			gambleInfo.LevelUpGold = -1;
			return;
		}
		gambleInfo.BoxTotalExp = data.RequireExp;
		gambleInfo.ExpUpGold = data.Gold;
		gambleInfo.LevelUpGold = data.LevelUpGold;
	}

	/// <summary>
	/// Recounts the keys and tickets held for every box from the inventory.
	/// </summary>
	public void UpdateTicketbyInventory()
	{
		Dictionary<string, int> haveItems = new Dictionary<string, int>();
		SingletonMonoBehaviour<InventoryManager>.Instance.GetKeysAndTicketsCount(ref haveItems);
		foreach (Lobby.GambleBox.UIStruct.GambleBox info in gambleInfo.BoxInfos)
		{
			int count;
			if (!string.IsNullOrEmpty(info.KeyOrTicketId) && info.KeyOrTicketId != StaticdataConstants.CASH && info.KeyOrTicketId != StaticdataConstants.GOLD)
			{
				info.KeyOrTicketCount = haveItems.TryGetValue(info.KeyOrTicketId, out count) ? count : 0;
			}
		}
	}

	/// <summary>
	/// The items changed (by mail or elsewhere); boxes opened by one of them get their count anew.
	/// </summary>
	public void UpdateTicket(List<InventoryModel> itemList)
	{
		if (itemList == null)
		{
			return;
		}
		foreach (InventoryModel item in itemList)
		{
			if (gambleInfo.BoxInfos.Exists(obj => obj.KeyOrTicketId == item.itemId))
			{
				UpdateTicketbyInventory();
				return;
			}
		}
	}

	private Lobby.GambleBox.UIStruct.GambleBox FindBoxInfo(string boxId)
	{
		return gambleInfo.BoxInfos.Find(obj => obj.Id == boxId);
	}

	/// <summary>
	/// What a box can give at a box level: its gold, the parts and grades of random equipment and
	/// the fixed items of the drop rule for that level.
	/// </summary>
	public GambleResultItemInfo GetGambleResultItem(string boxId, int level)
	{
		GambleResultItemInfo result = new GambleResultItemInfo();
		GambleBox box = FindBox(boxId);
		if (box == null || box.ItemDropRuleIdList == null || box.ItemDropRuleIdList.Count == 0)
		{
			return result;
		}
		int index = Math.Min(Math.Max(level, 1), box.ItemDropRuleIdList.Count) - 1;
		string ruleId = box.ItemDropRuleIdList[index];
		if (!SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo.ContainKey(ruleId))
		{
			return result;
		}
		ItemDropRule.RandomDropInfoStruct drop = SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropRuleInfo[ruleId].RandomDropInfo;
		if (drop == null)
		{
			return result;
		}
		if (drop.Gold != null && drop.Gold.Probability > 0)
		{
			result.GoldValue = drop.Gold.Max;
		}
		if (drop.Equipable != null && drop.Equipable.Probability > 0 && drop.Equipable.EquipPartProbabilities != null && drop.Equipable.GradeProbability != null)
		{
			for (int part = 0; part < drop.Equipable.EquipPartProbabilities.Count; ++part)
			{
				if (drop.Equipable.EquipPartProbabilities[part] <= 0)
				{
					continue;
				}
				for (int grade = 0; grade < drop.Equipable.GradeProbability.Count; ++grade)
				{
					if (drop.Equipable.GradeProbability[grade] <= 0)
					{
						continue;
					}
					GambleResultItemInfo.RandomItem item = new GambleResultItemInfo.RandomItem();
					item.part = (ItemData.Equip.PartType)part;
					item.grade = (ItemData.ItemGrade)grade;
					result.randomItemList.Add(item);
				}
			}
		}
		if (drop.DropItemList != null)
		{
			result.fixedItemIdList.AddRange(drop.DropItemList);
		}
		return result;
	}
	#endregion

	#region Open
	public void Open(string boxId, int count, bool isCash)
	{
		Open(boxId, count, isCash, false, 0);
	}

	public void Open(string boxId, int count, bool isCash, bool isFree)
	{
		Open(boxId, count, isCash, isFree, 0);
	}

	/// <summary>
	/// Checks the price of count boxes (keys, or cash when isCash; nothing for a free open; the
	/// box's gold) before asking the server to open them. requiredCount overrides the keys asked.
	/// </summary>
	public void Open(string boxId, int count, bool isCash, bool isFree, int requiredCount)
	{
		GambleBox box = FindBox(boxId);
		if (box == null || count <= 0)
		{
			UI_ResultOpen(ErrorType.WrongBoxId, null);
			return;
		}

		if (!isFree)
		{
			if (isCash)
			{
				if (box.RequiredCash < 0)
				{
					UI_ResultOpen(ErrorType.CantBuyByCash, null);
					return;
				}
				if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < box.RequiredCash * count)
				{
					UI_ResultOpen(ErrorType.NotEnoughCash, null);
					return;
				}
			}
			else
			{
				int needed = requiredCount > 0 ? requiredCount : box.RequiredItemCount * count;
				Lobby.GambleBox.UIStruct.GambleBox info = FindBoxInfo(boxId);
				int held = info == null ? 0 : info.KeyOrTicketCount;
				if (held < needed)
				{
					UI_ResultOpen(ErrorType.NotEnoughKeyOrTicket, null);
					return;
				}
			}
		}
		if (box.RequiredGold > 0 && SingletonMonoBehaviour<PlayerManager>.Instance.gold < box.RequiredGold * count)
		{
			UI_ResultOpen(ErrorType.NotEnoughGold, null);
			return;
		}

		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GambleBox/Open",
			MessageData.Data("BoxId", boxId, "Count", count, "IsCash", isCash, "IsFree", isFree, "RequiredCount", requiredCount),
			OnOpen, OnOpenError);
	}

	/// <summary>
	/// Makes count items of a grade: the part's materials held are used first and the rest is paid
	/// in cash (MaterialToCash).
	/// </summary>
	public void OpenManufacture(string boxId, int count, QualityType grade)
	{
		GambleBox box = GetManufactureBox(boxId, grade);
		if (box == null || count <= 0)
		{
			UI_ResultOpen(ErrorType.WrongBoxId, null);
			return;
		}

		Dictionary<string, int> haveItems = new Dictionary<string, int>();
		SingletonMonoBehaviour<InventoryManager>.Instance.GetKeysAndTicketsCount(ref haveItems);
		int held;
		haveItems.TryGetValue(box.RequiredItemId ?? string.Empty, out held);
		int shortage = box.RequiredItemCount * count - held;
		if (shortage > 0)
		{
			if (box.RequiredCash < 0)
			{
				UI_ResultOpen(ErrorType.NotEnoughKeyOrTicket, null);
				return;
			}
			if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < MaterialToCash(boxId, shortage, grade))
			{
				UI_ResultOpen(ErrorType.NotEnoughCash, null);
				return;
			}
		}
		if (box.RequiredGold > 0 && SingletonMonoBehaviour<PlayerManager>.Instance.gold < box.RequiredGold * count)
		{
			UI_ResultOpen(ErrorType.NotEnoughGold, null);
			return;
		}

		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GambleBox/Open",
			MessageData.Data("BoxId", box.Id, "Count", count, "IsCash", shortage > 0, "IsFree", false, "RequiredCount", 0),
			OnOpen, OnOpenError);
	}

	private void OnOpen(string data)
	{
		ResultOfGambleBoxModel result = JsonMapper.ToObject<ResultOfGambleBoxModel>(data);
		if (result.getItemList == null)
		{
			result.getItemList = new List<ResultOfGambleBoxModel.Item>();
		}
		if (!result.updatedInventory.IsNullOrEmpty())
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory(result.updatedInventory);
		}
		UpdateTicketbyInventory();
		UI_ResultOpen(ErrorType.None, result);
	}

	private bool OnOpenError(GeneralErrorModel errorModel)
	{
		ErrorType errorType = ToErrorType(errorModel);
		if (errorType == ErrorType.None)
		{
			return false;
		}
		UI_ResultOpen(errorType, null);
		return true;
	}

	private static ErrorType ToErrorType(GeneralErrorModel errorModel)
	{
		switch ((GeneralErrorCodeEnumModel)errorModel.ErrorCode)
		{
		case GeneralErrorCodeEnumModel.GoldNotEnough:
			return ErrorType.NotEnoughGold;
		case GeneralErrorCodeEnumModel.CashNotEnough:
			return ErrorType.NotEnoughCash;
		}
		if (errorModel.ErrorCode == ServerString.ResponseCode.LackOfStackSpace)
		{
			return ErrorType.NotEnoughKeyOrTicket;
		}
		return ErrorType.None;
	}
	#endregion

	#region Level
	/// <summary>
	/// One step of exp for the level's gold.
	/// </summary>
	public void AcquireExp()
	{
		if (gambleInfo.ExpUpGold < 0 || gambleInfo.BoxExp >= gambleInfo.BoxTotalExp)
		{
			UI_ResultCampaignFund(ErrorType.CantUpgrade);
			return;
		}
		if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < gambleInfo.ExpUpGold)
		{
			UI_ResultCampaignFund(ErrorType.NotEnoughGold);
			return;
		}
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GambleBox/ExpUp", MessageData.Data("GambleType", (int)gambleBoxType), OnLevelResult, OnLevelError);
	}

	/// <summary>
	/// Fills the rest of the level's exp and levels up at once.
	/// </summary>
	public void AcquireExpInBulk()
	{
		if (gambleInfo.LevelUpGold < 0)
		{
			UI_ResultCampaignFund(ErrorType.CantUpgrade);
			return;
		}
		if (SingletonMonoBehaviour<PlayerManager>.Instance.gold < GetLevelUpCost(gambleBoxType, gambleInfo.BoxLevel, gambleInfo.BoxExp))
		{
			UI_ResultCampaignFund(ErrorType.NotEnoughGold);
			return;
		}
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("GambleBox/LevelUp", MessageData.Data("GambleType", (int)gambleBoxType), OnLevelResult, OnLevelError);
	}

	/// <summary>
	/// Levels up once the level's exp is full.
	/// </summary>
	public void Upgrade()
	{
		if (gambleInfo.LevelUpGold < 0)
		{
			UI_ResultCampaignFund(ErrorType.CantUpgrade);
			return;
		}
		if (gambleInfo.BoxExp < gambleInfo.BoxTotalExp)
		{
			UI_ResultCampaignFund(ErrorType.NotEnoughExp);
			return;
		}
		AcquireExpInBulk();
	}

	private void OnLevelResult(string data)
	{
		GambleBoxModel model = JsonMapper.ToObject<GambleBoxModel>(data);
		SingletonMonoBehaviour<PlayerManager>.Instance.gold = model.gold;
		SetLevel(model.gambleBoxLevel, model.gambleBoxExp);
		UI_ResultCampaignFund(ErrorType.None);
	}

	private bool OnLevelError(GeneralErrorModel errorModel)
	{
		ErrorType errorType = ToErrorType(errorModel);
		if (errorType == ErrorType.None)
		{
			return false;
		}
		UI_ResultCampaignFund(errorType);
		return true;
	}
	#endregion

	#region Screens
	// 결과는 이 종류의 상자를 보여 주는 화면으로 간다.
	private void UI_ResultShowWindow()
	{
		if (manager != null)
		{
			manager.UI_ResultShowWindow(gambleInfo);
			return;
		}
		switch (gambleBoxType)
		{
		case GambleBox.GambleBoxType.MAKING:
			if (SingletonMonoBehaviour<UIManufactureManager>.IsInit)
			{
				SingletonMonoBehaviour<UIManufactureManager>.Instance.UI_ResultShowWindow(gambleInfo);
			}
			break;
		case GambleBox.GambleBoxType.SUMMON_PET:
			if (SingletonMonoBehaviour<UIPetManager>.IsInit)
			{
				SingletonMonoBehaviour<UIPetManager>.Instance.UI_ResultShowWindow(gambleInfo);
			}
			break;
		default:
			if (SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
			{
				SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UI_ResultShowWindow(gambleInfo);
			}
			break;
		}
	}

	private void UI_ResultOpen(ErrorType errorType, ResultOfGambleBoxModel result)
	{
		if (manager != null)
		{
			manager.UI_ResultOpen(ToManagerError(errorType), result);
			return;
		}
		switch (gambleBoxType)
		{
		case GambleBox.GambleBoxType.MAKING:
			if (SingletonMonoBehaviour<UIManufactureManager>.IsInit)
			{
				SingletonMonoBehaviour<UIManufactureManager>.Instance.UI_ResultOpen(errorType, result);
			}
			break;
		case GambleBox.GambleBoxType.SUMMON_PET:
			break;
		default:
			if (SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
			{
				SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UI_ResultOpen(errorType, result);
			}
			break;
		}
	}

	private void UI_ResultCampaignFund(ErrorType errorType)
	{
		if (manager != null)
		{
			manager.UI_ResultCampaignFund(ToManagerError(errorType), gambleInfo);
			return;
		}
		switch (gambleBoxType)
		{
		case GambleBox.GambleBoxType.MAKING:
			if (SingletonMonoBehaviour<UIManufactureManager>.IsInit)
			{
				SingletonMonoBehaviour<UIManufactureManager>.Instance.UI_ResultCampaignFund(errorType, gambleInfo);
			}
			break;
		case GambleBox.GambleBoxType.SUMMON_PET:
			break;
		default:
			if (SingletonMonoBehaviour<UIGambleBoxManager>.IsInit)
			{
				SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UI_ResultCampaignFund(errorType, gambleInfo);
			}
			break;
		}
	}

	// UIGambleManager 는 같은 이름의 자기 에러 종류를 쓴다.
	private static UIGambleManager.ErrorType ToManagerError(ErrorType errorType)
	{
		if (errorType == ErrorType.None)
		{
			return UIGambleManager.ErrorType.Success;
		}
		return (UIGambleManager.ErrorType)Enum.Parse(typeof(UIGambleManager.ErrorType), errorType.ToString());
	}
	#endregion
}
