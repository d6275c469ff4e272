using System;
using System.Xml;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlType("SkillActivationInfo")]	
	public class SkillActivationInfo
	{
		[XmlElement("ActivationCondition")]
		public ActivationCondition activationCondition;

		[XmlElement("DeactivationCondition")]
		public ActivationCondition deactivationCondition;

		[XmlElement("ResetCondition")]
		public ActivationCondition resetCondition;

		[XmlElement("IsRepeat")]
		public bool isRepeat;

		[XmlElement("ActivationCooltime")]
		public float activationCooltime;							//ActivationCondition충족 후 다음 ActivationCondition충족을 기다리는 시간

		[XmlArray("StateList")]
		public StateBase[] stateList;
	}

	[Serializable]
	[XmlType("ActivationCondition")]	
	public class ActivationCondition
	{
		[XmlElement("ConditionName")]
		public string 	conditionName;		//	"Hit" or
											//  "TimeOver"		conditionValue = 시간
											//	"RestHP"		conditionValue = 현재체력/전체체력
											//	"IsRate"		skill의 isRate property와 연동하여 동작,
											//                      conditionOp,conditionValue값은 set되어 있지는 않아야 함

		[XmlElement("ConditionOp")]
		public string	conditionOp;		//	"LTE"	condition value <= conditionValue
											//	"GTE"	condition value >= conditionValue

		[XmlElement("ConditionValue")]
		public float 	conditionValue;	

		/// <summary>
		/// Used with conditionName "IsRate"; conditionOp and conditionValue should then be left
		/// unset.
		/// </summary>
		[XmlElement("IsRate")]
		public bool isRate;

		/// <summary>
		/// Read alongside isRate; it is only stored here, and how it is applied is not set in this
		/// class.
		/// </summary>
		[XmlElement("Probability")]
		public float probability;
	}
}
