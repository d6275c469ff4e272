/*
 * Reads socket enhancement steps from XML as repeated StepData elements, each with a probability
 * and gold, cash and lapis costs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlRoot("SocketEnhancement")]
	public class SocketEnhancement
	{
		[Serializable]
		[XmlType("EnhancementData")]
		public class SocketEnhancementData
		{
			[XmlElement("Probability")]
			public float probability;

			[XmlElement("Gold")]
			public int gold;

			[XmlElement("Cash")]
			public int cash;

			[XmlElement("Lapis")]
			public int lapis;
		}

		[XmlElement("StepData")]
		public List<SocketEnhancementData> stepDataList;
	}
}
