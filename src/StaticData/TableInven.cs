/*
 * Inventory slot table read from XML, in which each InvenSlotData element gives a slot size and a
 * cash value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class InvenData
	{
		[XmlElement("InvenSlotData")]
		public List<InvenSlotData> InvenSlotDataList;
	}

	[Serializable]
	public class InvenSlotData
	{
		public int SlotSize;
		public int Cash;
	}
}
