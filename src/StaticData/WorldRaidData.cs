/*
 * Describes a world raid as an XML-serializable record, including a table that pairs damage values
 * with gold amounts under a DamgeToRewardList element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace StaticData
{
	[Serializable]
	public class WorldRaidData : IStaticData
	{
		[Serializable]
		public class DamgeToReward
		{
			/// <summary>
			/// A long, so values above int's 2,147,483,647 limit can be stored.
			/// </summary>
			public long Damage;
			
			public int Gold;
		}
		public int Index;
		
		public Locale.Locale Name;
		
		public Locale.Locale Desc;
		
		public int MinimumLicenseLevel = 1;
		
		public int Admission = 5;
		
		public int MonsterLevel;
		
		public string Bgm;
		
		public string FinishRewardDropRule;
		
		public long BattleLimitTime;
		
		public bool useServerSetting;
		
		[XmlArray("CameraAnimationInfoList"), XmlArrayItem("CameraAnimationInfo")]
		public List<CameraAnimationInfo> CameraAnimationInfoList;
		
		/// <summary>
		/// Items take the default element name DamgeToReward, because no XmlArrayItem is given.
		/// </summary>
		[XmlArray("DamgeToRewardList")]
		public List<WorldRaidData.DamgeToReward> DamgeToGoldRewardList = new List<WorldRaidData.DamgeToReward>();

		public override void Postprocess()
		{
		}
	}
}
