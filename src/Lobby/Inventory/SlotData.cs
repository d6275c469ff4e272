using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;
using PartType = StaticData.ItemData.Equip.PartType;
using Status = StaticData.ClassData.Status;

namespace Lobby.Inventory
{
	/// <summary>
	/// 인벤토리 한 칸: 어떤 아이템이 몇 개, 몇 강화로, 어디에 장착되어 들어 있는지.
	/// 서버의 InventoryModel 한 줄을 화면과 스테이터스 계산이 읽는 모양으로 들고 있다.
	/// </summary>
	public class SlotData
	{
		// 강화 이월 비용 (골드 또는 캐시 + 이월 재료 개수)
		public class EnhanceSuccessionCostInfo
		{
			public int Gold;
			public int GoldMaterial;
			public int Cash;
			public int CashMaterial;
		}

		// 이번 강화 단계의 비용과 확률 (0~1)
		public class EnhanceCostInfo
		{
			public int EnhanceGold;
			public int EnhanceCash;
			public float Probability;
		}

		// 재감정/재세공 비용
		public class ReidentifyCostInfo
		{
			public int Gold;
			public int Cash;
		}

		public ItemData itemData;
		public long UniqueId;
		public int StackCount;
		public int level;
		public int exp;
		public int enhanceLevel;
		public int enhanceCount;
		public int exLevel;
		public List<string> itemSkillId = new List<string>();
		// 만료 시각 (유닉스 ms, long.MinValue 는 만료 없음)
		public long expireTime = long.MinValue;
		public List<ItemIdentifyModel> identifyInfo = new List<ItemIdentifyModel>();
		public Status identifiedStatus;
		public List<ItemAbsorbModel> absorbInfo = new List<ItemAbsorbModel>();
		public ClassData.StatusBox baseStatus;
		public int reidentifyCount;
		public int revaluationCount;
		// 서버의 탭 번호 (InventoryModel.tabIndex)
		public int InventoryTabIndex;
		public int equipSlot;
		public int meteorSet;
		// 메테오 슬롯: -1 은 슬롯에 없는 (미리보기) 메테오, 1 은 메인 (스페셜) 슬롯
		public int MeteorSlot = -1;
		public PetInventoryController.PetEquipType petEquipType;
		public SocketType gemSocketType;
		public long gemSocketItemId;
		public bool isLock;
		public string teamArenaCharacterId;

		private PartType part = PartType.NONE;
		private string equipCharacterId;

		public SlotData()
		{
		}

		public SlotData(string itemId)
		{
			itemData = FindItemData(itemId);
			StackCount = 1;
			UpdateIdentify();
		}

		// 정적 데이터만 있는 아이템 한 개 (상점, 미리보기, 정보 창)
		public SlotData(ItemData data)
		{
			itemData = data;
			StackCount = 1;
			UpdateIdentify();
		}

		public SlotData(InventoryModel model)
		{
			Set(model);
		}

		public SlotData(Common.Equipment equipment)
		{
			itemData = FindItemData(equipment.itemId);
			level = equipment.level;
			StackCount = equipment.count;
			part = (PartType)equipment.equipPart;
			enhanceLevel = equipment.enhanceLevel;
			exLevel = equipment.exLevel;
			if (equipment.itemSkillId != null)
			{
				itemSkillId = new List<string>(equipment.itemSkillId);
			}
			gemSocketItemId = equipment.gemSocketItemId;
			gemSocketType = equipment.gemSocketType;
			equipSlot = equipment.equipSlot;
			meteorSet = equipment.meteorSet;
			MeteorSlot = 0;
			UpdateIdentify();
			powerValid = false;
		}

		/// <summary>
		/// 서버가 보낸 한 줄로 이 칸을 다시 채운다 (참조를 들고 있는 화면은 그대로 새 값을 본다).
		/// </summary>
		public void Set(InventoryModel model)
		{
			itemData = FindItemData(model.itemId);
			UniqueId = model.id;
			level = model.level;
			exp = model.exp;
			itemSkillId = model.itemSkillId == null ? new List<string>() : new List<string>(model.itemSkillId);
			expireTime = model.expireTime;
			enhanceLevel = model.enhanceLevel;
			enhanceCount = model.enhanceCount;
			identifyInfo = model.identifyInfo == null ? new List<ItemIdentifyModel>() : new List<ItemIdentifyModel>(model.identifyInfo);
			absorbInfo = model.absorbInfo == null ? new List<ItemAbsorbModel>() : new List<ItemAbsorbModel>(model.absorbInfo);
			reidentifyCount = model.reidentifyCount;
			revaluationCount = model.revaluationCount;
			InventoryTabIndex = model.tabIndex;
			equipCharacterId = model.equipCharacterId;
			equipSlot = model.equipSlot;
			meteorSet = model.meteorSet;
			petEquipType = (PetInventoryController.PetEquipType)model.petEquipType;
			gemSocketType = model.gemSocketType;
			gemSocketItemId = model.gemSocketItemId;
			isLock = model.isLock;
			part = (PartType)model.equipPart;
			// 익스 슈페리어 장비는 개수에 초월 단계 + 1 이 실려 온다 (그 장비는 한 개)
			exLevel = (itemData != null && itemData.Grade == ItemData.ItemGrade.ExSuperior && model.count > 1) ? model.count - 1 : 0;
			StackCount = exLevel > 0 ? 1 : model.count;
			// 인벤토리의 메테오는 값이 정해진 실물이다 (슬롯은 MeteorSlotCalculated)
			MeteorSlot = 0;
			// 장착된 메테오는 어느 세트의 칸에 있는 것이다
			if (itemData != null && itemData.EquipInfo != null && itemData.EquipInfo.Part == PartType.METEOR)
			{
				part = meteorSet > 0 && equipSlot > 0 ? PartType.METEOR : PartType.NONE;
			}
			enhanceTargetItemData = null;
			UpdateIdentify();
			powerValid = false;
		}

		public static ItemData FindItemData(string itemId)
		{
			if (string.IsNullOrEmpty(itemId) || !SingletonMonoBehaviour<StaticDataManager>.IsInit
				|| !SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo.ContainKey(itemId))
			{
				return null;
			}
			return SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[itemId];
		}

		public ItemData ItemData
		{
			get { return itemData; }
			set { itemData = value; UpdateIdentify(); }
		}

		public SlotData Clone()
		{
			SlotData clone = (SlotData)MemberwiseClone();
			clone.itemSkillId = new List<string>(itemSkillId);
			clone.identifyInfo = new List<ItemIdentifyModel>();
			foreach (ItemIdentifyModel identify in identifyInfo)
			{
				clone.identifyInfo.Add(identify.Clone());
			}
			clone.absorbInfo = new List<ItemAbsorbModel>();
			foreach (ItemAbsorbModel absorb in absorbInfo)
			{
				clone.absorbInfo.Add(absorb.Clone());
			}
			return clone;
		}

		#region 장착

		public PartType Part
		{
			get { return part; }
			set { part = value; }
		}

		public string MeteorEquippedCharacterId
		{
			get { return equipCharacterId; }
			set { equipCharacterId = value; }
		}

		/// <summary>
		/// 펫은 일반 장착 (NORMAL) 일 때, 나머지는 장착 부위가 있을 때.
		/// </summary>
		public bool IsEquipped
		{
			get
			{
				if (itemData != null && itemData.EquipInfo != null && itemData.EquipInfo.Part == PartType.PET)
				{
					return IsPetType(PetInventoryController.PetEquipType.NORMAL);
				}
				return part != PartType.NONE;
			}
		}

		// 목록에서 고를 수 있는지 (장착 중이면 장착 표시로 보인다)
		public bool IsEnable
		{
			get { return !IsEquipped; }
		}

		public bool IsPetType(PetInventoryController.PetEquipType type)
		{
			return (petEquipType & type) != 0;
		}

		// 일반 장착 말고 모드별 (아레나, 길드전 …) 로 장착된 펫
		public bool IsPetSpecialType()
		{
			return (petEquipType & ~PetInventoryController.PetEquipType.NORMAL) != 0;
		}

		// 메테오 세트 n 은 meteorSet 의 (n-1) 번째 비트
		public bool IsMeteorSet(int set)
		{
			return set > 0 && (meteorSet & (1 << (set - 1))) != 0;
		}

		public bool IsMeteorCurrentSet
		{
			get
			{
				return SingletonMonoBehaviour<PlayerManager>.IsInit
					&& SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo != null
					&& IsMeteorSet(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.meteorSet);
			}
		}

		/// <summary>
		/// 세트 n 에서의 슬롯 번호 (1부터, 0 은 그 세트에 없음): equipSlot 의 n 번째 십진 자리.
		/// </summary>
		public int GetMeteorSlotCalculated(int set)
		{
			if (!IsMeteorSet(set))
			{
				return 0;
			}
			int divider = 1;
			for (int i = 1; i < set; i++)
			{
				divider *= 10;
			}
			return (equipSlot / divider) % 10;
		}

		public int MeteorSlotCalculated
		{
			get
			{
				if (!SingletonMonoBehaviour<PlayerManager>.IsInit || SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo == null)
				{
					return 0;
				}
				return GetMeteorSlotCalculated(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.meteorSet);
			}
		}

		public int LimitLevel
		{
			get
			{
				if (itemData == null) return 0;
				if (itemData.EquipInfo != null && itemData.EquipInfo.Part != PartType.NONE) return itemData.EquipInfo.LimitLevel;
				if (itemData.UsableInfo != null) return itemData.UsableInfo.LimitLevel;
				return itemData.EquipInfo != null ? itemData.EquipInfo.LimitLevel : 0;
			}
		}

		public bool IsAccessory
		{
			get
			{
				if (itemData == null || itemData.EquipInfo == null) return false;
				PartType p = itemData.EquipInfo.Part;
				return p == PartType.NECK || p == PartType.EAR || p == PartType.FINGER || p == PartType.AVATAR_ACCESSORY;
			}
		}

		// 이 아이템을 낄 수 있는 직업 이름들 (ClassData.ItemCategoryAbleToEquip 에 카테고리가 있는 직업)
		public List<string> getEquipableClassNameList()
		{
			List<string> result = new List<string>();
			if (itemData == null || itemData.EquipInfo == null)
			{
				return result;
			}
			foreach (ClassData classData in SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo.Values)
			{
				if (classData.ItemCategoryAbleToEquip != null && classData.ItemCategoryAbleToEquip.Contains(itemData.EquipInfo.Category))
				{
					string name = classData.ClassTypeName.ToString();
					if (!result.Contains(name))
					{
						result.Add(name);
					}
				}
			}
			return result;
		}

		#endregion

		#region 사용 아이템

		public bool IsUsableItem
		{
			get { return itemData != null && itemData.UsableInfo != null && itemData.UsableInfo.StatesOnUse != null && itemData.UsableInfo.StatesOnUse.Count > 0; }
		}

		public float CoolTime
		{
			get { return itemData == null || itemData.UsableInfo == null ? 0f : itemData.UsableInfo.Cooldown; }
		}

		/// <summary>
		/// 사용하면 무엇을 채우는지 (HP, MP, 둘 다): 사용 상태 중 Restore 의 종류.
		/// </summary>
		public ObjectBase.StatusType getUsableItemType()
		{
			if (!IsUsableItem)
			{
				return ObjectBase.StatusType.NONE;
			}
			bool hp = false;
			bool mp = false;
			foreach (StateBase state in itemData.UsableInfo.StatesOnUse)
			{
				Restore restore = state as Restore;
				if (restore == null) continue;
				if (restore.Type == ObjectBase.StatusType.HP) hp = true;
				else if (restore.Type == ObjectBase.StatusType.MP) mp = true;
				else if (restore.Type == ObjectBase.StatusType.HPMP) { hp = true; mp = true; }
			}
			if (hp && mp) return ObjectBase.StatusType.HPMP;
			if (hp) return ObjectBase.StatusType.HP;
			if (mp) return ObjectBase.StatusType.MP;
			return ObjectBase.StatusType.NONE;
		}

		/// <summary>
		/// 남은 시간 (초). 만료가 없거나 아직 시작되지 않았으면 0, 지났으면 음수. 정하면 지금부터 그만큼 뒤가 만료 시각이다.
		/// </summary>
		public long remainTime
		{
			get
			{
				if (expireTime == long.MinValue || expireTime <= 0)
				{
					return 0;
				}
				long remain = (expireTime - NowMilliseconds()) / 1000;
				return remain == 0 ? -1 : remain;
			}
			set
			{
				expireTime = value == 0 ? long.MinValue : NowMilliseconds() + value * 1000;
			}
		}

		private static long NowMilliseconds()
		{
			return (long)(TimeUtil.GetServerTime().ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		#endregion

		#region 스테이터스

		private static StatusModule Module
		{
			get { return SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule; }
		}

		private IdentifyStatusModule.IdentifyType IdentifyType
		{
			get
			{
				if (itemData != null && itemData.EquipInfo != null)
				{
					if (itemData.EquipInfo.Part == PartType.PET) return IdentifyStatusModule.IdentifyType.Pet;
					if (itemData.EquipInfo.Part == PartType.METEOR) return IdentifyStatusModule.IdentifyType.Meteor;
				}
				return IdentifyStatusModule.IdentifyType.Gear;
			}
		}

		/// <summary>
		/// 감정 줄 (identifyInfo) 로 감정 스테이터스와 펫 기본 스테이터스를 다시 계산한다.
		/// </summary>
		public void UpdateIdentify()
		{
			if (itemData == null || !SingletonMonoBehaviour<StaticDataManager>.IsInit || identifyInfo == null || identifyInfo.Count == 0)
			{
				identifiedStatus = new Status();
				baseStatus = null;
				return;
			}
			identifiedStatus = Module.GetIdentifyStatus(identifyInfo, itemData.ItemLevel, enhanceLevel, IdentifyType);
			if (itemData.EquipInfo != null && itemData.EquipInfo.Part == PartType.PET)
			{
				baseStatus = new ClassData.StatusBox();
				baseStatus.status = Module.GetPetBaseStatus(identifyInfo, itemData.Grade);
			}
		}

		// 아이템 자체의 (강화 전) 스테이터스
		public Status Status
		{
			get { return itemData == null || itemData.EquipInfo == null ? new Status() : itemData.EquipInfo.Status; }
		}

		public Status absorbStatus
		{
			get { return itemData == null ? new Status() : Module.GetAbsorbStatus(absorbInfo); }
		}

		// 강화, 초월, 감정, 흡수, 보석공예가 반영된 아이템 스테이터스 (박힌 오팔 제외)
		private Status ItemStatus
		{
			get
			{
				if (itemData == null)
				{
					return new Status();
				}
				return Module.GetItemStatus(itemData, enhanceLevel, identifiedStatus, absorbStatus, baseStatus, exLevel, reidentifyCount);
			}
		}

		// 박힌 오팔을 더한 아이템 스테이터스
		public Status TotalItemStatus
		{
			get { return ItemStatus + SocketedOpalStatus; }
		}

		/// <summary>
		/// 이 장비에 오팔이 박혀 있으면 그 오팔의 스테이터스 (인벤토리의 보석에서 찾는다).
		/// </summary>
		public Status SocketedOpalStatus
		{
			get
			{
				SlotData opal = FindSocketedOpal(null);
				return opal == null ? new Status() : opal.ItemStatus;
			}
		}

		// 팀 아레나: 보석을 인벤토리가 아닌 주어진 목록 (그 캐릭터의 아이템) 에서 찾는다
		public Status TotalItemStatusTeamArena(List<SlotData> itemList)
		{
			return ItemStatus + SocketedOpalStatusTeamArena(itemList);
		}

		public Status SocketedOpalStatusTeamArena(List<SlotData> itemList)
		{
			SlotData opal = FindSocketedOpal(itemList == null ? new List<SlotData>() : itemList);
			return opal == null ? new Status() : opal.ItemStatus;
		}

		private SlotData FindSocketedOpal(List<SlotData> itemList)
		{
			if (gemSocketType != SocketType.Opal || gemSocketItemId == 0)
			{
				return null;
			}
			if (itemList != null)
			{
				return itemList.Find(o => o.UniqueId == gemSocketItemId && o != this);
			}
			if (!SingletonMonoBehaviour<InventoryManager>.IsInit)
			{
				return null;
			}
			SlotData socket = SingletonMonoBehaviour<InventoryManager>.Instance.GetSocket(gemSocketItemId);
			return socket == this ? null : socket;
		}

		/// <summary>
		/// 감정 줄마다 값이 그 스테이터스의 감정 범위 어디쯤인지 (D ~ S).
		/// </summary>
		public Dictionary<string, ItemIdentify.Grade> identifiedGradeDictionary
		{
			get
			{
				Dictionary<string, ItemIdentify.Grade> result = new Dictionary<string, ItemIdentify.Grade>();
				ItemIdentify identify = SingletonMonoBehaviour<StaticDataManager>.Instance.itemIdentifyInfo;
				foreach (ItemIdentifyModel line in identifyInfo)
				{
					if (line == null || string.IsNullOrEmpty(line.statusName) || result.ContainsKey(line.statusName))
						continue;
					ItemIdentify.Grade grade = ItemIdentify.Grade.D;
					ItemIdentify.IndentifyValue range = identify == null || identify.valueList == null ? null
						: identify.valueList.Find(v => v.StatusTypes.ToString() == line.statusName);
					if (range != null && itemData != null)
					{
						grade = StaticFunctions.GetItemIdentifiedGrade(line, itemData);
					}
					result.Add(line.statusName, grade);
				}
				return result;
			}
		}

		// 다음 초월 단계에서 늘어나는 스테이터스
		public Status NextExPromoteDiffStatus()
		{
			if (itemData == null || itemData.EquipInfo == null)
			{
				return new Status();
			}
			Status baseItem = itemData.EquipInfo.Status;
			Status now = SingletonMonoBehaviour<StaticDataManager>.Instance.itemExPromoteData.ApplyStatus(ref baseItem, exLevel);
			baseItem = itemData.EquipInfo.Status;
			Status next = SingletonMonoBehaviour<StaticDataManager>.Instance.itemExPromoteData.ApplyStatus(ref baseItem, exLevel + 1);
			return next - now;
		}

		public MeteorLevelData GetMeteorLevelData()
		{
			return StaticFunctions.GetMeteorLevelData(this);
		}

		private int power;
		private bool powerValid;

		/// <summary>
		/// 아이템의 전투력 (스킬 계수 없이 아이템 스테이터스만으로). 처음 읽을 때 센다.
		/// </summary>
		public int itemPower
		{
			get
			{
				if (!powerValid)
				{
					UpdatePower();
				}
				return power;
			}
			set
			{
				power = value;
				powerValid = true;
			}
		}

		public void UpdatePower()
		{
			powerValid = true;
			if (itemData == null || itemData.EquipInfo == null || itemData.EquipInfo.Part == PartType.NONE
				|| !SingletonMonoBehaviour<StaticDataManager>.IsInit || !SingletonMonoBehaviour<StaticDataManager>.Instance.isInitData)
			{
				power = 0;
				return;
			}
			power = Module.GetPower(TotalItemStatus, new StatusModule.PowerFactor());
		}

		public int Power
		{
			get { return itemPower; }
		}

		#endregion

		#region 강화, 감정, 판매 비용

		/// <summary>
		/// 아이템 레벨 줄 (표를 넘는 레벨은 마지막 줄) 의 그 가격 종류 값. 서버도 같은 값을 받는다.
		/// </summary>
		public static int GetPrice(ItemData data, ItemData.PriceCategoryType category)
		{
			ItemPriceTableData table = SingletonMonoBehaviour<StaticDataManager>.Instance.ItemPriceTable;
			if (data == null || table == null || table.ItemLevelPriceList == null || table.ItemLevelPriceList.Count == 0)
			{
				return 0;
			}
			int row = Math.Max(0, Math.Min(data.ItemLevel - 1, table.ItemLevelPriceList.Count - 1));
			List<ItemPriceTableData.ItemPriceTable.PriceTable> prices = table.ItemLevelPriceList[row].CategoryPriceList;
			ItemPriceTableData.ItemPriceTable.PriceTable price = prices == null ? null : prices.Find(obj => obj.PriceCategory == category);
			return price == null ? 0 : price.Price;
		}

		private ItemEnhancementLimitData Limit
		{
			get
			{
				ItemEnhancementLimit limit = SingletonMonoBehaviour<StaticDataManager>.Instance.itemEnhancementLimit;
				if (itemData == null || limit == null || !limit.Contains(itemData.Grade.ToString()))
				{
					return null;
				}
				return limit[itemData.Grade.ToString()];
			}
		}

		public int enhanceCountMax
		{
			get { return Limit == null ? 0 : Limit.EnhancementLimit; }
		}

		public int reidentifyCountMax
		{
			get { return Limit == null ? 0 : Limit.ReidentifyLimit; }
		}

		public int revaluationCountMax
		{
			get { return Limit == null ? 0 : Limit.RevaluationLimit; }
		}

		public bool isMaxEnhanced()
		{
			if (itemData != null && itemData.EquipInfo != null && itemData.EquipInfo.Part == PartType.METEOR)
			{
				MeteorStatusData data = null;
				string key = StaticFunctions.GetMeteorStatusCategoryName(this);
				if (SingletonMonoBehaviour<StaticDataManager>.Instance.meteorStatusData.ContainKey(key))
				{
					data = SingletonMonoBehaviour<StaticDataManager>.Instance.meteorStatusData[key];
				}
				return data == null || level >= data.MeteorLevelDataList.Count - 1;
			}
			return enhanceLevel >= enhanceCountMax;
		}

		/// <summary>
		/// 이 아이템을 강화할 때 (재료 목록에서는 이 재료로 대상을 강화할 때) 의 비용과 확률. 재료 목록을 만드는 쪽이 정하고,
		/// 정하지 않았으면 자기 등급으로 센다.
		/// </summary>
		public EnhanceCostInfo EnhanceTargetItemData
		{
			get
			{
				if (enhanceTargetItemData == null)
				{
					enhanceTargetItemData = GetEnhanceCost(this, itemData);
				}
				return enhanceTargetItemData;
			}
			set { enhanceTargetItemData = value; }
		}

		private EnhanceCostInfo enhanceTargetItemData;

		/// <summary>
		/// target 을 material 등급의 재료로 한 단계 강화하는 비용과 확률: ItemEnhancement 의 target 강화 단계,
		/// material 등급 열의 확률과 골드/캐시 비율 × target 가격 (CONSUME / CASH). 서버도 같은 값을 받는다.
		/// </summary>
		public static EnhanceCostInfo GetEnhanceCost(SlotData target, ItemData material)
		{
			EnhanceCostInfo info = new EnhanceCostInfo();
			ItemEnhancement enhancement = SingletonMonoBehaviour<StaticDataManager>.Instance.itemEnhancement;
			if (target == null || target.itemData == null || material == null || enhancement == null)
			{
				return info;
			}
			ItemEnhancement.ItemEnhancementStepData step = enhancement.Step(target.enhanceLevel);
			ItemEnhancement.ItemEnhancementData data = step == null ? null : step.Data(material.Grade);
			if (data == null)
			{
				return info;
			}
			info.EnhanceGold = (int)Math.Ceiling(GetPrice(target.itemData, ItemData.PriceCategoryType.CONSUME) * data.goldRate);
			info.EnhanceCash = (int)Math.Ceiling(GetPrice(target.itemData, ItemData.PriceCategoryType.CASH) * data.cashRate);
			info.Probability = data.Probability(target.itemData);
			if (info.Probability > 1f)
			{
				info.Probability /= 100f;
			}
			return info;
		}

		public int GetEnhanceCash()
		{
			return EnhanceTargetItemData.EnhanceCash;
		}

		public ReidentifyCostInfo ReidentifyCostData
		{
			get
			{
				ReidentifyCostInfo info = new ReidentifyCostInfo();
				info.Gold = GetPrice(itemData, ItemData.PriceCategoryType.CONSUME);
				info.Cash = GetPrice(itemData, ItemData.PriceCategoryType.CASH);
				return info;
			}
		}

		/// <summary>
		/// 이 아이템의 강화 수치를 target 아이템으로 옮기는 비용: 강화 단계의 EnhancementSuccession 줄에서
		/// 가격 (target 의 CONSUME / CASH) × 계수 × (1 + 등급 계수 × target 등급), 재료는 계수 그대로.
		/// </summary>
		public EnhanceSuccessionCostInfo GetEnhanceSuccessionCost(ItemData target)
		{
			EnhanceSuccessionCostInfo info = new EnhanceSuccessionCostInfo();
			EnhancementSuccession succession = SingletonMonoBehaviour<StaticDataManager>.Instance.enhancementSuccesionInfo;
			if (target == null || succession == null || succession.EnhancementSuccessionList == null)
			{
				return info;
			}
			EnhancementSuccession.EnhancementSuccessionData row = succession.EnhancementSuccessionList.Find(obj => obj.Level == enhanceLevel);
			if (row == null)
			{
				return info;
			}
			int grade = Math.Max(0, (int)target.Grade);
			info.Gold = (int)Math.Ceiling(GetPrice(target, ItemData.PriceCategoryType.CONSUME) * row.GoldFactor * (1f + row.GoldGradeFactor * grade));
			info.GoldMaterial = (int)Math.Ceiling(row.GoldMaterialFactor);
			info.Cash = (int)Math.Ceiling(GetPrice(target, ItemData.PriceCategoryType.CASH) * row.CaratFactor * (1f + row.CaratGradeFactor * grade));
			info.CashMaterial = (int)Math.Ceiling(row.CaratMaterialFactor);
			return info;
		}

		/// <summary>
		/// 같은 부위, 카테고리, 그룹, 등급에서 아이템 레벨이 바로 위인 아이템 (없으면 null).
		/// </summary>
		public ItemData UpgradeVersionItem
		{
			get
			{
				if (itemData == null || itemData.EquipInfo == null)
				{
					return null;
				}
				ItemData result = null;
				foreach (ItemData other in SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo.Values)
				{
					if (other.EquipInfo == null || other.Grade != itemData.Grade || other.ItemLevel <= itemData.ItemLevel
						|| other.EquipInfo.Part != itemData.EquipInfo.Part || other.EquipInfo.Category != itemData.EquipInfo.Category
						|| other.EquipInfo.Group != itemData.EquipInfo.Group)
					{
						continue;
					}
					if (result == null || other.ItemLevel < result.ItemLevel)
					{
						result = other;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// 팔면 받는 골드 (한 칸 전부).
		/// </summary>
		public int SellPrice
		{
			get { return GetSellPrice(Math.Max(1, StackCount)); }
		}

		/// <summary>
		/// count 개를 팔면 받는 골드: 메테오는 ConstantsData 의 등급별 값, 보석은 보석 판매가 표 (등급 0 과 나머지,
		/// 강화 단계), 나머지는 아이템 레벨 가격표의 CONSUME 값. 하나 값 × count.
		/// </summary>
		public int GetSellPrice(int count)
		{
			if (itemData == null)
			{
				return 0;
			}
			StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
			PartType itemPart = itemData.EquipInfo == null ? PartType.NONE : itemData.EquipInfo.Part;
			int price;
			if (itemPart == PartType.METEOR)
			{
				List<int> prices = data.constants == null ? null : data.constants.MeteorSellPriceList;
				int gradeIndex = (int)itemData.Grade;
				price = prices == null || gradeIndex < 0 || gradeIndex >= prices.Count ? 0 : prices[gradeIndex];
			}
			else if (itemPart == PartType.SOCKET)
			{
				SocketSellingPrice socketPrice = data.socketSellingPriceInfo;
				int gradeType = (int)itemData.Grade == 0 ? 0 : 1;
				price = socketPrice == null || socketPrice.priceInfos == null || gradeType >= socketPrice.priceInfos.Count
					|| socketPrice.priceInfos[gradeType].price == null || enhanceLevel >= socketPrice.priceInfos[gradeType].price.Count
					? 0 : socketPrice.priceInfos[gradeType].price[enhanceLevel];
			}
			else
			{
				price = GetPrice(itemData, ItemData.PriceCategoryType.CONSUME);
			}
			return price * count;
		}

		#endregion
	}
}
