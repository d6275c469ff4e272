/*
 * XML root whose VipData children repeat directly under it, with no wrapper element, and are
 * collected into VipDataList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace StaticData
{
	[Serializable]
	[XmlRoot("VipStaticData")]
	public class VipStaticData
	{			
		[XmlElement("VipData")]
		public List<VipData> VipDataList;
	}
}
