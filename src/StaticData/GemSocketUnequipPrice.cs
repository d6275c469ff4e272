/*
 * XML-mapped price table for removing gems from sockets. Each PriceData entry has a grade
 * attribute and a list of integer prices read from repeated Price elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	[Serializable]
	[XmlRoot("GemSocketUnequipPrice")]
	public class GemSocketUnequipPrice
	{
		[XmlElement("PriceData")]
		public List<PriceData> priceInfos;

		[Serializable]
		[XmlType("PriceData")]
		public class PriceData
		{
			[XmlAttribute("Grade")]
			public string grade;
			[XmlElement("Price")]
			public List<int> price;
		}
	}
}
