/*
 * XML-mapped login rewards, where each LoginReward pairs one item with a VIP level.
 * ReturnLoginRewardData reads a root named ArrayOfLoginRewardData, which is the root name
 * XmlSerializer gives by default to a serialized LoginRewardData list or array.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace StaticData
{
	[Serializable]
	[XmlRoot("LoginRewardData")]
	public class LoginRewardData : IStaticData
	{
		[XmlElement("LoginReward")]
		public List<LoginReward>	LoginRewardList;
		
		public override void Postprocess()
		{
		}
	}
	[Serializable]
	public class LoginReward
	{	
		[XmlElement("RewardItem")]
		public				SimpleItemModel		RewardItem;
		
		public				int					VipLevel;
	}
	[Serializable]
	[XmlRoot("ArrayOfLoginRewardData")]
	public class ReturnLoginRewardData
	{
	[XmlElement("LoginRewardData")]
	public List<LoginRewardData>	LoginRewardDataList;
	}
}
