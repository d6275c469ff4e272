/*
 * Holds the settings of one tower floor as an XML-serializable record: public fields become
 * elements, and each initializer is the value kept when its element is absent.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable, XmlType("OrdealTowerFloorData")]
	public class OrdealTowerFloorData : IStaticData
	{
		[Serializable, XmlType("FirstClearReward")]
		public class FirstClearReward
		{
			public string ItemId;

			public int Count;
		}

		public int FloorIndex = 1;

		/// <summary>
		/// The default is built by casting a string key, which needs an explicit conversion from
		/// string declared on Locale.
		/// </summary>
		public Locale.Locale Name = (Locale.Locale)"UI.Stage.OrdealTW_St01.Name";

		public int MinimumLicenseLevel = 10;

		public int TicketCount = 3;

		public string ItemDropRule = "OT_St01";

		public int PowerRequired = 99999;

		public int MonsterLevel = 10;

		public int TimeLimit = 100;

		public string NormalBgm = "xxx.wav";

		public string BossBgm = "xxx.wav";

		public string ClearRewardDropRuleId = "OrdealTW_St01_Clear_Reward";

		public int ClearRewardGold = 111;

		public bool SendMessage;

		public bool RageMode;

		public bool Thorns;

		/// <summary>
		/// Each entry is written as a TowerMapId element; with no initializer, the list stays null
		/// if the XML leaves it out.
		/// </summary>
		[XmlArrayItem("TowerMapId", typeof(string))]
		public List<string> TowerMapList;

		public string FloorType = "NONE";

		public int FailRewardGold;

		public List<FirstClearReward> FirstClearRewardList;

		public override void Postprocess()
		{
		}
	}
}
