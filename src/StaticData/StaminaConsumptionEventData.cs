/*
 * Reads stamina consumption event rewards from XML. For each stage type there are reward steps,
 * and each step gives a stamina consumption value and lists of reward items with Id, count and
 * enhance level. getRewardDataList selects the steps for one stage type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using StaticData;

namespace StaticData
{
	[Serializable]
	[XmlRoot("StaminaConsumptionEventReward")]
	public class StaminaConsumptionEventData 
	{
		[Serializable]
		public class RewardItem
		{
			[XmlElement("Id")]
			public string id;

			[XmlElement("Count")]
			public int count;

			[XmlElement("EnhanceLevel")]
			public int enhancLevel;
		}

		[Serializable]
		public class RewardItems
		{
			[XmlElement("RewardItem")]
			public List<RewardItem> rewardItem;
		}

		[Serializable]
		public class RewardData
		{
			[XmlElement("RewardStep")]
			public int rewardStep;

			[XmlElement("StaminaConsumption")]
			public int staminaConsumption;

			[XmlElement("RewardItems")]
			public List<RewardItems> rewardItems;
		}

		[Serializable]
		public class RewardDataList
		{
			[XmlElement("RewardData")]
			public List<RewardData> rewardData;
		}

		[Serializable]
		public class StaminaConsumptionEventReward
		{
			[XmlAttribute("stageType")]
			public string stageType;

			[XmlElement("RewardDataList")]
			public List<RewardDataList> rewardDataList;
		}

		[Serializable]
		public class StaminaConsumptionEventRewardDataList
		{
			[XmlElement("StaminaConsumptionEventReward")]
			public List<StaminaConsumptionEventReward> staminaConsumptionEventReward;
		}

		[XmlElement("StaminaConsumptionEventRewardDataList")]
		public List<StaminaConsumptionEventRewardDataList> staminaConsumptionEventRewardDataList;

		public List<RewardData> getRewardDataList (string stageType)
		{
			// Searches only the first outer list entry, and an empty outer list throws here.
			foreach (StaminaConsumptionEventReward instance in staminaConsumptionEventRewardDataList[0].staminaConsumptionEventReward)
			{
				// string.CompareTo makes a culture-sensitive comparison, and the first entry that
				// compares equal wins.
				if (instance.stageType.CompareTo(stageType) == 0)
				{
					// Only the first RewardDataList of the matched stage is returned, and null is
					// returned when no stage type matches.
					return instance.rewardDataList [0].rewardData;
				}
			}

			return null;
		}
	}
}
