/*
 * XML-mapped table of expedition stages, each with a level, its NPCs given by level and rank, a
 * reward rule id and an image path; lists start empty rather than null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData 
{
	[Serializable]
	[XmlRoot("ExpeditionStageTable")]
	public class ExpeditionStageTable 
	{
		public List<Expedition.StageInfo> StageList = new List<Expedition.StageInfo>();
	}
}

namespace StaticData.Expedition 
{
	[Serializable]
	public class NpcInfo 
	{
		public int						Level;
		public NpcData.NPCRankType 		Rank;
	}
	
	[Serializable]
	public class StageInfo
	{
		public int                      Level;
		public List<NpcInfo>			NpcList = new List<NpcInfo>();
		public string					RewardItemRuleId;
		public string					RewardImagePath;
	}
}
