/*
 * Reads a KCoin price table from XML as steps of category entries, each listing item grade, part
 * and KCoin count.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlRoot("KCoinPriceTableData")]
	public class KCoinData
	{
		[Serializable]
		public class KCoinPriceData
		{
			[XmlAttribute("category")]
			public string category;

			[XmlElement("ItemDataList")]
			public ItemDataList itemDataList;
		}

		[Serializable]
		public class ItemDataList
		{
			[XmlElement("ItemData")]
			public List<ItemData> itemData;
		}

		[Serializable]
		public class ItemData
		{
			[XmlElement("Grade")]
			public string grade;

			[XmlElement("Part")]
			public string part;

			[XmlElement("KCoinCount")]
			public int kCointCount;
		}

		[Serializable]
		public class KCointStepData
		{
			[XmlElement("KCoinPriceData")]
			public List<KCoinPriceData> kCoinPriceData;
		}

		[XmlElement("KCoinPriceDataList")]
		public List<KCointStepData> KCoinPriceDataList;

		public List<ItemData> getKCoinDataList(string category)
		{
			// Only the first step is searched, and an empty step list throws here. Entries are
			// tried in order, and the first whose category is a substring of the argument wins, so
			// "WeaponBox" matches an entry "Weapon". The method returns null when nothing matches.
			foreach (KCoinPriceData data in KCoinPriceDataList[0].kCoinPriceData)
			{
				if (category.Contains(data.category))
				{
					return data.itemDataList.itemData;
				}
			}

			return null;
		}
	}
}
