/*
 * Maps per-level VIP rewards from XML; each VipReward has an id and a list of integer counts, read
 * from VipRewardCount items inside a VipRewardCountList wrapper.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace StaticData
{
	[Serializable]
	public class VipRewardData
	{			
		public				int						Level;
		[XmlArray("VipRewardList")]
		[XmlArrayItem("VipReward")]
		public				List<VipReward>			VipRewardList;
	}
	[Serializable]
	public class VipReward
	{	
		public				string					Id;
		[XmlArray("VipRewardCountList")]
		[XmlArrayItem("VipRewardCount", typeof(int))]
		public				List<int>		        VipRewardCountList;
	}
}
