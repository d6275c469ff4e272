/*
 * Describes gem crafting as XML. The GemCrafting root holds StepData elements, and each of them
 * lists Target entries with a type, a probability, a gold cost, socket gem lists and an essence
 * cost.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlRoot("GemCrafting")]
	public class Gemcrafting
	{
		[XmlElement("StepData")]
		public List<GemcraftingStepData> stepDataList;

		[Serializable]
		[XmlType("GemcraftingStepData")]
		public class GemcraftingStepData
		{
			[XmlElement("Target")]
			public List<GemcraftingData> dataList;
		}
		
		[Serializable]
		[XmlType("GemcraftingData")]
		public class GemcraftingData
		{
			[XmlAttribute("Type")]
			public string type;
			[XmlElement("Probability")]
			public float probability;
			[XmlElement("Gold")]
			public int gold;
			/// <summary>
			/// Because XmlElement sits on a list, repeated SocketList elements map straight to
			/// entries, and each one becomes a GemList holding a single gem name.
			/// </summary>
			[XmlElement("SocketList")]
			public List<GemList> socketList;
			[XmlElement("Essence")]
			public Essence essence;
		}
		
		[Serializable]
		[XmlType("GemList")]
		public class GemList
		{
			[XmlElement("Gem")]
			public string gem;
		}

		[Serializable]
		public class Essence
		{
			/// <summary>
			/// The essence type comes from the Type attribute and the amount from the element text,
			/// which must parse as an int.
			/// </summary>
			[XmlAttribute("Type")]
			public string type;
			[XmlText]
			public int value;
		}
	}
}
