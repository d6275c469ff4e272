/*
 * Table entries that point at another skill through TargetSkill and carry simplified level rows.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	[Serializable]
	[XmlType("SkillMeteor")]
	public class SkillMeteor : SkillBase
	{
		[XmlElement("TargetSkill")]
		public TargetSkill	targetSkill;
		
		/// <summary>
		/// Through a SkillBase reference, this name resolves to the base property, which returns
		/// null here; use AsSkillMeteor to read these rows.
		/// </summary>
		[XmlArray("SkillInfoPerLevelList")]
		[XmlArrayItem("SkillInfoPerLevel")]
		public SkillSimpleInfoPerLevel[]	skillInfoPerLevelList;
	}

	[Serializable]
	[XmlType("SkillOpal")]
	public class SkillOpal : SkillBase
	{
		[XmlElement("TargetSkill")]
		public TargetSkill	targetSkill;
		
		[XmlArray("SkillInfoPerLevelList")]
		[XmlArrayItem("SkillInfoPerLevel")]
		public SkillSimpleInfoPerLevel[]	skillInfoPerLevelList;
	}
}
