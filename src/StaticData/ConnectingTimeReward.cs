/*
 * Maps a nested XML table of connection-time rewards, where each id holds entries pairing a reward
 * time with reward items, and looks up one id's entries. Each list here is an XmlElement list, so
 * its items appear as repeated sibling elements with no wrapper around them. Lookup reads only the
 * first wrapper list at each nesting level.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
	[Serializable]
	[XmlRoot("ConnectingTimeReward")]
	public class ConnectingTimeReward {

		[Serializable]
		public class RewardItem {
			[XmlElement("Id")]
			public string	id;
			
			[XmlElement("Count")]
			public int		count;

			[XmlElement("EnhanceLevel")]
			public int		enhancLevel;
		}

		[Serializable]
		public class RewardItems {
			[XmlElement("RewardItem")]
			public List<RewardItem> rewardItem;
		}

		[Serializable]
		public class RewardData {
			[XmlElement("RewardTime")]
			public int		rewardTime;

			[XmlElement("RewardItems")]
			public List<RewardItems> rewardItems;
		}

		[Serializable]
		public class RewardDataList {
			[XmlElement("RewardData")]
			public List<RewardData> rewardData;
		}

		[Serializable]
		public class ConnectingTimeRewardData {

			[XmlAttribute("id")]
			public string id;

			[XmlElement("RewardDataList")]
			public List<RewardDataList> rewardDataList;
		}

		[Serializable]
		public class ConnectingTimeRewardDataList
		{
			[XmlElement("ConnectingTimeRewardData")]
			public List<ConnectingTimeRewardData>	connectingTimeRewardData;
		}

		[XmlElement("ConnectingTimeRewardDataList")]
		public List<ConnectingTimeRewardDataList>	connectingTimeRewardDataList;

		/// <summary>
		/// Scans the first ConnectingTimeRewardDataList for an entry whose id compares equal and
		/// returns the rewardData of that entry's first RewardDataList. The first match wins when
		/// ids repeat, and null comes back when none matches. Both wrapper lists need at least one
		/// element and every id must be non-null, or the indexing and CompareTo throw.
		/// </summary>
		public List<RewardData> getRewardDataList(string id) {
			foreach(ConnectingTimeRewardData a in connectingTimeRewardDataList[0].connectingTimeRewardData) {
				if (a.id.CompareTo(id) == 0) {
					return a.rewardDataList[0].rewardData;
				}
			}
			return null;
		}

	}
}
