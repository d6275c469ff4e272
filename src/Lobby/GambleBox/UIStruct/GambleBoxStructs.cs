/*
 * Holds gamble box data for the lobby UI. GambleBox copies a static-data box's id, required item,
 * cash price and item count. GambleInfo groups boxes with level, experience and gold values.
 * GambleResultItemInfo holds a draw's gold, random part-and-grade items and fixed drops.
 * ResultOfGambleBox takes its name and icon from the static item table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using StaticData;

namespace Lobby.GambleBox.UIStruct
{
	public class GambleBox
	{
		public string Id;
		public string KeyOrTicketId;
		public int KeyOrTicketCount;
		public int PriceForCash;
		public int RequiredItemCount;

		public string imgPath = string.Empty;

		public GambleBox(StaticData.GambleBox gambleBox)
		{
			// A null source leaves every field at its default, so Id stays null and imgPath stays
			// empty.
			if (gambleBox == null)
				return;

			Id = gambleBox.Id;
			KeyOrTicketId = gambleBox.RequiredItemId;
			PriceForCash = gambleBox.RequiredCash;
			RequiredItemCount = gambleBox.RequiredItemCount;
		}
	}

	public class GambleInfo
	{
		public int BoxLevel;
		public int BoxExp;
		public int BoxTotalExp;
		public int LevelUpGold;
		public int ExpUpGold;
		public List<GambleBox> BoxInfos = new List<GambleBox>();
	}

public class GambleResultItemInfo
{
    public class RandomItem
    {
        public ItemData.Equip.PartType part;
        public ItemData.ItemGrade grade;
    }

    public Int32 GoldValue;
    public List<RandomItem> randomItemList = new List<RandomItem>();
    public List<ItemDropRule.RandomDropInfoStruct.DropItemInfo> fixedItemIdList = new List<ItemDropRule.RandomDropInfoStruct.DropItemInfo>();
}

	// 누적 보상 아이템 구조체
	public class ResultOfGambleBox
	{
		public string ItemId;
		public string Name;
		public string IconPath;
		public int Count;
		public int EnhanceLevel;

		public ResultOfGambleBox(string itemId, int count, int enhanceLevel)
		{
			ItemData data = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[itemId];
			// When the lookup gives null, every field keeps its default, so ItemId stays null and
			// Count is zero.
			if (data == null)
				return;

			ItemId = itemId;
			Count = count;
			EnhanceLevel = enhanceLevel;

			Name = (string)data.Name;
			IconPath = data.IconPath;
		}

	}

}
