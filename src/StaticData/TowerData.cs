/*
 * Defines a tower as an XML-serializable record whose floors are nested TowerFloorData entries
 * under a TowerFloorList element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace StaticData
{
	[Serializable, XmlType("TowerData")]
	public class TowerData : IStaticData
	{
		public int StartFloor = 1;
		
		public Locale.Locale Name;
		
		public int MinimumLicenseLevel;
		
		public int ClearExp;
		
		public int ClearGold;
		
		public int RecommendedPower;
		
		public string NormalBgm;
		
		public string BossBgm;
		
		public bool IsRequireLicense;
		
		/// <summary>
		/// Starts as an empty string rather than null, so it reads as empty when its element is
		/// missing.
		/// </summary>
		public string RewardLicenseId = string.Empty;
		
		public string BaseRewardDropRuleId;
		
		[XmlArray("TowerFloorList")]
		public List<TowerFloorData> FloorList = new List<TowerFloorData>();
		
		public int TicketCount = 5;
		
		public override void Postprocess()
		{
		}
	}
}
