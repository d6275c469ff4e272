/*
 * Defines XML static data for monster waves and for the wave groups that contain them. A group
 * carries entry costs, license requirements, difficulty, clear rewards, reward drop rule Ids,
 * background music names and its ordered wave list. Each wave names a drop rule, a monster level
 * and a conquer point value. Both Postprocess overrides do nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace StaticData
{
	[Serializable]
	[XmlType("MonsterWaveData")]
	public class MonsterWaveData : IStaticData
	{
		[XmlElement("ItemDropRule")]
		public string ItemDropRule;

		[XmlElement("MonsterLevel")]
		public int MonsterLevel;

		[XmlElement("ConquerPoint")]
		public int ConquerPoint;
		
		public override void Postprocess()
		{
		}
	}

	[Serializable]
	[XmlType("MonsterWaveGroup")]
	public class MonsterWaveGroup : IStaticData
	{
		public Locale.Locale Name;

		public int Ticket;
		public int Cash;

		public int MinimumLicenseLevel;

		public StageData.StageDifficultyType MonsterDifficulty;
		public StageData.StageDifficultyType EasiestRageModeDifficulty;

		public int ClearExp;
		public int ClearGold;
		public int RecommendedPower;

		public string NormalBgm;
		public string BossBgm;

		public string BaseRewardDropRuleId;

		[XmlArray("AdditionalRewardDropRuleList")]
		[XmlArrayItem("AdditionalRewardDropRuleId")]
		public List<string> AdditionalRewardDropRuleList;
		public string WeekClearRewardDropRuleId;

		public bool IsRequireLicense;

		public int MaxRewardGold;
		public int MaxRewardPoint;

		/// <summary>
		/// Stays an empty string rather than null when the XML omits the element.
		/// </summary>
		public string RewardLicenseId = string.Empty;

		[XmlArray("MonsterWaveList")]
		public List<MonsterWaveData> MonsterWaveList = new List<MonsterWaveData>();

		public override void Postprocess()
		{
		}
	}
}
