/*
 * XML-deserialized enhancement settings: an enhancement limit, two probability rates and a list of
 * per-level steps read from EnhancementStepList/EnhancementStep elements. Each step holds a
 * probability, a price type, and gold, cash, lapis and essence amounts. Post-processing does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	[Serializable]
	[XmlRoot("EnhancementData")]
	public class EnhancementData : IStaticData
	{
		[XmlElement("EnhancementLimit")]
		public int enhancementLimit;
		[XmlElement("CashProbabilityRate")]
		public float cashProbabilityRate;
		[XmlElement("LapisProbabilityRate")]
		public float lapisProbabilityRate;
		[XmlArray("EnhancementStepList")]
		[XmlArrayItem("EnhancementStep")]
		public List<EnhancementStep> enhancementStepList;

		public override void Postprocess()
		{
		}

		[Serializable]
		[XmlType("EnhancementStep")]
		public class EnhancementStep
		{
			/// <summary>
			/// The current level is kept as the attribute's raw string, and nothing here converts
			/// it to a number.
			/// </summary>
			[XmlAttribute("CurrentLevel")]
			public string currentLevel;
			[XmlElement("Probability")]
			public float probability;
			/// <summary>
			/// XmlSerializer reads the price type by matching the element text against
			/// EnhancementPriceType member names.
			/// </summary>
			[XmlElement("PriceType")]
			public EnhancementPriceType priceType;
			[XmlElement("Gold")]
			public float gold;
			[XmlElement("Cash")]
			public float cash;
			[XmlElement("Lapis")]
			public float lapis;
			[XmlElement("Essence")]
			public int essence;
		}
	}
}
