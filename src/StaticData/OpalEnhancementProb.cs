/*
 * Reads opal enhancement steps from XML as repeated OpalStepData elements, each pairing an
 * ingredient level with a float probability.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlRoot("OpalEnhancementProb")]
	public class OpalEnhancementProb
	{
		[Serializable]
		[XmlType("OpalStepData")]
		public class OpalStepData
		{
			[XmlElement("IngredientLevel")]
			public int ingredientLevel;

			[XmlElement("Probability")]
			public float probability;

		}

		[XmlElement("OpalStepData")]
		public List<OpalStepData> stepInfos;
	}
}
