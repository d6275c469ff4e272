using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 아이템 감정(각인) 수치 범위와 등급 구간. Postprocess 가 valueDict 를 만든다.
	/// </summary>
	[Serializable]
	[XmlRoot("ItemIdentify")]
	public class ItemIdentify
	{
		/// <summary>
		/// 감정 스테이터스 종류. All, AllForGuildTower 외의 이름은 ClassData.Status 의 필드 이름과 같다
		/// (이름으로 Enum.Parse 하는 곳이 있다).
		/// </summary>
		public enum StatusType
		{
			All = -1,
			AttackPower = 0,
			AttackSpeed,
			AttackDamage,
			HealthPoint,
			Mana,
			Armor,
			CriticalChance,
			CriticalDamage,
			MovementSpeed,
			ReceivingDamageReduction,
			ConsumeManaReduction,
			CooldownReduction,
			EscapeSuccessRate,
			BonusHealthPointRate,
			BonusCriticalChance,
			PotionRate,
			SubExpBonusRate,
			PTAttackPowerRate,
			PTDamageReductionRate,
			MTAttackPowerRate,
			MTDamageReductionRate,
			AprTypeBalance,
			AllForGuildTower,
		}

		/// <summary>
		/// 감정 수치가 범위 안에서 높을수록 좋은 등급 (D 가 가장 낮다).
		/// </summary>
		public enum Grade
		{
			D = 0,
			C,
			B,
			A,
			S,
		}

		[Serializable]
		public class IndentifyValue
		{
			[XmlAttribute("StatusType")]
			public StatusType StatusTypes;

			[XmlAttribute("Min")]
			public float Min;

			[XmlAttribute("Max")]
			public float Max;

			// ExSuperior 등급 아이템의 최대값
			[XmlAttribute("MaxExSuperior")]
			public float MaxExSuperior;
		}

		/// <summary>
		/// (값 - Min) / (Max - Min) 백분율이 Percentage[i] 이하인 첫 i 가 등급.
		/// </summary>
		[Serializable]
		public class IdentifyRange
		{
			[XmlArray("Percentage")]
			[XmlArrayItem("Value")]
			public List<float> Percentage = new List<float>();
		}

		[XmlArray("ValueList")]
		[XmlArrayItem("Value")]
		public List<IndentifyValue> valueList = new List<IndentifyValue>();

		[XmlElement("IdentifyRange")]
		public IdentifyRange identifyRange = new IdentifyRange();

		[NonSerialized]
		[XmlIgnore]
		public Dictionary<StatusType, IndentifyValue> valueDict;

		public void Postprocess()
		{
			valueDict = new Dictionary<StatusType, IndentifyValue>();
			foreach (IndentifyValue value in valueList)
			{
				valueDict.Add(value.StatusTypes, value);
			}
		}
	}
}
