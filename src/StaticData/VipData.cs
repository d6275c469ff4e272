/*
 * Holds one VIP level as mapped from XML: required experience, a localized description,
 * achievement and daily reward lists inside their own wrapper elements, and per-level additions to
 * several maxima.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using Locale;

namespace StaticData
{
	[Serializable]
	public class VipData
	{		
		public int						Level;
		public int						RequiredExp;
		public Locale.Locale			Description;
		[XmlArray("AchieveRewardList")]
		[XmlArrayItem("AchieveReward")]
		public List<SimpleItemModel>	AchieveRewardList;
		[XmlArray("DailyRewardList")]
		[XmlArrayItem("DailyReward")]
		public List<SimpleItemModel>	DailyRewardList;
		
		public int						AddStaminaMax;
		public int						AddMonsterWaveMax;
		public int						AddArenaMax;
		public int						AddTeamArenaMax;
		public int						AddMaoSupportMax;
		public int						AddMWSweepMax;

        /// <summary>
        /// Starts at 48 and keeps that value when the XML leaves this element out, because
        /// XmlSerializer assigns only the elements it finds.
        /// </summary>
        public int                      AwakenMissionResetHour = 48;
    }
}
