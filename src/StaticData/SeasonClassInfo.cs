using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 시즌 직업 하나. className 계열 (각성 포함) 캐릭터에 적용되며 skillId 는 SeasonClass 스킬 테이블의 스킬.
	/// </summary>
	[Serializable]
	[XmlType("SeasonClassInfo")]
	public class SeasonClassInfo
	{
		[XmlAttribute("ClassName")]
		public ClassData.ClassType className = ClassData.ClassType.None;

		[XmlElement("SkillId")]
		public string skillId;

		[XmlArray("ProsList")]
		[XmlArrayItem("Pros")]
		public List<SeasonClassPros> prosList;
	}
}
