using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 캐릭터 레벨 구간 [minLevel, maxLevel] 에서 적용되는 시즌 특화 스킬들과 그 스킬 레벨.
	/// </summary>
	[Serializable]
	[XmlType("SeasonClassPros")]
	public class SeasonClassPros
	{
		[XmlAttribute("MinLevel")]
		public int minLevel;

		[XmlAttribute("MaxLevel")]
		public int maxLevel;

		// 1부터 시작
		[XmlAttribute("SkillLevel")]
		public int skillLevel;

		[XmlArray("SkillIdList")]
		[XmlArrayItem("SkillId")]
		public List<string> skillIdList;
	}
}
