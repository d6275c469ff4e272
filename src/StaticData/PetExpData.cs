/*
 * Per-level pet experience data: the exp needed for the next level, the gold required and a gold
 * exp value.
 */
using System;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class PetExpData
	{
		[XmlElement("NextLevelExp")]
		public int nextLevelExp;

		[XmlElement("RequiredGold")]
		public int requiredGold;

		[XmlElement("GoldExp")]
		public int goldExp;
	}
}
