/*
 * Holds one character class's static data as loaded from XML, with the class's tier encoded in its
 * ClassType number: base classes below 100, awakened ones at base plus 100 and super-awakened ones
 * at base plus 200. BaseClassType, isAwakened and isSuperAwakened derive everything from that
 * number. GetLookData uses the derived base name to borrow mesh, weapon, effect and attachment
 * paths from the base class's entry in StaticDataManager.ClassInfo. The nested Status struct
 * carries stats and combines them field by field, and Postprocess fills ShopClassTypeName when the
 * data left it as None.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	/// <summary>
	/// 직업 데이터. Id 는 ClassType 의 이름이며 (ClassInfo[classType.ToString()]), 각성 직업은 ParentId 로
	/// 기본 직업을 가리키고 비워 둔 값은 기본 직업에서 가져온다 (OverridableStaticDatabase).
	/// </summary>
	[Serializable]
	[XmlType("ClassData")]
	public class ClassData : IOverridableStaticData
	{
		/// <summary>
		/// 0~99 기본 직업 (캐릭터 생성 버튼 순서), +100 각성, +200 초월 각성.
		/// </summary>
		public enum ClassType
		{
			ERROR = -2,
			/// <summary>
			/// None is the default of ClassTypeName and ShopClassTypeName; Postprocess reads a None
			/// ShopClassTypeName as unset and replaces it.
			/// </summary>
			None = -1,
			Gradiberserker = 0,
			Ripper = 1,
			Scythe_03 = 2,
			ShadowMage = 3,
			Assassin = 4,
			DemonBlade = 5,
			Scythe_01 = 6,
			SideCharacter = 7,
			BurstBreaker = 8,
			IceMagician = 9,
			Lolita = 10,

			/// <summary>
			/// Each awakened value is its base value plus 100, so RipperAwakening 101 maps back to
			/// Ripper 1 through BaseClassType.
			/// </summary>
			GradiberserkerAwakening = 100,
			RipperAwakening = 101,
			Scythe_03Awakening = 102,
			ShadowMageAwakening = 103,
			AssassinAwakening = 104,
			DemonBladeAwakening = 105,
			Scythe_01Awakening = 106,
			SideCharacterAwakening = 107,
			BurstBreakerAwakening = 108,
			IceMagicianAwakening = 109,
			LolitaAwakening = 110,

			// 이 값 이상이면 초월 각성 직업
			ClassType_Super_Awakening_Base = 199,
			/// <summary>
			/// Super-awakened values are base plus 200; only some base classes have one, so for
			/// example 203 and 207 are not defined.
			/// </summary>
			GradiberserkerSuperAwakening = 200,
			RipperSuperAwakening = 201,
			Scythe_03SuperAwakening = 202,
			AssassinSuperAwakening = 204,
			DemonBladeSuperAwakening = 205,
			Scythe_01SuperAwakening = 206,
			BurstBreakerSuperAwakening = 208,

			// 예전 이름들: 캐릭터 생성 버튼(0~99)에 걸리지 않도록 음수
			Normal = -3,
			/// <summary>
			/// These negative values fall below every threshold, so BaseClassType returns them
			/// unchanged and both awakening flags are false.
			/// </summary>
			Berserker_01 = -4,
		}

		public enum AttackType
		{
			PhysicalType = 0,
			MagicalType = 1,
		}

		/// <summary>
		/// 스테이터스 묶음. 모든 공개 필드는 float 이며 이름이 ItemIdentify.StatusType 과 "UI.Status." 키에 쓰인다
		/// (reflection 으로 읽는 곳이 있다). 값 형식이라 대입하면 복사된다.
		/// </summary>
		[Serializable]
		public struct Status
		{
			public float AttackPower;
			public float AttackSpeed;
			public float AttackDamage;
			public float HealthPoint;
			public float Mana;
			public float Armor;
			public float CriticalChance;
			public float CriticalDamage;
			public float MovementSpeed;
			public float ReceivingDamageReduction;
			public float ConsumeManaReduction;
			public float CooldownReduction;
			public float EscapeSuccessRate;
			public float BonusHealthPointRate;
			public float BonusCriticalChance;
			public float PotionRate;
			public float SubExpBonusRate;
			public float PTAttackPowerRate;
			public float PTDamageReductionRate;
			public float MTAttackPowerRate;
			public float MTDamageReductionRate;
			public float AprTypeBalance;

			// 필드별 연산
			static Status Apply(Status a, Status b, Func<float, float, float> op)
			{
				// The local is not initialised, so C# requires every field to be assigned before
				// it is returned; a field added to Status must also be added here or this will not
				// compile.
				Status r;
				r.AttackPower = op(a.AttackPower, b.AttackPower);
				r.AttackSpeed = op(a.AttackSpeed, b.AttackSpeed);
				r.AttackDamage = op(a.AttackDamage, b.AttackDamage);
				r.HealthPoint = op(a.HealthPoint, b.HealthPoint);
				r.Mana = op(a.Mana, b.Mana);
				r.Armor = op(a.Armor, b.Armor);
				r.CriticalChance = op(a.CriticalChance, b.CriticalChance);
				r.CriticalDamage = op(a.CriticalDamage, b.CriticalDamage);
				r.MovementSpeed = op(a.MovementSpeed, b.MovementSpeed);
				r.ReceivingDamageReduction = op(a.ReceivingDamageReduction, b.ReceivingDamageReduction);
				r.ConsumeManaReduction = op(a.ConsumeManaReduction, b.ConsumeManaReduction);
				r.CooldownReduction = op(a.CooldownReduction, b.CooldownReduction);
				r.EscapeSuccessRate = op(a.EscapeSuccessRate, b.EscapeSuccessRate);
				r.BonusHealthPointRate = op(a.BonusHealthPointRate, b.BonusHealthPointRate);
				r.BonusCriticalChance = op(a.BonusCriticalChance, b.BonusCriticalChance);
				r.PotionRate = op(a.PotionRate, b.PotionRate);
				r.SubExpBonusRate = op(a.SubExpBonusRate, b.SubExpBonusRate);
				r.PTAttackPowerRate = op(a.PTAttackPowerRate, b.PTAttackPowerRate);
				r.PTDamageReductionRate = op(a.PTDamageReductionRate, b.PTDamageReductionRate);
				r.MTAttackPowerRate = op(a.MTAttackPowerRate, b.MTAttackPowerRate);
				r.MTDamageReductionRate = op(a.MTDamageReductionRate, b.MTDamageReductionRate);
				r.AprTypeBalance = op(a.AprTypeBalance, b.AprTypeBalance);
				return r;
			}

			static Status All(float value)
			{
				// The lambda ignores both inputs, so every one of the 22 fields becomes value;
				// All(2) yields 2 in each.
				return Apply(new Status(), new Status(), (x, y) => value);
			}

			public static Status operator +(Status a, Status b)
			{
				return Apply(a, b, (x, y) => x + y);
			}

			public static Status operator -(Status a, Status b)
			{
				return Apply(a, b, (x, y) => x - y);
			}

			public static Status operator *(Status a, Status b)
			{
				// Multiplies field by field, for example AttackPower 100 times AttackPower 1.2
				// gives 120.
				return Apply(a, b, (x, y) => x * y);
			}

			/// <summary>
			/// 모든 필드에 더한다. 강화 테이블의 증가율 + 1 을 배율로 쓸 때 사용.
			/// </summary>
			public static Status operator +(Status a, float value)
			{
				// For example a Status with AttackSpeed 1 and Mana 50 plus 0.2 gives 1.2 and 50.2,
				// and a zero Status plus 1 is a multiplier of 1 in every field.
				return a + All(value);
			}

			public static Status operator *(Status a, float value)
			{
				// Scales every field by the same factor, so a * 1.5f turns AttackPower 100 into
				// 150 and Armor 40 into 60.
				return a * All(value);
			}

			/// <summary>
			/// 합산하지 않고 필드마다 큰 값을 남긴다 (오팔처럼 중첩되지 않는 스테이터스).
			/// </summary>
			public void Overlap(Status other)
			{
				// Assigning to this replaces the whole struct in place, so only the variable it is
				// called on changes; calling it on a copy, such as a value read from a property,
				// leaves the original untouched. Math.Max of 10 and 12 keeps 12 in that field.
				this = Apply(this, other, Math.Max);
			}
		}

		/// <summary>
		/// null 검사가 필요한 곳에서 Status 를 참조로 들고 다닌다.
		/// </summary>
		[Serializable]
		public class StatusBox
		{
			/// <summary>
			/// The struct is stored inline, so box.status.AttackPower = x changes the boxed value,
			/// while copying box.status into a local does not.
			/// </summary>
			public Status status;
		}

		/// <summary>
		/// 메쉬에 붙이는 추가 모델.
		/// </summary>
		[Serializable]
		public class Attachment
		{
			[XmlAttribute("BoneName")]
			public string BoneName;

			[XmlAttribute("MeshPath")]
			public string MeshPath;
		}

		[XmlElement("ClassTypeName")]
		public ClassType ClassTypeName = ClassType.None;

		// 상점에 보내는 사용 직업 (기본 직업)
		[XmlElement("ShopClassTypeName")]
		public ClassType ShopClassTypeName = ClassType.None;

		[XmlElement("ClassTypeLabel")]
		public Locale.Locale ClassTypeLabel;

		[XmlElement("Description")]
		public Locale.Locale Description;

		[XmlElement("PlayType")]
		public Locale.Locale PlayType;

		// 별 5개 중 채워진 개수
		[XmlElement("Difficulty")]
		public int Difficulty;

		[XmlElement("BaseAttackType")]
		public AttackType BaseAttackType;

		// 1레벨 기본 스테이터스
		[XmlElement("BaseStatus")]
		public Status BaseStatus;

		[XmlElement("ActionListId")]
		public string ActionListId;

		[XmlElement("StartAction")]
		public string StartAction;

		[XmlElement("AnimationDataPath")]
		public string AnimationDataPath;

		[XmlElement("DefaultMeshPath")]
		public string DefaultMeshPath;

		[XmlElement("DefaultWeaponMeshPath")]
		public string DefaultWeaponMeshPath;

		[XmlElement("LowQualityMaterialPath")]
		public string LowQualityMaterialPath;

		[XmlElement("EffectPath")]
		public string EffectPath;

		[XmlElement("AttachWeaponMesh")]
		public bool AttachWeaponMesh;

		[XmlArray("WeaponBoneList")]
		[XmlArrayItem("Bone")]
		public List<string> WeaponBoneList;

		// 무기 강화 레벨별 이펙트 경로, 빈 문자열은 이펙트 없음
		[XmlArray("WeaponEnhanceEffectList")]
		[XmlArrayItem("Effect")]
		public List<string> WeaponEnhanceEffectList;

		[XmlArray("AttachmentList")]
		[XmlArrayItem("Attachment")]
		public List<Attachment> AttachmentList;

		[XmlElement("Scale")]
		public Vector3Data Scale;

		/// <summary>
		/// When the XML has no UIScale element, the initialiser's 1.0 stays.
		/// </summary>
		[XmlElement("UIScale")]
		public float UIScale = 1.0f;

		[XmlArray("ItemCategoryAbleToEquip")]
		[XmlArrayItem("Category")]
		public List<ItemData.Equip.CategoryType> ItemCategoryAbleToEquip;

		[XmlArray("LobbyAnimation")]
		[XmlArrayItem("Animation")]
		public List<string> LobbyAnimation;

		[XmlElement("LobbyVoice")]
		public string LobbyVoice;

		// 적중당 EX 게이지 증가량
		[XmlElement("HitExGauge")]
		public float hitExGauge;

		[XmlElement("SpriteName")]
		public string spriteName;

		[XmlElement("IconSpriteName")]
		public string iconSpriteName;

		[XmlElement("LobbySpriteName")]
		public string lobbySpriteName;

		[XmlElement("IngameSpriteName")]
		public string ingameSpriteName;

		[XmlElement("FriendSpriteName")]
		public string friendSpriteName;

		[XmlElement("ArenaSpriteName")]
		public string arenaSpriteName;

		[XmlElement("BgRankSpriteName")]
		public string bgRankSpriteName;

		[XmlElement("ExpeditionMapIconSpriteName")]
		public string ExpeditionMapIconSpriteName;

		/// <summary>
		/// 각성/초월 각성 직업이면 기본 직업 (초월은 -200, 각성은 -100), 기본 직업이면 자기 자신.
		/// </summary>
		public ClassType BaseClassType
		{
			get
			{
				int value = (int)ClassTypeName;
				// The 200 check must come first: 205 is also at least 100, and subtracting 100
				// would give 105 instead of DemonBlade 5.
				if (value >= 200)
				{
					return (ClassType)(value - 200);
				}
				if (value >= 100)
				{
					return (ClassType)(value - 100);
				}
				// Values below 100, including None, ERROR and the negative legacy names, are
				// already base classes and come back as they are.
				return ClassTypeName;
			}
		}

		// 각성 직업 (100~199)
		public bool isAwakened
		{
			get { return (int)ClassTypeName >= 100 && (int)ClassTypeName < 200; }
		}

		// 초월 각성 직업 (200 이상)
		public bool isSuperAwakened
		{
			get { return (int)ClassTypeName >= 200; }
		}

		public string GetBaseClassTypeName()
		{
			return BaseClassType.ToString();
		}

		/// <summary>
		/// useBaseClassData 이면 (각성 외형 숨기기) 기본 직업의 데이터를 쓴다.
		/// </summary>
		ClassData GetLookData(bool useBaseClassData)
		{
			// Only an awakened or super-awakened class with the flag set reaches the lookup; the
			// key is the base enum name, for example "Ripper" for RipperAwakening, and a missing
			// entry falls back to this class's own data.
			if (useBaseClassData && BaseClassType != ClassTypeName)
			{
				var classInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo;
				string baseName = GetBaseClassTypeName();
				if (classInfo.ContainKey(baseName))
				{
					return classInfo[baseName];
				}
			}
			return this;
		}

		public string GetDefaultMeshPath(bool useBaseClassData)
		{
			return GetLookData(useBaseClassData).DefaultMeshPath;
		}

		public string GetDefaultWeaponMeshPath(bool useBaseClassData)
		{
			return GetLookData(useBaseClassData).DefaultWeaponMeshPath;
		}

		public string GetEffectPath(bool useBaseClassData)
		{
			return GetLookData(useBaseClassData).EffectPath;
		}

		public List<Attachment> GetAttachments(bool useBaseClassData)
		{
			var attachments = GetLookData(useBaseClassData).AttachmentList;
			// A null list becomes a new empty list on each call so callers can loop without a null
			// check; adding to it changes nothing stored.
			return attachments ?? new List<Attachment>();
		}

		public override void Postprocess()
		{
			// Only a missing value is filled: AssassinSuperAwakening 204 with no ShopClassTypeName
			// gets Assassin, while an explicit value is kept.
			if (ShopClassTypeName == ClassType.None)
			{
				ShopClassTypeName = BaseClassType;
			}
		}
	}
}
