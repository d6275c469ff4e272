/*
 * Holds the skill table of Skill, SkillOpal and SkillMeteor elements. Postprocess (or
 * OnDeserialized) builds an id map that the lookup members read. For each Skill, Postprocess fills
 * in a null per-level list, builds a descParamDic for each level, records the skill in each
 * prerequisite's awakenVersionIDs, and sets its baseSkill.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace StaticData
{
	[Serializable]
	[XmlType("SkillData")]
	[XmlRootAttribute("SkillData")]
	public class SkillData : IOverridableStaticData
	{
		/// <summary>
		/// Holds every kind of entry and stays null until Postprocess or OnDeserialized runs.
		/// </summary>
		[NonSerialized]
		[XmlIgnore]
		private Dictionary<string, SkillBase>	_skillDic;

		// 아이템 스킬 테이블의 이름
		public static class TargetSkillPosition
		{
			public const string Item = StaticdataConstants.SKILL_CLASSTYPE_ITEM;
		}

		[XmlElement(ElementName="Skill", Type=typeof(Skill))]
		[XmlElement(ElementName="SkillOpal", Type=typeof(SkillOpal))]
		[XmlElement(ElementName="SkillMeteor", Type=typeof(SkillMeteor))]
		public SkillBase[]	skillList;

		[XmlIgnore]
		public bool empty
		{
			get { return _skillDic.Count == 0; }
		}

		[XmlIgnore]
		public Dictionary<string, SkillBase>.ValueCollection values
		{
			get { return _skillDic.Values; }
		}

		/// <summary>
		/// Returns only Skill entries. A missing id and an id that maps to Opal or Meteor both
		/// throw KeyNotFoundException; use Get for any kind.
		/// </summary>
		public Skill this[string skillId]
		{
			get 
			{
				if(!_skillDic.ContainsKey(skillId) || !(_skillDic[skillId] is Skill))
				{
					throw new KeyNotFoundException("SkillData.[]: Couldn't find the '" + skillId + "' skill");
				}
				return _skillDic[skillId] as Skill;
			}
		}

		/// <summary>
		/// Unlike the indexer, this returns true for Opal and Meteor ids too.
		/// </summary>
		public bool IsContain( string skillId )
		{
			return _skillDic.ContainsKey( skillId );
		}

        //데이터 정합성 체크를 위한 function
        private int		baseValue;
		/// <summary>
		/// Scratch state that validateMasterSkill and newMasterSipl share while one skill's level
		/// rows are walked; resetMasterSkillTmp restores it.
		/// </summary>
		private MasterSkill	masterSkill;
		private MasterSkillLevelInfo	masterSipl;
		private int		initValue = -1;
		private int		initMLFactor = -1;

		void validateMasterSkill(Skill skill, SkillInfoPerLevel sipl)
		{
			if( masterSkill == null )
			{
				masterSkill = new MasterSkill();
				masterSkill.descId = skill.descId;
				masterSkill.id = skill.id;
				masterSkill.nameId = skill.nameId;
				masterSkill.skillType = skill.skillType;
				masterSkill.skillInfoPerLevelList = new List<MasterSkillLevelInfo>();				
				StaticDataManager.Instance.masterSkill.skillList.Add( masterSkill );
			}

			if(initMLFactor == -1)
			{
				initMLFactor = skill.skillInfoPerLevelList[sipl.level].minLevelToLearn - sipl.minLevelToLearn;
			}
			// 찾는 단계에서는 2개의 값이 default, 이후 발견된 값으로 update된다.
			if( initValue == -1 )
			{
				initValue = Mathf.RoundToInt(sipl.increaseStatusList[0].value*10000) - baseValue;
			}
			
			if( masterSipl == null )
			{
				newMasterSipl(skill, sipl);
			}

			// 정상이면 0이어야 할텐데 0이 아니면?
			int increaseValue = Mathf.RoundToInt(sipl.increaseStatusList[0].value*10000) - baseValue;
			int rem0 = increaseValue % initValue;
			int rem1 = (sipl.minLevelToLearn - masterSipl.minLevelToLearn) % initMLFactor;
			
			// 1개라도 이상이 생기는 경우 
			if( rem0 != 0 || rem1 != 0 ) 
			{
				int baseV = Mathf.RoundToInt(skill.skillInfoPerLevelList[sipl.level].increaseStatusList[0].value*10000);
				int thisV = Mathf.RoundToInt(sipl.increaseStatusList[0].value*10000);
				initValue = baseV - thisV;   // 현재 masterSipl과 입력된 sipl의 값이 차이가 나는건 측정 단위에 문제가 있기 때문, 따라서 기본 설정값에 측정값 계산 후 업데이트 한다.
				baseValue = thisV - initValue;
				newMasterSipl(skill, sipl);	// 새 측정 단위 설정 후 init, 현재까지 모은 데이터의 경우 이전 masterSipl로 만들어줬기 때문에 다시 한번 입력 필요
				
				initMLFactor = skill.skillInfoPerLevelList[sipl.level].minLevelToLearn - sipl.minLevelToLearn;
			}

			// 현재 masterSipl은 다음 레벨에 배울 수 있는 정보임으로 갱신한다.
			masterSipl.maxLevelToLearn = sipl.minLevelToLearn;
		}

		/// <summary>
		/// For the description step, a current value of 1.5 with 2.0 in the row at index sipl.level
		/// gives baseDescValue 1.0 and a step of 0.5. GetDescParam then yields 1.5 at level 1 and
		/// 2.0 at level 2.
		/// </summary>
		void newMasterSipl(Skill skill, SkillInfoPerLevel sipl)
		{
			masterSipl = new MasterSkillLevelInfo();
			masterSkill.skillInfoPerLevelList.Add( masterSipl );
			masterSipl.baseValue = baseValue*0.0001f;
			masterSipl.increaseStatus = sipl.increaseStatusList[0];
			masterSipl.increaseStatus.value = (float)initValue/10000.0f;
			masterSipl.levelFactor = initMLFactor;
			masterSipl.maxLevelToLearn = -1;
			masterSipl.minLevelToLearn = sipl.minLevelToLearn;
			
			int baseMax = Mathf.RoundToInt(float.Parse(skill.skillInfoPerLevelList[sipl.level].descParamList[0].value)*100);
			int thisMax = Mathf.RoundToInt(float.Parse(sipl.descParamList[0].value)*100);
			masterSipl.baseDescValue = (2*thisMax - baseMax)/100.0f;
			masterSipl.descParam = sipl.descParamList[0].Clone();
			masterSipl.descParam.value = ((baseMax-thisMax)/100.0f).ToString();
		}

		void resetMasterSkillTmp()
		{
			initValue = -1;
			baseValue = 0;
			masterSkill = null;
			masterSipl = null;
			initMLFactor = -1;
		}

		public override void Postprocess()
		{
			bool masterSkillValidation = false;
			if( masterSkillValidation )
			{
				StaticDataManager.Instance.masterSkill.skillList = new List<MasterSkill>();
			}
			
			// Meteor, Skill 가리지 않고 넣는다.
			if (skillList == null) skillList = new SkillBase[0];
			// Every id is added before the second loop, so a prerequisite listed later in the file
			// is already reachable through this[]. A repeated id makes Add throw.
			_skillDic = new Dictionary<string, SkillBase>();
			foreach(SkillBase skill in skillList)
			{
				_skillDic.Add(skill.id, skill);
			}
			foreach(SkillBase sb in skillList)
			{
				if( !(sb is Skill) )
					continue;
				Skill skill = sb as Skill;

				if( skill.skillInfoPerLevelList == null )
					skill.skillInfoPerLevelList = new SkillInfoPerLevel[0];
				
				if( masterSkillValidation )
				{
					resetMasterSkillTmp();
				}

				// 각 스킬의 skillInfoPerLevelList
				if(skill.skillInfoPerLevelList != null)
				{
					foreach(SkillInfoPerLevel sipl in skill.skillInfoPerLevelList)
					{
						if( masterSkillValidation )
						{
							validateMasterSkill(skill, sipl);
						}

						if(sipl.descParamList != null)
						{
							sipl.descParamDic = new Dictionary<string, DescParam>();
							foreach(DescParam descParam in sipl.descParamList)
							{
								sipl.descParamDic.Add(descParam.name, descParam);
							}
						}
					}
				}

				// The prerequisite's array is rebuilt on each addition, so if B and C both list A,
				// A ends with B then C. A prerequisite that is missing or not a Skill throws from
				// the indexer.
				if(skill.prerequisites != null)
				{
					foreach(string skillId in skill.prerequisites)
					{
						if(this[skillId].awakenVersionIDs == null)
						{
							this[skillId].awakenVersionIDs = new string[0];
						}
						List<string> list = new List<string>(this[skillId].awakenVersionIDs);
					
						list.Add( skill.id );
						this[skillId].awakenVersionIDs = list.ToArray();
					}
				}

				skill.baseSkill = FindBaseSkill( skill );
			}
			if( masterSkillValidation )
			{
				StaticDataManager.Instance.masterSkill.Postprocess();
			}
		}

		/// <summary>
		/// Follows only prerequisites[0], recursively. If C requires B and B requires A, C's base
		/// is A, and a skill with no prerequisites is its own base. Chains must end.
		/// </summary>
		Skill FindBaseSkill(Skill skill)
		{
			if( (skill.prerequisites == null) || (skill.prerequisites.Length == 0) )
				return skill;

			// Assume that 0 is base prerequisite
			return FindBaseSkill( this[skill.prerequisites[0]] );
		}

		void Validate(Skill skill)
		{
		}

		[OnDeserializedAttribute]
		internal void OnDeserialized(StreamingContext context)
		{
			// Builds the same id map as Postprocess, then clears skillList so the dictionary alone
			// holds the entries.
			_skillDic = new Dictionary<string, SkillBase>();
			
			foreach(SkillBase skill in skillList)
			{
				_skillDic.Add(skill.id, skill);
			}

			skillList = null;
		}

        /// <summary>
        /// Returns any kind of SkillBase and throws KeyNotFoundException for an unknown id.
        /// </summary>
        public SkillBase Get(string skillId)
        {
            if (!_skillDic.ContainsKey(skillId))
            {
                throw new KeyNotFoundException("SkillData.[]: Couldn't find the '" + skillId + "' skill");
            }
            return _skillDic[skillId];
        }
	}    
}
