/*
 * Describes, as XML-serializable data, reward packages keyed by an Id attribute. Each package
 * lists reward items with a count and an enhance level, and each item has an optional completion
 * condition made of a clear type (level or power) and a count.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using StaticData;

namespace StaticData
{
	[Serializable]
	public class CustomPackageData
	{
		[Serializable]
		public class RewardItem
		{
			[Serializable]
			public class CompleteCondition
			{
				[Serializable]
				public enum ClearType
				{
					Level,
					Power
				}

				[XmlElement("ClearType")]
				public ClearType type;
				public int Count;
			}

			[XmlElement("CompleteCondition")]
			public CompleteCondition completeCondition;
			
			public string ItemId;
			public int Count;
			public int EnhanceLevel;
		}

		[Serializable]
		public class CompleteReward
		{
			[XmlAttribute("Id")]
			public string Id;
			public List<RewardItem> RewardItems;
		}

		public List<CompleteReward> CompleteRewards;
	}
}
