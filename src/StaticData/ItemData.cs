using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 아이템 데이터. 장비가 아닌 아이템도 EquipInfo 를 가지며 그때 Part 는 NONE 이다
	/// (itemData.EquipInfo.Part 를 검사 없이 읽는 곳이 많다).
	/// </summary>
	[Serializable]
	[XmlType("ItemData")]
	public class ItemData : IStaticData
	{
		/// <summary>
		/// 낮은 등급부터 높은 등급 순서 (>= 비교와 (int) 인덱스에 쓰인다). ToString 이 로케일/테이블 키라 이름은 하나씩만.
		/// </summary>
		public enum ItemGrade
		{
			Empty = -1,
			Low = 0,
			Middle = 1,
			High = 2,
			Rare = 3,
			Legendary = 4,
			Superior = 5,
			ExSuperior = 6,
		}

		/// <summary>
		/// 아이템이 들어가는 인벤토리 탭 (InventoryModel.tabIndex 와 같은 값).
		/// </summary>
		public enum InventoryTabType
		{
			NONE = -1,
			EQUIPMENT_TAB = 0,
			SOCKET_TAB = 1,
			AVATAR_TAB = 2,
			STAGE_BUFF_TAB = 3,
			METEOR_TAB = 4,
			ACCOUNT_TAB = 5,
			PET_TAB = 6,
			CHARACTER_TICKET_TAB = 7,
			ACCOUNT_TICKET_TAB = 8,
		}

		// 계정 티켓 종류 (InventorySubTab)
		public enum AccountTicketType
		{
			NONE = 0,
			EQUIPMENT_TRANSFER_TICKET,
			EQUIPMENT_TRANSFER_TICKET_EXSUPERIOR,
			SOCKET_TRANSFER_TICKET,
			SOCKET_ENHANCE_TICKET,
			ONE_TIME_PRODUCT_TAB,		// 한 번만 사는 상품 (펫 소환 패키지 등)
		}

		// ItemPriceTableData / MeteorPriceData 의 가격 열
		public enum PriceCategoryType
		{
			NONE = 0,
			CONSUME,
			CASH,
			ReidentifyValuation_Ticket,
		}

		public enum ItemEssenceType
		{
			None = 0,
			DarkEssence,
			LightEssence,
			NatureEssence,
		}

		/// <summary>
		/// 소켓 조각 부위. 이름과 값이 Network.Model.SocketType 과 같아야 한다 (int 캐스트, 대소문자 무시 Parse).
		/// </summary>
		public enum SocketCarvingPart
		{
			NONE = 0,
			RUBY,
			EMERALD,
			TOPAZ,
			SAPPHIRE,
			ONYX,
			PERIDOT,
			AMETHYST,
			OPAL,
		}

		[Serializable]
		public class ItemSkill
		{
			[XmlElement("SkillId")]
			public string skillId;

			[XmlElement("SkillLevel")]
			public int skillLevel;
		}

		[Serializable]
		public class Equip
		{
			/// <summary>
			/// 장착 부위 = InventoryModel.equipPart (-1 은 미장착). 0~8 장비, 9~11 아바타, 13 펫, 15 소켓.
			/// </summary>
			public enum PartType
			{
				NONE = -1,
				WEAPON = 0,
				HEAD = 1,
				UPPER = 2,
				LOWER = 3,
				HAND = 4,
				FOOT = 5,
				NECK = 6,
				EAR = 7,
				FINGER = 8,
				AVATAR_WEAPON = 9,
				AVATAR_BODY = 10,
				AVATAR_ACCESSORY = 11,
				METEOR = 12,
				PET = 13,
				SOCKET_CARVING = 14,
				SOCKET = 15,
			}

			/// <summary>
			/// 1~6 은 직업 계열 (ClassData.ItemCategoryAbleToEquip), 소켓 보석은 10 부터 (gemList[(int)Category - 10]).
			/// </summary>
			public enum CategoryType
			{
				NONE = 0,
				SWORD_TYPE = 1,
				KNIFE_TYPE = 2,
				SCYTHE_TYPE = 3,
				MAGE_TYPE = 4,
				F_SWORD_TYPE = 5,
				BOMB_TYPE = 6,
				PET = 7,
				SOCKET_RUBY = 10,
				SOCKET_EMERALD = 11,
				SOCKET_TOPAZ = 12,
				SOCKET_SAPPHIRE = 13,
				SOCKET_ONYX = 14,
				SOCKET_PERIDOT = 15,
				SOCKET_AMETHYST = 16,
				SOCKET_OPAL = 17,
				METEOR_NORMAL = 20,
				METEOR_SPECIAL = 21,
				METEOR_EVOLUTION = 22,
			}

			// RandomDropInfoStruct.EquipGroupProbability 는 이 순서
			public enum EquipmentGroup
			{
				NONE = 0,
				NORMAL = 1,
				ENCHANT = 2,
				EVENT = 3,
			}

			[XmlElement("Part")]
			public PartType Part = PartType.NONE;

			[XmlElement("Category")]
			public CategoryType Category;

			[XmlElement("Group")]
			public EquipmentGroup Group;

			[XmlElement("MeshPath")]
			public string MeshPath;

			[XmlElement("EffectPath")]
			public string EffectPath;

			[XmlElement("LimitLevel")]
			public int LimitLevel;

			[XmlElement("Status")]
			public ClassData.Status Status;

			[XmlElement("MeteorMainStatus")]
			public ItemIdentify.StatusType MeteorMainStatus;

			/// <summary>
			/// 흡수 정보의 장비 카테고리 이름 (ItemAbsorbModel.equipmentCategory 의 문자열).
			/// </summary>
			public class EquipCategory
			{
				private readonly string name;

				public EquipCategory(string name)
				{
					this.name = name;
				}

				public static explicit operator EquipCategory(string name)
				{
					return new EquipCategory(name);
				}

				public static implicit operator string(EquipCategory category)
				{
					return category == null ? null : category.name;
				}
			}

			/// <summary>
			/// 흡수 정보의 장비 카테고리 문자열 ("SOCKET_RUBY" 또는 "RUBY") 을 소켓 카테고리로. 모르는 값은 NONE.
			/// </summary>
			public static CategoryType GetSocketEquipCategoryType(string equipmentCategory)
			{
				if (string.IsNullOrEmpty(equipmentCategory))
					return CategoryType.NONE;

				CategoryType result;
				if (Enum.TryParse(equipmentCategory, true, out result) && Enum.IsDefined(typeof(CategoryType), result))
					return result;
				if (Enum.TryParse("SOCKET_" + equipmentCategory, true, out result) && Enum.IsDefined(typeof(CategoryType), result))
					return result;
				return CategoryType.NONE;
			}
		}

		[Serializable]
		public class Usable
		{
			[XmlElement("Cooldown")]
			public float Cooldown;

			[XmlElement("LimitLevel")]
			public int LimitLevel;

			// 사용할 때 StateController.AddState 로 거는 상태들
			[XmlArray("StatesOnUse")]
			public List<StateBase> StatesOnUse;
		}

		[Serializable]
		public class ItemExpire
		{
			public enum ExpireInfoType
			{
				PERIOD_AFTER_PICKUP = 0,	// 획득 후 Date 의 일/시/분 동안
				ABSOLUTE_TIME = 1,			// Date 시각까지
			}

			[Serializable]
			public class DateInfo
			{
				public int Year;
				public int Month;
				public int Day;
				public int Hour;
				public int Minute;
			}

			[XmlElement("ExpireType")]
			public ExpireInfoType ExpireType;

			[XmlElement("Date")]
			public DateInfo Date;
		}

		[XmlElement("Name")]
		public Locale.Locale Name;

		[XmlElement("Desc")]
		public Locale.Locale Desc;

		[XmlElement("Desc1")]
		public string Desc1 = string.Empty;

		[XmlElement("Grade")]
		public ItemGrade Grade;

		[XmlElement("ItemLevel")]
		public int ItemLevel;

		[XmlElement("MaxStackCount")]
		public int MaxStackCount;

		[XmlElement("MaxPossessionLimit")]
		public int MaxPossessionLimit;

		[XmlElement("AtlasPath")]
		public string AtlasPath;

		[XmlElement("IconPath")]
		public string IconPath;

		[XmlElement("AnimationPath")]
		public string AnimationPath;

		[XmlArray("ItemSkillList")]
		[XmlArrayItem("ItemSkill")]
		public List<ItemSkill> ItemSkillList;

		[XmlElement("EvolutionGambleBoxId")]
		public string EvolutionGambleBoxId;

		[XmlElement("PriceCategory")]
		public PriceCategoryType PriceCategory;

		[XmlElement("InventoryTab")]
		public InventoryTabType InventoryTab = InventoryTabType.NONE;

		[XmlElement("InventorySubTab")]
		public AccountTicketType InventorySubTab;

		[XmlElement("EssenceType")]
		public ItemEssenceType EssenceType;

		[XmlElement("EquipInfo")]
		public Equip EquipInfo = new Equip();

		[XmlElement("UsableInfo")]
		public Usable UsableInfo;

		[XmlElement("ItemExpireInfo")]
		public ItemExpire ItemExpireInfo;

		// 펫 추가 능력치 (%)
		[XmlElement("Prime")]
		public int Prime;

		// 슈페리어 펫의 보조 스킬 (skill["Item"] 의 키). 익스 슈페리어 펫 제작 때 세 번째 스킬로 옮겨 간다
		[XmlElement("ItemSubSkill")]
		public string ItemSubSkill;

		public static bool IsAvatar(Equip.PartType part)
		{
			return part == Equip.PartType.AVATAR_WEAPON || part == Equip.PartType.AVATAR_BODY || part == Equip.PartType.AVATAR_ACCESSORY;
		}

		// 강화/재감정/재평가는 일반 장비 부위 (무기 ~ 반지) 만
		public static bool IsEnhanceable(Equip.PartType part)
		{
			return part >= Equip.PartType.WEAPON && part <= Equip.PartType.FINGER;
		}

		// 소켓 조각도 일반 장비 부위에만 새긴다
		public static bool IsSocketCarvingAvailable(Equip.PartType part)
		{
			return part >= Equip.PartType.WEAPON && part <= Equip.PartType.FINGER;
		}

		public static bool IsMeteorCategory(Equip.CategoryType category)
		{
			return category == Equip.CategoryType.METEOR_NORMAL || category == Equip.CategoryType.METEOR_SPECIAL || category == Equip.CategoryType.METEOR_EVOLUTION;
		}

		public static SocketCarvingPart CategoryTypeToSocketCarvingPart(Equip.CategoryType category)
		{
			switch (category)
			{
				case Equip.CategoryType.SOCKET_RUBY: return SocketCarvingPart.RUBY;
				case Equip.CategoryType.SOCKET_EMERALD: return SocketCarvingPart.EMERALD;
				case Equip.CategoryType.SOCKET_TOPAZ: return SocketCarvingPart.TOPAZ;
				case Equip.CategoryType.SOCKET_SAPPHIRE: return SocketCarvingPart.SAPPHIRE;
				case Equip.CategoryType.SOCKET_ONYX: return SocketCarvingPart.ONYX;
				case Equip.CategoryType.SOCKET_PERIDOT: return SocketCarvingPart.PERIDOT;
				case Equip.CategoryType.SOCKET_AMETHYST: return SocketCarvingPart.AMETHYST;
				case Equip.CategoryType.SOCKET_OPAL: return SocketCarvingPart.OPAL;
				default: return SocketCarvingPart.NONE;
			}
		}

		public static Equip.CategoryType SocketCarvingPartToCategoryType(SocketCarvingPart part)
		{
			switch (part)
			{
				case SocketCarvingPart.RUBY: return Equip.CategoryType.SOCKET_RUBY;
				case SocketCarvingPart.EMERALD: return Equip.CategoryType.SOCKET_EMERALD;
				case SocketCarvingPart.TOPAZ: return Equip.CategoryType.SOCKET_TOPAZ;
				case SocketCarvingPart.SAPPHIRE: return Equip.CategoryType.SOCKET_SAPPHIRE;
				case SocketCarvingPart.ONYX: return Equip.CategoryType.SOCKET_ONYX;
				case SocketCarvingPart.PERIDOT: return Equip.CategoryType.SOCKET_PERIDOT;
				case SocketCarvingPart.AMETHYST: return Equip.CategoryType.SOCKET_AMETHYST;
				case SocketCarvingPart.OPAL: return Equip.CategoryType.SOCKET_OPAL;
				default: return Equip.CategoryType.NONE;
			}
		}
	}
}
