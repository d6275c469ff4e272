/*
 * Base type for entries in the skill table. XmlInclude lets XmlSerializer map the Skill and
 * SkillOpal subclasses. The As helpers are plain `as` casts, so they return null for any other
 * kind.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using static StaticData.ClassData;

namespace StaticData
{
	[Serializable]
	[XmlType("TargetSkill")]
	public class TargetSkill
	{
		[XmlElement("SkillId")]
		public string 	skillId;

		/// <summary>
		/// Defaults to ClassType.None when the XML omits the element.
		/// </summary>
		[XmlElement("ClassTypeName")]
		public ClassType 		classTypeName = ClassType.None;
	}

	[Serializable]
	[XmlInclude(typeof(Skill))]
	[XmlInclude(typeof(SkillOpal))]
	[XmlType("SkillBase")]
	public class SkillBase
	{
		[XmlType("SkillType")]
		public enum	SkillType
		{
			PASSIVE = 0,
			ACTIVE = 1,
			SPECIAL = 2,
			EVENT = 3,
			UNIQUE_PASSIVE_SKILL = 4,
			MOD_BUFF = 5,
			MOD_SKILL = 6,
			INSTANT = 7,
			MOD_SKILL_APR = 8,
			COMMON = 9,
			NONE = -1
		}

		[XmlAttribute("Id")]
		public string 				id;

		[XmlElement("SkillType")]
		public SkillType			skillType;

		// 직업 스킬 테이블의 값들을 SkillBase 로 훑는 곳에서 쓰는 Skill 의 필드들 (Skill 이 아니면 null/false)
		[XmlIgnore] public string[] prerequisites { get { return AsSkill() == null ? null : AsSkill().prerequisites; } }
		[XmlIgnore] public string[] actionIdList { get { return AsSkill() == null ? null : AsSkill().actionIdList; } }
		[XmlIgnore] public SkillInfoPerLevel[] skillInfoPerLevelList { get { return AsSkill() == null ? null : AsSkill().skillInfoPerLevelList; } }
		[XmlIgnore] public bool isAwakeningSkill { get { return AsSkill() != null && AsSkill().isAwakeningSkill; } }
		[XmlIgnore] public bool isDeadlySkill { get { return AsSkill() != null && AsSkill().isDeadlySkill; } }

		/// <summary>
		/// The forwarding properties above call this and return null or false for Opal and Meteor
		/// entries, so callers can read Skill fields without casting.
		/// </summary>
		public Skill AsSkill()
		{
			return this as Skill;
		}

		public SkillOpal AsSkillOpal()
		{
			return this as SkillOpal;
		}

		public SkillMeteor AsSkillMeteor()
		{
			return this as SkillMeteor;
		}
	}
}
