using System;
using System.Xml;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 직업/아이템 스킬. awakenVersionIDs 와 baseSkill 은 SkillData.Postprocess 가 prerequisites 로 채운다.
	/// </summary>
	[Serializable]
	[XmlType("Skill")]
	public class Skill : SkillBase
	{
		[XmlElement("NameId")]
		public Locale.Locale			nameId;

		[XmlElement("DescId")]
		public Locale.Locale			descId;

		// 아이콘 스프라이트 "skill_" 뒤에 붙는 이름
		[XmlElement("SubType")]
		public string					subType;

		// 0번이 기본 스킬 쪽 선행 스킬
		[XmlArray("Prerequisites")]
		[XmlArrayItem("SkillId")]
		public new string[]					prerequisites;

		[XmlArray("Incompatibles")]
		[XmlArrayItem("SkillId")]
		public string[]					incompatibles;

		[XmlArray("ActionIdList")]
		[XmlArrayItem("ActionId")]
		public new string[]					actionIdList;

		// MOD_SKILL 스킬이 보정하는 스킬들
		[XmlArray("SkillIdList")]
		[XmlArrayItem("SkillId")]
		public string[]					skillIdList;

		// MOD_BUFF 스킬이 지속 시간을 늘리는 버프들
		[XmlArray("BuffIdList")]
		[XmlArrayItem("BuffId")]
		public string[]					buffIdList;

		[XmlElement("IsAwakeningSkill")]
		public new bool						isAwakeningSkill;

		[XmlElement("IsSuperAwakeningSkill")]
		public bool						isSuperAwakeningSkill;

		[XmlElement("IsDeadlySkill")]
		public new bool						isDeadlySkill;

		// PVP 모드에는 "_Rival", "_Arena_Easy" 등이 붙은 스킬로 바꿔 쓴다
		[XmlElement("HasPvpAltSkill")]
		public bool						hasPvpAltSkill;

		// 자동 조준 거리 (x 최소, y 최대)
		[XmlElement("Distance")]
		public Vector2Data				distance = new Vector2Data();

		// 자동 조준 각도 (x 왼쪽, y 오른쪽)
		[XmlElement("Angle")]
		public Vector2Data				angle = new Vector2Data();

		[XmlElement("EnablePriorityTargeting")]
		public bool						enablePriorityTargeting;

		// 적중당 EX 게이지 증가량
		[XmlElement("ExGaugePerHit")]
		public float					exGaugePerHit = 1.0f;

		[XmlArray("SkillInfoPerLevelList")]
		[XmlArrayItem("SkillInfoPerLevel")]
		public new SkillInfoPerLevel[]		skillInfoPerLevelList;

		// 이 스킬을 선행 스킬로 가지는 각성 스킬들
		[XmlIgnore]
		public string[]					awakenVersionIDs;

		// prerequisites[0] 을 끝까지 따라간 기본 스킬, 선행 스킬이 없으면 자기 자신
		[XmlIgnore]
		public Skill					baseSkill;

		[XmlIgnore]
		public string BaseSkillId
		{
			get { return baseSkill == null ? id : baseSkill.id; }
		}
	}
}
