/*
 * Root of the know-how table: a KnowHowList of KnowHow entries, each covering a level range.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlRoot("KnowHowData")]
	public class KnowHowData
	{
		[XmlArray("KnowHowList")]
		[XmlArrayItem("KnowHow")]
		public List<KnowHowInfo> knowHowList = new List<KnowHowInfo>();
	}
}
