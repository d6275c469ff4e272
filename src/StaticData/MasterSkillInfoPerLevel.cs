/*
 * Per-level skill data whose values grow linearly with level. MasterSkillLevelInfo computes the
 * value at a level from a base value plus a per-level step. For example, a baseValue of 0.1 with a
 * step of 0.02 gives 0.16 at level 3.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;


namespace StaticData
{
	public class MasterSkillInfoPerLevel
	{
		public IncreaseStatus					increaseStatus;
		public DescParam						descParam;
		public int								minLevelToLearn;
	}

	// It has different meaning with game's SkillLevelInfo, MasterSkill.skillInfoPerLevelList's element
	[Serializable]
	[XmlType("SkillInfoPerLevel")]
	public class MasterSkillLevelInfo
	{
		// You Should use increaseStatus rather than this
		// increaseStatus.value = baseValue + increaseStatus * level
		[XmlElement("BaseValue")]
		public float							baseValue;

		[XmlElement("LevelFactor")]
		public int								levelFactor;

		[XmlElement("BaseDescValue")]
		public float							baseDescValue;	

		[XmlElement("IncreaseStatus")]
		public IncreaseStatus					increaseStatus;

		[XmlElement("DescParam")]
		public DescParam						descParam;

		[XmlElement("MinLevelToLearn")]
		public int								minLevelToLearn;

		/// <summary>
		/// newMasterSipl in SkillData starts this at -1, and validateMasterSkill then overwrites it
		/// with the latest row's minLevelToLearn.
		/// </summary>
		[XmlElement("MaxLevelToLearn")]
		public int								maxLevelToLearn;

		/// <summary>
		/// Wraps the GetDescParam result in a one-entry dictionary keyed by the param name.
		/// </summary>
		public Dictionary<string, DescParam> GetDescParamDic( int level )
		{
			Dictionary<string, DescParam>	dic = new Dictionary<string, DescParam>();
			DescParam p = new DescParam();
			p.name = descParam.name;
			p.value = (baseDescValue + float.Parse(descParam.value)*level).ToString();
			dic.Add( p.name, p );
			return dic;
		}

		/// <summary>
		/// Treats descParam.value as the per-level step. A baseDescValue of 1.0 and a value of
		/// "0.5" give "2" at level 2.
		/// </summary>
		public DescParam GetDescParam( int level )
		{
			DescParam p = new DescParam();
			p.name = descParam.name;
			p.value = (baseDescValue + float.Parse(descParam.value)*level).ToString();
			return p;
		}

		/// <summary>
		/// Clones the increaseStatus so the result can be changed without touching the stored
		/// template. Only value is recomputed.
		/// </summary>
		public IncreaseStatus GetIncreaseStatus(int level)
		{
			IncreaseStatus	result = increaseStatus.Clone();
			result.value = baseValue + increaseStatus.value*level;
			return result;
		}
	}
}
