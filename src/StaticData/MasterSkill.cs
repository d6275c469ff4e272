using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 계정(마스터) 스킬. skillInfoPerLevelList 의 각 구간은 levelFactor 캐릭터 레벨마다 스킬 레벨이 하나씩 열린다
	/// (minLevelToLearn ~ maxLevelToLearn, maxLevelToLearn 이 음수면 끝이 없음).
	/// </summary>
	[Serializable]
	[XmlType("MasterSkill")]
	public class MasterSkill
	{
		[XmlAttribute("Id")]
		public string id;

		[XmlElement("SkillType")]
		public SkillBase.SkillType skillType;

		[XmlElement("NameId")]
		public Locale.Locale nameId;

		[XmlElement("DescId")]
		public Locale.Locale descId;

		[XmlArray("SkillInfoPerLevelList")]
		[XmlArrayItem("SkillInfoPerLevel")]
		public List<MasterSkillLevelInfo> skillInfoPerLevelList = new List<MasterSkillLevelInfo>();

		/// <summary>
		/// 스킬 레벨 level 이 속한 구간에서 계산한 증가 스테이터스 (baseValue + 증가량 * level).
		/// </summary>
		public IncreaseStatus GetIncreaseStatus(int level)
		{
			MasterSkillLevelInfo found = null;
			int firstLevel = 1;
			foreach (MasterSkillLevelInfo info in skillInfoPerLevelList)
			{
				found = info;
				if (info.maxLevelToLearn < 0 || info.levelFactor <= 0)
				{
					break;
				}

				int levelCount = (info.maxLevelToLearn - info.minLevelToLearn) / info.levelFactor + 1;
				if (level < firstLevel + levelCount)
				{
					break;
				}
				firstLevel += levelCount;
			}

			if (found == null)
			{
				throw new KeyNotFoundException("MasterSkill " + id + " has no SkillInfoPerLevel");
			}
			return found.GetIncreaseStatus(level);
		}
	}
}
