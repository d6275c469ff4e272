/*
 * Lists socket carving costs by item grade, which is read from an XML attribute. Each entry gives
 * lapis, gold and cash amounts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlType("SocketCarvingIngredientData")]
	public class SocketCarvingIngredientData
	{
		[Serializable]
		public class IngredientData
		{
			[XmlAttribute("grade")]
			public ItemData.ItemGrade Grade;

			public int Lapis;
			public int Gold;
			public int Cash;
		}

		[XmlElement("IngredientData")]
		public List<IngredientData> SocketCarvingIngredientList = new List<IngredientData>();
	}
}
