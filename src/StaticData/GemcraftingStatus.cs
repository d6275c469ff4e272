/*
 * Maps a GemcraftingStatus XML root to a list of gems, each pairing its Type attribute with status
 * text taken from the element body.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlRoot("GemcraftingStatus")]
	public class GemcraftingStatus
	{
		[XmlElement("Gem")]
		public List<Gem> gemList;
		
		[Serializable]
		public class Gem
		{
			[XmlAttribute("Type")]
			public string type;
			[XmlText]
			public string status;
		}
	}
}
