/*
 * Reads socket selling prices from XML: for each grade attribute, a list of integer prices from
 * repeated Price elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlRoot("SocketSellingPrice")]
	public class SocketSellingPrice
	{
		[Serializable]
		[XmlType("PriceData")]
		public class PriceData
		{
			[XmlAttribute("Grade")]
			public string grade;

			[XmlElement("Price")]
			public List<int> price;
		}

		[XmlElement("PriceData")]
		public List<PriceData> priceInfos;
	}
}
