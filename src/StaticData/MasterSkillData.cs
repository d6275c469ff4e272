/*
 * Looks up master skills by id. XML fills skillList, then Postprocess must run to build skillDict,
 * which both IsContain and the indexer read; until then, lookups see an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 마스터 스킬 테이블. Postprocess 후 id 로 찾는다.
	/// </summary>
	[Serializable]
	[XmlRoot("MasterSkillData")]
	public class MasterSkillData
	{
		[XmlArray("SkillList")]
		[XmlArrayItem("MasterSkill")]
		public List<MasterSkill> skillList = new List<MasterSkill>();

		[NonSerialized]
		[XmlIgnore]
		private Dictionary<string, MasterSkill> skillDict = new Dictionary<string, MasterSkill>();

		public void Postprocess()
		{
			skillDict = new Dictionary<string, MasterSkill>();
			foreach (MasterSkill skill in skillList)
			{
				// Dictionary.Add throws on a repeated id, so every skill id in the list must be
				// unique.
				skillDict.Add(skill.id, skill);
			}
		}

		public bool IsContain(string skillId)
		{
			return skillDict.ContainsKey(skillId);
		}

		public MasterSkill this[string skillId]
		{
			get
			{
				// An unknown id throws KeyNotFoundException; call IsContain first to test.
				if (!skillDict.ContainsKey(skillId))
				{
					throw new KeyNotFoundException("MasterSkillData.[]: Couldn't find the '" + skillId + "' skill");
				}
				return skillDict[skillId];
			}
		}
	}
}
