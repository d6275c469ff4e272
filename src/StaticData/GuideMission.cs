/*
 * Defines one guide mission read from XML: an Id attribute, a CompleteCondition array of
 * polymorphic condition elements, and a reward for completion. XmlSerializer chooses the concrete
 * GuideMissionCondition type of each array entry from its element name. The attribute list on the
 * array is therefore the full set of condition tags this class can read.
 */
using System;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class GuideMission
	{
		[XmlAttribute("Id")]
		public string Id;
		
		/// <summary>
		/// To read a new condition kind, add an XmlArrayItem that pairs its tag with its class.
		/// Each listed type must be assignable to GuideMissionCondition.Base, or XmlSerializer will
		/// reject this mapping.
		/// </summary>
		[XmlArray("CompleteCondition")]
		[XmlArrayItem("SkillLevelup", typeof(GuideMissionCondition.SkillLevelup))]
		[XmlArrayItem("Manufacture", typeof(GuideMissionCondition.Manufacture))]
		[XmlArrayItem("InventoryEquipPart", typeof(GuideMissionCondition.InventoryEquipPart))]
		[XmlArrayItem("CharacterStatus", typeof(GuideMissionCondition.CharacterStatus))]
		[XmlArrayItem("InventoryEquipStatus", typeof(GuideMissionCondition.InventoryEquipStatus))]
		[XmlArrayItem("InventoryEquip", typeof(GuideMissionCondition.InventoryEquip))]
		[XmlArrayItem("CharacterAwaken", typeof(GuideMissionCondition.CharacterAwaken))]
		[XmlArrayItem("CharacterLevelup", typeof(GuideMissionCondition.CharacterLevelup))]
		[XmlArrayItem("AwakenSkillLevelup", typeof(GuideMissionCondition.AwakenSkillLevelup))]
		[XmlArrayItem("SocketEquip", typeof(GuideMissionCondition.SocketEquip))]
		[XmlArrayItem("OpalEquip", typeof(GuideMissionCondition.OpalEquip))]
		[XmlArrayItem("GambleBox", typeof(GuideMissionCondition.GambleBox))]
		[XmlArrayItem("TowerTrialClear", typeof(GuideMissionCondition.TowerTrialClear))]
		[XmlArrayItem("MonsterWaveClear", typeof(GuideMissionCondition.MonsterWaveClear))]
		[XmlArrayItem("CharacterPower", typeof(GuideMissionCondition.CharacterPower))]
		[XmlArrayItem("StageClear", typeof(GuideMissionCondition.StageClear))]
		[XmlArrayItem("MeteorEquip", typeof(GuideMissionCondition.MeteorEquip))]
		[XmlArrayItem("PetEquipSpecified", typeof(GuideMissionCondition.PetEquipSpecified))]
		[XmlArrayItem("PetEquip", typeof(GuideMissionCondition.PetEquip))]
		[XmlArrayItem("PetSummon", typeof(GuideMissionCondition.PetSummon))]
		[XmlArrayItem("WorldRaid", typeof(GuideMissionCondition.WorldRaid))]
		[XmlArrayItem("Arena", typeof(GuideMissionCondition.Arena))]
		public StaticData.GuideMissionCondition.Base[] CompleteCondition;

		/// <summary>
		/// The reward is read from a CompleteReward child element, whose layout is defined by the
		/// Reward type.
		/// </summary>
		public Reward CompleteReward;
	}
}
