/*
 * Holds per-level factor sets for enhancement succession, with each set read from an
 * EnhancementSuccessionData element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class EnhancementSuccession
	{
		[XmlElement("EnhancementSuccessionData")]
		public List<EnhancementSuccessionData> EnhancementSuccessionList = new List<EnhancementSuccessionData>();


		[Serializable]
		public class EnhancementSuccessionData
		{
			/// <summary>
			/// Level comes from the Level attribute, and every other field comes from a child
			/// element named after it.
			/// </summary>
			[XmlAttribute("Level")]
			public int Level;

			public float GoldFactor;
			public float GoldMaterialFactor;
			public float CaratFactor;
			public float CaratMaterialFactor;
			public float GoldGradeFactor;
			public float CaratGradeFactor;
		}
	}
}
