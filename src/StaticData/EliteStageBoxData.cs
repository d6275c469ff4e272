/*
 * XML row for one elite stage box, keyed by its ItemId attribute.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace StaticData
{
	[Serializable]
	[XmlType("EliteStageBoxData")]
	public class EliteStageBoxData 
	{
		[XmlAttribute("ItemId")]
		public string ItemId;
		public int		RewardTime	;
		public int		SealedOffCash;
		public int		SealedOffGold;
	}
}
