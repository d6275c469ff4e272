/*
 * Holds rival battle settings read from XML as a list of StepData elements, each with a Step
 * attribute, a status bonus and a cash reward.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
public class RivalBattle {

	[Serializable]
	public class RivalBattleStepData
	{
		[XmlAttribute("Step")]
		public int step;
		
		[XmlElement("StatusBonus")]
		public float statusBonus;
		

		[XmlElement("RewardCash")]
		public int rewardCash;
		
	}

	[XmlElement("StepData")]
	public List<RivalBattleStepData> stepDataList;
}
