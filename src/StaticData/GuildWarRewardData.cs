/*
 * Guild war reward tables: weighted items with win, loss and draw counts, plus items granted when
 * a personal kill count reaches a threshold.
 */
using System;
using System.Collections.Generic;

namespace StaticData
{
	[Serializable]
	public class GuildWarRewardItem
	{
		public string ItemId;
		public int CountWin;
		public int CountLoss;
		public int CountDraw;
		public int Weight;
	}

	[Serializable]
	public class PersonalGuildWarKillItem
	{
		public int MinimumKillCount;
		public string ItemId;
		public int Count;
	}

	[Serializable]
	public class GuildWarRewardData
	{
		public List<GuildWarRewardItem> RewardItemList;
		public List<PersonalGuildWarKillItem> PersonalRewardItemList;	// reward by personal guild war kill count

		/// <summary>
		/// Walks the list, adds each weight to a running total, and returns the first item whose
		/// total is at least the index. For example, with weights 3 and 5, indexes up to 3 give the
		/// first item, 4 to 8 give the second, and anything above 8 gives null. Zero and negative
		/// indexes return the first item, and an empty list returns null.
		/// </summary>
		public GuildWarRewardItem getRewardItem(int rewardItemIndex)
		{
			int checkIndex = 0;

			foreach (var item in RewardItemList)
			{
				checkIndex += item.Weight;

				if (rewardItemIndex <= checkIndex)
				{
					return item;
				}
			}
			return null;
		}
	}
}
