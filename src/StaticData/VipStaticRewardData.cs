/*
 * XML root that collects repeated VipRewardData children, with no wrapper element, into
 * VipRewardDataList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace StaticData
{
	[Serializable]
	[XmlRoot("VipStaticRewardData")]
	public class VipStaticRewardData
	{		
		[XmlElement("VipRewardData")]
		public List<VipRewardData> VipRewardDataList;
	}
}
