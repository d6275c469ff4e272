/*
 * Maps a pair of item grade and enhance level to an experience amount read from XML.
 */
using System;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class ItemExp
	{
		[XmlElement("ItemGrade")]
		public ItemData.ItemGrade itemGrade;

		[XmlElement("EnhanceLevel")]
		public int enhanceLevel;

		[XmlElement("Exp")]
		public int exp;
	}
}
