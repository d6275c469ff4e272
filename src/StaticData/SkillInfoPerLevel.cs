/*
 * Level rows for skills. SkillSimpleInfoPerLevel carries the stat increases, mod info and
 * description params used by Opal and Meteor entries. SkillInfoPerLevel adds learning costs, MP,
 * cooldown, attack rates and states for full Skill entries, plus a name-keyed descParamDic.
 * DescParam pairs a Name attribute with text content that other code parses as a float.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlType("SkillSimpleInfoPerLevel")]
	public class SkillSimpleInfoPerLevel
	{
		[XmlElement("Level")]
		public int									level;

		[XmlArray("IncreaseStatusList")]
		[XmlArrayItem("IncreaseStatus", typeof(IncreaseStatus))]
		public IncreaseStatus[]							increaseStatusList;

		[XmlElement("SkillModInfo")] 
		public SkillModInfo							skillModInfo;

		[XmlArray("DescParamList")]
		[XmlArrayItem("DescParam", typeof(DescParam))]
		public DescParam[]							descParamList;

		/// <summary>
		/// This runtime-serialization hook replaces a missing list with an empty array, so later
		/// loops over descParamList need no null check.
		/// </summary>
		[OnDeserialized]
		internal void OnDeserialized(StreamingContext context)
		{
			if( descParamList == null ) 
				descParamList = new DescParam[0];
		}
	}

	[Serializable]
	[XmlType("SkillInfoPerLevel")]
	public class SkillInfoPerLevel : SkillSimpleInfoPerLevel
	{
		/// <summary>
		/// The XML path does not fill this; SkillData.Postprocess builds it instead.
		/// </summary>
		[NonSerialized]
		[XmlIgnore]
		public Dictionary<string, DescParam>		descParamDic;
		
		[XmlElement("HideInUI")]
		public bool									hideInUi;

		[XmlElement("ActionId")]
		public string								actionId;

		[XmlElement("MinLevelToLearn")]
		public int									minLevelToLearn;

		[XmlElement("GoldToLearn")]
		public int									goldToLearn;

		[XmlElement("CashToLearn")]
		public int									cashToLearn;

		[XmlElement("AwakeningPointToLearn")]
		public int									awakeningPointToLearn;

		[XmlElement("ConsumeMp")]
		public int									consumeMp;
		
		[XmlElement("Cooldown")]
		public float								cooldown;
		
		[XmlElement("ActivationInfo")] 
		public SkillActivationInfo					activationInfo;
		
		[XmlElement("AttackPowerRate")]
		public float								attackPowerRate;

		/// <summary>
		/// The field names differ from their XML element names here and below: PTAttackPowerRate
		/// maps to physicalApr and MTAttackPowerRate to magicalApr.
		/// </summary>
		[XmlElement("PTAttackPowerRate")]
		public float								physicalApr;
		
		[XmlElement("MTAttackPowerRate")]
		public float								magicalApr;

		[XmlElement("ProjectileExtraInfo")]
		public ProjectileExtraInfo					projectileExtraInfo;

		[XmlArray("StateList")]
		public StateBase[]							stateList;

		[XmlElement("BuffModInfo")] 
		public BuffModInfo							buffModInfo;

		/// <summary>
		/// Calls the base hook first so descParamList is non-null before the loop. A repeated param
		/// name makes Add throw.
		/// </summary>
		[OnDeserialized]
		internal new void OnDeserialized(StreamingContext context)
		{
			base.OnDeserialized(context);

			descParamDic = new Dictionary<string, DescParam>();
			foreach(DescParam descParam in descParamList)
			{
				descParamDic.Add(descParam.name, descParam);
			}
		}
	}

	// Skill에서 동시에 사용
	[System.Serializable]
	[XmlType("DescParam")]
	public class DescParam
	{
		[XmlAttribute("Name")]
		public string										name;

		[XmlText]
		public string										value;

		/// <summary>
		/// Copies both strings into a new object, so callers can change value without altering the
		/// table row.
		/// </summary>
		public DescParam Clone()
		{
			DescParam result = new DescParam();
			result.name = name;
			result.value = value;
			return result;
		}
	}

	[Serializable]
	[XmlType("ProjectileExtraInfo")]
	public class ProjectileExtraInfo
	{
		[XmlElement("BuffLevel")]
		public int					buffLevel;
	}

	[Serializable]
	[XmlType("BuffModInfo")]
	public class BuffModInfo
	{
		[XmlElement("AdditionalBuffDuration")]
		public float				additionalBuffDuration;
	}

	[Serializable]
	[XmlType("SkillModInfo")]
	public class SkillModInfo
	{
		[XmlElement("AdditionalLevel")]
		public int					additionalLevel;
		
		[XmlElement("AdditionalAttackPowerRate")]
		public float				additionalAttackPowerRate;
	}
}
